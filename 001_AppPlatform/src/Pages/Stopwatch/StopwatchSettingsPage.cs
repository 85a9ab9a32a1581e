/*
 * Settings page with one switch for the stopwatch countdown preference, STOPWATCH_COUNTDOWN. The
 * switch is initialised from the stored value, which defaults to false, and every toggle is saved
 * at once. StopwatchPage reads the same key each time Start is pressed, so a change applies from
 * the next start.
 */
using Xamarin.Forms;
using App.Platform.Services.PreferenceService;
using App.Platform.Media.Audio;
using App.Platform.Services;

namespace App.Platform.Pages.Stopwatch
{
    [Ioc.Provides(typeof(StopwatchSettingsPage))]
    public class StopwatchSettingsPage : BaseAsyncContentPageWithIntent<EmptyIntent>
    {
        public Label CaptionLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        /// <summary>
        /// Created when the field is initialised, so it already exists when SetupControls sets its
        /// state and attaches the handler.
        /// </summary>
        public Switch Switch { get; set; } = new Switch()
        {
            HorizontalOptions = LayoutOptions.EndAndExpand
        };

        private Localization.ILocalization _localization => Ioc.Resolver.Resolve<Localization.ILocalization>();

        protected override void SetupControls()
        {
            base.SetupControls();
            this.Title = _localization.StopwatchSettingsPage.Title;
            DescriptionLabel = new Label
            {
                StyleClass = new string[] { "DescriptionLabel" },
                Text = _localization.StopwatchSettingsPage.Description,
                HorizontalTextAlignment = TextAlignment.Center
            };
            CaptionLabel = new Label
            {
                Text = _localization.StopwatchSettingsPage.Caption,
                VerticalOptions = LayoutOptions.Center
            };
            // The stored value is applied before the handler is attached, so setting the initial
            // state does not write it straight back.
            Switch.IsToggled = Ioc.Resolver.Resolve<IPreferencesService>().Get(AppPrefs.STOPWATCH_COUNTDOWN, false);
            Switch.Toggled += OnSwitchToggled;
        }

        private void OnSwitchToggled(object sender, ToggledEventArgs e)
        {
            // e.Value is the switch's new state, saved under the same key and type that
            // StopwatchPage reads.
            Ioc.Resolver.Resolve<IPreferencesService>().Save(AppPrefs.STOPWATCH_COUNTDOWN, e.Value);
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            // The caption and the switch share a horizontal row, with the switch pushed to the end
            // by its EndAndExpand option. The description sits below with 20 units of top padding.
            var layout = new StackLayout
            {
                Children = {
                    new StackLayout
                    {
                        StyleClass = new string[] { "StackLayoutInnerStackLayout" },
                        Orientation = StackOrientation.Horizontal,
                        Children = {
                            CaptionLabel,
                            Switch
                        }
                    },
                    new StackLayout
                    {
                        Padding = new Thickness(0, 20, 0, 0),
                        Children = {
                            DescriptionLabel
                        }
                    }
                }
            };

            Content = layout;
        }
    }
}
