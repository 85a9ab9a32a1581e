/*
 * Declares the entry's extra look as bindable properties, each read and written through GetValue
 * and SetValue so it can be bound or styled. IOSReturnKey is a plain property, so it cannot be
 * bound and raises no change notification.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    /// <summary>
    /// Entry with a border, corner radius, padding, text alignment and cursor colour that the
    /// platform renderers draw.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        /// <summary>
        /// Return key choices: Next, Go and Join. Next is the default because it has the value
        /// zero.
        /// </summary>
        public enum IOSReturnKeyEnum
        {
            Next,
            Go,
            Join
        }

        /// <summary>
        /// Defaults to true, so a border is drawn unless it is turned off.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(ExtendedEntry), true);

        /// <summary>
        /// Nullable colour with no default value, so null means no border colour was chosen.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color?), typeof(ExtendedEntry));

        /// <summary>
        /// Defaults to a corner radius of 0. The other defaults are a zero Thickness for Padding,
        /// Start for XAlign and Color.Default for CursorColor.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(ExtendedEntry), 0f);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ExtendedEntry), default(Thickness));

        public static readonly BindableProperty XAlignProperty =
            BindableProperty.Create(nameof(XAlign), typeof(TextAlignment), typeof(ExtendedEntry), TextAlignment.Start);

        /// <summary>
        /// Color.Default is the starting value, and the renderers receive it unless a colour is
        /// set.
        /// </summary>
        public static readonly BindableProperty CursorColorProperty =
            BindableProperty.Create(nameof(CursorColor), typeof(Color), typeof(ExtendedEntry), Color.Default);

        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }

        public Color? BorderColor
        {
            get => (Color?)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public TextAlignment XAlign
        {
            get => (TextAlignment)GetValue(XAlignProperty);
            set => SetValue(XAlignProperty, value);
        }

        public Color CursorColor
        {
            get => (Color)GetValue(CursorColorProperty);
            set => SetValue(CursorColorProperty, value);
        }

        /// <summary>
        /// Changing this after the entry is shown raises no property change, unlike the bindable
        /// properties above.
        /// </summary>
        public IOSReturnKeyEnum IOSReturnKey { get; set; }
    }
}
