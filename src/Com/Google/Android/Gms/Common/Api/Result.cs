/*
 * Declares a result contract that exposes the Status of an operation.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
