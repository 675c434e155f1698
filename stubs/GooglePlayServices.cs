// Stand-in for the Google Play services Java bindings: the types that
// src/Com/Google/Android/Gms/Common/Api/ApiDefinitions.cs names but does not declare. Declarations only,
// empty and never called.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
