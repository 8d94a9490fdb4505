/*
 * Plain record holding a blueprint's ID, name and description text.
 */
namespace CALMENO
{
    public class BlueprintData
    {
        public string strID;
        public string strName;
        public string strDesc;
    }
}
