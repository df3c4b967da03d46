// Small replacement of LitJson's JsonMapper: hands on to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.IgnoreCycles };

        public static string ToJson(object obj)
        {
            // A null object throws here, where LitJson writes null.
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}
