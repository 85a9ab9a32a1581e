/*
 * Holds the known club locations, regions, the selected and home locations, and a fixed all-clubs
 * entry. The lists change only through the Set methods, which replace null with an empty list so
 * All and Regions are never null. Current, VirtualLocation and DefaultTagIds are plain settable
 * properties that start out null.
 */
using Brasalia.Core.Api.Models.Serialize.Location;
using System.Collections.Generic;

namespace Brasalia.Core.Api
{
    public class Locations
    {
        #region Current

        public Index Current { get; set; }

        #endregion

        #region HomeClub

        public Index DefaultOrHomeClub { get; private set; }

        #endregion

        #region Locations

        public List<Index> All { get; private set; }

        #endregion

        #region AllClubs

        public Index AllClubs { get; }

        #endregion

        #region VirtualLocation

        public Index VirtualLocation { get; set; }

        #endregion

        #region Regions

        public List<Models.Serialize.Region.Index> Regions { get; private set; }

        #endregion

        public long[] DefaultTagIds { get; set; }

        public Locations()
        {
            All = new List<Index>();
            Regions = new List<Models.Serialize.Region.Index>();
            // AllClubs is built once here with Id -1 and has no setter, so it stays the same
            // instance for the object's lifetime.
            AllClubs = new Index { Id = -1 };
        }

        public void SetDefaultOrHomeClub(Index location)
        {
            // Accepts null; no check is made against All.
            DefaultOrHomeClub = location;
        }

        public void SetClubLocations(List<Index> locations)
        {
            All = locations ?? new List<Index>();
        }

        public void SetClubRegions(List<Models.Serialize.Region.Index> regions)
        {
            Regions = regions ?? new List<Models.Serialize.Region.Index>();
        }
    }
}
