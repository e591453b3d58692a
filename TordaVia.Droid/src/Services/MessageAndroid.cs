/*
 * Android implementation of IMessage that shows toasts for short and long alerts, hands text off
 * for printing through a broadcast, and shows a blocking dialog with a spinning progress bar
 * beside a message. Show stores its dialog in a field that Hide later dismisses. Show and
 * PrintThis rely on MainActivity.InstanceActivity being set.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using AndroidX.AppCompat.App;
using TordaVia.Services;
using Android.Views;
using TordaVia.Utils;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace TordaVia.Droid.Services
{
    public class MessageAndroid : IMessage
    {
        /// <summary>
        /// Holds only the dialog from the latest Show call, so Hide dismisses just that one.
        /// </summary>
        AlertDialog dialog;
        public void Hide()
        {
            // Calling Hide before any Show does nothing.
            if (dialog != null)
            {
                dialog.Dismiss();
            }
        }

        public void LongAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Long).Show();
        }

        public void PrintThis(string data)
        {
            // Whatever receiver is registered for this action reads the text from the "TEXT" extra
            // and does the printing.
            Intent myintent = new Intent("PLEASE.PRINT.THIS");
            myintent.PutExtra("TEXT", data);
            MainActivity.InstanceActivity.SendBroadcast(myintent);
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Short).Show();
        }

        public void Show(string message)
        {
            try
            {
                AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(MainActivity.InstanceActivity);
                LinearLayout layout = new LinearLayout(MainActivity.InstanceActivity);
                layout.Orientation = Orientation.Horizontal;
                ProgressBar progress = new ProgressBar(MainActivity.InstanceActivity);
                progress.Indeterminate = true;
                layout.SetGravity(GravityFlags.CenterVertical);

                TextView tv1 = new TextView(MainActivity.InstanceActivity);
                tv1.SetPadding(25, 0, 0, 0);
                tv1.TextSize = 16;
                tv1.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
                tv1.Text = message;

                progress.SetPadding(10, 10, 10, 10);
                layout.AddView(progress);
                layout.AddView(tv1);
                layout.SetPadding(35, 20, 20, 20);

                dialogBuilder.SetView(layout);
                // The back button and outside taps cannot close this dialog, so only Hide does.
                dialogBuilder.SetCancelable(false);

                dialog = dialogBuilder.Create();

                dialog.Show();
            }
            catch (Exception e)
            {
                // Errors are reported rather than thrown, so callers carry on and the dialog field
                // may still hold an earlier dialog.
                Utils.Utils.SendErrReport(new Exception("ERROR TOAST:: " + e.Message));
            }

        }
    }
}
