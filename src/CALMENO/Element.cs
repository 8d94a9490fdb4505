/*
 * Five elements numbered 0 to 4 after eNone at -1; default(Element) is eDark.
 */
namespace CALMENO
{
    public enum Element
    {
        eNone = -1,
        eDark,
        eLight,
        eFire,
        eWater,
        eNature
    }
}
