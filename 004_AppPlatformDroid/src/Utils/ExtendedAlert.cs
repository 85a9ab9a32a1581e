/*
 * Shows a native dialog with up to three buttons and returns a task that completes with the text
 * of the button tapped.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using App.Platform.Ioc;
using App.Platform.Utils;

namespace App.Platform.Droid.Utils
{
    [Provides(typeof(IExtendedAlert))]
    public class ExtendedAlert : IExtendedAlert
    {
        /// <summary>
        /// Replaced on each call, so it always belongs to the most recent dialog.
        /// </summary>
        private TaskCompletionSource<string> _taskSource;

        public Task<string> DisplayAlert(string title, string text, string button0, string button1, string button2)
        {
            var alert = new AlertDialog.Builder(Xamarin.Essentials.Platform.CurrentActivity);
            _taskSource = new TaskCompletionSource<string>();

            // button0 is the positive button, button1 the neutral one and button2 the negative
            // one, and each handler completes the task with its own text.
            alert.SetTitle(title)?.SetMessage(text);
            alert.SetPositiveButton(button0, (sender, args) => { SetButtonResult(button0); });
            alert.SetNeutralButton(button1, (sender, args) => { SetButtonResult(button1); });
            alert.SetNegativeButton(button2, (sender, args) => { SetButtonResult(button2); });
            alert.Create()?.Show();

            return _taskSource.Task;
        }

        private void SetButtonResult(string button)
        {
            // A dialog closed without tapping a button, for example with back, never completes the
            // task.
            if (_taskSource.Task.IsCompleted)
            {
                return;
            }

            _taskSource.TrySetResult(button);
        }
    }
}
