/*
 * Declares an empty scan page whose behavior comes entirely from AsyncContentPageWithIntent with
 * an EmptyIntent.
 */
using Xamarin.Forms;
using App.Platform.Controls;
using Member.Base.Api.Controllers.Users;
using Brasalia.Core.Api;
using Newtonsoft.Json;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.Error;
using App.Platform.Pages;

namespace Member.Base.Pages.Scan
{
    public class ScanQrCodePage : AsyncContentPageWithIntent<EmptyIntent>
    { }
}
