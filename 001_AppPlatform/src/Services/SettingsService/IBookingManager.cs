/*
 * Holds booking context: service category, linked clients, regions, locations, sub-locations and
 * the selected location, together with reset and several async initialisers. Only
 * CurrentServiceCategory, LinkedClient, Location and DefaultLocationTagIds have setters. Four
 * aliases tell apart the Index types of the service category, client, location and region models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ClientIndex = Brasalia.Core.Api.Models.Serialize.Client.Index;
using LocationIndex = Brasalia.Core.Api.Models.Serialize.Location.Index;
using RegionIndex = Brasalia.Core.Api.Models.Serialize.Region.Index;
using Index = Brasalia.Core.Api.Models.Serialize.ServiceCategory.Index;

namespace App.Platform.Services.SettingsService
{
    public interface IBookingManager
    {
        Index CurrentServiceCategory { get; set; }

        ClientIndex LinkedClient { get; set; }


        List<ClientIndex> LinkedClients { get; }

        /// <summary>
        /// NullLocation, DefaultOrHomeClub and VirtualLocation are read-only values of the same
        /// location type as Location.
        /// </summary>
        LocationIndex NullLocation { get; }

        List<RegionIndex> Regions { get; }

        List<LocationIndex> Locations { get; }

        List<LocationIndex> SubLocations { get; }

        LocationIndex DefaultOrHomeClub { get; }

        LocationIndex VirtualLocation { get; }

        LocationIndex Location { get; set; }

        long[] DefaultLocationTagIds { get; set; }


        void Reset();

        Task InitializeLocation();

        /// <summary>
        /// Synchronous, unlike InitializeLocation, which returns a Task. UpdateLinkedClients
        /// follows the same pattern against InitializeLinkedClients.
        /// </summary>
        void UpdateCurrentLocation();

        Task InitializeContentProvider();

        Task InitializeLinkedClients();

        void UpdateLinkedClients();

        Task InitializePermissions();
    }
}
