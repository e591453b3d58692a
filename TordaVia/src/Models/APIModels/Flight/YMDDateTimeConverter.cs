/*
 * Newtonsoft date converter that reads and writes dates as yyyy-MM-dd only.
 */
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Flight
{
    class YMDDateTimeConverter : IsoDateTimeConverter
    {
        public YMDDateTimeConverter()
        {
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
