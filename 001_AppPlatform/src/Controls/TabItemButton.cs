/*
 * One tab-bar item: a tinted icon with an upper-cased title beneath it, both taken from a
 * TabItemModel. A tap reports the button through Clicked. SetSelected switches the icon tint and
 * text colour between the two colours given to the constructor.
 */
using System;
using App.Platform.Extensions;
using App.Platform.Models;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class TabItemButton : Grid
    {
        private readonly Color _itemColorSelected;
        private readonly Color _itemColor;
        private readonly TintImage _icon;
        private readonly Label _text;

        public Action<TabItemButton> Clicked { get; set; }

        /// <summary>
        /// model.Title must be non-null because it is upper-cased here.
        /// </summary>
        public TabItemButton(TabItemModel model, Color itemColor, Color itemColorSelected, string fontFamily)
        {
            BindingContext = model;
            _itemColor = itemColor;
            _itemColorSelected = itemColorSelected;
            ColumnSpacing = 0;
            _icon = new TintImage
            {
                Margin = new Thickness(0, 7, 0, 20)
            };
            _icon.SourceFromCache(model.Icon, null, ImageResolution.R48);
            _text = new Label
            {
                Text = model.Title.ToUpper(),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontFamily = fontFamily,
                FontSize = 10,
            };
            Children.Add(_icon);
            Children.Add(_text);
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(ItemClickedHandler)
            });
        }

        private void ItemClickedHandler()
        {
            // Passing the button itself lets one handler tell which tab was tapped.
            Clicked?.Invoke(this);
        }

        /// <summary>
        /// Until this is first called, the icon and label keep their initial colours, not
        /// _itemColor.
        /// </summary>
        public void SetSelected(bool selected)
        {
            if (selected)
            {
                _icon.TintColor = _itemColorSelected;
                _text.TextColor = _itemColorSelected;
                return;
            }

            _icon.TintColor = _itemColor;
            _text.TextColor = _itemColor;
        }
    }
}
