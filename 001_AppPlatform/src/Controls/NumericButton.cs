/*
 * Tappable rounded tile that shows a small title above a large subtitle. The constructor builds
 * two auto-height rows and a gray border effect. Update sets both texts, and a tap anywhere on the
 * grid invokes Clicked.
 */
using System;
using App.Platform.Effects;
using Xamarin.Forms;

namespace App.Platform.Controls
{

    public class NumericButton : Grid
    {

        private Label _title;
        private Label _subTitle;

        public Action Clicked;

        public NumericButton()
        {
            RowSpacing = 0;
            Effects.Add(new BorderEffect
            {
                BorderRadius = 15,
                BorderColor = Color.Gray,
                BorderWidth = Device.RuntimePlatform == Device.Android ? 2 : 1
            });
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition
                {
                    Height = GridLength.Auto
                },
                new RowDefinition
                {
                    Height = GridLength.Auto
                }
            };
            _title = new Label
            {
                Margin = new Thickness(5, 10, 5, 0),
                HorizontalOptions = LayoutOptions.Center,
                MaxLines = 1,
                FontSize = 15
            };

            _subTitle = new Label()
            {
                Margin = new Thickness(5, -15, 5, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.End,
                MaxLines = 1,
                FontSize = 70
            };
            Children.Add(_title);
            // Column 0, row 1 puts the subtitle in the second row, under the title.
            Children.Add(_subTitle, 0, 1);
            var gestureRecognizer = new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // Null-conditional: with no handler attached, a tap does nothing.
                    Clicked?.Invoke();
                })
            };
            GestureRecognizers.Add(gestureRecognizer);
        }

        public void Update(string title, string subTitle)
        {
            _title.Text = title;
            _subTitle.Text = subTitle;
        }

        void arr()
        {
            Clicked?.Invoke();
        }
    }
}
