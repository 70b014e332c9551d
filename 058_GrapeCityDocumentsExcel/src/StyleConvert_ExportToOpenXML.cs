/*
 * Holds the workbook's style collections (formats, fonts, borders, fills, number formats, named
 * styles and several lists of conditional, table, slicer and pivot style data), optionally seeded
 * from an existing sheet. With copyExisting set, the constructor copies into each collection the
 * first N items of the matching sheet collection, where N is a count property on that sheet. When
 * a count is zero or less, that collection starts empty with a small capacity. Keys taken from the
 * sheet are turned into CellFormatState objects by the CreateFormatState overloads, which spread
 * each key's fields across the state's nullable members. StyleDefinition is a separate bag of
 * nullable properties, and each one stays null until it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;

namespace GrapeCity.Documents.Excel
{
    internal partial class StyleTableContext : IStyleRegistry, IStyleLists, IStyleCollections
    {
        /// <summary>
        /// Only the starting size of the backing array for lists created empty; the lists still
        /// grow as needed.
        /// </summary>
        private const int DefaultCapacity = 2;

        /// <summary>
        /// pivotFormatsA holds states built from the sheet's CellXfs keys, and pivotFormatsB holds
        /// states built from its StyleFormats keys.
        /// </summary>
        private readonly List<CellFormatState> pivotFormatsA;
        private readonly List<CellFormatState> pivotFormatsB;
        /// <summary>
        /// Keyed by style name; when the sheet has duplicate names, the constructor keeps the first
        /// occurrence.
        /// </summary>
        private readonly Dictionary<string, StyleRecord> namedFormats;
        private readonly IStyleCollection2 theme;
        private readonly WorkbookContext3 palette;
        private readonly List<FontStyle2> fonts;
        private readonly List<StyleBase> borders;
        private readonly List<CellBorders> fills;
        /// <summary>
        /// Keyed by each format's position in the sheet's NumberFormats, starting at 0.
        /// </summary>
        private readonly Dictionary<int, NumberFormatState> numberFormats;
        private readonly List<CellFormat3> cellFormats;
        private readonly List<CellFormat3> cellStyles;
        private readonly List<CellFormat3> namedStyles;
        /// <summary>
        /// The lists from here on start empty and have public setters, so callers can replace them
        /// whole; the readonly fields above can only be changed in place.
        /// </summary>
        private List<ColumnSpec> dxfStyles = new List<ColumnSpec>(DefaultCapacity);
        private List<IReadOnlyList<StyleEntry2>> conditionalFormatsA = new List<IReadOnlyList<StyleEntry2>>(DefaultCapacity);
        private List<IReadOnlyList<AutoIo.Styles.CellStyleData>> conditionalFormatsB = new List<IReadOnlyList<AutoIo.Styles.CellStyleData>>(DefaultCapacity);
        private List<IReadOnlyList<StyleRule>> conditionalFormatsC = new List<IReadOnlyList<StyleRule>>(DefaultCapacity);
        private List<ImageSource2> tableStyles = new List<ImageSource2>(DefaultCapacity);
        private List<string> styleNamesA = new List<string>(DefaultCapacity);
        private List<string> styleNamesB = new List<string>(DefaultCapacity);
        private List<NamedEffect> slicerStyles = new List<NamedEffect>(DefaultCapacity);
        private List<string> styleNamesC = new List<string>(DefaultCapacity);
        private List<IReadOnlyList<StyleFlags>> conditionalFormatsD = new List<IReadOnlyList<StyleFlags>>(DefaultCapacity);
        private List<IWorksheetStyleData> pivotStyles = new List<IWorksheetStyleData>(DefaultCapacity);

        public List<CellFormatState> PivotFormatsA { get { return pivotFormatsA; } }
        public List<CellFormatState> PivotFormatsB { get { return pivotFormatsB; } }
        public Dictionary<string, StyleRecord> NamedFormats { get { return namedFormats; } }
        public IStyleCollection2 Theme { get { return theme; } }
        public WorkbookContext3 Palette { get { return palette; } }
        public List<FontStyle2> Fonts { get { return fonts; } }
        public List<StyleBase> Borders { get { return borders; } }
        public List<CellBorders> Fills { get { return fills; } }
        public Dictionary<int, NumberFormatState> NumberFormats { get { return numberFormats; } }
        public List<CellFormat3> CellFormats { get { return cellFormats; } }
        public List<CellFormat3> CellStyles { get { return cellStyles; } }
        public List<CellFormat3> NamedStyles { get { return namedStyles; } }
        public List<ColumnSpec> DxfStyles { get { return dxfStyles; } set { dxfStyles = value; } }
        public List<IReadOnlyList<StyleEntry2>> ConditionalFormatsA { get { return conditionalFormatsA; } set { conditionalFormatsA = value; } }
        public List<IReadOnlyList<AutoIo.Styles.CellStyleData>> ConditionalFormatsB { get { return conditionalFormatsB; } set { conditionalFormatsB = value; } }
        public List<IReadOnlyList<StyleRule>> ConditionalFormatsC { get { return conditionalFormatsC; } set { conditionalFormatsC = value; } }
        public List<ImageSource2> TableStyles { get { return tableStyles; } set { tableStyles = value; } }
        public List<string> StyleNamesA { get { return styleNamesA; } set { styleNamesA = value; } }
        public List<string> StyleNamesB { get { return styleNamesB; } set { styleNamesB = value; } }
        public List<NamedEffect> SlicerStyles { get { return slicerStyles; } set { slicerStyles = value; } }
        public List<string> StyleNamesC { get { return styleNamesC; } set { styleNamesC = value; } }
        public List<IReadOnlyList<StyleFlags>> ConditionalFormatsD { get { return conditionalFormatsD; } set { conditionalFormatsD = value; } }
        public List<IWorksheetStyleData> PivotStyles { get { return pivotStyles; } set { pivotStyles = value; } }

        /// <summary>
        /// theme and palette become null when no sheet is given. Each copy branch reads counts from
        /// the sheet, so copyExisting requires a non-null sheet.
        /// </summary>
        public StyleTableContext(ISheetCore sheet, bool copyExisting)
        {
            this.theme = sheet != null ? sheet.NameStyleTable : null;
            this.palette = sheet != null ? sheet.Context : null;

            // Take copies at most LastRow items and stops early without error on a shorter
            // sequence. Example: LastRow 3 over a sequence of five fills copies the first three.
            if (((copyExisting) && (sheet.LastRow > 0)))
            {
                fills = new System.Collections.Generic.List<CellBorders>(System.Linq.Enumerable.Take<CellBorders>(sheet.ColumnStyles2, sheet.LastRow));
            }
            else
            {
                fills = new System.Collections.Generic.List<CellBorders>(DefaultCapacity);
            };

            if (((copyExisting) && (sheet.FirstColumn > 0)))
            {
                borders = new System.Collections.Generic.List<StyleBase>(System.Linq.Enumerable.Take<StyleBase>(sheet.RowStyles2, sheet.FirstColumn));
            }
            else
            {
                borders = new System.Collections.Generic.List<StyleBase>(DefaultCapacity);
            };

            if (((copyExisting) && (sheet.FirstRow > 0)))
            {
                fonts = new System.Collections.Generic.List<FontStyle2>(System.Linq.Enumerable.Take<FontStyle2>(sheet.CellStyles, sheet.FirstRow));
            }
            else
            {
                fonts = new List<FontStyle2>(DefaultCapacity);
            };

            // The dictionary is created before the copy loop because the loop writes to it through
            // the NumberFormats property.
            numberFormats = new System.Collections.Generic.Dictionary<int, NumberFormatState>();

            if (((copyExisting) && (sheet.NumberFormatCount > 0)))
            {
                // Indexes from 0 up to NumberFormatCount are unique, so Add cannot meet a
                // duplicate key here.
                for (int index = 0; (index < sheet.NumberFormatCount); index++)
                {
                    NumberFormatState numberFormat = sheet.NumberFormats[index];
                    this.NumberFormats.Add(index, numberFormat);
                }
            };

            if (((copyExisting) && (sheet.StyleFormatCount > 0)))
            {
                // Select runs FromStyleFormat on each of the first StyleFormatCount keys, and
                // ToList evaluates them at once so that the list holds finished states.
                pivotFormatsB = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(sheet.StyleFormats, sheet.StyleFormatCount), new System.Func<CellXfKey, CellFormatState>(this.FromStyleFormat)));
            }
            else
            {
                pivotFormatsB = new System.Collections.Generic.List<CellFormatState>(DefaultCapacity);
            };

            if (((copyExisting) && (sheet.LastColumn > 0)))
            {
                // Same pattern as the StyleFormats branch, but over the first LastColumn CellXfs
                // entries, converted through FromCellXf.
                pivotFormatsA = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(sheet.CellXfs, sheet.LastColumn), new System.Func<CellStyleKey, CellFormatState>(this.FromCellXf)));
            }
            else
            {
                pivotFormatsA = new System.Collections.Generic.List<CellFormatState>(DefaultCapacity);
            };

            namedFormats = new System.Collections.Generic.Dictionary<string, StyleRecord>();

            if (((copyExisting) && (sheet.DefaultStyleIndex > 0)))
            {
                foreach (var style in System.Linq.Enumerable.Take(sheet.NamedStyles, sheet.DefaultStyleIndex))
                {
                    // Testing ContainsKey first keeps Add from throwing on a repeated name, so the
                    // first style with a given name wins.
                    if (!(this.NamedFormats.ContainsKey(style.Name)))
                    {
                        this.NamedFormats.Add(style.Name, style);
                    };
                }
            };

            if (((copyExisting) && (sheet.ColumnStyleCount > 0)))
            {
                // The format lists keep the sheet's own CellFormat3 instances, because Take copies
                // references without cloning them.
                cellFormats = new System.Collections.Generic.List<CellFormat3>(System.Linq.Enumerable.Take(sheet.ColumnStyles, sheet.ColumnStyleCount));
            }
            else
            {
                cellFormats = new System.Collections.Generic.List<CellFormat3>(DefaultCapacity);
            };

            if (((copyExisting) && (sheet.RowStyleCount > 0)))
            {
                cellStyles = new System.Collections.Generic.List<CellFormat3>(System.Linq.Enumerable.Take(sheet.RowStyles, sheet.RowStyleCount));
            }
            else
            {
                cellStyles = new System.Collections.Generic.List<CellFormat3>(DefaultCapacity);
            };

            if (((copyExisting) && (sheet.SheetStyleCount > 0)))
            {
                namedStyles = new System.Collections.Generic.List<CellFormat3>(System.Linq.Enumerable.Take(sheet.SheetStyles, sheet.SheetStyleCount));
            }
            else
            {
                namedStyles = new System.Collections.Generic.List<CellFormat3>(DefaultCapacity);
            };
        }

        /// <summary>
        /// Stores the fields of a CellStyleKey in fixed members of the state. The Has* flags go
        /// into the nullable bools, the ids into TextRotation, OutlineLevel and IndentLevel,
        /// CellXfIndex into LeftBorderColor, and NumFormatId into DiagonalBorderColor. Extensions
        /// is shared by reference. Protection, ShowPivotButton and IsHidden are not stored.
        /// </summary>
        private CellFormatState CreateFormatState(CellStyleKey key)
        {
            return new CellFormatState
            {
                FormatStyle = key.Extensions,
                IsMerged = new bool?(key.HasAlignment),
                IsQuotePrefix = new bool?(key.HasBorder),
                IsHidden = new bool?(key.HasFill),
                IsLocked = new bool?(key.HasFont),
                IsDistributed = new bool?(key.HasFormatCode),
                IsJustified = new bool?(key.HasProtection),
                TextRotation = new int?(key.BorderId),
                OutlineLevel = new int?(key.FillId),
                IndentLevel = new int?(key.FontId),
                IsStrikethrough = new bool?(key.HasQuotePrefix),
                LeftBorderColor = new int?(key.CellXfIndex),
                DiagonalBorderColor = new int?(key.NumFormatId)
            };
        }

        /// <summary>
        /// Passed as a method group to Select; overload resolution chooses
        /// CreateFormatState(CellXfKey) because the key is a CellXfKey.
        /// </summary>
        private CellFormatState FromStyleFormat(CellXfKey key)
        {
            return this.CreateFormatState(key);
        }

        /// <summary>
        /// The reverse of StyleTableBuilder's AddStyleFormats: each key field goes into the state
        /// member that AddStyleFormats reads back.
        /// </summary>
        private CellFormatState CreateFormatState(CellXfKey key)
        {
            // The ids use the same members as the CellStyleKey overload. XfIndex goes into
            // LeftBorderColor and ShowPivotButton into IsStrikethrough; QuotePrefix is not stored.
            CellFormatState state = new CellFormatState
            {
                FormatStyle = key.Extensions,
                IsMerged = new bool?(key.ApplyAlignment),
                IsQuotePrefix = new bool?(key.ApplyNumberFormat),
                IsHidden = new bool?(key.ApplyFill),
                IsLocked = new bool?(key.ApplyBorder),
                IsDistributed = new bool?(key.ApplyFont),
                IsJustified = new bool?(key.ApplyProtection),
                TextRotation = new int?(key.BorderId),
                OutlineLevel = new int?(key.FillId),
                IndentLevel = new int?(key.FontId),
                LeftBorderColor = new int?(key.XfIndex),
                IsStrikethrough = new bool?(key.ShowPivotButton)
            };
            // Protection is assigned after the initializer, into BorderInfo; the CellStyleKey
            // overload has no equivalent step.
            state.BorderInfo = key.Protection;
            return state;
        }

        /// <summary>
        /// Passed as a method group to Select over CellStyleKey items, so the CellStyleKey overload
        /// is the one called.
        /// </summary>
        private CellFormatState FromCellXf(CellStyleKey key)
        {
            return this.CreateFormatState(key);
        }
    }

    /// <summary>
    /// Every member is nullable and starts as null, so a caller can tell a value that was never set
    /// from false, zero or an empty list.
    /// </summary>
    internal class StyleDefinition
    {
        private bool? isBuiltIn = null;
        private bool? isCustom = null;
        private int? numFormatId = null;
        private int? fontId = null;
        private ImageSource2 parent = null;
        private string name = null;
        private string formula = null;
        private string description = null;
        private NamedEffect style = null;
        private double? width = null;
        private ColumnSpec format = null;
        private IWorksheetStyleData category = null;
        private System.Collections.Generic.IReadOnlyList<AutoIo.Styles.CellStyleData> cells = null;
        private System.Collections.Generic.IReadOnlyList<StyleEntry2> rows = null;
        private int? level = null;
        private System.Collections.Generic.IReadOnlyList<StyleRule> areas = null;
        private System.Collections.Generic.IReadOnlyList<StyleFlags> ranges = null;
        private bool? isVisible = null;

        public bool? IsBuiltIn { get { return this.isBuiltIn; } set { this.isBuiltIn = value; } }
        public bool? IsCustom { get { return this.isCustom; } set { this.isCustom = value; } }
        public int? NumFormatId { get { return this.numFormatId; } set { this.numFormatId = value; } }
        public int? FontId { get { return this.fontId; } set { this.fontId = value; } }
        public ImageSource2 Parent { get { return this.parent; } set { this.parent = value; } }
        public string Name { get { return this.name; } set { this.name = value; } }
        public string Formula { get { return this.formula; } set { this.formula = value; } }
        public string Description { get { return this.description; } set { this.description = value; } }
        public NamedEffect Style { get { return this.style; } set { this.style = value; } }
        public double? Width { get { return this.width; } set { this.width = value; } }
        public ColumnSpec Format { get { return this.format; } set { this.format = value; } }
        public IWorksheetStyleData Category { get { return this.category; } set { this.category = value; } }
        public System.Collections.Generic.IReadOnlyList<AutoIo.Styles.CellStyleData> Cells { get { return this.cells; } set { this.cells = value; } }
        public System.Collections.Generic.IReadOnlyList<StyleEntry2> Rows { get { return this.rows; } set { this.rows = value; } }
        public int? Level { get { return this.level; } set { this.level = value; } }
        public System.Collections.Generic.IReadOnlyList<StyleRule> Areas { get { return this.areas; } set { this.areas = value; } }
        public System.Collections.Generic.IReadOnlyList<StyleFlags> Ranges { get { return this.ranges; } set { this.ranges = value; } }
        public bool? IsVisible { get { return this.isVisible; } set { this.isVisible = value; } }
    }
}
