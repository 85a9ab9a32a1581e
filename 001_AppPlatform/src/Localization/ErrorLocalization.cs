/*
 * Holds localized texts for alerts and error messages. AlertLocalization fills its Text from a
 * format pattern. ErrorsLocalization looks an error up in two levels, first by its On field and
 * then by its Type, and falls back to a default text. MessagesLocalization looks a message up by a
 * single string key.
 */
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize.Error;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace App.Platform.Localization
{
    public class AlertLocalization
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string TextPattern { get; set; }
        public string ConfirmButton { get; set; }
        public string CancelButton { get; set; }

        /// <summary>
        /// Uses string.Format, so TextPattern "{0} items" with Format(3) sets Text to "3 items". A
        /// null TextPattern throws ArgumentNullException.
        /// </summary>
        public void Format(params object[] args)
        {
            Text = string.Format(TextPattern, args);
        }
    }

    /// <summary>
    /// This is the base of both lookups: a plain dictionary keyed by string.
    /// </summary>
    public class ErrorLocalizations<T> : Dictionary<string, T>
    {
        public ErrorLocalizations() { }
    }
    public class ErrorLocalization : Dictionary<Index.TypeEnum, string> { }

    public class ErrorsLocalization : ErrorLocalizations<ErrorLocalization>
    {
        public string TranslateError(Index error, string unknownMessage = null)
        {
            string toReturn = null;
            if (!string.IsNullOrEmpty(error.On))
            {
                // On a miss, TryGetValue leaves onDictionary null, and the ?. on the next line
                // then skips the second lookup.
                TryGetValue(error.On, out var onDictionary);
                onDictionary?.TryGetValue(error.Type, out toReturn);
            }
            // An empty translation counts as missing. A missing or empty On falls back to
            // unknownMessage, or to "Unknown error" when unknownMessage is null.
            return string.IsNullOrEmpty(toReturn) ? unknownMessage ?? "Unknown error" : toReturn;
        }
    }

    public class MessagesLocalization : ErrorLocalizations<string>
    {
        public string TranslateError(string error, string defaultMessage = null)
        {
            string toReturn = null;
            if (!string.IsNullOrEmpty(error))
            {
                TryGetValue(error, out toReturn);
            }
            // A missing key, a null or empty error, or a stored null all return defaultMessage. A
            // stored empty string is returned as is.
            return toReturn ?? defaultMessage;
        }
    }
}
