// Stand-in of Mono.Android's small namespaces: Android.Runtime, Android.OS, Android.Util, Android.Provider,
// Android.Media, Android.Content.PM and the framework's Android.Resource.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android
{
    // The framework's own resources, with the values that framework-res gives them.
    public sealed class Resource
    {
        public sealed class Color { public const int Transparent = 17170445; }
        public sealed class Id { public const int Home = 16908332; }
        public sealed class Style { public const int ThemeNoTitleBarFullScreen = 16973831; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { O = 26 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at O (26) here; the real value is the running device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;
        }
    }
}

namespace Android.Util
{
    // Log goes to logcat, which nobody reads here.
    public static class Log
    {
        public static int Debug(string tag, string msg) => 0;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Only android_id is answered and any other name gives null, where the real call reads
            /// that setting.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Emulator.Device.AndroidId : null;
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
}
