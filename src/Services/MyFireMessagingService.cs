/*
 * Turns each incoming Firebase message into a system notification that opens UserVideosViewModel.
 * OnMessageReceived takes the title, body and video id from the data payload when there is one.
 * Otherwise it takes the title and body from the notification payload, and it hands them to
 * SendNotification. The id travels as the VideoId extra, which UserVideosViewModel reads in
 * OnCreate to open the video at once.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Firebase.Messaging;
using Java.Lang;
using ZenleRa.Droid.ViewModels;

namespace ZenleRa.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFireMessagingService : FirebaseMessagingService
    {
        public const int NOTIFICATION_ID = 3321;

        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            Log.Debug("From: ", message.From);
            // All three values stay null when the message has neither payload, and a notification
            // is still posted.
            string videoId = null;
            string title = null;
            string body = null;
            if (message.Data.Count > 0)
            {
                Log.Debug("Data", "Message data payload: " + message.Data);
                title = message.Data["title"]; 
                body = message.Data["body"];
                videoId = message.Data["videoId"];

                Log.Debug("Notification Message Body: ", body);
                Log.Debug("Notification Message Title: ", title);
                Log.Debug("Notification Message Video: ", videoId);
            }
            else if (message.GetNotification() != null)
            {
                title = message.GetNotification().Title;
                body = message.GetNotification().Body;
            }

            SendNotification(body, title, videoId);
        }

        void SendNotification(string messageBody, string title, string videoId)
        {
            try
            {
                var intent = new Intent(this, typeof(UserVideosViewModel));
                intent.PutExtra("VideoId", videoId);

                // With ClearTop, if UserVideosViewModel is already in the task, the activities
                // above it are removed when the notification is tapped.
                intent.AddFlags(ActivityFlags.ClearTop);
                // OneShot lets this pending intent be sent only once. Request code 0 is shared by
                // every notification.
                var pendingIntent = PendingIntent.GetActivity(this, 0 /* Request code */, intent, PendingIntentFlags.OneShot);

                var defaultSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                var notificationBuilder = new NotificationCompat.Builder(this)
                            .SetSmallIcon(Resource.Drawable.icon)
                            .SetContentTitle(title)
                            .SetContentText(messageBody)
                            .SetAutoCancel(true)
                            .SetSound(defaultSoundUri)
                            .SetContentIntent(pendingIntent)
                            .SetPriority((int)NotificationPriority.High);

                var notificationManager = NotificationManager.FromContext(this);

                // From Android 8 (API 26), a notification needs a channel. The package name serves
                // as the channel id, and the channel is created only when it does not exist yet.
                if(Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    string channelId = ApplicationContext.PackageName;
                    NotificationChannel channel = notificationManager.GetNotificationChannel(channelId);
                    if (channel == null)
                    {
                        channel = new NotificationChannel(channelId, channelId, NotificationImportance.Default) { };
                        channel.LockscreenVisibility = NotificationVisibility.Public;
                        notificationManager.CreateNotificationChannel(channel);
                    }
                    // This releases only the managed wrapper; the channel stays registered with
                    // the system.
                    channel.Dispose();
                    notificationBuilder = notificationBuilder.SetChannelId(channelId);
                }

                // The id is fixed, so each new message replaces a notification that is still
                // showing instead of adding another.
                notificationManager.Notify(MyFireMessagingService.NOTIFICATION_ID, notificationBuilder.Build());
            }
            catch (ActivityNotFoundException ex)
            {
            }
        }
    }
}
