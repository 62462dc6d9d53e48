// Stand-in for the PriveLio framework (PriveLio.Extensions): the framework's helpers for reading
// its JSON files (the store catalogue and the promotion schedules) with System.Text.Json.
using System.Text.Json;

namespace PriveLio.Extensions
{
    internal static class JsonElementExtensions
    {
        /// <summary>
        /// The named property of an object, as a string; fallback when missing or not a string.
        /// </summary>
        public static string GetString(this JsonElement element, string name, string fallback)
        {
            JsonElement value;
            if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String)
                return value.GetString();
            return fallback;
        }

        /// <summary>
        /// The named property of an object, as an int; fallback when missing or not a whole number.
        /// </summary>
        public static int GetInt(this JsonElement element, string name, int fallback)
        {
            JsonElement value;
            int result;
            if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out result))
                return result;
            return fallback;
        }

        /// <summary>
        /// The named property of an object, as a bool; fallback when missing or not true/false.
        /// </summary>
        public static bool GetBool(this JsonElement element, string name, bool fallback)
        {
            JsonElement value;
            if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out value))
            {
                if (value.ValueKind == JsonValueKind.True)
                    return true;
                if (value.ValueKind == JsonValueKind.False)
                    return false;
            }
            return fallback;
        }

        /// <summary>
        /// The named property of an object when it is an array; false otherwise.
        /// </summary>
        public static bool TryGetArray(this JsonElement element, string name, out JsonElement array)
        {
            if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out array) && array.ValueKind == JsonValueKind.Array)
                return true;
            array = default(JsonElement);
            return false;
        }
    }
}
