/*
 * Describes a language by code, culture and display name, all set once in the constructor and
 * read-only afterwards.
 */
namespace App.Platform.Localization
{
    public sealed class Locale
    {
        public Locale(string code, string culture, string name)
        {
            Code = code;
            Culture = culture;
            Name = name;
        }

        public string Code { get; }
        public string Culture { get; }
        public string Name { get; }
    }
}
