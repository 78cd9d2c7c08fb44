// Stand-in of Mono.Android's Android.Content, Android.Content.Res and Android.Net: contexts, intents,
// shared preferences, assets, string resources, addresses and connectivity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Android.Runtime;
using Emulator;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public class ContentResolver : Java.Lang.Object { }

    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";

        public Context() { }

        public Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context ApplicationContext => Device.Application;
        public string PackageName => Device.PackageName;
        public Res.AssetManager Assets => new Res.AssetManager();
        public Res.Resources Resources => new Res.Resources();
        public ContentResolver ContentResolver => new ContentResolver();

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Device.Preferences(name);

        /// <summary>
        /// Any name other than these two gives null here, whereas Android returns the matching
        /// system service for each of its service names.
        /// </summary>
        public object GetSystemService(string name) => name switch
        {
            ConnectivityService => new Net.ConnectivityManager(),
            NotificationService => Android.App.NotificationManager.FromContext(this),
            _ => null
        };

        public void StartActivity(Intent intent) => Device.StartActivity(intent);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }

        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }

        public ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context @base) { BaseContext = @base; }

        internal void Attach(Context @base) => AttachBaseContext(@base);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(Context context, Type type) { Component = type; }

        public Intent(string action) { Action = action; }

        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; }
        public Type Component { get; }
        public Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent SetData(Net.Uri data) { Data = data; return this; }

        public override string ToString() => $"Intent {{ act={Action} dat={Data} }}";
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor Clear();
        void Apply();
    }

    // One named store; an editor's changes reach it on Apply.
    public class SharedPreferences : ISharedPreferences
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public string GetString(string key, string defValue) => Values.TryGetValue(key, out var v) ? (string)v : defValue;

        public bool GetBoolean(string key, bool defValue) => Values.TryGetValue(key, out var v) ? (bool)v : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences store;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;

            public Editor(SharedPreferences store) { this.store = store; }

            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }

            /// <summary>
            /// Changes stay in memory only; Android's apply also writes the store to a file in the
            /// background, so values outlive the process.
            /// </summary>
            public void Apply()
            {
                if (clear)
                    store.Values.Clear();
                foreach (var change in changes)
                {
                    if (change.Value == null)
                        store.Values.Remove(change.Key);
                    else
                        store.Values[change.Key] = change.Value;
                }
                changes.Clear();
                clear = false;
            }
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal static string PathOf(string asset) => System.IO.Path.Combine(Device.AppDir, "Assets", asset);

        internal static bool Exists(string asset) => File.Exists(PathOf(asset));
    }

    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// An unknown id throws InvalidOperationException here, while Android throws
        /// Resources.NotFoundException.
        /// </summary>
        public string GetString(int id) => Device.StringValue(Device.ResourceName("String", id));
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme
        {
            get
            {
                var match = Regex.Match(text ?? "", "^([a-zA-Z][a-zA-Z0-9+.-]*):");
                return match.Success ? match.Groups[1].Value : null;
            }
        }

        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// IsConnected is fixed at true, so going offline shows only as a null ActiveNetworkInfo;
        /// Android can report a network that exists but is not connected.
        /// </summary>
        public bool IsConnected => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Device.Connected ? new NetworkInfo() : null;
    }
}
