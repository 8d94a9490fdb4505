/*
 * Explicitly numbered 0 to 2 with no -1 sentinel, so default(BuffStackType) is eOneLast.
 */
namespace CALMENO
{
    public enum BuffStackType
    {
        eOneLast = 0,
        eStack = 1,
        eMerge = 2
    }
}
