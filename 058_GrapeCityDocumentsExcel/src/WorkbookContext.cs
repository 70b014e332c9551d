/*
 * A per-workbook collection of lookup tables, lists and settings that other code fills and reads
 * while it works on one WorkbookDocument. The constructor binds the context to its document and
 * builds a ProjectWorkbookStyles from it. Collections exposed through getter-only properties are
 * created once here and can be changed but not replaced. The small classes after it are plain
 * holders for image data, text, relation entries and a flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.Excel.Reader;
using GrapeCity.Documents.Imaging;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Most collections start empty, but several settable members start null until a caller assigns
    /// them.
    /// </summary>
    internal class WorkbookContext
    {
        /// <summary>
        /// Document and FormatVersion keep their defaults until set, and FormatVersion is null
        /// until then.
        /// </summary>
        public ProducerKind Document { get; set; }
        public Version FormatVersion { get; set; }
        /// <summary>
        /// Its Enabled flag starts as true.
        /// </summary>
        public BoolSetting CalcOptions { get; } = new BoolSetting();
        public WorkbookDocument Host { get; private set; }
        public ProjectWorkbookStyles Layout { get; private set; }
        public Dictionary<string, Relationship> SheetsByName { get; private set; } = new Dictionary<string, Relationship>();
        public List<RelationEntry> Relations { get; private set; } = new List<RelationEntry>();
        /// <summary>
        /// Entries, RowIndexMap, ColumnIndexMap, FormControls, OpenOptions, StyleTable,
        /// ExcludedIds, RemapTable and Session are not set in this class, so they stay null until a
        /// caller assigns them.
        /// </summary>
        public List<PictureModel> Entries { get; set; } 
        public Dictionary<int, int> RowIndexMap { get; set; }
        /// <summary>
        /// These dictionaries are readonly and are exposed through the getter-only properties
        /// below, so every user of the context shares the same instances.
        /// </summary>
        private readonly Dictionary<int, int> _styleDic = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _badgeDic = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _imageDic = new Dictionary<int, int>();
        public Dictionary<int, int> CellIndexes { get { return _styleDic; } }
        public Dictionary<int, int> RowIndexes { get { return _badgeDic; } }
        public Dictionary<int, int> ColumnIndexes { get { return _imageDic; } }
        public IStyleRegistry Session { get; set; }
        private readonly Dictionary<int, List<ViewState2>> _shapeGroups = new Dictionary<int, List<ViewState2>>();
        public Dictionary<int, List<ViewState2>> ShapeGroups { get { return _shapeGroups; } }
        private readonly Dictionary<int, string> _stringsById = new Dictionary<int, string>();
        public Dictionary<int, string> StringsById { get { return _stringsById; } }
        private readonly Dictionary<int, int> _relatedIds = new Dictionary<int, int>();
        public Dictionary<int, int> RelatedIds { get { return _relatedIds; } }
        /// <summary>
        /// These are public fields rather than properties, so callers can both change them and
        /// replace them.
        /// </summary>
        public Dictionary<Worksheet3, List<Relationship>> columnSheets = new Dictionary<Worksheet3, List<Relationship>>();
        public Dictionary<Worksheet3, List<Relationship>> rowSheets = new Dictionary<Worksheet3, List<Relationship>>();
        public Dictionary<Worksheet3, List<Relationship>> mergeSheets = new Dictionary<Worksheet3, List<Relationship>>();
        public Dictionary<Worksheet3, List<Relationship>> tableSheets = new Dictionary<Worksheet3, List<Relationship>>();
        public Dictionary<ChartSeriesBinding, Relationship> shapeMap = new Dictionary<ChartSeriesBinding, Relationship>();
        public Dictionary<ChartSeriesBinding, Relationship> shapeMapSecondary = new Dictionary<ChartSeriesBinding, Relationship>();
        public Dictionary<Worksheet3, List<Relationship>> commentSheets = new Dictionary<Worksheet3, List<Relationship>>();
        public Dictionary<Worksheet3, RunList<string>> nameStrings = new Dictionary<Worksheet3, RunList<string>>();
        /// <summary>
        /// Starts with an ImageData whose stream and bitmap are null and whose layout is Stretch.
        /// </summary>
        public ImageData Image = new ImageData();
        private readonly Dictionary<string, List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData>> _sjsSheetsPictureDic = new Dictionary<string, List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData>>();
        public Dictionary<string, List<GrapeCity.Documents.Excel.Drawing.OOModels.ImageData>> DrawingsByKey { get { return _sjsSheetsPictureDic; } }
        public Dictionary<int, int> ColumnIndexMap { get; set; }
        public Dictionary<string, Forms.ControlState> FormControls { get; set; }
        public SjsOpenOptions OpenOptions { get; set; }
        private readonly List<string> SheetNotInNames = new List<string>();
        /// <summary>
        /// Exposes the private list itself, not a copy, so entries added through Names land in
        /// SheetNotInNames.
        /// </summary>
        public List<string> Names
        {
            get => SheetNotInNames;
        }
        public GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.FormatSettings StyleTable { get; set; }

        public bool HasChanges { get; set; }

        public HashSet<int> ExcludedIds { get; set; }

        private readonly Dictionary<int, StyleDefinition> _shapeBullets = new Dictionary<int, StyleDefinition>();
        public Dictionary<int, StyleDefinition> FormatRecords { get { return _shapeBullets; }}
        private readonly Dictionary<int, StyleDefinition> _chartBullets = new Dictionary<int, StyleDefinition>();
        public Dictionary<int, StyleDefinition> ContentRecords { get { return _chartBullets; } }
        public Dictionary<int, int> RemapTable { get; set; }
        /// <summary>
        /// Initialized empty, but the public setter lets a caller swap in another dictionary.
        /// </summary>
        public Dictionary<DateOccurringRule, CellFormat3> ObjectStyles { get; set; } = new Dictionary<DateOccurringRule, CellFormat3>();

        private readonly Dictionary<string, List<AttachmentPart>> _wmlCommentDic = new Dictionary<string, List<AttachmentPart>>();
        public Dictionary<string, List<AttachmentPart>> LabelGroups { get { return _wmlCommentDic; }}
        private readonly List<PendingChange> _wmlPersonDataList = new List<PendingChange>();
        public List<PendingChange> Pending { get { return _wmlPersonDataList; }}

        /// <summary>
        /// Host and Layout have private setters, so the document passed here stays bound to this
        /// context.
        /// </summary>
        public WorkbookContext(WorkbookDocument book)
        {
            Host = book;
            Layout = new ProjectWorkbookStyles(book);
        }
    }

    /// <summary>
    /// Plain holder with public fields. Only Layout has a set default, and the stream and bitmap
    /// stay null until assigned.
    /// </summary>
    internal class ImageData
    {
        public MemoryStream data;
        public GrapeCity.Documents.Excel.Drawing.ImageType Kind;
        public GrapeCity.Documents.Excel.Drawing.ImageLayout Layout = GrapeCity.Documents.Excel.Drawing.ImageLayout.Stretch;
        public GcBitmap Bitmap;
    }

    /// <summary>
    /// Holds one string that starts null and is read and written through Text.
    /// </summary>
    internal class TextValue
    {
        private string resolver;
        public string Text { get => resolver; set => resolver = value; }
    }

    /// <summary>
    /// Plain record of public fields with no checks; the string fields start null, Index at 0 and
    /// IsHidden at false.
    /// </summary>
    internal class RelationEntry
    {
        public string Name;
        public string Label;
        public int Index;
        public bool IsHidden;
        public string Target;
        public string Path;
    }

    internal class BoolSetting
    {
        /// <summary>
        /// True by default, so a new BoolSetting is enabled until code turns it off.
        /// </summary>
        public bool Enabled { get; set; } = true;
    }
}
