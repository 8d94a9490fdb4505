/*
 * Serializable hero upgrade record: ID, upgrade key and starting day.
 */
namespace CALMENO
{
    using System;

    [Serializable]
    public class PlayerHeroUpgradeData
    {
        public long uID;
        public HeroUpgradeKey eKey;
        public int nStartDay;
    }
}
