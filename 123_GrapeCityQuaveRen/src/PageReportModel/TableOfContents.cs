/*
 * Models a table-of-contents report item with a list of levels, page-break settings and an
 * optional fixed height. A new instance starts with one level named "Level1" and takes its
 * page-break values from the nested Defaults class. Each level carries its own Style.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [DisplayNameKey("TocDisplayName")]
    [ToolboxItem(false)]
    public sealed class TableOfContents : ReportItem
    {
        private Length _fixedHeight;
        /// <summary>
        /// Callers edit this list directly through Levels; the seeded first entry stays in place
        /// unless a caller removes it.
        /// </summary>
        private readonly List<TableOfContentsLevel> _levels = new List<TableOfContentsLevel>
        {
            new TableOfContentsLevel {Name = "Level1"}
        };

        public TableOfContents() : base()
        {
            // After construction, PageBreakAtStart and PageBreakAtEnd are false and NewPage is
            // StartNewPage.Next, matching Defaults.
            PageBreakAtStart = TableOfContents.Defaults.PageBreakAtStart;
            PageBreakAtEnd = Defaults.PageBreakAtEnd;
            NewPage = Defaults.NewPage;
        }

        public IList<TableOfContentsLevel> Levels => _levels;

        /// <summary>
        /// Defines whether rendering must start on a new page.
        /// </summary>
        [DefaultValue(false)]
        public bool PageBreakAtStart { get; set; }

        /// <summary>
        /// Defines whether rendering must end on a new page.
        /// </summary>
        [DefaultValue(false)]
        public bool PageBreakAtEnd { get; set; }

        /// <summary>
        /// Defines automatic page breaks before/after the report item rendering.
        /// </summary>
        public StartNewPage NewPage { get; set; }

        public string OverflowName { get; set; }

        public Length FixedHeight
        {
            get { return _fixedHeight;}
            set
            {
                // The length is handed to ArgumentValidator before it is stored in the field.
                ArgumentValidator.ValidateLength(value);
                _fixedHeight = value;
            }
        }

        public static class Defaults
        {
            public const string MaxLevel = "0";
            public const bool PageBreakAtStart = false;
            public const bool PageBreakAtEnd = false;
            public const StartNewPage NewPage = StartNewPage.Next;
        }
    }

    public sealed class TableOfContentsLevel
    {
        public TableOfContentsLevel()
        {
            // Each level gets its own Style instance, so editing one level's style leaves the
            // others unchanged.
            Style = new Style();
        }

        public string Name { get; set; }
        public string DataElementName { get; set; }
        public Style Style { get; set; }

        public static class Defaults
        {
            /// <summary>
            /// An expression that joins the document-map label and the page number with Chr(9)
            /// between them.
            /// </summary>
            public const string Label = "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";
            public const string LeadingChar = "";
            public const string TextIndent = "0.5in";
        }
    }
}
