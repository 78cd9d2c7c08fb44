/*
 * Shows a full-screen, untitled spinner dialog with a transparent background and a centered 50 by
 * 50 window. The user cannot cancel it, so every caller keeps the returned dialog and must dismiss
 * it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;

namespace ZenleRa.Droid.Models
{
    public static class MyProgressDialog
    {
        public static ProgressDialog Show(Context context)
        {
            var dialog = new ProgressDialog(context, Android.Resource.Style.ThemeNoTitleBarFullScreen);
            dialog.Window.SetBackgroundDrawableResource(Android.Resource.Color.Transparent);
            dialog.Indeterminate = true;
            dialog.SetCancelable(false);
            dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            dialog.Window.SetGravity(GravityFlags.Center);
            dialog.Window.SetLayout(50, 50);
            dialog.Progress = 0;
            dialog.Max = 100;
            dialog.Show();

            return dialog;
        }

    }
}
