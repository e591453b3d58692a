// Part of the stand-in for the app's REST backend: the provinces, cities and subdistricts of the location lists (seed
// data data/location.json).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GrassApi
{
    /// <summary>
    /// A province (no parent), a city (with its province_id) or a subdistrict (with its city_id).
    /// </summary>
    public sealed class PlaceRecord
    {
        public long Id { get; set; }
        public long? ProvinceId { get; set; }
        public long? CityId { get; set; }
        public string Name { get; set; }
    }

    public sealed class LocationSeed
    {
        public List<PlaceRecord> Provinces { get; set; }
        public List<PlaceRecord> Cities { get; set; }
        public List<PlaceRecord> Subdistricts { get; set; }
    }

    public sealed partial class Store
    {
        LocationSeed _locations;

        public LocationSeed Locations => _locations ??= JsonSerializer.Deserialize<LocationSeed>(File.ReadAllText(Path.Combine(DataDir, "location.json")), SeedJson);
    }
}
