/*
 * Customises the shared announcements page. It hides the bottom toolbar and the star button, shows
 * items in one vertical column with no list header, and turns local filtering off so the whole
 * loaded list is shown.
 */
using App.Platform.Ioc;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Announcement;
using Member.Base.Pages.Announcement;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Member.OblaTix.Pages.Announcement
{
    [Provides(typeof(Member.Base.Pages.Announcement.AnnouncementsPage))]
    public class AnnouncementsPage : Member.Base.Pages.Announcement.AnnouncementsPage
    {
        protected override bool HasBottomToolbar => false;

        protected override bool EnableStarButton => false;

        protected override void SetupControls()
        {
            base.SetupControls();

            // Override to use a linear vertical items layout
            CollectionList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        }

        protected override void SetupListViewHeader()
        {
        }

        /// <summary>
        /// Returns the Announcements list itself, unfiltered. Whatever the base page loaded is
        /// shown as-is.
        /// </summary>
        protected override List<Index> DoLocalFiltering()
        {
            return Announcements;
        }
    }
}
