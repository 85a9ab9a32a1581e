/*
 * Android side of the background-image property: it finds the renderer for a Xamarin.Forms element
 * and either puts a decoded bitmap on the renderer's native view or removes that view's
 * background. The constructor reads the static RendererProperty field of the Xamarin.Forms Android
 * Platform type by reflection and exposes it as RendererProperty for the base class. Elements with
 * no renderer, or whose renderer has no view yet, are left untouched.
 */
using System;
using App.Platform.PRIBEVIO;
using App.Platform.Ioc;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using PlatformView = Android.Views.View;
using View = Android.Views.View;

namespace App.Platform.Droid.PRIBEVIO;

[Provides(typeof(App.Platform.PRIBEVIO.BackgroundImageProperty), Singleton = true)]
public class BackgroundImageProperty : App.Platform.PRIBEVIO.BackgroundImageProperty
{
    protected override BindableProperty RendererProperty { get; }

    public BackgroundImageProperty()
    {
        // The true argument makes this throw if the Android platform type cannot be loaded. A
        // missing field instead leaves RendererProperty null.
        var platformType = Type.GetType("Xamarin.Forms.Platform.Android.Platform, Xamarin.Forms.Platform.Android", true);
        // Searches both public and non-public static fields, so the lookup works whatever the
        // field's visibility.
        var rendererPropertyField = platformType.GetField("RendererProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        RendererProperty = (BindableProperty)rendererPropertyField?.GetValue(null);
    }

    public override void SetImageToNativeElement(VisualElement element, object nativeImage)
    {
        var elementRenderer = GetRenderer(element) as IVisualElementRenderer;
        if (elementRenderer != null)
        {
            var nativeView = elementRenderer.View;
            if (nativeView == null || nativeImage == null)
                return;

            // The native image must be a byte array of encoded image data, such as PNG or JPEG
            // contents, for BitmapFactory to decode.
            var bitmapBytes = (byte[])nativeImage;
            var backgroundDrawable = new Android.Graphics.Drawables.BitmapDrawable(Android.App.Application.Context.Resources, Android.Graphics.BitmapFactory.DecodeByteArray(bitmapBytes, 0, bitmapBytes.Length));

            nativeView.Background = backgroundDrawable;
        }
    }

    protected override void ClearImageFromNativeElement(VisualElement element)
    {
        var elementRenderer = GetRenderer(element) as IVisualElementRenderer;
        if (elementRenderer != null)
        {
            var nativeView = elementRenderer.View;
            if (nativeView == null)
                return;

            // Clearing leaves the view with no background at all rather than restoring an earlier
            // one.
            nativeView.Background = null;
        }
    }
}
