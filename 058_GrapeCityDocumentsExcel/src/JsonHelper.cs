/*
 * Connects JsonStreamWriter2 and Newtonsoft readers to Newtonsoft-based object writers and readers
 * by buffering each object as a string.
 */
namespace GrapeCity.Documents.Excel
{
    using System;

    internal class JsonHelper
    {
        public static void WriteObject<T>(JsonStreamWriter2 a, T b, Action<Newtonsoft.Json.JsonWriter, T> action) 
        {
            using (var dm = new System.IO.StringWriter())
            {
                using (Newtonsoft.Json.JsonTextWriter writer = new Newtonsoft.Json.JsonTextWriter(dm))
                {
                    // The action writes to a private JsonTextWriter, and its text is then inserted
                    // into a as one raw value.
                    action(writer, b);
                }
                a.WriteRawValue(dm.ToString());
            }
        }

        public static T ReadObject<T>(Newtonsoft.Json.JsonTextReader a, Func<Newtonsoft.Json.JsonReader, AutoIo.UnknownValueHandler, T> b) where T : class
        {
            // The reader's current value is captured as text and reparsed by a fresh reader; empty
            // text returns null.
            string value = SheetSerializer2.ReadJsonText(a);
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            using (var eb = new System.IO.StringReader(value))
            {
                using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(eb))
                {
                    try
                    {
                        return b(reader, new AutoIo.UnknownValueHandler());
                    }
                    catch (Exception)
                    {
                        // Any exception from the reader function is caught and turned into a null
                        // result.
                        return null;
                    }
                }
            }
        }
    }
}
