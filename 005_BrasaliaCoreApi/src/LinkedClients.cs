/*
 * Holds the list of linked clients plus the one currently chosen. Changes go through the setter
 * methods, since both properties have private setters.
 */
using Brasalia.Core.Api.Models.Serialize.Client;
using Index = Brasalia.Core.Api.Models.Serialize.Client.Index;
using System;
using System.Collections.Generic;

namespace Brasalia.Core.Api
{
    public class LinkedClients
    {
        #region Current

        public Index Current { get; private set; }

        #endregion

        #region All

        public List<Index> All { get; private set; }

        #endregion

        public LinkedClients()
        {
            All = new List<Index>();
        }

        public void SetLinkedClient(Index client)
        {
            Current = client;
        }

        public void SetLinkedClients(List<Index> clients)
        {
            // A null list is swapped for an empty one, so All is never null. Current, by contrast,
            // may be set to null.
            All = clients ?? new List<Index>();
        }
    }
}
