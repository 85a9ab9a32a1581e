/*
 * Builds one filter row as a two-column Grid, with the entry title on the left. On the right it
 * shows either a switch for boolean entries or a value label with an indicator and an arrow. The
 * item can refresh the row through HeaderLayoutUpdateRequested, which calls Update. Switch changes
 * are written back to the item before the optional callback runs.
 */
using App.Platform.Controls;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Utils;
using System;
using Xamarin.Forms;

namespace Member.Base.Views.Filter
{
    public class FilterItemView : Grid
    {
        private Label _leftText;
        private Label _rightText;
        private ExtendedSwitch _onOffControl;
        private BoxView _indicator;
        private Image _arrow;

        public FilterItemView(RollerEntryItem item, Action changedCallback = null)
        {
            // Lets the item redraw this row when its selection changes elsewhere.
            item.HeaderLayoutUpdateRequested = () => Update(item);

            var separator = new BoxView();
            NavigableElementHelper.SetStyleClass(separator, "Separator");

            _leftText = new Label()
            {
                Text = item.Title,
            };
            NavigableElementHelper.SetStyleClass(_leftText, "LeftText");

            if (item.IsBoolValue)
            {
                _onOffControl = new ExtendedSwitch()
                {
                    HorizontalOptions = LayoutOptions.End
                };

                Children.Add(_onOffControl, 1, 0);

                _onOffControl.Toggled += (args) =>
                {
                    // The switch argument becomes the selected value, and the update action then
                    // receives SelectedValues before the caller is notified.
                    item.SelectedValue = args;
                    item.UpdateAction?.Invoke(item.SelectedValues);

                    changedCallback?.Invoke();
                };
            }
            else
            {
                _arrow = new Image();
                NavigableElementHelper.SetStyleClass(_arrow, "IndicatorArrow");
                _indicator = new BoxView();
                NavigableElementHelper.SetStyleClass(_indicator, "Indicator");
                _rightText = new Label();
                NavigableElementHelper.SetStyleClass(_rightText, "RightText");
                Children.Add(_rightText, 1, 0);

                Children.Add(_indicator, 1, 0);
                Children.Add(_arrow, 1, 0);
            }

            Children.Add(_leftText);

            Children.Add(separator);
            // The separator spans both columns, so it runs under the title and under the
            // right-hand control.
            SetColumnSpan(separator, 2);

            Update(item);
        }

        public void Update(RollerEntryItem item)
        {
            string text = string.Empty;

            if (item.IsMultiSelection)
            {
                // Count is never negative, so this holds for any non-null SelectedValues,
                // including an empty one. Only a null collection skips the names selector.
                if (item.SelectedValues?.Count >= 0)
                {
                    text = item.NamesSelector?.Invoke(item.SelectedValues);
                }
            }
            else
            {
                if (item.SelectedValue != null)
                    text = item.NameSelector?.Invoke(item.SelectedValue);
            }

            if (_onOffControl != null)
            {
                // A null value shows the switch off, and any other value is cast to bool.
                _onOffControl.IsToggled = item.SelectedValue == null ? false : (bool)item.SelectedValue;
            }

            if (_rightText != null)
            {
                // Example: a selection with a non-empty name shows that text and the indicator and
                // hides the arrow. No selection or an empty name shows only the arrow.
                if (!string.IsNullOrEmpty(text))
                {
                    _rightText.Text = text;
                    _rightText.IsVisible = true;
                    _indicator.IsVisible = true;
                    _arrow.IsVisible = false;
                }
                else
                {
                    _rightText.IsVisible = false;
                    _indicator.IsVisible = false;
                    _arrow.IsVisible = true;
                }
            }
        }
    }
}
