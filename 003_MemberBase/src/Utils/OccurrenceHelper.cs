/*
 * Maps activity category, service category and tag ids to Xamarin.Forms colors. Activity category
 * colors come from stored records, read through the resolved repository. Service category and tag
 * colors come from fixed switch tables, and both tables fall back to one shared value.
 */
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Services.DatabaseService;
using Member.Base.Api.Models.Serialize.ActivityCategory;
using Xamarin.Forms;
using ServiceColor = Member.Base.Api.Models.Serialize.Service.Color;

namespace Member.Base.Utils
{
    public class OccurrenceHelper
    {
        public static Color GetActivityCategoryColor(long activityCategoryId, Color defaultColor)
        {
            var repository = Resolver.Resolve<IRepository>();

            var color = repository.Get<ServiceColor>(x => x.ActivityCategoryId == activityCategoryId);

            var hexColor = string.Empty;

            // When no stored color record exists for the id, hexColor stays empty and defaultColor
            // is returned.
            if (color != null)
            {
                if (color.UseActivityScheduleColors)
                {
                    // Takes the header color from the activity category record with the same id. A
                    // missing record or a null color keeps the empty string, which again yields
                    // defaultColor.
                    hexColor = repository.Get<Index>(color.ActivityCategoryId)?.ScheduleColorHeader ?? hexColor;
                }
                else
                {
                    hexColor = color.ScheduleColorHeader;
                }
            }

            return !string.IsNullOrEmpty(hexColor)
               ? Color.FromHex(hexColor)
               : defaultColor;
        }

        public static Color GetServiceCategoryColor(long serviceCategoryId)
        {
            // Any other id, such as 4, 7 or 12, falls through to the same value as id 11.
            switch (serviceCategoryId)
            {
                case 1:
                    return Color.FromHex("#64C399");

                case 2:
                    return Color.FromHex("#FBEE2D");

                case 3:
                    return Color.FromHex("#F277BA");

                case 5:
                    return Color.FromHex("#3EC5E2");

                case 6:
                    return Color.FromHex("#F47727");

                case 10:
                    return Color.FromHex("#A65E9C");

                case 11:
                    return Color.FromHex("#E01C23");
            }
            return Color.FromHex("#E01C23");
        }

        public static Color GetTagColor(long? tagId)
        {
            // A null tag id, or any id not listed, gets the same value as tag 140.
            switch (tagId)
            {
                case 118:
                    return Color.FromHex("#64C399");

                case 117:
                    return Color.FromHex("#3EC5E2");

                case 121:
                    return Color.FromHex("#F47727");

                case 120:
                    return Color.FromHex("#F277BA");

                case 119:
                    return Color.FromHex("#FBEE2D");

                case 122:
                    return Color.FromHex("#A65E9C");

                case 140:
                    return Color.FromHex("#E01C23");
            }
            return Color.FromHex("#E01C23");
        }
    }
}
