/*
 * Builds a row with a round avatar in a fixed 50-wide column and a borderless name entry filling
 * the rest, over a separator spanning both columns. Placeholder writes through to the entry.
 * Setting the bindable Image property loads the avatar from a cache at 256 resolution.
 */
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
    [Provides(typeof(CollectionNameAndAvatarItem))]
    public class CollectionNameAndAvatarItem : ContentView
    {
        public CircleImage AvatarImage { get; set; }
        public ExtendedEntry NameEntry { get; set; }

        public string Placeholder
        {
            get => NameEntry.Placeholder;
            set => NameEntry.Placeholder = value;
        }

        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        /// <summary>
        /// Two-way by default, so a binding can both supply and receive the image string.
        /// </summary>
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(
        propertyName: "Image",
        returnType: typeof(string),
        declaringType: typeof(CollectionNameAndAvatarItem),
        defaultValue: default(string),
        defaultBindingMode: BindingMode.TwoWay,
        validateValue: null,
        propertyChanged: null,
        propertyChanging: (bindable, oldValue, newValue) => {
            var item = (CollectionNameAndAvatarItem)bindable;
            var value = (string)newValue;
            item.Image = value;

            // The load runs in the changing callback, so the avatar source is requested before the
            // new value is stored.
            item.AvatarImage.SourceFromCache(value, null, ImageResolution.R256);

        },
        coerceValue: null,
        defaultValueCreator: null);

        public CollectionNameAndAvatarItem()
        {
            AvatarImage = new CircleImage
            {
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };

            NameEntry = new ExtendedEntry { HorizontalOptions = LayoutOptions.FillAndExpand, HasBorder = false, StyleClass = new[] { "NameAndAvatarCellEntry" } };

            var boxView = new BoxView();

            boxView.SetStyleClass("Separator");

            // The first column matches the avatar's 50 width request, and the star column gives
            // the name entry all remaining width.
            var grid = new Grid { StyleClass = new[] { "NameAndAvatarCellStackLayout" }, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = 50 }, new ColumnDefinition { Width = GridLength.Star } } };

            grid.Children.Add(AvatarImage);
            grid.Children.Add(NameEntry, 1, 0);
            // Added without a position, the separator lands in row 0, column 0, and the span set
            // below stretches it across both columns.
            grid.Children.Add(boxView);

            Grid.SetColumnSpan(boxView, 2);

            Content = grid;
        }
    }
}
