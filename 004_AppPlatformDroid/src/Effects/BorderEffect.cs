/*
 * Gives an Android view a rounded, stroked background built from the attached BorderEffect's
 * radius, width and colour, filled with the element's BackgroundColor. It also clips the view's
 * content to that outline and can raise the view with an elevation shadow. The effect's sizes are
 * in device-independent units and are scaled by screen density. Exceptions during attach or detach
 * are silently ignored.
 */
using System;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using PlatformView = Android.Views.View;

namespace App.Platform.Droid.Effects;

public class BorderEffect : PlatformEffect
{
    protected override void OnAttached()
    {
        try
        {
            var density = Android.App.Application.Context.Resources.DisplayMetrics.Density;
            var effect = (App.Platform.Effects.BorderEffect)Element.Effects.FirstOrDefault(e => e is App.Platform.Effects.BorderEffect);
            var backgroundColor = (Element as Xamarin.Forms.VisualElement).BackgroundColor;

            if (effect is not null)
            {
                var shape = new GradientDrawable();
                shape.SetShape(ShapeType.Rectangle);
                shape.SetColor(backgroundColor.ToAndroid());
                // For example, a radius of 8 at density 3 gives a 24 px corner. The stroke width
                // is truncated to whole pixels.
                shape.SetCornerRadius(effect.BorderRadius * density);
                shape.SetStroke((int)(effect.BorderWidth * density), effect.BorderColor.ToAndroid());

                // Prefers the container so the whole wrapped control is clipped, and falls back to
                // the native control.
                var view = Container ?? Control;

                if(view is not null)
                {
                    if(view is Android.Views.ViewGroup viewGroup)
                    {
                        viewGroup.SetClipChildren(true);
                    }
                    view.ClipToOutline = true;
                    view.SetBackground(shape);
                    // Elevation is 16 dp scaled to pixels, e.g. 48 px at density 3.
                    if (effect.HasShadow)
                        view.Elevation = 16.0f * density;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    protected override void OnDetached()
    {
        try
        {
            // Detaching only makes the container's outline follow its background. The shape,
            // clipping and elevation stay as they were set.
            Container.OutlineProvider = Android.Views.ViewOutlineProvider.Background;
        }
        catch { }
    }

}
