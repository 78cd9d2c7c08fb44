// Stand-ins of the libraries that the app binds: Google Play Services Ads (an ad loads at once with nothing
// to show; an interstitial's Show is recorded), Firebase Messaging and Instance ID, Fabric with Crashlytics,
// and a small working replacement of Calligraphy (a default font for the views inflated under its wrapper).
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Emulator;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Context context, string applicationCode) => Device.Record("MobileAds initialized: " + applicationCode);
    }

    public class AdRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The id is ignored here; the real builder marks that device for test ads.
            /// </summary>
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
    }

    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context) { }

        /// <summary>
        /// These four do nothing in this stub; the real AdView loads and shows a banner.
        /// </summary>
        public void LoadAd(AdRequest request) { }
        public void Pause() { }
        public void Resume() { }
        public void Destroy() { }
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context) { }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Every load succeeds on the next posted step; the real SDK loads over the network and can
        /// fail.
        /// </summary>
        public void LoadAd(AdRequest request) => Device.Post(() =>
        {
            IsLoaded = true;
            AdListener?.OnAdLoaded();
        });

        public void Show()
        {
            if (!IsLoaded)
                return;
            IsLoaded = false;
            Device.Record("interstitial ad shown: " + AdUnitId);
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data) { Data = new DataMap(data); }

        /// <summary>
        /// Always null here; the real message gives its sender.
        /// </summary>
        public string From => null;
        public IDictionary<string, string> Data { get; }
        // The device hands on data messages alone: none carries a notification payload.
        public Notification GetNotification() => null;

        public class Notification : Java.Lang.Object
        {
            public string Title { get; }
            public string Body { get; }
        }

        // A Java map: a missing key reads as null.
        class DataMap : Dictionary<string, string>, IDictionary<string, string>
        {
            public DataMap(IDictionary<string, string> data) : base(data) { }

            string IDictionary<string, string>.this[string key]
            {
                get => TryGetValue(key, out var value) ? value : null;
                set => this[key] = value;
            }
        }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token { get; internal set; }
    }

    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Fabric
{
    public static class Fabric
    {
        public static void With(Context context, params object[] kits)
        {
            foreach (var kit in kits)
                Device.Record("Fabric started: " + kit.GetType().Name);
        }
    }
}

namespace Crashlytics
{
    public class Crashlytics : Java.Lang.Object
    {
        public static void HandleManagedExceptions(bool callJavaDefaultUncaughtExceptionHandler = false) =>
            Device.Record("Crashlytics handles managed exceptions");
    }
}

namespace Calligraphy
{
    public class CalligraphyConfig : Java.Lang.Object
    {
        internal static CalligraphyConfig Default;
        internal string FontPath;

        public static void InitDefault(CalligraphyConfig config) { Default = config; }

        public class Builder : Java.Lang.Object
        {
            readonly CalligraphyConfig config = new CalligraphyConfig();

            public Builder SetDefaultFontPath(string defaultFontAssetPath) { config.FontPath = defaultFontAssetPath; return this; }
            /// <summary>
            /// Ignored here, so a view can't name its own font through an attribute as it can with
            /// the real Calligraphy.
            /// </summary>
            public Builder SetFontAttrId(int fontAssetAttrId) => this;
            public CalligraphyConfig Build() => config;
        }
    }

    public class CalligraphyContextWrapper : ContextWrapper
    {
        CalligraphyContextWrapper(Context baseContext) : base(baseContext) { }

        public static ContextWrapper Wrap(Context baseContext) => new CalligraphyContextWrapper(baseContext);

        // A text view inflated under the wrapper gets the default font when that asset exists, else keeps its own.
        internal static void ApplyDefaultFont(Context context, TextView view)
        {
            while (context is ContextWrapper wrapper && !(context is CalligraphyContextWrapper))
                context = wrapper.BaseContext;
            var path = CalligraphyConfig.Default?.FontPath;
            if (context is CalligraphyContextWrapper && path != null && AssetManager.Exists(path))
                view.SetTypeface(Typeface.CreateFromAsset(context.Assets, path), TypefaceStyle.Normal);
        }
    }
}
