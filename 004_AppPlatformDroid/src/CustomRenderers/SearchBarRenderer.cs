/*
 * Renders Xamarin.Forms SearchBars on Android with a rounded field on a coloured frame, plus an
 * optional custom magnifier icon taken from App.Platform.Controls.SearchBar. Attaching a new
 * element applies both the background and the icon. After that, only changes to SearchIconProperty
 * apply the icon again. Both steps reach into the platform SearchView's internal child views by
 * their android:id names, and they make the search plate transparent so the custom background is
 * not covered.
 */
using App.Platform.Controls;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Drawable = Android.Graphics.Drawables.Drawable;

namespace App.Platform.Droid.CustomRenderers;

public class SearchBarRenderer : Xamarin.Forms.Platform.Android.SearchBarRenderer
{
    public SearchBarRenderer(Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.SearchBar> e)
    {
        base.OnElementChanged(e);
        var newElement = e.NewElement;

        if (newElement != null)
        {
            base.OnElementChanged(e);
            SetBackground();
            UpdateSearchIcon();
        }
    }

    protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);

        if (e.PropertyName == App.Platform.Controls.SearchBar.SearchIconProperty.PropertyName)
        {
            UpdateSearchIcon();
        }
    }

    private void SetBackground(int leftPadding = 20, int rightPadding = 20)
    {
        try
        {
            // With null outer radii the shape is a plain rectangle with a hole cut out of it. The
            // hole is inset 20 px on the left and right and 15 px at the top and bottom, and its
            // corners are rounded by 30 px (eight values, an x and a y radius for each corner).
            // Only this frame is painted in the element's BackgroundColor.
            var background = new ShapeDrawable(new Android.Graphics.Drawables.Shapes.RoundRectShape(
                null,
                new RectF(new Android.Graphics.Rect(leftPadding, 15, rightPadding, 15)),
                new float[] { 30, 30, 30, 30, 30, 30, 30, 30 }
            ));
            
            background.Paint.Color = Element.BackgroundColor.ToAndroid();

            // The white rectangle is the bottom layer, so it shows through the rounded hole and
            // becomes the visible field.
            ShapeDrawable elementBackground = new ShapeDrawable(new Android.Graphics.Drawables.Shapes.RectShape());
            elementBackground.Paint.Color = Android.Graphics.Color.White;

            var drawable = new LayerDrawable(new Drawable[] { elementBackground, background });
            
            // The id is resolved at runtime by name. Any failure here or above is caught and only
            // logged, which leaves the previous background in place.
            var plateId = Control.Resources.GetIdentifier("android:id/search_plate", null, null);
            Control.FindViewById(plateId).SetBackgroundColor(Android.Graphics.Color.Transparent);
            Control.Background = drawable;
        }
        catch
        {
            System.Console.WriteLine("Exception: Android | SearchBarRenderer. Can not set background. ");
        }
    }

    private void UpdateSearchIcon()
    {
        if (Control is null || Element is null)
            return;

        var searchBar = Element as App.Platform.Controls.SearchBar;

        if (!string.IsNullOrEmpty(searchBar.SearchIcon))
        {
            // Density converts the 16 dp icon size to pixels, e.g. 16 × 2.75 = 44 px on a screen
            // with density 2.75.
            var density = this.Resources.DisplayMetrics.Density;
            var searchIconId = Control.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
            // The icon name is resolved as a drawable in the app's own package, not in the
            // framework's resources.
            var searchIconResource = this.Resources.GetIdentifier(searchBar.SearchIcon, "drawable", Context.PackageName);
            var searchIconElement = (Android.Widget.ImageView)Control.FindViewById(searchIconId);
            searchIconElement.SetImageResource(searchIconResource);
            searchIconElement.LayoutParameters.Height = (int)(16 * density);
            searchIconElement.LayoutParameters.Width = (int)(16 * density);

            // The plate is cleared again after the icon changes, so the layered background set
            // earlier stays visible.
            var plateId = this.Resources.GetIdentifier("android:id/search_plate", null, null);
            Control.FindViewById(plateId).SetBackgroundColor(Android.Graphics.Color.Transparent);
        }
    }
}
