// Stand-in of Mono.Android's Android.App: the application, activities, services, the attributes that
// make the manifest, progress dialogs, notifications and pending intents.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Emulator;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public string Icon { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Application : ContextWrapper
    {
        public Application() { }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void OnCreate() { }
    }

    public class Service : ContextWrapper { }

    public class Activity : ContextWrapper
    {
        internal View ContentView;
        internal readonly Menu OptionsMenu = new Menu();
        internal bool Resumed;

        public Intent Intent { get; internal set; }
        public Window Window { get; } = new Window();
        public MenuInflater MenuInflater => new MenuInflater();
        public ScreenOrientation RequestedOrientation { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        public void Finish() => Device.Finish(this);

        public bool MoveTaskToBack(bool nonRoot) { Device.MoveTaskToBack(); return true; }

        public void SetContentView(int layoutResID) { ContentView = LayoutInflater.From(this).Inflate(layoutResID, null); }

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        internal void Create()
        {
            Attach(Device.Application);
            // OnCreate always gets a null bundle, since no saved state is kept, while Android
            // passes the saved Bundle when it recreates an activity.
            OnCreate(null);
            OnCreateOptionsMenu(OptionsMenu);
        }

        internal void Resume()
        {
            if (!Resumed) { Resumed = true; OnResume(); }
        }

        internal void Pause()
        {
            if (Resumed) { Resumed = false; OnPause(); }
        }

        internal void Destroy() { Pause(); OnDestroy(); }
    }

    public enum ProgressDialogStyle { Spinner = 0 }

    public class ProgressDialog : Java.Lang.Object
    {
        /// <summary>
        /// Context and theme are ignored, and SetCancelable and SetProgressStyle below do nothing,
        /// unlike Android, which applies them to the dialog.
        /// </summary>
        public ProgressDialog(Context context, int theme) { }

        public Window Window { get; } = new Window();
        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; }

        public void SetCancelable(bool flag) { }

        public void SetProgressStyle(ProgressDialogStyle style) { }

        public void Show() => Device.Dialogs.Add(this);

        public void Dismiss() => Device.Dialogs.Remove(this);
    }

    public enum NotificationImportance { Default = 3 }
    public enum NotificationVisibility { Public = 1 }
    public enum NotificationPriority { High = 1 }
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class Notification : Java.Lang.Object
    {
        public int SmallIcon;
        public string Title, Text, ChannelId;
        public bool AutoCancel;
        public PendingIntent ContentIntent;
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Importance is dropped, whereas Android's channel keeps it and uses it to decide how its
        /// notifications interrupt.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
        internal readonly List<(int Id, Notification Notification)> Posted = new List<(int, Notification)>();

        public static NotificationManager FromContext(Context context) => Device.Notifications;

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            if (!Channels.ContainsKey(channel.Id))
                Device.Record($"notification channel created: {channel.Id}");
            // A later call with the same id replaces the whole channel here, while Android keeps
            // the existing channel and updates only a few fields such as name and description.
            Channels[channel.Id] = channel;
        }

        public NotificationChannel GetNotificationChannel(string channelId) => Channels.TryGetValue(channelId, out var c) ? c : null;

        public void Notify(int id, Notification notification)
        {
            Posted.RemoveAll(p => p.Id == id);
            Posted.Add((id, notification));
            Device.Record($"notification {id} on {notification.ChannelId}, icon {Device.ResourceName("Drawable", notification.SmallIcon)}: \"{notification.Title}\" \"{notification.Text}\"");
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        internal Intent Intent;

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { Intent = intent };
    }
}
