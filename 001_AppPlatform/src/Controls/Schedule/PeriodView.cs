/*
 * Week-by-week navigator that shows a localized "week of" label between previous and next arrows,
 * plus a today button. Day holds a week start. The arrow commands shift it by seven days, and the
 * today command resets it to the current week's start. Only these two paths raise OnDateChanged.
 * Every Day assignment, even of an equal value, redraws the label and recomputes arrow visibility
 * and the layout style class.
 */
using App.Platform.Utils;
using System;
using App.Platform.Localization;
using App.Platform.Extensions;
using App.Platform.Ioc;
using Xamarin.Forms;

namespace App.Platform.Controls.Schedule
{
    public class PeriodView : StackLayout, ITimetableToolbar
    {
        private readonly System.DayOfWeek _firstDayOfWeek = GlobalConfig.FirstDayOfWeek;
        private DateTime _day;

        public event System.Action<DateTime> OnDateChanged = i => { };
        public DateTime Day
        {
            get { return _day; }
            set
            {
                _day = value;
                UpdateView();
            }
        }

        private bool _alwaysShowPrevButton;
        public bool AlwaysShowPrevButton
        {
            get { return _alwaysShowPrevButton; }
            set
            {
                _alwaysShowPrevButton = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Plain auto-property: a change only takes effect at the next Day or AlwaysShowPrevButton
        /// assignment, because nothing else reruns the visibility check.
        /// </summary>
        public bool Restrict2Weeks { get; set; }
        public bool IsGrouping => true;

        Button _previousWeek;
        Button _nextWeek;
        Label _dateLabel;
        Button _todayButton;
        private readonly Clock _clock;

        public PeriodView()
        {
            _clock = Ioc.Resolver.Resolve<Clock>();
            StyleClass = new[] { "PeriodView" };
            Orientation = StackOrientation.Horizontal;
            VerticalOptions = LayoutOptions.Center;
            // SetupControls must run before Day is set, because the Day setter writes to the label
            // and the arrow buttons.
            SetupControls();
            Day = _clock.Today.GetStartDayOfWeek(_firstDayOfWeek);
        }

        private void SetupControls()
        {
            _previousWeek = new Button { CommandParameter = -1, StyleClass = new[] { "PeriodViewButtonPreviousPeriod" } };
            _nextWeek = new Button { CommandParameter = +1, StyleClass = new[] { "PeriodViewButtonNextPeriod" } };
            _dateLabel = new Label { StyleClass = new[] { "PeriodViewLabel" } };

            Children.Add(_previousWeek);
            Children.Add(_dateLabel);
            Children.Add(_nextWeek);

            _previousWeek.Command = new Command<int>(Advance);
            _nextWeek.Command = new Command<int>(Advance);

            _todayButton = new Button()
            {
                Command = new Command(GetToToday),
                Text = Ioc.Resolver.Resolve<ILocalization>().Schedule.TodayButtonText,
                StyleClass = new[] { "PeriodViewButtonToday" }
            };
            Children.Add(_todayButton);
        }

        private void Advance(int weeks)
        {
            // CommandParameter is -1 or +1, so one click moves Day by seven days; for example, the
            // 8th becomes the 1st or the 15th.
            Day = Day.AddDays(weeks * 7);
            OnDateChanged(Day);
        }

        private void GetToToday()
        {
            Day = _clock.Today.GetStartDayOfWeek(_firstDayOfWeek);
            OnDateChanged(Day);
        }

        private void UpdateView()
        {
            ILocalization localization = Ioc.Resolver.Resolve<ILocalization>();
            _dateLabel.Text = string.Format(localization.Schedule.WeekOfText, Day.ToStringCulture(localization.AppTimeFormats.PeriodViewCurrentWeek));
            ManageArrowVisibility();
        }

        private void ManageArrowVisibility()
        {
            bool nextWeekArrowVisibility = !Restrict2Weeks;
            // Day is a week start, so for the current week it is at or before today and the back
            // arrow hides; the arrow shows only for later weeks.
            bool prevWeekArrowVisibility = !(Day <= _clock.Today);

            // AlwaysShowPrevButton forces both arrows visible, not just the back arrow.
            _nextWeek.IsVisible = AlwaysShowPrevButton || nextWeekArrowVisibility;
            _previousWeek.IsVisible = AlwaysShowPrevButton || prevWeekArrowVisibility;
            // The style class follows the back arrow and switches to PeriodViewToday whenever that
            // arrow is hidden.
            NavigableElementHelper.SetStyleClass(this, _previousWeek.IsVisible ? "PeriodView" : "PeriodViewToday");
        }
    }
}
