/*
 * A tappable row that lets the user pick a date through a hidden DatePicker and shows the chosen
 * value as formatted text. Tapping the grid copies the bound Date into the picker and focuses it.
 * When the picker loses focus, its date without any time part is written back to Date. Every Date
 * change reformats ValueLabel, whether it comes from the picker or from a two-way binding.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
    [Provides(typeof(CollectionDatePickerItem))]
    public class CollectionDatePickerItem : ContentView
    {
        /// <summary>
        /// The property is nullable and two-way by default. The change callback formats with
        /// DateFormat and the culture of the resolved ILocalization service, and a null Date gives
        /// ValueLabel null text.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create("Date", typeof(DateTime?),
            typeof(CollectionDatePickerItem), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var item = (CollectionDatePickerItem) bindable;
                item.Date = (DateTime?) newValue;
                item.ValueLabel.Text = item.Date?.ToString(item.DateFormat, Resolver.Resolve<ILocalization>().Culture);
            }
        );

        readonly DatePicker _datePicker;

        public CollectionDatePickerItem()
        {
            // It is never shown and only supplies the platform date dialog when focused.
            _datePicker = new DatePicker {IsVisible = false};

            TitleLabel = new Label
                {StyleClass = new[] {"DatePickerCellStackLayoutLabelTitle"}, HorizontalOptions = LayoutOptions.Start};
            ValueLabel = new Label
            {
                StyleClass = new[] {"DatePickerCellStackLayoutLabelValue"},
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            };
            OptionalImage = new Image
            {
                StyleClass = new[] {"DatePickerCellStackLayoutImage"},
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
            };

            var separator = new BoxView();
            separator.SetStyleClass("Separator");

            var grid = new Grid {StyleClass = new[] {"DatePickerCellStackLayout"}};

            grid.Children.Add(_datePicker);
            grid.Children.Add(TitleLabel);
            grid.Children.Add(ValueLabel, 1, 0);
            grid.Children.Add(OptionalImage, 2, 0);
            grid.Children.Add(separator);
            // The separator is placed in the first cell and spans the title, value and image
            // columns.
            Grid.SetColumnSpan(separator, 3);

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // With no Date yet, the picker keeps whatever date it last held.
                if (Date.HasValue)
                    _datePicker.Date = Date.Value;
                _datePicker.Focus();
            };
            _datePicker.Unfocused += (sender, e) =>
            {
                var date = _datePicker.Date;
                // Only the date part is stored, so any time-of-day part is dropped.
                Date = date.Date;
            };

            grid.GestureRecognizers.Add(tap);
            Content = grid;
        }

        public DateTime? Date
        {
            get => (DateTime?) GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public string Label
        {
            get => TitleLabel.Text;
            set => TitleLabel.Text = value;
        }

        public DateTime? MinimumDate
        {
            get => _datePicker.MinimumDate;
            // Setting null falls back to the current moment, read when the assignment happens, so
            // earlier days cannot be picked.
            set => _datePicker.MinimumDate = value ?? DateTime.Now;
        }

        public Label TitleLabel { get; set; }
        public Label ValueLabel { get; set; }
        protected Image OptionalImage { get; set; }
        /// <summary>
        /// This format gives the full weekday name, a two-digit day, the full month name and a
        /// four-digit year.
        /// </summary>
        public string DateFormat { get; set; } = "dddd dd MMMM yyyy";
    }
}
