/*
 * When Firebase issues a new instance-id token, this service stores it through
 * SessionHandler.PutFcmToken. UserVideosViewModel later reads it with GetFcmToken and sends it to
 * the server through VideosHandler.UpdateToken.
 */
using Android.App;
using Android.Util;
using Firebase.Iid;
using ZenleRa.Droid.Dal.Session;
using ZenleRa.Droid.Dal.WebServiceProvider.Handlers;

namespace ZenleRa.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]

    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token received.");
            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
            SessionHandler.Instance.PutFcmToken(token);
            Log.Debug("Refreshed token: ", "stored");
        }
    }
}
