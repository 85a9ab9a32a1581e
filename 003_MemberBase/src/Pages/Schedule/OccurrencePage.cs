/*
 * Shows one scheduled occurrence of a service and lets the member act on it (join, wait, cancel
 * and so on). LoadPageAsync fetches the occurrence by ModelId and then its service, and
 * OnPageLoaded fills the labels, header image, star icon, livestream area and action bar from
 * them. Actions raised by ActionView run through PerformAction, which may confirm, precheck, open
 * a room-map seat picker, retry as a waitlist request or offer credit packages, then reloads.
 * Minimize and maximize handlers, subscribed in SetupControls, shift the booking-open countdown by
 * the time spent in the background. They are removed shortly after the page disappears, unless the
 * app was minimized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Commands;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Pages;
using App.Platform.Popups;
using App.Platform.Services.LauncherService;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App.Platform.Controls;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Location;
using Xamarin.Essentials;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Internals;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using Member.Base.Api;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Occurrences;
using Member.Base.Api.Models.ServiceCategories.Index;
using Member.Base.Api.Models.Stars.Touch;
using Member.Base.Pages.ServicePackage;
using Member.Base.Services;
using Member.Base.Utils;
using Member.Base.Views;
using Member.Base.Views.Schedule;
using Member.Base.Api.Models.Serialize.Occurrence;
using Newtonsoft.Json.Linq;
using Stripe;

namespace Member.Base.Pages.Schedule
{
	[Provides(typeof(OccurrencePage))]
	public class OccurrencePage : AsyncContentPageWithIntent<EmptyIntent>
	{
		/// <summary>
		/// Resolves from the container at each call instead of caching the instance, so every use
		/// asks the resolver again.
		/// </summary>
		private static T InjectNow<T>() where T : class => Resolver.Resolve<T>();

		/// <summary>
		/// Set by OnApplicationMinimized and cleared on appearing or maximizing; the delayed check
		/// in OnDisappearing reads it to decide whether to keep the app event handlers.
		/// </summary>
		private bool _isMinimized;
		/// <summary>
		/// UTC moment the app went to the background; OnApplicationMaximized subtracts it from now
		/// to get the time spent away.
		/// </summary>
		private DateTime _lockedTime;
		/// <summary>
		/// The label in the scrolling area that shows hours, minutes and, when enabled, the group
		/// size, built in OnPageLoaded.
		/// </summary>
		private Label _durationSizeLabel;
		
		/// <summary>
		/// Occurrence id sent to ShowAsync; it must be set before the page loads.
		/// </summary>
		public long ModelId { get; set; }
		public long ActivityCategoryId { get; set; }
		protected Grid PageLayout { get; set; }
		protected EmbeddedVideoWebView VideoView { get; set; }
		protected ExtendedButton LivestreamButton { get; set; }
		protected ActionView<Api.Models.Serialize.Occurrence.Form> ActionView { get; set; }
		protected CircleImage Image { get; set; }
		protected Label TimeLabel { get; set; }
		protected Label ServiceTitleLabel { get; set; }
		protected Label LocationLabel { get; set; }
		protected Label ServiceDurationLabel { get; set; }
		protected Label ServiceDescriptionLabel { get; set; }
		protected Label TrainerLabel { get; set; }
		protected StackLayout DescriptionStack { get; set; }
		/// <summary>
		/// Null until LoadPageAsync gets an occurrence; OnPageLoaded and OnApplicationMaximized
		/// return early while it is null.
		/// </summary>
		protected Api.Models.Serialize.Occurrence.Form Model { get; set; }
		/// <summary>
		/// Loaded only after Model and may stay null if that request returns no service; the star
		/// command and star icon then do nothing.
		/// </summary>
		private Api.Models.Serialize.Service.Show Service { get; set; }

		protected override void SetupControls()
		{
			base.SetupControls();
			// Starts fully transparent and is faded in only when an embedded livestream is shown.
			VideoView = new EmbeddedVideoWebView {Opacity = 0};
			ActionView = new ActionView<Api.Models.Serialize.Occurrence.Form>(true, false);
			ActionView.ActionRequested += PerformAction;
			TrainerLabel = new Label();
			
			_durationSizeLabel = new Label();
			_durationSizeLabel.SetStyleClass("ScrollerStackLayoutLabel");

			ServiceDurationLabel = new Label();

			ServiceDescriptionLabel = new Label();
			ServiceDescriptionLabel.SetStyleClass("ScrollerStackLayoutLabel");

			Image = new CircleImage {Aspect = Aspect.AspectFill};
			// Shows the club default cover until OnPageLoaded swaps in the service image.
			Image.SourceFromCache(BasePreferences.CurrentClubSettings?.TrainerDefaultCoverWallUrl);

			// Hidden by opacity rather than visibility until the external-link livestream case
			// fades it in.
			LivestreamButton = new ExtendedButton {Opacity = 0, CornerRadius = 0, Text = "  JOIN SESSION  "};
			LivestreamButton.SetStyleClass("LivestreamButton");

			TimeLabel = new Label();
			ServiceTitleLabel = new Label();
			LocationLabel = new Label();
			var timeLayout = new StackLayout {Children = {TimeLabel, ServiceTitleLabel, LocationLabel, TrainerLabel}};
			// Kept as a field so OnPageLoaded can append the booked-spot view under the trainer
			// label.
			DescriptionStack = timeLayout;
			
			// Each page instance adds its own handlers to the application events; OnDisappearing
			// removes them.
			InjectNow<App.Platform.Application>().OnApplicationMinimized += OnApplicationMinimized;
			InjectNow<App.Platform.Application>().OnApplicationMaximized += OnApplicationMaximized;
		}

		protected override void SetupLayout()
		{
			var displayInfo = DeviceDisplay.MainDisplayInfo;
			// Header row gets a 16:9 height from the screen width in device-independent units,
			// e.g. width 1080 at density 3 gives 360 / 16 * 9 = 202.5.
			var height = displayInfo.Width / displayInfo.Density / 16 * 9;
			PageLayout = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition(){ Height = height },
					new RowDefinition(){ Height = GridLength.Star },
					new RowDefinition(){ Height = GridLength.Auto }
				}
			};
			// Image, button and video share row 0 and overlap; the video, added last, is drawn on
			// top.
			this.PageLayout.Children.Add(Image);
			this.PageLayout.Children.Add(LivestreamButton);
			this.PageLayout.Children.Add(VideoView);
	
			var detailLayout = new StackLayout()
			{
				StyleClass = new[] {"StackLayoutLabelsLayout"},
				Children =
				{
					DescriptionStack,
					new ContentView{StyleClass = new []{"Separator"}},
					new ScrollView
					{
						Content = new StackLayout
						{
							StyleClass = new []{"ScrollerStackLayout"},
							Children =
							{
								_durationSizeLabel,
								ServiceDescriptionLabel,
							}
						}
					},
				}
			};
			this.PageLayout.Children.Add(detailLayout, 0, 1);
			PageLayout.Children.Add(ActionView, 0, 2);
			PageLayout.Children.Add(ActivityIndicator);
			// The indicator spans all three rows so it covers the whole page while loading.
			Grid.SetRowSpan(ActivityIndicator, 3);
			
			Content = PageLayout;
		}

		protected override void SetupToolbar()
		{
			base.SetupToolbar();
			ToolbarStarButton = new Button();
			ToolbarStarButton.SetStyleClass("ToolbarStarButton");
			
			var toolbarStarButtonLoading = new LoadingStackLayout {Children = {ToolbarStarButton}};
			// The starred flag is flipped locally before the request; the icon style follows only
			// if the server answers with success.
			ToolbarStarButton.Command = new AsyncCommand(async () =>
			{
				if (Service == null)
				{
					return;
				}
				
				Service.Starred = !Service.Starred;

				var starsResult = await toolbarStarButtonLoading.WaitFor(new StarsController().StarService(
					Service.Id, Service.Starred));
				if (starsResult.IsSuccessStatusCode)
				{
					ToolbarStarButton.SetStyleClass(Service.Starred
						? "ToolbarStarFilledButton"
						: "ToolbarStarButton");
				}
			});
			ToolbarElements.Add(toolbarStarButtonLoading);
		}
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
			_isMinimized = false;
		}

		protected override async Task LoadPageAsync()
		{
			// Both requests use tokens from GenerateCts, and the occurrence is fetched for the
			// linked client.
			var showOccurrenceResult = await new OccurrencesController().ShowAsync(ModelId,
				new Api.Models.Occurrences.Show.Request
				{
					ClientId = RuntimeSettings.LinkedClient.Id
				}, GenerateCts());
			Model = showOccurrenceResult.Data?.Occurrence;
			// Without an occurrence the service is not fetched, and OnPageLoaded also returns
			// early.
			if (Model == null)
			{
				return;
			}

			var serviceResult = await new ServicesController().ShowAsync(Model.ServiceId, cts: GenerateCts());
			Service = serviceResult.Data?.Service;
		}

		protected override void OnPageLoaded()
		{
			base.OnPageLoaded();
			if (Model == null)
			{
				return;
			}

			// Past occurrences get no action bar.
			if (Model?.IsPast ?? false)
			{
				ActionView.IsVisible = false;
			}

			TimeLabel.Text = Model.OccursAt.ToClubTimeString(Localization.TimeFormats.OccurrenceDatePattern);
			ServiceTitleLabel.Text = Model.ServiceTitle;
			LocationLabel.Text = Model.LocationName == Model.SubLocationName
					? $"at {Model.LocationName}"
					: $"at {Model.LocationName} ({Model.SubLocationName})";
			ServiceDurationLabel.Text = string.Format(Localization.OccurrencePage.DurationLabelFormat,
					Model.Duration.TotalMinutes);
			ServiceDescriptionLabel.Text = Model.ServiceDescription;
			ActionView.UpdateView(Model);

			// The livestream area is used only for a joined occurrence with a URL: a YouTube id is
			// embedded directly, vimeo goes through generated HTML, and any other origin removes
			// the video view and opens the URL externally through the launcher service.
			if (Model.IsJoined && Model.LivestreamUrl != null)
			{
				if (Model.LivestreamOrigin == "youtube" && Model.LivestreamYoutubeId != null)
				{
					PageLayout.Children.Remove(LivestreamButton);
					VideoView.Source =
							$"https://www.youtube.com/embed/{Model.LivestreamYoutubeId}?modestbranding=1&playsinline=1&autoplay=1&showinfo=0&rel=0&fs=1";
					// Animate with only a callback runs from 0 to 1, so the opacity fades in over
					// 1500 ms.
					VideoView.Animate("opacityAnimation", d => VideoView.Opacity = d, length: 1500);
				}
				else if (Model.LivestreamOrigin == "vimeo")
				{
					PageLayout.Children.Remove(LivestreamButton);
					VideoView.Source = new HtmlWebViewSource
					{
						Html = VideoNetworks.EmbedVideoCode(Model.LivestreamUrl ?? ""),
						BaseUrl = Model.LivestreamUrl
					};
					VideoView.Animate("opacityAnimation", d => VideoView.Opacity = d, length: 1500);
				}
				else
				{
					PageLayout.Children.Remove(VideoView);
					LivestreamButton.Command = new AsyncCommand(() => InjectNow<ILauncherService>().TryOpenAsync(Model.LivestreamUrl));
					VideoView.Animate("opacityAnimation", d => VideoView.Opacity = d, length: 1500);
					LivestreamButton.Animate("opacityAnimation", d => LivestreamButton.Opacity = d, length: 1500);
				}
			}
			
			// The service image is used when present; otherwise the club default cover stays as
			// fallback.
			Image.SourceFromCache(Service?.ServiceImageUrl, BasePreferences.CurrentClubSettings?.TrainerDefaultCoverWallUrl);

			TimeLabel.Text = Model.OccursAt.ToClubTimeString(Localization.TimeFormats.OccurrenceDatePattern);
			ServiceTitleLabel.Text = Model.ServiceTitle;
			// Prints the location once when the sub-location has the same name, e.g. "at Main",
			// otherwise as "at Main (Studio 2)", with a localized prefix.
			LocationLabel.Text = $"{Localization.OccurrencePage.At} {(Model.LocationName == Model.SubLocationName ? $"{Model.LocationName}" : $"{Model.LocationName} ({Model.SubLocationName})")}";

			// Example: 1 hour and 30 minutes gives "1 Hour 30 Mins "; the plural hour word is used
			// only above 1, and zero parts are left out.
			var durationLabel = "";
			if (Model.DurationInHours > 0) {
				var hourString = Model.DurationInHours > 1 ? Localization.ServicePage.Hours : Localization.ServicePage.Hour;
				durationLabel += $"{Model.DurationInHours} {hourString} ";
			}
			if (Model.DurationInMinutes > 0) {
				durationLabel += $"{Model.DurationInMinutes} {Localization.ServicePage.Mins} ";
			}
			// With free spaces shown, e.g. group size 12, the label gains "| 12 Attendees" and the
			// trainer line is filled; otherwise the trainer label stays empty.
			if (Model.ShowFreeSpaces)
			{
				durationLabel += $"| {Model.ServiceGroupSize} {Localization.ServicePage.Attendees}";
				TrainerLabel.Text = $"{Localization.OccurrencePage.With} {Model.TrainerName}";
			}

			_durationSizeLabel.Text = durationLabel;
			_durationSizeLabel.SetStyleClass("ScrollerStackLayoutLabel", "ProgressiveBold");
			ServiceDescriptionLabel.Text = Model.ServiceDescription;

			// Syncs the toolbar icon with the loaded starred state.
			if (ToolbarStarButton != null && Service != null)
			{
				ToolbarStarButton.SetStyleClass(Service.Starred ? "ToolbarStarFilledButton" : "ToolbarStarButton");
			}

			// For a joined occurrence with a room map, a tappable "Bike N" label loads the room
			// map and opens ShowRoomMapPage; a spot picked there is written back to
			// Model.RoomMapSpotId.
			if (Model.WithRoomMap && Model.IsJoined)
			{
				var spotView = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Center,
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					Children =
					{
						new ExtendedLabel{Text = "Booked on ", FontSize = 14},
						new ExtendedLabel
						{
							StyleClass = new []{"BookOnLabel"},
							Text = $"Bike {Model.RoomMapSpotNumber}",
							FontSize = 14,
							GestureRecognizers =
							{
								new TapGestureRecognizer
								{
									Command = new AsyncCommand(async () =>
									{
										var roomMapResult = await new OccurrencesController().RoomMapAsync(Model.Id);
										if (roomMapResult.Data.Occurrence != null)
										{
											await NavigationService.NavigateToAsync<ShowRoomMapPage>(page =>
											{
												page.Model = roomMapResult.Data.Occurrence;
												page.OccursAt = Model.OccursAt;
												page.ServiceTitle = Model.ServiceTitle;
												page.SpotSelectedAction = spotId =>
												{
													Model.RoomMapSpotId = spotId;
												};
												page.SelectedSpotId = Model.RoomMapSpotId;
											}, true);
										}
									})
								}
							}
						},
					}
				};

                DescriptionStack.Children.Add(spotView);

                // After any action the spot view is hidden and the data is loaded again, since the
                // booking may no longer hold that spot.
                ActionView.ActionRequested += async (form, action) =>
                {
                    spotView.IsVisible = false;
                    await LoadPageAsync();
                };
            }
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Unsubscribing waits 500 ms so that a disappearance caused by minimizing has set
			// _isMinimized first; in that case the handlers stay so maximizing can still update
			// the page. Returning false makes the timer fire once.
			Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
			{
				if (!_isMinimized)
				{
					InjectNow<App.Platform.Application>().OnApplicationMinimized -= OnApplicationMinimized;
					InjectNow<App.Platform.Application>().OnApplicationMaximized -= OnApplicationMaximized;
				}
				return false;
			});
		}

		private void OnApplicationMinimized()
		{
			_isMinimized = true;
			// The action view is disposed on minimize and refreshed with UpdateView on maximize.
			ActionView?.Dispose();
			_lockedTime = DateTime.UtcNow;
		}

		private void OnApplicationMaximized()
		{
			_isMinimized = false;
			if (Model == null)
			{
				return;
			}

			// Example: 300 seconds until booking opens and 420 seconds away leaves -120, so
			// booking is treated as open.
			var timeInBackground = (DateTime.UtcNow - _lockedTime);
			Model.SecondsUntilBookingOpen -= (int) timeInBackground.TotalSeconds;
			if (Model.SecondsUntilBookingOpen <= 0)
			{
				// Once the countdown has passed, the advance-booking limit is cleared, the
				// countdown is pinned at -1 and Join is added so the action bar can offer booking.
				Model.RestrictToBookInAdvanceTimeInHours = null;
				Model.SecondsUntilBookingOpen = -1;
				Model.Actions?.Add(Api.Models.Serialize.Occurrence.Action.Join);
			}

			ActionView?.UpdateView(Model);
		}

		/// <summary>
		/// Async void event handler: the action view stays locked for the whole flow, and every
		/// exit path, including the catch, unlocks it; all but the confirmation refusal then reload
		/// the page.
		/// </summary>
		protected async void PerformAction(Api.Models.Serialize.Occurrence.Form occurrence, Api.Models.Serialize.Occurrence.Action action)
		{
			try
			{
				ActionView.Locked = true;

				// A late cancel needs confirmation; declining restores the action view without
				// calling the server.
				if (action == Api.Models.Serialize.Occurrence.Action.LateCancel)
				{
					var confirmLateCancel = string.Format(Localization.SchedulePage.LateCancelWarning,
						occurrence.ServiceTitle);
					var confirmResult = await DialogService.PushConfirmationPopup(Localization.OccurrencePage.Warning,
						confirmLateCancel, Localization.SettingsEditBillingAddressPage.Ok, Localization.OccurrencePage.Cancel);
					if (confirmResult != PopupResult.Yes)
					{
						ActionView.Locked = false;
						ActionView.UpdateView(occurrence);
						return;
					}
				}

				// Joining a room-map occurrence first sends a Precheck action, so credit or other
				// errors surface before the seat picker opens.
				if (action == Api.Models.Serialize.Occurrence.Action.Join && Model.WithRoomMap)
				{
					var precheckResult = await new OccurrencesController().PerformActionAsync(occurrence,
						Api.Models.Serialize.Occurrence.Action.Precheck, RuntimeSettings.LinkedClient?.Id);
					if (!precheckResult.IsSuccessStatusCode)
					{
						if (precheckResult.Data.Occurrence.Errors.IsCreditsRestricted())
						{
							await NotEnoughCreditsHandler(action);
						}
						else
						{
							await precheckResult.Data.DisplayAlertForErrorsInOccurenceResult();
						}
						ActionView.Locked = false;
						return;
					}
					
					
					var roomMapResult = await new OccurrencesController().RoomMapAsync(occurrence.Id);
					if (roomMapResult.Data.Occurrence != null)
					{
						// RoomMapPage returns a bool result; a chosen spot is stored on the
						// occurrence through SpotSelectedAction before the join request is sent.
						var result = await (await NavigationService.NavigateToAsync<RoomMapPage>(page =>
						{
							page.Model = roomMapResult.Data.Occurrence;
							page.OccursAt = occurrence.OccursAt;
							page.ServiceTitle = occurrence.ServiceTitle;
							page.SpotSelectedAction = spotId => { occurrence.RoomMapSpotId = spotId; };
						}, true)).WaitForResult<bool>();
						
						//Select seat canceled, user can press retry
						if (result.Status == PageStatusResult.Ok && !result.Value)
						{
							ActionView.Locked = false;
							ReloadContent();
							return;
						}
					}
				}

				// The main request; on success warnings are shown, and Join or Wait also triggers
				// a review prompt.
				var bookingResult = await new OccurrencesController().PerformActionAsync(occurrence, action,
					RuntimeSettings.LinkedClient?.Id);
				if (bookingResult.IsSuccessStatusCode)
				{
					await bookingResult.Data.DisplayWarningsForOccurenceResult();
					if (action == Api.Models.Serialize.Occurrence.Action.Join ||
						action == Api.Models.Serialize.Occurrence.Action.Wait)
					{
						await InjectNow<RateMeService>().RequestReview(RateMeService.RateEvent.Booking);
					}
				}
				else
				{
					if (bookingResult.Data?.Occurrence?.Errors.IsCreditsRestricted() == true)
					{
						await NotEnoughCreditsHandler(action);
					}
					else
					{
						var returnedOccurrence = bookingResult.Data?.Occurrence;
						// When the failure is a full class, the returned occurrence is resent as a
						// Wait request, and the member is told their place.
						if (returnedOccurrence != null && returnedOccurrence.AttendeesCountViolated)
						{
							bookingResult = await new OccurrencesController().PerformActionAsync(bookingResult.Data.Occurrence,
								Api.Models.Serialize.Occurrence.Action.Wait, RuntimeSettings.LinkedClient?.Id);
							if (bookingResult.IsSuccessStatusCode && bookingResult.Data.Occurrence.IsWaiting)
							{
								var groupSize = bookingResult.Data.Occurrence.ServiceGroupSize;
								// The shown place counts from the group size, e.g. group size 12
								// and waiting position 3 give 15.
								var waitListPlace = (bookingResult.Data.Occurrence.ServiceGroupSize +
											bookingResult.Data.Occurrence.PositionOnWaitingList);
								var message = string.Format(Localization.OccurrencePage.NumberInWaitingListMessage,
									groupSize, waitListPlace);

								await DialogService.PushConfirmationPopup(
										Localization.OccurrencePage.AddedToWaitList,
										GlobalConfig.ToUpperPopUpIfConfigured(message), Localization.OccurrencePage.Ok);
							}
						}
						else
						{
							await bookingResult.Data.DisplayAlertForErrorsInOccurenceResult();
						}
					}
				}

				ActionView.Locked = false;
				ReloadContent();
			}
			catch (Exception e)
			{
				InjectNow<App.Platform.Providers.ILoggingServiceProvider>().Error(e);
				ActionView.Locked = false;
				ReloadContent();
			}
		}

		/// <summary>
		/// Virtual so subclasses can change what happens when booking fails for lack of credits. It
		/// loads the member-app service categories and looks for the occurrence's category; if
		/// found, it offers a Buy button that opens the service packages page for this service,
		/// otherwise it shows a plain notice.
		/// </summary>
		protected virtual async Task NotEnoughCreditsHandler(Api.Models.Serialize.Occurrence.Action action)
		{
			var categoriesResult = await new ServiceCategoriesController().IndexAsync(
				new Api.Models.ServiceCategories.Index.Request()
				{
					UnifiedFilters = new Api.Models.ServiceCategories.Index.Request.UnifiedFiltersHash()
					{
						ShowInMemberApp = true
					}
				});
			var category = categoriesResult.Data.ServiceCategories?.FirstOrDefault(x => x.Id == Model.ServiceCategoryId);
			if (category != null)
			{
				var errorMessage = string.Empty;
				// The message comes from the localized "client_ids" errors for the
				// not-enough-credits type, with CantJoinMessage used when that lookup leaves it
				// null.
				Localization.BookTimeslotPage.Errors.TryGetValue("client_ids", out var errors);
				errors?.TryGetValue(Brasalia.Core.Api.Models.Serialize.Error.Index.TypeEnum.NotEnoughNumberOfCredits, out errorMessage);
				if (errorMessage == null)
				{
					errorMessage = Localization.OccurrencePage.CantJoinMessage;
				}
				var result = await DialogService.PushConfirmationPopup(Localization.OccurrencePage.CantJoin,
					GlobalConfig.ToUpperPopUpIfConfigured(errorMessage),
					Localization.BookTimeslotPage.BuyButton, Localization.OccurrencePage.Ok);
				if (result == PopupResult.Yes)
				{
					NavigationService.SetDetailPage<ServicePackagesPage>(page =>
					{
						page.DefaultServiceId = Model.ServiceId;
						page.PageType = ServicesType.ServicePackages;
						// The current category is set in the page setup callback, together with
						// the page's default service and type.
						RuntimeSettings.CurrentServiceCategory = category;
					});
				}
			}
			else
			{
				await DialogService.PushConfirmationPopup(Localization.OccurrencePage.CantJoin,
					GlobalConfig.ToUpperPopUpIfConfigured(Localization.OccurrencePage.CantJoinMessage),
					Localization.OccurrencePage.Ok);
			}
		}
		
	}
	
}
