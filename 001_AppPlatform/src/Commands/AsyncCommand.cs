/*
 * Commands that wrap an asynchronous delegate and refuse to start again while a previous run is
 * still in progress. ExecuteAsync awaits the delegate and raises CanExecuteChanged afterwards. The
 * ICommand Execute entry point starts ExecuteAsync without awaiting it and passes ErrorHandler on
 * to FireAndForgetSafeAsync.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Extensions;

namespace App.Platform.Commands
{
    public class AsyncCommand : BaseAsyncCommand, IAsyncCommand
    {
        readonly Func<Task> _execute;
        readonly Func<bool> _canExecute;

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = default,
            Action<Exception> errorHandler = default)
        {
            _execute = execute;
            _canExecute = canExecute;
            ErrorHandler = errorHandler;
        }

        /// <summary>
        /// A missing predicate counts as true, and IsExecuting blocks re-entry until the running
        /// task completes.
        /// </summary>
        public bool CanExecute() => !IsExecuting && (_canExecute?.Invoke() ?? true);

        public async Task ExecuteAsync()
        {
            if (CanExecute())
            {
                try
                {
                    IsExecuting = true;
                    await _execute();
                }
                catch (Exception ex)
                {
                    // Exceptions from the delegate go to ErrorHandler and are not rethrown; with
                    // no handler they are dropped.
                    ErrorHandler?.Invoke(ex);
                }
                finally
                {
                    IsExecuting = false;
                }
            }

            // This is raised after every call, including one that did not run because CanExecute
            // was false.
            RaiseCanExecuteChanged();
        }

        public override bool CanExecute(object parameter) => CanExecute();
        public override void Execute(object parameter) => ExecuteAsync().FireAndForgetSafeAsync(ErrorHandler);
    }


    public class AsyncCommand<T> : BaseAsyncCommand, IAsyncCommand<T>
    {
        readonly Func<T, Task> _execute;
        readonly Func<T, bool> _canExecute;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = default,
            Action<Exception> errorHandler = default)
        {
            _execute = execute;
            _canExecute = canExecute;
            ErrorHandler = errorHandler;
        }

        public bool CanExecute(T parameter) => !IsExecuting && (_canExecute?.Invoke(parameter) ?? true);

        public async Task ExecuteAsync(T parameter)
        {
            if (CanExecute(parameter))
            {
                // There is no catch here, unlike the non-generic version, so delegate exceptions
                // reach the awaiting caller after IsExecuting is reset.
                try
                {
                    IsExecuting = true;
                    await _execute(parameter);
                }
                finally
                {
                    IsExecuting = false;
                }
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null or wrongly typed parameter fails the pattern test and yields false.
        /// </summary>
        public override bool CanExecute(object parameter) => parameter is T o && CanExecute(o);
        /// <summary>
        /// The cast happens before the task starts, so a parameter of the wrong type throws
        /// InvalidCastException to the caller synchronously.
        /// </summary>
        public override void Execute(object parameter) => ExecuteAsync((T) parameter).FireAndForgetSafeAsync(ErrorHandler);
    }
}
