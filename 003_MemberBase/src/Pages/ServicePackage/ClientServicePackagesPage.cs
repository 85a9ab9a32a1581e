/*
 * Shows the member's service packages as a grouped list, filtered to either active or expired ones
 * and always excluding refunded ones. LoadPageAsync fetches the list using the request from
 * PrepareRequest, and SetItemSource groups it by assignment date. The toolbar toggle flips the
 * status filter and reloads, so the fetch uses the new filter. Tapping a row opens that package's
 * detail page.
 */
using Member.Base.Api.Controllers.Services;
using System.Threading.Tasks;
using App.Platform.Extensions;
using Member.Base.Api.Models.ClientServicePackages.Index;
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using App.Platform.Pages;
using App.Platform.ViewModels.Base;
using Member.Base.CollectionItems;
using Xamarin.Forms;
using App.Platform.Utils;
using App.Platform.Ioc;
using System.Collections.Generic;
using App.Platform.Commands;

namespace Member.Base.Pages.ServicePackage
{
    [Provides(typeof(ClientServicePackagesPage))]
    public class ClientServicePackagesPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionClientServicePackageItem, Request>
    {
        /// <summary>
        /// Current status filter; it starts as Active and the toolbar button switches it between
        /// Active and Expired.
        /// </summary>
        private Request.UnifiedFiltersHash.StatusEnum _statuses = Request.UnifiedFiltersHash.StatusEnum.Active;
        protected override bool IsGroupedCollection => true;

        protected List<Index> ClientServicePackages { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();

            Title = Localization.ClientServicePackagesPage.Title;
        }

        protected override async Task OnItemTapped(object item)
        {
            // Rows that do not resolve to an Index model are ignored.
            var model = ViewModelHelper.GetModelFromObject<Index>(item);
            if (model != null)
            {
                await NavigationService.NavigateToAsync<ClientServicePackagePage>(page =>
                {
                    page.ModelId = model.Id;
                }, true);
            }
        }

        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();

            // The package list from the response is kept here for SetItemSource to group.
            ClientServicePackages = (await new ClientServicePackagesController()
               .IndexAsync(request)).Data.ClientServicePackages;
        }

        protected override Request PrepareRequest()
        {
            // Refunded packages are always excluded; only the status part of the filter changes
            // between loads.
            return new Request()
            {
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Status = _statuses,
                    Refunded = false
                }
            };
        }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            var activeInactiveFilterButton = new Button()
            {
                Text = "✓",
                FontAttributes = FontAttributes.Bold
            };

            activeInactiveFilterButton.SetStyleClass("ToolbarCircleButton");

            activeInactiveFilterButton.Command = new Command((x) =>
            {
                // The button text tracks the filter: ✓ for Active, × for Expired.
                switch (_statuses)
                {
                    case Request.UnifiedFiltersHash.StatusEnum.Active:
                        _statuses = Request.UnifiedFiltersHash.StatusEnum.Expired;
                        activeInactiveFilterButton.Text = "×";
                        break;
                    case Request.UnifiedFiltersHash.StatusEnum.Expired:
                        _statuses = Request.UnifiedFiltersHash.StatusEnum.Active;
                        activeInactiveFilterButton.Text = "✓";
                        break;
                }
                // Reloading fetches with the new status, since PrepareRequest reads _statuses.
                ReloadContent();
            });

            ToolbarElements.Add(activeInactiveFilterButton);
        }

        protected override void SetItemSource()
        {
            // Packages are grouped under their AssignedAt time formatted with the schedule header
            // format; before any load the source is null.
            ItemsSource = ClientServicePackages?.GroupCollection(item => item.AssignedAt.ToStringCulture(Localization.TimeFormats.ScheduleHeaderFormat)); 
        }
    }
}
