/*
 * A list cell that shows a title with an arrow to its right and a separator underneath, and runs a
 * command when its content is tapped. SetupUI builds the grid and assigns Content, which the
 * Command setter depends on.
 */
using System.Windows.Input;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
    [Provides(typeof(CollectionCommandItem))]
    public class CollectionCommandItem : CollectionViewCell
    {
        public string Label
        {
            get => TitleLabel.Text;
            set => TitleLabel.Text = value;
        }

        public Label TitleLabel { get; set; }

        public View ArrowImage { get; set; }

        /// <summary>
        /// Write-only: each assignment removes every gesture recognizer on Content and adds a
        /// single tap bound to the new command, so Content must already exist when this is set.
        /// </summary>
        public ICommand Command
        {
            set
            {
                var tap = new TapGestureRecognizer {Command = value};
                Content.GestureRecognizers.Clear();
                Content.GestureRecognizers.Add(tap);
            }
        }

        protected override void SetupUI()
        {
            TitleLabel = new Label();
            TitleLabel.SetStyleClass("CommandCellStackLayoutLabel");

            var grid = new Grid {StyleClass = new[] {"CommandCellStackLayout"}};

            var separator = new BoxView();
            separator.SetStyleClass("Separator");

            grid.Children.Add(TitleLabel);
            // Goes in column 1 of row 0; the title sits in column 0 by default.
            grid.Children.Add(ArrowImage = GetArrowImage(), 1, 0);
            grid.Children.Add(separator);
            Grid.SetColumnSpan(separator, 2);

            Content = grid;
        }
    }
}
