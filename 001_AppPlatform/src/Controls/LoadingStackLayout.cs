/*
 * Shows only a spinner in place of a StackLayout's children while work runs, then puts the
 * children back. Setting IsLoading to true stores the current children in a private list and
 * leaves only the ActivityIndicator. Setting it to false restores the stored children. WaitFor
 * sets IsLoading around an awaited task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class LoadingStackLayout : StackLayout
    {
        private bool _isLoading;
        public ActivityIndicator ActivityIndicator { get; set; }
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                // Making the layout input-transparent while loading keeps taps from reaching it
                // while the spinner shows.
                InputTransparent = _isLoading;

                if (_isLoading)
                {
                    // The backup is cleared first so children stored by an earlier loading pass
                    // are not restored a second time.
                    _childrenBackup.Clear();
                    _childrenBackup.AddRange(Children);
                    Children.Clear();
                    Children.Add(ActivityIndicator);
                }
                else
                {
                    // Children are restored only when something was stored. Otherwise the current
                    // children stay on screen and are recorded as the backup.
                    if (_childrenBackup.Count > 0)
                    {
                        Children.Clear();
                        foreach (var child in _childrenBackup)
                        {
                            Children.Add(child);
                        }
                    }
                    else
                    {
                        _childrenBackup.AddRange(Children);
                    }
                }
            }
        }

        private readonly List<View> _childrenBackup = new List<View>();

        public LoadingStackLayout()
        {
            // The spinner is styled by class name and runs from creation, so it animates as soon
            // as it is swapped in.
            ActivityIndicator = new ActivityIndicator
            {
                StyleClass = new[] { "LoadingStackLayoutActivityIndicator" },
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsRunning = true
            };
        }

        /// <summary>
        /// If the task throws, IsLoading is still reset before the exception propagates, so the
        /// content comes back.
        /// </summary>
        public async Task WaitFor(Task task)
        {
            IsLoading = true;
            try
            {
                await task;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Same true/finally-false pattern as the overload above, returning the task's result after
        /// the content is back.
        /// </summary>
        public async Task<T> WaitFor<T>(Task<T> task)
        {
            IsLoading = true;
            try
            {
                T result = await task;
                return result;
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
