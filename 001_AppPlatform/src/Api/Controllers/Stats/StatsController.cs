/*
 * Reports app usage to the stats endpoint. Each Track helper builds one stats Request holding a
 * single TickHash with a feature, an operation name, an optional status and at most one DataItem.
 * It then posts that request with CreateAsync on a new StatsController. Track is async void, so
 * callers return before the post ends and never see its result, and a failed post is only written
 * to the debug log. Log-in, failed log-in and log-out events go instead as named events to the
 * analytics provider resolved from the container.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Exceptions;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Providers;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Purchase;
using Brasalia.Core.Api.Models.Stats.Create;
using static Brasalia.Core.Api.Models.Stats.Create.Request;

namespace App.Platform.Api.Controllers.Stats
{
	/// <summary>
	/// Usage ticks go to the server without waiting for the answer; sign-in and sign-out go to the
	/// analytics services.
	/// </summary>
	public class StatsController : Controller
	{
		public async Task<DataResponseModel<ResponseMessage>> CreateAsync(Request request)
		{
			var path = "/api/unified/stats.json";

			return await SendAsync<Request, ResponseMessage>(path, HttpMethod.Post, request);
		}

		public static void TrackAppOpen()
			=> Track(TickHash.FeatureNameEnum.Application, TickHash.OperationNameEnum.Open);

		/// <summary>
		/// The optional value is sent as the tick's Status string, so 42 becomes "42". A null value
		/// leaves Status null.
		/// </summary>
		public static void TrackWorkoutEvent(TickHash.OperationNameEnum operation, long workoutId, long? value = null)
			=> Track(TickHash.FeatureNameEnum.Workouts, operation, Item(workoutId, DataItem.TypeEnum.HeritageWorkoutsWorkout), value?.ToString());

		public static void TrackAnnouncementView(long announcementId)
			=> Track(TickHash.FeatureNameEnum.Announcements, TickHash.OperationNameEnum.View, Item(announcementId, DataItem.TypeEnum.HeritageMediaAnnouncement));

		public static void TrackAnnouncementPlay(long announcementId)
			=> Track(TickHash.FeatureNameEnum.Announcements, TickHash.OperationNameEnum.Play, Item(announcementId, DataItem.TypeEnum.HeritageMediaAnnouncement));

		/// <summary>
		/// A communication id that does not parse as a long, such as null or "abc", still sends the
		/// tick, but with a DataItem whose Id is null.
		/// </summary>
		public static void TrackPushNotificationEvent(TickHash.OperationNameEnum operation, string communicationId)
			=> Track(TickHash.FeatureNameEnum.Notifications, operation,
				Item(long.TryParse(communicationId, out var id) ? id : (long?)null, DataItem.TypeEnum.CommunicationCommunication));

		public static void TrackPackageEvent(TickHash.FeatureNameEnum feature, TickHash.OperationNameEnum operation, long packageId)
			=> Track(feature, operation, Item(packageId, DataItem.TypeEnum.HeritageClubsServicePackage));

		/// <summary>
		/// Sends one tick per purchase, and a null list sends nothing. Every product type other
		/// than service package, bundle and top-up is reported under the Pos operation as an
		/// external product.
		/// </summary>
		public static void TrackPurchaseEvent(List<Form> purchases)
		{
			foreach (var purchase in purchases ?? new List<Form>())
			{
				switch (purchase.ProductType)
				{
					case ProductTypeEnum.ServicePackage:
						Track(TickHash.FeatureNameEnum.Purchases, TickHash.OperationNameEnum.Packages, Item(purchase.ProductId, DataItem.TypeEnum.HeritageClubsServicePackage));
						break;
					case ProductTypeEnum.Bundle:
						Track(TickHash.FeatureNameEnum.Purchases, TickHash.OperationNameEnum.Bundles, Item(purchase.ProductId, DataItem.TypeEnum.HeritageClubsBundle));
						break;
					case ProductTypeEnum.TopUpProduct:
						Track(TickHash.FeatureNameEnum.Purchases, TickHash.OperationNameEnum.TopUps, Item(purchase.ProductId, DataItem.TypeEnum.HeritageProductsTopupProduct));
						break;
					default:
						Track(TickHash.FeatureNameEnum.Purchases, TickHash.OperationNameEnum.Pos, Item(purchase.ProductId, DataItem.TypeEnum.HeritageProductsExternalProduct));
						break;
				}
			}
		}

		public static void TrackLogInEvent(IDictionary<string, string> properties = null)
			=> Resolver.Resolve<IAnalyticsServiceProvider>().TrackEvent("LogIn", properties);

		/// <summary>
		/// A null exception still sends the event, with a null Error value.
		/// </summary>
		public static void TrackLogInEventFailed(BaseException exception)
			=> Resolver.Resolve<IAnalyticsServiceProvider>().TrackEvent("LogInFailed", new Dictionary<string, string> { { "Error", exception?.Message } });

		/// <summary>
		/// Without an exception the event carries no properties. With one, its message is sent
		/// under Reason.
		/// </summary>
		public static void TrackLogoutEvent(BaseException exception = null)
			=> Resolver.Resolve<IAnalyticsServiceProvider>().TrackEvent("LogOut", exception == null ? null : new Dictionary<string, string> { { "Reason", exception.Message } });

		static DataItem Item(long? id, DataItem.TypeEnum type) => new DataItem { Id = id, Type = type };

		/// <summary>
		/// This method is async void, so it cannot be awaited; exceptions from CreateAsync are
		/// caught inside, because no caller can observe them.
		/// </summary>
		static async void Track(TickHash.FeatureNameEnum feature, TickHash.OperationNameEnum operation, DataItem item = null, string status = null)
		{
			// FeatureName keeps its enum type, while OperationName is converted to a string by
			// ToEnumString. DataItems is null, not an empty list, when no item is given.
			var request = new Request
			{
				Tick = new TickHash
				{
					FeatureName = feature,
					OperationName = operation.ToEnumString(),
					Status = status,
					DataItems = item == null ? null : new List<DataItem> { item }
				}
			};

			try
			{
				// Each tick uses a new controller instance, and the returned response is
				// discarded.
				await new StatsController().CreateAsync(request);
			}
			catch (Exception ex)
			{
				// The failure is only logged at debug level, and the caller is never told.
				Resolver.Resolve<ILoggingServiceProvider>().Debug(ex);
			}
		}
	}
}
