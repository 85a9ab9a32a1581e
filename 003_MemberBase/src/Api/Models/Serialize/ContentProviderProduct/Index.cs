/*
 * Shop product read from JSON that also works as a bindable cart line. IsEditMode and Quantity
 * raise PropertyChanged so bound views update. TotalPrice multiplies the unit price by Quantity.
 * Setting Quantity to zero or below removes this object from the static
 * BaseShopPage.ShopIntent.Goods collection, which ties the product to that shared cart state.
 */
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using App.Platform.Utils;
using Xamarin.Forms;
using System.ComponentModel;
using System;
using Member.Base.Pages.Shop;

namespace Member.Base.Api.Models.Serialize.ContentProviderProduct
{
    public class Index : INotifyPropertyChanged
    {
        private bool _isEditMode;

        [JsonProperty("id")]
        public long Id { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("summary")]
        public string Summary { get; set; }

        [JsonProperty("product_type")]
        public string ProductType { get; set; }

        [JsonProperty("price")]
        public Money Price { get; set; }

        [JsonProperty("tax")]
        public Money Tax { get; set; }
        
        [JsonProperty("shipping_fee")]
        public Money ShippingFee { get; set; }
        
        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }

        [JsonProperty("logo_urls")]
        public List<string> LogoUrls { get; set; }

        [JsonProperty("starred")]
        public bool Starred { get; set; }

        [JsonProperty("apple_iap_id")]
        public string AppleIapId { get; set; }
        
        [JsonProperty("google_iap_id")]
        public string GoogleIapId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Computed on each read, and Price must be non-null here. For example, Amount 5 with
        /// Quantity 3 builds Money with Amount 15 in the same currency, then formats it with
        /// PrettyPrice1.
        /// </summary>
        [Ignore]
        public string TotalPrice => App.Platform.Utils.MoneyHelper.PrettyPrice1(new Money{ Amount = (Price.Amount * Quantity), CurrencyCode = Price.CurrencyCode});

        [Ignore]
        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                _isEditMode = value;
                // Raised through INotifyPropertyChanged so bindings will see this change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsEditMode"));
            }
        }

        /// <summary>
        /// Starts at 1, so a newly created product counts as one unit.
        /// </summary>
        private int _quantity =  1;
        [Ignore]
        public int Quantity
        {
            get => _quantity;
            set
            {
                // The value is stored before the removal check, so a removed item keeps its zero
                // or negative quantity.
                _quantity = value;
                if (value <= 0) { 
                    BaseShopPage.ShopIntent.Goods.Remove(this);
                }
                // Raised after any removal, so listeners still see the new quantity.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Quantity"));
            }
        }
    }
}
