/*
 * Broadcast receiver, not exported to other apps, that reads the "notify" string extra of each
 * intent it receives.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace ZenleRa.Droid.Services
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class CustomReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var msg = intent.GetStringExtra("notify");
        }
    }
}
