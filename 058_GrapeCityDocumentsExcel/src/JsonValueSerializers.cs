using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The IJsonSerializer implementations SheetSerializer2.GetSerializer hands out for cell values
    /// that are objects, and JsonSerializer2, which picks the one that reads such a value back.
    /// Written from those callers (SheetSerializer2.WriteCellValues, SheetSerializer2.ReadRangesAndStyles, JsonModelHelper).
    /// </summary>
    internal static class PrimitiveSerializers
    {
        /// <summary>
        /// Extension items (SparklineExItem) write their own JSON.
        /// </summary>
        public static readonly IJsonSerializer ExtensionItem = new ExtensionItemSerializer();

        private sealed class ExtensionItemSerializer : IJsonSerializer
        {
            public string Serialize(object value)
            {
                return ((ExtensionItemBase)value).ToJsonString();
            }

            public object Deserialize(string json)
            {
                return JToken.Parse(json);
            }
        }
    }

    internal static class ContainerSerializers
    {
        /// <summary>
        /// The barcode and cascade sparkline wrappers (BarcodeInfo, CascadeSparklineWrapper) are
        /// plain property containers whose Json.NET attributes say how they are written.
        /// </summary>
        public static readonly IJsonSerializer Wrapper = DefaultJsonSerializer.Instance;
    }

    /// <summary>
    /// Raw JSON kept as it was read: the JToken the default serializer gives back, or the text
    /// JsonModelHelper.ReadJsonValue keeps when no serializer is set. It is written back unchanged.
    /// </summary>
    internal class ObjectJsonSerializer : IJsonSerializer
    {
        public static bool CanSerialize(object value)
        {
            return value is JToken || value is StringBuilder;
        }

        public string Serialize(object value)
        {
            JToken token = value as JToken;
            return token != null ? token.ToString(Formatting.None) : value.ToString();
        }

        public object Deserialize(string json)
        {
            return JToken.Parse(json);
        }
    }

    /// <summary>
    /// Json.NET with its default settings: any object out, JObject/JArray back in.
    /// </summary>
    internal class DefaultJsonSerializer : IJsonSerializer
    {
        public static readonly DefaultJsonSerializer Instance = new DefaultJsonSerializer();

        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public object Deserialize(string json)
        {
            return JsonConvert.DeserializeObject(json);
        }
    }

    /// <summary>
    /// Chooses how the JSON object or array of a cell value is read back: an error written by
    /// SheetSerializer2.WriteError ({"_error": text, "_code": number}) becomes its CalcError, a
    /// picture written as the "IMAGE" extension item (SparklineExItem over ImageSparkline) becomes
    /// the ImageSparkline the cell readers store; anything else goes to the workbook's value
    /// serializer (Workbook.ValueJsonSerializer) when one is set, else to DefaultJsonSerializer.
    /// </summary>
    internal class JsonSerializer2 : IJsonSerializer
    {
        private object value;

        public IJsonSerializer Configure(string json, bool isArray)
        {
            if (!isArray)
            {
                JObject obj = JObject.Parse(json);
                CalcError error;
                if (obj["_error"] is JValue text && obj["_code"] != null
                    && CalcErrorHelpers.TryParseErrorText(text.Value as string, out error))
                {
                    this.value = error;
                    return this;
                }
                if ((string)(obj["typeName"] as JValue) == SparklineExItem.TypeName
                    && (string)(obj["name"] as JValue) == "IMAGE" && obj["value"] is JObject image)
                {
                    this.value = image.ToObject<ImageSparkline>();
                    return this;
                }
            }
            return WorkbookDocument.JsonSerializer ?? DefaultJsonSerializer.Instance;
        }

        public string Serialize(object value)
        {
            return SheetSerializer2.GetSerializer(value).Serialize(value);
        }

        public object Deserialize(string json)
        {
            return this.value;
        }
    }
}
