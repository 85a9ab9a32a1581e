/*
 * Shows a single announcement in a collection cell, with a preview image and a left-padded name
 * label in one grid. OnModelUpdated fills both when the model is an announcement Index, loading
 * the image through the cache from the announcement's preview URL. The star button and loading
 * layout are declared for derived cells; this class never creates them.
 */
using App.Platform;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using Xamarin.Forms;
using Brasalia.Core.Api.Models.Serialize.Announcement;
using Label = Xamarin.Forms.Label;
using Brasalia.Core.Extensions;
using System;
using App.Platform.Utils;
using Index = Brasalia.Core.Api.Models.Serialize.Announcement.Index;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionAnnouncementCell))]
    public class CollectionAnnouncementCell: CollectionViewCell
    {
        protected Grid LayoutCell;

        protected Image AnnouncementImage { get; set; }

        protected Label Title;
        
        protected LoadingStackLayout LoadingLayout { get; set; }
        protected Button StarButton { get; set; }
        
        
        protected override void SetupUI()
        {
            LayoutCell = new Grid();
            LayoutCell.SetStyleClass("CollectionAnnouncementCellContent");
            
            Title = new Label()
            {
                Padding = new Thickness(10,0,0,0)
            };
            Title.SetStyleClass("CollectionAnnouncementCellTitle");
            
            AnnouncementImage = new Image();
            AnnouncementImage.SetStyleClass("CollectionAnnouncementCellImage");
            
            LayoutCell.Children.Add(AnnouncementImage);
            LayoutCell.Children.Add(Title);

            Content = LayoutCell;
        }

        protected override void OnModelUpdated(object model)
        {
            if (model is Index v)
            {
                Title.Text = v.Name;
                AnnouncementImage.SourceFromCache(v.GetPreviewUrl());
            }
        }
        
        /// <summary>
        /// Empty hook that derived cells can override to react to a star tap.
        /// </summary>
        protected virtual void StarButtonClick()
        {
            
        }

        /// <summary>
        /// Does nothing while StarButton is null, which is the case unless a derived cell creates
        /// it; otherwise it picks the starred or unstarred style from announcement.Starred.
        /// </summary>
        protected void UpdateStyles(Index announcement)
        {
            StarButton?.SetStyleClass(announcement.Starred ? "CollectionViewButtonStarred" : "CollectionViewButtonUnStarred");
        }
    }
}
