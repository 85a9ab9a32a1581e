/*
 * Arrow-style list row for a service. When the bound model is a service index, it sets the
 * inherited title to the service title, upper-cased if the configuration asks for it; any other
 * model leaves the title as it was.
 */
using App.Platform.Ioc;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Api.Models.Serialize.User;
using System;
using App.Platform.Utils;
using App.Platform.Pages;
using App.Platform;
using Member.Base.Api.Controllers.Services;
using Member.Base.Views;
using Member.Base.Api.Models.Serialize.Service;
using Brasalia.Core.Api.Models.Serialize.Location;
using Xamarin.Forms;
using App.Platform.Extensions;
using App.Platform.Controls;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Utils;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionServiceItem))]
    public class CollectionServiceItem : CollectionArrowItem
    {
        /// <summary>
        /// The base implementation is not called, so the title is the only thing this override
        /// changes.
        /// </summary>
        protected override void OnModelUpdated(object model)
        {
            if (model is Api.Models.Serialize.Service.Index service)
            {
                ItemTitle.Text = BaseConfig.ToUpperIfConfigured(service.ServiceTitle);
            }
        }
    }
}
