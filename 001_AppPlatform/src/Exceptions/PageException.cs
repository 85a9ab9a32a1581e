/*
 * Page load failure exceptions. A string argument is stored as AttachmentText and any other object
 * as Attachment, with "Page failed on LoadPageAsync" as the default message.
 */
namespace App.Platform.Exceptions
{
    public class PageException : BaseException
    {
        public PageException(string message, string attachmentText) : base(message, attachmentText)
        {
        }

        public PageException(string attachmentText) : base("Page failed on LoadPageAsync", attachmentText)
        {
        }

        public PageException(object attachment) : base("Page failed on LoadPageAsync", attachment)
        {
        }
    }
}
