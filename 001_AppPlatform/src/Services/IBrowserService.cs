/*
 * Closes the browser and asynchronously opens a store product by its identifier.
 */
using System.Threading.Tasks;

namespace App.Platform.Services
{
    public interface IBrowserService
    {
        void CloseBrowser();

        Task OpenStoreProduct(string identifier);
    }
}
