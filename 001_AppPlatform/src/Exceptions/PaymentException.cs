/*
 * Payment failure exceptions. A string second argument becomes AttachmentText, while any other
 * object becomes Attachment.
 */
namespace App.Platform.Exceptions
{
    public class PaymentException : BaseException
    {
        public PaymentException(string message) : base(message, null, null, null)
        {
        }

        public PaymentException(string message, string attachmentText) : base(message, attachmentText)
        {
        }
        
        public PaymentException(string message, object attachment) : base(message, attachment)
        {
        }

        /// <summary>
        /// Routes to the BaseException overload that stores responseException as Attachment, next
        /// to the text.
        /// </summary>
        public PaymentException(string message, string attachmentText, object responseException) : base(message,
            attachmentText, responseException)
        {
        }
    }
}
