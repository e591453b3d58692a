using Newtonsoft.Json;

namespace TordaVia.ViewModels.Flight
{
    public class FlightSearchPageViewModel
    {
        /// <summary>
        /// Deep copy through a JSON round trip, so members marked JsonIgnore are not copied.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (source == null)
                return default(T);
            var settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), settings);
        }
    }
}
