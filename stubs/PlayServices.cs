// Stand-in for the Play Services Java binding types that src/Com names: declarations only,
// nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public abstract class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}
