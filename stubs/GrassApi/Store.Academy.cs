// Part of the stand-in for the app's REST backend: the academy's media lists by the script's query key and the
// product demo list (seed data data/academy.json, in the app's wire shape), and the feedback posted in this run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GrassApi
{
    public sealed class FeedbackRecord
    {
        public string Comment { get; set; }
        public int React { get; set; }
        public DateTimeOffset Time { get; set; }
    }

    public sealed partial class Store
    {
        JsonObject _academy;

        public List<FeedbackRecord> Feedbacks { get; } = new List<FeedbackRecord>();

        /// <summary>
        /// The seed as the script and the API send it: "media" by query key, "minreal" the product demos.
        /// </summary>
        public JsonObject Academy => _academy ??= (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "academy.json")));

        /// <summary>
        /// The media list the script serves for a query key ("enctut", "edukasi", ...), or null for a key it doesn't know.
        /// </summary>
        internal JsonArray Media(string key) => Academy["media"][key]?.DeepClone() as JsonArray;

        internal JsonArray ProductDemos => (JsonArray)Academy["minreal"].DeepClone();
    }
}
