/*
 * Sets the native control's background to transparent on attach and ignores any error, such as a
 * missing control. Detaching restores nothing.
 */
using System;
using App.Platform.UI;
using App.Platform.Ioc;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

namespace App.Platform.Droid.Effects;

public class TransparentBackgroundEffect : PlatformEffect
{
    protected override void OnAttached()
    {
        try
        {
            Control.SetBackgroundColor(Color.Transparent);
        }
        catch (Exception)
        {
        }
    }

    protected override void OnDetached()
    { }
}
