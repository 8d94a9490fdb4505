/*
 * Five kinds numbered 0 to 4 after eNone at -1; default(DicKinds) is eMonster.
 */
namespace CALMENO
{
    public enum DicKinds
    {
        eNone = -1,
        eMonster,
        eHero,
        eRelic,
        eRoom,
        eEquipment
    }
}
