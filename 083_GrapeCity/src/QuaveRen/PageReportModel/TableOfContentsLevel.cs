using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a TableOfContents level.
    /// </summary>
    public sealed class TableOfContentsLevel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableOfContentsLevel"/> class.
        /// </summary>
        public TableOfContentsLevel() => this.Style = new Style();

        /// <summary>
        /// Name of a TOC Level
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The data element name or expression of the Toc
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// The style of a TOC level.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets expression of Label text for TOC level
        /// </summary>
        [Obsolete("Use TableOfContentsLevel.Style.Label")]
        public ExpressionInfo Label { get; set; }

        /// <summary>
        /// Gets or sets a expression of the character to form leading characters between entries. A single character is expected as result.
        /// </summary>
        [Obsolete("Use TableOfContentsLevel.Style.LeadingChar")]
        public ExpressionInfo LeadingChar { get; set; }

        /// <summary>
        /// Gets or sets a length of the TOC entry indenting
        /// </summary>
        [Obsolete("Use TableOfContentsLevel.Style.TextIndent")]
        public GrapeCity.QuaveRen.Extensibility.Definition.Components.Length TextIndent { get; set; }

        /// <summary>
        /// Defines default property values.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Default Label text.
            /// </summary>
            public const string Label = @"=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";

            /// <summary>
            /// Default LeadingChar character.
            /// </summary>
            public const string LeadingChar = @"";

            /// <summary>
            /// Default TextIndent value.
            /// </summary>
            public const string TextIndent = "0.5in";
        }
    }
}
