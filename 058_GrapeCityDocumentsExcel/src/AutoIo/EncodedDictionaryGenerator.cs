/*
 * Emits C# or Java source for a pair of static functions that store an object as one JSON string
 * of comma-separated name:value pairs and rebuild the object from that string. WriteTo appends the
 * reading function and ReadFrom appends the writing function. Each picks the C# or Java emitter
 * from context.Language and throws NotSupportedException for any other language. Every emitter
 * walks context.Model.Properties in order, producing one switch case or one append block per
 * property, and applies the property's type mapping when it has one. A property whose type carries
 * design-time converter Options makes the emitter throw.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Holds no fields besides the shared instance, so one object can serve every GenerationContext
    /// passed in.
    /// </summary>
    internal class EncodedDictionaryGenerator : IAutoIoSerializer
    {
        /// <summary>
        /// Shared singleton, created once by the static field initializer.
        /// </summary>
        private static readonly EncodedDictionaryGenerator instance = new EncodedDictionaryGenerator();

        public static EncodedDictionaryGenerator Instance
        {
            get
            {
                return instance;
            }
        } // End Property ' Instance

        /// <summary>
        /// Despite its name, this appends the generated reading function to context.Output; the
        /// writing function comes from ReadFrom.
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
            // For a model type Foo this yields ReadEncodedDictionaryAsFoo, matching the
            // WriteEncodedDictionaryAsFoo name that the writer emitter builds.
            var funcName = "Read" + this.FormatName(typeName);
            // The emitted reader takes the current token's value as a string. Null returns null,
            // and an empty string returns a fresh object with no properties set. Otherwise each
            // comma-separated entry is split at its first colon, so "A:1,B:2" runs the cases for A
            // and B with the values "1" and "2". An entry with no colon throws FormatException.
            code.AppendLine(@"        /// <summary>
        /// Reads dictionary encoded " + typeName + @" from JsonReader.
        /// </summary>
        private static " + typeName + " " + funcName + "(" + GenerationContext.JsonReaderTypeName + @" reader, JsonReadState readState)
        {
            var encoded = (string)reader.Value;
            if (encoded == null)
            {
                return null;
            } // End If
            var obj = new " + typeName + @"();
            if (encoded.Length == 0)
            {
                return obj;
            } // End If
            foreach (var prop in encoded.Split(','))
            {
                var separatorPosition = prop.IndexOf(':');
                if (separatorPosition < 0)
                {
                    throw new FormatException(""Bad encoded dictionary."");
                } // End If
                var name = prop.Substring(0, separatorPosition);
                var value = prop.Substring(separatorPosition + 1);
                switch (name)
                {");

            // Each model property becomes one case label keyed by its Name that assigns the
            // converted text to obj.Path. Name is therefore the key in the text, and Path is the
            // member that gets set.
            foreach (PropertyDescriptor property in context.Model.Properties)
            {
                CacheableType propertyType = property.Target;
                var mapping = propertyType.Mapping;
                // Every value without a mapping is parsed as a 32-bit integer, except nullable
                // doubles, which are parsed with the invariant culture.
                string valueExpression = "Convert.ToInt32(value)";
                if (mapping == null && propertyType.ValueType == typeof(double?))
                {
                    valueExpression = "Convert.ToDouble(value, global::System.Globalization.CultureInfo.InvariantCulture)";
                } // End If
                // Because the double check above requires no mapping, a mapped property always
                // parses its text as Int32 first. The mapped type's Default.Convert then receives
                // that number, as in M.Default.Convert(Convert.ToInt32(value)) for a mapping named
                // M.
                if (mapping != null)
                {
                    valueExpression = mapping.GetTypeName(TypeNameFormatter.ToCSharpName) + ".Default.Convert(" + valueExpression + ")";
                } // End If
                // A property whose type has design-time converter Options cannot be expressed in
                // this format, so generation stops with NotSupportedException.
                if (propertyType.Options != null)
                {
                    throw new NotSupportedException("Design-time converter '" +
                        propertyType.Options.GetType().Name + "' is not supported in encoded dictionary.");
                } // End If
                code.AppendLine(@"                    case """ + property.Name + @""":
                        obj." + property.Path + " = " + valueExpression + @";
                        break;");
            } // Next property

            // Names with no matching case go to readState.OnMissingProperty with the type name and
            // the key, passing a null reader cast to the Newtonsoft JsonReader type.
            code.AppendLine(@"                    default:
                        readState.OnMissingProperty(""" + typeName + @""", name, (global::Newtonsoft.Json.JsonReader)null);
                        break;
                } // End Select
            } // Next prop
            return obj;
        } // End Function ' " + funcName);
        } // End Sub ' WriteCSharpReader

        /// <summary>
        /// Despite its name, this appends the generated writing function, the counterpart of the
        /// reader appended by WriteTo.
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
            // The emitted writer writes JSON null for a null object. Otherwise it builds the
            // encoded text in a StringBuilder, with addComma recording whether a separator is
            // needed before the next entry. StringBuilder appears unqualified, so the generated
            // file must import System.Text.
            code.AppendLine(@"        /// <summary>
        /// Reads dictionary encoded " + typeName + @" from JsonReader.
        /// </summary>
        private static void " + funcName + "(" + GenerationContext.WriterTypeName + " writer, " + typeName + @" value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            } // End If

            var sb = new StringBuilder();
            bool addComma = false;");

            // Properties are emitted in model order, which fixes the order of entries in the
            // written text.
            foreach (var property in context.Model.Properties)
            {
                var value = "value." + property.Path;
                var propertyType = property.Target;
                var mapping = propertyType.Mapping;
                // ConvertBack on the mapping's Default turns the stored value into what gets
                // appended, mirroring Convert in the reader.
                if (mapping != null)
                {
                    value = mapping.GetTypeName(TypeNameFormatter.ToCSharpName) + ".Default.ConvertBack(" + value + ")";
                } // End If
                if (propertyType.Options != null)
                {
                    throw new NotSupportedException("Design-time converter '" +
                        propertyType.Options.GetType().Name + "' is not supported in encoded dictionary.");
                } // End If
                // Only non-null properties produce an entry, and the test is on the raw property
                // rather than the converted value. For A=1, B=null, C=3 the output is "A:1,C:3".
                // An object with every property null is written as an empty string, which the
                // reader turns back into a fresh object.
                code.AppendLine(@"
            if (value." + property.Path + @" != null)
            {
                if (addComma)
                {
                    sb.Append("","");
                } // End If
                sb.Append(""" + property.Name + @""");
                sb.Append("":"");
                sb.Append(" + value + @");
                addComma = true;
            } // End If");
            } // Next property

            // The finished text is written as one JSON string value, matching the String token
            // reported by ReadTokens.
            code.AppendLine(@"
            writer.WriteValue(sb.ToString());
        } // End Sub ' " + funcName);
        } // End Sub ' WriteCSharpWriter

        /// <summary>
        /// Write Java reading statement.
        /// </summary>
        private void WriteJavaReader(GenerationContext context)
        {
            var code = context.Output;
            var typeName = context.Model.TypeName;
            // Java names start lowercase, so type Foo gets readEncodedDictionaryAsFoo.
            var funcName = "read" + this.FormatName(typeName);
            // The generated Java reader takes the token with nextString, and an empty string gives
            // a fresh object. Each comma-separated pair is split at its first colon. A pair with
            // no colon throws IllegalArgumentException, whose message quotes the whole string.
            code.AppendLine(@"    /**
     * Reads encoded dictionary string of " + typeName + @".
     * @param reader The JSON reader.
     * @param state The read state.
     * @return The read " + typeName + @" object. Not null.
     * @throws IOException Gson throws it.
     */
    private static " + typeName + " " + funcName + @"(JsonReader reader, JsonReadState state) throws IOException {
        String value = reader.nextString();
        " + typeName + " obj = new " + typeName + @"();
        if (value.isEmpty()) {
            return obj; 
        }
        for (String pair : value.split("","")) {
            int indexSplit = pair.indexOf("":"");
            if (indexSplit < 0) {
                throw new IllegalArgumentException(""Invalid encoded dictionary format: "" + value);
            } // End If
            String key = pair.substring(0, indexSplit);
            String numValue = pair.substring(indexSplit + 1);
            switch (key) {");

            // As in the C# reader, each property becomes a case keyed by Name. Here the value goes
            // to a setter named set plus Path, so Path must form a valid Java setter name.
            foreach (var property in context.Model.Properties)
            {
                var propertyType = property.Target;
                var mapping = propertyType.Mapping;
                var toValue = string.Empty;
                // With a mapping, the text is first parsed as the mapping's TargetType through its
                // boxed valueOf and then passed to convert on the mapping's default instance. A
                // TargetType of int gives Integer.valueOf(numValue) inside that call.
                if (mapping != null)
                {
                    toValue = TypeNameFormatter.GetDefaultValueExpression(mapping) + ".convert(" + TypeNameFormatter.GetJavaTypeName(mapping.TargetType) +
                        ".valueOf(numValue))";
                }
                else
                {
                    // Without a mapping the Java reader uses the boxed type's valueOf, unlike the
                    // C# reader, which uses Convert.ToInt32 for all but nullable doubles.
                    toValue = TypeNameFormatter.GetJavaTypeName(propertyType.ValueType) + ".valueOf(numValue)";
                } // End If
                // Design-time converter Options are rejected here just as in the C# emitters.
                if (propertyType.Options != null)
                {
                    throw new NotSupportedException("Design-time converter '" +
                        propertyType.Options.GetType().Name + "' is not supported in encoded dictionary.");
                } // End If
                code.AppendLine("                case \"" + property.Name + "\":" + @"
                    obj.set" + property.Path + "(" + toValue + @");
                    break;");
            } // Next property
            // Unknown keys go to state.onMissingProperty. The default label comes last, so no
            // break follows it.
            code.AppendLine(@"                default:
                    state.onMissingProperty(""" + typeName + @""", key, null);
            } // End Select
        } // Next pair
        return obj;
    } // End Function ' " + funcName);
        } // End Sub ' WriteJavaReader

        /// <summary>
        /// Write Java writing statement.
        /// </summary>
        private void WriteJavaWriter(GenerationContext context)
        {
            var code = context.Output;
            var typeName = context.Model.TypeName;
            // Type Foo gets writeEncodedDictionaryAsFoo.
            var funcName = "write" + this.FormatName(typeName);
            // The generated Java writer mirrors the C# one: it writes JSON null for a null object,
            // and otherwise joins entries with commas in a StringBuilder.
            code.AppendLine(@"    /**
     * Writes encoded dictionary string of " + typeName + @".
     * @param writer The JSON writer.
     * @param value The value to write. Nullable.
     * @throws IOException Gson throws it.
     */
    private static void " + funcName + "(JsonWriter writer, " + typeName + @" value) throws IOException {
        if (value == null) {
            writer.nullValue();
            return;
        } // End If
        StringBuilder sb = new StringBuilder();
        boolean addComma = false;");
            foreach (var property in context.Model.Properties)
            {
                // Java reads each property through its getter, named get plus Path.
                var value = "value.get" + property.Path + "()";
                var propertyType = property.Target;
                var mapping = propertyType.Mapping;
                if (mapping != null)
                {
                    value = TypeNameFormatter.GetDefaultValueExpression(mapping) + ".convertBack(" + value + ")";
                } // End If
                // Nullable double values go through Conversions.ToString before being appended,
                // after any mapping has been applied. The test looks at the property's declared
                // type, not the mapped one.
                if (property.Target.ValueType == typeof(double?))
                {
                    value = "com.grapecity.documents.excel.utils.Conversions.ToString(" + value + ")";
                } // End If
                if (propertyType.Options != null)
                {
                    throw new NotSupportedException("Design-time converter '" +
                        propertyType.Options.GetType().Name + "' is not supported in encoded dictionary.");
                } // End If
                // An entry is added only when the getter returns non-null, with the same comma
                // handling as the C# writer.
                code.AppendLine(@"if (value.get" + property.Path + @"() != null)
            {
                if (addComma)
                {
                    sb.append("","");
                } // End If
                sb.append(""" + property.Name + @""");
                sb.append("":"");
                sb.append(" + value + @");
                addComma = true;
            } // End If");
            } // Next property
            // Writes the joined text as a single JSON string value.
            code.AppendLine(@"writer.value(sb.toString());
    } // End Sub ' " + funcName);
        } // End Sub ' WriteJavaWriter

        /// <summary>
        /// Gives the shared suffix of all four generated function names; each emitter adds its own
        /// Read/Write or read/write prefix.
        /// </summary>
        public string FormatName(string name)
        {
            return "EncodedDictionaryAs" + name;
        } // End Function ' FormatName

        /// <summary>
        /// Reports String as the only JSON token the generated readers consume, because they take
        /// the whole object from one string value.
        /// </summary>
        public IEnumerable<JsonToken> ReadTokens()
        {
            yield return JsonToken.String;
        } // End Function

        /// <summary>
        /// Matches the two languages that WriteTo and ReadFrom dispatch on; any other language
        /// makes those methods throw.
        /// </summary>
        public bool SupportsLanguage(ScriptLanguage language)
        {
            return language == ScriptLanguage.CSharp || language == ScriptLanguage.Java;
        } // End Function
    } // End Class
} // End Namespace
