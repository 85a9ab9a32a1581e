/*
 * Gives async pages a shared loading and failure UI. SetupUi builds the controls, bottom bar,
 * toolbar and layout in that order. The loading, loaded and failed hooks then switch between a
 * spinner and a retry view. On failure the page content is replaced by a grid holding the retry
 * view, and the earlier content is kept in one field so the next successful load can restore it. A
 * failure whose error type is LoginInvalid leaves the UI as it is.
 */
using System;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using App.Platform.Views;
using Brasalia.Core.Api;
using Xamarin.Forms;

namespace App.Platform.Pages
{
    /// <summary>
    /// Fixes the request type to RequestMessage for pages that need no custom request.
    /// </summary>
    public class BaseAsyncContentPageWithIntent<TIntent> : BaseAsyncContentPageWithIntent<TIntent, RequestMessage>
    {
    }

    public class BaseAsyncContentPageWithIntent<TIntent, TRequest> : AsyncPage<TIntent, TRequest>
        where TRequest : RequestMessage
    {
        private View _originalContent;
        private ILocalization _localization;
        protected ILocalization Localization
        {
            // Resolved on first access, then cached in the field.
            get { return _localization ?? (_localization = Resolver.Resolve<ILocalization>()); }
        }
        protected ActivityIndicator ActivityIndicator { get; set; }
        protected Button ToolbarStarButton { get; set; }
        protected PageLoadFailedView PageLoadFailedView { get; set; }
        
        protected override void SetupUi()
        {
            // SetupControls runs first because it creates ActivityIndicator and
            // PageLoadFailedView, which overrides of the later steps may place in the layout.
            SetupControls();
            SetupBottomBar();
            SetupToolbar();
            SetupLayout();
        }

        protected virtual void SetupControls()
        {
            ActivityIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsRunning = true,
                IsVisible = false
            };
            ActivityIndicator.SetStyleClass("LoadingPageActivityIndicator");

            PageLoadFailedView = Resolver.Resolve<PageLoadFailedView>();
            // The retry command calls ReloadContent, which leads back through OnPageLoading.
            PageLoadFailedView.SetRetryCommand(new Command(ReloadContent));
        }
        
        protected virtual void SetupLayout()
        {
        }

        protected virtual void SetupToolbar()
        {
        }

        protected virtual void SetupBottomBar()
        {
        }

        protected override void OnPageLoading()
        {
            base.OnPageLoading();
            
            // These null checks cover subclasses whose SetupControls override does not create
            // these controls.
            if (ActivityIndicator != null)
            {
                ActivityIndicator.IsVisible = true;
            }

            if (PageLoadFailedView != null)
            {
                PageLoadFailedView.IsVisible = false;
            }
        }
                
        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            if (ActivityIndicator != null)
            {
                ActivityIndicator.IsVisible = false;
            }

            if (PageLoadFailedView != null)
            {
                PageLoadFailedView.IsVisible = false;
            }

            // Only runs if a failed or loading layout swapped the content out. Clearing the field
            // lets the next swap save the content that is current then.
            if (_originalContent != null)
            {
                Content = _originalContent;
                _originalContent = null;
            }
        }

        protected override void OnPageFailed(Exception exception = null)
        {
            // Returning before the base call means a LoginInvalid failure neither hides the
            // spinner nor shows the retry view.
            if (exception is JsonClientException clientException && 
                clientException.ResponseModel.ErrorType == ResponseErrorType.LoginInvalid)
            {
                return;
            }

            base.OnPageFailed(exception);

            if (ActivityIndicator != null)
            {
                ActivityIndicator.IsVisible = false;
            }

            if (PageLoadFailedView != null)
            {
                PageLoadFailedView.IsVisible = true;
            }

            // Runs after the visibility flags are set, so the retry view is already visible when
            // it is placed in the grid.
            SetupFailedLayout();
        }

        protected virtual void SetupFailedLayout()
        {
            // The content is saved before the first grid replaces it; OnPageLoaded puts it back
            // after the next successful load.
            _originalContent = _originalContent ?? Content;
            
            var grid = new Grid();

            if (PageLoadFailedView != null)
            {
                grid.Children.Add(PageLoadFailedView);
            }

            Content = grid;
        }

        /// <summary>
        /// Puts only the spinner in place of the content. The spinner's visibility is set by
        /// OnPageLoading, not here.
        /// </summary>
        protected void DefaultLoadingLayout()
        {
            _originalContent = _originalContent ?? Content;
            var grid = new Grid();
            grid.Children.Add(ActivityIndicator);

            Content = grid;
        }
    }

    /// <summary>
    /// Pairs a page status with the value a page produces.
    /// </summary>
    public class PageResult<TResult>
    {
        public PageStatusResult Status { get; set; }
        public TResult Value { get; set; }
    }
}
