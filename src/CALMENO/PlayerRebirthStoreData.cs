/*
 * Serializable purchase state for one rebirth store entry: a buy count and per-key detail counts.
 */
namespace CALMENO
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class PlayerRebirthStoreData
    {
        public ValueKey eKey;
        public ObscuredInt nBuyCnt = 0;
        public Dictionary<ValueKey, int> dictDetail = new Dictionary<ValueKey, int>();

        public int nNow
        {
            // Sums every value in dictDetail; an empty dictionary gives 0.
            get
            {
                var num = 0;
                var list = new List<int>(this.dictDetail.Values);
                for (var i = 0; i < list.Count; i++)
                {
                    num += list[i];
                }
                return num;
            }
        }
    }
}
