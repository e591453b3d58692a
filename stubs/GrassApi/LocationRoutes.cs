// Part of the stand-in for the app's REST backend: the location lists at the lists' address (the app's API_ENDPOINT2,
// setting LISTS_API_URL; by default this backend): GET /location/provinces, /location/cities?province_id=ID and
// /location/subdistricts?city_id=ID, each a bare JSON array of {id, province_id, city_id, name}, no sign-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace GrassApi
{
    internal static class LocationRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store)
        {
            rest.MapGet("/location/provinces", () => List(store, s => s.Provinces));
            rest.MapGet("/location/cities", (HttpRequest req) =>
                List(store, s => s.Cities.Where(c => c.ProvinceId?.ToString() == req.Query["province_id"].ToString())));
            rest.MapGet("/location/subdistricts", (HttpRequest req) =>
                List(store, s => s.Subdistricts.Where(c => c.CityId?.ToString() == req.Query["city_id"].ToString())));
        }

        // The app tells the level by which parent id is null, so both are always sent.
        static IResult List(Store store, Func<LocationSeed, IEnumerable<PlaceRecord>> pick)
        {
            lock (store.Sync)
            {
                var list = new JsonArray(pick(store.Locations).Select(p => (JsonNode)new JsonObject
                {
                    ["id"] = p.Id,
                    ["province_id"] = p.ProvinceId?.ToString(),
                    ["city_id"] = p.CityId?.ToString(),
                    ["name"] = p.Name,
                }).ToArray());
                return Results.Text(list.ToJsonString(), "application/json; charset=utf-8");
            }
        }
    }
}
