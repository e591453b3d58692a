/*
 * Handles a referrer broadcast by trimming the "referrer" extra and prefixing it with "id=", so
 * "12345" becomes "id=12345". Only a value of 5 to 9 digits is saved under "reff", and in that
 * case "forceregister" is set to true.
 */
using System;
using Android.Content;
using Xamarin.Essentials;

namespace TordaVia.Droid
{
    public class ReffReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var refer = intent.GetStringExtra("referrer") ?? "";
            refer = "id=" + refer.Trim();

            if (!string.IsNullOrEmpty(refer) && System.Text.RegularExpressions.Regex.IsMatch(refer, @"^id=\d{5,9}$"))
            {
                Preferences.Set("reff", refer);
                Preferences.Set("forceregister", true);
            }
        }
    }
}
