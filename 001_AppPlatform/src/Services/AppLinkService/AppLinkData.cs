/*
 * Holds an app link's URI, message, communication id, optional occurrence id and date.
 */
using System;

namespace App.Platform.Services.AppLinkService
{
    public class AppLinkData
    {
        public Uri Link { get; set; }
        public string Message { get; set; }
        public string CommunicationId { get; set; }
        public long? OccurrenceId { get; set; }
        public DateTime Date { get; set; }
    }

}
