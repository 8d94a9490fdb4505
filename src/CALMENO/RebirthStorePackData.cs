/*
 * Static data for one rebirth store pack: its cost, growth cost, lock flag, category and the
 * ValueKeys it holds.
 */
namespace CALMENO
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RebirthStorePackData
    {
        [NonSerialized]
        public ValueKey eKey;
        [NonSerialized]
        public bool bLock;
        [NonSerialized]
        public int nCost;
        [NonSerialized]
        public int nGrowCost;
        [NonSerialized]
        public List<ValueKey> listDetail;
        [NonSerialized]
        public RebirthStoreCategory eCategory;

        /// <summary>
        /// Packs in the eForbidden category take their name from the SHOP_ strings; every other
        /// category uses REBSTOREPACK_.
        /// </summary>
        public string strName => ((this.eCategory != RebirthStoreCategory.eForbidden) ? BData.GetStrings("REBSTOREPACK_" + this.eKey.ToString()) : BData.GetStrings("SHOP_" + this.eKey.ToString()));

        public int nTotalCnt
        {
            get
            {
                int num = 0;
                // Adds up nMax for each listed entry from BData.GetRebirthStore. For example,
                // entries with 3 and 5 give 8, and an empty list gives 0.
                for (int i = 0; i < this.listDetail.Count; i++)
                {
                    num += BData.GetRebirthStore(this.listDetail[i]).nMax;
                }
                return num;
            }
        }

        public Sprite icon => ResourceMgr.GetRebirthStoreIcon(this.eKey.ToString());
    }
}
