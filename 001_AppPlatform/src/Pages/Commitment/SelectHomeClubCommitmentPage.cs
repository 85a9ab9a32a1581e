/*
 * Commitment page where the user picks a home club. The locations that are not hidden are loaded,
 * sorted by name, into a single-select list. Picking one reads the current profile, sets its
 * HomeLocationId to the chosen location's Id and sends the update, and completes the page's result
 * only when both calls succeed. Any failure shows a generic error popup, and the selection is
 * cleared afterwards so another club can be picked.
 */
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api.Controllers.Clubs;
using App.Platform.Api.Controllers.Users;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Locations.Index;
using Brasalia.Core.Api.Models.Profile;
using Update = Brasalia.Core.Api.Models.Profile.Update;
using Xamarin.Forms;

namespace App.Platform.Pages.Commitment
{
    [Provides(typeof(SelectHomeClubCommitmentPage))]
    public class SelectHomeClubCommitmentPage : BaseCommitmentPage
    {
        private CollectionView _clubList;
        /// <summary>
        /// Set while a selection is being saved and used to ignore new selections until that work
        /// ends.
        /// </summary>
        private object _selectedClub;

        protected override void SetupLayout()
        {
            base.SetupLayout();
            _clubList = new CollectionView { VerticalOptions = LayoutOptions.Fill };
            _clubList.SelectionMode = SelectionMode.Single;
            _clubList.ItemTemplate = new DataTemplate(() => {
                var label = new Label { StyleClass = new[] { "ViewCellStackLayoutLabel" } };
                // Each cell shows the bound item's Name property.
                label.SetBinding(Label.TextProperty, "Name");
                var cell = new CollectionViewCell();
                cell.Content = new StackLayout { StyleClass = new[] { "ViewCellStackLayout" }, Children = { label } };
                return cell;
            });
            _clubList.SelectionChanged += ClubListOnSelectionChanged;

            Content = new StackLayout {
                Children = {
                    LogoImage,
                    new Label { StyleClass = new[] { "StackLayoutLabel" } },
                    _clubList,
                }
            };

            // Runs after _clubList is built, since LoadPageAsync assigns its ItemsSource.
            ReloadContent();
        }

        private async void ClubListOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = e.CurrentSelection.FirstOrDefault();
            // A null item comes from clearing SelectedItem in the finally block, and a non-null
            // _selectedClub means a save is still running; both are ignored.
            if (item != null && _selectedClub == null)
            {
                try
                {
                    _selectedClub = item;
                    var profileResponse = await new ProfileController().ShowAsync();
                    if (profileResponse.IsSuccessStatusCode)
                    {
                        var user = profileResponse.Data.User;
                        // The cast expects the items LoadPageAsync put in the list; any other item
                        // type throws and ends in the catch below.
                        user.HomeLocationId = ((Brasalia.Core.Api.Models.Serialize.Location.Index)_selectedClub).Id;
                        var updateResponse = await new ProfileController().UpdateAsync(new Update.Request { User = user });
                        if (updateResponse.IsSuccessStatusCode)
                        {
                            SetForResult(true, false, false);
                        }
                        else
                        {
                            // Both throws are caught just below and become the same generic popup.
                            throw new BaseException("Can't update user profile.", updateResponse.ToString());
                        }
                    }
                    else
                    {
                        throw new BaseException("Can't receive user profile.", profileResponse.ToString());
                    }
                }
                catch
                {
                    await DialogService.PushConfirmationPopup(Localization.CommitmentPage.Error, GlobalConfig.ToUpperPopUpIfConfigured(Localization.CommitmentPage.UnknownError), Localization.CommitmentPage.Ok);
                }
                finally
                {
                    // Cleared after success as well, so the guard is reset and the list shows no
                    // selection.
                    _selectedClub = null;
                    _clubList.SelectedItem = null;
                }
            }
        }

        protected override async Task LoadPageAsync()
        {
            // Sorted by name and filtered to locations that are not hidden.
            var response = await new LocationsController().IndexAsync(new Request
            {
                UnifiedSorting = new Request.UnifiedSortingHash
                {
                    Name = true
                },
                UnifiedFilters = new Request.UnifiedFiltersHash
                {
                    Hidden = false,
                }
            });
            // On failure the popup is shown and the list keeps whatever items it already had.
            if (response.IsSuccessStatusCode == false)
            {
                await DialogService.PushConfirmationPopup(Localization.CommitmentPage.Error, GlobalConfig.ToUpperPopUpIfConfigured(Localization.CommitmentPage.UnknownError), Localization.CommitmentPage.Ok);
                return;
            }
            _clubList.ItemsSource = response.Data.Locations;
        }
    }
}
