/*
 * Sign-in data for reuse: two tokens, login, password and an identifier, all as plain strings.
 */
namespace App.Platform.Models.Settings
{
    public class RememberMe
    {
        public string BrasaliaToken { get; set; }
        public string ExternalToken { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Identifier { get; set; }
    }
}
