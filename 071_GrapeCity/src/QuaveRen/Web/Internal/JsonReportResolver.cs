using System.Text.Json;

namespace GrapeCity.QuaveRen.Web.Internal
{
    /// <summary>
    /// Reads a JSON document from the stream of a resolver.
    /// </summary>
    internal class JsonReportResolver
    {
        private readonly ResolverBase resolver;
        public JsonReportResolver(ResolverBase streamResolver)
        {
            resolver = streamResolver;
        }

        /// <summary>
        /// Parses the resolved stream as a JSON document.
        /// </summary>
        /// <returns>The root element of the document.</returns>
        public JsonElement ResolveJson()
        {
            var stream = resolver.GetStream();
            // A resolver that finds nothing returns null, which is reported as a state error
            // rather than parsed.
            if (stream == null)
                throw new WebStateException();
            JsonElement result;
            using (var streamReader = new System.IO.StreamReader(stream))
                result = JsonDocument.Parse(streamReader.ReadToEnd()).RootElement.Clone();
            return result;
        }
    }
}
