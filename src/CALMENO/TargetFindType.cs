/*
 * Names target choices 0 to 14 after eNone; an unset field defaults to 0, which is eSelf, not
 * eNone.
 */
namespace CALMENO
{
    public enum TargetFindType
    {
        eNone = -1,
        eSelf,
        eAlly,
        eAllAllies,
        eEnemy,
        eAllEnemies,
        eAttacker,
        eLastDeal,
        eVisitor,
        eAreaAllies,
        eAreaEnemies,
        eAllMonster,
        eAllHero,
        eBattleHero,
        eMawang,
        eNearEnemies,
    }
}
