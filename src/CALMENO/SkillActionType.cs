/*
 * Classifies a skill's effect as 0 to 3, with eNone at -1.
 */
namespace CALMENO
{
    public enum SkillActionType
    {
        eNone = -1,
        eAttack,
        eHeal,
        eBuff,
        eSpecial,
    }
}
