/*
 * A shared base for the async commands: it holds the running flag and the error handler that
 * subclasses set, and lets them announce CanExecute changes to bound controls.
 */
using System;
using System.Windows.Input;

namespace App.Platform.Commands
{
    public abstract class BaseAsyncCommand : ICommand
    {
        protected bool IsExecuting;
        protected Action<Exception> ErrorHandler;
        
        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
