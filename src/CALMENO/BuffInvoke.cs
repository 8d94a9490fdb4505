/*
 * eNone is -1, then eHeroBuff 0, eMonsterDebuff 1, eHeroImmune 2; default is eHeroBuff.
 */
namespace CALMENO
{
    public enum BuffInvoke
    {
        eNone = -1,
        eHeroBuff,
        eMonsterDebuff,
        eHeroImmune
    }
}
