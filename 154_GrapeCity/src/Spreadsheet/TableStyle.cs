/*
 * TableStyle keeps a named style for tables, pivot tables, slicers or timelines as an array of
 * TableStyleElement slots, one per element type. Each slot points by id to a differential format
 * in the owning WorkbookStyleStorage, in either the regular or the extended storage depending on
 * the element type. Kind flags decide which element ranges are exposed and how far the slot array
 * may grow. Duplicate and Clone copy the slots and raise reference counts on the formats,
 * importing them when the target is another storage. Delete moves every table, slicer and pivot
 * table that uses the style to the workbook defaults before removing it by name. TableStyleElement
 * is a struct, so its setters and Formatting write back into the owner's array slot rather than
 * into the copy they are called on.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    [DebuggerDisplay("{_name}")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TableStyle : IEquatable<TableStyle>, CopyableElement, ITableStyle, ITableStyleElements
    {
        /// <summary>
        /// Owning storage, which provides the style list and both format storages; Delete sets it
        /// to null, and CopyableElement.Clone creates a style without one.
        /// </summary>
        internal WorkbookStyleStorage _styleStorage;
        internal string _name;
        internal string _nameLocal;
        /// <summary>
        /// Slots indexed by the element type's integer value; a slot never written has type
        /// TabularUndefinedType. A custom style starts with an empty array that grows on first
        /// access.
        /// </summary>
        internal TableStyleElement[] _tableStyleElements;
        /// <summary>
        /// Bit flags read by the ShowAsAvailable properties, EnsureCapacity and the
        /// ITableStyleElements indexer.
        /// </summary>
        internal TableStyleKind _kind;
        /// <summary>
        /// A negative value (-1) marks a custom style; zero or more marks a built-in one and
        /// selects its localized name.
        /// </summary>
        internal BuiltInTableStyles _builtInTableStyle;
        public string Name
        { get { return _name; } }
        public string NameLocal
        {
            // Built-in styles ask the workbook set's language package for a localized name and
            // fall back to Name when it returns null or empty; custom styles always return Name.
            get
            {
                if (BuiltIn)
                {
                    var builder = _styleStorage._workbookSet.LanguagePackage;
                    var name = builder.GetBuiltInTableStyleName(_builtInTableStyle);
                    if (!string.IsNullOrEmpty(name))
                        return name;
                }
                return Name;
            }
        }

        /// <summary>
        /// With the default -1 the style is custom and gets an empty slot array; otherwise the
        /// style storage fills the built-in slots.
        /// </summary>
        internal TableStyle(WorkbookStyleStorage styleStorage, string name, TableStyleKind kind, BuiltInTableStyles builtInTableStyle = (BuiltInTableStyles)(-1))
        {
            _styleStorage = styleStorage;
            _name = name;
            _kind = kind;
            // The assignment stores the kind marker and tests it in one step.
            if ((_builtInTableStyle = builtInTableStyle) >= 0)
            {
                styleStorage._tableStyles.InitBuiltInTableStyle(this, builtInTableStyle);
            }
            else
            {
                _tableStyleElements = Array.Empty<TableStyleElement>();
            }
        }

        #region APIs
        /// <summary>
        /// ビルトインされたテーブル スタイルかどうかを取得します。
        /// </summary>
        public bool BuiltIn => _builtInTableStyle >= 0;
        /// <summary>
        /// ピボット テーブルのスタイルとして使用できるスタイルかどうかを取得または設定します。
        /// </summary>
        public bool ShowAsAvailablePivotTableStyle
        {
            get
            {
                return (_kind & TableStyleKind.Pivot) != 0;
            }
            set
            {
                // Only the Pivot bit is changed and the other bits are kept, so one style can be
                // offered for several kinds at once.
                if (value)
                    _kind |= TableStyleKind.Pivot;
                else
                    _kind &= (TableStyleKind)~TableStyleKind.Pivot;
            }
        }
        /// <summary>
        /// スライサーのスタイルとして使用できるスタイルかどうかを取得または設定します。
        /// </summary>
        public bool ShowAsAvailableSlicerStyle
        {
            get
            {
                return (_kind & TableStyleKind.Slicer) != 0;
            }
            set
            {
                // The Slicer bit also raises the growth cap in EnsureCapacity, but clearing it
                // later never shrinks an array that has already grown.
                if (value)
                    _kind |= TableStyleKind.Slicer;
                else
                    _kind &= (TableStyleKind)~TableStyleKind.Slicer;
            }
        }
        /// <summary>
        /// テーブルのスタイルとして使用できるスタイルかどうかを取得または設定します。
        /// </summary>
        public bool ShowAsAvailableTableStyle
        {
            get
            {
                return (_kind & TableStyleKind.Table) != 0;
            }
            set
            {
                if (value)
                    _kind |= TableStyleKind.Table;
                else
                    _kind &= (TableStyleKind)~TableStyleKind.Table;
            }
        }
        /// <summary>
        /// タイムラインのスタイルとして使用できるスタイルかどうかを取得または設定します。
        /// </summary>
        public bool ShowAsAvailableTimelineStyle
        {
            get
            {
                return (_kind & TableStyleKind.Timeline) != 0;
            }
            set
            {
                if (value)
                    _kind |= TableStyleKind.Timeline;
                else
                    _kind &= (TableStyleKind)~TableStyleKind.Timeline;
            }
        }

        public override int GetHashCode()
        {
            return _name.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as TableStyle);
        }
        public bool Equals(TableStyle other)
        {
            // Styles are equal when kind, slot count and name (ignoring letter case) match and
            // every slot compares equal; the built-in marker and the owning storage are not
            // compared.
            if (other == null || _kind != other._kind || _tableStyleElements.Length != other._tableStyleElements.Length || !string.Equals(_name, other._name, StringComparison.OrdinalIgnoreCase))
                return false;
            for (int i = 0, e = _tableStyleElements.Length; i < e; i++)
            {
                if (!_tableStyleElements[i].Equals(other._tableStyleElements[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// ブックからこのスタイルを削除します。
        /// </summary>
        public void Delete()
        {
            // The public call makes no UI refresh; the ITableStyle call passes true so affected
            // tables, slicers and pivot tables are redrawn.
            Delete(false);
        }
        void Delete(bool undo = false)
        {
            // Built-in styles are never removed; the call just returns.
            if (BuiltIn) return;
            var workbookStyles = _styleStorage;
            var book = workbookStyles._workbook;
            ITableStyle defaultTableStyle = book.DefaultTableStyle;
            // The default table style is switched to "TableStyleMedium2" before the tables are
            // reassigned, so tables using this style take the new default and not this style.
            if (Equals(defaultTableStyle))
            {
                book.DefaultTableStyle = defaultTableStyle = book.TableStyles["TableStyleMedium2"];
            }
            // Filled only when undo is true; the tables are refreshed after the style has been
            // removed from the storage.
            var refreshTables = new DynamicArray<Table>(0);
            Worksheet targetSheet;
            foreach (var sheet in book._worksheets)
            {
                targetSheet = sheet;
                var tables = targetSheet._listTables;
                if (tables != null)
                {
                    for (int i = 0, count = tables.Count; i < count; i++)
                    {
                        Table table = tables[i];
                        // Reference comparison, so only tables that hold this exact instance are
                        // moved.
                        if (table.TableStyle == this)
                        {
                            table.ApplyTableStyle((TableStyle)defaultTableStyle);
                            if (undo) refreshTables.Add(table);
                        }
                    }
                }

                // As with tables, the default slicer style is replaced first so the slicers below
                // take "SlicerStyleLight1".
                if (Equals(book.DefaultSlicerStyle))
                {
                    book.DefaultSlicerStyle = book.TableStyles["SlicerStyleLight1"];
                }
                var slicerCaches = book._slicerCaches;
                if (slicerCaches != null)
                {
                    for (int i = 0, count = slicerCaches.Count; i < count; i++)
                    {
                        var slicers = (Slicers.ISlicers)slicerCaches[i];
                        for (int j = 0, scount = slicers.Count; j < scount; j++)
                        {
                            var slicer = (Slicers.Slicer)slicers[j];
                            // The slicer collections are workbook-wide, so a slicer that was
                            // already moved no longer matches.
                            if (slicer.Style == this)
                            {
                                slicer.Style = (TableStyle)book.DefaultSlicerStyle;
                                if (undo) slicer.NotifyUI(layout: true);
                            }
                        }
                    }
                }

                // The default pivot style is replaced first so the pivot tables below take
                // "PivotStyleLight16".
                if (Equals(book.DefaultPivotTableStyle))
                {
                    book.DefaultPivotTableStyle = book.TableStyles["PivotStyleLight16"];
                }
                var pivotCaches = book.PivotCaches;
                if (pivotCaches != null)
                {
                    for (int i = 0, count = pivotCaches.Count; i < count; i++)
                    {
                        var cacheDefinition = pivotCaches[i];
                        for (int j = 0, pivotCount = cacheDefinition.Count; j < pivotCount; j++)
                        {
                            var pivotTable = (PivotTables.IPivotTable)cacheDefinition.GetPivotTable(j);
                            if (pivotTable.TableStyle == this)
                            {
                                var table = (SpreadsheetPivotTable)pivotTable;
                                // Set through TableStyleInternal; with undo true the UI is
                                // notified without going to the calc engine.
                                table.TableStyleInternal = (TableStyle)book.DefaultPivotTableStyle;
                                if (undo) table.NotifyUI(notifyCalcEngine: false);
                            }
                        }
                    }
                }
            }
            // Removal comes only after every user was moved off the style; clearing _styleStorage
            // then detaches this instance from the workbook.
            workbookStyles._tableStyles.RemoveByName(_name);
            _styleStorage = null;
            // Reads the DynamicArray's count and backing array directly and passes each table's
            // range by reference for the redraw.
            int refreshTablesCount = refreshTables._size;
            if (refreshTablesCount != 0)
            {
                var refreshTablesInternal = refreshTables._innerArray;
                for (int i = 0; i < refreshTablesCount; i++)
                {
                    refreshTablesInternal[i].Worksheet.RefreshUI(ref refreshTablesInternal[i]._rangeRef);
                }
            }
        }
        void ITableStyle.Delete() => Delete(undo: true);

        public TableStyle Duplicate(string name)
        {
            // A null or empty name gets a unique name built from this one; a name already in use
            // makes the method return null and nothing is created.
            var styles = _styleStorage.TableStyles;
            if (string.IsNullOrEmpty(name))
                name = styles.GenerateUniqueName(_name);
            else
            if (styles[name] != null) return null;

            // The constructor is called without the built-in marker, so it makes no built-in slots
            // and the copy's slots come from this style.
            var cloned = new TableStyle(_styleStorage, name, _kind);
            // A copy of a built-in style is always custom and therefore editable.
            cloned._builtInTableStyle = (BuiltInTableStyles)(-1);

            var tableStyleElements = ArrayHelper.Clone(_tableStyleElements);
            var dxfs = _styleStorage._differentialFormats;
            var extendDxfs = _styleStorage._extendDxfs;

            for (int i = 0; i < tableStyleElements.Length; i++)
            {
                // Each copied slot is linked to the new style so its setters and Formatting reach
                // the copy's array.
                tableStyleElements[i]._tableStyle = cloned;
                {
                    // DxfId prefers the id of a live format wrapper over the cached field, so the
                    // copy stores the current id.
                    var dxfId = tableStyleElements[i].DxfId;
                    tableStyleElements[i]._dxfId = dxfId;
                    if (dxfId != int.MinValue)
                    {
                        // Both styles now share the same format id in the same storage, so the
                        // count is raised to let each style release it on its own.
                        if (IsUseExtendDxf(tableStyleElements[i]._type))
                        {
                            extendDxfs.IncreaseRefCount(dxfId);
                        }
                        else
                        {
                            dxfs.IncreaseRefCount(dxfId);
                        }
                    }
                    // The wrapper is not shared; the copy builds its own on the first Formatting
                    // access.
                    tableStyleElements[i]._dxf = null;
                }
            }
            cloned._tableStyleElements = tableStyleElements;
            styles.Append(cloned);
            return cloned;
        }

        public TableStyle Clone(Workbook targetWorkbook)
        {
            return Clone(targetWorkbook._styles._workbookStyleStorage);
        }
        #endregion

        #region Internal
        internal TableStyle Clone(WorkbookStyleStorage targetStyleStorage)
        {
            var source = _styleStorage;
            // Cloning into the same storage is just Duplicate with a generated name.
            if (targetStyleStorage == source) return Duplicate(null);

            var targetTableStyles = targetStyleStorage.TableStyles;
            var targetDxfs = targetStyleStorage._differentialFormats;
            var targetExtendDxfs = targetStyleStorage._extendDxfs;

            var sourceDxfs = source._differentialFormats;
            var sourceExtendDxfs = source._extendDxfs;

            // The name is always made unique in the target, even if the source name is free there.
            var cloned = new TableStyle(targetStyleStorage, targetTableStyles.GenerateUniqueName(_name), _kind);
            // Unlike Duplicate, the built-in marker is kept; InitBuiltInTableStyle still does not
            // run because the constructor got -1.
            cloned._builtInTableStyle = _builtInTableStyle;

            var tableStyleElements = _tableStyleElements;
            var clonedTableStyleElements = ArrayHelper.Clone(tableStyleElements);

            for (int i = 0; i < tableStyleElements.Length; i++)
            {
                clonedTableStyleElements[i]._tableStyle = cloned;
                // The id is read from the source slot; Import copies that format from the source
                // storage into the target and returns its id there, which is then stored and
                // counted.
                var dxfId = tableStyleElements[i].DxfId;
                if (dxfId != int.MinValue)
                {
                    if (IsUseExtendDxf(tableStyleElements[i]._type))
                    {
                        targetExtendDxfs.IncreaseRefCount(clonedTableStyleElements[i]._dxfId = targetExtendDxfs.Import(sourceExtendDxfs, dxfId));
                        clonedTableStyleElements[i]._dxf = null;
                    }
                    else
                    {
                        targetDxfs.IncreaseRefCount(clonedTableStyleElements[i]._dxfId = targetDxfs.Import(sourceDxfs, dxfId));

                        clonedTableStyleElements[i]._dxf = null;
                    }
                }
                else
                {
                    // Slots without a format keep the no-format marker int.MinValue.
                    clonedTableStyleElements[i]._dxfId = int.MinValue;
                    clonedTableStyleElements[i]._dxf = null;
                }
            }
            cloned._tableStyleElements = clonedTableStyleElements;
            targetTableStyles.Append(cloned);
            return cloned;
        }

        internal static bool IsUseExtendDxf(TabularStyleElementType type)
        {
            // Element types above 27 have their formats in the extended storage. Example: type 28
            // uses _extendDxfs, and type 27 uses _differentialFormats.
            return (int)type > 27;
        }
        #endregion

        #region ITableStyle

        ITableStyle ITableStyle.Duplicate(string name) => Duplicate(name);

        public TableStyleElement this[TableStyleElementType type]
        {
            get { return this[(TabularStyleElementType)type]; }
        }
        internal TableStyleElement this[TabularStyleElementType type]
        {
            // Reading an element may grow the array and stamp the slot's type so that later writes
            // on the returned copy find their slot. Example: a new custom style asked for index 3
            // gets a 4-slot array and slot 3 typed; slots 0 to 2 stay undefined.
            get
            {
                var index = (int)type;
                if (index >= _tableStyleElements.Length)
                {
                    EnsureCapacity(index);
                    _tableStyleElements[index]._type = type;
                }
                else
                {
                    if (_tableStyleElements[index]._type == TableStyleElement.TabularUndefinedType)
                        _tableStyleElements[index]._type = type;
                }
                return _tableStyleElements[index];
            }
        }

        ITableStyleElements ITableStyle.TableStyleElements => this;

        #endregion
        internal bool IsDefined(TableStyleElementType type)
        {
            // Slots beyond the array and slots never reached through the indexer both count as
            // undefined.
            int index = (int)type;
            return index < _tableStyleElements.Length && _tableStyleElements[index]._type != TableStyleElement.TabularUndefinedType;
        }
        internal void EnsureCapacity(int index)
        {
            int origArrayLength = _tableStyleElements == null ? 0 : _tableStyleElements.Length;
            int max;
            // Slicer is checked before Pivot, so a style with both flags gets the larger cap of
            // 35.
            if (ShowAsAvailableSlicerStyle)
            {
                max = 35;
            }
            else if (ShowAsAvailablePivotTableStyle)
            {
                max = 27;
            }
            else
            {
                max = 14;
            }
            // Growth doubles the array but clamps it to max + 1 slots for the style's kind unless
            // index needs more, and never shrinks below index + 1 on the first allocation.
            // Example: a plain table style with 4 slots asked for index 6 grows to
            // min(max(7, 8), 15) = 8; at 10 slots it would go to 15.
            System.Array.Resize(ref _tableStyleElements, origArrayLength == 0 ? index + 1 : Math.Max(index + 1, Math.Min(Math.Max(index + 1, origArrayLength << 1), max + 1)));
            // New slots start as the empty element, with no format and stripe size 1, linked to
            // this style.
            for (int i = origArrayLength; i < _tableStyleElements.Length; i++)
            {
                _tableStyleElements[i] = TableStyleElement.EmptyInternal;
                _tableStyleElements[i]._tableStyle = this;
            }
        }

        #region CopyableElement メンバー

        CopyableElement CopyableElement.Clone()
        {
            // The copy has no storage and is custom; its copied slots are not relinked to it here,
            // unlike in Duplicate and Clone.
            var tableStyle = new TableStyle(null, _name, _kind);
            tableStyle._tableStyleElements = ArrayHelper.Clone(_tableStyleElements);

            return tableStyle;
        }

        #endregion

        #region ITableStyleElements

        /// <summary>
        /// Always reports 36 whatever the style's kind.
        /// </summary>
        int ITableStyleElements.Count => TableStyleElement.MAX_TABLE_STYLE_ELEMENTS;

        ITableStyleElement ITableStyleElements.this[TableStyleElementType index]
        {
            // Indexes 0 to 14 are always available, 15 to 27 need Pivot, 28 to 35 need Slicer and
            // above 35 need Timeline; otherwise null. Example: index 20 on a table-only style
            // gives null. Each call makes a new wrapper.
            get
            {
                int i = (int)index;
                if (i > 35)
                {
                    if ((_kind & TableStyleKind.Timeline) == 0)
                    {
                        return null;
                    }
                }
                else if (i > 27)
                {
                    if ((_kind & TableStyleKind.Slicer) == 0)
                    {
                        return null;
                    }
                }
                else if (i > 14)
                {
                    if ((_kind & TableStyleKind.Pivot) == 0)
                    {
                        return null;
                    }
                }
                return new TableStyleElementImpl(this, index);
            }
        }

        #endregion

        #region 枠線反映
        internal void GetApplyBorderTableStyleElementType(BorderSides applyBorderSides, ref TabularStyleElementType[] tableStyleElementTypes, TabularStyleElementType currentTableStyleElementType)
        {
            // The array is created on the first call with all four entries undefined; entries are
            // left, top, right and bottom.
            if (tableStyleElementTypes == null)
            {
                tableStyleElementTypes = new TabularStyleElementType[4]
                {
                    TableStyleElement.TabularUndefinedType,
                    TableStyleElement.TabularUndefinedType,
                    TableStyleElement.TabularUndefinedType,
                    TableStyleElement.TabularUndefinedType,
                };
            }
            // Each painted side records the element type that supplied it; a later call for the
            // same side overwrites the earlier one.
            if ((applyBorderSides & BorderSides.Left) != 0)
            {
                tableStyleElementTypes[0] = currentTableStyleElementType;
            }
            if ((applyBorderSides & BorderSides.Top) != 0)
            {
                tableStyleElementTypes[1] = currentTableStyleElementType;
            }
            if ((applyBorderSides & BorderSides.Right) != 0)
            {
                tableStyleElementTypes[2] = currentTableStyleElementType;
            }
            if ((applyBorderSides & BorderSides.Bottom) != 0)
            {
                tableStyleElementTypes[3] = currentTableStyleElementType;
            }
        }

        internal virtual void ComposeTabularElementType(TabularStyleElementType type, BorderSides paintingBorderSides, ref TabularStyleElementType[] tableStyleElementTypes, TabularStyleElementType currentTableStyleElementType, ref StyleFormat result)
        {
            // Indexes the array directly without growing it, so the type must already have a slot;
            // Formatting creates the format wrapper if it is missing.
            var tableStyleElement = _tableStyleElements[(int)type];
            var dxf = tableStyleElement.Formatting;

            BorderSides targetSides;
            Styles.Composite(ref result, dxf, out targetSides, paintingBorderSides, false);

            // When Composite reports no border sides from this element, the side record is left
            // unchanged.
            if (targetSides == BorderSides.None)
                return;

            GetApplyBorderTableStyleElementType(targetSides, ref tableStyleElementTypes, currentTableStyleElementType);
        }

        internal virtual bool HasTabularStyleElementType(TabularStyleElementType type)
        {
            var tableStyleElement = _tableStyleElements[(int)type];
            // A slot holds a format exactly when its id is not int.MinValue.
            return tableStyleElement.DxfId != int.MinValue;
        }
        #endregion

        #region GradientFillEffect
        public GradientFillEffect GetGradientFillEffect(TableStyleElementType element)
        {
            // Direct indexing again needs an existing slot; a gradient fill is looked up by its
            // effect id in the storage, and any other fill gives GradientFillEffect.Empty.
            var tableStyleElement = _tableStyleElements[(int)element];
            var dxf = tableStyleElement.Formatting;
            if (dxf.Fill.HasGradientEffect)
            {
                return _styleStorage._gradientFillEffects.Get(dxf.Fill._gradientEffectId);
            }
            return GradientFillEffect.Empty;
        }
        #endregion


        internal DifferentialFormatStorage GetDxfStorage(TabularStyleElementType type)
        {
            // Same split as IsUseExtendDxf: types above 27 go to the extended storage.
            if (!IsUseExtendDxf(type)) return _styleStorage._differentialFormats;
            return _styleStorage._extendDxfs;
        }
        internal DifferentialFormatStorage GetDxfStorage(TableStyleElementType type)
        {
            return GetDxfStorage((TabularStyleElementType)type);
        }
    }

    /// <summary>
    /// Elements are handed out as copies from the owner's array, so each write also goes to the
    /// owner's slot chosen by _type.
    /// </summary>
    public struct TableStyleElement : IEquatable<TableStyleElement>
    {
        public const TableStyleElementType UndefinedType = (TableStyleElementType)255;

        /// <summary>
        /// One more than the highest element index 35 used by the ITableStyleElements indexer.
        /// </summary>
        internal const int MAX_TABLE_STYLE_ELEMENTS = 36;

        /// <summary>
        /// Value 255 marks a slot that no element type has claimed yet.
        /// </summary>
        internal const TabularStyleElementType TabularUndefinedType = (TabularStyleElementType)255;
        internal static TableStyleElement EmptyInternal;

        internal TableStyle _tableStyle;

        internal DifferentialFormat _dxf;
        internal TabularStyleElementType _type;
        internal int _size;
        internal int _dxfId;

        /// <summary>
        /// The shared empty element has stripe size 1 and the no-format id int.MinValue.
        /// </summary>
        static TableStyleElement()
        {
            EmptyInternal._type = TabularUndefinedType;
            EmptyInternal._size = 1;
            EmptyInternal._dxfId = int.MinValue;
        }
        internal int DxfId
        {
            get { return _dxf == null ? _dxfId : _dxf._dxfId; }
        }
        public int StripeSize
        {
            get { return _size; }
            // Ignored for built-in styles; the value is written to this copy and to the owner's
            // slot, and a copy without an owner style fails here.
            set
            {
                if (!_tableStyle.BuiltIn)
                {
                    _size = value;
                    _tableStyle._tableStyleElements[(int)_type]._size = value;
                }
            }
        }

        public DifferentialFormat Formatting
        {
            get
            {
                // The wrapper is created once per slot, for the slot's stored id, in the storage
                // that matches its type, and cached in the owner's slot, so every copy of the
                // element gets the same object.
                var type = (int)_type;
                var tableStyleElements = _tableStyle._tableStyleElements;
                if (tableStyleElements[type]._dxf == null)
                {
                    var dxfs = _tableStyle.GetDxfStorage(tableStyleElements[type]._type);
                    var dxf = new DifferentialFormat(dxfs, tableStyleElements[type]._dxfId);
                    tableStyleElements[type]._dxf = dxf;
                    return dxf;
                }
                return _tableStyle._tableStyleElements[type]._dxf;
            }
        }
        public void Clear()
        {
            var type = (int)_type;
            var tableStyleElements = _tableStyle._tableStyleElements;
            var dxf = tableStyleElements[type]._dxf;
            // Clearing the wrapper empties the formatting it holds before the slot is reset.
            if (dxf != null)
                dxf.Clear();
            // The slot goes back to the empty element, with its owner link set again so later
            // setters through this slot can reach the style.
            tableStyleElements[type] = EmptyInternal;
            tableStyleElements[type]._tableStyle = _tableStyle;
        }

        public override bool Equals(object obj)
        {
            return obj is TableStyleElement && Equals((TableStyleElement)obj);
        }
        public bool Equals(TableStyleElement other)
        {
            // Two undefined slots are equal whatever their id and size; defined slots need the
            // same type, cached id and stripe size.
            return _type == other._type && (_type == TabularUndefinedType || _dxfId == other._dxfId && _size == other._size);
        }
        public override int GetHashCode()
        {
            // Hashing by type alone matches Equals, since equal elements always share a type.
            return (int)_type;
        }
    }

}
