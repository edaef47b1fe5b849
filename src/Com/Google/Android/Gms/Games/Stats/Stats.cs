using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
    // Summary:
    //     NOTE: This class is deprecated.
    public partial interface Stats {
        // Summary:
        //     Deprecated. Use CompetitionsClient instead.
        //
        // Parameters:
        //   googleApiClient:
        //     GoogleApiClient to use when loading Stats.
        //
        //   forceReload:
        //     Whether to skip any caches and reload data from the network.
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient googleApiClient, bool forceReload);
    }

    // Summary:
    //     This class is deprecated.
    public partial interface Stats_LoadPlayerStatsResult : Result {
        // Summary:
        //     This method is deprecated.
        //
        // Returns:
        //     The returned player stats.
        PlayerStats getPlayerStats();
    }
}
