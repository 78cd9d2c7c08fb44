/*
 * Keeps login state, tokens and notification values in one private Android SharedPreferences file,
 * reached through a singleton that is created lazily. Getters read through Viewer and return an
 * empty string or false when a key was never written. Setters write through Editor and call Apply.
 * Apply updates the in-memory preferences at once and saves to disk in the background, so a read
 * right after a write already sees the new value. RemoveUserInfo, ClearUserData and ClearAllData
 * reset state at different depths, from the login keys alone up to the whole file.
 */
using Android.Content;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;
using System.Text;

namespace ZenleRa.Droid.Dal.Session
{
    public sealed class SessionHandler
    {
        /// <summary>
        /// Built on first access from MainApp's application context, so MainApp must exist before
        /// any call. Viewer and Editor both open the same file, PrefsName.
        /// </summary>
        public static SessionHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SessionHandler();
                    _instance.Viewer = MainApp.GetInstance().ApplicationContext.GetSharedPreferences(PrefsName, FileCreationMode.Private);
                    _instance.Editor = MainApp.GetInstance().ApplicationContext.GetSharedPreferences(PrefsName, FileCreationMode.Private).Edit();
                }
                return _instance;
            }
        }

        private SessionHandler() { }

        /// <summary>
        /// Logs the user out by writing marker values instead of removing keys: the user id becomes
        /// "0" and the location id -1. Putting null into a string key removes it on Android, so
        /// later reads of those keys return their "" default.
        /// </summary>
        public void RemoveUserInfo()
        {
            Editor.PutBoolean(IS_LOGGED_IN_KEY, false);
            Editor.PutString(SESSION_KEY, null);
            Editor.PutString(USER_ID_KEY, "0");
            Editor.PutString(USER_NAME_KEY, null);
            Editor.PutString(CURR_LOC_KEY, null);
            Editor.PutInt(CURR_LOC_ID_KEY, -1);
            Editor.Apply();
        }

        public string GetNotifyValue()
        {
            
            return Viewer.GetString(NOTIFY_VALUE, "");
        }

        public void PutNotifyValue(string notifyValue)
        {
            Editor.PutString(NOTIFY_VALUE, notifyValue);
            Editor.Apply();
        }
        public string GetDeviceToken()
        {
            return Viewer.GetString(DEVICE_TOKEN, "");
        }

        public void PutDeviceToken(string deviceToken)
        {
            Editor.PutString(DEVICE_TOKEN, deviceToken);
            Editor.Apply();
        }

        public string GetUserID()
        {
            return Viewer.GetString(USER_ID_KEY, "");
        }

        public string GetUserName()
        {
            return Viewer.GetString(USER_NAME_KEY, "");
        }

        public string GetSessionToken()
        {
            return Viewer.GetString(SESSION_KEY, "");
        }

        
        /// <summary>
        /// Prefixes the stored session token with "bearer " to form the authorization value. With
        /// no token stored, the result is just "bearer ".
        /// </summary>
        public string GetAutherization()
        {
            return BEARER_KEY + Viewer.GetString(SESSION_KEY, "");
        }


        public bool GetIsLoggedIn()
        {
            return Viewer.GetBoolean(IS_LOGGED_IN_KEY, false);
        }

        public void setIsLoggedIn(bool isLoggedIn)
        {
            Editor.PutBoolean(IS_LOGGED_IN_KEY, isLoggedIn);
            Editor.Apply();
        }

        public string GetNotificationID()
        {
            return Viewer.GetString(ID_FROM_NOTIFICATION, string.Empty);
        }

        public void PutNotificationID(string idFromNotification)
        {
            Editor.PutString(ID_FROM_NOTIFICATION, idFromNotification);
            Editor.Apply();
        }
        public string GetFcmToken()
        {
            return Viewer.GetString(FCM_TOKEN_Key, "");
        }

        public void PutFcmToken(string fcmToken)
        {
            Editor.PutString(FCM_TOKEN_Key, fcmToken);
            Editor.Apply();
        }
        public bool IsSite()
        {
            return true;
        }

        /// <summary>
        /// Resets the same login keys as RemoveUserInfo but stores empty strings and a location id
        /// of 0. After this, GetUserID returns "" where RemoveUserInfo would leave "0".
        /// </summary>
        public void ClearUserData()
        {
            Editor.PutBoolean(IS_LOGGED_IN_KEY, false);
            Editor.PutString(SESSION_KEY, "");
            Editor.PutString(USER_ID_KEY, "");
            Editor.PutString(USER_NAME_KEY, "");
            Editor.PutString(CURR_LOC_KEY, "");
            Editor.PutInt(CURR_LOC_ID_KEY, 0);
            Editor.Apply();
        }

        /// <summary>
        /// Clear marks every key for removal, including the device, FCM and notification values,
        /// and Apply then commits the change.
        /// </summary>
        public void ClearAllData()
        {
            Editor.Clear();
            Editor.Apply();
        }

        #region Shared Preference key constants

        private const string PrefsName = "TALDANEX";
        private const string USER_ID_KEY = "UserID";
        private const string BEARER_KEY = "bearer ";
        private const string IS_LOGGED_IN_KEY = "isLoggedIn";
        private const string USER_NAME_KEY = "UserName";
        private const string SESSION_KEY = "SessionToken";
        private const string CURR_LOC_KEY = "CurrentLocation";
        private const string CURR_LOC_NAME_KEY = "CurrentLocationName";
        private const string CURR_LOC_ID_KEY = "LocationID";
        private const string DEVICE_TOKEN = "deviceToken";
        private const string NOTIFY_VALUE = "notifyValue";
        private const string ID_FROM_NOTIFICATION = "IdFromNotification";
        private const string FCM_TOKEN_Key = "Fcm Token";

        #endregion Shared Preference key constants

        #region private fields

        private ISharedPreferences Viewer;
        private ISharedPreferencesEditor Editor;

        private static SessionHandler _instance;

        #endregion private fields
    }
}
