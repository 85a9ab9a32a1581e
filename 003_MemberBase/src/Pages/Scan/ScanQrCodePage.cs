using Xamarin.Forms;
using App.Platform.Controls;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Users.Register;
using Brasalia.Core.Api;
using App.Platform.Ui.PageControllers;
using Newtonsoft.Json;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Error;
using Brasalia.Core.Api.Models.Serialize.Invitation;
using App.Platform.Pages;

namespace Member.Base.Pages.Scan
{
    /// <summary>
    /// Page class with no body; it adds nothing to the shared content page base.
    /// </summary>
    public class ScanQrCodePage : AsyncContentPageWithIntent<EmptyIntent>
    { }
}
