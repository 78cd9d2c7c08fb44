/*
 * Abstract base that inflates the layout a subclass names through GetLayoutId. It then looks for
 * an adView in that layout, requests a banner, and ties the ad view's pause, resume and destroy to
 * the activity lifecycle. Subclasses supply only the layout id, and a layout without an adView
 * skips ads entirely.
 */
namespace ZenleRa.Droid.ViewModels
{
    using Android.App;
    using Android.Gms.Ads;
    using Android.Provider;
    using Android.Support.V7.App;
    using Android.Views;
    using System;
    using System.Text;

    [Activity(Label = "BaseActivity", WindowSoftInputMode = SoftInput.AdjustResize, Theme = "@style/Theme.AppCompat.Light.NoActionBar")]
    public abstract class BaseActivity : AppCompatActivity
    {
        protected  AdView mAdView;
        private string adUnitId = "YOUR_AD_UNIT_ID";

        /// <summary>
        /// Called inside OnCreate before any view lookup, so it must return a valid layout resource
        /// without relying on subclass state that is set later.
        /// </summary>
        protected abstract int GetLayoutId();

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(GetLayoutId());

            mAdView = FindViewById<AdView>(Resource.Id.adView);
            ShowAd();
        }

        /// <summary>
        /// Public so subclasses can request a fresh ad. The current device's Android id is added as
        /// a test device, and any exception while building or loading the request is swallowed,
        /// leaving the screen without an ad rather than failing.
        /// </summary>
        public void ShowAd(){
            try
            {
                if (mAdView != null)
                {
                    string android_id = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);               
                    AdRequest adRequest = new AdRequest.Builder()
                                          .AddTestDevice("B3EEABB8EE11C2BE770B684D95219ECB")
                                          .AddTestDevice(android_id)
                                          .Build();
                    mAdView.LoadAd(adRequest);
                }               
            }
            catch (Exception)
            {               
            }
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
