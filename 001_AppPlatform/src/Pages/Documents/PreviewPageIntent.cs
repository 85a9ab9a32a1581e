/*
 * Carries what a preview page needs: title, document URL, a sharing flag that defaults to true,
 * and caller-supplied delegates for reading and changing starred and opened state.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Pages.Documents
{
    public class PreviewPageIntent
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public bool AllowPdfSharing { get; set; } = true;

        public Func<bool> IsStarred { get; set; }
        public Action ToggleStarred { get; set; }
        public Func<bool> IsOpened { get; set; }
        public string CoverImageSource { get; set; }
        public Action SetOpened { get; set; }
    }
}
