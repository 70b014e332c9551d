using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document
{
    /// <summary>
    /// Stores information needed to determine text layout.
    /// </summary>
    public struct TextLayoutResult
    {
        /// <summary>
        /// Gets or sets strings the text is split into.
        /// </summary>
        public string[] Strings { get; private set; }

        /// <summary>
        /// Gets or sets strings the text is returned into during text rotation.
        /// </summary>
        public string[] LogicalStrings { get; private set; }

        /// <summary>
        /// Gets or sets bounding box.
        /// </summary>
        public SizeF Size { get; private set; }

        /// <summary>
        /// Initializes a new structure.
        /// </summary>
        /// <param name="strings">Strings the text is split into.</param>
        /// <param name="size">Bounding box.</param>
        /// <param name="logicalStrings">Strings the text is returned into during text rotation.</param>
        public TextLayoutResult(string[] strings, SizeF size, string[] logicalStrings = null)
        {
            Strings = strings;
            Size = size;
            // LogicalStrings stays null unless the caller passes it, so readers must allow for
            // null. The arrays are stored by reference, so later changes by the caller show
            // through.
            LogicalStrings = logicalStrings;
        }
    }
}
