/*
 * Styles the native text field of an Entry from the extra properties of ExtendedEntry: vertical
 * centring, padding, a rounded border drawable, text alignment and cursor colour. All of these are
 * applied when a new element arrives with a native control, and each is reapplied when its
 * property changes. Sizes from the control are in density-independent units and are multiplied by
 * the display density before reaching Android. Cursor colouring uses the public API on API 29 and
 * later and reflection into private TextView fields on older versions. Java errors there are
 * swallowed, which leaves the default cursor.
 */
using System;
using App.Platform.Controls;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace App.Platform.Droid.CustomRenderers
{
    public class ExtendedEntryRenderer : global::Xamarin.Forms.Platform.Android.EntryRenderer
    {
        public ExtendedEntryRenderer(Android.Content.Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // With no new element, nothing is styled.
            if (e.NewElement == null)
            {
                return;
            }

            if (Control != null)
            {
                Control.Gravity = GravityFlags.CenterVertical;
                SetPadding();
                SetBorder();
                ApplyTextAlignment();
                SetCursorColor();
            }
        }

        protected void ApplyTextAlignment()
        {
            // A plain Entry keeps the platform alignment.
            if (Element is ExtendedEntry extendedEntry)
            {
                Android.Views.TextAlignment alignment;
                switch (extendedEntry.XAlign)
                {
                    case Xamarin.Forms.TextAlignment.Start:
                        alignment = Android.Views.TextAlignment.TextStart;
                        break;
                    case Xamarin.Forms.TextAlignment.End:
                        alignment = Android.Views.TextAlignment.TextEnd;
                        break;
                    // Any other value, including Center, centres the text.
                    default:
                        alignment = Android.Views.TextAlignment.Center;
                        break;
                }

                Control.TextAlignment = alignment;
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Property names are matched as string literals, so they must stay identical to the
            // ExtendedEntry property names.
            switch (e.PropertyName)
            {
                case "XAlign":
                    ApplyTextAlignment();
                    break;
                case "HasBorder":
                case "BorderColor":
                case "CornerRadius":
                    SetBorder();
                    break;
                case "Padding":
                    SetPadding();
                    break;
                case "CursorColor":
                    SetCursorColor();
                    break;
            }
        }

        private void SetBorder()
        {
            if (Element is ExtendedEntry entry)
            {
                var density = Context.Resources.DisplayMetrics.Density;
                var shape = new GradientDrawable();


                // The stroke width is one density unit in pixels, truncated, e.g. 2.625 gives 2
                // px. A missing BorderColor falls back to default(Color).
                if (entry.HasBorder)
                    shape.SetStroke((int) density, entry.BorderColor.GetValueOrDefault().ToAndroid());

                // The element's background colour becomes the shape's fill, and the element's own
                // background is then set to transparent so only the shape paints it. Later calls
                // therefore read Transparent as the fill.
                shape.SetColor(entry.BackgroundColor.ToAndroid());
                // Converts the radius from density units to pixels, e.g. 8 × 2.625 = 21.
                shape.SetCornerRadius(entry.CornerRadius * density);
                entry.BackgroundColor = Xamarin.Forms.Color.Transparent;
                Control.Background = shape;
            }
        }

        private void SetPadding()
        {
            if (Control == null || Element == null)
            {
                return;
            }

            var extendedEntry = (ExtendedEntry) Element;

            var density = Context.Resources.DisplayMetrics.Density;

            // Each side is scaled and truncated, e.g. 10 × 2.625 = 26.25 gives 26 px.
            var paddingLeft = (int) (extendedEntry.Padding.Left * density);
            var paddingTop = (int) (extendedEntry.Padding.Top * density);
            var paddingRight = (int) (extendedEntry.Padding.Right * density);
            var paddingBottom = (int) (extendedEntry.Padding.Bottom * density);
            
            Control.SetPadding(paddingLeft, paddingTop, paddingRight, paddingBottom);
        }

        private void SetBackground()
        {
            Control?.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
        }

        private void SetCursorColor()
        {
            if (!(Element is ExtendedEntry extendedEntry))
            {
                return;
            }

            // A default CursorColor keeps the platform cursor.
            if (!extendedEntry.CursorColor.IsDefault)
            {
                var cursorColor = extendedEntry.CursorColor.ToAndroid();
                try
                {
                    var density = Context.Resources.DisplayMetrics.Density;
                    // Loads the drawable named "cursor" from the app's own package and casts it to
                    // GradientDrawable so it can be recoloured and resized.
                    var cursorResource = Context.Resources.GetIdentifier("cursor", "drawable", Context.PackageName);
                    var cursorDrawable = (GradientDrawable) Context.Resources.GetDrawable(cursorResource, Context.Theme);
                    // Gives this drawable its own state, so recolouring it does not change other
                    // drawables loaded from the same resource.
                    cursorDrawable.Mutate();
                    cursorDrawable.SetColor(cursorColor);
                    // Makes the cursor 2 density units wide and as tall as the text size in
                    // pixels.
                    cursorDrawable.SetSize((int) (2 * density), (int) Control.TextSize);

                    // From API 29 the cursor and selection-handle drawables are public, and the
                    // handles are tinted to match the cursor.
                    if ((int) Build.VERSION.SdkInt >= 29)
                    {
                        Control.TextCursorDrawable = cursorDrawable;
                        Control.TextSelectHandleLeft?.SetTint(cursorColor);
                        Control.TextSelectHandleRight?.SetTint(cursorColor);
                        Control.TextSelectHandle?.SetTint(cursorColor);
                    }
                    else
                    {
                        // use reflection
                        var editorField = Java.Lang.Class.FromType(typeof(TextView)).GetDeclaredField("mEditor");
                        // mEditor is private, so access checks are turned off before its value is
                        // read from this control.
                        editorField.Accessible = true;
                        var editor = editorField.Get(Control);

                        // Get the editor class
                        var editorClass = editor.Class;

                        // On API 28 the cursor field is not set, so the cursor keeps its default
                        // colour there.
                        if (Build.VERSION.SdkInt != BuildVersionCodes.P)
                        {
                            // The editor field holds an array of two drawables, and both slots get
                            // the same coloured drawable.
                            var drawables = new GradientDrawable[2];
                            drawables[0] = cursorDrawable;
                            drawables[1] = cursorDrawable;
                            var cursorDrawableField = editorClass.GetDeclaredField("mCursorDrawable");
                            cursorDrawableField.Accessible = true;
                            cursorDrawableField.Set(editor, drawables);
                        }

                    }
                }
                catch (ReflectiveOperationException)
                {
                }
                catch (Java.Lang.Exception)
                {
                }
            }
        }
    }
}
