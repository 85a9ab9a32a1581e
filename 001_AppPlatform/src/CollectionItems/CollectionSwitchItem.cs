/*
 * Builds a list cell with a title label and a switch in a two-column grid, plus a label that takes
 * the switch's place when the switch is hidden. SetupUI creates the views. SetBindings wires the
 * binding names by position: index 0 is the title text, index 1 is the toggle state and hooks
 * toggling to the Changed command, index 2 is the switch visibility, and index 3 is the
 * replacement label text. A toggle runs Changed with the cell's binding context only when
 * CanExecute allows it.
 */
using System.Windows.Input;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
    [Provides(typeof(CollectionSwitchItem))]
    public class CollectionSwitchItem : CollectionViewCell
    {
        private Label _title;
        private Switch _switcher;
        private Label _disabledLabel;
        public Label Label => _title;
        
        public ICommand Changed { get; set; }

        protected override void SetupUI()
        {
            _title = new Label
            {
                StyleClass = new[] {"SwitchCellStackLayoutLabel"}
            };

            _switcher = new Switch
            {
                StyleClass = new[] {"SwitchCellStackLayoutSwitch"}
            };

            _disabledLabel = new Label
            {
                StyleClass = new[] {"SwitchCellStackLayoutLabelDisabled"},
                IsVisible = false,
            };

            var line = new BoxView();
            line.SetStyleClass("HorizontalLine");

            var container = new Grid
            {
                StyleClass = new[] { "SwitchCellStackLayout" },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = 55 },
                }
            };

            container.Children.Add(_title);
            // The switch and the replacement label share column 1 of row 0, and the visibility
            // handler keeps only one of them shown.
            container.Children.Add(_switcher, 1, 0);
            container.Children.Add(_disabledLabel, 1, 0);
            // The line shares the title's cell, and the column span set below stretches it across
            // both columns.
            container.Children.Add(line, 0, 0); // add line under label
            Grid.SetColumnSpan(line, 2); //stretch line over the labels

            Content = container;
        }

        private void SwitcherOnToggled(object sender, ToggledEventArgs e)
        {
            // When Changed is null, the ?? false leaves the command unrun.
            if (Changed?.CanExecute(BindingContext) ?? false)
            {
                Changed?.Execute(BindingContext);
            }
        }

        public override void SetBindings(params string[] propNameBindings)
        {
            base.SetBindings(propNameBindings);

            var labelBinding = GetBindingName(0);
            if (labelBinding != null)
            {
                _title.SetBinding(Label.TextProperty, labelBinding);
            }
            // A toggle binding is needed before the toggle handler is attached, so without index 1
            // the Changed command never fires.
            var switchBinding = GetBindingName(1);
            if (switchBinding != null)
            {
                _switcher.SetBinding(Switch.IsToggledProperty, switchBinding);
                _switcher.Toggled += SwitcherOnToggled;
            }
            var visibleBinding = GetBindingName(2);
            if (visibleBinding != null)
            {
                // The text of the replacement label is only bound when a visibility binding is
                // also given.
                var disabledLabelBinding = GetBindingName(3);
                if (disabledLabelBinding != null)
                {
                    _disabledLabel.SetBinding(Label.TextProperty, disabledLabelBinding);
                }

                _switcher.SetBinding(IsVisibleProperty, visibleBinding);
                // Keeps the replacement label visible exactly when the switch is hidden; it reacts
                // only to IsVisible changes raised after this subscription.
                _switcher.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == IsVisibleProperty.PropertyName)
                    {
                        _disabledLabel.IsVisible = !_switcher.IsVisible;
                    }
                };
            }
        }
    }
}
