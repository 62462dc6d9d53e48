// Stand-in for JsonFx (JsonFx.Json): writes objects as JSON with System.Text.Json, public fields
// and properties included, enums by name (DataBuilder's settings).
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonWriter
    {
        /// <summary>
        /// The object as JSON text, by its runtime type.
        /// </summary>
        public static string Serialize(object value)
        {
            return value == null ? "null" : JsonSerializer.Serialize(value, value.GetType(), DataBuilder.DataJson.Options);
        }
    }
}
