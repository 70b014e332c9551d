/*
 * Wraps a slicer record and its worksheet so slicer settings can be read and written. Caption,
 * header flag, column count, row height and style go to the SlicerCache4 record, while position
 * and size go to the worksheet shape found under the slicer's name. The constructor links the
 * record back to this wrapper through Presentation, and DetachAndDelete clears that link before
 * removing the record from the sheet's slicer context. FromJson and ToJson both find the
 * workbook-level cache by CacheName, build row and column size maps from the sheet, and hand
 * everything to SlicerSerializer.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class Slicer2 : ISlicer, IPivotWorksheetLink, IPivotRefreshable
    {
        private readonly IWorksheet _worksheet;
        private readonly SlicerCache4 _slicer;

        public SlicerCache4 Record => _slicer;
        public Slicer2(IWorksheet worksheet, SlicerCache4 slicer)
        {
            this._slicer = slicer;
            this._worksheet = worksheet;
            // Registers this wrapper as the record's presentation; DetachAndDelete sets it back to
            // null.
            this._slicer.Presentation = this;
        }
        public string Caption
        {
            get
            {
                return this._slicer.Caption;
            }

            set
            {
                this._slicer.Caption = value;
            }
        }

        public bool DisplayHeader
        {
            get
            {
                return this._slicer.IsEnabled;
            }

            set
            {
                this._slicer.IsEnabled = value;
            }
        }

        /// <summary>
        /// Geometry lives on the shape, which is looked up by Name on every access, so the shape
        /// name and the record name must stay equal.
        /// </summary>
        public double Height
        {
            get
            {
                return this._worksheet.Shapes[this.Name].Height;
            }

            set
            {
                this._worksheet.Shapes[this.Name].Height = value;
            }
        }

        public double Left
        {
            get
            {
                return this._worksheet.Shapes[this.Name].Left;
            }

            set
            {
                this._worksheet.Shapes[this.Name].Left = value;
            }
        }

        public string Name
        {
            get
            {
                return this._slicer.Name;
            }

            // The shape is renamed first because Shape is found by the current Name, which comes
            // from the record; renaming the record first would make the shape lookup use the new
            // name.
            set
            {
                this.Shape.Name = value;
                this._slicer.Name = value;
            }
        }

        public int NumberOfColumns
        {
            get
            {
                return this._slicer.Scale;
            }

            set
            {
                this._slicer.Scale = value;
            }
        }

        /// <summary>
        /// Row height is stored in EMUs in the record's Id field and converted to and from points
        /// by FormulaUtil on each access.
        /// </summary>
        public double RowHeight
        {
            get
            {
                return FormulaUtil.EmuToPoints(this._slicer.Id);
            }
            set
            {
                this._slicer.Id = FormulaUtil.PointsToEmu(value);
            }
        }

        public ISlicerCache SlicerCache
        {
            get
            {
                ISlicerCache result = null;
                // Scans every cache without stopping, so if several share the name the last match
                // wins; the result is null when none matches.
                foreach (SlicerCache2 cache in ((Workbook)_worksheet.Workbook).SlicerCaches)
                {
                    if (cache.Name == this._slicer.CacheName)
                    {
                        result = cache;
                    }
                }
                return result;
            }
        }
        public double Top
        {
            get
            {
                return this._worksheet.Shapes[this.Name].Top;
            }

            set
            {
                this._worksheet.Shapes[this.Name].Top = value;
            }
        }

        public double Width
        {
            get
            {
                return this._worksheet.Shapes[this.Name].Width;
            }

            set
            {
                this._worksheet.Shapes[this.Name].Width = value;
            }
        }
        public IShape Shape
        {
            get
            {
                return this._worksheet.Shapes[this.Name];
            }
        }

        public ITableStyle Style
        {
            get
            {
                return this._worksheet.Workbook.TableStyles[this._slicer.StyleName];
            }
            set
            {
                // Only table styles flagged as available slicer styles are accepted; any other
                // style throws and leaves StyleName unchanged.
                if (!value.ShowAsAvailableSlicerStyle)
                {
                    throw new InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionSlicerStyleNotAvailable2);
                }
                this._slicer.StyleName = value.Name;
            }
        }
        /// <summary>
        /// Removes only the drawing shape; this method does not itself touch the slicer record or
        /// its cache.
        /// </summary>
        public void Delete()
        {
            this.Shape.Delete();
        }

        public IWorksheet Worksheet => this._worksheet;

        /// <summary>
        /// Takes the shape's underlying data out of the native shape collection directly, instead
        /// of going through IShape.Delete.
        /// </summary>
        public void RemoveFromShapes()
        {
            ((ShapeCollection3)_worksheet.Shapes).NativeCollection.RemoveShape(((ShapeBase2)this.Shape).ShapeData);
        }

        /// <summary>
        /// The record must leave the slicer context before the count check, otherwise the cache
        /// would still count this slicer and would never be deleted here.
        /// </summary>
        public void DetachAndDelete()
        {
            this._slicer.Presentation = null;
            Worksheet2 sheet = (Worksheet2)_worksheet;
            sheet.Core.SlicerContext.oi.Remove(this._slicer);
            if (SlicerCache.Slicers.Count == 0)
            {
                SlicerCache.Delete();
            }
        }

        public void FromJson(string json)
        {
            SlicerCache3 cache = null;
            // Looks for the workbook-level cache with this slicer's CacheName; a match whose
            // tableState is null ends the search and leaves cache null, so the serializer gets no
            // cache.
            foreach (SlicerCache3 candidate in ((Workbook)_worksheet.Workbook).WorkbookModel.DrawingObjects.Shapes)
            {
                if (this._slicer.CacheName == candidate.Name)
                {
                    bool flag = candidate.tableState == null;
                    if (flag)
                    {
                        break;
                    }
                    cache = candidate;
                    break;
                }
            }
            RangeMap<double> firstSizes = new RangeMap<double>();
            RangeMap<double> secondSizes = new RangeMap<double>();
            // Fills both size maps from the sheet before use; the serializer receives them second
            // map first.
            StyleWriter.ApplyChartSizes(((Worksheet2)_worksheet).Core as Worksheet3, firstSizes, secondSizes);
            SlicerSerializer.ApplySlicerXml(_slicer, cache, ((ShapeBase2)Shape).ShapeData, secondSizes, firstSizes, (_worksheet as Worksheet2).Core as Worksheet3, json);
        }

        /// <summary>
        /// Uses the same cache search and size maps as FromJson, then writes the slicer into a
        /// string-backed JSON writer and returns the text.
        /// </summary>
        public string ToJson()
        {
            JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
            SlicerCache3 cache = null;
            foreach (SlicerCache3 candidate in ((Workbook)_worksheet.Workbook).WorkbookModel.DrawingObjects.Shapes)
            {
                if (this._slicer.CacheName == candidate.Name)
                {
                    bool flag = candidate.tableState == null;
                    if (flag)
                    {
                        break;
                    }
                    cache = candidate;
                    break;
                }
            }
            RangeMap<double> firstSizes = new RangeMap<double>();
            RangeMap<double> secondSizes = new RangeMap<double>();
            StyleWriter.ApplyChartSizes(((Worksheet2)_worksheet).Core as Worksheet3, firstSizes, secondSizes);
            new SlicerSerializer().WriteSlicer(((Worksheet2)_worksheet).Core as Worksheet3, _slicer, cache, writer, secondSizes, firstSizes);
            return writer.ToString();
        }
    }
}
