/*
 * Two logging levels. Debug is zero, so it is the default value.
 */
namespace App.Platform.Providers
{
    public enum LoggingLevel
    {
        Debug,
        Error
    }
}
