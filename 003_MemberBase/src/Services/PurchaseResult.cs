/*
 * Pairs a purchase's order object with any API error entries.
 */
namespace Member.Base.Services
{
    public class PurchaseResult
    {
        public object Order { get; set; }
        public Brasalia.Core.Api.Models.Serialize.Error.Index[] Errors { get; set; }
    }
}
