/*
 * Login failure exceptions; the object overload supplies the fixed message "Log in -
 * unsuccessful." and stores the object as Attachment.
 */
namespace App.Platform.Exceptions
{
    public class LoginException : BaseException
    {
        public LoginException(string message) : base(message, null, null, null)
        {
        }

        public LoginException(object attachment) : base("Log in - unsuccessful.", attachment)
        {
        }

        public LoginException(string message, object attachment) : base(message, attachment)
        {
        }
    }
}
