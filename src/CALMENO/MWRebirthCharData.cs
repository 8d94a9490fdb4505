/*
 * Rebirth character record tying an eID to a Mawang entry, a level and two values; its text is
 * keyed by eID.
 */
namespace CALMENO
{
    public class MWRebirthCharData
    {
        public MWRebirthKey eID;
        public MawangKey eMawang;
        public int nLv;
        public float fValue01;
        public float fValue02;

        public string strName { get { return BData.GetStrings("MWRC_" + eID); } }
        public string strDesc { get { return BData.GetStrings("MWRCDSC_" + eID); } }
    }
}
