#if !TEST

using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet
{
    public partial class Worksheet : WorksheetBase, ISheet, IOutline, IProtection, ICalcWorksheet, IStructuredObject, IWorksheet, IChart, IComments, ICommentsThreaded, IAutoFilterOwner, IHyperlinks, IPanes, ISortOwner
    {
        #region Private

        #region SheetCellClick Event

        public void OnCellClick(int row, int column)
        {
            if (cellClick != null)
            {
                CellClickEventArgs args = new CellClickEventArgs(this, row, column);
                cellClick(this, args);
            }

            this.Workbook.OnSheetCellClick(this, row, column);
        }
        #endregion

        #region SelectionChange Event

        public void FireSelectionChange()
        {
            if (selectionChangeHandler != null)
            {
                Reference[] selections = this.View.GetSelections(false);
                if (selections != null && selections.Length != 0)
                {
                    IRange target = selections.Length == 1
                        ? (IRange)new Spreadsheet.API.Range(this, selections[0])
                        : new Spreadsheet.API.MultiRange(this, selections, 0, 0);
                    if (selectionChangeHandler != null)
                    {
                        SelectionChangeEventArgs args = new SelectionChangeEventArgs(this, target);
                        selectionChangeHandler(this, args);
                    }
                }
            }

            this.Workbook.FireSelectionChange(this);
        }

        #endregion

        #region WorksheetBeforeDoubleClick

        event EventHandler<BeforeDoubleClickEventArgs> IWorksheet.BeforeDoubleClick { 
            add
            {
                beforeDoubleClick += value;
            }
            remove
            {
                beforeDoubleClick -= value;
            }
        }

        public bool OnBeforeDoubleClick(int row, int column)
        {
            bool handled = false;
            if (beforeDoubleClick != null)
            {
                BeforeDoubleClickEventArgs args = new BeforeDoubleClickEventArgs(this, row, column);
                beforeDoubleClick(this, args);
                handled = args.Cancel;
            }
            return this.Workbook.OnSheetBeforeDoubleClick(this, row, column) || handled;
        }
        #endregion

        #endregion

        #region Public

        internal virtual bool IsColorFilterPluginsAvailable() { return false; }
        internal virtual bool ShrinkColorFilterBoundary(int column, ref int row, ref int row2) { return true; }
        internal void ApplyColorFilterPlugins(int column, int row, int row2, bool isFill, ref ColorFilter.ColorFilterChunkData chunkData, IndexBitmap filterOutList)
        {
            Workbook workbook = this._workbook;
            Styles currentStyles = workbook._styles;
            WorkbookStyleStorage workbookStyles = currentStyles._workbookStyleStorage;
            FillLookupContext fillContext;
            fillContext.Row = row;
            fillContext.Column = column;
            fillContext.StyleStorage = _styleStorage;
            fillContext.StyleDataTable = workbookStyles._styleDatas;
            fillContext.FillTable = workbookStyles._fills;

            bool isCf = _formatConditions != null && _formatConditions._objLength != 0;
            bool isCp = IsColorFilterPluginsAvailable();
            if (isCf || isCp)
            {
                ColorManager cm = this._workbookSet._colorManager;
                StyleFormat styleFormat = StyleFormat.EmptyInternal;
                bool filteredFormBgPattern, filterpatternSolid;
                bool filterutPatternType0 = false;
                Color filteredPatternColor, filteredBackgroundColor, filteredFontColor;
                int filteredfillIdOrcolor = (int)chunkData.filteredFillIdOrColorArgb;
                Fill filteredFill = chunkData.FilteredFill;
                if (isFill)
                {
                    filteredFontColor = Color.EmptyInternal;
                    if (filteredFill._gradientEffectId == int.MinValue)
                    {
                        filteredPatternColor = filteredFill._patternColor;
                        filteredFormBgPattern = false;
                        if (filterpatternSolid = filteredFill._patternType == PatternType.Solid)
                            filteredBackgroundColor = Color.EmptyInternal;
                        else if (filterutPatternType0 = (short)filteredFill._patternType <= 0)
                        {
                            filterutPatternType0 = true;
                            filteredBackgroundColor = Color.EmptyInternal;
                        }
                        else
                            filteredBackgroundColor = filteredFill._backgroundColor;
                    }
                    else
                    {
                        filteredBackgroundColor = filteredPatternColor = Color.EmptyInternal;
                        filteredFormBgPattern = true;
                        filterpatternSolid = false;
                    }
                }
                else
                {
                    filteredFontColor = cm.ToArgbColor(workbook, workbook.Styles.NormalStyle._font._color);
                    filteredPatternColor = Color.FromArgb(filteredfillIdOrcolor);
                    filteredBackgroundColor = Color.EmptyInternal;
                    filteredFormBgPattern = false;
                    filterpatternSolid = false;
                }

                MatchData matchData = MatchData.Create();
                matchData.SetContextCell(this, -1, column);

                ConditionalFormatting[] formattings = isCf ? _formatConditions._objList : null;
                RTree<long> tree;
                RTree<long>.RTreeNode[] sprees;
                long[] rangeIndexSpaces;
                if (isCf) { tree = _formatConditions._rTree; sprees = tree._nodes; rangeIndexSpaces = tree._values; } else { tree = null; sprees = null; rangeIndexSpaces = null; }

                const int MaxStylishRuleType = 15;
                int col = column, row3;
                int[] affectedSplitableObjectIndexes = null;
                while (true)
                {
                    if (isCp)
                    {
                        row3 = row;
                        int row2_cpt = row2;
                        if (!ShrinkColorFilterBoundary(column, ref row3, ref row2_cpt))
                            isCp = false;
                        if (row3 != row)
                        {
                            if (isCf)
                            {
                                int oldCol = column;
                                tree.ShrinkBoundary(ref column, ref row, ref col, ref row2);

                                // 既影响样式，又影响颜色过滤列表
                                if (column <= col)
                                {
                                    if (isCp)
                                    {
                                        if (row2 >= row)
                                        {
                                            if (row > row3)
                                                row = row3;
                                            if (row2 < row2_cpt)
                                                row2 = row2_cpt;
                                        }
                                        else
                                        {
                                            column = col = oldCol;
                                            row = row3;
                                            row2 = row2_cpt;
                                        }
                                    }
                                }
                                else if (isCp)
                                {
                                    isCf = false;
                                    column = col = oldCol;
                                    row = row3;
                                    row2 = row2_cpt;
                                }
                            }
                            else
                            {
                                row = row3;
                                row2 = row2_cpt;
                            }
                        }
                    }
                    else if (tree != null)
                        tree.ShrinkBoundary(ref column, ref row, ref col, ref row2);

                    bool restart = false;
                    if (column <= col && (isCf | isCp))
                    {
                        while (row <= row2)
                        {
                            bool cellResolved = false;
                            int affectedSplitableObjectCount;
                            if (isCf)
                                affectedSplitableObjectIndexes = _formatConditions.GetAffectedSplitableObjectIndexes(row, column, row, column, out affectedSplitableObjectCount);
                            else
                                affectedSplitableObjectCount = 0;
                            if (affectedSplitableObjectCount != 0)
                            {
                                ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalItemDetails[] items = EmptyArray<ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalItemDetails>.Instance;
                                int itemCount = 0;
                                for (int i = 0; i < affectedSplitableObjectCount; i++)
                                {
                                    long key = rangeIndexSpaces[sprees[affectedSplitableObjectIndexes[i]].Index];
                                    int index = (int)(key >> 32);
                                    CfRule[] rules = formattings[index]._items;
                                    for (int j = 0, len = formattings[index]._itemLength; j < len; j++)
                                    {
                                        if ((int)rules[j]._ruleType <= MaxStylishRuleType || (rules[j]._ruleType == BaseFormatConditionType.Custom && rules[j]._stylish))
                                        {
                                            if (itemCount == items.Length)
                                                Array.Resize(ref items, Math.Max(4, itemCount << 1));

                                            items[itemCount].Item = rules[j];
                                            items[itemCount].SplitableObject = formattings[index];
                                            items[itemCount].RangeIndex = (int)key;
                                            items[itemCount].ItemIndex = j;
                                            itemCount++;
                                        }
                                    }
                                }
                                switch (itemCount)
                                {
                                    case 0:
                                    case 1:
                                        break;
                                    default:
                                        Array.Sort(items, 0, itemCount, ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalItemDetails.PriorityComparer);
                                        break;
                                }

                                bool isStyleChanged = false;
                                bool isDifApplied = false;
                                matchData._contextRow = row;
                                matchData._refreshCellRawValue = true;
                                matchData._refreshCellValue = true;
                                for (int i = itemCount - 1; i >= 0; i--)
                                {
                                    CfRule rule = items[i].Item;
                                    if (rule._stylish)
                                    {
                                        matchData._itemIndex = items[i].ItemIndex;
                                        matchData._rangeIndex = items[i].RangeIndex;
                                        matchData._splitableObj = items[i].SplitableObject;
                                        if (rule.IsMatchedInternal(ref matchData))
                                        {
                                            if (!isDifApplied)
                                            {
                                                if (isFill)
                                                {
                                                    fillContext.Row = row;
                                                    fillContext.Column = column;
                                                    styleFormat.Fill = GetCellFill(false, ref fillContext);
                                                }
                                                else
                                                    styleFormat._font._color = Color.EmptyInternal;
                                                isDifApplied = true;
                                            }
                                            rule.ApplyFormat(ref matchData, ref styleFormat);
                                            isStyleChanged = true;
                                            if (rule.StopIfTrue) break;
                                        }
                                    }
                                }
                                if (isDifApplied)
                                {
                                    if (isFill)
                                    {
                                        if (filteredFormBgPattern)
                                        {
                                            if (styleFormat._fill._gradientEffectId != filteredFill._gradientEffectId)
                                                filterOutList.Set(row);
                                            else
                                                filterOutList.Clear(row);
                                        }
                                        else
                                        {
                                            styleFormat._fill.GenerateAutoColors();
                                            if (filterpatternSolid)
                                            {
                                                if (styleFormat._fill._patternType == PatternType.Solid)
                                                {
                                                    if (cm.ToArgbColor(workbook, styleFormat._fill._patternColor)._value != filteredPatternColor._value)
                                                        filterOutList.Set(row);
                                                    else
                                                        filterOutList.Clear(row);
                                                }
                                                else
                                                    filterOutList.Set(row);
                                            }
                                            else if (filterutPatternType0)
                                            {
                                                if ((short)styleFormat._fill._patternType <= 0)
                                                    filterOutList.Clear(row);
                                                else
                                                    filterOutList.Set(row);
                                            }
                                            else if (styleFormat._fill._patternType != filteredFill._patternType)
                                                filterOutList.Set(row);
                                            else if (cm.ToArgbColor(workbook, styleFormat._fill._patternColor)._value != filteredPatternColor._value
                                                        || cm.ToArgbColor(workbook, styleFormat._fill._backgroundColor)._value != filteredBackgroundColor._value)
                                                filterOutList.Set(row);
                                            else
                                                filterOutList.Clear(row);
                                        }
                                    }
                                    else if (!styleFormat._font._color.IsEmpty())
                                    {
                                        Color color = cm.ToArgbColor(workbook, styleFormat._font._color);
                                        if (color._value == filteredPatternColor._value || (filteredPatternColor.IsAutoColor() && color._value == filteredFontColor._value))
                                            filterOutList.Clear(row);
                                        else
                                            filterOutList.Set(row);
                                    }
                                }

                                cellResolved = !isCp || isStyleChanged;
                            }
                            if (!cellResolved && isCp)
                            {
                                if (isFill)
                                {
                                    Fill fill = GetAboveCellFilteringFill(row, column);
                                    if (!fill.IsEmpty())
                                    {
                                        if (cm.ToArgbColor(workbook, fill._patternColor)._value != filteredPatternColor._value)
                                            filterOutList.Set(row);
                                        else
                                            filterOutList.Clear(row);
                                        cellResolved = true;
                                    }
                                }
                                else
                                {
                                    Color fontCol = GetAboveCellFilteringFontColor(row, column);
                                    fontCol = cm.ToArgbColor(workbook, fontCol);
                                    if (!fontCol.IsEmpty())
                                    {
                                        if (fontCol._value == filteredPatternColor._value || (filteredPatternColor.IsAutoColor() && fontCol._value == filteredFontColor._value))
                                            filterOutList.Clear(row);
                                        else
                                            filterOutList.Set(row);
                                        cellResolved = true;
                                    }
                                }
                            }
                            row++;
                            if (!cellResolved)
                            {
                                restart = true;
                                break;
                            }
                        }
                    }
                    if (!restart)
                        break;
                }
            }
        }

        internal virtual int GetSheetNumberFormatId() { return _workbook._styles._workbookStyleStorage._normalStyleData._numberFormatID; }
        internal virtual Fill GetAboveCellFilteringFill(int row, int column) { return Fill.EmptyInternal; }
        internal virtual Color GetAboveCellFilteringFontColor(int row, int column) { return Color.EmptyInternal; }
        #endregion

        #region IHyperlinks

        IHyperlink IHyperlinks.this[int index]
        {
            get
            {
                if (index >= 0)
                {
                    int nShapeHyperlinkCount = _drawing == null ? 0 : _drawing.HyperlinkCount;
                    if (index < nShapeHyperlinkCount)
                    {
                        return new HyperlinkImpl(this, _drawing.GetHyperlinkShape(index));
                    }
                    else
                    {
                        index -= nShapeHyperlinkCount;
                        CellMatrix<Hyperlink> hls = this._hyperlinks;
                        if (hls != null)
                        {
                            int row, column;
                            Hyperlink entity = hls.GetFlattenIndex(index, out row, out column);
                            Reference[] refs = null;
                            int refCount = 0;
                            this._hyperlinkRanges.FindInternal(row, column, row, column, ref refs, ref refCount);
                            if (refCount == 1)
                            {
                                return new HyperlinkImpl(this, row, column, refs[0].Row2, refs[0].Column2, entity);
                            }
                            else
                            {
                                this._hyperlinkRanges.FindInternal(0, 0, this._rowCount - 1, this._columnCount - 1, ref refs, ref refCount);
                                entity = GetHyperlink(refs[index].Row, refs[index].Column);
                                return new HyperlinkImpl(this, refs[index].Row, refs[index].Column,
                                    refs[index].Row2, refs[index].Column2, entity);
                            }
                        }
                    }
                }

                return null;
            }
        }

        IHyperlinks IWorksheet.Hyperlinks
        {
            get
            {
                return this;
            }
        }

        int IHyperlinks.Count
        {
            get
            {
                CellMatrix<Hyperlink> hls = this._hyperlinks;
                int cellHyperlinkCount = hls == null ? 0 : hls.ElementCount;
                WorksheetDrawing sd = this._drawing;
                if (sd != null)
                {
                    return cellHyperlinkCount + sd.HyperlinkCount;
                }
                return cellHyperlinkCount;
            }
        }

        #region Add Hyperlink
        IHyperlink IHyperlinks.Add(IShape shape, string address, string subAddress, string screenTip)
        {
            var shp = (Drawing.Shape)shape;
            this._drawing.AddHyperlink(shp, this.AddHyperlink(shp, address, subAddress, screenTip));
            return new HyperlinkImpl(this, shp);
        }

        IHyperlink IHyperlinks.Add(int row, int column, string address, string subAddress, string screenTip, string display)
        {
            return new HyperlinkImpl(this, row, column, row, column, this.AddHyperlink(row, column, row, column, address, subAddress, screenTip, display, true, true, true));
        }

        IHyperlink IHyperlinks.Add(int row, int column, int row2, int column2, string address, string subAddress, string screenTip, string display)
        {
            return new HyperlinkImpl(this, row, column, row2, column2, this.AddHyperlink(row, column, row2, column2, address, subAddress, screenTip, display, true, true, true));
        }

        IHyperlink IHyperlinks.Add(string anchor, string address, string subAddress, string screenTip, string display)
        {
            RangeReference refInfo;
            Worksheet sheet;
            if (UIHelper.ParseRangeReference(this, 0, 0, anchor, true, false, out refInfo, out sheet) || UIHelper.ParseRangeReference(this, 0, 0, anchor, false, false, out refInfo, out sheet))
            {
                if (sheet == null || object.ReferenceEquals(sheet, this))
                {
                    if (refInfo._bottomRight.IsEmpty())
                        refInfo._bottomRight = refInfo._topLeft;
                    this.RefineAccessibleRangeReference(ref refInfo);
                    return new HyperlinkImpl(this, refInfo.Row, refInfo.Column, refInfo.Row2, refInfo.Column2, this.AddHyperlink(refInfo.Row, refInfo.Column, refInfo.Row2, refInfo.Column2, address, subAddress, screenTip, display, true, true, true));
                }
            }
            return null;
        }

        internal Hyperlink AddHyperlink(Shape shape, string address, string subAddress, string screenTip)
        {
            Hyperlink hl = new Hyperlink(HyperlinkType.Shape)
            {
                Address = address,
                SubAddress = subAddress,
                ScreenTip = screenTip,
            };
            this._drawing.AddHyperlink(shape, hl);
            return hl;
        }

        internal Hyperlink AddHyperlink(int row, int column, int row2, int column2, string address, string subAddress, string screenTip, string display, bool applyStyle, bool notifyUI, bool changeCellValue = false)
        {
            Workbook wb = this._workbook;
            if (string.IsNullOrEmpty(subAddress) && !string.IsNullOrEmpty(address) && address.StartsWith("#"))
            {
                subAddress = address.Substring(1);
                address = null;
            }

            // 修饰地址
            if (!string.IsNullOrEmpty(subAddress))
            {
                if (string.IsNullOrEmpty(address))
                {
                    if (subAddress.StartsWith("spread://", StringComparison.OrdinalIgnoreCase))
                    {
                        if (subAddress.Length == 9)
                            return null;
                        subAddress = subAddress.Substring(9);

                        //优先考虑名称
                        var definedNames = wb._names;
                        DefinedName definedName = null;
                        if (definedNames != null)
                        {
                            definedName = definedNames.GetInternal(subAddress, this);
                            if (definedName == null)
                            {
                                definedName = definedNames.GetInternal(subAddress, null);
                            }
                        }

                        if (definedName != null)
                        {
                            subAddress = definedName._worksheet == null ? definedName.Name : definedName._worksheet.Name + '!' + definedName.Name;
                        }
                        else
                        {
                            //再考虑单元格引用
                            bool isA1Format = _workbookSet._calcEngine.IsA1Reference;
                            WorksheetReference worksheetReference = UIHelper.ParseReference(this, row, column, subAddress, isA1Format);
                            if (worksheetReference.IsValid(false))
                            {
                                subAddress = UIHelper.GetAddress(worksheetReference, false, isA1Format);
                            }
                            else
                            {
                                return null;//地址是无效的
                            }
                        }
                    }
                }
                else if (!address.EndsWith("/"))
                    address += '/';
            }

            CellMatrix<Hyperlink> hls = this._hyperlinks;
            if (hls == null)
            {
                this._hyperlinks = hls = new CellMatrix<Hyperlink>();
                this._hyperlinkRanges = new MergedCellStorage(16);
            }

            Hyperlink hyperlink = new Hyperlink(HyperlinkType.Range) { Address = address, SubAddress = subAddress, ScreenTip = screenTip, _insertedOrder = this._lastHyperlinkInsertedOrder++ };
            // 修改显示文本
            if (string.IsNullOrEmpty(display) && this.GetExpression(row, column) == null)
            {
                object v = this.GetValue(row, column);
                if (v == null || (v is string && ((string)v).Length == 0))
                {
                    display = hyperlink.BuildTextToDisplay();
                }
            }

            if (!string.IsNullOrEmpty(display))
            {
                if (changeCellValue)
                {
                    PrimitiveValue v = null;
                    int styles;
                    Expression expr;
                    if (UIHelper.ParseInput(this, display, default(bool?), row, column, ref v, out expr, out styles, ParseInputMode.SetHyperlink, false))
                    {
                        this.SetValue(row, column, v, true, true);
                        this._styleStorage.SetNumberFormat(row, column, styles);
                    }
                    else
                    {
                        this.SetValue(row, column, display);
                    }
                }
            }

            this.AddHyperlink(row, column, row2, column2, hyperlink);
            bool styleApplied = false;
            if (applyStyle)
            {
                int hyperStyleDataID = wb._styles.GetNamedStyleDataID(BuiltInStyle.Hyperlink);
                if (hyperStyleDataID >= 0)
                {
                    ((Spreadsheet.API.Range)this.Cells[row, column, row2, column2]).ApplyNamedStyle(hyperStyleDataID, true, notifyUI);
                    styleApplied = true;
                }
            }
            if (!styleApplied)
            {
                this.NotifyPaintingChange2CalcEngine(row, column, row2, column2, false);
            }

            if (notifyUI)
            {
                this.NotifyUIManager(row, column, row2, column2, ActionCategory.Layout | ActionCategory.Hyperlink, true, false);
            }

            return hyperlink;
        }

        internal void AddHyperlink(int row, int column, int row2, int column2, Hyperlink hyperlink)
        {
            CellMatrix<Hyperlink> hls = this._hyperlinks;
            if (hls == null)
            {
                this._hyperlinks = hls = new CellMatrix<Hyperlink>();
                this._hyperlinkRanges = new MergedCellStorage(16);
            }

            hls[row, column] = hyperlink;
            this._hyperlinkRanges.Merge(row, column, row2, column2);
        }
        #endregion

        #region Remove Hyperlink
        internal bool RemoveHyperlink(int row, int column, int row2, int column2, bool clearStyle = true, bool notifyUI = true)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null)
            {
                Reference[] refs = null;
                int refCount = 0;
                if (mc.FindInternal(row, column, row2, column2, ref refs, ref refCount))
                {
                    CellMatrix<Hyperlink> hs = this._hyperlinks;
                    var r = new Reference(row, column, row2, column2);
                    if (clearStyle) ApplyNamedStyleToRange(r);
                    hs.Clear(r.Row, r.Column, 1, 1);
                    mc.UnMerge(r.Row, r.Column, r.Row2, r.Column2);

                    if (mc.Count == 0)
                    {
                        this._hyperlinkRanges = null;
                        this._hyperlinks = null;
                    }
                    if (notifyUI)
                        NotifyUIManager(r.Row, r.Column, r.Row2, r.Column2, ActionCategory.Layout | ActionCategory.Hyperlink, true, false);
                    return true;
                }
            }
            return false;
        }

        internal bool RemoveMostRecentHyperlink(int row, int column, int row2, int column2, bool clearStyle = true, bool notifyUI = true)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null)
            {
                Reference[] refs = null;
                int refCount = 0;
                if (mc.FindInternal(row, column, row2, column2, ref refs, ref refCount))
                {
                    int[] ii;
                    Hyperlink[] hlArr;

                    // 排序
                    this.SortHyperlinksByOrder(refs, refCount, out hlArr, out ii);
                    var r = refs[ii[0]];
                    this.RemoveHyperlink(r.Row, r.Column, r.Row2, r.Column2);
                    NotifyPaintingChange2CalcEngine(row, column, row2, column2, false);
                }
                return true;
            }
            return false;
        }

        internal bool RemoveHyperlinks(int row, int column, int row2, int column2, bool clearStyle = true, bool notifyUI = true)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null)
            {
                if (mc.Count > 0)
                {
                    Reference[] refs = null;
                    int refCount = 0;
                    if (mc.FindInternal(row, column, row2, column2, ref refs, ref refCount))
                    {
                        CellMatrix<Hyperlink> hs = this._hyperlinks;
                        Reference refLast = default(Reference);
                        for (int i = 0; i < refCount; i++)
                        {
                            Reference r = refs[i];
                            if (r.Overlaps(row, column, row2, column2) || r.IsOverlapped(row, column, row2, column2))
                            {
                                if (clearStyle) ClearHyperlinkStyles(r.Row, r.Column, r.Row2, r.Column2);
                                hs.Clear(r.Row, r.Column, r.RowCount, r.ColumnCount);
                                mc.UnMerge(r.Row, r.Column, r.Row2, r.Column2);
                            }
                            if (i == 0)
                                refLast = r;
                            else
                                refLast.Union(ref r);
                        }

                        if (mc.Count == 0)
                        {
                            this._hyperlinkRanges = null;
                            this._hyperlinks = null;
                        }
                        this.NotifyPaintingChange2CalcEngine(row, column, row2, column2, false);
                        if (notifyUI)
                            NotifyUIManager(refLast.Row, refLast.Column, refLast.Row2, refLast.Column2, ActionCategory.Layout | ActionCategory.Hyperlink, true, false);
                        return true;
                    }
                }
            }
            return false;
        }

        private void SortHyperlinksByOrder(Reference[] refs, int refCount, out Hyperlink[] hyperlinks, out int[] indexs)
        {
            CellMatrix<Hyperlink> hs = this._hyperlinks;
            hyperlinks = new Hyperlink[refCount];
            indexs = new int[refCount];
            for (int i = 0; i < refCount; i++)
            {
                var r = refs[i];
                hyperlinks[i] = hs[r.Row, r.Column];
                indexs[i] = i;
            }

            Array.Sort(indexs, new HyperlinkComparer(hyperlinks));
        }

        internal bool CopyHyperlink(int row, int column, Worksheet targetWorksheet, int toRow, int toColumn, int rowCount, int columnCount, bool move, bool notifyUI)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null)
            {
                Reference[] refs = null;
                int refCount = 0;
                int row2 = row + rowCount - 1, column2 = column + columnCount - 1;
                if (mc.FindInternal(row, column, row2, column2, ref refs, ref refCount))
                {
                    int rowOffset = toRow - row, colOffset = toColumn - column;
                    Hyperlink[] hyperlinks;
                    int[] indexs;
                    SortHyperlinksByOrder(refs, refCount, out hyperlinks, out indexs);

                    targetWorksheet.RemoveHyperlinks(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1, false, notifyUI);
                    var target = new Reference(row, column, row2, column2);

                    if (move)
                    {
                        if (object.ReferenceEquals(this, targetWorksheet))
                        {
                            for (int i = 0; i < refCount; i++)
                            {
                                var refIterator = refs[i];
                                if (refIterator.IsOverlapped(row, column, row2, column2))
                                    this.RemoveHyperlinks(refIterator.Row, refIterator.Column, refIterator.Row2, refIterator.Column, false, notifyUI);
                            }
                            for (int i = 0; i < refCount; i++)
                            {
                                int p = indexs[i];
                                var refIterator = refs[p];
                                if (refIterator.IsOverlapped(row, column, row2, column2))
                                {
                                    refIterator.TranslateTo(rowOffset, colOffset);
                                    targetWorksheet.AddHyperlink(refIterator.Row, refIterator.Column, refIterator.Row2, refIterator.Column2, hyperlinks[p]);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < refCount; i++)
                            {
                                int p = indexs[i];
                                var refIterator = refs[p];
                                if (refIterator.IsOverlapped(row, column, row2, column2))
                                    this.RemoveHyperlinks(refIterator.Row, refIterator.Column, refIterator.Row2, refIterator.Column, false, notifyUI);
                                refIterator = refIterator.IntersectWith(ref target);
                                refIterator.TranslateTo(rowOffset, colOffset);

                                hyperlinks[p]._insertedOrder = this._lastHyperlinkInsertedOrder++;
                                targetWorksheet.AddHyperlink(refIterator.Row, refIterator.Column, refIterator.Row2, refIterator.Column2, hyperlinks[p]);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < refCount; i++)
                        {
                            int p = indexs[i];
                            var refIterator = refs[p].IntersectWith(ref target);
                            refIterator.TranslateTo(rowOffset, colOffset);
                            Hyperlink hl = new Hyperlink(HyperlinkType.Range);
                            hyperlinks[p].CopyTo(hl);
                            hl._insertedOrder = this._lastHyperlinkInsertedOrder++;
                            targetWorksheet.AddHyperlink(refIterator.Row, refIterator.Column, refIterator.Row2, refIterator.Column2, hl);
                        }
                    }
                    return true;
                }
            }
            return targetWorksheet.RemoveHyperlinks(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1, false, notifyUI);
        }
        #endregion

        #region Insert 与 Delete

        internal bool RemoveRowsHyperlink(int row, int rowCount)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null && mc.ContainsMergedCell(row, 0, int.MaxValue, int.MaxValue))
            {
                var row2 = row + rowCount - 1;
                Reference[] refs = null;
                int refCount = 0;
                if (mc.FindInternal(row, 0, row2, int.MaxValue, ref refs, ref refCount))
                {
                    for (int i = 0; i < refCount; i++)
                    {
                        Reference r = refs[i];
                        if (r.Row >= row)
                        {
                            mc.UnMerge(r.Row, r.Column, r.Row2, r.Column2, false);
                            this._hyperlinks[r.Row, r.Column] = null;
                        }
                    }
                }
                mc.RemoveRows(row, rowCount, true);
                this._hyperlinks.RemoveRows(row, rowCount);
                return true;
            }
            return false;
        }

        internal bool RemoveColumnsHyperlink(int column, int columnCount)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null && mc.ContainsMergedCell(0, column, int.MaxValue, int.MaxValue))
            {
                var column2 = column + columnCount - 1;
                Reference[] refs = null;
                int refCount = 0;
                if (mc.FindInternal(0, column, int.MaxValue, column2, ref refs, ref refCount))
                {
                    for (int i = 0; i < refCount; i++)
                    {
                        Reference r = refs[i];
                        if (r.Column >= column)
                        {
                            mc.UnMerge(r.Row, r.Column, r.Row2, r.Column2, false);
                            this._hyperlinks[r.Row, r.Column] = null;
                        }
                    }
                }
                mc.RemoveColumns(column, columnCount, true);
                this._hyperlinks.RemoveColumns(column, columnCount);
                return true;
            }
            return false;
        }

        internal bool InsertRowsHyperlink(int row, int rowCount)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null && mc.ContainsMergedCell(row, 0, int.MaxValue, int.MaxValue))
            {
                mc.InsertRows(row, rowCount);
                this._hyperlinks.InsertRows(row, rowCount);
                return true;
            }
            return false;
        }

        internal bool InsertColumnsHyperlink(int column, int columnCount)
        {
            MergedCellStorage mc = this._hyperlinkRanges;
            if (mc != null && mc.ContainsMergedCell(0, column, int.MaxValue, int.MaxValue))
            {
                mc.InsertColumns(column, columnCount);
                this._hyperlinks.InsertColumns(column, columnCount);
                return true;
            }
            return false;
        }
        #endregion

        #region Delete
        void IHyperlinks.Delete()
        {
            bool shouldNotify = this._hyperlinkRanges != null && this._hyperlinkRanges.Count > 0;
            if (shouldNotify)
            {
                this.ClearHyperlinkStyles(0, 0, this.RowCount - 1, this.ColumnCount - 1);
                this._hyperlinks = null;
                this._hyperlinkRanges = null;
            }

            WorksheetDrawing sheetDrawing = this._drawing;
            if (sheetDrawing != null && sheetDrawing.HyperlinkCount > 0)
                sheetDrawing.RemoveHyperlinks();
            if (shouldNotify)
            {
                this.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, false);
                NotifyUIManager(-1, -1, -1, -1, ActionCategory.Layout | ActionCategory.Hyperlink, true, false);
            }
        }

        internal void ClearHyperlinkStyles(int row, int column, int row2, int column2)
        {
            if (row <= row2 && column <= column2 && this._hyperlinkRanges != null)
            {
                Reference[] refs = null;
                int refCount = 0;
                this._hyperlinkRanges.FindInternal(row, column, row2, column2, ref refs, ref refCount);
                if (refCount > 0)
                {
                    for (int i = 0; i < refCount; i++)
                    {
                        ApplyNamedStyleToRange(refs[i]);
                    }
                }
            }
        }
        #endregion

        // The action codes (ActionData._actionDetails) under the names the grid's bridge (046) reads; the
        // codes no ActionData name has take the next free numbers of their groups (no file shows them).
        internal const int INSERTROWS = ActionData.WORKSHEET_ACTION_INSERT_ROW;
        internal const int INSERTCOLUMNS = ActionData.WORKSHEET_ACTION_INSERT_COLUMN;
        internal const int REMOVEROWS = ActionData.WORKSHEET_ACTION_REMOVE_ROW;
        internal const int REMOVECOLUMNS = ActionData.WORKSHEET_ACTION_REMOVE_COLUMN;
        internal const int COPY = ActionData.WORKSHEET_ACTION_COPY;
        internal const int MOVE = ActionData.WORKSHEET_ACTION_MOVE;
        internal const int SWAP = ActionData.WORKSHEET_ACTION_SWAP;
        internal const int CLEAR = ActionData.WORKSHEET_ACTION_CLEAR;
        internal const int PASTE = ActionData.WORKSHEET_ACTION_CLIPBOARD_PASTE;
        internal const int CREATE_TABLE = ActionData.TABLE_ACTION_CREATE;
        internal const int MERGEVERTICALLY = ActionData.ACTION_GROUP_WORKSHEET | 21;
        internal const int MERGEHONRIZONALLY = ActionData.ACTION_GROUP_WORKSHEET | 22;
        internal const int UNMERGE = ActionData.ACTION_GROUP_WORKSHEET | 23;
        internal const int WORKSHEET_CELLMERGING_SEARCING = ActionData.ACTION_GROUP_WORKSHEET | 24;
        internal const int WORKSHEET_CELLMERGING_CLEAROVERLAPPED = ActionData.ACTION_GROUP_WORKSHEET | 25;
        internal const int WORKSHEET_CELLMERGING_ADJUSTVERTICALALIGNMENT = ActionData.ACTION_GROUP_WORKSHEET | 26;
        internal const int WORKSHEET_CELLMERGING_CLEARWITHVALUE = ActionData.ACTION_GROUP_WORKSHEET | 27;
        internal const int PASTE_SPECIAL_RANGE_VALIDATION = ActionData.ACTION_GROUP_WORKSHEET | 28;
        internal const int TABLE_TOGGLEHEADERS_BEFORE = ActionData.ACTION_GROUP_TABLE | 11;
        internal const int TABLE_CHANGING = ActionData.ACTION_GROUP_TABLE | 12;
        internal const int SET_TABLE_CELLFORMULA = ActionData.ACTION_GROUP_TABLE | 13;
        internal const int REMOVE_AUTOFILTER = ActionData.ACTION_GROUP_FILTER | 3;

        #endregion
    }

}
#endif
