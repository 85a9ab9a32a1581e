/*
 * Logout failure exception whose attachment object is stored as Attachment.
 */
namespace App.Platform.Exceptions
{
    public class LogoutException : BaseException
    {
        public LogoutException(string message, object attachment) : base(message, attachment)
        {
        }
    }
}
