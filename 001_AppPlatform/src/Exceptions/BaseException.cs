/*
 * An exception base that carries an optional text note and an optional attachment object. Every
 * constructor funnels into the four-argument one, and GetAttachmentString combines the note and
 * the attachment into a single report string.
 */
using System;
using App.Platform.Api.Network;
using App.Platform.Ioc;

namespace App.Platform.Exceptions
{
    public class BaseException : Exception
    {
        public object Attachment { get; set; }

        public string AttachmentText { get; set; }

        public BaseException(string message, Exception innerException) : this(message, innerException, null, null)
        {
        }

        public BaseException(string message, object attachment) : this(message, null, null, attachment)
        {
        }

        /// <summary>
        /// Despite its name, the third argument is stored as Attachment, not as an inner exception.
        /// </summary>
        public BaseException(string message, string attachmentText, object responseException = null) : this(message,
            null, attachmentText, responseException)
        {
        }

        public BaseException(string message, Exception innerException, string attachmentText = null) : this(message,
            innerException, attachmentText, null)
        {
        }

        public BaseException(string message, Exception innerException, object responseException) : this(message,
            innerException, null, responseException)
        {
        }

        public BaseException(string message, Exception innerException = null, string attachmentText = null,
            object attachment = null) : base(message, innerException)
        {
            AttachmentText = attachmentText;
            Attachment = attachment;
        }

        public virtual string GetAttachmentString()
        {
            // A string attachment is used as-is; any other object is serialized by the
            // IServiceClient resolved from the container. Example: AttachmentText "req" with
            // Attachment "body" gives "req\n\nbody\n\n". A null AttachmentText concatenates as
            // empty.
            var attachment = string.Empty;
            if (Attachment is string text)
            {
                attachment = text;
            }
            else if (Attachment != null)
            {
                attachment = Resolver.Resolve<IServiceClient>().SerializeResponse(Attachment);
            }

            return AttachmentText + "\n\n" + attachment + "\n\n";
        }
    }
}
