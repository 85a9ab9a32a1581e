/*
 * Picks which URL an announcement shows as its preview and which it opens as its content. The list
 * model (Index) and the detail model (Show) follow the same rules. The preview is the announcement
 * image, or the thumbnail when that image is null or empty. The content URL is SourceUrl, or Url
 * when SourceUrl is empty. For Pdf announcements it is always MediaFileUrl.
 */
using System;

namespace Brasalia.Core.Extensions
{
    public static class AnnouncementExtensions
    {
        public static string GetPreviewUrl(this Api.Models.Serialize.Announcement.Index announcement)
        {
            if (!string.IsNullOrEmpty(announcement.AnnouncementImageUrl))
            {
                return announcement.AnnouncementImageUrl;
            }

            return announcement.ThumbnailUrl;
        }

        /// <summary>
        /// Example: SourceUrl "" and Url "u" gives "u". If Kind is Pdf, the result becomes
        /// MediaFileUrl no matter what the first step chose, even when MediaFileUrl is null.
        /// </summary>
        public static string GetContentUrl(this Api.Models.Serialize.Announcement.Index announcement)
        {
            var url = string.IsNullOrEmpty(announcement.SourceUrl) ? announcement.Url : announcement.SourceUrl;

            if (announcement.Kind == Api.Models.Serialize.Announcement.KindEnum.Pdf)
            {
                url = announcement.MediaFileUrl;
            }


            return url;
        }


        public static string GetPreviewUrl(this Api.Models.Serialize.Announcement.Show announcement)
        {
            if (!string.IsNullOrEmpty(announcement.AnnouncementImageUrl))
            {
                return announcement.AnnouncementImageUrl;
            }

            return announcement.ThumbnailUrl;
        }

        /// <summary>
        /// Same rules as the Index overload, applied to the detail model.
        /// </summary>
        public static string GetContentUrl(this Api.Models.Serialize.Announcement.Show announcement)
        {
            var url = string.IsNullOrEmpty(announcement.SourceUrl) ? announcement.Url : announcement.SourceUrl;

            if (announcement.Kind == Api.Models.Serialize.Announcement.KindEnum.Pdf)
            {
                url = announcement.MediaFileUrl;
            }


            return url;
        }
    }
}
