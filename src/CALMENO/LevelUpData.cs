/*
 * Level-up option record with rate, value and cost; its name and description are keyed by eID.
 */
namespace CALMENO
{
    public class LevelUpData
    {
        public LevelUpKey eID;
        public int nRate;
        public float fValue;
        public int nCost;

        public string strName { get { return BData.GetStrings("LVUP_" + eID); } }
        public string strDesc { get { return BData.GetStrings("LVUPDSC_" + eID); } }
    }
}
