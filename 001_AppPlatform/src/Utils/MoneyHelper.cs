/*
 * Turns ISO currency codes into display symbols and formats integer prices in hundredths using the
 * app's localized price pattern. GetPrettyPrice looks up the symbol through GetCurrencySymbol, and
 * PrettyPrice1 forwards a Money's amount and code to GetPrettyPrice.
 */
using System.Collections.Generic;
using App.Platform.Ioc;
using App.Platform.Localization;
using Brasalia.Core.Api.Fields;

namespace App.Platform.Utils
{
    public static class MoneyHelper
    {
        /// <summary>
        /// Lookup uses the default ordinal comparer, so "usd" is not found. Many codes share a
        /// symbol such as "$" or "kr", and some map to the code itself, such as "JOD".
        /// </summary>
        private static readonly Dictionary<string, string> CurrencySymbols = new Dictionary<string, string>()
        {
            {"GBP", "£"},
            {"NZD", "$"},
            {"EUR", "€"},
            {"AUD", "$"},
            {"USD", "$"},
            {"UYU", "$"},
            {"SRD", "$"},
            {"BRL", "R$"},
            {"JPY", "¥"},
            {"SZL", "L"},
            {"MOP", "P"},
            {"BMD", "$"},
            {"MDL", "L"},
            {"XPF", "Fr"},
            {"MRO", "UM"},
            {"ETB", "Br"},
            {"JOD", "JOD"},
            {"IDR", "Rp"},
            {"YER", "YER"},
            {"PEN", "S/."},
            {"BAM", "KM"},
            {"AWG", "ƒ"},
            {"VEF", "Bs F"},
            {"SLL", "Le"},
            {"AOA", "Kz"},
            {"TRY", "TL"},
            {"KYD", "$"},
            {"TND", "TND"},
            {"TJS", "ЅМ"},
            {"LKR", "Rs"},
            {"SCR", "₨"},
            {"ISK", "kr"},
            {"MXN", "$"},
            {"LTL", "Lt"},
            {"HUF", "Ft"},
            {"SGD", "$"},
            {"DJF", "Fr"},
            {"BSD", "$"},
            {"GNF", "Fr"},
            {"VUV", "Vt"},
            {"SDG", "£"},
            {"DOP", "$"},
            {"GEL", "ლ"},
            {"FJD", "$"},
            {"PHP", "₱"},
            {"MUR", "₨"},
            {"MMK", "K"},
            {"KRW", "₩"},
            {"LRD", "$"},
            {"BBD", "$"},
            {"ZMK", "ZK"},
            {"VND", "₫"},
            {"UAH", "₴"},
            {"TMT", "m"},
            {"BGN", "лв"},
            {"KGS", "лв"},
            {"ZAR", "R"},
            {"IQD", "IQD"},
            {"TTD", "$"},
            {"HRK", "kn"},
            {"RWF", "Fr"},
            {"BHD", "BHD"},
            {"UZS", "лв"},
            {"TWD", "$"},
            {"PKR", "₨"},
            {"MKD", "den."},
            {"CRC", "₡"},
            {"BDT", "৳"},
            {"AZN", "₼"},
            {"CZK", "Kč"},
            {"AFN", "AFN"},
            {"NAD", "$"},
            {"SOS", "Sh"},
            {"QAR", "QAR"},
            {"PAB", "B/."},
            {"CUC", "$"},
            {"SBD", "$"},
            {"BND", "$"},
            {"JMD", "$"},
            {"CAD", "$"},
            {"SVC", "₡"},
            {"ALL", "L"},
            {"GHS", "₵"},
            {"KWD", "KWD"},
            {"SAR", "SAR"},
            {"RUB", "р."},
            {"XCD", "$"},
            {"NIO", "C$"},
            {"LAK", "₭"},
            {"NOK", "kr"},
            {"OMR", "OMR"},
            {"AMD", "դր."},
            {"CDF", "Fr"},
            {"KPW", "₩"},
            {"CNY", "¥"},
            {"KES", "Sh"},
            {"PLN", "zł"},
            {"MVR", "MVR"},
            {"KHR", "៛"},
            {"INR", "₹"},
            {"GTQ", "Q"},
            {"CLP", "$"},
            {"HKD", "$"},
            {"BZD", "$"},
            {"MYR", "RM"},
            {"SEK", "kr"},
            {"COP", "$"},
            {"DKK", "kr"},
            {"BYR", "Br"},
            {"LYD", "LYD"},
            {"RON", "L"},
            {"DZD", "DZD"},
            {"BIF", "Fr"},
            {"ARS", "$"},
            {"GIP", "£"},
            {"BOB", "Bs."},
            {"AED", "AED"},
            {"STD", "Db"},
            {"PGK", "K"},
            {"MWK", "MK"},
            {"CUP", "$"},
            {"NGN", "₦"},
            {"XOF", "Fr"},
            {"ERN", "Nfk"},
            {"ZWL", "$"},
            {"TZS", "Sh"},
            {"CVE", "Esc"},
            {"BTN", "Nu."},
            {"UGX", "Sh"},
            {"SYP", "£"},
            {"XAF", "Fr"},
            {"GMD", "D"},
            {"MNT", "₮"},
            {"MAD", "MAD"},
            {"LSL", "L"},
            {"TOP", "T$"},
            {"RSD", "din."},
            {"HTG", "G"},
            {"MGA", "Ar"},
            {"SHP", "£"},
            {"MZN", "MTn"},
            {"LVL", "Ls"},
            {"FKP", "£"},
            {"BWP", "P"},
            {"HNL", "L"},
            {"PYG", "₲"},
            {"ILS", "₪"},
            {"EGP", "£"},
            {"CHF", "Fr"},
            {"ANG", "ƒ"},
            {"KZT", "₸"},
            {"LBP", "LBP"},
            {"WST", "T"},
            {"GYD", "$"},
            {"THB", "฿"},
            {"KMF", "Fr"},
            {"IRR", "IRR"},
            {"NPR", "₨"},
        };

        /// <summary>
        /// Null or empty gives an empty string. A code missing from the table is returned
        /// unchanged, e.g. "XYZ" gives "XYZ" while "EUR" gives "€".
        /// </summary>
        public static string GetCurrencySymbol(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            return !CurrencySymbols.ContainsKey(code) ? code : CurrencySymbols[code];
        }

        /// <summary>
        /// Treats price as hundredths for every code: 12345 with "EUR" gives the symbol "€" and
        /// "123.45" as pattern arguments 0 and 1. A negative price such as -250 gives "-2.50". The
        /// decimal separator follows the current culture. An empty code returns an empty string
        /// whatever the price.
        /// </summary>
        public static string GetPrettyPrice(this long price, string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            return string.Format(Resolver.Resolve<ILocalization>().PriceCurrencyValuePattern, GetCurrencySymbol(code), (price / 100.0).ToString("0.00"));
        }

        /// <summary>
        /// Same result as calling GetPrettyPrice with Amount and CurrencyCode, including the empty
        /// string when the code is missing.
        /// </summary>
        public static string PrettyPrice1(this Money money)
        {
            return GetPrettyPrice(money.Amount, money.CurrencyCode);
        }

    }
}
