/*
 * Holds the option and data classes for filtering, importing, CSV reading and writing, HTML
 * export, rendering and cell styling. Most of them store fields or pass-through properties whose
 * defaults come from field initializers or constructors. Only a few members have logic. The Clone
 * methods copy a holder and then give the copy its own copy of each nested object. The CSV
 * separator setters reject any value that overlaps the other separators, so the order in which
 * separators are set matters. ImportOptions treats an empty flag set as selecting everything, and
 * HtmlExportOptions.ExternalCss maps a bool onto the CssExportType field.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Holds a HasFilter switch and a list of filter items. A new instance starts with HasFilter false
/// and an empty, non-null Items list.
/// </summary>
internal class FilterCriteriaSet
{
    public bool HasFilter;
    public List<FilterItem3> Items = new List<FilterItem3>();

    /// <summary>
    /// Builds a new list and fills it with each item's own Clone, in the same order. Adding or
    /// removing items on the copy never changes the original's list, and an empty Items gives an
    /// empty list in the copy. Items must hold no null entries, because each entry is cloned
    /// through its own method.
    /// </summary>
    public FilterCriteriaSet Clone()
    {
        FilterCriteriaSet clone = new FilterCriteriaSet();
        clone.HasFilter = HasFilter;
        foreach (FilterItem3 item in Items)
        {
            clone.Items.Add(item.Clone());
        }

        return clone;
    }
}

/// <summary>
/// Stores one filter entry as three strings and an optional RangeList source. All four fields are
/// null on a new instance.
/// </summary>
internal class FilterItem3
{
    public string Key;
    public RangeList Source;
    public string Value;
    public string Description;

    /// <summary>
    /// MemberwiseClone copies Key, Value, Description and the Source reference. Sharing the strings
    /// does no harm because strings are immutable. Source is then replaced with Source.Clone(), so
    /// the copy does not hold the original RangeList object. A null Source stays null in the copy.
    /// </summary>
    public FilterItem3 Clone()
    {
        FilterItem3 clone = (FilterItem3)MemberwiseClone();
        if (Source != null)
        {
            clone.Source = Source.Clone();
        }

        return clone;
    }
}

/// <summary>
/// Index starts at -1. Source and Target take their enum types' zero values until they are
/// assigned.
/// </summary>
internal class RuleBinding
{
    public CellAlignMode Source;
    public KanaDefaultMode Target;
    public int Index = -1;
}

/// <summary>
/// Names starts as an empty, non-null list and IsEnabled starts false. Duplicate names are allowed
/// because the list does no checking.
/// </summary>
internal class NameList
{
    public List<string> Names = new List<string>();
    public bool IsEnabled;
}

/// <summary>
/// Every Include flag starts false and Name starts null, so each flag must be set explicitly to
/// turn that part on.
/// </summary>
internal class PrintOptions
{
    public string Name;
    public bool IncludeHeaders;
    public bool IncludeFormulas;
    public bool IncludeStyles;
    public bool IncludeComments;
    public bool IncludeData;
    public bool IncludeBorders;
    public bool IncludeFormats;
    public bool IncludeHiddenRows;
    public bool IncludeMergedCells;
}

/// <summary>
/// Pairs a name with an ordered list of items. Items starts empty and non-null, and Name starts
/// null.
/// </summary>
internal class DataGroup
{
    public string Name;
    public List<DataItem> Items = new List<DataItem>();
}

/// <summary>
/// Properties uses the default string comparer, which is ordinal and case-sensitive. "Color" and
/// "color" are therefore two separate keys. Adding a key that already exists through Add throws,
/// while setting it through the indexer overwrites the old value.
/// </summary>
internal class DataItem
{
    public int Index;
    public bool IsVisible;
    public bool IsLocked;
    public Dictionary<string, string> Properties = new Dictionary<string, string>();
}

/// <summary>
/// Pairs a geometry object with a name. Clone gives the copy its own geometry object.
/// </summary>
internal class ShapeInfo
{
    public GrapeCity.Documents.Excel.Drawing.OOModels.ImageData Geometry;
    public string Name;

    /// <summary>
    /// Copies Name and the Geometry reference with MemberwiseClone, then replaces Geometry with
    /// Geometry.Clone(). Changing the copy's geometry object then leaves the original untouched. A
    /// null Geometry stays null.
    /// </summary>
    public ShapeInfo Clone()
    {
        ShapeInfo clone = (ShapeInfo)MemberwiseClone();
        if (Geometry != null)
        {
            clone.Geometry = Geometry.Clone();
        }

        return clone;
    }
}

/// <summary>
/// Plain cell description with no validation. On a new instance Row is 0, the strings are null,
/// IsHidden is false and Format is its enum's zero value.
/// </summary>
internal class CellInfo2
{
    public int Row;
    public string Text;
    public DefinedNameKind Format;
    public string FontName;
    public string Address;
    public string Formula;
    public string Comment;
    public bool IsHidden;
}

/// <summary>
/// The outline column settings. ColumnIndex starts at -1 (no outline column) and MaxLevel at 10.
/// ShowIndicator starts true and ShowImage and ShowCheckBox start false.
/// </summary>
internal class PictureState
{
    private int columnIndex = -1;
    private bool showImage;
    /// <summary>
    /// The list keeps insertion order and allows duplicate entries. Each entry pairs an object with
    /// its image type.
    /// </summary>
    private readonly List<Tuple<object, GrapeCity.Documents.Excel.Drawing.ImageType>> images = new List<Tuple<object, GrapeCity.Documents.Excel.Drawing.ImageType>>();
    private bool showCheckBox;
    private bool showIndicator = true;
    /// <summary>
    /// Both indicator tuples start null, so readers must handle a missing expand or collapse image.
    /// </summary>
    private Tuple<object, GrapeCity.Documents.Excel.Drawing.ImageType> expandIndicator;
    private Tuple<object, GrapeCity.Documents.Excel.Drawing.ImageType> collapseIndicator;
    private int maxLevel = 10;
    /// <summary>
    /// A set, so checking the same index twice stores it once, and Remove of an absent index simply
    /// returns false. It starts empty.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<int> checkedItems = new System.Collections.Generic.HashSet<int>();

    /// <summary>
    /// The setter stores any int without a range check, so values below -1 are accepted as they
    /// are.
    /// </summary>
    public int ColumnIndex
    {
        get
        {
            return columnIndex;
        }
        set
        {
            columnIndex = value;
        }
    }

    public bool ShowImage
    {
        get
        {
            return showImage;
        }
        set
        {
            showImage = value;
        }
    }

    /// <summary>
    /// The list itself cannot be replaced, only its contents. Callers holding this reference see
    /// every later change, and the same holds for CheckedItems.
    /// </summary>
    public List<Tuple<object, GrapeCity.Documents.Excel.Drawing.ImageType>> Images => images;

    public bool ShowCheckBox
    {
        get
        {
            return showCheckBox;
        }
        set
        {
            showCheckBox = value;
        }
    }

    public bool ShowIndicator
    {
        get
        {
            return showIndicator;
        }
        set
        {
            showIndicator = value;
        }
    }

    public Tuple<object, GrapeCity.Documents.Excel.Drawing.ImageType> ExpandIndicator
    {
        get
        {
            return expandIndicator;
        }
        set
        {
            expandIndicator = value;
        }
    }

    public Tuple<object, GrapeCity.Documents.Excel.Drawing.ImageType> CollapseIndicator
    {
        get
        {
            return collapseIndicator;
        }
        set
        {
            collapseIndicator = value;
        }
    }

    /// <summary>
    /// No range check is made, so zero or negative levels are stored as given.
    /// </summary>
    public int MaxLevel
    {
        get
        {
            return maxLevel;
        }
        set
        {
            maxLevel = value;
        }
    }

    public System.Collections.Generic.HashSet<int> CheckedItems => checkedItems;
}

/// <summary>
/// Only isLinked defaults to true. The other flags start false and both byte arrays start null.
/// </summary>
internal class ImageExportOptions
{
    private bool embedImages;
    private bool keepAspectRatio;
    private bool includeAltText;
    private byte[] imageData;
    private bool isCompressed;
    private byte[] thumbnailData;
    private bool isCropped;
    private bool isScaled;
    private bool isLinked = true;

    public bool EmbedImages
    {
        get
        {
            return embedImages;
        }
        set
        {
            embedImages = value;
        }
    }

    public bool IncludeAltText
    {
        get
        {
            return includeAltText;
        }
        set
        {
            includeAltText = value;
        }
    }

    public bool KeepAspectRatio
    {
        get
        {
            return keepAspectRatio;
        }
        set
        {
            keepAspectRatio = value;
        }
    }

    /// <summary>
    /// Stores the caller's array reference, not a copy. Writing into that array after assignment
    /// changes what this option holds, and the same holds for ThumbnailData.
    /// </summary>
    public byte[] ImageData
    {
        get
        {
            return imageData;
        }
        set
        {
            imageData = value;
        }
    }

    public bool IsCropped
    {
        get
        {
            return isCropped;
        }
        set
        {
            isCropped = value;
        }
    }

    public bool IsScaled
    {
        get
        {
            return isScaled;
        }
        set
        {
            isScaled = value;
        }
    }

    public bool IsLinked
    {
        get
        {
            return isLinked;
        }
        set
        {
            isLinked = value;
        }
    }

    public bool IsCompressed
    {
        get
        {
            return isCompressed;
        }
        set
        {
            isCompressed = value;
        }
    }

    public byte[] ThumbnailData
    {
        get
        {
            return thumbnailData;
        }
        set
        {
            thumbnailData = value;
        }
    }
}

/// <summary>
/// All flags start false and Author starts null. Only Author validates its input.
/// </summary>
internal class CommentOptions
{
    private bool isVisible;
    private string author;
    private bool isBold;
    private bool isResizable;
    private bool isPrinted;
    private bool isAnchored;

    /// <summary>
    /// A null Author is accepted. A string of 255 characters is stored, while 256 or more throws
    /// ArgumentException with the message from WorkbookMessages and leaves the previous author in
    /// place. Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
    /// counts as two.
    /// </summary>
    public string Author
    {
        get
        {
            return author;
        }
        set
        {
            if (value != null && value.Length > 255)
            {
                throw new ArgumentException(WorkbookMessages.WorkbookPasswordLimitationException);
            }

            author = value;
        }
    }

    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            isVisible = value;
        }
    }

    public bool IsBold
    {
        get
        {
            return isBold;
        }
        set
        {
            isBold = value;
        }
    }

    public bool IsResizable
    {
        get
        {
            return isResizable;
        }
        set
        {
            isResizable = value;
        }
    }

    public bool IsPrinted
    {
        get
        {
            return isPrinted;
        }
        set
        {
            isPrinted = value;
        }
    }

    public bool IsAnchored
    {
        get
        {
            return isAnchored;
        }
        set
        {
            isAnchored = value;
        }
    }
}

/// <summary>
/// UseHeaderRow defaults to true. Flags starts at its enum's zero value, and SourcePath starts
/// null.
/// </summary>
internal class ImportOptions
{
    private ImportFlags flags;
    private bool overwriteExisting;
    private bool useHeaderRow = true;
    private string sourcePath;
    private bool keepLinks;

    public string SourcePath
    {
        get
        {
            return sourcePath;
        }
        set
        {
            sourcePath = value;
        }
    }

    public ImportFlags Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
        }
    }

    public bool OverwriteExisting
    {
        get
        {
            return overwriteExisting;
        }
        set
        {
            overwriteExisting = value;
        }
    }

    public bool UseHeaderRow
    {
        get
        {
            return useHeaderRow;
        }
        set
        {
            useHeaderRow = value;
        }
    }

    public bool KeepLinks
    {
        get
        {
            return keepLinks;
        }
        set
        {
            keepLinks = value;
        }
    }

    /// <summary>
    /// True only when Flags equals NoFlag exactly. In that state every Has property below also
    /// reports true.
    /// </summary>
    public bool IsNone => Flags == ImportFlags.NoFlag;

    /// <summary>
    /// An empty selection means everything is imported, so NoFlag returns true before the mask
    /// test. Otherwise every bit of Data must be present, not just any one of them. With Flags set
    /// to Data | Style, HasData and HasStyle are true, and HasFormulas is true only if every bit of
    /// Formulas is among those set. The other Has properties follow the same two steps with their
    /// own member.
    /// </summary>
    public bool HasData
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.Data) == ImportFlags.Data;
        }
    }

    public bool HasFormulas
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.Formulas) == ImportFlags.Formulas;
        }
    }

    public bool HasTable
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.Table) == ImportFlags.Table;
        }
    }

    public bool HasMergeArea
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.MergeArea) == ImportFlags.MergeArea;
        }
    }

    public bool HasStyle
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.Style) == ImportFlags.Style;
        }
    }

    public bool HasConditionalFormatting
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.ConditionalFormatting) == ImportFlags.ConditionalFormatting;
        }
    }

    public bool HasDataValidation
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.DataValidation) == ImportFlags.DataValidation;
        }
    }

    public bool HasPivotTable
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.PivotTable) == ImportFlags.PivotTable;
        }
    }

    public bool HasShapes
    {
        get
        {
            if (Flags == ImportFlags.NoFlag)
            {
                return true;
            }

            return (Flags & ImportFlags.Shapes) == ImportFlags.Shapes;
        }
    }
}

/// <summary>
/// Writer settings for CSV output. Three separators must never overlap: the column string, the row
/// string and the quoting character held as CellSeparator.
/// </summary>
internal class CsvWriterOptions
{
    private string columnSeparator;
    private string rowSeparator;
    private char cellSeparator;
    private System.Text.Encoding encoding;
    private bool writeHeader;
    private bool alwaysQuote;
    private bool trimValues;
    private bool writeBom;
    private ICsvParser parser;

    /// <summary>
    /// Assigns the backing fields directly, so these defaults bypass the separator setters' overlap
    /// checks. The defaults are quoting with '"', UTF-8 encoding, and header, quoting, trimming and
    /// BOM writing all turned on.
    /// </summary>
    public CsvWriterOptions()
    {
        // The column separator comes from the ListSeparator reached through InvariantFormats.
        columnSeparator = InvariantFormats.e.j.ListSeparator;
        // Environment.NewLine is "\r\n" on Windows and "\n" on Unix-like systems, so the default
        // row separator depends on the platform.
        rowSeparator = Environment.NewLine;
        cellSeparator = '"';
        encoding = System.Text.Encoding.UTF8;
        writeHeader = true;
        alwaysQuote = true;
        trimValues = true;
        writeBom = true;
    }

    /// <summary>
    /// Parser starts null. The constructor leaves it unset.
    /// </summary>
    public ICsvParser Parser
    {
        get
        {
            return parser;
        }
        set
        {
            parser = value;
        }
    }

    /// <summary>
    /// Rejects a value if it contains the other separator or is contained in it, checked against
    /// the current RowSeparator and then CellSeparator. With RowSeparator "\r\n", the value "\n"
    /// throws because "\r\n" contains it. An empty string always throws, because every string
    /// contains "". Since each check reads the current values, swapping two separators needs a
    /// third value in between. For example, ";" for columns and "\n" for rows cannot be exchanged
    /// directly.
    /// </summary>
    public string ColumnSeparator
    {
        get
        {
            return columnSeparator;
        }
        set
        {
            if (value.Contains(RowSeparator) || RowSeparator.Contains(value))
            {
                throw new InvalidOperationException("The column separator can't contain the same string as row separator!");
            }

            if (value.Contains(CellSeparator.ToString()) || CellSeparator.ToString().Contains(value))
            {
                throw new InvalidOperationException("The column separator can't contain the same string as cell separator!");
            }

            columnSeparator = value;
        }
    }

    /// <summary>
    /// Mirrors the ColumnSeparator checks from the other side. The value is compared with the
    /// current ColumnSeparator and then with the quoting character turned into a one-character
    /// string. With ColumnSeparator ",", setting ",\n" throws because it contains ",".
    /// </summary>
    public string RowSeparator
    {
        get
        {
            return rowSeparator;
        }
        set
        {
            if (value.Contains(ColumnSeparator) || ColumnSeparator.Contains(value))
            {
                throw new InvalidOperationException("The row separator can't can't contain the same string as column separator!");
            }

            if (value.Contains(CellSeparator.ToString()) || CellSeparator.ToString().Contains(value))
            {
                throw new InvalidOperationException("The row separator can't contain the same string as cell separator!");
            }

            rowSeparator = value;
        }
    }

    /// <summary>
    /// Turns the character into a one-character string before comparing. Setting '\n' while
    /// RowSeparator is "\r\n" throws, because the row separator contains "\n". Setting ',' while
    /// ColumnSeparator is "," throws in the first check.
    /// </summary>
    public char CellSeparator
    {
        get
        {
            return cellSeparator;
        }
        set
        {
            if (value.ToString().Contains(ColumnSeparator) || ColumnSeparator.Contains(value.ToString()))
            {
                throw new InvalidOperationException("The cell separator can't contain the same character as column separator!");
            }

            if (value.ToString().Contains(RowSeparator) || RowSeparator.Contains(value.ToString()))
            {
                throw new InvalidOperationException("The cell separator can't contain the same character as row separator!");
            }

            cellSeparator = value;
        }
    }

    public bool WriteHeader
    {
        get
        {
            return writeHeader;
        }
        set
        {
            writeHeader = value;
        }
    }

    public bool AlwaysQuote
    {
        get
        {
            return alwaysQuote;
        }
        set
        {
            alwaysQuote = value;
        }
    }

    public System.Text.Encoding Encoding
    {
        get
        {
            return encoding;
        }
        set
        {
            encoding = value;
        }
    }

    public bool TrimValues
    {
        get
        {
            return trimValues;
        }
        set
        {
            trimValues = value;
        }
    }

    public bool WriteBom
    {
        get
        {
            return writeBom;
        }
        set
        {
            writeBom = value;
        }
    }
}

/// <summary>
/// Reader settings for CSV input. The separators follow the same no-overlap rules as the writer
/// options.
/// </summary>
internal class CsvReaderOptions
{
    private string columnSeparator;
    private string rowSeparator;
    private char cellSeparator;
    private System.Text.Encoding encoding;
    private ValueQuoteType quoteType;
    private bool hasHeader;
    private IEnumerable<int> columnIndices;

    /// <summary>
    /// Like the writer, it fills the fields directly with the same separator and encoding defaults.
    /// HasHeader starts true, while QuoteType keeps its enum's zero value and ColumnIndices stays
    /// null.
    /// </summary>
    public CsvReaderOptions()
    {
        columnSeparator = InvariantFormats.e.j.ListSeparator;
        rowSeparator = Environment.NewLine;
        cellSeparator = '"';
        encoding = System.Text.Encoding.UTF8;
        hasHeader = true;
    }

    public string ColumnSeparator
    {
        get
        {
            return columnSeparator;
        }
        // Same two-way containment test as the writer, made against the current row separator and
        // quoting character. An empty value always throws.
        set
        {
            if (value.Contains(RowSeparator) || RowSeparator.Contains(value))
            {
                throw new InvalidOperationException("The column separator can't contain the same string as row separator!");
            }

            if (value.Contains(CellSeparator.ToString()) || CellSeparator.ToString().Contains(value))
            {
                throw new InvalidOperationException("The column separator can't contain the same string as cell separator!");
            }

            columnSeparator = value;
        }
    }

    public string RowSeparator
    {
        get
        {
            return rowSeparator;
        }
        set
        {
            if (value.Contains(ColumnSeparator) || ColumnSeparator.Contains(value))
            {
                throw new InvalidOperationException("The row separator can't contain the same string as column separator!");
            }

            if (value.Contains(CellSeparator.ToString()) || CellSeparator.ToString().Contains(value))
            {
                throw new InvalidOperationException("The row separator can't contain the same string as cell separator!");
            }

            rowSeparator = value;
        }
    }

    public char CellSeparator
    {
        get
        {
            return cellSeparator;
        }
        // The quoting character must not occur in either separator string, and neither separator
        // may be contained in it.
        set
        {
            if (value.ToString().Contains(ColumnSeparator) || ColumnSeparator.Contains(value.ToString()))
            {
                throw new InvalidOperationException("The cell separator can't contain the same character as column separator!");
            }

            if (value.ToString().Contains(RowSeparator) || RowSeparator.Contains(value.ToString()))
            {
                throw new InvalidOperationException("The cell separator can't contain the same character as row separator!");
            }

            cellSeparator = value;
        }
    }

    public System.Text.Encoding Encoding
    {
        get
        {
            return encoding;
        }
        set
        {
            encoding = value;
        }
    }

    public ValueQuoteType QuoteType
    {
        get
        {
            return quoteType;
        }
        set
        {
            quoteType = value;
        }
    }

    public bool HasHeader
    {
        get
        {
            return hasHeader;
        }
        set
        {
            hasHeader = value;
        }
    }

    /// <summary>
    /// Stores the sequence reference without copying or enumerating it. A lazy sequence is
    /// enumerated each time a consumer iterates it, and null is allowed.
    /// </summary>
    public IEnumerable<int> ColumnIndices
    {
        get
        {
            return columnIndices;
        }
        set
        {
            columnIndices = value;
        }
    }
}

/// <summary>
/// Defaults are WorkbookName "workbook", UTF-8 encoding and IncludeHeaders true. The other flags
/// start false, and CssExportType starts at its enum's zero value.
/// </summary>
internal class HtmlExportOptions
{
    private bool includeStyles;
    private string workbookName = "workbook";
    private string cssFileName;
    private string htmlFileName;
    private System.Text.Encoding encoding = System.Text.Encoding.UTF8;
    private bool includeHeaders = true;
    private bool includeGridlines;
    private bool includeImages;
    private bool includeCharts;
    private bool includeComments;
    private CssExportType cssExportType;
    private bool includeHiddenRows;
    private bool includeHiddenColumns;
    private bool includeMergedCells;
    private HyperLinkTargetType hyperLinkTarget;
    private string hyperLinkPrefix;
    private string title;
    private bool includeScripts;
    private string stylesheet;
    private string footer;

    /// <summary>
    /// Reads and writes the same field as CssExportType, so the two properties always agree.
    /// Getting returns true only for External. Setting true forces External. Setting false changes
    /// External to Internal but leaves any other type unchanged, so a non-External type survives
    /// ExternalCss = false.
    /// </summary>
    public bool ExternalCss
    {
        get
        {
            return cssExportType == CssExportType.External;
        }
        set
        {
            if (value)
            {
                cssExportType = CssExportType.External;
            }
            else if (cssExportType == CssExportType.External)
            {
                cssExportType = CssExportType.Internal;
            }
        }
    }

    public CssExportType CssExportType
    {
        get
        {
            return cssExportType;
        }
        set
        {
            cssExportType = value;
        }
    }

    public bool IncludeStyles
    {
        get
        {
            return includeStyles;
        }
        set
        {
            includeStyles = value;
        }
    }

    public string WorkbookName
    {
        get
        {
            return workbookName;
        }
        set
        {
            workbookName = value;
        }
    }

    public string CssFileName
    {
        get
        {
            return cssFileName;
        }
        set
        {
            cssFileName = value;
        }
    }

    public string HtmlFileName
    {
        get
        {
            return htmlFileName;
        }
        set
        {
            htmlFileName = value;
        }
    }

    public System.Text.Encoding Encoding
    {
        get
        {
            return encoding;
        }
        set
        {
            encoding = value;
        }
    }

    public bool IncludeHeaders
    {
        get
        {
            return includeHeaders;
        }
        set
        {
            includeHeaders = value;
        }
    }

    public bool IncludeGridlines
    {
        get
        {
            return includeGridlines;
        }
        set
        {
            includeGridlines = value;
        }
    }

    public bool IncludeImages
    {
        get
        {
            return includeImages;
        }
        set
        {
            includeImages = value;
        }
    }

    public bool IncludeCharts
    {
        get
        {
            return includeCharts;
        }
        set
        {
            includeCharts = value;
        }
    }

    public bool IncludeComments
    {
        get
        {
            return includeComments;
        }
        set
        {
            includeComments = value;
        }
    }

    public bool IncludeHiddenRows
    {
        get
        {
            return includeHiddenRows;
        }
        set
        {
            includeHiddenRows = value;
        }
    }

    public bool IncludeHiddenColumns
    {
        get
        {
            return includeHiddenColumns;
        }
        set
        {
            includeHiddenColumns = value;
        }
    }

    public bool IncludeMergedCells
    {
        get
        {
            return includeMergedCells;
        }
        set
        {
            includeMergedCells = value;
        }
    }

    /// <summary>
    /// Stored without validation. The property starts at HyperLinkTargetType's zero value.
    /// </summary>
    public HyperLinkTargetType HyperLinkTarget
    {
        get
        {
            return hyperLinkTarget;
        }
        set
        {
            hyperLinkTarget = value;
        }
    }

    public string HyperLinkPrefix
    {
        get
        {
            return hyperLinkPrefix;
        }
        set
        {
            hyperLinkPrefix = value;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public bool IncludeScripts
    {
        get
        {
            return includeScripts;
        }
        set
        {
            includeScripts = value;
        }
    }

    public string Stylesheet
    {
        get
        {
            return stylesheet;
        }
        set
        {
            stylesheet = value;
        }
    }

    public string Footer
    {
        get
        {
            return footer;
        }
        set
        {
            footer = value;
        }
    }
}

/// <summary>
/// Three independent flags, all false on a new instance, with no rule linking them.
/// </summary>
internal class ExportFlags
{
    private bool includeFormulas;
    private bool includeValues;
    private bool includeStyles;

    public bool IncludeFormulas
    {
        get
        {
            return includeFormulas;
        }
        set
        {
            includeFormulas = value;
        }
    }

    public bool IncludeValues
    {
        get
        {
            return includeValues;
        }
        set
        {
            includeValues = value;
        }
    }

    public bool IncludeStyles
    {
        get
        {
            return includeStyles;
        }
        set
        {
            includeStyles = value;
        }
    }
}

/// <summary>
/// AntiAlias and SmoothText default to true. The other display flags start false.
/// </summary>
internal class RenderOptions
{
    private bool showGridlines;
    private bool showHeaders;
    private bool showFormulas;
    private bool showComments;
    private bool antiAlias = true;
    private bool smoothText = true;
    private bool clipToBounds;

    public bool ShowGridlines
    {
        get
        {
            return showGridlines;
        }
        set
        {
            showGridlines = value;
        }
    }

    public bool ShowHeaders
    {
        get
        {
            return showHeaders;
        }
        set
        {
            showHeaders = value;
        }
    }

    public bool ShowFormulas
    {
        get
        {
            return showFormulas;
        }
        set
        {
            showFormulas = value;
        }
    }

    public bool ShowComments
    {
        get
        {
            return showComments;
        }
        set
        {
            showComments = value;
        }
    }

    public bool AntiAlias
    {
        get
        {
            return antiAlias;
        }
        set
        {
            antiAlias = value;
        }
    }

    public bool SmoothText
    {
        get
        {
            return smoothText;
        }
        set
        {
            smoothText = value;
        }
    }

    public bool ClipToBounds
    {
        get
        {
            return clipToBounds;
        }
        set
        {
            clipToBounds = value;
        }
    }

    /// <summary>
    /// Every field of this class is a bool, so the MemberwiseClone copy shares nothing with the
    /// original. Changing one afterwards never affects the other.
    /// </summary>
    public RenderOptions Clone()
    {
        return (RenderOptions)MemberwiseClone();
    }
}

/// <summary>
/// Mixes properties over private fields with public fields, and none of them validates input.
/// Opacity, Padding, Indent and RotationAngle accept any value of their type. Every member starts
/// at its type's default, so Opacity is 0.0 and the object references are null.
/// </summary>
internal class CellStyleData
{
    private bool isWrapped;
    private int padding;
    private double opacity;
    private bool isShrinkToFit;
    public ValueTypeFlags Font;
    public object Value;
    public string Text;
    public int Indent;
    public int RotationAngle;
    public int BorderLeft;
    public int BorderRight;
    public int BorderTop;
    public int BorderBottom;
    public double LineWidth;
    public double Height;
    public CellFormat3 Fill;
    public FontStyle2 NumberFormat;
    public HorizontalAlignment HorizontalAlignment;
    public VerticalAlignment VerticalAlignment;
    public int Layer;
    public bool IsLocked;
    public string Tag;

    public bool IsWrapped
    {
        get
        {
            return isWrapped;
        }
        set
        {
            isWrapped = value;
        }
    }

    public int Padding
    {
        get
        {
            return padding;
        }
        set
        {
            padding = value;
        }
    }

    public double Opacity
    {
        get
        {
            return opacity;
        }
        set
        {
            opacity = value;
        }
    }

    public bool IsShrinkToFit
    {
        get
        {
            return isShrinkToFit;
        }
        set
        {
            isShrinkToFit = value;
        }
    }
}

/// <summary>
/// Both fields start null, unlike the holders above that create their lists up front. Cells and
/// Metadata must be assigned before they are read or iterated.
/// </summary>
internal class RowData
{
    public List<CellStyleData> Cells;
    public RunList<int> Metadata;
}
