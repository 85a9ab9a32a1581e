/*
 * Passes the message, inner exception, attachment text and attachment object unchanged to the full
 * BaseException constructor.
 */
using System;

namespace App.Platform.Exceptions
{
    public class NtpNetworkException : BaseException
    {
        public NtpNetworkException(string message, Exception innerException = null, string attachmentText = null,
            object attachment = null) : base(message, innerException, attachmentText, attachment)
        {
        }
    }
}
