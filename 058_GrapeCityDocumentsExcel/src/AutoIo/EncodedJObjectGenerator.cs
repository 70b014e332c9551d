/*
 * Emits C# or Java functions that store an object as a JSON string whose content is itself the
 * object's JSON text, and that read it back. The emitted reader takes the string, parses it with a
 * second JSON reader, and hands that reader to the type's ordinary read function. The emitted
 * writer renders the object into a string buffer with the type's ordinary write function and
 * writes the buffer as one string value. WriteTo appends the reader and ReadFrom the writer,
 * dispatching on context.Language. The generated output must therefore also contain read and write
 * functions named after the type itself.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class EncodedJObjectGenerator : IAutoIoSerializer
    {
        /// <summary>
        /// Single shared instance; the class keeps no per-call state.
        /// </summary>
        private static readonly EncodedJObjectGenerator instance = new EncodedJObjectGenerator();

        public static EncodedJObjectGenerator Instance
        {
            get
            {
                return instance;
            }
        } // End Property ' Instance

        /// <summary>
        /// Despite its name, this appends the reading function; ReadFrom appends the writer.
        /// </summary>
        public void WriteTo(GenerationContext context)
        {
            if (context.Language == ScriptLanguage.CSharp)
            {
                // Create reader.
                this.WriteCSharpReader(context);
            }
            else if (context.Language == ScriptLanguage.Java)
            {
                this.WriteJavaReader(context);
            }
            else
            {
                throw new NotSupportedException("Unsupported Language " + context.Language.ToString());
            } // End If
        } // Sub ' WriteTo

        /// <summary>
        /// Write C# reading statement.
        /// </summary>
        private void WriteCSharpReader(GenerationContext context)
        {
            var code = context.Output;
            var typeName = context.Model.TypeName;
            // Type Foo gets ReadEncodedJObjectAsFoo.
            var funcName = "Read" + this.FormatName(typeName);
            // The emitted code calls Read plus the bare type name on the nested reader, so that
            // function must exist in the same generated class. The nested reader sees the string's
            // content as a fresh JSON document; for "{\"A\":1}" it starts at that object.
            code.AppendLine(@"        /// <summary>
        /// Reads " + typeName + @" as string encoded JObject from JsonReader.
        /// </summary>
        private static " + typeName + " " + funcName + @"(global::Newtonsoft.Json.JsonReader reader, JsonReadState readState)
        {
            var encoded = (string)reader.Value;
            using (var strReader = new StringReader(encoded))
            {
                using (var reader2 = new " + GenerationContext.JsonTextReaderTypeName + @"(strReader))
                {
                    return Read" + typeName + @"(reader2, readState);
                } // End Using
            } // End Using
        } // End Function ' " + funcName);
        } // End Sub ' WriteCSharpReader

        /// <summary>
        /// Despite its name, this appends the writing function.
        /// </summary>
        public void ReadFrom(GenerationContext context)
        {
            if (context.Language == ScriptLanguage.CSharp)
            {
                this.WriteCSharpWriter(context);
            }
            else if (context.Language == ScriptLanguage.Java)
            {
                this.WriteJavaWriter(context);
            }
            else
            {
                throw new NotSupportedException("Unsupported Language " + context.Language.ToString());
            } // End If
        } // Sub

        /// <summary>
        /// Write C# writing statement.
        /// </summary>
        private void WriteCSharpWriter(GenerationContext context)
        {
            var code = context.Output;
            var typeName = context.Model.TypeName;
            var funcName = "Write" + this.FormatName(typeName);
            // The emitted writer writes JSON null for a null object. Otherwise the inner JSON
            // writer is disposed before cache.ToString(), so everything it wrote has reached the
            // StringWriter before the text is taken. StringReader and StringWriter appear
            // unqualified, so the generated file must import System.IO.
            code.AppendLine(@"        /// <summary>
        /// Writes " + typeName + @" as string encoded JObject.
        /// </summary>
        private static void " + funcName + "(" + GenerationContext.WriterTypeName + " writer, " + typeName + @" value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            } // End If

            using (var cache = new StringWriter())
            {
                using (var writer2 = new " + GenerationContext.JsonTextWriterTypeName + @"(cache))
                {
                    Write" + typeName + @"(writer2, value);
                } // End Using

                writer.WriteValue(cache.ToString());
            } // End Using
        } // End Sub ' " + funcName);
        } // End Sub ' WriteCSharpWriter

        /// <summary>
        /// Write Java reading statement.
        /// </summary>
        private void WriteJavaReader(GenerationContext context)
        {
            var code = context.Output;
            var typeName = context.Model.TypeName;
            // Java name for type Foo is readEncodedJObjectAsFoo.
            var funcName = "read" + this.FormatName(typeName);
            // The generated Java reads the string with nextString, parses it with a second Gson
            // JsonReader inside try-with-resources, and delegates to read plus the type name.
            code.AppendLine(@"    /**
     * Reads JObject encoded string of " + typeName + @".
     * @param reader The JSON reader.
     * @param state The read state.
     * @return The read " + typeName + @" object. 
     * @throws IOException Gson throws it.
     */
    private static " + typeName + " " + funcName + @"(JsonReader reader, JsonReadState state) throws IOException {
        String value = reader.nextString();
        try (StringReader sr = new StringReader(value)) {
            try (JsonReader reader2 = new JsonReader(sr)) {
                return read" + typeName + @"(reader2, state);
            } // End Using
        } // End Using
    } // End Function ' " + funcName);
        } // End Sub ' WriteJavaReader

        /// <summary>
        /// Write Java writing statement.
        /// </summary>
        private void WriteJavaWriter(GenerationContext context)
        {
            var code = context.Output;
            var typeName = context.Model.TypeName;
            // Type Foo gets writeEncodedJObjectAsFoo.
            var funcName = "write" + this.FormatName(typeName);
            // The generated Java writer renders the object into a StringWriter through a nested
            // JsonWriter. It then writes the collected text as one string value from within the
            // inner try block.
            code.AppendLine(@"    /**
     * Writes JObject encoded string of " + typeName + @".
     * @param writer The JSON writer.
     * @param value The nullable value to write. 
     * @throws IOException Gson throws it.
     */
    private static void " + funcName + "(JsonWriter writer, " + typeName + @" value) throws IOException {
        if (value == null) {
            writer.nullValue();
            return;
        } // End If
        try (StringWriter sw = new StringWriter()) {
            try (JsonWriter writer2 = new JsonWriter(sw)) {
                write" + typeName + @"(writer2, value);
                writer.value(sw.toString());
            } // End Using
        } // End Using
    } // End Sub ' " + funcName);
        } // End Sub ' WriteJavaWriter

        /// <summary>
        /// This suffix differs from the dictionary generator's, so both encodings of one type can
        /// sit side by side in the same output.
        /// </summary>
        public string FormatName(string name)
        {
            return "EncodedJObjectAs" + name;
        } // End Function ' FormatName

        /// <summary>
        /// The encoded object always arrives as one string token.
        /// </summary>
        public IEnumerable<JsonToken> ReadTokens()
        {
            yield return JsonToken.String;
        } // End Function

        /// <summary>
        /// Same two languages as the dispatch in WriteTo and ReadFrom.
        /// </summary>
        public bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        } // End Function
    } // End Class
} // End Namespace
