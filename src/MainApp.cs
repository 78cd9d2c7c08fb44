/*
 * Application subclass that sets Calligraphy's default font when the process starts. It keeps
 * itself in a static field for global access, and reports whether any network is connected.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Calligraphy;
using ZenleRa.Droid;

// You can specify additional application information in this attribute
[Application]
public class MainApp : Application
{
    /// <summary>
    /// This stays null until OnCreate runs, so GetInstance returns null before that.
    /// </summary>
    private static MainApp sMainApp;

    /// <summary>
    /// This JNI constructor lets the Android runtime create the managed application object.
    /// </summary>
    public MainApp(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
            .SetDefaultFontPath("fonts/Montserrat.ttf")
            .SetFontAttrId(Resource.Attribute.fontPath)

            .Build()
        );
        sMainApp = this;
    }

    public static MainApp GetInstance()
    {
        return sMainApp;
    }

    public bool HasNetworkConnection()
    {
        bool haveConnectedWifi = false;

        ConnectivityManager connectivityManager = (ConnectivityManager) GetSystemService(ConnectivityService);
        Android.Net.NetworkInfo activeConnectionInfo = connectivityManager.ActiveNetworkInfo;
        // ActiveNetworkInfo is null when no network is active, so the result is false; otherwise
        // it reflects any connected network type, Wi-Fi or not.
        if (activeConnectionInfo != null)
            haveConnectedWifi = activeConnectionInfo.IsConnected;
        return haveConnectedWifi;

    }

}
