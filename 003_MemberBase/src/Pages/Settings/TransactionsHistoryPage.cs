using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Pages.Documents;
using App.Platform.Utils;
using App.Platform.ViewModels;
using App.Platform.ViewModels.Base;
using Brasalia.Core.Extensions;
using Member.Base.Api.Controllers;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Transactions.Money;
using Member.Base.CollectionItems;
using Xamarin.Forms;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(TransactionsHistoryPage))]
    public class TransactionsHistoryPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionTransactionItem, Request>
    {
        public TransactionsHistoryPage()
        {

        }

        protected List<Api.Models.Serialize.PaymentTransaction.Money> Data = new List<Api.Models.Serialize.PaymentTransaction.Money>();

        /// <summary>
        /// Grouping is turned on so that SetItemSource can supply grouped data.
        /// </summary>
        protected override bool IsGroupedCollection => true;

        protected override void SetupControls()
        {
            base.SetupControls();
            Title = Localization.TransactionsHistoryPage.Title;
        }
        
        /// <summary>
        /// This fetches up to 100 outgoing payments from the past year. If the request fails, Data
        /// keeps its previous list, which starts out empty. SetItemSource then groups the payments
        /// under headers built from their payment time.
        /// </summary>
        protected override async Task LoadPageAsync()
        {
            var request = PrepareRequest();
            var response = await new TransactionsController().MoneyAsync(request);
            if(response.IsSuccessStatusCode)
                Data = response.Data.Data;
        }
        
        protected override void SetItemSource()
        {
            // Items are keyed by PaidAt formatted with the schedule header format, so payments
            // with the same formatted value share a header. A null PaidAt produces a null key.
            ItemsSource = Data?.GroupCollection(item => item.PaidAt?.ToStringCulture(Localization.TimeFormats.ScheduleHeaderFormat));
        }
        
        protected override Request PrepareRequest()
        {
            // The request covers the first 100 records, starting at offset 0.
            return new Request
            {
                Limit = new Request.LimitHash
                {
                    Start = 0,
                    Count = 100
                },
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Since = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddYears(-1),
                    Till = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day),
                    Income = false
                }
            };
        }
    
        protected override async Task OnItemTapped(object item)
        {
            // The tapped row is unwrapped into its payment model. If it has no receipt URL, the
            // tap does nothing.
            var transaction = ViewModelHelper.GetModelFromObject<Api.Models.Serialize.PaymentTransaction.Money>(item);
            if (transaction?.ReceiptUrl != null)
            {
                // The receipt opens in the document preview page, titled with the localized
                // receipt title.
                await NavigationService.NavigateToAsync<PreviewPageIntent, PreviewPage>(new PreviewPageIntent
                {
                    Title = Localization.TransactionsHistoryPage.ReceiptTitle,
                    Url = transaction.ReceiptUrl
                }, true);
            }
        }
    }
}
