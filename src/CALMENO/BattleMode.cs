/*
 * Battle modes with eNone at -1; default(BattleMode) is eNormal (0), not eNone.
 */
namespace CALMENO
{
    public enum BattleMode
    {
        eNone = -1,
        eNormal,
        eChallenge
    }
}
