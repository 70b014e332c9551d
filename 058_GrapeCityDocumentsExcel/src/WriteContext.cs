/*
 * Holds the mutable state shared by every part writer during one save. CreateParts creates one
 * instance per save, sets the save options, and sets the drawing style registry only when styles
 * are included. Part writers read and fill its maps and lists. Later steps in CreateParts read the
 * chart entries, media and attachments lists from it.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    class WriteContext
    {
        public ProjectWorkbookStyles RootContext;

        private readonly IdMaps idMaps = new IdMaps();

        public IdMaps Extras => this.idMaps;

        /// <summary>
        /// Null until assigned through StyleTable2.
        /// </summary>
        private GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheetData styleSheet = null;

        public StyleSheetData StyleTable2 { get => this.styleSheet; set => this.styleSheet = value; }

        private readonly List<DrawingRelation> chartEntries = new List<DrawingRelation>();

        public List<DrawingRelation> ChartEntries2 => chartEntries;

        private MediaRegistry mediaStore = new MediaRegistry();

        public MediaRegistry MediaStore2 { get => mediaStore; set => mediaStore = value; }

        private SjsSaveOptions saveOptions;

        public SjsSaveOptions SaveOptions2
        {
            get => saveOptions;
            set => saveOptions = value;
        }

        /// <summary>
        /// Null by default, so readers must set it before adding entries.
        /// </summary>
        private Dictionary<StringPairKey, bool> recordFlags = null;
        public Dictionary<StringPairKey, bool> RecordFlags2
        {
            get => recordFlags;
            set => recordFlags = value;
        }

        /// <summary>
        /// Starts as CellRange4.Empty.
        /// </summary>
        private CellRange4 textMode = CellRange4.Empty;

        public CellRange4 TextMode2 { get => textMode; set => textMode = value; }

        private readonly Dictionary<int, RunList<int>> formatIndexMap = new Dictionary<int, RunList<int>>();

        public Dictionary<int, RunList<int>> FormatIndexMap2 => formatIndexMap;

        /// <summary>
        /// True unless a writer turns it off.
        /// </summary>
        private bool includeDefaults = true;

        public bool IncludeDefaults2
        {
            get => includeDefaults;
            set => includeDefaults = value;
        }

        private readonly Dictionary<int, RangeMap<int>> rowStyleMap = new Dictionary<int, RangeMap<int>>();

        public Dictionary<int, RangeMap<int>> RowStyleMap2 => rowStyleMap;

        private readonly Dictionary<int, RangeMap<int>> columnStyleMap = new Dictionary<int, RangeMap<int>>();

        public Dictionary<int, RangeMap<int>> ColumnStyleMap2 => columnStyleMap;

        /// <summary>
        /// Stays null when IncludeStyles is off, because CreateParts assigns it only in that
        /// branch.
        /// </summary>
        private StyleRegistry drawingState = null;
        public StyleRegistry DrawingState2
        {
            get => drawingState;
            set => drawingState = value;
        }

        /// <summary>
        /// Read by AddAttachments after the sheet and drawing parts have been added.
        /// </summary>
        private readonly List<AttachmentEntry> attachments = new List<AttachmentEntry>();
        public List<AttachmentEntry> Attachments => attachments;
    }
}
