/*
 * Adapts the element, attribute and array calls of XmlWriterBase onto a Newtonsoft JsonTextWriter.
 * Start and end element become a JSON object, start and end children become an array, and each
 * attribute or property becomes a name/value pair, so callers must open and close in matching
 * pairs. Strings pass through an XmlEntityEscaper conversion while IsInline is set. Text goes out
 * as UTF-8 without a byte order mark, and the caller's stream stays open after Dispose.
 */
using Newtonsoft.Json;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    class JsonStreamWriter : XmlWriterBase
    {
        private readonly JsonTextWriter jsonTextWriter;
        /// <summary>
        /// Shared converter instance; WriteValue6 applies its ConvertBack to strings before they
        /// are written.
        /// </summary>
        private readonly AutoIo.XmlEntityEscaper escaper;
        /// <summary>
        /// Defaults to true, so string values are converted unless a caller turns this off.
        /// </summary>
        private bool isInline = true; 

        public JsonStreamWriter(Stream stream)
        {
            // The fourth StreamWriter argument (leaveOpen = true) means closing the JSON writer
            // closes the StreamWriter but not the caller's stream, so the caller still owns and
            // disposes it.
            var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true); ;
            jsonTextWriter = new JsonTextWriter(writer);
            this.escaper = AutoIo.ValueConverter<string, string, AutoIo.XmlEntityEscaper>.Instance;
        }

        public override bool IsInline
        {
            get
            {
                return isInline;
            }

            set
            {
                this.isInline = value;
            }
        }

        /// <summary>
        /// Flush comes first so buffered text reaches the stream before Close tears the writer
        /// chain down.
        /// </summary>
        public override void Dispose()
        {
            jsonTextWriter.Flush();
            jsonTextWriter.Close();
        }

        /// <summary>
        /// A null array writes nothing at all, not even a JSON null, while an empty array writes
        /// [].
        /// </summary>
        public override void WriteArray(int[] allInts)
        {
            if (allInts == null)
            {
                return;
            }

            jsonTextWriter.WriteStartArray();
            foreach (var poly in allInts)
            {
                jsonTextWriter.WriteValue(poly);
            }

            jsonTextWriter.WriteEndArray();
        }

        /// <summary>
        /// Null writes nothing; null elements inside the array are written by JsonTextWriter as
        /// JSON null.
        /// </summary>
        public override void WriteArray(string[] allStrings)
        {
            if (allStrings == null)
            {
                return;
            }

            jsonTextWriter.WriteStartArray();
            foreach (var s in allStrings)
            {
                jsonTextWriter.WriteValue(s);
            }

            jsonTextWriter.WriteEndArray();
        }

        public override void WriteArray(bool[] allBools)
        {
            if (allBools == null)
            {
                return;
            }

            jsonTextWriter.WriteStartArray();
            foreach (var b in allBools)
            {
                jsonTextWriter.WriteValue(b);
            }

            jsonTextWriter.WriteEndArray();
        }

        public override void WriteEndChildren()
        {
            jsonTextWriter.WriteEndArray();
        }

        public override void WriteEndElement()
        {
            jsonTextWriter.WriteEndObject();
        }

        public override void WriteNull2()
        {
            jsonTextWriter.WriteNull();
        }

        /// <summary>
        /// Attribute values go through WriteValue6, so they get the same IsInline conversion as
        /// other strings.
        /// </summary>
        public override void WriteAttribute(string name, string value)
        {
            jsonTextWriter.WritePropertyName(name);
            WriteValue6(value);
        }

        public override void WriteProperty(string name, int value)
        {
            jsonTextWriter.WritePropertyName(name);
            jsonTextWriter.WriteValue(value);
        }

        public override void WriteProperty(string name, long value)
        {
            jsonTextWriter.WritePropertyName(name);
            jsonTextWriter.WriteValue(value);
        }

        public override void WriteProperty(string name, double value)
        {
            jsonTextWriter.WritePropertyName(name);
            jsonTextWriter.WriteValue(value);
        }

        public override void WriteProperty(string name, bool value)
        {
            this.WriteStartPart(name);
            jsonTextWriter.WriteValue(value);
        }

        /// <summary>
        /// JsonTextWriter writes a byte array as a base64 string value.
        /// </summary>
        public override void WriteProperty(string name, byte[] value)
        {
            this.WriteStartPart(name);
            jsonTextWriter.WriteValue(value);
        }

        public override void WriteStartPart(string name)
        {
            jsonTextWriter.WritePropertyName(name);
        }

        /// <summary>
        /// The text is inserted verbatim without validation, so it must already be a complete JSON
        /// value.
        /// </summary>
        public override void WriteRawValue2(string value)
        {
            jsonTextWriter.WriteRawValue(value);
        }

        public override void WriteStartChildren()
        {
            jsonTextWriter.WriteStartArray();
        }

        public override void WriteStartElement()
        {
            jsonTextWriter.WriteStartObject();
        }

        /// <summary>
        /// Example: with IsInline true, the value becomes escaper.ConvertBack(value) before
        /// JsonTextWriter applies its own JSON string escaping; with IsInline false it is written
        /// as given.
        /// </summary>
        public override void WriteValue6(string value)
        {
            if (IsInline)
            {
                value = this.escaper.ConvertBack(value);
            }

            jsonTextWriter.WriteValue(value);
        }

        public override void WriteValue5(int value)
        {
            jsonTextWriter.WriteValue(value);
        }

        public override void WriteValue4(long value)
        {
            jsonTextWriter.WriteValue(value);
        }

        public override void WriteValue3(double value)
        {
            jsonTextWriter.WriteValue(value);
        }

        public override void WriteValue2(bool value)
        {
            jsonTextWriter.WriteValue(value);
        }
    }
}
