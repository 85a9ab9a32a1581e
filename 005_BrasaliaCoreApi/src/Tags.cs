/*
 * Holds all tags and the current one. All has no constructor default and starts null. SetTags
 * stores the list as given, null included, unlike LinkedClients and Locations.
 */
using Brasalia.Core.Api.Models.Serialize.Tag;
using Index = Brasalia.Core.Api.Models.Serialize.Tag.Index;
using System;
using System.Collections.Generic;

namespace Brasalia.Core.Api
{
    public class Tags
    {
        #region All

        public List<Index> All { get; private set; }

        #endregion

        #region Current

        public Index Current { get; set; }

        #endregion

        public void SetTags(List<Index> all)
        {
            All = all;
        }
    }
}
