/*
 * Navigation intent whose Type tells the edit page which address, billing or shipping, was picked.
 */
using App.Platform.Pages;
using System;

namespace Member.Base.Pages.Settings
{
    public class EditBillingAddressIntent: EmptyIntent
    {
        public EditBillingAddressIntentType Type { get; set; }
    }
}
