// ReSharper disable InconsistentNaming
namespace Brasalia.Core.Api
{
    /// <summary>
    /// Reason a request failed; None means it succeeded.
    /// </summary>
    public enum ResponseErrorType
    {
        None,
        Failed,
        Canceled,
        ServerError,
        HttpClientError,
        ParseContentError,
        LoginInvalid,

        // The names the app's client reports failures with.
        ServerMessage = ServerError,
        ErrorEntity = ParseContentError,
        RequestExpired = Canceled,
        CommunicationError = HttpClientError,
    }
}
