/*
 * Updates two profile settings with PUT: the calendar subscription and the permissions. The
 * Request and Response aliases pin the short names to the SubscribeCalendar models. The
 * Permissions namespace is also imported and would otherwise make those names ambiguous, so the
 * permissions method spells out its types in full.
 */
using Member.Base.Api.Models.Profile.SubscribeCalendar;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;
using Member.Base.Api.Models.Profile.Permissions;
using Request = Member.Base.Api.Models.Profile.SubscribeCalendar.Request;
using Response = Member.Base.Api.Models.Profile.SubscribeCalendar.Response;

namespace Member.Base.Api.Controllers.Users
{
    public class ProfileController : App.Platform.Api.Controller
    {
        /// <summary>
        /// Subscribe To ICal Calendar
        /// </summary>
        public async Task<DataResponseModel<Response>> SubscribeCalendarAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/users/profile/subscribe_calendar.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Put, request);
        }

        public async Task<DataResponseModel<Models.Profile.Permissions.Response>> PermissionsAsync(Models.Profile.Permissions.Request request = null)
        {
            // A null request becomes an empty permissions model before the PUT is sent.
            if (request is null) request = new Models.Profile.Permissions.Request();

            var endpoint = $"/api/unified/users/profile/permissions.json";

            return await SendAsync<Models.Profile.Permissions.Request, Models.Profile.Permissions.Response>(endpoint, HttpMethod.Put, request);
        }
    }
}
