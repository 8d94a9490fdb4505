/*
 * Rebirth store entry keyed by a ValueKey, with category, subcategory, rate, string and float
 * values, and a max. Its text and icon are looked up from eKey on every read.
 */
using UnityEngine;

namespace CALMENO
{
    public class RebirthStoreData
    {
        public ValueKey eKey;
        public RebirthStoreCategory eCategory;
        public RebirthStoreCategory eSubCategory;
        public int nRate;
        public string strValue;
        public float fValue;
        public int nMax;

        public string strName { get { return BData.GetStrings("REBSTORE_" + eKey); } }
        public string strDesc { get { return BData.GetStrings("REBSTOREDSC_" + eKey); } }

        public Sprite icon
        {
            get
            {
                return ResourceMgr.GetRebirthStoreIcon(eKey.ToString());
            }
        }
    }
}
