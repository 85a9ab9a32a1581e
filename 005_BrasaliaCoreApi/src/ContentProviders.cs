/*
 * Holds a list of club lookup entries. The class is marked obsolete, so any use draws a compiler
 * warning.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize.Club;

namespace Brasalia.Core.Api
{
    [Obsolete]
    public class ContentProviders
    {
        public List<Lookup> All { get; set; }
    }
}
