/*
 * Response for confirming a credit card; it adds no members to the base response message.
 */
namespace Member.Base.Api.Models.CreditCards.Confirm
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
    }
}
