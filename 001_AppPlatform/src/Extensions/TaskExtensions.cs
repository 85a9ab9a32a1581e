/*
 * Helpers for running a task without awaiting it and for getting a value computed on the main
 * thread.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Exceptions from the awaited task go to handler, or are dropped when no handler is given.
        /// </summary>
        public static async void FireAndForgetSafeAsync(this Task task, Action<Exception> handler = null)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                handler?.Invoke(ex);
            }
        }

        public static Task<T> BeginInvokeOnMainThreadAsync<T>(this Func<T> a)
        {
            var tcs = new TaskCompletionSource<T>();
            // The delegate is queued to the main thread; its result or exception completes the
            // returned task.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var result = a();
                    tcs.SetResult(result);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            return tcs.Task;
        }
    }
}
