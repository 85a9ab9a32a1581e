/*
 * A grid that lays its children out like a stack. Each added child gets a new Auto row when
 * Orientation is Vertical, or a new Auto column otherwise, at the next index, which is tracked in
 * _row or _column. Orientation is read each time a child is added or removed, so set it before any
 * children arrive. Setting a new parent clears the definitions and resets both counters.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class BindableGrid : Grid
    {
        public StackOrientation Orientation { get; set; }

        public Color NotEvenRowColor { get; set; }

        /// <summary>
        /// Next free row index; it equals the number of row definitions added since the last
        /// reparent.
        /// </summary>
        private int _row;

        private int _column;

        public BindableGrid()
        {
            Margin = 0;
            Padding = 0;
            RowSpacing = 0;
            ColumnSpacing = 0;
            VerticalOptions = LayoutOptions.Start;
            RowDefinitions = new RowDefinitionCollection();
            ColumnDefinitions = new ColumnDefinitionCollection();
        }

        protected override void OnParentSet()
        {
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            _row = 0;
            _column = 0;

            base.OnParentSet();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);

            if (Orientation == StackOrientation.Vertical)
            {
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                child.SetValue(Grid.RowProperty, _row++);
            }
            else
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                child.SetValue(Grid.ColumnProperty, _column++);
            }
        }

        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            base.OnChildRemoved(child, oldLogicalIndex);

            if (Orientation == StackOrientation.Vertical)
            {
                if (RowDefinitions.Count > 0)
                {
                    // The row is read before renumbering. base.OnChildRemoved has already taken
                    // the child out of Children, so the loop only touches the remaining views.
                    // Example: with children at rows 0, 1 and 2, removing row 1 moves the last
                    // child up to row 1, the definitions drop from 3 to 2, and _row becomes 2 for
                    // the next add.
                    int removedRow = Grid.GetRow(child);
                    foreach (View view in Children)
                    {
                        int row = Grid.GetRow(view);
                        if (row > removedRow)
                            Grid.SetRow(view, row - 1);
                    }
                    // Removes a definition from the front; the later children move up one row,
                    // so the indices stay within the new count.
                    RowDefinitions.RemoveAt(0);
                    _row--;
                }
            }
            else
            {
                if (ColumnDefinitions.Count > 0)
                {
                    ColumnDefinitions.RemoveAt(0);
                    _column--;
                }
            }
        }
    }
}
