// Stand-in for DataBuilder (DataBuilder): the JSON settings that the container and the records
// share (System.Text.Json, public fields included, enums by name).
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DataBuilder
{
    internal static class DataJson
    {
        internal static readonly JsonSerializerOptions Options = CreateOptions();

        static JsonSerializerOptions CreateOptions()
        {
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                IncludeFields = true,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip,
            };
            options.Converters.Add(new JsonStringEnumConverter());
            return options;
        }
    }
}
