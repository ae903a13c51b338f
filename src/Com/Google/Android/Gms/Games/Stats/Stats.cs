/*
 * Declares a single call that requests the current player's statistics through an API client and a
 * boolean flag, returning a pending result that holds the loaded object.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.Android;

namespace Com.Google.Android.Gms.Games.Stats {
    /// <summary>
    /// https://developers.google.com/android/reference/com/google/android/gms/games/stats/Stats
    /// </summary>
    public interface Stats
    {

        Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg0, bool arg1);
    }
}
