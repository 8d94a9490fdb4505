/*
 * Declares item categories with explicit integer codes, and level-up keys numbered from zero; both
 * reserve -1 for eNone.
 */
namespace CALMENO
{
    public enum ItemType
    {
        eNone = -1,
        eHero = 0,
        eMW = 1,
        eEtc = 2,
        eRoom = 3,
        eUnit = 4,
        eRelic = 5,
        eRareRelic = 6,
        eEgg = 7,
        eUID = 8,
        ePlayerMonster = 9,
        eGold = 10,
        eLevelUp = 11,
        eEquipment = 12,
        eStoreItem = 13,
        eBattleReward = 14,
        eRelicOne = 15,
        eRareRelics = 16,
        eMaseog = 17,
        eRebirthStoreItem = 18,
        eSkin = 19,
        eMWWake = 20,
        eBook = 21,
    }

    public enum LevelUpKey
    {
        eNone = -1,
        /// <summary>
        /// Four tiers per stat group give value = group × 4 + tier − 1, so eLVATK1 is 4 and
        /// eLVSKILL4 is 15.
        /// </summary>
        eLVHP1 = 0,
        eLVHP2,
        eLVHP3,
        eLVHP4,
        eLVATK1,
        eLVATK2,
        eLVATK3,
        eLVATK4,
        eLVDEF1,
        eLVDEF2,
        eLVDEF3,
        eLVDEF4,
        eLVSKILL1,
        eLVSKILL2,
        eLVSKILL3,
        eLVSKILL4,
    }
}
