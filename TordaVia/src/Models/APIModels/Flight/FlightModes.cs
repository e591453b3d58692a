namespace TordaVia.Models.APIModels.Flight
{
    /// <summary>
    /// Sent by name ("flight" of the search bodies) through StringEnumConverter.
    /// </summary>
    public enum FlightModes
    {
        OneWay,
        RoundTrip
    }

    /// <summary>
    /// Sent by name ("cabin") through StringEnumConverter; left out while null.
    /// </summary>
    public enum CabinClass
    {
        Economy,
        Business,
        First
    }
}
