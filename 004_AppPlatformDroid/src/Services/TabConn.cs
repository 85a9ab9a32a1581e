/*
 * When the Custom Tabs service connects, the browser is warmed up so the tab opens faster.
 * Disconnection needs no handling.
 */
using Android.Content;
using AndroidX.Browser.CustomTabs;

namespace App.Platform.Droid.Services;

public class TabConn : CustomTabsServiceConnection
{
    public override void OnCustomTabsServiceConnected(ComponentName name, CustomTabsClient client)
    {
        client.Warmup(0L);
    }

    public override void OnServiceDisconnected(ComponentName name)
    {
    }
}
