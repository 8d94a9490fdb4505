/*
 * Four skin categories 0 to 3 with no eNone, so an unset value is eDefault.
 */
namespace CALMENO
{
    public enum UnitSkinType
    {
        eDefault,
        eWake,
        eAsia,
        eBikini
    }
}
