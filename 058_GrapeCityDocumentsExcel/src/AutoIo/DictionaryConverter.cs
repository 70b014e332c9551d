using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Emits code that stores a dictionary as one JSON object whose property names are the keys
    /// (the style sheet's "namedStylesMap", read by StyleJsonReader.ReadIntDictionary and written
    /// by StyleJsonConverter.WriteIndexMap). C# only.
    /// </summary>
    internal class DictionaryConverter<TKey, TValue> : IAutoIoSerializer
    {
        private static readonly DictionaryConverter<TKey, TValue> instance = new DictionaryConverter<TKey, TValue>();

        public static DictionaryConverter<TKey, TValue> Instance
        {
            get
            {
                return instance;
            }
        } // End Property ' Instance

        private static string DictionaryTypeName
        {
            get
            {
                return "global::System.Collections.Generic.Dictionary<" + typeof(TKey).FullName + ", " + typeof(TValue).FullName + ">";
            }
        } // End Property ' DictionaryTypeName

        /// <summary>
        /// WriteTo emits the reader and ReadFrom the writer, as in the other generators.
        /// </summary>
        public void WriteTo(GenerationContext context)
        {
            if (context.Language != ScriptLanguage.CSharp)
            {
                throw new NotSupportedException("Unsupported Language " + context.Language.ToString());
            } // End If

            var typeName = DictionaryTypeName;
            context.Output.AppendLine(@"        /// <summary>
        /// Reads " + typeName + @" from a JSON object.
        /// </summary>
        private static " + typeName + " Read" + this.FormatName(context.Model.TypeName) + "(" + GenerationContext.JsonReaderTypeName + @" reader, JsonReadState readState)
        {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            } // End If
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject)
            {
                throw new FormatException(""Error reading JObject from JsonReader. Current JsonReader item is not an object."");
            } // End If
            var result = new " + typeName + @"();
            var depth = reader.Depth;
            while (reader.Read() && reader.TokenType == global::Newtonsoft.Json.JsonToken.PropertyName)
            {
                var key = (" + typeof(TKey).FullName + @")Convert.ChangeType(reader.Value, typeof(" + typeof(TKey).FullName + @"), global::System.Globalization.CultureInfo.InvariantCulture);
                reader.Read();
                result.Add(key, (" + typeof(TValue).FullName + @")Convert.ChangeType(reader.Value, typeof(" + typeof(TValue).FullName + @"), global::System.Globalization.CultureInfo.InvariantCulture));
            } // End While
            if (reader.Depth != depth)
            {
                throw new FormatException(""Unexpected end of content while loading."");
            } // End If
            return result;
        }");
        } // Sub ' WriteTo

        public void ReadFrom(GenerationContext context)
        {
            if (context.Language != ScriptLanguage.CSharp)
            {
                throw new NotSupportedException("Unsupported Language " + context.Language.ToString());
            } // End If

            var typeName = DictionaryTypeName;
            context.Output.AppendLine(@"        /// <summary>
        /// Writes " + typeName + @" as a JSON object.
        /// </summary>
        private static void Write" + this.FormatName(context.Model.TypeName) + "(" + GenerationContext.WriterTypeName + " writer, " + typeName + @" value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            } // End If
            writer.WriteStartObject();
            foreach (var pair in value)
            {
                writer.WritePropertyName(Convert.ToString(pair.Key, global::System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteValue(pair.Value);
            } // End For
            writer.WriteEndObject();
        }");
        } // Sub ' ReadFrom

        public string FormatName(string name)
        {
            return "DictionaryOf" + typeof(TKey).Name + typeof(TValue).Name;
        } // End Function ' FormatName

        public IEnumerable<JsonToken> ReadTokens()
        {
            yield return JsonToken.StartObject;
        } // End Function

        public bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp;
        } // End Function
    } // End Class
} // End Namespace
