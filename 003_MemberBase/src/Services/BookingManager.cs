/*
 * Keeps the booking context for a member: top-level locations and sub-locations, enabled regions,
 * linked client records and the currently chosen location. Reset rebuilds everything from the
 * local repository cache, picks the current location and matches the signed-in user's client
 * record. InitializeLocation calls Reset first and then replaces the location lists with server
 * data, which it also writes back to the cache. InitializeLinkedClients replaces LinkedClients
 * without recomputing LinkedClient; UpdateLinkedClients does that. Each Initialize method throws
 * SyncSettingsException on a non-success response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Api.Controllers.Clubs;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Services;
using App.Platform.Services.DatabaseService;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.SettingsService;
using ClientIndex = Brasalia.Core.Api.Models.Serialize.Client.Index;
using LocationIndex = Brasalia.Core.Api.Models.Serialize.Location.Index;
using RegionIndex = Brasalia.Core.Api.Models.Serialize.Region.Index;
using Index = Brasalia.Core.Api.Models.Locations.Index;
using IndexRegions = Member.Base.Api.Models.Regions.Index;

namespace Member.Base.Services
{
    public class BookingManager : IBookingManager
    {
        public Brasalia.Core.Api.Models.Serialize.ServiceCategory.Index CurrentServiceCategory { get; set; }
        public ClientIndex LinkedClient { get; set; }
        /// <summary>
        /// Replaced as a whole by LoadSavedData and InitializeLinkedClients, never edited in place.
        /// </summary>
        public List<ClientIndex> LinkedClients { get; private set; }

        public LocationIndex NullLocation { get; private set; }
        public List<RegionIndex> Regions { get; private set; }
        public List<LocationIndex> Locations { get; private set; }
        public List<LocationIndex> SubLocations { get; private set; }
        /// <summary>
        /// Set together with Location in UpdateCurrentLocation. Location has a public setter, so it
        /// can later differ from this value.
        /// </summary>
        public LocationIndex DefaultOrHomeClub { get; private set; }
        public LocationIndex VirtualLocation { get; private set; }
        public LocationIndex Location { get; set; }
        public long[] DefaultLocationTagIds { get; set; }

        /// <summary>
        /// Resolves the localization before touching any list. The lists are reset to empty before
        /// LoadSavedData fills them, so nothing from an earlier user remains if the cache is empty.
        /// </summary>
        public void Reset()
        {
            var localization = Resolver.Resolve<Localization>();
            LinkedClients = new List<ClientIndex>();
            Locations = new List<LocationIndex>();
            SubLocations = new List<LocationIndex>();
            // The "all locations" entry, with Id -1 and localized texts. It is never added to
            // Locations here.
            NullLocation = new LocationIndex{Id = -1, Name = localization.SchedulePage.AllLocations, ShortCode = localization.SchedulePage.AllButton};
            LoadSavedData();
        }

        private void LoadSavedData()
        {
            var repository = Resolver.Resolve<IRepository>();
            // The cache holds parents and children in one table. ParentId decides which list each
            // record joins, and each list is sorted by name.
            var locations = Resolver.Resolve<IRepository>().GetAll<LocationIndex>();
            Locations = locations.Where(x => !x.ParentId.HasValue).OrderBy(x => x.Name).ToList();
            SubLocations = locations.Where(x => x.ParentId.HasValue).OrderBy(x => x.Name).ToList();
            // Must run after Locations is filled, because it searches that list.
            // UpdateLinkedClients likewise needs LinkedClients loaded first.
            UpdateCurrentLocation();
            LinkedClients = repository.GetAll<ClientIndex>();
            UpdateLinkedClients();
        }

        /// <summary>
        /// If a request fails, the exception is thrown after Reset has already restored the cached
        /// lists, so callers keep the cached data.
        /// </summary>
        public async Task InitializeLocation()
        {
            Reset();
            // Options apply unified filters to location/regions requests
            var searchingBookableOptions = new Index.Request
            {
                UnifiedFilters = new Index.Request.UnifiedFiltersHash
                {
                    Hidden = false,
                    TagIds = DefaultLocationTagIds
                },
                UnifiedSorting = new Index.Request.UnifiedSortingHash { Name = true }
            };
            var result = await new LocationsController().IndexAsync(searchingBookableOptions);
            if (result.IsSuccessStatusCode)
            {
                var allLocations = result.Data.Locations;
                Locations = allLocations.Where(x => !x.ParentId.HasValue).OrderBy(x => x.Name).ToList();
                SubLocations = allLocations.Where(x => x.ParentId.HasValue).OrderBy(x => x.Name).ToList();
                // The whole unsplit list is saved so that LoadSavedData can split it again the
                // same way.
                await Resolver.Resolve<IRepository>().SaveAllAsync(allLocations);
            }
            else
            {
                throw new SyncSettingsException("Server returned an error when syncing locations.", result.ToString());
            }

            var regionResponse = await new Api.Controllers.Clubs.RegionsController().IndexAsync(new IndexRegions.Request
            {
                UnifiedFilters = new IndexRegions.Request.UnifiedFiltersHash { Disabled = false }
            });
            if (regionResponse.IsSuccessStatusCode)
            {
                // Regions is set only when some top-level location has a RegionId. Otherwise it
                // keeps its earlier value, because Reset does not clear it.
                if (Locations.Any(x => x.RegionId.HasValue))
                    Regions = regionResponse.Data.Regions.OrderBy(x => x.Name).ToList();
            }
            else
            {
                throw new SyncSettingsException("Server returned an error when syncing regions.", regionResponse.ToString());
            }
        }

        public void UpdateCurrentLocation()
        {
            var profile = Resolver.Resolve<IBasePreferences>().CurrentUserProfile;
            var config = Resolver.Resolve<IConfiguration>();
            var defaultId = profile?.DefaultLocationId;
            var homeId = profile?.HomeLocationId;
            // The fallback order is the profile's default location, then its home location, then
            // the first non-hidden location. With no profile, both ids are null, so the first
            // visible location by name is used. The result is null if Locations is null or empty.
            DefaultOrHomeClub = Location = Locations?.FirstOrDefault(x => x.Id == defaultId) ?? Locations?.FirstOrDefault(x => x.Id == homeId) ?? Locations?.FirstOrDefault(x => !x.Hidden);
            var virtualClub = Locations?.FirstOrDefault(x => x.Id == config.VirtualLocationId);
            // VirtualLocation is set only when the chosen club is the configured virtual one. In
            // every other case its earlier value is left unchanged.
            if (virtualClub != null && DefaultOrHomeClub?.Id == virtualClub.Id)
                VirtualLocation = DefaultOrHomeClub;
        }
        public async Task InitializeContentProvider()
        {
            var result = await new Api.Controllers.Clubs.ContentProviderClubsController().LookupAsync(null);
            if (result.IsSuccessStatusCode)
            {
                Resolver.Resolve<IBasePreferences>().ContentProviders = result.Data.Data;
            }
            else
            {
                throw new SyncSettingsException("Server returned an error when syncing content providers.", result.ToString());
            }
        }

        // The member API has no permission-key endpoint and nothing reads IBasePreferences.Permissions
        // here, so there is nothing to load.
        public Task InitializePermissions() => Task.CompletedTask;

        public void UpdateLinkedClients()
        {
            var user = Resolver.Resolve<IBasePreferences>().CurrentUser;
            // LinkedClient is null when no entry has the current user's id.
            LinkedClient = LinkedClients.FirstOrDefault(x => x.Id == user?.Id);
        }

        public async Task InitializeLinkedClients()
        {
            var result = await new Api.Controllers.Users.ClientsController().LinkedAsync(new Api.Models.Clients.Linked.Request
            {
                IncludeSelf = true
            });
            if (result.IsSuccessStatusCode)
            {
                LinkedClients = result.Data.Clients;
                // The cache is overwritten with the server list, so a later Reset loads these
                // clients.
                await Resolver.Resolve<IRepository>().SaveAllAsync(LinkedClients);
            }
            else
            {
                throw new SyncSettingsException("Server returned an error when syncing linked clients.", result.ToString());
            }
        }
    }
}
