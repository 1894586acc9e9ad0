/*
 * Declares C# interfaces over the Play Games player-stats API. Stats.loadPlayerStats returns a
 * PendingResult carrying a Stats_LoadPlayerStatsResult, which gives a Status through Result and a
 * PlayerStats holding the per-player figures.
 */
namespace Com.Google.Android.Gms.Games.Stats {
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.games.stats']/interface[@name='PlayerStats']"
    public interface PlayerStats
    {
        
        float getAverageSessionLength();
        
        float getChurnProbability();
        
        int getDaysSinceLastPlayed();
        
        int getNumberOfPurchases();
        
        int getNumberOfSessions();
        
        float getSessionPercentile();
        
        float getSpendPercentile();
        
        float getSpendProbability();
        
        float getHighSpenderProbability();
        
        float getTotalSpendNext28Days();
    }
    
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.games.stats']/interface[@name='Stats']"
    public interface Stats
    {
        
        /// <summary>
        /// The stats come back through the returned PendingResult rather than as a direct value, so
        /// callers read them only once that result is ready.
        /// </summary>
        global::Com.Google.Android.Gms.Common.Api.PendingResult<global::Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResult> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient apiClient, bool forceReload);
    }
    
    // Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.games.stats']/interface[@name='Stats.LoadPlayerStatsResult']"
    public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
    {
        
        /// <summary>
        /// Because this interface inherits getStatus from Result, a caller can check the status
        /// before reading these stats.
        /// </summary>
        global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
    }
}
