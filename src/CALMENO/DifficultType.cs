/*
 * Three levels numbered 0 to 2 with no sentinel, so default(DifficultType) is eNormal.
 */
namespace CALMENO
{
    public enum DifficultType
    {
        eNormal,
        eHard,
        eOrdeal
    }
}
