// Stand-in for JsonFx (JsonFx.Json): reads JSON into objects with System.Text.Json, public fields
// and properties included, enums by name (DataBuilder's settings, which JsonFx's writing matches).
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        /// <summary>
        /// The object that the JSON text describes.
        /// </summary>
        public static T Deserialize<T>(string value)
        {
            return JsonSerializer.Deserialize<T>(value, DataBuilder.DataJson.Options);
        }
    }
}
