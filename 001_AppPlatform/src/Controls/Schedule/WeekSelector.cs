/*
 * Single-row week strip: a back arrow in column 0, seven day buttons in columns 1 to 7 and a
 * forward arrow in column 8. Day is the selected date. Assigning a different value relabels the
 * buttons for the week that contains it, marks the selected button, recomputes arrow visibility
 * and raises OnDateChanged; assigning the same value does nothing. Day and arrow clicks set Day
 * and then raise it to today unless AlwaysShowPrevButton is set.
 */
using System;
using System.Globalization;
using App.Platform.Localization;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.Controls.Schedule
{
    public class WeekSelector : Grid, ITimetableToolbar
    {
        private readonly System.DayOfWeek _firstDayOfWeek = GlobalConfig.FirstDayOfWeek;
        public event Action<DateTime> OnDateChanged = i => { };
        private DateTime _day;
        public DateTime Day
        {
            get { return _day; }
            set
            {
                if (_day != value)
                {
                    _day = value;
                    UpdateView();
                }
            }
        }

        private bool _alwaysShowPrevButton;
        public bool AlwaysShowPrevButton
        {
            get => _alwaysShowPrevButton;
            set
            {
                _alwaysShowPrevButton = value;
                ManageArrowVisibility();
            }
        }

        private bool _restrict2Weeks;
        public bool Restrict2Weeks
        {
            get => _restrict2Weeks;
            set
            {
                _restrict2Weeks = value;
                ManageArrowVisibility();
            }
        }
        public bool IsGrouping => false;

        private Button _previousWeek;
        private Button _nextWeek;
        private Button[] _days;
        private readonly Clock _clock;

        public WeekSelector()
        {
            _clock = Ioc.Resolver.Resolve<Clock>();
            this.SetStyleClass("WeekSelectorGrid");
            SetupControls();
            // _day starts as default(DateTime), so this assignment always differs and triggers the
            // first UpdateView; SetupControls must run first so the buttons exist.
            Day = DateTime.UtcNow.ToClubTime().Date;
        }

        private void SetupControls()
        {
            _previousWeek = new Button { StyleClass = new[] { "WeekSelectorButtonPrevious" }, CommandParameter = -1 };
            _nextWeek = new Button { StyleClass = new[] { "WeekSelectorButtonNext" }, CommandParameter = +1 };
            _days = new Button[7];

            for (int i = 0; i < 7; i++)
            {
                var button = new Button { StyleClass = new[] { "WeekSelectorDayButton" } };
                // UpdateView fills the parameter with each button's date, so a click selects
                // exactly that day.
                button.Command = new Command<DateTime>(OnDayClick);
                Children.Add(button, i + 1, 0);
                _days[i] = button;
            }

            Children.Add(_previousWeek, 0, 0);
            Children.Add(_nextWeek, 8, 0);

            _previousWeek.Command = new Command<int>(OnShiftClick);
            _nextWeek.Command = new Command<int>(OnShiftClick);
        }

        private void OnDayClick(DateTime argument)
        {
            Day = argument;
            // When clamping happens, Day is set twice, so OnDateChanged fires first for the past
            // date and then for today.
            AdjustDateIfLessThenToday();
        }

        private void AdjustDateIfLessThenToday()
        {
            if (AlwaysShowPrevButton)
                return;
            if (Day < _clock.Today)
                Day = _clock.Today;
        }

        private void OnShiftClick(int argument)
        {
            // Moves by whole weeks and keeps the weekday; for example, from Thursday the 11th,
            // back gives Thursday the 4th, which is then raised to today if it is earlier.
            Day = _day.AddDays(argument * 7);
            AdjustDateIfLessThenToday();
        }

        private void UpdateView()
        {
            DateTime weekStart = _day.GetStartDayOfWeek(_firstDayOfWeek);
            for (int i = 0; i < 7; i++)
            {
                DateTime day = weekStart.AddDays(i);
                // The invariant three-letter abbreviation is cut to two letters and placed above
                // the day number, so Monday the 3rd shows "Mo" over "3".
                string text = day.ToString("ddd", CultureInfo.InvariantCulture);
                string buttonText = text.Length > 0
                    ? string.Format("{0}\n{1}", text.Substring(0, 2), day.Day)
                    : string.Empty;
                _days[i].Text = buttonText;

                // Compares whole DateTime values, time of day included, when marking the selected
                // button.
                if (Day == day)
                    _days[i].AddStyleClass("WeekSelectorDayButtonSelected");
                else
                    _days[i].DeleteStyleClass("WeekSelectorDayButtonSelected");

                _days[i].CommandParameter = day;
            }

            ManageArrowVisibility();
            // Raised after arrow visibility is updated, on every effective change of Day,
            // including assignments made from code.
            OnDateChanged(Day);
        }

        private void ManageArrowVisibility()
        {
            var nextWeekArrowVisibility = true;
            // The back arrow hides when Day falls in the same week as today.
            var prevWeekArrowVisibility = Day.GetStartDayOfWeek(_firstDayOfWeek) != _clock.Today.GetStartDayOfWeek(_firstDayOfWeek);
            if (Restrict2Weeks)
                nextWeekArrowVisibility = Day.Date < _clock.Today.AddDays(14).Date;
            _nextWeek.IsVisible = AlwaysShowPrevButton || nextWeekArrowVisibility;
            _previousWeek.IsVisible = AlwaysShowPrevButton || prevWeekArrowVisibility;
        }
    }
}
