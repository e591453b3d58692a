/*
 * Location service whose only effective action is TurnOnGps, which opens the system location
 * settings screen. GetLocation returns null, Ask and RequestUpdate do nothing, and
 * OnLocationReceived just keeps the handler in _receiver.
 */
using System;
using Android.Content;
using Xamarin.Essentials;
using TordaVia.Services;
using Android.OS;

namespace TordaVia.Droid.Services
{
    public class LocationProviderService : IlocationProviderService
    {
        private EventHandler<MyEventArgs> _receiver;

        public void Ask()
        {

        }

        public Location GetLocation()
        {
            return null;
        }

        public void OnLocationReceived(EventHandler<MyEventArgs> e)
        {
            _receiver = e;
        }

        public async void RequestUpdate()
        {
        }

        public void TurnOnGps()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);

            MainActivity.InstanceActivity.StartActivity(intent);
        }
    }
}
