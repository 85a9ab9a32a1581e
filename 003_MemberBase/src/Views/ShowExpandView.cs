/*
 * A two-column grid holding a label and a 15-unit-wide arrow image; their style classes switch
 * between a show look and a hide look, and the constructor applies the initial state through
 * Update.
 */
using App.Platform.Controls;
using App.Platform.Utils;
using Xamarin.Forms;

namespace Member.Base.Views
{
    public class ShowExpandView : Grid
    {
        private Label _showLabel;
        private TintImage _arrowImage;

        public ShowExpandView(bool isExpanded = false)
        {
            ColumnSpacing = 5;

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    Width = GridLength.Star
                },
                new ColumnDefinition
                {
                    Width = 15
                }
            };

            _showLabel = new Label();

            NavigableElementHelper.SetStyleClass(_showLabel, "ExpandTouchViewShowLabel");

            _arrowImage = new TintImage();

            NavigableElementHelper.SetStyleClass(_arrowImage, "ExpandTouchViewArrowImage");

            Children.Add(_showLabel);
            // Places the arrow in column 1, row 0, which is the fixed-width column.
            Children.Add(_arrowImage, 1, 0);

            Update(isExpanded);
        }

        /// <summary>
        /// True adds the hide style classes to both children, and false removes them. Style sheets
        /// therefore show a hide prompt when expanded and a show prompt when collapsed.
        /// </summary>
        public void Update(bool isShow)
        {
            // We are not doing a "Hide" but a "Show" so inverse this.

            if (isShow)
            {
                NavigableElementHelper.AddStyleClass(_showLabel, "ExpandTouchViewHideLabel");
                NavigableElementHelper.AddStyleClass(_arrowImage, "ExpandTouchViewArrowImageHide");
            }
            else
            {
                NavigableElementHelper.DeleteStyleClass(_showLabel, "ExpandTouchViewHideLabel");
                NavigableElementHelper.DeleteStyleClass(_arrowImage, "ExpandTouchViewArrowImageHide");
            }
        }
    }
}
