/*
 * Login page with a single button that opens the configured OAuth URL through the launcher
 * service. LockScreen and UnlockScreen, overrides of BaseLoginPage, switch the button wrapper's
 * loading state on and off. The layout is a RelativeLayout whose two children each cover the whole
 * parent, and the bottom tab bar is turned off for this page.
 */
using System;
using Xamarin.Forms;
using App.Platform.Ioc;
using App.Platform.Pages.Auth;
using App.Platform.Pages;
using Brasalia.Core.Api;
using App.Platform.Services;
using App.Platform;
using App.Platform.Services.LauncherService;
using App.Platform.Commands;
using App.Platform.Exceptions;
using App.Platform.Controls;

namespace Member.Base.Pages.Auth
{
	[Provides(typeof(OAuthLoginPage))]
	public class OAuthLoginPage : BaseLoginPage
	{
		#region Overrides

		protected override bool IsBottomTabBarEnabled => false;

		#endregion


		#region Public Properties

		public Button LoginButton { get; set; }
		public LoadingStackLayout LoginButtonLoadingStackLayout { get; set; }

		#endregion

		#region Public

		protected override void SetupControls()
		{
			LoginButton = new Button {
				Text = Localization.GettingStartedPage.GettingStartedButtonText,
				Command = new Command(LogIn)
			};

			var loginButtonLoadingStackLayout = new LoadingStackLayout();
			loginButtonLoadingStackLayout.Children.Add(LoginButton);
			// SetupLayout, LockScreen and UnlockScreen all read this property, so SetupControls
			// must run before any of them.
			LoginButtonLoadingStackLayout = loginButtonLoadingStackLayout;
		}

		protected override void SetupLayout()
		{
			var layout = new RelativeLayout();

			var stackLayout = new StackLayout {
				Children = {
					LoginButtonLoadingStackLayout
				}
			};

			// An empty Image placed at 0,0 and sized to the parent's width and height. It is added
			// first, so the button stack is drawn over it.
			layout.Children.Add(
				new Image(), 
				Constraint.RelativeToParent((RelativeLayout p) => {return 0;}),
				Constraint.RelativeToParent((RelativeLayout p) => {return 0;}),
                Constraint.RelativeToParent((RelativeLayout p) => {return p.Width;}),
				Constraint.RelativeToParent((RelativeLayout p) => {return p.Height;})
				);

			// The button stack also covers the whole parent, so where the button appears depends
			// on the stack's own layout.
			layout.Children.Add(
				stackLayout,
				Constraint.RelativeToParent((RelativeLayout p) => { return 0; }),
                Constraint.RelativeToParent((RelativeLayout p) => { return 0; }),
                Constraint.RelativeToParent((RelativeLayout p) => { return p.Width; }),
                Constraint.RelativeToParent((RelativeLayout p) => { return p.Height; })
				);

            Content = layout;          
		}

		async void LogIn()
		{
			var launcherService = Resolver.Resolve<ILauncherService>();
			var configuration = Resolver.Resolve<IConfiguration>();

			// The URL comes from the resolved IConfiguration. The result of TryOpenAsync is not
			// checked.
			await launcherService.TryOpenAsync(configuration.OAuthURL);
		}

		public override void LockScreen()
		{
			// Sets the loading state on the wrapper around the login button.
			LoginButtonLoadingStackLayout.IsLoading = true;
		}

		public override void UnlockScreen()
		{
			LoginButtonLoadingStackLayout.IsLoading = false;
		}

		#endregion
	}
}
