/*
 * Wraps a group of sparklines that share settings. Most settings are read and written straight on
 * the SparklineGroup2 record, and the group's items can be enumerated. Axes, points and series
 * color wrappers are built lazily and reset by FromJson, which swaps in a new record. Changes to
 * location or source data go through the owning collection's SetSparklineData, and Delete removes
 * the record from that collection's groups. FromJson clears sparklines in the wrapper's range,
 * parses a group from JSON, places its items on that range's cells, and drops any items that do
 * not fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class SparklineGroup : ISparklineGroup, IEnumerable
    {
        private SparklineGroup2 _sparkLineGroup;

        private readonly Worksheet2 _worksheet;
        private ISparkPoints _points;
        private IFormatColor _seriesColor;
        private ISparkAxes _sparkAxes;
        private readonly ISparklineCollection _sparklineGroups;
        private readonly CellRange _br;

        public ISparkAxes Axes
        {
            get
            {
                if (this._sparkAxes == null)
                {
                    this._sparkAxes = new SparkAxes(_worksheet, this._sparkLineGroup);
                }
                return this._sparkAxes;
            }
        }
        public int Count
        {
            get { return this._sparkLineGroup.Items.Count; }
        }

        public string DateRange
        {
            get
            {
                // Throws when the group has no data range instead of returning an empty formula.
                if (_sparkLineGroup.DataRange.Flags == ReferenceFlags.Empty)
                {
                    throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeInvalid2);
                }
                return _sparkLineGroup.GetFormula();
            }
            set
            {
                // Null or empty clears the data range and turns RightToLeft off; a valid reference
                // turns it on.
                if (value == null || value == "")
                {
                    this._sparkLineGroup.RightToLeft = false;
                    this._sparkLineGroup.DataRange = default(CellReference);
                    return;
                }
                // Resolved relative to the first item's cell, so a group with no items throws
                // here.
                CalcReferenceBase exp = this._worksheet.Core.Workbook.CalculationEngine.EvaluateDefinedName(value, _sparkLineGroup.Items[0].Location.Row, _sparkLineGroup.Items[0].Location.Column) as CalcReferenceBase;
                if (exp == null || exp.Ranges.Count() != 1)
                {
                    throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeInvalid2);
                }
                _sparkLineGroup.RightToLeft = true;
                _sparkLineGroup.DataRange = exp.Ranges.ToList()[0];
            }
        }

        public DisplayBlanksAs DisplayBlanksAs
        {
            get
            {
                return this._sparkLineGroup.DisplayBlanks;
            }
            set
            {
                this._sparkLineGroup.DisplayBlanks = value;
            }
        }

        public bool DisplayHidden
        {
            get
            {
                return this._sparkLineGroup.ShowHiddenData;
            }
            set
            {
                this._sparkLineGroup.ShowHiddenData = value;
            }
        }

        public double LineWeight
        {
            get
            {
                return this._sparkLineGroup.LineWidth;
            }
            set
            {
                this._sparkLineGroup.LineWidth = value;
            }
        }

        public IRange Location
        {
            get
            {
                // Starts from the first item. When CanCompressRange holds, the area grows to one
                // rectangle covering every item; otherwise each item's cell becomes its own area.
                CellRange4 Prim = _sparkLineGroup.Items[0].Location;
                if (this._sparkLineGroup.CanCompressRange() == true)
                {
                    foreach (SparklineItem spLine in _sparkLineGroup.Items)
                    {
                        Prim.ExpandToInclude(spLine.Location);
                    }
                    return new CellRange(this._worksheet, Prim, ResizeUnit.Cell);
                }
                else
                {
                    List<CellRange4> others = new List<CellRange4>();
                    foreach (SparklineItem spLine in _sparkLineGroup.Items)
                    {
                        others.Add(spLine.Location);
                    }
                    return new CellRange(this._worksheet, others, ResizeUnit.Cell);
                }

            }
            set
            {
                // Keeps the current source data and moves it from the current cells to the new
                // ones through the collection.
                this._sparklineGroups.SetSparklineData(this.SourceData, ((CellRange)this.Location).CellRanges, ((CellRange)value).CellRanges);
            }
        }

        public SparklineRowCol PlotBy
        {
            get
            {
                return this._sparkLineGroup.GetDimensionKind();
            }
            set
            {
                this._sparkLineGroup.SetDimensionKind(value);
            }
        }

        public ISparkPoints Points
        {
            get
            {
                if (this._points == null)
                {
                    this._points = new SparkPoints(this._worksheet, this._sparkLineGroup);
                }
                return this._points;
            }
        }

        public IFormatColor SeriesColor
        {
            get
            {
                if (this._seriesColor == null)
                {
                    this._seriesColor = new SparkFormatColor(this._worksheet, this._sparkLineGroup, SparklineColorKind.SP_SERIES_COLOR);
                }
                return this._seriesColor;
            }
        }
        public string SourceData
        {
            get
            {
                return this._sparkLineGroup.GetLocationText();
            }
            set
            {
                // Passes the current cells as both the old and the new location, so only the data
                // changes.
                IList<CellRange4> range = ((CellRange)this.Location).CellRanges;
                this._sparklineGroups.SetSparklineData(value, range, range);
            }
        }

        public SparkType Type
        {
            get
            {
                return this._sparkLineGroup.SparkType;
            }

            set
            {
                this._sparkLineGroup.SparkType = value;
            }
        }

        public SparklineGroup(ISparklineCollection sparklineGroups, CellRange br, SparklineGroup2 sparkLinegroup)
        {
            this._sparkLineGroup = sparkLinegroup;
            this._worksheet = br.OwnerSheet;
            this._br = br;
            this._sparklineGroups = sparklineGroups;
        }

        public void Delete()
        {
            // Removes the record from the owning collection; this wrapper still refers to it
            // afterwards.
            this._sparklineGroups.Groups.Remove(this._sparkLineGroup);
        }

        /// <summary>
        /// Enumerates the raw SparklineItem records, not the ISparkline wrappers that the indexer
        /// returns.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this._sparkLineGroup.Items.GetEnumerator();
        }

        public ISparkline this[int index]
        {
            get
            {
                if (index < 0 || index >= this._sparkLineGroup.Items.Count)
                {
                    throw new IndexOutOfRangeException();
                }
                return new Sparkline2(this._worksheet, this._sparkLineGroup.Items[index]);
            }
        }

        public void FromJson(string json)
        {
            // Clears sparklines in the wrapper's range first, so the parsed group lands on empty
            // cells.
            this._sparklineGroups.RemoveSparklinesIn(_br.AreaRanges);
            SparklineGroup2 newSparkLineGroup = SparklineSerializer.ParseSparklineGroup(_worksheet.Core as Worksheet3, json, false, default(CellRange4?));
            // Splits the range into rows, then each row into single cells, giving a list of cells
            // in row order.
            List<CellRange4> refRange = _br.AreaRanges[0].SplitToSingles(Orientation3.Row);
            List<CellRange4> refRanges = new List<CellRange4>();
            foreach (CellRange4 rowRange in refRange)
            {
                refRanges.AddRange(rowRange.SplitToSingles(Orientation3.Column));
            }
            // Only as many items as there are cells are moved: 5 items over 3 cells moves 3, and
            // the loop below removes the other 2 from the end.
            int minCount;
            if (newSparkLineGroup.Items.Count > refRanges.Count)
            {
                minCount = refRanges.Count;
            }
            else
            {
                minCount = newSparkLineGroup.Items.Count;
            }
            for (int i = 0; i < minCount; i++)
            {
                // Each item's data range is made absolute at its old cell, then resolved again at
                // its new cell.
                CellReference sourceRange = newSparkLineGroup.Items[i].DataRange;
                string destColString = sourceRange.ToAbsoluteAddress(newSparkLineGroup.Items[i].Location.Row, newSparkLineGroup.Items[i].Location.Column, null);
                newSparkLineGroup.Items[i].Location = refRanges[i];
                newSparkLineGroup.Items[i].DataRange = SparklineSerializer.GetRange(destColString, _worksheet.Core as Worksheet3, refRanges[i].Row, refRanges[i].Column);
            }
            if (newSparkLineGroup.Items.Count > refRanges.Count)
            {
                while (newSparkLineGroup.Items.Count > refRanges.Count)
                {
                    newSparkLineGroup.Items.RemoveAt(newSparkLineGroup.Items.Count - 1);
                }
            }
            // The cached sub-wrappers point at the old record, so they are cleared and rebuilt on
            // next access.
            this._sparkLineGroup = newSparkLineGroup;
            this._sparkAxes = null;
            this._points = null;
            this._seriesColor = null;
        }

        public string ToJson()
        {
            return SparklineSerializer.GroupToXml(_worksheet.Core as Worksheet3, _sparkLineGroup);
        }
    }
}
