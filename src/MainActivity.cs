/*
 * Portrait-only activity that starts crash reporting and the mobile ads library, then shows the
 * main layout.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ZenleRa.Droid
{
    /// <summary>
    /// MainLauncher is false, so this activity gets no launcher icon of its own.
    /// </summary>
    [Activity(Label = "Maths Guide",
              Icon = "@drawable/icon",
              MainLauncher = false,
              ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : Activity
    {
 
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Crash reporting starts before the layout is set, so failures while inflating it can
            // be reported, and managed exceptions are reported too.
            Fabric.Fabric.With(this, new Crashlytics.Crashlytics());
            Crashlytics.Crashlytics.HandleManagedExceptions(true);
            Android.Gms.Ads.MobileAds.Initialize(this.ApplicationContext, "ca-app-pub-0000000000000000~0000000000");
            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.activity_main);

        }

    }

}
