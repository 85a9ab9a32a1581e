/*
 * Sets up the third-party services in a single call.
 */
namespace App.Platform.Services
{
    public interface IInitializationManager
    {
        void ThirdPartyServices();
    }
}
