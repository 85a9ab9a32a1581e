/*
 * Stars or unstars items through one PUT endpoint. TouchAsync sends any prepared Request. Each of
 * the seven Star helpers builds a Request whose Form names one starrable type, the item's id and
 * the wanted starred flag, then delegates to TouchAsync, so all helpers share the same path and
 * verb. The helpers differ only in the StarrableTypeEnum value they set.
 */
using Member.Base.Api.Models.Serialize.Star;
using Member.Base.Api.Models.Stars.Touch;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Tags
{
    public class StarsController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> TouchAsync(Request request = null)
        {
            // A null request is replaced by a new empty Request, so SendAsync is not handed null.
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/tags/stars/touch.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Put, request);
        }

        /// <summary>
        /// Builds the touch request for a workout. For example, StarWorkout(42, false) sends
        /// StarrableType Workout, StarrableId 42 and Starred false.
        /// </summary>
        public async Task<DataResponseModel<Response>> StarWorkout(long workoutId, bool starred)
        {
            var req = new Request
            {
                Star = new Form
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    StarrableType = Form.StarrableTypeEnum.Workout,
                    StarrableId = workoutId,
                    Starred = starred,
                },
            };
            // Delegating to TouchAsync keeps the endpoint and verb in one place for every helper.
            return await TouchAsync(req);
        }

        /// <summary>
        /// Same shape as StarWorkout, with the workout category id as StarrableId and the type
        /// WorkoutCategory.
        /// </summary>
        public async Task<DataResponseModel<Response>> StarWorkoutCategory(long workoutCategoryId, bool starred)
        {
            var req = new Request
            {
                Star = new Form
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    StarrableType = Form.StarrableTypeEnum.WorkoutCategory,
                    StarrableId = workoutCategoryId,
                    Starred = starred,
                },
            };
            return await TouchAsync(req);
        }

        /// <summary>
        /// Announcement variant: the announcement id goes into StarrableId under the type
        /// Announcement.
        /// </summary>
        public async Task<DataResponseModel<Response>> StarAnnouncement(long announcementId, bool starred)
        {
            var req = new Request
            {
                Star = new Form
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    StarrableType = Form.StarrableTypeEnum.Announcement,
                    StarrableId = announcementId,
                    Starred = starred,
                },
            };
            return await TouchAsync(req);
        }

        /// <summary>
        /// Announcement category variant. The starred flag is passed through unchanged, whether
        /// true or false.
        /// </summary>
        public async Task<DataResponseModel<Response>> StarAnnouncementCategory(long announcementCategoryId, bool starred)
        {
            var req = new Request
            {
                Star = new Form
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    StarrableType = Form.StarrableTypeEnum.AnnouncementCategory,
                    StarrableId = announcementCategoryId,
                    Starred = starred,
                },
            };
            return await TouchAsync(req);
        }

        /// <summary>
        /// Service variant, using the type Service with the given service id.
        /// </summary>
        public async Task<DataResponseModel<Response>> StarService(long serviceId, bool starred)
        {
            var req = new Request
            {
                Star = new Form
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    StarrableType = Form.StarrableTypeEnum.Service,
                    StarrableId = serviceId,
                    Starred = starred,
                },
            };
            return await TouchAsync(req);
        }

        /// <summary>
        /// Content provider category variant: categoryId is sent as StarrableId under the type
        /// ContentProviderCategory.
        /// </summary>
        public async Task<DataResponseModel<Response>> StarContentProviderCategory(long categoryId, bool starred)
        {
            var req = new Request
            {
                Star = new Form
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    StarrableType = Form.StarrableTypeEnum.ContentProviderCategory,
                    StarrableId = categoryId,
                    Starred = starred,
                },
            };
            return await TouchAsync(req);
        }

        /// <summary>
        /// Content provider product variant: productId becomes StarrableId under the type
        /// ContentProviderProduct, and the reply comes from TouchAsync.
        /// </summary>
        public async Task<DataResponseModel<Response>> StarContentProviderProduct(long productId, bool starred)
        {
            var req = new Request
            {
                Star = new Form
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    StarrableType = Form.StarrableTypeEnum.ContentProviderProduct,
                    StarrableId = productId,
                    Starred = starred,
                },
            };
            return await TouchAsync(req);
        }
    }
}
