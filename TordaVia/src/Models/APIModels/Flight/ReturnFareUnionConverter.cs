/*
 * Lets Json.NET read a field sent as either a string or an array of fare elements into one
 * ReturnFareUnion, and write it back in whichever shape holds a value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Flight
{
    /// <summary>
    /// Reads and writes ReturnFareUnion, which the service sends either as a string or as a list
    /// of fare elements.
    /// </summary>
    class ReturnFareUnionConverter : JsonConverter
    {
        public static readonly ReturnFareUnionConverter Singleton = new ReturnFareUnionConverter();

        /// <summary>
        /// ReturnFareUnion is a value type, so both it and its nullable form are claimed.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(ReturnFareUnion) || t == typeof(ReturnFareUnion?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    // JSON null becomes null only for the nullable target; the plain type gets an
                    // empty union with both members unset.
                    return t == typeof(ReturnFareUnion?) ? (object)null : new ReturnFareUnion();
                case JsonToken.String:
                    return new ReturnFareUnion { String = serializer.Deserialize<string>(reader) };
                case JsonToken.StartArray:
                    return new ReturnFareUnion { ReturnFareElementArray = serializer.Deserialize<List<ReturnFareElement>>(reader) };
            }
            throw new Exception("Cannot unmarshal type ReturnFareUnion");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            var value = (ReturnFareUnion)untypedValue;
            // A null String selects the array; when both are null, the array member is written,
            // which comes out as JSON null.
            if (value.String != null)
            {
                serializer.Serialize(writer, value.String);
                return;
            }
            serializer.Serialize(writer, value.ReturnFareElementArray);
        }
    }
}
