/*
 * Builds a popup as a Grid laid over a page: a dimmed overlay spans the whole grid and a content
 * StackLayout sits in the centre cell. Show runs OnIntentSet, sets margins from the iOS safe area,
 * adds the popup to a Pages.ContentPage, starts LoadPopupAsync and returns a task. Close removes
 * the popup and completes that task with a PopupResult. Tapping the overlay closes with None
 * unless the popup was built with recognizer false, which marks it IsPermanent. Subclasses fill
 * ContentLayout and override the load hooks.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Pages;
using App.Platform.Services.ResourceService;
using App.Platform.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Slot = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace App.Platform.Popups
{
    public class BasePopup : Grid
    {
        private readonly StackLayout _contentLayout;
        private ILocalization _localization;
        /// <summary>
        /// A new source is made on each Show, and a Close completes it.
        /// </summary>
        private TaskCompletionSource<PopupResult> _tcs;

        public bool IsPermanent { get; private set; }
        public bool IsShown { get; private set; }

        protected System.Collections.Generic.IList<View> ContentLayout => _contentLayout.Children;
        protected View Content => _contentLayout;
        protected PopupStyle PositionStyle { get; set; }
        protected BoxView OverlayView { get; }
        /// <summary>
        /// The localization service is resolved on first use and then cached.
        /// </summary>
        protected ILocalization Localization => _localization ?? (_localization = Resolver.Resolve<ILocalization>());

        public BasePopup(bool recognizer = true)
        {
            IsPermanent = !recognizer;
            // Styles come from embedded resources keyed by GetType(), so each subclass gets its
            // own styles before any child is created.
            ApplyStyleDictionary();

            BindingContext = this;

            // The auto middle row between two star rows centres the content vertically. The
            // 16-unit side columns inset it horizontally.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = GridLength.Star},
                new RowDefinition {Height = GridLength.Auto},
                new RowDefinition {Height = GridLength.Star}
            };
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = 16.0},
                new ColumnDefinition {Width = GridLength.Star},
                new ColumnDefinition {Width = 16.0}
            };

            _contentLayout = new StackLayout();
            NavigableElementHelper.SetStyleClass(_contentLayout, "PopupContentLayout");

            OverlayView = new BoxView
            {
                BackgroundColor = Color.FromUint(2684354560)
            };

            // Without a tap recognizer, only a Close call removes the popup.
            if (recognizer)
            {
                OverlayView.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(OnOverlayTapped)
                });
            }

            Children.Add(OverlayView);
            Children.Add(_contentLayout, 1, 1);
        }

        /// <summary>
        /// OnIntentSet runs before the load and before the task exists, so a throw there escapes
        /// Show directly. The popup is only attached when the page is a Pages.ContentPage.
        /// </summary>
        public Task<PopupResult> Show(Page page, object parameter = null)
        {
            IsShown = true;
            OnIntentSet(parameter);
            _tcs = new TaskCompletionSource<PopupResult>();

            Thickness safeArea = Slot.SafeAreaInsets(page.On<iOS>());
            _contentLayout.Margin = new Thickness
            {
                Left = 0,
                Right = 0,
                Top = 16 + safeArea.Top,
                Bottom = 16 + safeArea.Bottom
            };

            if (page is Pages.ContentPage contentPage)
            {
                contentPage.AddView(this, PositionStyle);
            }

            ReloadContent();
            return _tcs.Task;
        }

        /// <summary>
        /// The popup is removed after a 100 ms delay. TrySetResult lets repeated closes pass
        /// without throwing. When Parent is not a Layout&lt;View&gt;, nothing happens and the task
        /// stays pending.
        /// </summary>
        protected virtual async Task Close(PopupResult result)
        {
            if (Parent is Layout<View> parent)
            {
                await Task.Delay(100);
                parent.Children.Remove(this);
                IsShown = false;
                _tcs.TrySetResult(result);
            }
        }

        public async void Close()
        {
            await Close(PopupResult.Cancel);
        }

        protected override void OnParentSet()
        {
            // The overlay is stretched over every row and column, 3 by 3 with the definitions
            // above. This happens once the popup has a parent.
            base.OnParentSet();
            if (RowDefinitions.Count > 1)
                SetRowSpan(OverlayView, RowDefinitions.Count);
            if (ColumnDefinitions.Count > 1)
                SetColumnSpan(OverlayView, ColumnDefinitions.Count);
        }

        private async void OnOverlayTapped()
        {
            await Close(PopupResult.None);
        }

        private void ApplyStyleDictionary()
        {
            Resolver.Resolve<IStyleManager>().ApplyStylesFromEmbedded(Resources, GetType());
        }

        protected virtual Task LoadPopupAsync()
        {
            return Task.FromResult(false);
        }

        protected virtual void OnPopupFailed()
        {
        }

        protected virtual void OnPopupLoaded()
        {
        }

        protected virtual void OnIntentSet(object parameter)
        {
        }

        protected void ReloadContent()
        {
            // The continuation is dispatched to the main thread. A completed load calls
            // OnPopupLoaded and a faulted one calls OnPopupFailed. A cancelled load calls neither.
            // Show does not wait for this to finish.
            LoadPopupAsync().ContinueWith(result =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    switch (result.Status)
                    {
                        case TaskStatus.RanToCompletion:
                            if (result.IsFaulted)
                                OnPopupFailed();
                            else
                                OnPopupLoaded();
                            break;
                        case TaskStatus.Faulted:
                            OnPopupFailed();
                            break;
                    }
                });
            });
        }
    }
}
