/*
 * Appends a line to a LogBuilder's Text and returns the new text; every append, including the
 * first, starts with a newline.
 */
using System;
using App.Platform.Services.LoggingService;

namespace App.Platform.Extensions
{
    public static class LogBuilderExtension
    {
        public static string Append(this LogBuilder builder, string append)
        {
            return builder.Text += Environment.NewLine + append;
        }
    }
}
