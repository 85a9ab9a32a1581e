/*
 * Shows an announcement category in a collection cell: a logo image, an escaped title and a star
 * button inside a loading layout, all stacked in one grid. OnModelUpdated copies the category's
 * title, cached logo and starred state into these controls. Tapping the star sends the opposite
 * starred value to the server through StarsController, awaited via the loading layout. Only a
 * successful response flips the model's flag and the button style, so the cell changes only after
 * the server accepts the new state.
 */
using System;
using App.Platform;
using App.Platform.Api;
using App.Platform.Controls;
using Xamarin.Forms;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Services.DatabaseService;
using AnnouncementCategory = Brasalia.Core.Api.Models.Serialize.AnnouncementCategory;
using Member.Base.Api.Controllers.Tags;
using  Brasalia.Core.Extensions;
using Member.Base.Api.Models.Stars.Touch;
using Member.Base.Views;
using App.Platform.Utils;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionAnnouncementCategoryCell))]
    public class CollectionAnnouncementCategoryCell : CollectionViewCell
    {
        protected Grid LayoutCell;
        
        protected Image AnnouncementImage;
        protected LoadingStackLayout LoadingLayout { get; set; }

        protected Button StarButton { get; set; }
        
        private EscapeTitleLabel _title;

        protected override void SetupUI()
        {
            base.SetupUI();

            // Created first so it can become the loading layout's only child; the command ignores
            // its argument and always calls OnStarClicked.
            StarButton = new Button()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Command = new Command((x) => OnStarClicked())
            };
            LoadingLayout = new LoadingStackLayout()
            {
                Children =
                {
                    StarButton,
                }
            };
            LoadingLayout.SetStyleClass("CollectionAnnouncementCategoryCellLoadingLayout");
            
            LayoutCell = new Grid();
            LayoutCell.SetStyleClass("CollectionAnnouncementCategoryCellContent");
            
            AnnouncementImage = new Image();
            AnnouncementImage.SetStyleClass("CollectionAnnouncementCategoryCellImage");
            
            _title = new EscapeTitleLabel();
            
            LayoutCell.Children.Add(AnnouncementImage);
            LayoutCell.Children.Add(_title);
            LayoutCell.Children.Add(LoadingLayout);

            Content = LayoutCell;
        }

        protected override void OnModelUpdated(object model)
        {
            if (model is AnnouncementCategory.Index announcement)
            {
                _title.Text = announcement.Title;
                AnnouncementImage.SourceFromCache(announcement.LogoUrl);
                // The starred state is shown only through the style class; the same choice is made
                // again after a successful toggle.
                StarButton?.SetStyleClass(announcement.Starred ? "CollectionViewButtonStarred" : "CollectionViewButtonUnStarred");
            }
        }

        protected async void OnStarClicked()
        {
            if (Model is AnnouncementCategory.Index announcementCategory)
            {
                // Requests the inverse of the current flag, so a category with Starred false sends
                // true. The call is awaited through LoadingLayout.WaitFor.
                var result = await LoadingLayout.WaitFor(new StarsController().StarAnnouncementCategory(announcementCategory.Id, !announcementCategory.Starred));
                if (result.IsSuccessStatusCode)
                {
                    // The model's flag changes only on success; on a failed status the model and
                    // button keep their old state.
                    announcementCategory.Starred = !announcementCategory.Starred;
                    StarButton?.SetStyleClass(announcementCategory.Starred ? "CollectionViewButtonStarred" : "CollectionViewButtonUnStarred");
                }
            }
        }
    }
}
