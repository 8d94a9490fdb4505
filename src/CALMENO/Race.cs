/*
 * Declares races as integers from eHuman 0 to eBeast 6, with eNone at -1.
 */
namespace CALMENO
{
    public enum Race
    {
        eNone = -1,
        eHuman = 0,
        eNonHuman,
        eUndead,
        eDemon,
        eElemental,
        eArtifact,
        eBeast,
    }
}
