using Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using System;

namespace Brasalia.Core.Api
{
    /// <summary>
    /// Holds the service category the user has selected.
    /// </summary>
    public class ServiceCategories
    {
        #region Current

        public Index Current { get; set; }

        #endregion
    }
}
