/*
 * Starts a player-statistics load for a GoogleApiClient and returns a PendingResult whose value
 * arrives later.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
    using Com.Google.Android.Gms.Common.Api;

    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient apiClient, bool forceReload);
    }
}
