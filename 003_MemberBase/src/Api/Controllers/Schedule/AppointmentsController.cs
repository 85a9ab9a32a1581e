/*
 * Wraps appointment scheduling calls: reading time slots, creating an appointment and prechecking
 * one. Each method swaps a null argument for a new request object. It then hands the URL, the HTTP
 * method and the request to the inherited SendAsync.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.Appointments.Create.Request;
using RequestTimeSlots = Member.Base.Api.Models.Appointments.TimeSlots.Request;
using Response = Member.Base.Api.Models.Appointments.Create.Response;
using ResponseTimeSlots = Member.Base.Api.Models.Appointments.TimeSlots.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Schedule
{
	public class AppointmentsController : Controller
	{
		/// <summary>
		/// Get the time slots for a given appointment.
		/// </summary>
		public async Task<DataResponseModel<ResponseTimeSlots>> TimeSlotsAsync(RequestTimeSlots request = null)
		{
			if (request == null) { request = new RequestTimeSlots(); }
			// The path keeps the :appointment_id segment as literal text, and nothing in this
			// method replaces it with a value.
			string url = "/api/unified/schedule/appointments/:appointment_id/time_slots.json";
			return await SendAsync<RequestTimeSlots, ResponseTimeSlots>(url, HttpMethod.Get, request);
		}

		/// <summary>
		/// Create a new appointment.
		/// </summary>
		public async Task<DataResponseModel<Response>> CreateAsync(Request request = null)
		{
			if (request == null) { request = new Request(); }
			string url = "/api/unified/schedule/appointments.json";
			return await SendAsync<Request, Response>(url, HttpMethod.Post, request);
		}

		/// <summary>
		/// Precheck appointment creation.
		/// </summary>
		public async Task<DataResponseModel<Response>> PrecheckAsync(Request request = null)
		{
			if (request == null) { request = new Request(); }
			// Precheck posts the same request type as CreateAsync and expects the same response
			// type, so one built request can be sent to either endpoint.
			string url = "/api/unified/schedule/appointments/precheck.json";
			return await SendAsync<Request, Response>(url, HttpMethod.Post, request);
		}
	}
}
