/*
 * Shows a paged, filterable list of scheduled occurrences for a chosen day or week, and lets the
 * user join, wait for or late-cancel an occurrence from each cell. A full load runs LoadPageAsync,
 * then LoadWithParams, which applies link parameters once, then LoadMore,
 * UpdateTableViewFromTaskResult and PrepareRequest. PrepareRequest builds the API request from the
 * toolbar day, the Selected filter lists and the paging fields. The paging state (_startIndex,
 * _itemsCount, _isLoadMore, _occurrences) is shared by these methods and reset before each full
 * load or refresh. After an occurrence action, UpdateScheduleOccurrence fetches the rows already
 * shown again, and subclasses can replace the top bar, filter results or handle missing credits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Api;
using App.Platform.Commands;
using App.Platform.CollectionItems;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Controls.Schedule;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Pages;
using App.Platform.Popups;
using App.Platform.Providers;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using App.Platform.ViewModels;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Controllers.Schedule;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.CollectionItems;
using Member.Base.Pages.ServicePackage;
using Member.Base.Pages.Services;
using Member.Base.Pages.Trainers;
using Member.Base.Services;
using Member.Base.Utils;
using Member.Base.ViewModels.Views;
using Member.Base.Views.BottomToolbars;
using RollersBottomToolbar = Member.Base.Views.BottomToolbars.RollersBottomToolbar;
using Member.Base.Views.Schedule;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule
{
    [XamlRef(nameof(BaseSchedulePage))]
    public abstract class BaseSchedulePage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionOccurrenceCell, Api.Models.Occurrences.Index.Request>
    {
        /// <summary>
        /// Offset sent as Limit.Start. After each fetch it is set to the number of occurrences
        /// loaded so far, and it goes back to 0 whenever loading starts over.
        /// </summary>
        private int _startIndex;
        /// <summary>
        /// Guards LoadMore. A fetch that returns an empty array clears it, which ends paging until
        /// the next reset.
        /// </summary>
        private bool _isLoadMore;
        /// <summary>
        /// Every occurrence fetched since the last reset. Its count gives the next offset and the
        /// number shown by the bottom toolbar. A new list is created at each reset.
        /// </summary>
        private List<Api.Models.Serialize.Occurrence.Index> _occurrences;
        /// <summary>
        /// Belongs to the index request in flight. A new fetch cancels the previous request before
        /// creating its own source.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Non-null while link parameters are being applied. A later LoadWithParams call awaits its
        /// task so the second load uses the applied filters.
        /// </summary>
        private TaskCompletionSource<bool> _loadDefaultParamsTcs;

        /// <summary>
        /// Picks the header template for StringElementViewModel items, which are the date headers,
        /// and the occurrence cell template for every other item.
        /// </summary>
        internal class TemplateSelector : DataTemplateSelector
        {
            public DataTemplate ItemTemplate { get; set; }

            public DataTemplate HeaderTemplate { get; set; } = new DataTemplate(typeof(CollectionTextHeader));

            public TemplateSelector(Func<object, View> actionViewForModel, Action<object> actionViewTapped)
            {
                // The factory runs once per created cell. It resolves a new cell from the
                // container and gives it the shared model-to-view and tap callbacks.
                ItemTemplate = new DataTemplate(() =>
                {
                    var container = Resolver.Resolve<CollectionOccurrenceCell>();
                    container.ActionViewForModel = actionViewForModel;
                    container.ActionViewTapped = actionViewTapped;
                    return container;
                });
            }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                return item is StringElementViewModel ? HeaderTemplate : ItemTemplate;
            }
        }

        protected override bool EnableStarButton => true;

        /// <summary>
        /// Link parameters as key/value pairs, with ids given as comma-separated strings.
        /// LoadWithParams reads them once, then sets this to null.
        /// </summary>
        public Dictionary<string, string> AppLinksParameters { get; set; }

        /// <summary>
        /// Each filter has a full list and a Selected list. PrepareRequest only reads the Selected
        /// lists, and the SetDefault methods fill them by id, setting IsSelected on each matched
        /// entry.
        /// </summary>
        protected List<RollerEntryItemValueViewModel> Locations { get; set; }

        protected List<RollerEntryItemValueViewModel> SelectedLocations { get; set; } = new List<RollerEntryItemValueViewModel>();

        protected List<RollerEntryItemValueViewModel> ServiceCategories { get; set; }

        protected List<RollerEntryItemValueViewModel> SelectedSc { get; set; } = new List<RollerEntryItemValueViewModel>();

        protected List<RollerEntryItemValueViewModel> Services { get; set; }

        protected List<RollerEntryItemValueViewModel> SelectedServices { get; set; } = new List<RollerEntryItemValueViewModel>();

        /// <summary>
        /// Model of the first selected activity category, or null when none is selected. The
        /// activity category roller shows this as its current value.
        /// </summary>
        protected Api.Models.Serialize.ActivityCategory.Index ActivityCategory => SelectedAc?.FirstOrDefault()?.GetModel<Api.Models.Serialize.ActivityCategory.Index>();

        protected List<RollerEntryItemValueViewModel> ActivityCategories { get; set; }

        protected List<RollerEntryItemValueViewModel> SelectedAc { get; set; } = new List<RollerEntryItemValueViewModel>();

        /// <summary>
        /// Model of the first selected trainer, or null when none is selected. The trainer roller
        /// reads it to show its current value.
        /// </summary>
        protected Api.Models.Serialize.Trainer.Index SelectedTrainer => SelectedTrainers?.FirstOrDefault()?.GetModel<Api.Models.Serialize.Trainer.Index>();

        /// <summary>
        /// Trainers the page knows about. The link path replaces this list with a fresh API result,
        /// while SetDefaultTrainer(trainer) adds one entry at a time.
        /// </summary>
        protected List<RollerEntryItemValueViewModel> FoundTrainers { get; set; } = new List<RollerEntryItemValueViewModel>();

        protected List<RollerEntryItemValueViewModel> SelectedTrainers { get; set; } = new List<RollerEntryItemValueViewModel>();

        protected bool IsFiltersLoaded { get; set; }

        /// <summary>
        /// One instance serves every cell: the cell factory calls UpdateView with that cell's
        /// occurrence, then returns this same view.
        /// </summary>
        protected ActionView<Api.Models.Serialize.Occurrence.Index> OccurrenceActionView { get; set; }

        protected PeriodView PeriodView { get; set; }

        protected WeekSelector WeekSelector { get; set; }

        protected BoxView TopBarSeparator { get; set; }

        protected ITimetableToolbar TimetableToolbar { get; set; }

        /// <summary>
        /// Page size, 20 by default. UpdateScheduleOccurrence sets it to the number of rows already
        /// loaded, so a refresh brings them back in one request; LoadPageAsync resets it to 20.
        /// </summary>
        private int _itemsCount = 20;

        protected override void SetupControls()
        {
            base.SetupControls();

            OccurrenceActionView = new ActionView<Api.Models.Serialize.Occurrence.Index>(false, true);
            // Join, wait and cancel requests from any cell all reach OnOccurrenceAction.
            OccurrenceActionView.ActionRequested += OnOccurrenceAction;

            TopBarSeparator = new BoxView();
            TopBarSeparator.SetStyleClass("HorizontalLineMain");
            TopBarSeparator.HeightRequest = 2;

            CollectionList.SelectionMode = SelectionMode.Single;

            CollectionList.ItemTemplate = new TemplateSelector(model =>
            {
                // Cells hold view models, so the occurrence is unwrapped before the shared action
                // view is updated with it.
                model = ViewModelHelper.GetModel(model);
                OccurrenceActionView.UpdateView(model as Api.Models.Serialize.Occurrence.Index);
                return OccurrenceActionView;
            }, model => OnItemTapped(ViewModelHelper.GetModel(model)));

            // Infinite scroll. The returned Task is discarded, and LoadMore itself ignores calls
            // while busy or after the last page.
            CollectionList.RemainingItemsThresholdReached += (sender, args) => LoadMore();

            ItemsSource = null;
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();

            var topBar = SetupTopBar();
            // The top bar must implement ITimetableToolbar, or this cast throws. A date change
            // reloads the content.
            TimetableToolbar = (ITimetableToolbar)topBar;
            TimetableToolbar.OnDateChanged += week => ReloadContent();
            ListPageLayout.Children.Add(topBar);
            ListPageLayout.Children.Add(TopBarSeparator);
        }

        protected override void SetupBottomBar()
        {
            // Locations, trainers, activity categories and linked clients each reload the content
            // when changed. The trainer and category rollers first take their value from a filter
            // page.
            RollersBottomToolbar bottomToolbar = new RollersBottomToolbar();
            bottomToolbar.WithLocations(false, ReloadContent);
            bottomToolbar.WithTrainers(new AsyncCommand<RollerEntryItem>(async item =>
            {
                // Opens the trainer filter page and awaits its result. Only a Success result
                // stores the trainer, refreshes the roller text and reloads; the last lambda
                // supplies the roller's current value.
                var filterPage = (await NavigationService.NavigateToAsync<TrainerFilterPage>().ConfigureAwait(true)) as TrainerFilterPage;
                var result = await filterPage.WaitForResult<Api.Models.Serialize.Trainer.Index>().ConfigureAwait(true);
                if (result.Status == PageStatusResult.Success)
                {
                    SetDefaultTrainer(result.Value);
                    item.ForceUpdate(SelectedTrainer);
                    ReloadContent();
                }
            }), () => SelectedTrainer);
            bottomToolbar.WithActivityCategories(new AsyncCommand<RollerEntryItem>(async item =>
            {
                // Same flow as the trainer roller, using the activity category filter page and
                // SetDefaultAc.
                var filterPage = (await NavigationService.NavigateToAsync<ActivityCategoriesFilterPage>().ConfigureAwait(true)) as ActivityCategoriesFilterPage;
                var result = await filterPage.WaitForResult<Api.Models.Serialize.ActivityCategory.Index>().ConfigureAwait(true);
                if (result.Status == PageStatusResult.Success)
                {
                    SetDefaultAc(result.Value);
                    item.ForceUpdate(ActivityCategory);
                    ReloadContent();
                }
            }), () => ActivityCategory);
            bottomToolbar.WithLinkedClients(ReloadContent);
            BottomToolbar = bottomToolbar;
        }

        /// <summary>
        /// BaseConfig.IsDailyTimetable chooses a WeekSelector, otherwise a PeriodView. The chosen
        /// control is stored in its property and the other stays null.
        /// </summary>
        protected virtual View SetupTopBar()
        {
            if (BaseConfig.IsDailyTimetable)
            {
                return WeekSelector = new WeekSelector();
            }

            return PeriodView = new PeriodView();
        }

        protected override void SetupEmptyView()
        {
            base.SetupEmptyView();

            NothingToShowView.Label.Text = Localization.SchedulePage.NoOccurrencesText;
        }

        /// <summary>
        /// Navigates only when CanBeRated is explicitly false and the occurrence is not past. A
        /// non-occurrence item gives a null model, so the null-conditional comparison is false and
        /// nothing happens.
        /// </summary>
        protected override async Task OnItemTapped(object item)
        {
            var model = item as Api.Models.Serialize.Occurrence.Index;
            if (model?.CanBeRated == false && !model.IsPast)
            {
                await NavigationService.NavigateToAsync<OccurrencePage>((Action<OccurrencePage>)(page => page.ModelId = model.Id)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Builds one page request from the toolbar day, the range mode, the paging fields, the
        /// filter selections, the starred toggle and the linked client.
        /// </summary>
        protected override Api.Models.Occurrences.Index.Request PrepareRequest()
        {
            var date = TimetableToolbar.Day;
            // The end of the range is taken from the unclamped day: seven days when grouping,
            // otherwise 24 hours. For example, Monday 00:00 with grouping ends at the next Monday
            // 00:00.
            var rangeEnd = TimetableToolbar.IsGrouping ? date.AddDays(7) : date.AddHours(24);

            // Unless the toolbar always shows its previous button, the start is clamped to now and
            // the end is kept. For example, today 00:00 viewed at 15:00 asks for 15:00 to tomorrow
            // 00:00.
            if (!TimetableToolbar.AlwaysShowPrevButton)
            {
                if (date < Resolver.Resolve<Clock>().Now)
                {
                    date = Resolver.Resolve<Clock>().Now;
                }
            }

            // ServiceCategoryId starts out as the runtime current category, and the block below
            // may overwrite it.
            var request = new Api.Models.Occurrences.Index.Request
            {
                Limit = new Api.Models.Occurrences.Index.Request.LimitHash
                {
                    Count = _itemsCount,
                    Start = _startIndex,
                },
                UnifiedFilters = new Api.Models.Occurrences.Index.Request.UnifiedFiltersHash
                {
                    Individual = false,
                    Since = date.ToUtc(),
                    Till = rangeEnd.ToUtc(),
                    ServiceId = RequestHelper.NullOrArray(SelectedServices.Select(x => x.Id)),
                    TrainerId = RequestHelper.NullOrArray(SelectedTrainers.Select(x => x.Id)),
                    ActivityCategoryId = RequestHelper.NullOrArray(SelectedAc.Select(x => x.Id)),
                    ServiceCategoryId = RequestHelper.NullOrArray(RuntimeSettings.CurrentServiceCategory?.Id),
                    Starred = ShowStarred,
                    VisibleOnSchedule = true,
                },
                ClientId = RuntimeSettings.LinkedClient?.Id,
            };

            // Service category precedence: explicitly selected categories first, then all loaded
            // categories. Only when neither exists does the runtime current category set above
            // stay.
            var selectedCategoriesIds = SelectedSc.Select(x => x.Id).ToArray();
            if (selectedCategoriesIds.Any())
            {
                request.UnifiedFilters.ServiceCategoryId = selectedCategoriesIds;
            }
            else if (ServiceCategories != null)
            {
                request.UnifiedFilters.ServiceCategoryId = ServiceCategories.Select(x => x.Id).ToArray();
            }

            // Location precedence: selected ids first, where a selected -1 means every location in
            // RuntimeSettings.Locations. Next comes the single current location, unless it is null
            // or NullLocation, and otherwise all locations. Example: a selection of {3, -1} sends
            // every location id.
            var allLocationIds = RuntimeSettings.Locations.Select(x => x.Id).ToArray();

            var selectedLocationIds = SelectedLocations.Select(x => x.Id).ToArray();
            if (selectedLocationIds.Any())
            {
                request.UnifiedFilters.LocationId = selectedLocationIds.Contains(-1) ? allLocationIds : selectedLocationIds;
            }
            else if (RuntimeSettings.Location != null && RuntimeSettings.Location != RuntimeSettings.NullLocation)
            {
                request.UnifiedFilters.LocationId = RequestHelper.NullOrArray(RuntimeSettings.Location.Id);
            }
            else
            {
                request.UnifiedFilters.LocationId = allLocationIds;
            }

            return request;
        }

        /// <summary>
        /// Hook run on each fetched page before display, returning the array unchanged by default.
        /// Whatever array it returns is what gets appended, counted for the next offset and used to
        /// decide whether paging ends.
        /// </summary>
        protected virtual Api.Models.Serialize.Occurrence.Index[] FilterOccurrences(Api.Models.Serialize.Occurrence.Index[] occurrences)
        {
            return occurrences;
        }

        /// <summary>
        /// Fetches one page and appends it to _occurrences and ItemsCollection, adding date headers
        /// when grouping. An exception, including cancellation, is caught here, leaving the paging
        /// fields and rows as they were before the call.
        /// </summary>
        private async Task UpdateTableViewFromTaskResult()
        {
            try
            {               
                _cts?.Cancel();
                _cts = new CancellationTokenSource();
                var request = PrepareRequest();
                var response = await new OccurrencesController().IndexAsync(request, _cts).ConfigureAwait(true);
                var occurrences = FilterOccurrences(response.Data.Occurrences);

                // Three outcomes: a non-empty array appends rows, an empty array ends paging, and
                // null keeps _isLoadMore true.
                if (occurrences != null && occurrences.Any())
                {
                    // On the first page of a reload, the old rows are removed only after data
                    // arrives, so they stay visible during the request.
                    if (_startIndex == 0 && ItemsCollection.Any())
                    {
                        ItemsCollection.Clear();
                    }

                    _occurrences.AddRange(occurrences);

                    var collection = new List<object>();
                    // A header is added when the day string differs from the previous one in this
                    // page and no equal header is already in ItemsCollection. So if page one ends
                    // with Monday items and page two starts with Monday items, no second Monday
                    // header appears.
                    StringElementViewModel lastHeader = null;
                    foreach (var o in occurrences)
                    {
                        var headerData = o.OccursAt.ToClubTimeString(Localization.TimeFormats.ScheduleHeaderFormat);
                        var headerModel = new StringElementViewModel(headerData);
                        var existingHeader = ItemsCollection.FirstOrDefault(x =>
                        {
                            var itemViewModel = x as StringElementViewModel;
                            return itemViewModel != null && itemViewModel.Model == headerData;
                        });

                        if (TimetableToolbar.IsGrouping)
                        {
                            if (lastHeader?.Model != headerModel.Model && existingHeader == null)
                            {
                                lastHeader = headerModel;
                                collection.Add(lastHeader);
                            }
                        }

                        collection.Add(new ElementViewModel(o));
                    }

                    ItemsCollection.AddRange(collection);
                }
                else if (occurrences != null && !occurrences.Any())
                {
                    _isLoadMore = false;
                }
                else
                {
                    _isLoadMore = true;
                }

                // The clear above runs only for a non-empty page, so a reload that finds nothing
                // removes the old rows here instead.
                if (_occurrences.Count == 0)
                {
                    ItemsCollection.Clear();
                }

                // Example: after a first page of 20 rows the next request has Start = 20; after a
                // refresh of 45 rows it has Start = 45.
                _startIndex = _occurrences.Count;

                BottomToolbar?.Update(_occurrences.Count);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Waits for any link parameters to be applied, then resets paging to the first page of 20
        /// and loads it.
        /// </summary>
        protected override async Task LoadPageAsync()
        {
            await LoadWithParams().ConfigureAwait(true);
                _startIndex = 0;
                _itemsCount = 20;
                _isLoadMore = true;
                _occurrences = new List<Api.Models.Serialize.Occurrence.Index>();
                await LoadMore().ConfigureAwait(true);
        }

        /// <summary>
        /// Used after an occurrence action. It reloads from offset 0 with a count equal to the rows
        /// already loaded, so 45 shown rows come back as one request with Start = 0 and Count = 45,
        /// and the scroll depth is kept.
        /// </summary>
        private async Task UpdateScheduleOccurrence()
        {
                _startIndex = 0;
                _itemsCount = _occurrences.Count;
                _isLoadMore = true;
                _occurrences = new List<Api.Models.Serialize.Occurrence.Index>();
                await LoadMore().ConfigureAwait(true);
        }

        /// <summary>
        /// Only one fetch runs at a time: IsBusy and _isLoadMore gate entry, and the finally block
        /// always clears the busy flag and hides the spinner.
        /// </summary>
        private async Task LoadMore()
        {
            if (IsBusy || !_isLoadMore)
            {
                return;
            }

            IsBusy = true;
            ActivityIndicator.IsVisible = true;

            try
            {
                await UpdateTableViewFromTaskResult().ConfigureAwait(true);
            }
            catch
            {
            }
            finally
            {
                IsBusy = false;
                ActivityIndicator.IsVisible = false;
            }
        }

        /// <summary>
        /// async void event handler. The action view stays locked while a request is in progress
        /// and is unlocked on every path shown here.
        /// </summary>
        protected async void OnOccurrenceAction(Api.Models.Serialize.Occurrence.Index occurrence, Api.Models.Serialize.Occurrence.Action action)
        {
            try
            {
                OccurrenceActionView.Locked = true;

                // A late cancel first needs confirmation. Declining unlocks the view and redraws
                // it from the unchanged occurrence without sending any request.
                if (action == Api.Models.Serialize.Occurrence.Action.LateCancel)
                {
                    var lateCancelWarning = string.Format(Localization.SchedulePage.LateCancelWarning, occurrence.ServiceTitle);
                    var decision = await DialogService.PushConfirmationPopup(Localization.SchedulePage.Warning, lateCancelWarning, Localization.SchedulePage.Ok, Localization.SchedulePage.Cancel).ConfigureAwait(true);
                    if (decision != PopupResult.Positive)
                    {
                        OccurrenceActionView.Locked = false;
                        OccurrenceActionView.UpdateView(occurrence);
                        return;
                    }
                }

                // On success, any warnings from the result are shown. Join and Wait also ask the
                // rate-me service for a review tied to the booking event.
                var result = await new OccurrencesController().PerformActionAsync(occurrence, action, RuntimeSettings.LinkedClient?.Id).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    await OccurrencesControllerHelpers.DisplayWarningsForOccurenceResult(result.Data).ConfigureAwait(true);
                    if (action == Api.Models.Serialize.Occurrence.Action.Join || action == Api.Models.Serialize.Occurrence.Action.Wait)
                    {
                        await Resolver.Resolve<RateMeService>().RequestReview(RateMeService.RateEvent.Booking).ConfigureAwait(true);
                    }
                }
                else if (OccurrencesControllerHelpers.IsCreditsRestricted(result.Data.Occurrence.Errors))
                {
                    // A credits restriction is delegated to NotEnoughCreditsHandler, which
                    // subclasses can override.
                    await NotEnoughCreditsHandler(occurrence, action).ConfigureAwait(true);
                }
                else if (result.Data.Occurrence is { AttendeesCountViolated: true })
                {
                    // When the attendee count is violated, the action is retried as Wait on the
                    // occurrence the server returned. The number shown is group size plus
                    // waiting-list position, so a group of 10 with position 2 shows 10 and 12.
                    action = Api.Models.Serialize.Occurrence.Action.Wait;
                    result = await new OccurrencesController().PerformActionAsync(result.Data.Occurrence, action, RuntimeSettings.LinkedClient?.Id).ConfigureAwait(true);
                    if (result.IsSuccessStatusCode && result.Data.Occurrence.IsWaiting)
                    {
                        var groupSize = result.Data.Occurrence.ServiceGroupSize;
                        var myNumber = result.Data.Occurrence.ServiceGroupSize + result.Data.Occurrence.PositionOnWaitingList;
                        var message = string.Format(Localization.OccurrencePage.NumberInWaitingListMessage, groupSize, myNumber);

                        await DialogService
                            .PushConfirmationPopup(
                                Localization.OccurrencePage.AddedToWaitList,
                                GlobalConfig.ToUpperPopUpIfConfigured(message),
                                Localization.OccurrencePage.Ok)
                            .ConfigureAwait(true);
                    }
                }
                else
                {
                    // Any other failure shows the errors carried in the result.
                    await OccurrencesControllerHelpers.DisplayAlertForErrorsInOccurenceResult(result.Data).ConfigureAwait(true);
                }

                OccurrenceActionView.Locked = false;
                // The list refreshes after every outcome that did not throw, including failures,
                // so the rows show the server state.
                await UpdateScheduleOccurrence().ConfigureAwait(true);
            }
            catch (Exception e)
            {
                // On an exception the error is logged and the view is unlocked and redrawn from
                // the original occurrence, with no list refresh.
                Resolver.Resolve<ILoggingServiceProvider>().Error(e);
                OccurrenceActionView.Locked = false;
                OccurrenceActionView.UpdateView(occurrence);
            }
        }

        /// <summary>
        /// Loads the occurrence again to get its service category id, then looks that id up among
        /// the categories shown in the member app. If it is found, a buy option is offered;
        /// otherwise only a plain message is shown.
        /// </summary>
        protected virtual async Task NotEnoughCreditsHandler(Api.Models.Serialize.Occurrence.Index occurrence, Api.Models.Serialize.Occurrence.Action action)
        {
            var occurrenceResult = await new OccurrencesController().ShowAsync(occurrence.Id, null, null).ConfigureAwait(true);
            var serviceCategoryId = occurrenceResult.Data.Occurrence?.ServiceCategoryId;
            var result = await new ServiceCategoriesController().IndexAsync(new Api.Models.ServiceCategories.Index.Request { UnifiedFilters = new Api.Models.ServiceCategories.Index.Request.UnifiedFiltersHash { ShowInMemberApp = true } }).ConfigureAwait(true);
            var category = result.Data.ServiceCategories?.FirstOrDefault(x => x.Id == serviceCategoryId);
            if (category != null)
            {
                var noCreditsText = string.Empty;
                // The message comes from the localized error table under client_ids and the
                // Unrestricted type. A null result falls back to CantJoinMessage.
                Localization.BookTimeslotPage.Errors.TryGetValue("client_ids", out var clientError);
                clientError?.TryGetValue(Brasalia.Core.Api.Models.Serialize.Error.Index.TypeEnum.Unrestricted, out noCreditsText);

                if (noCreditsText == null)
                {
                    noCreditsText = Localization.OccurrencePage.CantJoinMessage;
                }

                var decision = await DialogService.PushConfirmationPopup(Localization.OccurrencePage.CantJoin, GlobalConfig.ToUpperPopUpIfConfigured(noCreditsText), Localization.BookTimeslotPage.BuyButton, Localization.OccurrencePage.Ok).ConfigureAwait(true);
                if (decision == PopupResult.Positive)
                {
                    // Choosing buy opens the service packages page, and the page initializer
                    // stores the occurrence's category as the runtime current category.
                    NavigationService.SetDetailPage<ServicePackagesPage>((Action<ServicePackagesPage>)(page =>
                    {
                        page.PageType = ServicesType.ServicePackages;
                        RuntimeSettings.CurrentServiceCategory = category;
                    }));
                }
            }
            else
            {
                await DialogService.PushConfirmationPopup(Localization.OccurrencePage.CantJoin, GlobalConfig.ToUpperPopUpIfConfigured(Localization.OccurrencePage.CantJoinMessage), Localization.OccurrencePage.Ok);
            }
        }

        /// <summary>
        /// Hook called after the link filters are applied and before the bottom toolbar is updated.
        /// </summary>
        protected virtual void FilteringCompleted()
        {
        }

        /// <summary>
        /// If another call is already applying link parameters, this waits for it first. When
        /// parameters are present, they are applied once, which may fetch filter lists from the
        /// API.
        /// </summary>
        private async Task LoadWithParams()
        {
            if (_loadDefaultParamsTcs?.Task != null)
            {
                await _loadDefaultParamsTcs.Task.ConfigureAwait(true);
            }

            if (AppLinksParameters != null && AppLinksParameters.Count > 0)
            {
                _loadDefaultParamsTcs = new TaskCompletionSource<bool>();

                try
                {
                    AppLinksParameters.TryGetValue("calendar_first_date", out var date);
                    AppLinksParameters.TryGetValue("location_ids[]", out var locationStringValue);

                    // The runtime category is cleared first, so one left from earlier use does not
                    // carry over when the link names no category.
                    RuntimeSettings.CurrentServiceCategory = null;

                    if (!string.IsNullOrEmpty(locationStringValue))
                    {
                        // Ids are comma-separated. long.Parse throws on a non-numeric part, which
                        // stops the remaining parameters and leaves AppLinksParameters set, though
                        // the finally block still releases waiters.
                        var locations = locationStringValue.Split(',').Select(long.Parse).ToArray();
                        SetDefaultLocations(locations);
                    }

                    if (date != null)
                    {
                        DateTime.TryParseExact(date, "yyyy-MM-dd", Localization.Culture, System.Globalization.DateTimeStyles.None, out var parsedDate);
                        // The link date is read as a calendar day and shown as that same day.
                        TimetableToolbar.Day = parsedDate;
                    }

                    AppLinksParameters.TryGetValue("service_category_ids[]", out var categoryValueString);
                    long[] ids;
                    if (!string.IsNullOrEmpty(categoryValueString))
                    {
                        var categoryIdString = categoryValueString.Split(',');
                        ids = categoryIdString.Select(long.Parse).ToArray();

                        // A filter list is loaded only when the link needs it and it is still
                        // null. Names are upper-cased the same way as in the SetDefault methods.
                        if (ServiceCategories == null)
                        {
                            var categoryResult = await new ServiceCategoriesController().IndexAsync(new Api.Models.ServiceCategories.Index.Request { UnifiedFilters = new Api.Models.ServiceCategories.Index.Request.UnifiedFiltersHash { ShowInMemberApp = true } });
                            ServiceCategories = categoryResult.Data?.ServiceCategories?.Select(x => new RollerEntryItemValueViewModel(x) { Id = x.Id, Name = x.Name.ToUpper() }).ToList();
                        }

                        SetDefaultServiceCategories(ids);
                    }

                    AppLinksParameters.TryGetValue("service_ids[]", out var serviceValueString);
                    if (!string.IsNullOrEmpty(serviceValueString))
                    {
                        var serviceIdString = serviceValueString.Split(',');
                        ids = serviceIdString.Select(long.Parse).ToArray();

                        if (Services == null)
                        {
                            var servicesResult = await new ServicesController().IndexAsync(new Api.Models.Services.Index.Request());
                            Services = servicesResult.Data?.Services?.Select(x => new RollerEntryItemValueViewModel(x) { Id = x.Id, Name = x.Name.ToUpper() }).ToList();
                        }

                        SetDefaultService(ids);
                    }

                    AppLinksParameters.TryGetValue("activity_categories_ids[]", out var acValueString);
                    if (!string.IsNullOrEmpty(acValueString))
                    {
                        var acIdString = acValueString.Split(',');
                        ids = acIdString.Select(long.Parse).ToArray();

                        if (ActivityCategories == null)
                        {
                            var acResult = await new ActivityCategoriesController().IndexAsync(new Api.Models.ActivityCategories.Index.Request());
                            ActivityCategories = acResult.Data?.ActivityCategories?.Select(x => new RollerEntryItemValueViewModel(x) { Id = x.Id, Name = x.Name.ToUpper() }).ToList();
                        }

                        SetDefaultAc(ids);
                    }

                    AppLinksParameters.TryGetValue("trainer_ids[]", out var trainersValueString);
                    if (!string.IsNullOrEmpty(trainersValueString))
                    {
                        var trainerIdString = trainersValueString.Split(',');
                        ids = trainerIdString.Select(long.Parse).ToArray();

                        var trainersRequest = new Api.Models.Trainers.Index.Request
                        {
                            UnifiedFilters = new Api.Models.Trainers.Index.Request.UnifiedFiltersHash
                            {
                                Disabled = false,
                            },
                        };
                        // Trainers are always fetched, with disabled ones excluded by the filter,
                        // and the result replaces FoundTrainers before selection.
                        var trainersResult = await new TrainersController().IndexAsync(trainersRequest).ConfigureAwait(true);
                        FoundTrainers = trainersResult.Data?.Trainers?.Select(x => new RollerEntryItemValueViewModel(x) { Id = x.Id, Name = x.Name.ToUpper() }).ToList();

                        SetDefaultTrainer(ids);
                    }

                    FilteringCompleted();

                    BottomToolbar?.Update();

                    // Cleared so the same link is not applied again on the next load.
                    AppLinksParameters = null;
                }
                finally
                {
                    // Waiting loads are released once every filter is set or loading fails, so their
                    // request is built with the link filters applied so far.
                    _loadDefaultParamsTcs.SetResult(true);
                    // Cleared so later calls skip the wait.
                    _loadDefaultParamsTcs = null;
                }
            }
        }

        /// <summary>
        /// Replaces the selection with every known trainer whose id is in ids and sets IsSelected
        /// on each. Unknown ids are ignored, and a null ids or null list leaves the selection
        /// unchanged. Example: ids {5, 9} with only trainer 5 known selects one trainer.
        /// </summary>
        protected void SetDefaultTrainer(params long[] ids)
        {
            if (ids != null && FoundTrainers != null)
            {
                SelectedTrainers.Clear();
                SelectedTrainers.AddRange(FoundTrainers.Where(x =>
                {
                    if (ids.Contains(x.Id))
                    {
                        x.IsSelected = true;
                        return true;
                    }

                    return false;
                }).ToList());
            }
        }

        /// <summary>
        /// Single-trainer form. Null clears the selection; otherwise the trainer is added to
        /// FoundTrainers if missing, with an upper-cased name, then selected by id.
        /// </summary>
        protected void SetDefaultTrainer(Api.Models.Serialize.Trainer.Index trainer)
        {
            if (trainer == null)
            {
                SelectedTrainers.Clear();
                return;
            }

            if (FoundTrainers == null)
            {
                FoundTrainers = new List<RollerEntryItemValueViewModel>();
            }

            var model = FoundTrainers.FirstOrDefault(x => x.Id == trainer.Id);
            if (model == null)
            {
                model = new RollerEntryItemValueViewModel(trainer)
                {
                    Name = trainer.Name.ToUpper(),
                    Id = trainer.Id,
                };
                FoundTrainers.Add(model);
            }

            SetDefaultTrainer(trainer.Id);
        }

        /// <summary>
        /// Same id matching as SetDefaultTrainer(ids), applied to Services and SelectedServices.
        /// </summary>
        protected void SetDefaultService(params long[] ids)
        {
            if (ids != null && Services != null)
            {
                SelectedServices.Clear();
                SelectedServices.AddRange(Services.Where(x =>
                {
                    if (ids.Contains(x.Id))
                    {
                        x.IsSelected = true;
                        return true;
                    }

                    return false;
                }).ToList());
            }
        }

        /// <summary>
        /// Null clears the selected services; otherwise the service is added to Services if
        /// missing, then selected by its id alone.
        /// </summary>
        private void SetDefaultService(Api.Models.Serialize.Service.Index service)
        {
            if (service == null)
            {
                SelectedServices.Clear();
                return;
            }

            if (Services == null)
            {
                Services = new List<RollerEntryItemValueViewModel>();
            }

            var model = Services.FirstOrDefault(x => x.Id == service.Id);
            if (model == null)
            {
                model = new RollerEntryItemValueViewModel(service)
                {
                    Name = service.Name.ToUpper(),
                    Id = service.Id,
                };
                Services.Add(model);
            }

            SetDefaultService(service.Id);
        }

        /// <summary>
        /// Same id matching as SetDefaultTrainer(ids), applied to ActivityCategories and
        /// SelectedAc.
        /// </summary>
        protected void SetDefaultAc(params long[] ids)
        {
            if (ids != null && ActivityCategories != null)
            {
                SelectedAc.Clear();
                SelectedAc.AddRange(ActivityCategories.Where(x =>
                {
                    if (ids.Contains(x.Id))
                    {
                        x.IsSelected = true;
                        return true;
                    }

                    return false;
                }).ToList());
            }
        }

        /// <summary>
        /// Null clears the selection; otherwise the category is added to ActivityCategories if
        /// missing, then made the only selection.
        /// </summary>
        protected void SetDefaultAc(Api.Models.Serialize.ActivityCategory.Index ac)
        {
            if (ac == null)
            {
                SelectedAc.Clear();
                return;
            }

            if (ActivityCategories == null)
            {
                ActivityCategories = new List<RollerEntryItemValueViewModel>();
            }

            var model = ActivityCategories.FirstOrDefault(x => x.Id == ac.Id);
            if (model == null)
            {
                model = new RollerEntryItemValueViewModel(ac)
                {
                    Name = ac.Name.ToUpper(),
                    Id = ac.Id,
                };
                ActivityCategories.Add(model);
            }

            SetDefaultAc(ac.Id);
        }

        /// <summary>
        /// Selects the matching known locations, then sets RuntimeSettings.Location to the first
        /// selected model, or NullLocation when none is selected. When Locations is null the
        /// selection is not touched, so the runtime location follows the earlier selection.
        /// </summary>
        private void SetDefaultLocations(long[] ids)
        {
            if (ids != null && Locations != null)
            {
                SelectedLocations.Clear();
                SelectedLocations.AddRange(Locations.Where(x =>
                {
                    if (ids.Contains(x.Id))
                    {
                        x.IsSelected = true;
                        return true;
                    }

                    return false;
                }).ToList());
            }

            RuntimeSettings.Location = SelectedLocations.FirstOrDefault()?.GetModel<Brasalia.Core.Api.Models.Serialize.Location.Index>() ?? RuntimeSettings.NullLocation;
        }

        /// <summary>
        /// Selects the matching known categories, then sets the runtime current category to the
        /// first selected model, or null when none is selected.
        /// </summary>
        private void SetDefaultServiceCategories(long[] ids)
        {
            if (ids != null && ServiceCategories != null)
            {
                SelectedSc.Clear();
                SelectedSc.AddRange(ServiceCategories.Where(x =>
                {
                    if (ids.Contains(x.Id))
                    {
                        x.IsSelected = true;
                        return true;
                    }

                    return false;
                }).ToList());
            }

            RuntimeSettings.CurrentServiceCategory = SelectedSc?.FirstOrDefault()?.GetModel<Brasalia.Core.Api.Models.Serialize.ServiceCategory.Index>();
        }
    }
}
