/*
 * Declares a three-button alert whose awaited result is a string.
 */
using System.Threading.Tasks;

namespace App.Platform.Utils
{
    public interface IExtendedAlert
    {
        Task<string> DisplayAlert(string title, string text, string button0, string button1, string button2);
    }
}
