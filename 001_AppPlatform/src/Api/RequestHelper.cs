/*
 * Normalises optional ID filters so that empty input becomes null instead of an empty array or a
 * zero value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Platform.Api
{
    public static class RequestHelper
    {
        public static long[] NullOrArray(IEnumerable<long> ids)
        {
            // The sequence is enumerated once, and null input stays null.
            var array = ids?.ToArray();
            
            if (array == null || array.Length == 0 )
                return null;

            return array;
        }

        /// <summary>
        /// An extension method that wraps a present value in a one-element array.
        /// </summary>
        public static long[] NullOrArray(this long? ids)
        {
            if (ids == null)
                return null;

            return new[] { ids.Value };
        }

        public static long? NullOrValue(long? id)
        {
            // A lifted comparison: null > 0 is false, so null stays null; 0 and -5 become null,
            // while 7 stays 7.
            return id > 0 ? id : null;
        }
        
        public static string[] NullOrArray(IEnumerable<string> ids)
        {
            var array = ids?.ToArray();
            
            if (array == null || array.Length == 0 )
                return null;

            return array;
        }

        public static string[] NullOrArray(string id)
        {
            // An empty string is treated the same as null.
            return String.IsNullOrEmpty(id) ? null : new[] { id };
        }
    }
}
