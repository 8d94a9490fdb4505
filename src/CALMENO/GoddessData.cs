/*
 * Goddess record: a type, two float values, and description text keyed "GODDESS_" plus the type.
 */
namespace CALMENO
{
    public class GoddessData
    {
        public GoddessType eType;
        public float fValue01;
        public float fValue02;

        public string strDesc { get { return BData.GetStrings("GODDESS_" + eType); } }
    }
}
