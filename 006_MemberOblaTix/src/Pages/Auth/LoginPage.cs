/*
 * Login page variant that supplies its own test account string and hides the powered-by logo.
 */
using App.Platform.Ioc;
using Member.Base.Pages.Auth;

namespace Member.OblaTix.Pages.Auth
{
    [Provides(typeof(App.Platform.Pages.Auth.LoginPage))]
    public class LoginPage : Member.Base.Pages.Auth.LoginPage
    {
        protected override string TestUserAccount => "test.user@members-club.example";

        protected override bool ShowPoweredByBrasaliaLogo => false;
    }
}
