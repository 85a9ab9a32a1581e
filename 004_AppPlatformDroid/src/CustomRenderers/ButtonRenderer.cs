/*
 * Replaces the default Android renderer for every Xamarin.Forms Button through the assembly-level
 * export, and hands property changes to the stock renderer. Two private helpers copy the element's
 * text into the native control and, when the text goes from empty to non-empty or back, set the
 * element's file image as the control's background instead of a compound icon.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;
using Element = Xamarin.Forms.Element;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(Button), typeof(App.Platform.Droid.CustomRenderers.ButtonRenderer))]
namespace App.Platform.Droid.CustomRenderers;

public class ButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
{
    public ButtonRenderer(Context context) : base(context)
    {
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);
    }

    private void UpdateText()
    {
        if (Control is null)
            return;

        var hadText = Control.Text;

        Control.Text = Element.Text;

        // Only a switch between empty and non-empty text refreshes the bitmap. For example, "" to
        // "OK" does, but "OK" to "Go" does not.
        if(string.IsNullOrEmpty(hadText) != string.IsNullOrEmpty(Control.Text))
            UpdateBitmap();
    }

    private void UpdateBitmap()
    {
        if (Control is null)
            return;

        var imageName = (Element.ImageSource as FileImageSource)?.File;

        // The file name is looked up as an Android drawable resource. A null drawable (no
        // FileImageSource, or an unknown name) leaves the control unchanged.
        Drawable drawable = Xamarin.Forms.Platform.Android.ResourceManager.GetDrawable(Context, imageName);
        if (drawable is not null)
        {
            Control.SetBackground(drawable);
            // Clears the left, top, right and bottom compound drawables so the image appears only
            // as the background.
            Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
            drawable.Dispose();
        }
    }
}
