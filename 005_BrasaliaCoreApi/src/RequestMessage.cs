/*
 * Marks a type as a request body; it adds no members of its own.
 */
namespace Brasalia.Core.Api
{
    public class RequestMessage
    {
    }
}
