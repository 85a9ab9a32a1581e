/*
 * Holds the currently selected service category; it starts null and is freely settable.
 */
using Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using Index = Brasalia.Core.Api.Models.Serialize.ServiceCategory.Index;
using System;

namespace Brasalia.Core.Api
{
    public class ServiceCategories
    {
        #region Current

        public Index Current { get; set; }

        #endregion
    }
}
