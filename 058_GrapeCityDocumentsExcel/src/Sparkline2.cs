/*
 * Wraps one sparkline item on a sheet. Location must be a single cell, and SourceData is parsed by
 * the calculation engine relative to that cell and stored as the item's data range. FromJson reads
 * another sparkline from JSON and takes only its data range, leaving the location unchanged.
 * ToJson serializes the item through SparklineSerializer.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    internal class Sparkline2 : ISparkline
    {
        private readonly SparklineItem _sparkline;
        private readonly Worksheet2 _worksheet;

        public IRange Location
        {
            get
            {
                return new CellRange(_worksheet, _sparkline.Location, ResizeUnit.Cell);
            }
            set
            {
                CellRange range = (CellRange)value;
                // Rejects multi-area ranges and any area larger than one cell.
                if (range.CellRanges.Count > 1 || range.CellRanges[0].RowCount > 1 || range.CellRanges[0].ColumnCount > 1)
                {
                    throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeInvalid2);
                }
                _sparkline.Location = range.CellRanges[0];
            }
        }

        public string SourceData
        {
            get
            {
                return this._sparkline.GetReference(null);
            }
            set
            {
                // Evaluated at the sparkline's own cell, so relative references resolve from
                // there.
                CalcReferenceBase exp = this._worksheet.Book.WorkbookModel.CalculationEngine.EvaluateDefinedName(value, _sparkline.Location.Row, _sparkline.Location.Column) as CalcReferenceBase;
                if (exp == null || exp.Ranges.Count() != 1)
                {
                    throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeInvalid2);
                }
                CellReference range = exp.Ranges.ToList()[0];
                // The data must be one row or one column: 1x10 or 10x1 passes, while 2x3 throws.
                if (range.RowCount > 1 && range.ColumnCount > 1)
                {
                    throw new ArgumentException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionRangeInvalid2);
                }
                _sparkline.DataRange = range;
            }
        }

        public Sparkline2(Worksheet2 worksheet, SparklineItem sparkline)
        {
            this._sparkline = sparkline;
            this._worksheet = worksheet;
        }
        public void FromJson(string json)
        {
            SparklineItem newSparkline = SparklineSerializer.ParseSparkline(_worksheet.Core as Worksheet3, json);
            CellReference sourceRange = newSparkline.DataRange;
            // The address is made absolute at the parsed item's cell, so it still points at the
            // same cells when it is resolved again at this item's cell.
            string destColString = sourceRange.ToAbsoluteAddress(newSparkline.Location.Row, newSparkline.Location.Column, null);
            _sparkline.DataRange = SparklineSerializer.GetRange(destColString, _worksheet.Core as Worksheet3, _sparkline.Location.Row, _sparkline.Location.Column);
        }

        public string ToJson()
        {
            return SparklineSerializer.SparklineToXml(_worksheet.Core as Worksheet3, _sparkline);
        }
    }


}
