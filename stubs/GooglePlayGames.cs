// Stand-in for the Play Games service: the types that src/Com/ names and nothing holds, empty,
// since nothing calls them.
namespace GooglePlayGames.Android { }

namespace Com.Google.Android.Gms.Common.Api {
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats {
    public class Stats_LoadPlayerStatsResultObject { }
}
