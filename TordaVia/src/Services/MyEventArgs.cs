using System;

namespace TordaVia.Services
{
    /// <summary>
    /// Arguments of a location update from IlocationProviderService.
    /// </summary>
    public class MyEventArgs : EventArgs
    {
    }
}
