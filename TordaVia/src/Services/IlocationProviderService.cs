/*
 * Declares location calls: asking, requesting updates, reading a Location, subscribing to received
 * locations and turning on GPS.
 */
using System;
using Xamarin.Essentials;

namespace TordaVia.Services
{
    public interface IlocationProviderService
    {
        void Ask();
        void RequestUpdate();
        Location GetLocation();
        void OnLocationReceived(EventHandler<MyEventArgs> e);
        void TurnOnGps();
    }
}
