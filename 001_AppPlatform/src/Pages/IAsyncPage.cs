/*
 * Page lifecycle contract: pass the page an intent, force it to reload, and destroy it.
 */
namespace App.Platform.Pages
{
    public interface IAsyncPage
    {
        void SetIntent(object intent);

        void ForceReload();

        void Destroy();
    }
}
