using App.Platform.Ioc;
using App.Platform.ViewModels.Base;
using Member.Base.Api.Controllers.Booking;
using Member.Base.Api.Controllers.Sign_Up;
using Member.Base.Api.Models.Serialize.Occurrence;
using Member.Base.Api.Models.Serialize.User;
using System;
using App.Platform.Utils;
using App.Platform.Ui.Pages;
using App.Platform.Ui;
using Member.Base.Api.Controllers.Service;
using Member.Base.Views;
using App.Platform.Ui.Messaging;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Api.Models.Serialize.Location;
using Xamarin.Forms;
using App.Platform.Extensions;
using App.Platform.Controls;
using App.Platform.Controls.CloverPassport;
using Member.Base.CloverPassport.Core.Controllers;
using Member.Base.Api.Models.CloverPassport;
using Member.Base.CloverPassport.Core;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Member.Base.Utils;

namespace Member.Base.CollectionItems
{
    /// <summary>
    /// Arrow row that shows a service title, upper-cased when the configuration asks for it.
    /// </summary>
    [Provides(typeof(CollectionServiceItem))]
    public class CollectionServiceItem : CollectionArrowItem
    {
        protected override void OnModelUpdated(object model)
        {
            // Other model types leave the title unchanged, including any text from an earlier
            // model.
            if (model is Api.Models.Serialize.Service.Index service)
            {
                ItemTitle.Text = BaseConfig.ToUpperIfConfigured(service.ServiceTitle);
            }
        }
    }
}
