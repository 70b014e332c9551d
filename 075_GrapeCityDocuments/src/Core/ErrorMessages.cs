namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Builds template error messages that name the tag the error was found at.
    /// </summary>
    internal static class ErrorMessages
    {
        [System.ThreadStatic]
        private static TemplateNode s_currentNode;

        /// <summary>
        /// The tag being processed on this thread; <see cref="Format"/> names it.
        /// </summary>
        public static TemplateNode CurrentNode
        {
            get => s_currentNode;
            set => s_currentNode = value;
        }

        /// <summary>
        /// The message followed by the text of the tag being processed, if any.
        /// </summary>
        public static string Format(string message) => ForNode(CurrentNode, message);

        /// <summary>
        /// The message followed by the text of <paramref name="node"/>'s tag.
        /// </summary>
        public static string Format(TemplateNode node, string message) => ForNode(node, message);

        /// <summary>
        /// The message followed by the text of <paramref name="node"/>'s tag.
        /// </summary>
        public static string ForNode(TemplateNode node, string message)
        {
            string text = node?.Text?.Value;
            if (string.IsNullOrEmpty(text))
                text = node?.Expression;
            return ForText(text, message);
        }

        /// <summary>
        /// The message followed by the tag text <paramref name="text"/>.
        /// </summary>
        public static string ForText(string text, string message)
        {
            if (string.IsNullOrEmpty(text))
                return message;
            return message + " (" + text + ")";
        }

        /// <summary>
        /// The message followed by the tag text it came from.
        /// </summary>
        public static string WithSource(string source, string message) => ForText(source, message);
    }
}
