/*
 * Service interface that declares no members.
 */
namespace App.Platform.Services
{
    public interface IDebugService
    {
    }
}
