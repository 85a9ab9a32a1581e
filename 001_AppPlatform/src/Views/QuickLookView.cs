using Xamarin.Forms;

namespace App.Platform.Views
{
    /// <summary>
    /// View which will be processed by the platform and open with a QuickLook app.
    /// `FilePath` should be set to provide the file path, so it can be opened by appropriate application.
    /// </summary>
    public class QuickLookView : View
    {
        /// <summary>
        /// File to be displayed by the platform app, local file path should be provided in the setter.
        /// This should also be a bindable property, so match this view with the Model.
        /// </summary>
        public static readonly BindableProperty FilePathProperty = BindableProperty.Create(nameof(FilePath), typeof(string), typeof(QuickLookView), null);
        /// <summary>
        /// Bindable, so the file path can come from the view model; rendering is left to the
        /// platform.
        /// </summary>
        public string FilePath
        {
            get => (string)GetValue(FilePathProperty);
            set => SetValue(FilePathProperty, value);
        }
    }
}
