/*
 * Ad event listener tied to a PlaylistViewModel: when an ad finishes loading, it asks that screen
 * to show the ad unless its IsYouTubeOpened flag is true.
 */
using Android.Gms.Ads;
using ZenleRa.Droid.ViewModels;

namespace ZenleRa.Droid.Models
{
    public class AdListener : Android.Gms.Ads.AdListener
    {
        PlaylistViewModel activity;
        public AdListener(PlaylistViewModel _activity)
        {
            activity = _activity;
        }

        public override void OnAdLoaded()
        {
            if(activity.IsYouTubeOpened == false)
            activity.ShowAd();
        }

        public override void OnAdClosed()
        {
        }
    }
}
