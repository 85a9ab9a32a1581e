namespace App.Platform.Api
{
    /// <summary>
    /// Request type of calls that send no body.
    /// </summary>
    public interface IVoidMessage
    {
    }
}
