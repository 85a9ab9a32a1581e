/*
 * Lets the user edit a list of song ids. It first requests media and storage-read permissions.
 * When both are granted, it opens a modal songs page preset with the current selection and waits
 * for that page's result. The result replaces the selection only when the page finishes as Done.
 * In every other case the caller's selection comes back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Pages.Music;
using App.Platform.Services;
using App.Platform.Services.Navigation;
using Xamarin.Essentials;

namespace App.Platform.Media.Music
{
    [Provides(typeof(ISongsPicker))]
    public class SongsPicker : ISongsPicker
    {
        public string Title { get; set; } = "Modify music";
        public string DoneButtonTitle { get; set; } = "Done";

        public virtual async Task<IEnumerable<string>> PickSongsAsync(IEnumerable<string> currentSelection)
        {
            var navigationService = Resolver.Resolve<INavigationService>();
            var permissionStatus = await Resolver.Resolve<IPermissionsService>().CheckAndRequestPermissionsAsync(
                new Permissions.BasePermission[] { new Permissions.Media(), new Permissions.StorageRead() });

            // The check requires exactly two statuses, all Granted. If either permission is
            // missing, the method returns currentSelection untouched.
            if (permissionStatus.Count == 2 && permissionStatus.All(x => x.Value == PermissionStatus.Granted))
            {
                var pageIntent = new SongsPageIntent()
                {
                    Title = Title,
                    DoneButtonTitle = DoneButtonTitle,
                    SelectedSongs = currentSelection?.ToList() ?? new List<string>()
                };

                // The first await pushes the modal page and gets its handle. The second await
                // waits until that page hands back a result.
                var result = await (await navigationService.PushModalAsync<SongsPageIntent, SongsPage>(pageIntent)).WaitForResult<IEnumerable<string>>();
                // Any status other than Done, such as a cancel, keeps the original
                // currentSelection.
                if (result.Status == PageStatusResult.Done)
                {
                    currentSelection = result.Value;
                }
            }

            return currentSelection;
        }
    }
}
