/*
 * Declares device facts: a simulator check, the language, a safe-area Thickness and a font size
 * factor.
 */
using Xamarin.Forms;

namespace App.Platform.Utils
{
    public interface IDevice
    {
        bool IsSimulator();

        string Language { get; }

        Thickness SafeArea { get; }

        float FontSizeFactor { get; }
    }
}
