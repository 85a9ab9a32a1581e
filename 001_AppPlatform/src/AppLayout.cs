/*
 * Attached bindable properties that render a named background image, mostly SVG, into a bitmap
 * sized to the control it is attached to. Setting BackgroundImage or TintColor leads to
 * UpdateLayout; if the control has no size yet, the update waits for SizeChanged. UpdateLayout
 * collects tint, aspect, nine-patch sides and padding from the other properties and asks the
 * resolved SVG provider for bytes. It then assigns the result as an Image or ImageButton source,
 * or pushes the bytes to the native element on the main thread once the renderer is ready.
 * AspectImage, Padding and NinePatchSides have no change callback, so they take effect only on the
 * next update.
 */
namespace App.Platform
{
    using System;
    using System.IO;
    using App.Platform.PRIBEVIO;
    using App.Platform.Ioc;
    using App.Platform.Utils;

    using Xamarin.Forms;

    public class AppLayout
    {
        /// <summary>
        /// Attached tint applied when the SVG is rendered; changing it re-renders at once, using
        /// the current values of the other properties.
        /// </summary>
        public static readonly BindableProperty TintColorProperty = BindableProperty.CreateAttached(
            "TintColor",
            typeof(Color),
            typeof(AppLayout),
            default(Color),
            BindingMode.OneWay,
            null,
            TintColorPropertyChanged);

        public static Color GetTintColor(BindableObject view)
        {
            return (Color)view.GetValue(TintColorProperty);
        }

        public static void SetTintColor(BindableObject view, object value)
        {
            view.SetValue(TintColorProperty, value);
        }

        private static void TintColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (View)bindable;

            if (control == null)
            {
                return;
            }

            UpdateLayout(control);
        }

        /// <summary>
        /// Read only inside UpdateLayout and passed to the renderer as the aspect; the default is
        /// AspectFit.
        /// </summary>
        public static readonly BindableProperty AspectImageProperty = BindableProperty.Create(
            "AspectImage",
            typeof(Aspect),
            typeof(AppLayout),
            Aspect.AspectFit,
            BindingMode.OneWay,
            null,
            null,
            null,
            null,
            null);

        public static Aspect GetAspectImage(BindableObject view)
        {
            return (Aspect)view.GetValue(AspectImageProperty);
        }

        public static void SetAspectImage(BindableObject view, Aspect? value)
        {
            view.SetValue(AspectImageProperty, value);
        }

        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(
            "Padding",
            typeof(Thickness),
            typeof(AppLayout),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            null,
            null);

        public static Thickness GetPadding(BindableObject view)
        {
            return (Thickness)view.GetValue(PaddingProperty);
        }

        public static void SetPadding(BindableObject view, Thickness value)
        {
            view.SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// Passed to the renderer as the stretchable side insets, separate from the content
        /// padding.
        /// </summary>
        public static readonly BindableProperty NinePatchSidesProperty = BindableProperty.Create(
            "NinePatchSides",
            typeof(Thickness),
            typeof(AppLayout),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            null,
            null);

        public static Thickness GetNinePatchSides(BindableObject view)
        {
            return (Thickness)view.GetValue(NinePatchSidesProperty);
        }

        public static void SetNinePatchSides(BindableObject view, Thickness value)
        {
            view.SetValue(NinePatchSidesProperty, value);
        }

        public static readonly BindableProperty BackgroundImageProperty = BindableProperty.CreateAttached(
            "BackgroundImage",
            typeof(string),
            typeof(VisualElement),
            null,
            BindingMode.OneWay,
            null,
            BackgroundImagePropertyChanged,
            null,
            null,
            null);

        public static string GetBackgroundImage(BindableObject view)
        {
            return (string)view.GetValue(BackgroundImageProperty);
        }

        public static void SetBackgroundImage(BindableObject view, string value)
        {
            view.SetValue(BackgroundImageProperty, value);
        }

        private static void BackgroundImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (View)bindable;

            if (control == null)
            {
                return;
            }

            // An explicit size request wins; a negative request means it is unset, so the measured
            // size is used instead. For example, WidthRequest -1 and Width 120 give 120.
            double width = control.WidthRequest < 0 ? control.Width : control.WidthRequest;
            double height = control.HeightRequest < 0 ? control.Height : control.HeightRequest;
            if (width > 0 && height > 0)
            {
                UpdateLayout(control);
            }
            else
            {
                // Not laid out yet, so rendering is deferred until the control gets a size;
                // UpdateLayout removes this handler once it proceeds.
                control.SizeChanged += Control_SizeChanged;
            }
        }

        private static void Control_SizeChanged(object sender, EventArgs e)
        {
            UpdateLayout((View)sender);
        }

        /// <summary>
        /// Shared by every trigger, so it must tolerate being called with no name or before layout
        /// and simply return in those cases.
        /// </summary>
        private static void UpdateLayout(View control)
        {
            var width = control.WidthRequest < 0 ? control.Width : control.WidthRequest;
            var height = control.HeightRequest < 0 ? control.Height : control.HeightRequest;
            var name = GetBackgroundImage(control);

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // Returning here leaves any SizeChanged subscription in place, so a later resize
            // retries the render.
            if (width <= 0 || height <= 0)
            {
                return;
            }

            // Unsubscribe before rendering so later resizes do not re-render the image again and
            // again.
            control.SizeChanged -= Control_SizeChanged;

            var tintColor = GetTintColor(control);
            var aspect = GetAspectImage(control);
            var svgPadding = GetNinePatchSides(control);
            var contentPadding = GetPadding(control);
            Color? tint = tintColor;

            // A colour with alpha 0 is treated as no tint, so the renderer receives null instead
            // of an invisible colour.
            if (tintColor.A == 0)
            {
                tint = null;
            }

            // Fallback source created from the name itself through the implicit string conversion;
            // SVG rendering below may replace it.
            ImageSource imageSource = name;

            object imageBytes = null;

            if (control is IImageElement)
            {
                if (name == "null")
                {
                    // this is a workaround because XF binding does not allow to set a NULL string
                    Ioc.Resolver.Resolve<BackgroundImageProperty>().Reset(control);
                    return;
                }

                // The name itself is handed to the renderer. On success, the file source is
                // replaced by a stream source whose factory builds a new MemoryStream on every
                // call, so the image can be reloaded.
                if (name.Contains(".svg"))
                {
                    imageBytes = Ioc.Resolver.Resolve<ISvgImageProvider>().Render(
                        name,
                        aspect,
                        new Size(width, height),
                        contentPadding,
                        svgPadding,
                        tint);

                    if (imageBytes != null)
                    {
                        imageSource = ImageSource.FromStream(() => new MemoryStream((byte[])imageBytes));
                    }
                }
                else
                {
                    // Workaround because: https://github.com/xamarin/Xamarin.Forms/issues/7708
                    var svgData = Ioc.Resolver.Resolve<IFileUtils>().GetResource(name);

                    // Names without ".svg" are looked up as resources and rendered from their
                    // data. imageSource keeps the name-based source, so the bytes are used only by
                    // the branches below that prefer them.
                    if (svgData != null)
                    {
                        imageBytes = Ioc.Resolver.Resolve<ISvgImageProvider>().Render(
                            svgData,
                            aspect,
                            new Size(width, height),
                            contentPadding,
                            svgPadding,
                            tint);
                    }
                }
            }
            else
            {
                if (name == "null")
                {
                    // this is a workaround because XF binding does not allow to set a NULL string
                    Ioc.Resolver.Resolve<BackgroundImageProperty>().Reset(control);
                    return;
                }

                // Elements without image support are drawn only from rendered SVG names. Any other
                // name leaves imageBytes null, and the default case then sets nothing.
                if (name.Contains(".svg"))
                {
                    imageBytes = Ioc.Resolver.Resolve<ISvgImageProvider>().Render(
                        name,
                        aspect,
                        new Size(width, height),
                        contentPadding,
                        svgPadding,
                        tint);
                }
            }

            switch (control)
            {
                // For an Image, a source object takes priority, and rendered bytes go to the
                // native view only when no source is set.
                case Image imageControl:

                    if (imageSource != null)
                    {
                        imageControl.Source = imageSource;
                    }
                    else if (imageBytes != null)
                    {
                        SetImageToControl(control, imageBytes);
                    }

                    break;

                // For an ImageButton, rendered bytes take priority and go straight to the native
                // element; otherwise the source is used.
                case ImageButton imageButtonControl:

                    if (imageBytes != null)
                    {
                        SetImageToControl(control, imageBytes);
                    }
                    else
                    {
                        imageButtonControl.Source = imageSource;
                    }

                    break;

                default:
                    // Plain views have no Source property, so the bitmap is applied to the native
                    // element.
                    if (imageBytes != null)
                    {
                        SetImageToControl(control, imageBytes);
                    }

                    break;
            }
        }

        private static void SetImageToControl(VisualElement control, object imageBytes)
        {
            // this polishes the black image when changing themes
            var property = Ioc.Resolver.Resolve<BackgroundImageProperty>();
            // The native view may not exist yet, so the bytes are applied only after the renderer
            // task completes. The continuation can run off the UI thread, so the native call is
            // marshalled to the main thread.
            property.WaitRenderer(control).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        property.SetImageToNativeElement(control, imageBytes);
                    });
            });
        }
    }
}
