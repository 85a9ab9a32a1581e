/*
 * Abstract base for document preview pages that adds optional toolbar buttons from its
 * PreviewPageIntent once the page has loaded. A star button appears only when the intent supplies
 * IsStarred, and an opened button only when it supplies IsOpened. Subclasses call MarkAsOpened to
 * report the document as opened and restyle that button.
 */
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Pages.Documents
{
    [XamlRef(nameof(PreviewPage))]
    public abstract class PreviewPage : BaseAsyncContentPageWithIntent<PreviewPageIntent>
    {
        Button _toolbarStarButton;
        /// <summary>
        /// Protected so subclasses can create or replace the button that MarkAsOpened restyles; it
        /// stays null if nothing sets it.
        /// </summary>
        protected Button ToolbarOpenedButton { get; set; }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            if (Intent.IsStarred != null)
            {
                _toolbarStarButton = new Button { VerticalOptions = LayoutOptions.CenterAndExpand };
                UpdateStarButton();
                _toolbarStarButton.Command = new Command(() =>
                {
                    Intent.ToggleStarred();
                    // Restyles after each toggle so the icon follows the new IsStarred result.
                    UpdateStarButton();
                });
                ToolbarElements.Add(_toolbarStarButton);
            }

            if (Intent.IsOpened != null)
            {
                ToolbarOpenedButton = new Button { VerticalOptions = LayoutOptions.CenterAndExpand };
                ToolbarElements.Add(ToolbarOpenedButton);
            }
        }

        protected void MarkAsOpened()
        {
            Intent.SetOpened?.Invoke();
            ToolbarOpenedButton?.SetStyleClass("ReadFilterReadButton");
        }

        private void UpdateStarButton()
        {
            _toolbarStarButton.SetStyleClass(Intent.IsStarred() ? "ToolbarStarFilledButton" : "ToolbarStarButton");
        }
    }
}
