/*
 * Image tile whose command opens an action sheet to pick, take, remove or view full screen a
 * single Attachment. The bindable Attachment drives the displayed image through its change
 * handler. SelectAttachment resolves localization, dialog, media and navigation services on each
 * call and matches the chosen label to decide what to do. A new or removed image is written back
 * through Attachment, which refreshes the picture before ImageChanged fires.
 */
using System;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Pages.Common;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Services.Navigation;
using Brasalia.Core.Api.Fields;
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class PickImageControl : CommandRelativeLayout
    {
        #region Attachment

        /// <summary>
        /// Two-way so the picked or removed attachment flows back to the bound source.
        /// </summary>
        public static BindableProperty AttachmentProperty =
            BindableProperty.Create(nameof(Attachment), typeof(Attachment), typeof(PickImageControl),
                new Attachment(), defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnAttachmentChanged);

        public Attachment Attachment
        {
            get => (Attachment)GetValue(AttachmentProperty);
            set => SetValue(AttachmentProperty, value);
        }

        private static void OnAttachmentChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (PickImageControl)bindable;
            control.Attachment = (Attachment)newvalue;
            // A local Path takes precedence over Url. Placeholder is passed as the fallback and
            // R256 as the resolution.
            control.ImageControl.SourceFromCache(control.Attachment?.Path ?? control.Attachment?.Url,
                control.Placeholder, ImageResolution.R256);
        }

        #endregion

        public string Placeholder { get; set; }

        public Image ImageControl { get; set; }

        public Action ImageChanged { get; set; }

        public bool Enabled { get; set; } = true;

        public bool CanShowFullScreen { get; set; }

        public PickImageControl()
        {
            ImageControl = new Image
            {
                Aspect = Aspect.AspectFill
            };
            Children.Add(ImageControl);
            Command = new Command(SelectAttachment);
        }

        public async virtual void SelectAttachment()
        {
            // A disabled control ignores the command before any sheet is shown.
            if (!Enabled)
            {
                return;
            }

            var localization = Resolver.Resolve<ILocalization>();
            var dialogService = Resolver.Resolve<IDialogService>();
            var mediaService = Resolver.Resolve<IMediaManager>();

            string actionSheetTitle = null;
            string buttonCancel = localization.ImagePickerMenu.Cancel;
            // Remove is offered only when the attachment has a Url, so a locally picked file
            // without one cannot be removed here.
            string buttonRemove = Attachment?.Url == null ? null : localization.ImagePickerMenu.Remove;
            // An entry is null when its option is unavailable: camera turned off in GlobalConfig,
            // full screen not allowed, or nothing to show.
            string[] buttonOtherButtonTitles =
            {
                localization.ImagePickerMenu.PickImage,
                GlobalConfig.CanTakeImage ? localization.ImagePickerMenu.TakeImage : null,
                CanShowFullScreen && (Attachment?.Url != null || Attachment?.Path != null) ? localization.ImagePickerMenu.Show : null
            };
            var result = await dialogService.PushActionSheet(actionSheetTitle, buttonCancel,
                buttonRemove, buttonOtherButtonTitles);

            // The sheet returns the chosen label, so every branch below compares localized text.
            // An empty result or Cancel ends here.
            if (string.IsNullOrEmpty(result) || result == localization.ImagePickerMenu.Cancel)
            {
                return;
            }

            Xamarin.Essentials.FileResult mediaFile = null;
            try
            {
                if (result == localization.ImagePickerMenu.PickImage)
                {
                    mediaFile = await mediaService.PickPhotoAsync();
                }
                else if (result == localization.ImagePickerMenu.TakeImage)
                {
                    mediaFile = await mediaService.TakePhotoAsync();
                }
                else if (result == localization.ImagePickerMenu.Remove)
                {
                    // Setting null runs OnAttachmentChanged, which reloads the image with a null
                    // source and the placeholder.
                    Attachment = null;
                    ImageChanged?.Invoke();
                }
                else if (result == localization.ImagePickerMenu.Show)
                {
                    var navigationService = Resolver.Resolve<INavigationService>();
                    await navigationService.NavigateToAsync<object, FullScreenImagePage>(Attachment?.Path ?? Attachment?.Url);
                }
                if (mediaFile != null)
                {
                    // A picked or taken file becomes a new local Attachment typed as File. The
                    // setter refreshes the image before ImageChanged runs.
                    Attachment = new Attachment
                    {
                        Path = mediaFile.FullPath,
                        ContentType = Attachment.AttachmentTypeEnum.File.ToEnumString()
                    };
                    ImageChanged?.Invoke();
                }
            }
            catch (Exception e)
            {
                // Failures from picking, the camera or navigation are logged and swallowed; a
                // caller cannot observe an exception from an async void method.
                Resolver.Resolve<ILoggingServiceProvider>().Error(e);
            }
        }
    }
}
