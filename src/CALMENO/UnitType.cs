/*
 * Unit categories 0 to 8 after eNone. The narrower kinds eMawang (5) to eHeroLegend (8) sit after
 * eAll (4), so value order does not separate broad kinds from narrow ones.
 */
namespace CALMENO
{
    public enum UnitType
    {
        eNone = -1,
        eHero,
        eHeroGeneral,
        eHeroSpecial,
        eMonster,
        eAll,
        eMawang, // 마왕
        eMonGeneral, // 일반 몬스터
        eMonGirl, // 몬스터 걸.
        eHeroLegend, // 레전드 용사
    }
}
