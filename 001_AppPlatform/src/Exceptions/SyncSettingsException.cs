/*
 * Settings sync failure exceptions: a message alone, a message with an Attachment object, or a
 * message wrapping an inner exception.
 */
using System;

namespace App.Platform.Exceptions
{
    public class SyncSettingsException : BaseException
    {
        public SyncSettingsException(string message) : base(message)
        {
        }

        public SyncSettingsException(string message, object attachment) : base(message, attachment)
        {
        }

        public SyncSettingsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
