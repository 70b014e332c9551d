/*
 * Implements the workbook's collections of named styles and table styles. StyleCollection counts,
 * finds and creates named styles in the workbook's render context. Each lookup returns a new
 * Style2 over a fresh WorkbookStyleTarget, and a new style can copy its format from a cell range
 * or from another Style2. TableStyleCollection and TableStyle manage table style definitions held
 * by an IStyleCollection2. TableStyleElementCollection returns the element for each
 * TableStyleElementType and creates a disabled one when the definition lacks it. Each element
 * writes its format through a TableStyleElementTarget, which keeps the format under the element's
 * DxfIndex.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// IStyle のコレクションです。
    /// </summary>
    internal class StyleCollection : IStyleCollection, IEnumerable<IStyle>, IEnumerable
    {
        private readonly Workbook workbook;

        /// <summary>
        /// Maps a localized style name to the name it is stored under. Only the name indexer
        /// consults this map; Contains and Add take the stored name as given.
        /// </summary>
        private readonly Dictionary<string, string> localizedNames = new Dictionary<string, string>
        {
            { "標準", "Normal" }
        };

        internal StyleCollection(Workbook owner)
        {
            workbook = owner;
        }

        /// <summary>
        /// コレクションの <see cref="T:GrapeCity.Documents.Excel.IStyle" /> オブジェクト数を返します。
        /// </summary>
        public int Count => workbook.WorkbookModel.RenderContext.GetUsedRowCount();

        /// <summary>
        /// 指定した名前のついた <see cref="T:GrapeCity.Documents.Excel.IStyle" /> オブジェクトを返します。
        /// </summary>
        /// <param name="name">スタイルの名前</param>
        /// <returns>指定した名前のスタイル</returns>
        public IStyle this[string name]
        {
            get
            {
                string value;
                // Translates the name first. When no style has that name, the indexer returns null
                // instead of throwing.
                if (localizedNames.TryGetValue(name, out value))
                {
                    name = value;
                }
                if (!Contains(name))
                {
                    return null;
                }
                return new Style2(new WorkbookStyleTarget(workbook, name));
            }
        }

        /// <summary>
        /// コレクション中の <see cref="T:GrapeCity.Documents.Excel.IStyle" /> を返します。
        /// </summary>
        /// <param name="index">取得するスタイルオブジェクトのインデックス</param>
        /// <returns>指定したインデックスのスタイル</returns>
        public IStyle this[int index]
        {
            get
            {
                // Out-of-range indexes throw, unlike the name indexer, which returns null for an
                // unknown name.
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return new Style2(new WorkbookStyleTarget(workbook, index));
            }
        }

        /// <summary>
        /// 指定した <see cref="T:GrapeCity.Documents.Excel.IStyle" /> が存在するかどうか
        /// </summary>
        /// <param name="name">スタイルの名前</param>
        /// <returns>指定したスタイルの有無</returns>
        public bool Contains(string name)
        {
            return workbook.WorkbookModel.RenderContext.GetStyleByName(name) != null;
        }

        /// <summary>
        /// 指定したセル範囲を参照する <see cref="T:GrapeCity.Documents.Excel.IStyle" /> を、<see cref="T:GrapeCity.Documents.Excel.IStyle" /> 参照情報に追加します。
        /// </summary>
        /// <param name="name">追加するスタイルオブジェクトの名前</param>
        /// <param name="baseOn">指定したセル範囲のスタイル</param>
        /// <returns>追加した <see cref="T:GrapeCity.Documents.Excel.IStyle" /> </returns>
        public IStyle Add(string name, IRange baseOn = null)
        {
            // Without baseOn, the record stays null and TrySetNamedEntry receives null.
            FormatRecord record = null;
            if (baseOn != null)
            {
                CellRange obj = (CellRange)baseOn;
                // Reads the format of the range's cell areas from the owning sheet.
                CellFormat3 format = obj.OwnerSheet.GetCells(obj.CellRanges);
                record = new FormatRecord();
                // Alignment and format code count as included when their AppliedFlags bit is set.
                // Border, font, fill and protection count only when all of their features are set.
                // The flags use the same pairing that Style2's Include properties read, so
                // IncludeAlignment reports the alignment result and IncludeBorder reports the
                // border result.
                record.ApplyNumberFormat = ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment);
                record.ApplyFont = format.Border.HasAllFeatures();
                record.ApplyFill = format.Font.HasAllFeatures();
                record.ApplyBorder = ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode);
                record.ApplyAlignment = format.Fill.HasAllFeatures();
                record.ApplyProtection = format.Protection.HasAllFeatures();
                // ApplyDefaults runs after the flags are computed, so defaults filled in here do
                // not affect them.
                format.ApplyDefaults();
                record.Format = format;
            }
            // A false result is reported as an existing style name.
            if (!workbook.TrySetNamedEntry(name, record))
            {
                throw new InvalidOperationException("NameStyle had exist");
            }
            // Returns through the name indexer, so the caller gets a new wrapper over the stored
            // record.
            return this[name];
        }

        /// <summary>
        /// 指定したスタイルを基にする <see cref="T:GrapeCity.Documents.Excel.IStyle" /> を追加します。
        /// </summary>
        /// <param name="name">追加するスタイルオブジェクトの名前</param>
        /// <param name="baseOn">基になるスタイル</param>
        /// <returns>追加した <see cref="T:GrapeCity.Documents.Excel.IStyle" /> </returns>
        public IStyle Add(string name, IStyle baseOn)
        {
            FormatRecord record = null;
            if (baseOn != null)
            {
                // The base format is cloned so the new record does not share the base style's
                // format object. baseOn must be a Style2; any other IStyle fails this cast.
                CellFormat3 format = ((Style2)baseOn).Format.Clone();
                record = new FormatRecord();
                // All six flags come from AppliedFlags bits, with the same pairing as in the range
                // overload.
                record.ApplyNumberFormat = ((format.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment);
                record.ApplyFont = ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border);
                record.ApplyFill = ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font);
                record.ApplyBorder = ((format.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode);
                record.ApplyAlignment = ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill);
                record.ApplyProtection = ((format.AppliedFlags & StyleParts.Protection) == StyleParts.Protection);
                format.ApplyDefaults();
                record.Format = format;
            }
            if (!workbook.TrySetNamedEntry(name, record))
            {
                throw new InvalidOperationException("NameStyle had exist");
            }
            return this[name];
        }

        /// <summary>
        /// Count is re-read on every step, and each step builds a new Style2 by index.
        /// </summary>
        public IEnumerator<IStyle> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }
    }

    /// <summary>
    /// Wraps a TableStyleDefinition. The ShowAs properties map to the definition's
    /// ShowColumnStripes, ShowRowStripes and IsPivot fields, and BuiltIn reports IsVisible.
    /// </summary>
    internal class TableStyle : ITableStyle
    {
        private readonly IStyleCollection2 styles;

        private readonly TableStyleDefinition definition;

        private readonly Workbook workbook;

        public bool BuiltIn => definition.IsVisible;

        public string Name => definition.Name;

        /// <summary>
        /// Builds a new element collection on each access.
        /// </summary>
        public ITableStyleElements TableStyleElements => new TableStyleElementCollection(workbook, styles, definition);

        public bool ShowAsAvailableSlicerStyle
        {
            get
            {
                return definition.ShowColumnStripes;
            }
            set
            {
                // Setting false clears only this flag; setting true also clears the other two.
                // Example: turning on the slicer flag and then the table flag leaves only
                // ShowRowStripes set.
                if (value != definition.ShowColumnStripes)
                {
                    definition.ShowColumnStripes = value;
                    if (value)
                    {
                        definition.IsPivot = false;
                        definition.ShowRowStripes = false;
                    }
                }
            }
        }

        public bool ShowAsAvailableTableStyle
        {
            get
            {
                return definition.ShowRowStripes;
            }
            set
            {
                if (value != definition.ShowRowStripes)
                {
                    definition.ShowRowStripes = value;
                    if (value)
                    {
                        definition.IsPivot = false;
                        definition.ShowColumnStripes = false;
                    }
                }
            }
        }

        public bool ShowAsAvailablePivotStyle
        {
            get
            {
                return definition.IsPivot;
            }
            set
            {
                if (value != definition.IsPivot)
                {
                    definition.IsPivot = value;
                    if (value)
                    {
                        definition.ShowColumnStripes = false;
                        definition.ShowRowStripes = false;
                    }
                }
            }
        }

        public TableStyle(Workbook owner, IStyleCollection2 styleCollection, TableStyleDefinition styleDefinition)
        {
            workbook = owner;
            styles = styleCollection;
            definition = styleDefinition;
        }

        /// <summary>
        /// A definition marked IsVisible counts as built in and throws; otherwise its name is
        /// passed to RegisterDefinedName.
        /// </summary>
        public void Delete()
        {
            if (definition.IsVisible)
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionTableRemoveBuildinStyle2);
            }
            workbook.RegisterDefinedName(definition.Name);
        }

        public ITableStyle Duplicate(string newName = null)
        {
            // Without a name, the copy starts from this style's own name, which gets a numeric
            // suffix when it is already taken.
            if (newName == null)
            {
                newName = definition.Name;
            }
            newName = GetUniqueName(newName);
            // Passes this style's name as the second argument to AddStyle;
            // TableStyleCollection.Add passes null in that position.
            TableStyleDefinition sp = styles.AddStyle(newName, definition.Name);
            return new TableStyle(workbook, styles, sp);
        }

        private string GetUniqueName(string name)
        {
            if (styles.FindStyle(name) == null)
            {
                return name;
            }
            // When the name is taken, candidates are built from this style's own name rather than
            // the requested one, with suffixes counting up from 2 until FindStyle finds nothing.
            // Example: duplicating "Custom" while "Custom" and "Custom 2" exist returns "Custom
            // 3".
            string text = "";
            int num = 2;
            while (true)
            {
                text = definition.Name + " " + num.ToString();
                if (styles.FindStyle(text) == null)
                {
                    break;
                }
                num++;
            }
            return text;
        }
    }

    /// <summary>
    /// <see cref="T:GrapeCity.Documents.Excel.ITableStyle" /> のコレクションです。
    /// </summary>
    internal class TableStyleCollection : ITableStyleCollection
    {
        /// <summary>
        /// Both indexers and Count work against styles.DefaultStyleTable.Context, and each lookup
        /// wraps its definition in a new TableStyle.
        /// </summary>
        private readonly Workbook workbook;

        private readonly IStyleCollection2 styles;

        internal TableStyleCollection(Workbook owner, IStyleCollection2 styleCollection)
        {
            workbook = owner;
            styles = styleCollection;
        }

        public ITableStyle this[string name]
        {
            get
            {
                // A null or empty name returns null, while an unknown non-empty name throws.
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
                TableStyleDefinition sp = styles.FindStyle(name);
                if (sp == null)
                {
                    throw new InvalidOperationException(ResourceStrings.ExceptionTableWrongStyleName2);
                }
                return new TableStyle(workbook, styles, sp);
            }
        }

        public ITableStyle this[int index]
        {
            get
            {
                // The bound is DefaultStyleTable.Context.Count, the same value Count reports. An
                // index out of range throws IndexOutOfRangeException, and an in-range index with
                // no definition throws InvalidOperationException.
                if (index < 0 || index >= styles.DefaultStyleTable.Context.Count)
                {
                    throw new IndexOutOfRangeException();
                }
                TableStyleDefinition sp = styles.FindStyle(index);
                if (sp == null)
                {
                    throw new InvalidOperationException(ResourceStrings.ExceptionTableWrongStyleName2);
                }
                return new TableStyle(workbook, styles, sp);
            }
        }

        public int Count => styles.DefaultStyleTable.Context.Count;

        /// <summary>
        /// 指定した名前の新規テーブルスタイルを追加します。
        /// </summary>
        /// <param name="name">テーブルスタイルの名前</param>
        /// <returns>設定したテーブルスタイル</returns>
        public ITableStyle Add(string name)
        {
            // A null name and a duplicate name both throw before anything is added. The duplicate
            // check uses the same store as Contains.
            if (name == null)
            {
                throw new ArgumentNullException(ResourceStrings.ExceptionTableTableStyleNameIsNull2);
            }
            if (ContainsStyle(name))
            {
                throw new ArgumentException(string.Format(ResourceStrings.ExceptionInvalidArgumentDuplicate2, "table style", name));
            }
            TableStyleDefinition sp = styles.AddStyle(name, null);
            return new TableStyle(workbook, styles, sp);
        }

        /// <summary>
        /// 指定したテーブルスタイルが含まれるかどうかを返します。
        /// </summary>
        /// <param name="name">テーブルスタイルの名前</param>
        /// <returns>指定したテーブルスタイルの有無</returns>
        public bool Contains(string name)
        {
            return ContainsStyle(name);
        }

        private bool ContainsStyle(string name)
        {
            return styles.DefaultStyleTable.Context.Contains(name);
        }
    }

    /// <summary>
    /// The Borders, Interior and Font wrappers are created on first use and cached. All of them
    /// write through the target passed to the constructor.
    /// </summary>
    internal class TableStyleElement : ITableStyleElement
    {
        private Borders borders;

        private FontFormat font;

        private InteriorFormat interior;

        private readonly IPivotCellSource target;

        private readonly TableStyleElement2 element;

        private readonly Workbook workbook;

        /// <summary>
        /// 対象となるセル範囲の罫線情報を表す <see cref="P:GrapeCity.Documents.Excel.IRange.Borders" /> プロパティを返します。
        /// </summary>
        public IBorders Borders
        {
            get
            {
                if (borders == null)
                {
                    borders = new Borders(target, null);
                }
                return borders;
            }
        }

        /// <summary>
        /// セル範囲の背景領域を表す <see cref="T:GrapeCity.Documents.Excel.IInterior" /> オブジェクトを返します。
        /// </summary>
        public IInterior Interior
        {
            get
            {
                if (interior == null)
                {
                    interior = new InteriorFormat(target);
                }
                return interior;
            }
        }

        /// <summary>
        /// テーブル要素に配置されるフォント情報を返します。
        /// </summary>
        public IFont Font
        {
            get
            {
                if (font == null)
                {
                    font = new FontFormat(target, workbook);
                }
                return font;
            }
        }

        /// <summary>
        /// テーブル要素のストライプ サイズを返します。
        /// </summary>
        public int StripeSize
        {
            get
            {
                return (int)element.Size;
            }
            set
            {
                element.Size = (uint)value;
            }
        }

        internal TableStyleElementType ElementType => element.ElementType;

        public TableStyleElement(IPivotCellSource source, TableStyleElement2 styleElement, Workbook owner)
        {
            target = source;
            element = styleElement;
            workbook = owner;
        }
    }

    /// <summary>
    /// Keeps a table style element's format under the element's DxfIndex; a negative index means no
    /// entry exists yet.
    /// </summary>
    internal class TableStyleElementTarget : IPivotCellSource
    {
        private readonly TableStyleDefinition definition;

        internal Workbook workbook;

        private readonly IStyleCollection2 styles;

        private readonly TableStyleElement2 element;

        public WorkbookContext3 Worksheet => workbook;

        public TableStyleElementTarget(Workbook owner, IStyleCollection2 styleCollection, TableStyleElement2 styleElement, TableStyleDefinition styleDefinition)
        {
            styles = styleCollection;
            element = styleElement;
            definition = styleDefinition;
            workbook = owner;
        }

        public void ApplyFormat(CellFormat3 format, bool autofit = true)
        {
            format.ResetDefaults();
            // Item elements and all other elements use different render-context calls. With an
            // existing DxfIndex, the change is applied to that entry. Otherwise a new entry is
            // added and its index is stored on the element, so later calls update the same entry.
            if (IsItemElement)
            {
                if (element.DxfIndex >= 0)
                {
                    workbook.WorkbookModel.RenderContext.ApplyColumnStyle(format, element.DxfIndex);
                }
                else
                {
                    element.DxfIndex = workbook.WorkbookModel.RenderContext.Layout.AddRowStyle(format, true);
                }
            }
            else if (element.DxfIndex >= 0)
            {
                workbook.WorkbookModel.RenderContext.ApplyRowStyle(format, element.DxfIndex);
            }
            else
            {
                element.DxfIndex = workbook.WorkbookModel.RenderContext.Layout.AddColumnStyle(format);
            }
        }

        public CellFormat3 GetFormat()
        {
            // A null format from the element is replaced by an empty CellFormat3, so callers
            // always get an object.
            CellFormat3 format = element.GetFormat(definition.IsVisible);
            if (format != null)
            {
                return format;
            }
            return new CellFormat3();
        }

        public void SaveFormatTo(BorderEdges edges)
        {
            // Does nothing while the element has no DxfIndex.
            if (element.DxfIndex >= 0)
            {
                if (IsItemElement)
                {
                    workbook.WorkbookModel.RenderContext.ClearRangeFormat(edges, element.DxfIndex);
                }
                else
                {
                    workbook.WorkbookModel.RenderContext.SetRangeFormatIndex(edges, element.DxfIndex);
                }
            }
        }

        public Color2 GetColor(ExcelColor color)
        {
            if (color.Kind == ColorKind.RGB)
            {
                return Color2.FromArgb(color.Value);
            }
            if (workbook != null)
            {
                return workbook.GetFontInfo(color);
            }
            return default(Color2);
        }

        /// <summary>
        /// True for the eight selected, unselected, hovered-selected and hovered-unselected item
        /// types, each with or without data.
        /// </summary>
        private bool IsItemElement => element.ElementType == TableStyleElementType.SelectedItemWithData || element.ElementType == TableStyleElementType.SelectedItemWithNoData || element.ElementType == TableStyleElementType.UnselectedItemWithData || element.ElementType == TableStyleElementType.UnselectedItemWithNoData || element.ElementType == TableStyleElementType.HoveredSelectedItemWithData || element.ElementType == TableStyleElementType.HoveredSelectedItemWithNoData || element.ElementType == TableStyleElementType.HoveredUnselectedItemWithData || element.ElementType == TableStyleElementType.HoveredUnselectedItemWithNoData;
    }

    /// <summary>
    /// TableStyle builds a new collection on each access. The indexers add missing elements to the
    /// shared definition, so those additions outlast the collection object.
    /// </summary>
    internal class TableStyleElementCollection : ITableStyleElements
    {
        private readonly TableStyleDefinition definition;

        private readonly IStyleCollection2 styles;

        private readonly Workbook workbook;

        /// <summary>
        /// テーブル要素を返します。
        /// </summary>
        /// <param name="index">テーブルスタイルの要素の種類を示す <see cref="T:GrapeCity.Documents.Excel.TableStyleElementType" /> を指定します。</param>
        /// <returns>設定したテーブルスタイル要素</returns>
        public ITableStyleElement this[TableStyleElementType index]
        {
            get
            {
                // The grand total row and grand total column share the TotalRow and LastColumn
                // elements.
                if (index == TableStyleElementType.GrandTotalRow)
                {
                    index = TableStyleElementType.TotalRow;
                }
                if (index == TableStyleElementType.GrandTotalColumn)
                {
                    index = TableStyleElementType.LastColumn;
                }
                TableStyleElement2 element = null;
                // The loop has no break, so if the list holds duplicates, the last matching
                // element wins.
                foreach (TableStyleElement2 item in definition.Elements)
                {
                    if (item.ElementType == index)
                    {
                        element = item;
                    }
                }
                // A missing element is created disabled, added to the definition and returned, so
                // reading an element type also stores it.
                if (element == null)
                {
                    element = new TableStyleElement2(styles, true)
                    {
                        Enabled = false,
                        ElementType = index
                    };
                    definition.Elements.Add(element);
                }
                return new TableStyleElement(new TableStyleElementTarget(workbook, styles, element, definition), element, workbook);
            }
        }

        internal ITableStyleElement this[int index]
        {
            get
            {
                // Indexes the stored list by position, not by element type. Only a null entry
                // leads to a new element, whose type is the index cast to TableStyleElementType.
                TableStyleElement2 element = definition.Elements[index];
                if (element == null)
                {
                    element = new TableStyleElement2(styles, true)
                    {
                        Enabled = false,
                        ElementType = (TableStyleElementType)index
                    };
                    definition.Elements.Add(element);
                }
                return new TableStyleElement(new TableStyleElementTarget(workbook, styles, element, definition), element, workbook);
            }
        }

        /// <summary>
        /// Count is the number of element types, while StoredElementCount is how many elements the
        /// definition actually holds.
        /// </summary>
        public int Count => Enum.GetValues(typeof(TableStyleElementType)).Length;

        internal int StoredElementCount => definition.Elements.Count;

        public TableStyleElementCollection(Workbook owner, IStyleCollection2 styleCollection, TableStyleDefinition styleDefinition)
        {
            workbook = owner;
            styles = styleCollection;
            definition = styleDefinition;
        }
    }
}
