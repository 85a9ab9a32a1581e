/*
 * Hashes the UTF-8 bytes of a string with the given HashAlgorithm type and returns the digest as
 * uppercase hex, two characters per byte.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace App.Platform.Utils
{
    public class CryptoHelper
    {
        public static string GetHash<THaType>(string input) where THaType: HashAlgorithm
        {
            var bytes = Encoding.UTF8.GetBytes(input);
            // Finds the type's parameterless static Create through reflection and invokes it.
            var algorithm = typeof(THaType).GetMethod("Create", new Type[] {})?.Invoke(null,null) as THaType;
            return ConvertBytesToString(algorithm?.ComputeHash(bytes));
        }

        private static string ConvertBytesToString(IEnumerable<byte> bytes)
        {
            var hex = new StringBuilder();
            foreach (byte b in bytes)
                hex.Append(b.ToString("X2"));
            
            return hex.ToString();
        }
    }
}
