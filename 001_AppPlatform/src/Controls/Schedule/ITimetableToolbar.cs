/*
 * Contract of a schedule toolbar that holds a selected Day and raises OnDateChanged with a
 * DateTime.
 */
using System;

namespace App.Platform.Controls.Schedule
{
    public interface ITimetableToolbar
    {
        event Action<DateTime> OnDateChanged;

        DateTime Day { get; set; }

        bool AlwaysShowPrevButton { get; set; }

        bool Restrict2Weeks { get; set; }

        bool IsGrouping { get; }
    }
}
