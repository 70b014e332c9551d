/*
 * Keeps the workbook's sheets, both worksheets and chart sheets, in one ordered list, and offers
 * type-filtered views of it through the explicit IWorksheets, ICharts and ISheets members, where
 * an index counts only sheets of that type. A sheet is added in four stages. Add handles chart
 * cloning, AddInternal names the sheet and rejects duplicate names, AddWorksheetCore places it,
 * keeps the active sheet and may activate the new one, and OnWorksheetCreated adjusts formulas
 * before the workbook is told. The before/after helpers turn the ways callers name a target into
 * one insert index or sheet, used by the chart add, copy and move members. Names of sub worksheets
 * are held in a set with case-insensitive matching.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    internal sealed partial class WorksheetCollection : NamedObjectCollection<Worksheet, Workbook>, IWorksheets, IEnumerable<IWorksheet>, ISheets, GrapeCity.Spreadsheet.Charts.ICharts, IEnumerable<ISheet>
    {
        /// <summary>
        /// Counter behind the generated "SheetN" names; GenerateNewSheetName advances it by ref.
        /// </summary>
        int _generatedSheetId = 0;
        const string SheetName = "Sheet";
        const string ChartSheetName = "Chart";

        /// <summary>
        /// Separate counter for "ChartN" names, so worksheet and chart numbering advance
        /// independently.
        /// </summary>
        int _generateChartSheetId = 0;

        public WorksheetCollection(Workbook workbook) : base(workbook, 8)
        {
            // Sub-worksheet names are compared case-insensitively.
            _subWorksheetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        public IWorkbookSet WorkbookSet { get { return _container._workbookSet; } }

        /// <summary>
        /// Out-of-range indexes give null instead of reaching the base indexer.
        /// </summary>
        ISheet ISheets.this[int index] { get => index < 0 || index >= _itemList._size ? null : this[index]; }
        ISheet ISheets.this[string name] { get => this[name]; }

        IWorksheet IWorksheets.Add(string worksheetName, int insertAt) => Add(worksheetName, insertAt, WorksheetType.Worksheet);

        /// <summary>
        /// Counts only sheets of the matching type, so the two Count members can differ from Count
        /// of the whole list.
        /// </summary>
        int IWorksheets.Count { get => CountWorksheetsByType(_WorksheetType.Worksheet); }
        int GrapeCity.Spreadsheet.Charts.ICharts.Count { get => CountWorksheetsByType(_WorksheetType.Chart); }


        GrapeCity.Spreadsheet.Charts.IChart GrapeCity.Spreadsheet.Charts.ICharts.this[int index] => GetWorksheetByType(index, _WorksheetType.Chart);
        /// <summary>
        /// Looks the sheet up by name and returns it only when it is a chart sheet.
        /// </summary>
        GrapeCity.Spreadsheet.Charts.IChart GrapeCity.Spreadsheet.Charts.ICharts.this[string name] { get { var worksheet = this[name]; return worksheet?.Type == _WorksheetType.Chart ? worksheet : null; } }

        IWorksheet IWorksheets.this[int index] => GetWorksheetByType(index, _WorksheetType.Worksheet);
        IWorksheet IWorksheets.this[string name] { get { var worksheet = this[name]; return worksheet?.Type == _WorksheetType.Worksheet ? worksheet : null; } }

        #region Move

        /// <summary>
        /// Exactly one of before and after must be 0 or more. With after = 2 the result is 3
        /// (insert behind it); with before = 2 it is 2. If both or neither are given, the result is
        /// -1, which callers treat as "do nothing".
        /// </summary>
        internal int GetIndexFromBeforeAfter(int before, int after)
        {
            if (before < 0)
            {
                return after >= 0 ? after + 1 : -1;
            }
            else
            {
                return after >= 0 ? -1 : before;
            }
        }

        internal int GetSheetIndexFromBeforeAfter(ISheet before, ISheet after)
        {
            var isNullBefore = before == null;
            // Giving both sheets gives -1; with before null the result is one past after's index.
            if (!isNullBefore && after != null)
            {
                // Unexpected
                return -1;
            }
            return isNullBefore ? after.Index + 1 : before.Index;
        }

        /// <summary>
        /// Returns the sheet that the new position comes in front of; null means "append at the
        /// end". For sheets A, B, C, after "B" gives C and after "C" gives null. Both names given,
        /// or a name not found, also give null.
        /// </summary>
        internal Worksheet GetWorksheetToMoveBefore(string before, string after)
        {
            var isNullOrEmptyBefore = string.IsNullOrEmpty(before);
            if (!isNullOrEmptyBefore && !string.IsNullOrEmpty(after))
            {
                // Unexpected
                return null;
            }

            var worksheet = this[isNullOrEmptyBefore ? after : before];
            if (worksheet != null && isNullOrEmptyBefore)
            {
                return worksheet.Index == this.Count - 1 ? null : this[worksheet.Index + 1];
            }
            return worksheet;
        }
        #endregion

        /// <summary>
        /// Linear, case-insensitive match on sheet names; -1 when absent.
        /// </summary>
        internal int IndexOf(string sheetName)
        {
            var items = _itemList._innerArray;
            for (int i = 0, count = _itemList._size; i < count; i++)
                if (string.Equals(items[i].Name, sheetName, StringComparison.OrdinalIgnoreCase))
                    return i;

            return -1;
        }

        /// <summary>
        /// Creates a sheet of the given type through the workbook set's factory and adds it at
        /// insertAt (out of range appends). A null or empty name gives "SheetN" or "ChartN"; a
        /// name another sheet holds gives null.
        /// </summary>
        internal Worksheet AddInternal(string worksheetName, int insertAt, WorksheetType sheetType, bool init, bool adjustExpressions, bool createEmptyChart, SheetVisibility visibility)
        {
            if (string.IsNullOrEmpty(worksheetName))
                worksheetName = sheetType == WorksheetType.Chart ? GenerateNewSheetName(ref _generateChartSheetId, sheetType) : GenerateNewSheetName(ref _generatedSheetId, sheetType);
            else if (ContainsKey(worksheetName))
                return null;

            var worksheet = _container.CreateWorksheetInternal(worksheetName, sheetType);
            // Visibility is set before the sheet enters the collection and before the activation
            // check in AddWorksheetCore.
            worksheet._visible = visibility;
            AddWorksheetCore(worksheet, insertAt, init, adjustExpressions, createEmptyChart);
            return worksheet;
        }

        /// <summary>
        /// Adds a sheet made by the workbook's CreatePureWorksheet (the default factory) at the end.
        /// </summary>
        internal Worksheet CreatePureWorksheet(string worksheetName, WorksheetType sheetType)
        {
            if (string.IsNullOrEmpty(worksheetName))
                worksheetName = GenerateNewSheetName(ref _generatedSheetId, sheetType);
            var worksheet = _container.CreatePureWorksheet(worksheetName, sheetType);
            AddWorksheetCore(worksheet, -1);
            return worksheet;
        }

        void AddWorksheetCore(Worksheet worksheet, int insertAt, bool init = true, bool adjustExpressions = true, bool createEmptyChart = true)
        {
            var workbook = _container;
            var count = this.Count;

            // An out-of-range position appends, and insertAt is rewritten to the real index so
            // that OnWorksheetCreated gets it.
            if (insertAt < 0 || insertAt >= count)
            {
                insertAt = count;
                base.AddInternal(worksheet);
            }
            else
            {
                var oldActiveSheetIndex = workbook._activeSheetIndex;
                this.Insert(insertAt, worksheet);
                // Keeps the same sheet active after the insert. For example, with the active index
                // at 2, inserting at 1 moves it to 3, while inserting at 3 leaves it at 2.
                if (oldActiveSheetIndex >= insertAt)
                {
                    workbook.ActiveSheetIndex = oldActiveSheetIndex + 1;
                }
            }

            worksheet.SyncInternalDatas();

            // The new sheet is activated when the collection was empty, no sheet is active, or the
            // active sheet is not visible.
            if (count == 0 || workbook._activeSheetIndex < 0 || workbook.ActiveSheet._visible != SheetVisibility.Visible)
            {
                worksheet.Activate(true);
            }

            // Sheets of the FakeWorksheet type skip formula adjustment and the workbook
            // notification.
            if (worksheet.Type != _WorksheetType.FakeWorksheet)
            {
                OnWorksheetCreated(worksheet, insertAt, init, adjustExpressions, createEmptyChart);
            }
        }

        #region SubWorksheetControl

        private const int SubWorksheetNameMaxLength = 30;
        private HashSet<string> _subWorksheetNames;
        /// <summary>
        /// 一意なサブワークシート名を生成して返す。
        /// </summary>
        internal string GenerateSubWorksheetName()
        {
            // A GUID in "N" format is 32 hex digits; the first 31 are kept. New GUIDs are drawn
            // until the name is in neither the set nor the collection. The name is not added to
            // _subWorksheetNames here.
            string newName = Guid.NewGuid().ToString("N").Substring(0, SubWorksheetNameMaxLength + 1);
            HashSet<string> hashSet = _subWorksheetNames;
            while (hashSet.Contains(newName) || this.ContainsKey(newName))
                newName = Guid.NewGuid().ToString("N").Substring(0, SubWorksheetNameMaxLength + 1);
            return newName;
        }

        internal void RemoveSubWorksheetName(string name)
        {
            _subWorksheetNames.Remove(name);
        }

        internal new void Remove(Worksheet worksheet)
        {
            // After base removal, the names of the sheet's column header, row header and column
            // footer are dropped from the sub-worksheet set.
            base.Remove(worksheet);
            var hashSet = _subWorksheetNames;
            var columnHeader = worksheet._columnHeader;
            if (columnHeader != null)
                hashSet.Remove(columnHeader.Name);

            var rowHeader = worksheet._rowHeader;
            if (rowHeader != null)
                hashSet.Remove(rowHeader.Name);

            var columnFooter = worksheet._columnFooter;
            if (columnFooter != null)
                hashSet.Remove(columnFooter.Name);

            // Pulls FirstSheet back once it points past the last sheet. For example, with 3 sheets
            // and FirstSheet 2, removing one leaves Count 2 and FirstSheet 1.
            if (_container.FirstSheet >= this.Count)
                _container.FirstSheet--;
        }


        #endregion

        #region public methods

        public Worksheet Add(string worksheetName = null, int insertAt = -1, WorksheetType sheetType = WorksheetType.Worksheet)
        {
            Drawing.GraphicFrame parentOfActiveChart = null;
            var activeChart = ((IWorkbook)_container).ActiveChart;
            // When a chart sheet is added while a chart is active, the active chart's graphic
            // frame is cloned into the new sheet, so no empty chart is created for it.
            if (sheetType == WorksheetType.Chart && activeChart != null)
            {
                var chartObject = activeChart as ChartObject ?? (ChartObject)activeChart.Shapes;
                parentOfActiveChart = (Drawing.GraphicFrame)chartObject.Parent;
            }

            var returnValue = AddInternal(worksheetName, insertAt, sheetType, true, true, parentOfActiveChart == null, SheetVisibility.Visible);
            if (parentOfActiveChart != null)
            {
                // The clone floats freely, has its formula bindings loaded and its bounds updated.
                // Connectors attached to the original frame are then reconnected to the clone.
                var graphicFrame = parentOfActiveChart.Clone(parentOfActiveChart.WorksheetDrawing, true, true) as Drawing.GraphicFrame;
                graphicFrame.Placement = Drawing.Placement.FreeFloating;
                returnValue.Drawing.Add(graphicFrame, -1, true, true);
                graphicFrame.LoadFormulaBindings(false);
                ((ChartObject)graphicFrame.GraphicObject).UpdateBounds();
                Drawing.WorksheetDrawing.ReconnectConnectors(
                    new Drawing.GraphicFrame[] { parentOfActiveChart }, new Drawing.GraphicFrame[] { graphicFrame }, 1, false);
            }
            else if (sheetType == WorksheetType.Chart && !returnValue.Workbook.CompatibleFeatures.ChartEngine)
            {
                // Add dummy charts instead of empty charts
                var activeSheet = _container.ActiveSheet;
                returnValue.Drawing.GetBoundsForChartSheet(1d, out var width, out var height);
                var selection = activeSheet.Selection;
                WorksheetReference wsRef;
                // The chart's data comes from the range detected around the active sheet's
                // selection; an empty detection, or a selection that is not a Range, gives an
                // empty reference.
                if (selection is API.Range r)
                {
                    var reference = new Reference[] { r.GetAccessibleRangeRef() };
                    reference = ChartHelper.DetectChartDataRange(r.Worksheet, reference);

                    var reference0 = reference[0];
                    wsRef = reference0.IsEmpty() ? WorksheetReference.Empty : new WorksheetReference(r.Worksheet, reference0);
                }
                else
                {
                    wsRef = WorksheetReference.Empty;
                }

                returnValue.Drawing.AddChart(
                    -1, ChartType.ColumnClustered, 0, 0, width, height, true, wsRef, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Reports the new sheet to the formula engine as an adjustment of type InsertColumns whose
        /// Column is the sheet's position and whose ChangingSource is the new sheet.
        /// Worksheet-scope expressions are adjusted first, then the conditional formats and
        /// validations of every other regular worksheet, then, if requested, all expressions; the
        /// workbook is told last.
        /// </summary>
        void OnWorksheetCreated(Worksheet createdWorksheet, int position, bool init, bool adjustExpressions = true, bool createEmptyChart = true)
        {
            var workbook = createdWorksheet._workbook;
            var calcEngine = workbook._workbookSet._calcEngine;

            // adjust the internal formula
            AdjustExpressionData adjustData = default;
            adjustData.Type = AdjustType.InsertColumns;
            adjustData.Column = position;
            adjustData.ChangingSource = createdWorksheet;
            adjustData.SetParser(workbook._formulaEngine, calcEngine._evaluationContext);
            calcEngine.AdjustWorksheetScopeExpressionData(ref adjustData);
            var count = this.Count;
            for (int i = 0; i < count; i++)
            {
                var item = this[i];
                if (item == createdWorksheet)
                    continue;

                // Chart sheets and other non-worksheet types carry no conditional formats or
                // validations to adjust here.
                if (item.Type != _WorksheetType.Worksheet)
                    continue;

                if (item._formatConditions != null)
                    item._formatConditions.OnReferenceSourcePositionChanged(ref adjustData);

                if (item._dataValidations != null)
                    item._dataValidations.OnReferenceSourcePositionChanged(ref adjustData);
            }

            if (adjustExpressions)
                _container._workbookSet._calcEngine.AdjustExpressions(ref adjustData);

            _container.OnWorksheetCreated(createdWorksheet, init, createEmptyChart);
        }

        // reset the id count internally
        internal void ResetGeneratedSheetId() => _generatedSheetId = 0;
        /// <summary>
        /// Read and written directly so that name numbering can be saved and restored from outside.
        /// </summary>
        internal int GeneratedSheetId
        {
            get => _generatedSheetId;
            set => _generatedSheetId = value;
        }

        internal int GeneratedChartSheetId => _generateChartSheetId;


        /// <summary>
        /// Builds a new collection in argument order; a name with no sheet leaves a null entry, as
        /// this[name] gives null for unknown names.
        /// </summary>
        ISheets ISheets.this[params string[] names]
        {
            get
            {
                var count = names.Length;
                var sheets = new Worksheet[count];
                for (var i = 0; i < count; i++)
                    sheets[i] = this[names[i]];
                return new Worksheets(sheets);
            }
        }

        ISheets ISheets.this[params int[] indexes]
        {
            get
            {
                var count = indexes.Length;
                var sheets = new Worksheet[count];
                for (var i = 0; i < count; i++)
                    sheets[i] = this[indexes[i]];
                return new Worksheets(sheets);
            }
        }

        /// <summary>
        /// These lookups delegate to Worksheets.GetWorksheets with a type filter, so the indexes
        /// and names select only sheets of that type.
        /// </summary>
        IWorksheets IWorksheets.this[params int[] indexes]
        {
            get => Worksheets.GetWorksheets(_itemList._innerArray, _itemList._size, indexes, _WorksheetType.Worksheet);
        }

        IWorksheets IWorksheets.this[params string[] names]
        {
            get => Worksheets.GetWorksheets(_itemList._innerArray, names, _WorksheetType.Worksheet);
        }

        GrapeCity.Spreadsheet.Charts.ICharts GrapeCity.Spreadsheet.Charts.ICharts.this[params int[] indexes]
        {
            get => Worksheets.GetWorksheets(_itemList._innerArray, _itemList._size, indexes, _WorksheetType.Chart);
        }

        GrapeCity.Spreadsheet.Charts.ICharts GrapeCity.Spreadsheet.Charts.ICharts.this[params string[] names]
        {
            get => Worksheets.GetWorksheets(_itemList._innerArray, names, _WorksheetType.Chart);
        }

        /// <summary>
        /// The counter is raised before each try, and taken names are skipped, so it ends at the
        /// number used. For example, with Sheet1 and Sheet2 present and the counter at 0, it tries
        /// 1 and 2 and returns "Sheet3", leaving the counter at 3. A type other than Worksheet or
        /// Chart has a null prefix, so the name is the bare number.
        /// </summary>
        internal string GenerateNewSheetName(ref int sheetID, WorksheetType createType = WorksheetType.Worksheet)
        {
            string name;
            do
            {
                ++sheetID;
                // worksheet generates "Sheet1", "Sheet2"
                // chart generates "Chart1", "Chart2"
                name = GenerateSheetName(createType) + sheetID.ToString(SpreadsheetHelper.InvariantCultureInfo);
            } while (this[name] != null);
            return name;
        }
        private string GenerateSheetName(WorksheetType createType)
        {
            switch (createType)
            {
                case WorksheetType.Worksheet:
                    return SheetName;

                case WorksheetType.Chart:
                    return ChartSheetName;

                default:
                    return null;
            }
        }
        #endregion

        IEnumerator<IWorksheet> IEnumerable<IWorksheet>.GetEnumerator()
        {
            // The count is read once, so the sheets are yielded in list order as they stood when
            // enumeration began.
            for (int count = Count, i = 0; i != count; i++)
                yield return this[i];
        }

        void IWorksheets.Select(bool replace)
        {
            // Every sheet of any type gets TabSelected; one TabStrip notification follows through
            // the first sheet's workbook. An empty collection does nothing.
            var count = this.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                    this[i]._view.TabSelected = true;
                this[0]._workbook.NotifyUI(ActionCategory.TabStrip);
            }
        }

        public bool Delete() => DeleteInternal(false);

        /// <summary>
        /// Refused when the workbook set requires at least one worksheet; otherwise the whole
        /// workbook is reset.
        /// </summary>
        internal bool DeleteInternal(bool addSheet)
        {
            if ((_container._workbookSet.DefaultBehaviors & Behaviors.ContainsAtLeastOneWorksheet) != 0)
                return false;
            _container.ResetInternal(addSheet);
            return true;
        }

        bool GrapeCity.Spreadsheet.Charts.ICharts.Delete()
        {
            // Only when all sheets are charts does the at-least-one-worksheet rule block deleting.
            var hasOtherThanChart = false;
            var count = this.Count;
            for (int index = 0; index < count; index++)
            {
                if (this[index].Type != _WorksheetType.Chart)
                {
                    hasOtherThanChart = true;
                    break;
                }
            }
            if (!hasOtherThanChart && (_container._workbookSet.DefaultBehaviors & Behaviors.ContainsAtLeastOneWorksheet) != 0)
                return false;

            // Whether a sheet was active is read before anything is deleted, as it picks the
            // notification category.
            var notifyAll = _container.ActiveSheet != null;
            if (hasOtherThanChart)
            {
                // Deletes chart sheets from the end backwards, so indexes not yet visited stay
                // valid. When only charts exist, the workbook is reset instead.
                while (--count >= 0)
                {
                    var sheet = this[count];
                    if (sheet.Type == _WorksheetType.Chart)
                        (this[count]).Delete(false);
                }
            }
            else
            {
                _container.Reset();
            }

            _container.NotifyUI(notifyAll ? ActionCategory.NotifyAll : ActionCategory.NotifyAll | ActionCategory.Sheets);
            return true;
        }

        bool IWorksheets.Delete()
        {
            var hasOtherThanWorksheet = false;
            var count = this.Count;
            for (int index = 0; index < count; index++)
            {
                if (this[index].Type != _WorksheetType.Worksheet)
                {
                    hasOtherThanWorksheet = true;
                    break;
                }
            }
            if (!hasOtherThanWorksheet && (_container._workbookSet.DefaultBehaviors & Behaviors.ContainsAtLeastOneWorksheet) != 0)
                return false;

            var notifyAll = _container.ActiveSheet != null;
            if (hasOtherThanWorksheet)
            {
                // Deletes regular worksheets from the end backwards. When every sheet is a
                // worksheet, the workbook is reset instead.
                while (--count >= 0)
                {
                    var sheet = this[count];
                    if (sheet.Type == _WorksheetType.Worksheet)
                        (this[count]).Delete(false);
                }
            }
            else
            {
                _container.Reset();
            }

            _container.NotifyUI(
                notifyAll ? ActionCategory.NotifyAll | ActionCategory.Sheets : ActionCategory.NotifyAll);
            return true;
        }

        #region Copy

        void IWorksheets.Move(int position)
        {
        }

        void IWorksheets.Copy(int position) => Copy(position);

        void ISheets.Copy(int position) => Copy(position);

        private void Copy(int position)
        {
            // A snapshot of every sheet is taken, so the copy set is fixed before any new sheet is
            // inserted.
            var currentSheets = _itemList.ToArray();
            Worksheet.Copy(position, _container, currentSheets, true);
        }
        #endregion

        #region Move
        /// <summary>
        /// Position of the sheet among sheets of its own type. In [Sheet1, Chart1, Sheet2], Sheet2
        /// gives 1 and Chart1 gives 0; -1 when it is not in the list.
        /// </summary>
        internal int IndexOfByType(Worksheet worksheet)
        {
            var itemList = _itemList;
            var items = itemList._innerArray;
            var count = itemList._size;

            var index = 0;
            for (int i = 0; i < count; i++)
            {
                var current = items[i];
                if (current == worksheet)
                    return index;
                else if (current.Type == worksheet.Type)
                    index++;
            }
            return -1;
        }

        Worksheet GetWorksheetByType(int index, _WorksheetType type)
        {
            var itemList = _itemList;
            var items = itemList._innerArray;
            var count = itemList._size;

            for (int i = 0; i < count; i++)
            {
                var sheet = items[i];
                if (sheet.Type == type)
                {
                    // Counts index down on each match, so index 0 returns the first sheet of the
                    // type. A negative index never reaches -1 and gives null, as does an index
                    // past the last match.
                    if (--index == -1)
                    {
                        return sheet;
                    }
                }
            }
            return null;
        }

        Worksheet[] GetWorksheetsByType(_WorksheetType type)
        {
            var itemList = _itemList;
            var items = itemList._innerArray;
            var count = itemList._size;

            var worksheets = new DynamicArray<Worksheet>(0);
            for (int i = 0; i < count; i++)
            {
                var sheet = items[i];
                if (sheet.Type == type)
                {
                    worksheets.Add(sheet);
                }
            }

            // An empty array rather than null when no sheet has the type.
            return worksheets._size != 0 ? worksheets.ToArray() : Array.Empty<Worksheet>();
        }

        int CountWorksheetsByType(_WorksheetType type)
        {
            var itemList = _itemList;
            var items = itemList._innerArray;
            var count = itemList._size;

            var cnt = 0;
            for (int i = 0; i < count; i++)
                if (items[i].Type == type)
                    cnt++;
            return cnt;
        }

        void AddSheets(int sheetIndex, int count, WorksheetType type)
        {
            // Every sheet is inserted at the same index, each pushing the earlier ones right; the
            // sheet left at sheetIndex, the last one added, is then selected.
            while (--count >= 0)
                this.Add(null, sheetIndex, type);
            _container.Select(true, new Worksheet[] { _itemList._innerArray[sheetIndex] });
        }

        void SelectActiveChart(int sheetIndex)
        {
            var worksheet = _itemList._innerArray[sheetIndex];
            var wsDrawing = worksheet.Drawing;
            // Selects the first drawing object on that sheet, so the sheet must hold at least one.
            wsDrawing.Select(
                (Shape)wsDrawing._drawingObjects._innerArray[0], true, true, false, true, true);
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Add(string before, string after, int count)
        {
            var beforeSheet = GetWorksheetToMoveBefore(before, after);
            // No sheet to insert before means append at the end.
            var sheetIndex = beforeSheet != null ? beforeSheet.Index : this.Count;
            AddSheets(sheetIndex, count, WorksheetType.Chart);
            SelectActiveChart(sheetIndex);
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Add(ISheet before, ISheet after, int count)
        {
            var sheetIndex = GetSheetIndexFromBeforeAfter(before, after);
            // A negative index (both sheets given) adds nothing.
            if (sheetIndex >= 0)
            {
                AddSheets(sheetIndex, count, WorksheetType.Chart);
                SelectActiveChart(sheetIndex);
            }
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Add()
        {
            // Inserts in front of the active sheet, or at 0 when no sheet is active.
            var sheetIndex = Math.Max(0, _container.ActiveSheetIndex);
            AddSheets(sheetIndex, 1, WorksheetType.Chart);
            SelectActiveChart(sheetIndex);
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Add(int before, int after, int count)
        {
            var sheetIndex = GetIndexFromBeforeAfter(before, after);
            if (sheetIndex >= 0)
            {
                AddSheets(sheetIndex, count, WorksheetType.Chart);
                SelectActiveChart(sheetIndex);
            }
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Copy(string before, string after)
        {
            var beforeSheet = GetWorksheetToMoveBefore(before, after);
            var worksheets = GetWorksheetsByType(_WorksheetType.Chart);
            // All chart sheets are copied in front of the resolved sheet, or to the end.
            Worksheet.Copy(beforeSheet != null ? beforeSheet.Index : this.Count, _container, worksheets, true);
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Copy(int before, int after)
        {
            var sheetIndex = GetIndexFromBeforeAfter(before, after);
            if (sheetIndex >= 0)
            {
                var worksheets = GetWorksheetsByType(_WorksheetType.Chart);
                Worksheet.Copy(sheetIndex, _container, worksheets, true);
            }
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Move(string before, string after)
        {
            var beforeSheet = GetWorksheetToMoveBefore(before, after);
            var worksheets = GetWorksheetsByType(_WorksheetType.Chart);
            MoveWorksheet(_container, worksheets, beforeSheet);
        }

        /// <summary>
        /// Moves the sheets, in list order, in front of beforeSheet, or to the end when it is null.
        /// The list is split at the first sheet whose index is beyond the target: each earlier
        /// sheet is moved to beforeSheetIndex, except one already at that index, and the later ones
        /// are moved in reverse order to movedStart. When none lies beyond, the target index is
        /// lowered by one. worksheets[0] is selected at the end, so the array must be non-empty.
        /// </summary>
        internal static void MoveWorksheet(Workbook workbook, Worksheet[] worksheets, Worksheet beforeSheet)
        {
            var beforeSheetIndex = beforeSheet != null ? beforeSheet.Index : workbook.Sheets.Count;

            var cnt = worksheets.Length;
            var endWorksheet = -1;
            var isMoveFromBefore = true;
            var moveSheetPosition = -1;
            for (int i = 0; i < cnt; i++)
            {
                var worksheet = worksheets[i];
                if (worksheet.Index == beforeSheetIndex)
                {
                    moveSheetPosition = i;
                }
                else if (isMoveFromBefore && worksheet.Index > beforeSheetIndex)
                {
                    endWorksheet = i;
                    isMoveFromBefore = false;
                    break;
                }
            }
            if (endWorksheet < 0)
            {
                endWorksheet = cnt;
                beforeSheetIndex--;
            }

            for (int i = 0; i < endWorksheet; i++)
            {
                if (i != moveSheetPosition)
                {
                    var worksheet = worksheets[i];
                    worksheet.Move(beforeSheetIndex, false);
                }
            }
            if (!isMoveFromBefore)
            {
                // With no earlier sheets to move, the later ones go to the target index itself;
                // otherwise they go one past it.
                var movedStart = endWorksheet == 0 ? beforeSheetIndex : beforeSheetIndex + 1;
                for (int i = cnt - 1; i >= endWorksheet; --i)
                {
                    var worksheet = worksheets[i];
                    worksheet.Move(movedStart, false);
                }
            }
            workbook.Select(true, new Worksheet[] { worksheets[0] });
        }

        void GrapeCity.Spreadsheet.Charts.ICharts.Move(int before, int after)
        {
            // The index is a chart-only index. The chart it names becomes the before or after
            // name, and the move is done by the string overload.
            var hasBefore = before >= 0;
            var existsSheetIndex = hasBefore ? before : after;
            var movingSheet = (Worksheet)((GrapeCity.Spreadsheet.Charts.ICharts)this)[existsSheetIndex];
            ((GrapeCity.Spreadsheet.Charts.ICharts)this).Move(hasBefore ? movingSheet.Name : string.Empty, hasBefore ? string.Empty : movingSheet.Name);
        }
        #endregion

        void GrapeCity.Spreadsheet.Charts.ICharts.Select(bool replace)
        {
            // Selects chart sheets only, and nothing when there are none.
            var worksheets = GetWorksheetsByType(_WorksheetType.Chart);
            if (worksheets.Length != 0)
                _container.Select(replace, worksheets);
        }
        void ISheets.Select(bool replace)
        {
            // Sets TabSelected on every sheet of any type, then sends one TabStrip notification;
            // an empty collection does nothing.
            var count = this.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                    this[i]._view.TabSelected = true;
                this[0]._workbook.NotifyUI(ActionCategory.TabStrip);
            }
        }
        IEnumerator<ISheet> IEnumerable<ISheet>.GetEnumerator()
        {
            for (int count = Count, i = 0; i != count; i++)
                yield return this[i];
        }
    }
}
