/*
 * Builds and shows a centered, indeterminate spinner that the user cannot cancel, and returns it
 * so the caller can dismiss it.
 */
using Android.App;
using Android.Content;
using Android.Views;



namespace ZenleRa.Droid.ViewModels
{
    using Android.Widget;

    public class MyProgressDialog
    {
        public static ProgressDialog Show(Context context)
        {
            var myDialog = new ProgressDialog(context, Resource.Style.progress_dialog);

            myDialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
            myDialog.Indeterminate = true;
            myDialog.SetCancelable(false);
            myDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            myDialog.Window.SetGravity(GravityFlags.Center);
            // SetLayout takes raw pixels, so the window is 50 by 50 pixels. With its transparent
            // background, only the spinner shows.
            myDialog.Window.SetLayout(50, 50);
            myDialog.Progress = 0;
            myDialog.Max = 100;
            myDialog.Show();

            return myDialog;
        }

    }
}
