/*
 * Grid that runs a command when tapped anywhere on it, by holding one tap recognizer and
 * forwarding its Command property to it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class CommandRelativeLayout : Grid
    {
        private readonly TapGestureRecognizer gestureRecognizer;

        public CommandRelativeLayout()
        {
            gestureRecognizer = new TapGestureRecognizer();
            GestureRecognizers.Add(gestureRecognizer);
        }

        public ICommand Command {
            get => gestureRecognizer.Command;
            set => gestureRecognizer.Command = value;
        }
    }
}
