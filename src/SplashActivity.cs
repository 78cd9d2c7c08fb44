/*
 * Acts as the launcher entry point. On creation it starts crash reporting and the ads SDK, and
 * keeps the splash theme visible for two seconds. It then registers the notification channel that
 * messages use on Android 8.0 and later. Finally it opens UserVideosViewModel and finishes itself,
 * so Back does not return to the splash.
 */
namespace ZenleRa.Droid
{
    using System.Threading;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Gms.Ads;
    using Android.OS;
    using Android.Support.V4.App;
    using Android.Util;
    using Crashlytics;
    using Fabric;
    using Firebase.Iid;
    using ViewModels;


    [Activity(Label = "Maths Guide", 
        MainLauncher = true, Theme = "@style/Theme.Splash", 
        NoHistory = false, Icon = "@drawable/icon", 
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        private const string TAG = "FCM";


        /// <summary>
        /// Notification-building code must post to this same id, because on API 26 and later a
        /// notification is shown only on a channel registered in CreateNotificationChannel.
        /// </summary>
        public static readonly string CHANNEL_ID = "AllUsers";
        internal static readonly int NOTIFICATION_ID = 3321;
        private const string NOTIFICATION_ACTION = "ReceiverValue";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

           
            Fabric.With(this, new Crashlytics());
            Crashlytics.HandleManagedExceptions();

            MobileAds.Initialize(ApplicationContext, "YOUR_ADMOB_APP_ID");
            // Blocks the calling thread for two seconds so the splash theme stays on screen; the
            // next activity starts only after this returns.
            Thread.Sleep(2000);
            
            CreateNotificationChannel();
            StartActivity(typeof(UserVideosViewModel));
            // Finishing takes the splash off the back stack, even though NoHistory is false.
            Finish();
        }

        private void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 (Oreo), so older versions register
            // nothing and return at once.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.O)
            {
                return;
            }

            var channel = new Android.App.NotificationChannel(CHANNEL_ID,
                                                                "FCM Notifications",
                                                        Android.App.NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };
            Android.App.NotificationManager notificationManager = (Android.App.NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
    }
    
}
