/*
 * Broadcast receiver, not exported to other apps, that reads the "id" string extra of each intent
 * it receives.
 */
using Android.App;
using Android.Content;
using ZenleRa.Droid.ViewModels;

namespace ZenleRa.Droid.Services
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class NotificationBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var msg = intent.GetStringExtra("id");
        }
    }
}
