/*
 * Holds a profile as edited in a form and sent as JSON, along with a shipping address that a UI
 * can bind to. The shipping address can be filled from the profile's billing fields in two ways.
 * PopulateShippingAddress only fills gaps. SetBillingAddressAsShipping first saves a copy of the
 * current shipping values in _prevShippingAddress and then overwrites them all, and
 * RestorePreviousShippingAddress puts that copy back once. IsBillingAsShipping tells whether the
 * two sets of fields currently match, and IsBookingBanned reads the strike period.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Profile
{
    public class Form
    {
        /// <summary>
        /// Lists of ids under the book_for and email_redirection_for keys; either list is null when
        /// its key is missing.
        /// </summary>
        public class HashedPermissionsHash
        {
            [JsonProperty("book_for")]
            public System.Collections.Generic.List<long> BookFor { get; set; }

            [JsonProperty("email_redirection_for")]
            public System.Collections.Generic.List<long> EmailRedirectionFor { get; set; }
        }

        /// <summary>
        /// Its properties are plain auto-properties and raise no change events when set one by one.
        /// Bound views learn of new values only through ForceUpdateBindings.
        /// </summary>
        public class ShippingAddressHash
            : System.ComponentModel.INotifyPropertyChanged
        {
            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("country_id")]
            public long? CountryId { get; set; }

            [JsonProperty("town")]
            public string Town { get; set; }

            [JsonProperty("postcode")]
            public string Postcode { get; set; }

            [JsonProperty("address_1")]
            public string Address1 { get; set; }

            [JsonProperty("address_2")]
            public string Address2 { get; set; }

            [JsonProperty("address_3")]
            public string Address3 { get; set; }

            [JsonProperty("phone_no")]
            public string PhoneNo { get; set; }

            [JsonProperty("mobile_no")]
            public string MobileNo { get; set; }

            [JsonProperty("work_no")]
            public string WorkNo { get; set; }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Raises PropertyChanged once for each of the twelve address properties, so bound
            /// views reread them all after a bulk change; with no subscribers it does nothing. A
            /// property added to this class needs its own line here, or views will not refresh it.
            /// </summary>
            public void ForceUpdateBindings()
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Title"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Name"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Email"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Address1"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Address2"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Address3"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("CountryId"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Postcode"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("WorkNo"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("MobileNo"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("PhoneNo"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Town"));
            }
        }

        /// <summary>
        /// Snapshot of the shipping values taken by SetBillingAddressAsShipping. It is a separate
        /// object, so later edits to ShippingAddress do not change it. Null means there is nothing
        /// to restore. Being private and without JsonProperty, it is not written to JSON.
        /// </summary>
        private ShippingAddressHash _prevShippingAddress;

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("alt_id")]
        public string AltId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("town")]
        public string Town { get; set; }

        [JsonProperty("address_1")]
        public string Address1 { get; set; }

        [JsonProperty("address_2")]
        public string Address2 { get; set; }

        [JsonProperty("address_3")]
        public string Address3 { get; set; }

        [JsonProperty("phone_no")]
        public string PhoneNo { get; set; }

        [JsonProperty("mobile_no")]
        public string MobileNo { get; set; }

        [JsonProperty("work_no")]
        public string WorkNo { get; set; }

        [JsonProperty("postcode")]
        public string Postcode { get; set; }

        [JsonProperty("locale")]
        public string Locale { get; set; }

        [JsonProperty("home_location_id")]
        public long? HomeLocationId { get; set; }

        [JsonProperty("default_location_id")]
        public long? DefaultLocationId { get; set; }

        /// <summary>
        /// With NullValueHandling.Include, a null Sex is written as "sex": null even when the
        /// serializer settings drop other nulls; image and cover_photo below behave the same way.
        /// </summary>
        [JsonProperty("sex", NullValueHandling = NullValueHandling.Include)]
        public bool? Sex { get; set; }

        [JsonProperty("height")]
        public long? Height { get; set; }

        [JsonProperty("weight")]
        public long? Weight { get; set; }

        [JsonProperty("dob")]
        public System.DateTime? Dob { get; set; }

        [JsonProperty("hashed_permissions")]
        public HashedPermissionsHash HashedPermissions { get; set; }

        [JsonProperty("linked_clients")]
        public System.Collections.Generic.List<Client.Index> LinkedClients { get; set; }

        [JsonProperty("country_id")]
        public long? CountryId { get; set; }

        [JsonProperty("credit_card")]
        public CreditCard.Index CreditCard { get; set; }

        [JsonProperty("strike_out_from")]
        public System.DateTime? StrikeOutFrom { get; set; }

        [JsonProperty("strike_out_till")]
        public System.DateTime? StrikeOutTill { get; set; }

        [JsonProperty("strike_count")]
        public long? StrikeCount { get; set; }

        [JsonProperty("shipping_address")]
        public ShippingAddressHash ShippingAddress { get; set; }

        [JsonProperty("image", NullValueHandling = NullValueHandling.Include)]
        public Brasalia.Core.Api.Fields.Attachment Image { get; set; }

        [JsonProperty("cover_photo", NullValueHandling = NullValueHandling.Include)]
        public Brasalia.Core.Api.Fields.Attachment CoverPhoto { get; set; }

        [JsonProperty("gocardless_mandates")]
        public System.Collections.Generic.List<Mandate.Index> GocardlessMandates { get; set; }

        [JsonProperty("errors")]
        public Error.Index[] Errors { get; set; }

        [JsonProperty("wallet_enabled")]
        public bool? WalletEnabled { get; set; }

        /// <summary>
        /// True only while UtcNow lies between the two strike bounds, both ends included. A missing
        /// From counts as the earliest possible time, but a missing Till also becomes the earliest
        /// time, so a profile with no end time is never banned. Example: From an hour ago and Till
        /// tomorrow gives true; From an hour ago and Till null gives false. The comparison looks at
        /// ticks only, so the stored times are expected to be UTC.
        /// </summary>
        public bool IsBookingBanned => ((StrikeOutFrom ?? System.DateTime.MinValue) <= System.DateTime.UtcNow)
            && ((StrikeOutTill ?? System.DateTime.MinValue) >= System.DateTime.UtcNow);

        /// <summary>
        /// Fills only the shipping fields that are null with the matching profile field, creating
        /// the shipping object first if needed. A field that holds an empty string is kept. It
        /// raises no change events and does not touch _prevShippingAddress.
        /// </summary>
        public void PopulateShippingAddress()
        {
            ShippingAddress = ShippingAddress ?? new ShippingAddressHash();
            ShippingAddress.Title = ShippingAddress.Title ?? Title;
            ShippingAddress.Name = ShippingAddress.Name ?? Name;
            ShippingAddress.Email = ShippingAddress.Email ?? Email;
            ShippingAddress.Address1 = ShippingAddress.Address1 ?? Address1;
            ShippingAddress.Address2 = ShippingAddress.Address2 ?? Address2;
            ShippingAddress.Address3 = ShippingAddress.Address3 ?? Address3;
            ShippingAddress.CountryId = ShippingAddress.CountryId ?? CountryId;
            ShippingAddress.Postcode = ShippingAddress.Postcode ?? Postcode;
            ShippingAddress.WorkNo = ShippingAddress.WorkNo ?? WorkNo;
            ShippingAddress.MobileNo = ShippingAddress.MobileNo ?? MobileNo;
            ShippingAddress.PhoneNo = ShippingAddress.PhoneNo ?? PhoneNo;
            ShippingAddress.Town = ShippingAddress.Town ?? Town;
        }

        /// <summary>
        /// The shipping object is created if missing, its current values are copied into
        /// _prevShippingAddress, every field is then overwritten with the profile's value, and
        /// views are told to refresh. Calling it twice without a restore in between replaces the
        /// snapshot with the billing values from the first call, so the earlier shipping values are
        /// lost.
        /// </summary>
        public void SetBillingAddressAsShipping()
        {
            ShippingAddress = ShippingAddress ?? new ShippingAddressHash();
            _prevShippingAddress = new ShippingAddressHash
            {
                Title = ShippingAddress.Title,
                Name = ShippingAddress.Name,
                Email = ShippingAddress.Email,
                Address1 = ShippingAddress.Address1,
                Address2 = ShippingAddress.Address2,
                Address3 = ShippingAddress.Address3,
                CountryId = ShippingAddress.CountryId,
                Postcode = ShippingAddress.Postcode,
                WorkNo = ShippingAddress.WorkNo,
                MobileNo = ShippingAddress.MobileNo,
                PhoneNo = ShippingAddress.PhoneNo,
                Town = ShippingAddress.Town
            };
            ShippingAddress.Title = Title;
            ShippingAddress.Name = Name;
            ShippingAddress.Email = Email;
            ShippingAddress.Address1 = Address1;
            ShippingAddress.Address2 = Address2;
            ShippingAddress.Address3 = Address3;
            ShippingAddress.CountryId = CountryId;
            ShippingAddress.Postcode = Postcode;
            ShippingAddress.WorkNo = WorkNo;
            ShippingAddress.MobileNo = MobileNo;
            ShippingAddress.PhoneNo = PhoneNo;
            ShippingAddress.Town = Town;
            ShippingAddress.ForceUpdateBindings();
        }

        /// <summary>
        /// Does nothing when no snapshot exists. Otherwise it copies the snapshot back field by
        /// field into the same shipping object, clears the snapshot so a second call does nothing,
        /// and refreshes bindings.
        /// </summary>
        public void RestorePreviousShippingAddress()
        {
            if (_prevShippingAddress == null)
            {
                return;
            }

            ShippingAddress.Title = _prevShippingAddress.Title;
            ShippingAddress.Name = _prevShippingAddress.Name;
            ShippingAddress.Email = _prevShippingAddress.Email;
            ShippingAddress.Address1 = _prevShippingAddress.Address1;
            ShippingAddress.Address2 = _prevShippingAddress.Address2;
            ShippingAddress.Address3 = _prevShippingAddress.Address3;
            ShippingAddress.CountryId = _prevShippingAddress.CountryId;
            ShippingAddress.Postcode = _prevShippingAddress.Postcode;
            ShippingAddress.WorkNo = _prevShippingAddress.WorkNo;
            ShippingAddress.MobileNo = _prevShippingAddress.MobileNo;
            ShippingAddress.PhoneNo = _prevShippingAddress.PhoneNo;
            ShippingAddress.Town = _prevShippingAddress.Town;
            _prevShippingAddress = null;
            ShippingAddress.ForceUpdateBindings();
        }

        /// <summary>
        /// False when there is no shipping object. String fields are compared by value, so null and
        /// an empty string count as different, while two null fields count as equal. Right after
        /// SetBillingAddressAsShipping, this is true.
        /// </summary>
        public bool IsBillingAsShipping =>
            ShippingAddress != null &&
            ShippingAddress.Title == Title &&
            ShippingAddress.Name == Name &&
            ShippingAddress.Email == Email &&
            ShippingAddress.Address1 == Address1 &&
            ShippingAddress.Address2 == Address2 &&
            ShippingAddress.Address3 == Address3 &&
            ShippingAddress.CountryId == CountryId &&
            ShippingAddress.Postcode == Postcode &&
            ShippingAddress.WorkNo == WorkNo &&
            ShippingAddress.MobileNo == MobileNo &&
            ShippingAddress.PhoneNo == PhoneNo &&
            ShippingAddress.Town == Town;

        [JsonProperty("qualifications")]
        public string Qualifications { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
