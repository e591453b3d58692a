/*
 * Opens Google Maps for navigation, search, Street View and map display, preferring the Maps app
 * and falling back to the web. Each intent is pinned to the Maps package and launched only when
 * IsMapsInstalled finds an activity for a probe intent. Otherwise the matching Google Maps web URL
 * is opened in the browser.
 */
using System;
using Android.Content;
using TordaVia.Services;
using Xamarin.Essentials;

namespace TordaVia.Droid.Services
{
    public class MapsTool : IMapsTool
    {
        public bool IsMapsInstalled()
        {
            // Probes with a Street View URI at 0,0 limited to the Maps package; a resolvable
            // activity means the app can handle it.
            Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse("google.streetview:cbll=0,0");
            Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
            mapIntent.SetPackage("com.google.android.apps.maps");
            if (mapIntent.ResolveActivity(MainActivity.InstanceActivity.PackageManager) != null)
                return true;
            return false;
        }

        public void NavigateTo(string lat, string lon)
        {
            // Coordinates are joined unescaped, so "-6.2" and "106.8" give
            // google.navigation:q=-6.2,106.8, and the same pair feeds the web fallback.
            var url = "google.navigation:q=" + lat + "," + lon;
            var gmmIntentUri = Android.Net.Uri.Parse(url);
            var mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
            mapIntent.SetPackage("com.google.android.apps.maps");
            if (IsMapsInstalled())
            {
                MainActivity.InstanceActivity.StartActivity(mapIntent);
                return;
            }
            var url2 = $"https://maps.google.com/?daddr={lat},{lon}";
            Xamarin.Forms.Device.OpenUri(new System.Uri(url2));
        }

        public void SearchMap(string keyword, bool navigation = false, string label = null)
        {
            // The keyword is escaped once for both targets, so "city hall" becomes city%20hall in
            // either the intent query or the web URL.
            var enstr = System.Uri.EscapeDataString(keyword);
            if (IsMapsInstalled())
            {
                Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse((navigation ? "geo:0,0?" : "google.navigation:") + "q=" + enstr);
                Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
                mapIntent.SetPackage("com.google.android.apps.maps");
                MainActivity.InstanceActivity.StartActivity(mapIntent);
                return;
            }
            // The browser open is started without being awaited, so its failures are not seen
            // here.
            Xamarin.Essentials.Browser.OpenAsync("http://maps.google.com/?q=" + enstr);
        }

        public void StreetView(string lat, string lon)
        {
            var gmmIntentUri = Android.Net.Uri.Parse("google.streetview:cbll=" + lat + "," + lon);
            var mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
            mapIntent.SetPackage("com.google.android.apps.maps");
            if (IsMapsInstalled())
            {
                MainActivity.InstanceActivity.StartActivity(mapIntent);
                return;
            }
            // The web fallback uses the Maps URL pano action centred on the same viewpoint.
            var url2 = $"https://www.google.com/maps/@?api=1&map_action=pano&viewpoint={lat},{lon}";
            Xamarin.Forms.Device.OpenUri(new System.Uri(url2));
        }

        public void ViewMap(string lat, string lon)
        {
            var gmmIntentUri = Android.Net.Uri.Parse("geo:" + lat + "," + lon);
            var mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
            mapIntent.SetPackage("com.google.android.apps.maps");
            if (IsMapsInstalled())
            {
                MainActivity.InstanceActivity.StartActivity(mapIntent);
                return;
            }
            var url2 = $"https://maps.google.com/maps?q={lat},{lon}";
            Xamarin.Forms.Device.OpenUri(new System.Uri(url2));
        }
    }
}
