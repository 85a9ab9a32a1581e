/*
 * Two pages list service packages and bundles, and each adds a trainer filter to the requests the
 * base page builds. ServicePackagesPage lets the user pick a trainer from a bottom-toolbar roller;
 * the pick opens TrainerFilterPage and reloads the content when the user confirms.
 * TrainerServicePackagesPage is fixed to one trainer. That trainer is either supplied or fetched
 * by TrainerId before the base load runs. Both pages add a payment-option selector only when the
 * club wallet is enabled.
 */
using Brasalia.Core.Api.Models.Serialize.Club;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Bundles;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Api.Models.Services;
using Member.Base.Views;
using Member.Base.Views.BottomToolbars;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;
using App.Platform.Api;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Controls.BottomToolbars;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using Newtonsoft.Json;
using Stripe;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Member.Base.Api.Models.Serialize.Trainer;
using Member.Base.Pages.Trainers;
using Debug = System.Diagnostics.Debug;
using RollersBottomToolbar = Member.Base.Views.BottomToolbars.RollersBottomToolbar;

namespace Member.Base.Pages.ServicePackage
{
    [Provides(typeof(ServicePackagesPage))]
    public class ServicePackagesPage : BaseServicePackagesPage
    {
        /// <summary>
        /// Goes only into the packages request as a credit-service filter, not into the bundles
        /// request.
        /// </summary>
        public long? DefaultServiceId { get; set; }
        public Api.Models.Serialize.Trainer.Index Trainer { get; set; }
        
        protected override void SetupBottomBar() {
            var toolbar = new RollersBottomToolbar().WithLocations()
                .WithTrainers(new AsyncCommand<RollerEntryItem>(async item => {
                    // Each tap awaits the filter page's result, so a cancelled or non-Ok result
                    // leaves the current trainer and content unchanged.
                    var result = await (await NavigationService.NavigateToAsync<TrainerFilterPage>())
                        .WaitForResult<Api.Models.Serialize.Trainer.Index>();
                    if (result.Status == PageStatusResult.Ok) {
                        // Trainer is stored before ReloadContent so the request overrides below
                        // read the new selection; item.ForceUpdate refreshes the roller's shown
                        // value.
                        Trainer = result.Value;
                        item.ForceUpdate(Trainer);
                        ReloadContent();
                    }
                }, item => true), () => Trainer).WithLinkedClients(() => ReloadContent());

            // Comparing with true makes missing club settings or missing wallet settings count as
            // disabled.
            if (BasePreferences.CurrentClubSettings?.WalletSettings?.WalletEnabled == true) {
                toolbar.WithValues(() => PaymentOptions.ToList(), () => PaymentOption, null,
                    OnPaymentOptionChanged);
            }

            // The toolbar is fully configured before it is assigned and before the base setup
            // runs.
            BottomToolbar = toolbar;
            base.SetupBottomBar();
        }
        
        protected override Api.Models.ServicePackages.Index.Request PreparePackagesRequest() {
            var request = base.PreparePackagesRequest();
            
            // With no trainer selected, both ids are null, so the trainer filters are cleared
            // rather than left from an earlier selection.
            request.UnifiedFilters.TrainerAsPayeeId = Trainer?.Id;
            request.UnifiedFilters.TrainerId = Trainer?.Id;
            request.UnifiedFilters.CreditServiceIds = RequestHelper.NullOrArray(DefaultServiceId);

            return request;
        }
        
        protected override Api.Models.Bundles.Index.Request PrepareBundlesRequest() {
            var request = base.PrepareBundlesRequest();
            
            request.UnifiedFilters.TrainerId = Trainer?.Id;

            return request;        
        }
        
    }

    [Provides(typeof(TrainerServicePackagesPage))]
    public class TrainerServicePackagesPage : BaseServicePackagesPage
    {
        public Api.Models.Serialize.Trainer.Show Trainer { get; set; }
        public long TrainerId { get; set; }
        protected override void SetupBottomBar()
        {
            // There is no trainer roller here because the trainer is fixed for this page.
            var toolbar = new RollersBottomToolbar().WithLocations(true).WithLinkedClients();

            if (BasePreferences.CurrentClubSettings?.WalletSettings?.WalletEnabled == true)
            {
                toolbar.WithValues(() => PaymentOptions.ToList(), () => PaymentOption, null,
                    OnPaymentOptionChanged);
            }

            BottomToolbar = toolbar;
            base.SetupBottomBar();
        }
        
        protected override void OnIntentSet()
        {
            // PageType is set before base.OnIntentSet, so the base method runs with the package
            // type already in place.
            PageType = ServicesType.ServicePackages;
            base.OnIntentSet();

            // The title is set here only when a Trainer object was supplied; otherwise
            // LoadPageAsync sets it after fetching the trainer.
            if (Trainer != null) {
                Title = string.Format(Localization.ServicePackagesPage.PersonalTitle, Trainer.FirstName);
            }
        }

        protected override async Task LoadPageAsync()
        {
            // This runs when only TrainerId was given. The trainer is fetched before
            // base.LoadPageAsync so the request overrides below have its Id.
            if (Trainer == null) {
                var response = await new TrainersController().ShowAsync(TrainerId);
                Trainer = response.Data.Trainer;
                Title = string.Format(Localization.ServicePackagesPage.PersonalTitle, Trainer.FirstName);
            }
            
            await base.LoadPageAsync();
        }
        
        protected override Api.Models.ServicePackages.Index.Request PreparePackagesRequest() {
            var request = base.PreparePackagesRequest();
            
            // Unlike ServicePackagesPage, only TrainerId is set here, not TrainerAsPayeeId.
            request.UnifiedFilters.TrainerId = Trainer?.Id;

            return request;        
        }
        
        protected override Api.Models.Bundles.Index.Request PrepareBundlesRequest() {
            var request = base.PrepareBundlesRequest();
            
            request.UnifiedFilters.TrainerId = Trainer?.Id;

            return request;        
        }
        
        
    }
    

    
}
