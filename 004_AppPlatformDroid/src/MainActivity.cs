/*
 * Hosts the Xamarin.Forms application inside an Android activity. OnCreate gives secondary
 * processes their own WebView data directory, registers platform dependencies with Resolver,
 * initializes the media, Forms, Essentials and app-link libraries, lets a subclass build
 * FormsApplication, loads it, then routes launch extras to the push and app-link services. Intents
 * that arrive later go through OnNewIntent to the same HandleAppLink path. Pause and resume raise
 * the Paused and Resumed events and notify FormsApplication. Activity and permission results go to
 * NativeMedia and Essentials before the base handlers.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using App.Platform.Ioc;
using App.Platform.Droid.Services;
using App.Platform.Services;
using App.Platform.Services.AppLinkService;
using App.Platform.Services.PushNotificationService;
using Java.Lang;
using NativeMedia;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using System.Diagnostics.CodeAnalysis;
using AndroidX.Core.Content;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppLinks;
using Android.Runtime;
using Xamarin.Essentials;
using Object = Java.Lang.Object;


namespace App.Platform.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        protected Application FormsApplication { get; set; }
        public event Action Paused = delegate { };
        public event Action Resumed = delegate { };
        /// <summary>
        /// If this returns true, the back press is treated as handled. Null or false falls through
        /// to the default behavior.
        /// </summary>
        public Func<bool> BackButtonCallback;

        public override void OnBackPressed()
        {
            // Comparing with true makes a null callback count as not handled.
            if (BackButtonCallback?.Invoke() == true)
            {
                return;
            }

            base.OnBackPressed();
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Runs before base.OnCreate because a WebView data directory suffix can only be set
            // before the process first uses a WebView.
            SetWebViewPath();
            base.OnCreate(bundle);

            // Assigned before the Resolver.Resolve calls made later in this method by
            // HandleAppLink and SetupResourceClasses.
            Resolver.PlatformRegistrator = new DependencyRegistrator();
            
            NativeMedia.Platform.Init(this, bundle);
            Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            AndroidAppLinks.Init(this);

            // This does nothing here. A subclass must set FormsApplication in its override,
            // because LoadApplication, OnResume and OnPause all use it.
            InitializeApp();

            LoadApplication(FormsApplication);

            HandleAppLink(this.Intent?.Extras);
            
            
            SetupResourceClasses();
        }

        protected virtual void InitializeApp()
        {
            
        }

        public override void Finish()
        {
            // The activity is not destroyed. Its task is sent to the background, so the app stays
            // alive.
            MoveTaskToBack(true);
        }
        
        private void SetupResourceClasses() 
        {
            var types = Resolver.Resolve<AppDomain>().RuntimeAppAssembly.GetExportedTypes();
            // Each lookup takes the first exported type whose name contains the substring, or null
            // if none does. When several types match, the order from GetExportedTypes decides
            // which one is used.
            var resourceType = types.FirstOrDefault(x => x.Name.Contains("Resource"));
            var drawableType = types.FirstOrDefault(x => x.Name.Contains("Drawable"));
            var layoutType = types.FirstOrDefault(x => x.Name.Contains("Layout"));

            ResourceManager.ResourceClass = resourceType;
            ResourceManager.DrawableClass = drawableType;
            ResourceManager.LayoutClass = layoutType;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Resumed();

            FormsApplication.TriggerApplicationMaximized();
        }

        protected override void OnPause()
        {
            base.OnPause();
            Paused();

            FormsApplication.TriggerApplicationMinimized();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only results that NativeMedia recognizes are handed to it. The base handler runs in
            // every case.
            if (NativeMedia.Platform.CheckCanProcessResult(requestCode, resultCode, data))
                NativeMedia.Platform.OnActivityResult(requestCode, resultCode, data);
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Process app resume event if bundle is deliver from opening link
        /// </summary>
        private void HandleAppLink(Bundle bundle)
        {
            if (bundle is null)
            {
                return;
            }
            
            // Handle app link launched event when app resumed from minimized state
            // https://developers.google.com/web/fundamentals/native-hardware/build-for-webviews#javascript_api_to_launch_the_android_app
            if (bundle.ContainsKey("android.intent.extra.REFERRER"))
            {
                return;
            }

            // Any other non-null extras are parsed as a push notification payload and opened.
            var pushData = Resolver.Resolve<IPushNotificationService>().ParseNotification(bundle);
            Resolver.Resolve<IAppLinkService>().OpenPush(pushData);
        }
        
        /// <summary>
        /// API >= 28 doesn't allow to access single WebView data storage simultaneously from several processes.
        /// https://developer.android.com/reference/android/os/Build.VERSION_CODES.html#P
        /// https://developer.android.com/reference/android/os/Build.VERSION_CODES.html#R
        /// </summary>
        private void SetWebViewPath()
        {
            // Below API 28 the method returns and WebView keeps its default directory.
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.P)
            {
                return;
            }

            var activityManager = (ActivityManager) GetSystemService(ActivityService); 
            var processInfo = activityManager?.RunningAppProcesses?.FirstOrDefault(x => x.Pid == Android.OS.Process.MyPid());
            var processName = processInfo?.ProcessName;

            if (string.IsNullOrEmpty(processName))
            {
                return;
            }

            // The main process, whose name equals the package name, keeps the default directory. A
            // null PackageName also returns, because null is not equal to false.
            if (PackageName?.Equals(processName) != false)
            {
                return;
            }

            // For example, a process named "pkg:worker" gets a directory suffixed with that exact
            // name.
            Android.Webkit.WebView.SetDataDirectorySuffix(processName);
        }
        
        /// <summary>
        /// On when app is in foreground, new intent come with new extra
        ///
        /// https://stackoverflow.com/a/15596479:
        /// onCreate is just executed for the first call
        /// for follows up calls onNewIntent is used instead
        /// </summary>
        /// <param name="intent"></param>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Extras may be null here; HandleAppLink then returns early.
            HandleAppLink(intent.Extras);
        }
    }
}
