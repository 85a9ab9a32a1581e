/*
 * Settings record for the rating prompt: which answer was pressed, plus booking and workout
 * counters.
 */
namespace App.Platform.Models.Settings
{
    public class RateMeSettings
    {
        public bool YesPressed { get; set; }
        public bool LaterPressed { get; set; }
        public bool NoPressed { get; set; }
        public int BookingCount { get; set; }
        public int WorkoutCount { get; set; }
    }
}
