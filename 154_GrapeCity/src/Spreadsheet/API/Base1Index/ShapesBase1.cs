/*
 * Wraps a zero-based IShapes collection so callers use one-based shape positions and one-based
 * cell rows and columns. Every call forwards to the wrapped collection: integer positions and cell
 * coordinates are lowered by one on the way in, while names, counts and point coordinates pass
 * unchanged. Each returned shape or range is wrapped in a new ShapeBase1 or ShapeRangeBase1, so
 * repeated reads of the same shape give different wrapper objects. BuildFreeform's builder is the
 * one exception and is returned as received.
 */
using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal sealed class ShapesBase1 : GrapeCity.Spreadsheet.Drawing.IShapes
    {
        /// <summary>
        /// Target of every forwarded call; it is assigned only in the constructor.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.IShapes _shapes;

        public ShapesBase1(GrapeCity.Spreadsheet.Drawing.IShapes shapes)
        {
            _shapes = shapes;
        }

        void GrapeCity.Spreadsheet.Drawing.IShapes.Delete()
        {
            _shapes.Delete();
        }

        public GrapeCity.Spreadsheet.Drawing.IShape this[int index]
        {
            get
            {
                // Index 1 reads the wrapped collection's item 0; the name lookup below needs no
                // shift.
                return new ShapeBase1(_shapes[index - 1]);
            }
        }

        public GrapeCity.Spreadsheet.Drawing.IShape this[string name]
        {
            get
            {
                return new ShapeBase1(_shapes[name]);
            }
        }

        int GrapeCity.Spreadsheet.Drawing.IShapes.Count
        {
            get
            {
                // A count is the same number in both conventions, so it is returned unconverted,
                // and the last valid one-based index equals it.
                return _shapes.Count;
            }
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddCallout(GrapeCity.Spreadsheet.Drawing.CalloutType type, double x, double y, double width, double height)
        {
            // Point-based adds take x, y, width and height as positions on the sheet rather than
            // indexes, so they are forwarded unchanged.
            return new ShapeBase1(_shapes.AddCallout(type, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddConnector(GrapeCity.Spreadsheet.Drawing.ConnectorType type, double beginX, double beginY, double endX, double endY)
        {
            return new ShapeBase1(_shapes.AddConnector(type, beginX, beginY, endX, endY));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddPicture(string fileName, bool linkToFile, bool saveWithDocument, double x, double y, double width, double height)
        {
            return new ShapeBase1(_shapes.AddPicture(fileName, linkToFile, saveWithDocument, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddShape(GrapeCity.Spreadsheet.Drawing.AutoShapeType type, double x, double y, double width, double height)
        {
            return new ShapeBase1(_shapes.AddShape(type, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddTextEffect(GrapeCity.Spreadsheet.Drawing.PresetTextEffect textEffect, string text, string fontName, double fontSize, bool bold, bool italic, double left = double.NaN, double top = double.NaN)
        {
            // NaN defaults for left and top are passed on as NaN, and what they mean is decided by
            // the wrapped collection.
            return new ShapeBase1(_shapes.AddTextEffect(textEffect, text, fontName, fontSize, bold, italic, left, top));
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange SelectedShapes
        {
            get
            {
                return new ShapeRangeBase1(_shapes.SelectedShapes);
            }
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range()
        {
            return new ShapeRangeBase1(_shapes.Range());
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range(params int[] indexes)
        {
            // A null array counts as empty, and both null and empty arrays are forwarded as
            // received rather than converted.
            int count = indexes != null ? indexes.Length : 0;
            if (count > 0)
            {
                int[] zeroBasedIndexes = new int[count];
                for (int i = 0; i < count; i++)
                {
                    // A new array leaves the caller's indexes intact: {1, 3} is sent as {0, 2}.
                    zeroBasedIndexes[i] = indexes[i] - 1;
                }
                return new ShapeRangeBase1(_shapes.Range(zeroBasedIndexes));
            }
            return new ShapeRangeBase1(_shapes.Range(indexes));
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range(params string[] names)
        {
            return new ShapeRangeBase1(_shapes.Range(names));
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range(params object[] ids)
        {
            // Mixed ids may hold integer positions and names; only boxed int entries are lowered,
            // and other entries keep their values.
            if (ids != null)
            {
                bool cloned = false;
                for (int i = 0; i < ids.Length; i++)
                {
                    if (ids[i] is int)
                    {
                        // The array is shallow-copied before the first write, so the caller's
                        // array is left as it was. An array with no int entries, or a null array,
                        // goes through without any copy.
                        if (!cloned)
                        {
                            ids = (object[])ids.Clone();
                            cloned = true;
                        }
                        // Example: {2, "Oval"} becomes a copy holding {1, "Oval"}.
                        ids[i] = (int)ids[i] - 1;
                    }
                }
            }

            return new ShapeRangeBase1(_shapes.Range(ids));
        }

        public void SelectAll()
        {
            _shapes.SelectAll();
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddCalloutToCell(GrapeCity.Spreadsheet.Drawing.CalloutType type, int row, int column, double width, double height)
        {
            // Row and column are one-based here, so row 1, column 1 is sent as cell 0, 0, while
            // width and height pass unchanged.
            return new ShapeBase1(_shapes.AddCalloutToCell(type, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddConnectorToCell(GrapeCity.Spreadsheet.Drawing.ConnectorType type, int row, int column, int row2, int column2)
        {
            // Both the start cell and the end cell are shifted, so (1, 1, 3, 2) reaches the
            // wrapped call as (0, 0, 2, 1).
            return new ShapeBase1(_shapes.AddConnectorToCell(type, row - 1, column - 1, row2 - 1, column2 - 1));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddPictureToCell(string fileName, bool linkToFile, bool saveWithDocument, int row, int column, double width = double.NaN, double height = double.NaN)
        {
            // NaN defaults for width and height are passed on as they are.
            return new ShapeBase1(_shapes.AddPictureToCell(fileName, linkToFile, saveWithDocument, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddShapeToCell(GrapeCity.Spreadsheet.Drawing.AutoShapeType type, int row, int column, double width, double height)
        {
            return new ShapeBase1(_shapes.AddShapeToCell(type, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddTextEffectToCell(GrapeCity.Spreadsheet.Drawing.PresetTextEffect textEffect, string text, string fontName, double fontSize, bool bold, bool italic, int row, int column)
        {
            return new ShapeBase1(_shapes.AddTextEffectToCell(textEffect, text, fontName, fontSize, bold, italic, row - 1, column - 1));
        }

        public GrapeCity.Spreadsheet.Drawing.IFreeFormBuilder BuildFreeform(GrapeCity.Spreadsheet.Drawing.EditingType editingType, double x, double y)
        {
            // The builder is returned unwrapped, so anything built through it gets no index
            // conversion from this class.
            return _shapes.BuildFreeform(editingType, x, y);
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddFormControl(GrapeCity.Spreadsheet.Drawing.FormControl type, double x, double y, double width, double height)
        {
            return new ShapeBase1(_shapes.AddFormControl(type, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddFormControlToCell(GrapeCity.Spreadsheet.Drawing.FormControl type, int row, int column, double width, double height)
        {
            return new ShapeBase1(_shapes.AddFormControlToCell(type, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddChart(GrapeCity.Spreadsheet.Charts.BuiltInChartStyles style, GrapeCity.Spreadsheet.Charts.ChartType chartType, double left = double.NaN, double top = double.NaN, double width = double.NaN, double height = double.NaN, bool newLayout = false)
        {
            // Both AddChart overloads forward their NaN defaults and newLayout unchanged; they
            // differ only in whether a style is passed.
            return new ShapeBase1(_shapes.AddChart(style, chartType, left, top, width, height, newLayout));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddChart(GrapeCity.Spreadsheet.Charts.ChartType chartType = GrapeCity.Spreadsheet.Charts.ChartType.ColumnClustered, double left = double.NaN, double top = double.NaN, double width = double.NaN, double height = double.NaN, bool newLayout = false)
        {
            return new ShapeBase1(_shapes.AddChart(chartType, left, top, width, height, newLayout));
        }
    }
}
