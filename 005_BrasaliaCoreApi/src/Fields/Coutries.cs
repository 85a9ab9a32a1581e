/*
 * Builds a fixed in-memory table of 249 country records and returns it as an array. The only
 * method allocates a fresh array on every call, fills each slot with a new Country built from
 * literals, and returns it, so nothing is cached or shared between calls and no order of calls
 * matters. Each record pairs a numeric Id with a display name, a short code and a dialing-code
 * string, and the Id always equals the slot index plus one, which lets a caller find a record by
 * Id without searching. Some records leave the code or the dialing string null, and several
 * dialing strings repeat across records.
 */
namespace Brasalia.Core.Api.Fields
{
    /// <summary>
    /// The class has no fields and no state, so an instance is only a way to reach the table, and
    /// every instance returns the same contents.
    /// </summary>
    public class Coutries
    {
        /// <summary>
        /// Each call returns a new 249-element array, so a caller may sort, filter or overwrite
        /// entries and the change stays in that array alone. The contents come entirely from the
        /// literals below: there is no input, no I/O and no failure path other than running out of
        /// memory. Because the array and every Country are rebuilt each time, each call allocates
        /// 250 objects (the array plus 249 records), so a caller that needs the table repeatedly
        /// can keep the returned array instead of calling again.
        /// </summary>
        public Country[] GetCoutries()
        {
            // The length must match the number of assignments exactly. Adding an entry without
            // raising this number throws IndexOutOfRangeException when the new index is written.
            // Raising it without adding an entry leaves a trailing null slot that any loop over
            // the array would reach. The assignments below fill indices 0 through 248 with no
            // gaps, so every slot is non-null.
            Country[] countries = new Country[249];

            // Every entry follows the rule Id = index + 1, so the record with Id n sits at
            // countries[n - 1]. For example, Id 103 maps to index 102, which holds Canada. An Id
            // of 0, a negative Id or an Id above 249 has no slot, and indexing with it throws. Ids
            // are written as long literals. The entries are neither alphabetical nor grouped by
            // region.
            countries[0] = new Country() { Id = 1L, Name = "Bahamas", Abbr = "BS", DialingCode = "+1-242" };

            // Names are free text and come in several styles, with commas, parentheses, periods
            // and abbreviations, so a lookup by name must match these spellings exactly. The code
            // does no normalising or case folding.
            countries[1] = new Country() { Id = 2L, Name = "Hong Kong", Abbr = "HK", DialingCode = "+852" };

            // Records are created with object initializers, so each property is set just after the
            // parameterless constructor runs, and any value that constructor gives these
            // properties is overwritten here.
            countries[2] = new Country()
            { Id = 3L, Name = "Cambodia", Abbr = "KH", DialingCode = "+855" };

            countries[3] = new Country()
            { Id = 4L, Name = "Bhutan", Abbr = "BT", DialingCode = "+975" };

            countries[4] = new Country() { Id = 5L, Name = "Kiribati", Abbr = "KI", DialingCode = "+686" };

            countries[5] = new Country() { Id = 6L, Name = "Niger", Abbr = "NE", DialingCode = "+227" };

            countries[6] = new Country() { Id = 7L, Name = "Qatar", Abbr = "QA", DialingCode = "+974" };

            // The dialing string +7 is not unique: Kazakhstan at index 72 carries the same value.
            // A reverse lookup from dialing code to country must handle more than one match, and a
            // forward scan reaches Russia first.
            countries[7] = new Country() { Id = 8L, Name = "Russia", Abbr = "RU", DialingCode = "+7" };

            // Canada at index 102 also uses the plain +1, while other entries carry longer strings
            // that start with it, such as +1-242. Matching +1 by exact equality returns only the
            // United States and Canada, but matching with StartsWith also pulls in every +1-...
            // entry.
            countries[8] = new Country()
            { Id = 9L, Name = "United States", Abbr = "US", DialingCode = "+1" };

            // DialingCode can be null, as it is here. Code that formats, parses or compares the
            // dialing string has to check for null first, because calling a string method on this
            // value throws NullReferenceException.
            countries[9] = new Country()
            { Id = 10L, Name = "Heard Island and McDonald Islands", Abbr = "HM", DialingCode = null };

            countries[10] = new Country()
            { Id = 11L, Name = "Norfolk Island", Abbr = "NF", DialingCode = "+672" };

            // Sorting or grouping by DialingCode has to decide where null entries like this one
            // go. The default string comparison places null before any non-null string.
            countries[11] = new Country()
            { Id = 12L, Name = "Bouvet Island", Abbr = "BV", DialingCode = null };

            countries[12] = new Country()
            { Id = 13L, Name = "Eritrea", Abbr = "ER", DialingCode = "+291" };

            countries[13] = new Country() { Id = 14L, Name = "Honduras", Abbr = "HN", DialingCode = "+504" };

            countries[14] = new Country() { Id = 15L, Name = "Nigeria", Abbr = "NG", DialingCode = "+234" };

            countries[15] = new Country() { Id = 16L, Name = "Rwanda", Abbr = "RW", DialingCode = "+250" };

            countries[16] = new Country()
            { Id = 17L, Name = "Botswana", Abbr = "BW", DialingCode = "+267" };

            countries[17] = new Country() { Id = 18L, Name = "Spain", Abbr = "ES", DialingCode = "+34" };

            countries[18] = new Country()
            { Id = 19L, Name = "Ethiopia", Abbr = "ET", DialingCode = "+251" };

            countries[19] = new Country() { Id = 20L, Name = "Nicaragua", Abbr = "NI", DialingCode = "+505" };

            countries[20] = new Country()
            { Id = 21L, Name = "Andorra", Abbr = "AD", DialingCode = "+376" };

            countries[21] = new Country()
            { Id = 22L, Name = "Belarus", Abbr = "BY", DialingCode = "+375" };

            countries[22] = new Country()
            { Id = 23L, Name = "Comoros", Abbr = "KM", DialingCode = "+269" };

            countries[23] = new Country()
            { Id = 24L, Name = "United Arab Emirates", Abbr = "AE", DialingCode = "+971" };

            // Dialing strings with a hyphen join a shared prefix to a further group of digits, and
            // they cannot be parsed as one integer. int.Parse("+1-649") throws FormatException
            // because of the hyphen, while int.Parse("+44") succeeds and yields 44, since a
            // leading plus sign is accepted. Code that needs digits only has to strip the plus
            // sign and the hyphen first, which turns +1-649 into 1649.
            countries[24] = new Country()
            { Id = 25L, Name = "Turks and Caicos Islands", Abbr = "TC", DialingCode = "+1-649" };

            countries[25] = new Country()
            { Id = 26L, Name = "Belize", Abbr = "BZ", DialingCode = "+501" };

            countries[26] = new Country()
            { Id = 27L, Name = "Croatia", Abbr = "HR", DialingCode = "+385" };

            countries[27] = new Country()
            { Id = 28L, Name = "Saint Kitts and Nevis", Abbr = "KN", DialingCode = "+1-869" };

            countries[28] = new Country()
            { Id = 29L, Name = "Afghanistan", Abbr = "AF", DialingCode = "+93" };

            countries[29] = new Country()
            { Id = 30L, Name = "Netherlands", Abbr = "NL", DialingCode = "+31" };

            countries[30] = new Country() { Id = 31L, Name = "Chad", Abbr = "TD", DialingCode = "+235" };

            countries[31] = new Country()
            { Id = 32L, Name = "Uruguay", Abbr = "UY", DialingCode = "+598" };

            countries[32] = new Country()
            { Id = 33L, Name = "Antigua and Barbuda", Abbr = "AG", DialingCode = "+1-268" };

            countries[33] = new Country() { Id = 34L, Name = "Haiti", Abbr = "HT", DialingCode = "+509" };

            // This entry and South Korea at index 42 use different naming styles, one inverted
            // around a comma and one plain. An alphabetical sort by Name therefore files them
            // apart, under K and S.
            countries[34] = new Country()
            { Id = 35L, Name = "Korea, North", Abbr = "KP", DialingCode = "+850" };

            countries[35] = new Country()
            { Id = 36L, Name = "Uzbekistan", Abbr = "UZ", DialingCode = "+998" };

            countries[36] = new Country()
            { Id = 37L, Name = "Gabon", Abbr = "GA", DialingCode = "+241" };

            countries[37] = new Country() { Id = 38L, Name = "Hungary", Abbr = "HU", DialingCode = "+36" };

            // Any list built from this array for display or selection has to show a blank or
            // placeholder for entries whose DialingCode is null, as here, rather than assume a
            // string.
            countries[38] = new Country()
            { Id = 39L, Name = "French Southern Territories", Abbr = "TF", DialingCode = null };

            countries[39] = new Country()
            { Id = 40L, Name = "United Kingdom", Abbr = "GB", DialingCode = "+44" };

            countries[40] = new Country()
            { Id = 41L, Name = "Anguilla", Abbr = "AI", DialingCode = "+1-264" };

            countries[41] = new Country() { Id = 42L, Name = "Germany", Abbr = "DE", DialingCode = "+49" };

            countries[42] = new Country()
            { Id = 43L, Name = "South Korea", Abbr = "KR", DialingCode = "+82" };

            countries[43] = new Country() { Id = 44L, Name = "Togo", Abbr = "TG", DialingCode = "+228" };

            countries[44] = new Country() { Id = 45L, Name = "Norway", Abbr = "NO", DialingCode = "+47" };

            countries[45] = new Country() { Id = 46L, Name = "Thailand", Abbr = "TH", DialingCode = "+66" };

            countries[46] = new Country()
            { Id = 47L, Name = "Grenada", Abbr = "GD", DialingCode = "+1-473" };

            countries[47] = new Country() { Id = 48L, Name = "Nepal", Abbr = "NP", DialingCode = "+977" };

            countries[48] = new Country()
            { Id = 49L, Name = "South Africa", Abbr = "ZA", DialingCode = "+27" };

            countries[49] = new Country()
            { Id = 50L, Name = "Wallis and Futuna", Abbr = "WF", DialingCode = "+681" };

            countries[50] = new Country()
            { Id = 51L, Name = "Georgia", Abbr = "GE", DialingCode = "+995" };

            countries[51] = new Country()
            { Id = 52L, Name = "Tajikistan", Abbr = "TJ", DialingCode = "+992" };

            countries[52] = new Country()
            { Id = 53L, Name = "Albania", Abbr = "AL", DialingCode = "+355" };

            countries[53] = new Country()
            { Id = 54L, Name = "French Guiana", Abbr = "GF", DialingCode = "+594" };

            countries[54] = new Country() { Id = 55L, Name = "Nauru", Abbr = "NR", DialingCode = "+674" };

            countries[55] = new Country() { Id = 56L, Name = "Tokelau", Abbr = "TK", DialingCode = "+690" };

            countries[56] = new Country() { Id = 57L, Name = "Armenia", Abbr = "AM", DialingCode = "+374" };

            countries[57] = new Country() { Id = 58L, Name = "Kuwait", Abbr = "KW", DialingCode = "+965" };

            countries[58] = new Country()
            { Id = 59L, Name = "East Timor", Abbr = "TL", DialingCode = "+670" };

            countries[59] = new Country()
            { Id = 60L, Name = "Netherlands Antilles", Abbr = "AN", DialingCode = "+599" };

            countries[60] = new Country()
            { Id = 61L, Name = "Djibouti", Abbr = "DJ", DialingCode = "+253" };

            // This is the one entry whose Abbr is null as well as its DialingCode; every other
            // Abbr is a non-empty string. Building a Dictionary keyed by Abbr with Add throws
            // ArgumentNullException on this record, and calling a string method on its Abbr throws
            // NullReferenceException.
            countries[61] = new Country()
            { Id = 62L, Name = "Wake Island", Abbr = null, DialingCode = null };

            countries[62] = new Country()
            { Id = 63L, Name = "Turkmenistan", Abbr = "TM", DialingCode = "+993" };

            // Guernsey shares +44 with the United Kingdom at index 39. Jersey, Isle of Man,
            // Scotland, England and Wales carry the same string, so DialingCode cannot pick out a
            // single record.
            countries[63] = new Country()
            { Id = 64L, Name = "Guernsey", Abbr = "GG", DialingCode = "+44" };

            countries[64] = new Country() { Id = 65L, Name = "Angola", Abbr = "AO", DialingCode = "+244" };

            countries[65] = new Country() { Id = 66L, Name = "Denmark", Abbr = "DK", DialingCode = "+45" };

            countries[66] = new Country() { Id = 67L, Name = "Jersey", Abbr = "JE", DialingCode = "+44" };

            countries[67] = new Country()
            { Id = 68L, Name = "Morocco", Abbr = "MA", DialingCode = "+212" };

            countries[68] = new Country()
            { Id = 69L, Name = "Cayman Islands", Abbr = "KY", DialingCode = "+1-345" };

            countries[69] = new Country() { Id = 70L, Name = "Niue", Abbr = "NU", DialingCode = "+683" };

            countries[70] = new Country()
            { Id = 71L, Name = "Tunisia", Abbr = "TN", DialingCode = "+216" };

            countries[71] = new Country() { Id = 72L, Name = "Ghana", Abbr = "GH", DialingCode = "+233" };

            // Kazakhstan repeats Russia's +7 from index 7. Grouping by DialingCode puts the two in
            // one group, and a dictionary from dialing code to a single country would have to
            // choose one of them.
            countries[72] = new Country()
            { Id = 73L, Name = "Kazakhstan", Abbr = "KZ", DialingCode = "+7" };

            countries[73] = new Country() { Id = 74L, Name = "Tonga", Abbr = "TO", DialingCode = "+676" };

            // Antarctica repeats +672 from Norfolk Island at index 10, so those two records share
            // a DialingCode group.
            countries[74] = new Country()
            { Id = 75L, Name = "Antarctica", Abbr = "AQ", DialingCode = "+672" };

            countries[75] = new Country()
            { Id = 76L, Name = "Dominica", Abbr = "DM", DialingCode = "+1-767" };

            countries[76] = new Country()
            { Id = 77L, Name = "Gibraltar", Abbr = "GI", DialingCode = "+350" };

            countries[77] = new Country()
            { Id = 78L, Name = "Monaco", Abbr = "MC", DialingCode = "+377" };

            countries[78] = new Country()
            { Id = 79L, Name = "Argentina", Abbr = "AR", DialingCode = "+54" };

            countries[79] = new Country()
            { Id = 80L, Name = "Moldova", Abbr = "MD", DialingCode = "+373" };

            countries[80] = new Country()
            { Id = 81L, Name = "American Samoa", Abbr = "AS", DialingCode = "+1-684" };

            countries[81] = new Country()
            { Id = 82L, Name = "Dominican Republic", Abbr = "DO", DialingCode = "+1-809" };

            countries[82] = new Country() { Id = 83L, Name = "Turkey", Abbr = "TR", DialingCode = "+90" };

            countries[83] = new Country()
            { Id = 84L, Name = "Panama", Abbr = "PA", DialingCode = "+507" };

            countries[84] = new Country()
            { Id = 85L, Name = "Austria", Abbr = "AT", DialingCode = "+43" };

            countries[85] = new Country()
            { Id = 86L, Name = "Greenland", Abbr = "GL", DialingCode = "+299" };

            countries[86] = new Country()
            { Id = 87L, Name = "Montenegro", Abbr = "ME", DialingCode = "+382" };

            countries[87] = new Country()
            { Id = 88L, Name = "New Zealand", Abbr = "NZ", DialingCode = "+64" };

            countries[88] = new Country()
            { Id = 89L, Name = "Australia", Abbr = "AU", DialingCode = "+61" };

            countries[89] = new Country() { Id = 90L, Name = "Gambia", Abbr = "GM", DialingCode = "+220" };

            countries[90] = new Country() { Id = 91L, Name = "Guinea", Abbr = "GN", DialingCode = "+224" };

            countries[91] = new Country()
            { Id = 92L, Name = "Madagascar", Abbr = "MG", DialingCode = "+261" };

            countries[92] = new Country() { Id = 93L, Name = "Zambia", Abbr = "ZM", DialingCode = "+260" };

            countries[93] = new Country()
            { Id = 94L, Name = "Trinidad and Tobago", Abbr = "TT", DialingCode = "+1-868" };

            countries[94] = new Country() { Id = 95L, Name = "Aruba", Abbr = "AW", DialingCode = "+297" };

            countries[95] = new Country()
            { Id = 96L, Name = "Marshall Islands, Kwajalein", Abbr = "MH", DialingCode = "+692" };

            // Aland Islands shares +358 with Finland at index 166. The two are separate objects,
            // so changing one record's DialingCode in a returned array does not touch the other.
            countries[96] = new Country()
            { Id = 97L, Name = "Aland Islands", Abbr = "AX", DialingCode = "+358" };

            countries[97] = new Country()
            { Id = 98L, Name = "Guadeloupe", Abbr = "GP", DialingCode = "+590" };

            countries[98] = new Country() { Id = 99L, Name = "Peru", Abbr = "PE", DialingCode = "+51" };

            countries[99] = new Country()
            { Id = 100L, Name = "Saudi Arabia", Abbr = "SA", DialingCode = "+966" };

            countries[100] = new Country() { Id = 101L, Name = "Tuvalu", Abbr = "TV", DialingCode = "+688" };

            countries[101] = new Country() { Id = 102L, Name = "Samoa", Abbr = "WS", DialingCode = "+685" };

            countries[102] = new Country() { Id = 103L, Name = "Canada", Abbr = "CA", DialingCode = "+1" };

            countries[103] = new Country()
            { Id = 104L, Name = "Equatorial Guinea", Abbr = "GQ", DialingCode = "+240" };

            countries[104] = new Country()
            { Id = 105L, Name = "Jamaica", Abbr = "JM", DialingCode = "+1-876" };

            countries[105] = new Country()
            { Id = 106L, Name = "French Polynesia", Abbr = "PF", DialingCode = "+689" };

            countries[106] = new Country()
            { Id = 107L, Name = "Solomon Islands", Abbr = "SB", DialingCode = "+677" };

            countries[107] = new Country()
            { Id = 108L, Name = "Taiwan", Abbr = "TW", DialingCode = "+886" };

            countries[108] = new Country()
            { Id = 109L, Name = "Azerbaijan", Abbr = "AZ", DialingCode = "+994" };

            countries[109] = new Country() { Id = 110L, Name = "Greece", Abbr = "GR", DialingCode = "+30" };

            countries[110] = new Country()
            { Id = 111L, Name = "Macedonia, Former Yugoslav Republic of", Abbr = "MK", DialingCode = "+389" };

            countries[111] = new Country()
            { Id = 112L, Name = "Papua New Guinea", Abbr = "PG", DialingCode = "+675" };

            countries[112] = new Country()
            { Id = 113L, Name = "Seychelles", Abbr = "SC", DialingCode = "+248" };

            // This is another record with a null DialingCode but a non-null Abbr. After entries
            // with null dialing codes are filtered out, the count is smaller than the array
            // length, so code that expects 249 after such a filter gets a different number.
            countries[113] = new Country()
            { Id = 114L, Name = "S. Georgia and S. Sandwich Islands", Abbr = "GS", DialingCode = null };

            countries[114] = new Country() { Id = 115L, Name = "Jordan", Abbr = "JO", DialingCode = "+962" };

            countries[115] = new Country() { Id = 116L, Name = "Mali", Abbr = "ML", DialingCode = "+223" };

            countries[116] = new Country()
            { Id = 117L, Name = "Philippines", Abbr = "PH", DialingCode = "+63" };

            countries[117] = new Country() { Id = 118L, Name = "Sudan", Abbr = "SD", DialingCode = "+249" };

            countries[118] = new Country()
            { Id = 119L, Name = "Vatican City", Abbr = "VA", DialingCode = "+379" };

            // Cocos Islands carries +61, as do Australia at index 88 and Christmas Island at index
            // 207. A Dictionary keyed by DialingCode throws ArgumentException on the second Add of
            // +61, and throws on the null entries too, so such a map needs grouping or a rule for
            // duplicates and nulls.
            countries[119] = new Country()
            { Id = 120L, Name = "Cocos Islands", Abbr = "CC", DialingCode = "+61" };

            countries[120] = new Country()
            { Id = 121L, Name = "Guatemala", Abbr = "GT", DialingCode = "+502" };

            countries[121] = new Country() { Id = 122L, Name = "Japan", Abbr = "JP", DialingCode = "+81" };

            countries[122] = new Country() { Id = 123L, Name = "Sweden", Abbr = "SE", DialingCode = "+46" };

            countries[123] = new Country()
            { Id = 124L, Name = "Congo, Democratic Republic of", Abbr = "CD", DialingCode = "+243" };

            countries[124] = new Country()
            { Id = 125L, Name = "Guam", Abbr = "GU", DialingCode = "+1-671" };

            countries[125] = new Country()
            { Id = 126L, Name = "Myanmar", Abbr = "MM", DialingCode = "+95" };

            countries[126] = new Country()
            { Id = 127L, Name = "Tanzania", Abbr = "TZ", DialingCode = "+255" };

            countries[127] = new Country()
            { Id = 128L, Name = "Algeria", Abbr = "DZ", DialingCode = "+213" };

            countries[128] = new Country()
            { Id = 129L, Name = "Mongolia", Abbr = "MN", DialingCode = "+976" };

            countries[129] = new Country()
            { Id = 130L, Name = "Pakistan", Abbr = "PK", DialingCode = "+92" };

            countries[130] = new Country() { Id = 131L, Name = "Singapore", Abbr = "SG", DialingCode = "+65" };

            countries[131] = new Country()
            { Id = 132L, Name = "Saint Vincent and the Grenadines", Abbr = "VC", DialingCode = "+1-784" };

            countries[132] = new Country()
            { Id = 133L, Name = "Central African Republic", Abbr = "CF", DialingCode = "+236" };

            countries[133] = new Country()
            { Id = 134L, Name = "Guinea-Bissau", Abbr = "GW", DialingCode = "+245" };

            countries[134] = new Country()
            { Id = 135L, Name = "Macao", Abbr = "MO", DialingCode = "+853" };

            countries[135] = new Country() { Id = 136L, Name = "Poland", Abbr = "PL", DialingCode = "+48" };

            countries[136] = new Country()
            { Id = 137L, Name = "Saint Helena, Ascension Island", Abbr = "SH", DialingCode = "+290" };

            countries[137] = new Country()
            { Id = 138L, Name = "Venezuela", Abbr = "VE", DialingCode = "+58" };

            countries[138] = new Country()
            { Id = 139L, Name = "Congo (Brazzaville)", Abbr = "CG", DialingCode = "+242" };

            countries[139] = new Country()
            { Id = 140L, Name = "Northern Mariana Islands", Abbr = "MP", DialingCode = "+1-670" };

            countries[140] = new Country()
            { Id = 141L, Name = "Saint Pierre and Miquelon", Abbr = "PM", DialingCode = "+508" };

            countries[141] = new Country()
            { Id = 142L, Name = "Slovenia", Abbr = "SI", DialingCode = "+386" };

            countries[142] = new Country()
            { Id = 143L, Name = "Zimbabwe", Abbr = "ZW", DialingCode = "+263" };

            countries[143] = new Country()
            { Id = 144L, Name = "Switzerland", Abbr = "CH", DialingCode = "+41" };

            countries[144] = new Country()
            { Id = 145L, Name = "Guyana", Abbr = "GY", DialingCode = "+592" };

            countries[145] = new Country()
            { Id = 146L, Name = "Martinique", Abbr = "MQ", DialingCode = "+596" };

            countries[146] = new Country()
            { Id = 147L, Name = "Pitcairn", Abbr = "PN", DialingCode = "+872" };

            // Abbr values here are upper-case throughout, so a case-sensitive comparison against a
            // lower-case code such as sj finds nothing. Svalbard and Jan Mayen also repeats
            // Norway's +47 from index 44.
            countries[147] = new Country()
            { Id = 148L, Name = "Svalbard and Jan Mayen", Abbr = "SJ", DialingCode = "+47" };

            countries[148] = new Country()
            { Id = 149L, Name = "British Virgin Islands", Abbr = "VG", DialingCode = "+1-284" };

            countries[149] = new Country()
            { Id = 150L, Name = "Cote d'Ivoire", Abbr = "CI", DialingCode = "+225" };

            countries[150] = new Country()
            { Id = 151L, Name = "Mauritania", Abbr = "MR", DialingCode = "+222" };

            countries[151] = new Country()
            { Id = 152L, Name = "Slovakia", Abbr = "SK", DialingCode = "+421" };

            countries[152] = new Country()
            { Id = 153L, Name = "Montserrat", Abbr = "MS", DialingCode = "+1-664" };

            countries[153] = new Country()
            { Id = 154L, Name = "Sierra Leone", Abbr = "SL", DialingCode = "+232" };

            countries[154] = new Country() { Id = 155L, Name = "Yemen", Abbr = "YE", DialingCode = "+967" };

            countries[155] = new Country()
            { Id = 156L, Name = "U.S. Virgin Islands", Abbr = "VI", DialingCode = "+1-340" };

            countries[156] = new Country()
            { Id = 157L, Name = "Cook Islands", Abbr = "CK", DialingCode = "+682" };

            countries[157] = new Country()
            { Id = 158L, Name = "Indonesia", Abbr = "ID", DialingCode = "+62" };

            countries[158] = new Country() { Id = 159L, Name = "Malta", Abbr = "MT", DialingCode = "+356" };

            countries[159] = new Country()
            { Id = 160L, Name = "San Marino", Abbr = "SM", DialingCode = "+378" };

            countries[160] = new Country()
            { Id = 161L, Name = "Chile", Abbr = "CL", DialingCode = "+56" };

            countries[161] = new Country()
            { Id = 162L, Name = "Ireland", Abbr = "IE", DialingCode = "+353" };

            countries[162] = new Country()
            { Id = 163L, Name = "Laos", Abbr = "LA", DialingCode = "+856" };

            countries[163] = new Country()
            { Id = 164L, Name = "Mauritius", Abbr = "MU", DialingCode = "+230" };

            countries[164] = new Country()
            { Id = 165L, Name = "Senegal", Abbr = "SN", DialingCode = "+221" };

            countries[165] = new Country()
            { Id = 166L, Name = "Cameroon", Abbr = "CM", DialingCode = "+237" };

            countries[166] = new Country()
            { Id = 167L, Name = "Finland", Abbr = "FI", DialingCode = "+358" };

            countries[167] = new Country()
            { Id = 168L, Name = "Lebanon", Abbr = "LB", DialingCode = "+961" };

            countries[168] = new Country()
            { Id = 169L, Name = "Maldives", Abbr = "MV", DialingCode = "+960" };

            countries[169] = new Country()
            { Id = 170L, Name = "Puerto Rico", Abbr = "PR", DialingCode = "+1-787" };

            countries[170] = new Country() { Id = 171L, Name = "Somalia", Abbr = "SO", DialingCode = "+252" };

            // The entries do not depend on one another, but their positions matter. Moving an
            // assignment to a different index changes where the record sits without changing its
            // Id, which breaks the Id = index + 1 rule that direct lookups by Id rely on.
            countries[171] = new Country() { Id = 172L, Name = "China", Abbr = "CN", DialingCode = "+86" };

            countries[172] = new Country() { Id = 173L, Name = "Fiji", Abbr = "FJ", DialingCode = "+679" };

            countries[173] = new Country()
            { Id = 174L, Name = "Saint Lucia", Abbr = "LC", DialingCode = "+1-758" };

            countries[174] = new Country()
            { Id = 175L, Name = "Malawi", Abbr = "MW", DialingCode = "+265" };

            countries[175] = new Country()
            { Id = 176L, Name = "Palestinian Authority", Abbr = "PS", DialingCode = "+970" };

            countries[176] = new Country()
            { Id = 177L, Name = "Colombia", Abbr = "CO", DialingCode = "+57" };

            countries[177] = new Country()
            { Id = 178L, Name = "Falkland Islands", Abbr = "FK", DialingCode = "+500" };

            countries[178] = new Country()
            { Id = 179L, Name = "Mexico", Abbr = "MX", DialingCode = "+52" };

            countries[179] = new Country()
            { Id = 180L, Name = "Portugal", Abbr = "PT", DialingCode = "+351" };

            countries[180] = new Country()
            { Id = 181L, Name = "Vietnam", Abbr = "VN", DialingCode = "+84" };

            countries[181] = new Country()
            { Id = 182L, Name = "Malaysia", Abbr = "MY", DialingCode = "+60" };

            countries[182] = new Country()
            { Id = 183L, Name = "Suriname", Abbr = "SR", DialingCode = "+597" };

            countries[183] = new Country()
            { Id = 184L, Name = "Micronesia, Federated States of", Abbr = "FM", DialingCode = "+691" };

            countries[184] = new Country()
            { Id = 185L, Name = "Mozambique", Abbr = "MZ", DialingCode = "+258" };

            countries[185] = new Country()
            { Id = 186L, Name = "Costa Rica", Abbr = "CR", DialingCode = "+506" };

            countries[186] = new Country() { Id = 187L, Name = "Palau", Abbr = "PW", DialingCode = "+680" };

            // This record (Abbr CS) and Serbia at index 245 (Abbr RS) carry the same +381, and
            // Montenegro has its own record at index 86. A search with Name.Contains("Serbia")
            // therefore returns two records.
            countries[187] = new Country()
            { Id = 188L, Name = "Serbia and Montenegro", Abbr = "CS", DialingCode = "+381" };

            countries[188] = new Country()
            { Id = 189L, Name = "Faroe Islands", Abbr = "FO", DialingCode = "+298" };

            countries[189] = new Country()
            { Id = 190L, Name = "Sao Tome and Principe", Abbr = "ST", DialingCode = "+239" };

            countries[190] = new Country()
            { Id = 191L, Name = "Israel", Abbr = "IL", DialingCode = "+972" };

            countries[191] = new Country()
            { Id = 192L, Name = "Liechtenstein", Abbr = "LI", DialingCode = "+423" };

            countries[192] = new Country()
            { Id = 193L, Name = "Paraguay", Abbr = "PY", DialingCode = "+595" };

            countries[193] = new Country() { Id = 194L, Name = "Cuba", Abbr = "CU", DialingCode = "+53" };

            countries[194] = new Country()
            { Id = 195L, Name = "Isle of Man", Abbr = "IM", DialingCode = "+44" };

            countries[195] = new Country()
            { Id = 196L, Name = "El Salvador", Abbr = "SV", DialingCode = "+503" };

            countries[196] = new Country()
            { Id = 197L, Name = "Bosnia and Herzegovina", Abbr = "BA", DialingCode = "+387" };

            countries[197] = new Country()
            { Id = 198L, Name = "Cape Verde", Abbr = "CV", DialingCode = "+238" };

            countries[198] = new Country() { Id = 199L, Name = "France", Abbr = "FR", DialingCode = "+33" };

            countries[199] = new Country() { Id = 200L, Name = "India", Abbr = "IN", DialingCode = "+91" };

            countries[200] = new Country()
            { Id = 201L, Name = "Sri Lanka", Abbr = "LK", DialingCode = "+94" };

            countries[201] = new Country() { Id = 202L, Name = "Vanuatu", Abbr = "VU", DialingCode = "+678" };

            countries[202] = new Country()
            { Id = 203L, Name = "British Indian Ocean Territory", Abbr = "IO", DialingCode = "+246" };

            countries[203] = new Country()
            { Id = 204L, Name = "Barbados", Abbr = "BB", DialingCode = "+1-246" };

            countries[204] = new Country() { Id = 205L, Name = "Ukraine", Abbr = "UA", DialingCode = "+380" };

            // Reunion has Id 206 at index 205. Mayotte, with Id 214 at index 213, carries the same
            // +262.
            countries[205] = new Country() { Id = 206L, Name = "Reunion", Abbr = "RE", DialingCode = "+262" };

            countries[206] = new Country() { Id = 207L, Name = "Syria", Abbr = "SY", DialingCode = "+963" };

            countries[207] = new Country()
            { Id = 208L, Name = "Christmas Island", Abbr = "CX", DialingCode = "+61" };

            countries[208] = new Country() { Id = 209L, Name = "Iraq", Abbr = "IQ", DialingCode = "+964" };

            countries[209] = new Country()
            { Id = 210L, Name = "Swaziland", Abbr = "SZ", DialingCode = "+268" };

            countries[210] = new Country()
            { Id = 211L, Name = "Bangladesh", Abbr = "BD", DialingCode = "+880" };

            countries[211] = new Country()
            { Id = 212L, Name = "Cyprus", Abbr = "CY", DialingCode = "+357" };

            countries[212] = new Country() { Id = 213L, Name = "Iran", Abbr = "IR", DialingCode = "+98" };

            countries[213] = new Country()
            { Id = 214L, Name = "Mayotte", Abbr = "YT", DialingCode = "+262" };

            countries[214] = new Country()
            { Id = 215L, Name = "Belgium", Abbr = "BE", DialingCode = "+32" };

            countries[215] = new Country()
            { Id = 216L, Name = "Czech Republic", Abbr = "CZ", DialingCode = "+420" };

            countries[216] = new Country()
            { Id = 217L, Name = "Burkina Faso", Abbr = "BF", DialingCode = "+226" };

            countries[217] = new Country() { Id = 218L, Name = "Ecuador", Abbr = "EC", DialingCode = "+593" };

            countries[218] = new Country() { Id = 219L, Name = "Iceland", Abbr = "IS", DialingCode = "+354" };

            countries[219] = new Country() { Id = 220L, Name = "Oman", Abbr = "OM", DialingCode = "+968" };

            countries[220] = new Country()
            { Id = 221L, Name = "Bulgaria", Abbr = "BG", DialingCode = "+359" };

            // Ids run from 1 to 249 without gaps, in step with the index, so the highest Id equals
            // the array length and the next unused Id is Length + 1, which is 250.
            countries[221] = new Country() { Id = 222L, Name = "Italy", Abbr = "IT", DialingCode = "+39" };

            countries[222] = new Country()
            { Id = 223L, Name = "Bahrain", Abbr = "BH", DialingCode = "+973" };

            countries[223] = new Country()
            { Id = 224L, Name = "Uganda", Abbr = "UG", DialingCode = "+256" };

            countries[224] = new Country()
            { Id = 225L, Name = "Burundi", Abbr = "BI", DialingCode = "+257" };

            countries[225] = new Country()
            { Id = 226L, Name = "Estonia", Abbr = "EE", DialingCode = "+372" };

            countries[226] = new Country()
            { Id = 227L, Name = "Liberia", Abbr = "LR", DialingCode = "+231" };

            countries[227] = new Country() { Id = 228L, Name = "Benin", Abbr = "BJ", DialingCode = "+229" };

            countries[228] = new Country()
            { Id = 229L, Name = "Lesotho", Abbr = "LS", DialingCode = "+266" };

            countries[229] = new Country() { Id = 230L, Name = "Egypt", Abbr = "EG", DialingCode = "+20" };

            countries[230] = new Country()
            { Id = 231L, Name = "Lithuania", Abbr = "LT", DialingCode = "+370" };

            // Western Sahara repeats Morocco's +212 from index 67.
            countries[231] = new Country()
            { Id = 232L, Name = "Western Sahara", Abbr = "EH", DialingCode = "+212" };

            countries[232] = new Country()
            { Id = 233L, Name = "Luxembourg", Abbr = "LU", DialingCode = "+352" };

            countries[233] = new Country()
            { Id = 234L, Name = "Bermuda", Abbr = "BM", DialingCode = "+1-441" };

            countries[234] = new Country() { Id = 235L, Name = "Latvia", Abbr = "LV", DialingCode = "+371" };

            countries[235] = new Country() { Id = 236L, Name = "Romania", Abbr = "RO", DialingCode = "+40" };

            countries[236] = new Country() { Id = 237L, Name = "Brunei", Abbr = "BN", DialingCode = "+673" };

            // This record also has a null DialingCode. A projection such as Select on DialingCode
            // followed by Distinct still yields one null element unless nulls are filtered out
            // first.
            countries[237] = new Country()
            { Id = 238L, Name = "United States minor outlying islands", Abbr = "UM", DialingCode = null };

            countries[238] = new Country()
            { Id = 239L, Name = "Bolivia", Abbr = "BO", DialingCode = "+591" };

            countries[239] = new Country() { Id = 240L, Name = "Kenya", Abbr = "KE", DialingCode = "+254" };

            countries[240] = new Country() { Id = 241L, Name = "Namibia", Abbr = "NA", DialingCode = "+264" };

            countries[241] = new Country() { Id = 242L, Name = "Libya", Abbr = "LY", DialingCode = "+218" };

            countries[242] = new Country() { Id = 243L, Name = "Brazil", Abbr = "BR", DialingCode = "+55" };

            countries[243] = new Country()
            { Id = 244L, Name = "Kyrgyzstan", Abbr = "KG", DialingCode = "+996" };

            countries[244] = new Country()
            { Id = 245L, Name = "New Caledonia", Abbr = "NC", DialingCode = "+687" };

            countries[245] = new Country()
            { Id = 246L, Name = "Serbia", Abbr = "RS", DialingCode = "+381" };

            // Abbr is not fixed at two characters: this entry and the two after it use
            // three-letter codes, so validation, parsing or fixed-width layouts that assume two
            // characters will not fit them. All three also share +44 with the United Kingdom at
            // index 39.
            countries[246] = new Country() { Id = 247L, Name = "Scotland", Abbr = "SCT", DialingCode = "+44" };

            countries[247] = new Country() { Id = 248L, Name = "England", Abbr = "ENG", DialingCode = "+44" };

            // The last assignment fills index 248, the final slot of the 249-element array, with
            // Id 249. A new entry would need index 249, Id 250 and an array length of 250.
            countries[248] = new Country() { Id = 249L, Name = "Wales", Abbr = "WLS", DialingCode = "+44" };

            // The caller receives the only reference to this array, since no field keeps it. Once
            // the caller drops it, the array and its records can be collected.
            return countries;
        }
    }
}
