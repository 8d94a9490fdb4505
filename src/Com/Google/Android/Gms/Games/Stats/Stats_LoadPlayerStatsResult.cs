/*
 * A load result that carries both a status, inherited from Result, and the loaded PlayerStats.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}
