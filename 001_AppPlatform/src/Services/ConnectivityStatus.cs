/*
 * Outcome of a connectivity check that combines internet and server reachability.
 */
namespace App.Platform.Services
{
    public enum ConnectivityStatus
    {
        Ok,
        NoInternet,
        ServerInvalid,
        InternetOkServerInvalid,
        BothInvalid
    }
}
