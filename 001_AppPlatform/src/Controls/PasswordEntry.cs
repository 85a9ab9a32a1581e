/*
 * Password field with a tap-to-reveal image. The entry and image share one grid cell, so the image
 * sits over the entry. A tap on the image flips IsPassword and swaps the image's style class.
 */
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class PasswordEntry : Grid
    {
        public ExtendedEntry Entry { get; set; }
        public Image ShowPasswordButton { get; set; }


        public PasswordEntry()
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            Entry = new ExtendedEntry
            {
                IsPassword = true,
                IOSReturnKey = ExtendedEntry.IOSReturnKeyEnum.Go
            };
            ShowPasswordButton = new Image();
            ShowPasswordButton.SetStyleClass("ShowPasswordImage");
            ShowPasswordButton.GestureRecognizers.Add(new TapGestureRecognizer {
                Command = new Command(OnShowButtonClicked)
            });
            Children.Add(Entry);
            Children.Add(ShowPasswordButton);
        }

        void OnShowButtonClicked()
        {
            Entry.IsPassword = !Entry.IsPassword;
            // The style class follows the mode: ShowPasswordImage while the text is hidden,
            // HidePasswordImage while it is visible.
            ShowPasswordButton.SetStyleClass(Entry.IsPassword ? "ShowPasswordImage" : "HidePasswordImage");
        }

    }
}
