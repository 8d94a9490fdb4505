/*
 * Callback handed a finished result; R must implement Result, so its status can always be read.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R result);
    }
}
