namespace TordaVia.Models.APIModels.Train
{
    /// <summary>
    /// Sent by name ("trip") through StringEnumConverter.
    /// </summary>
    public enum TripModes
    {
        OneWay,
        RoundTrip
    }
}
