using System.Text;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Carries the output buffer, the model being generated and the target language for one
    /// generator call; only Language can be changed afterwards.
    /// </summary>
    internal class GenerationContext
    {
        private readonly StringBuilder output;
        private readonly CacheableType model;

        public GenerationContext(StringBuilder output, CacheableType model, ScriptLanguage language)
        {
            this.output = output;
            this.model = model;
            Language = language;
        } // End Sub ' New

        public StringBuilder Output
        {
            get
            {
                return output;
            }
        } // End Property ' Output

        public CacheableType Model
        {
            get
            {
                return model;
            }
        } // End Property ' Model

        public ScriptLanguage Language { get; set; }

        /// <summary>
        /// The JSON reader and writer types that generated C# code names.
        /// </summary>
        public const string JsonReaderTypeName = "global::Newtonsoft.Json.JsonReader";

        public const string WriterTypeName = "global::Newtonsoft.Json.JsonWriter";

        public const string JsonTextReaderTypeName = "global::Newtonsoft.Json.JsonTextReader";

        public const string JsonTextWriterTypeName = "global::Newtonsoft.Json.JsonTextWriter";
    } // End Class
} // End Namespace
