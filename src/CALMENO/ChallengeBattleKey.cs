/*
 * Seven keys numbered 0 to 6 after eNone at -1; default(ChallengeBattleKey) is eMetronome.
 */
namespace CALMENO
{
    public enum ChallengeBattleKey
    {
        eNone = -1,
        eMetronome,
        eChoiceAB,
        eCareMawang,
        ePoorTenant,
        eBreakIllusion,
        eUnknownFate,
        eEarthquake
    }
}
