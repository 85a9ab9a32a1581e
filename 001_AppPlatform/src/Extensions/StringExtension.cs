/*
 * Small string helpers for names and location codes.
 */
using System;
using System.Linq;

namespace App.Platform.Extensions
{
    public static class StringExtension
    {
        public static string GetFirstName(this string fullName)
        {
            // Splits on single spaces, so "Ann Lee" gives "Ann" and a leading space gives an empty
            // string.
            return string.IsNullOrEmpty(fullName) ? fullName : fullName.Split(' ').FirstOrDefault();
        }

        public static string GetInitials(this Brasalia.Core.Api.Models.Serialize.Client.Index client)
        {
            // Empty entries are dropped, so "Ann  Lee" gives "AL"; letter case is kept.
            return string.Concat(client.Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x[0]));
        }

        public static string RemoveAwesomeBracketForFastSorting(this string value)
        {
            return !string.IsNullOrEmpty(value) ? value.TrimStart('[') : value;
        }

        public static string GetLocationCode(this Brasalia.Core.Api.Models.Serialize.Location.Index location)
        {
            // ShortCode is used when present. Otherwise, two or more words give the uppercased
            // first letters of the first two ("north side" gives "NS"), one word gives its first
            // two letters uppercased, and a one-letter name is returned unchanged.
            if (!string.IsNullOrEmpty(location.ShortCode))
                return location.ShortCode;

            var nameParts = location.Name.Split(' ');
            if (nameParts.Length > 1)
            {
                var firstInitial = nameParts[0].Length > 1 ? nameParts[0].Substring(0, 1) : nameParts[0];
                var secondInitial = nameParts[1].Length > 1 ? nameParts[1].Substring(0, 1) : nameParts[1];
                return (firstInitial + secondInitial).ToUpper();
            }

            return location.Name.Length > 1 ? location.Name.Substring(0, 2).ToUpper() : location.Name;
        }
    }
}
