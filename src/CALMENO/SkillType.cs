/*
 * Numbers skill kinds 0 to 10 after eNone; eAttack here is 4, unlike SkillKey.eAttack at 56.
 */
namespace CALMENO
{
    public enum SkillType
    {
        eNone = -1,
        eActive,
        ePassive,
        eDamaged,
        eDeal,
        eAttack,
        eDead,
        eVisit,
        eImmune,
        eStart,
        eAura,
        eDungeonVisit,
    }
}
