/*
 * Displays the screen that AllStandardsViewModel opens from its about menu item. It inflates
 * activity_home, sets Calligraphy's default font, locks portrait, hides the soft keyboard and
 * loads a banner when the layout has an adView. It does not derive from BaseActivity, so it
 * repeats the ad lifecycle forwarding itself.
 */
using Android.Content.PM;

namespace ZenleRa.Droid.ViewModels
{
    using System;
    using Android.App;
    using Android.Gms.Ads;
    using Android.OS;
    using Android.Provider;
    using Android.Support.V7.App;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Calligraphy;


    [Activity(Label = "HomeViewModel", WindowSoftInputMode = SoftInput.AdjustResize, 
                    Theme =  "@style/Theme.AppCompat.Light.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeViewModel : AppCompatActivity
    {
        protected  AdView mAdView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_home);

            // Sets Calligraphy's process-wide default font, replacing whatever default another
            // activity registered earlier.
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                        .SetDefaultFontPath("Montserrat.ttf")
                        .SetFontAttrId(Resource.Attribute.fontPath)
                        .Build());
            RequestedOrientation = ScreenOrientation.Portrait;

              try
            {
                // Keeps the soft keyboard hidden whenever this window gains focus, even though the
                // activity attribute asks for AdjustResize.
                Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
                mAdView = FindViewById<AdView> (Resource.Id.adView);
                //show ad
                if (mAdView != null)
                {
                    string android_id = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
                    AdRequest adRequest = new AdRequest.Builder()
                                        .Build();
                    mAdView.LoadAd(adRequest);
                }              
            }
            catch (Exception error)
            {
                // Any failure while finding the ad view or loading the ad shows up as a long toast
                // instead of crashing activity creation.
                Toast.MakeText(this, error.Message, ToastLength.Long).Show();
            }
        }
        
        /// <summary>
        /// Wrapping the base context lets Calligraphy's configured font apply to this activity's
        /// inflated views.
        /// </summary>
        protected override void AttachBaseContext(Android.Content.Context newBase)
        {
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(newBase));
        }

        protected override void OnPause()
        {
            if (mAdView != null)
            {
                mAdView.Pause();
            }
            base.OnPause();
        }
        protected override void OnResume()
        {
            base.OnResume();
            if (mAdView != null)
            {
                mAdView.Resume();
            }
        }

        protected override void OnDestroy()
        {
            if (mAdView != null)
            {
                mAdView.Destroy();
            }
            base.OnDestroy();
        }



    }

}
