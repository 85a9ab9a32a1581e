/*
 * Legacy settings model that holds only a countdown flag.
 */
namespace Member.Base.Models.Settings
{
    [System.Obsolete("Don't use. Legacy db model which uses only for migration.")]
    public class Stopwatch
    {
        public bool Countdown { get; set; }
        
        
    }
}
