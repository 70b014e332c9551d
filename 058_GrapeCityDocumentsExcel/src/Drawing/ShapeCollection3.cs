using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Common;
using System.IO;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Public shape collection over a native ShapeCollection2. Range-based Add overloads turn the
    /// range into a point rectangle on this sheet. Pixel overloads convert their arguments before
    /// passing them to the point overloads.
    /// </summary>
    internal class ShapeCollection3 : ExtensionFactory, IShapes, IBackgroundPictures
    {
        internal ShapeCollection2 NativeCollection
        {
            get
            {
                return owner as ShapeCollection2;
            }
            set
            {
                owner = value;
            }
        }

        public int Count
        {
            get
            {
                return NativeCollection.Count;
            }
        }

        /// <summary>
        /// Background pictures count every shape in the native collection, not only pictures.
        /// </summary>
        int IBackgroundPictures.Count
        {
            get
            {
                return NativeCollection.Count;
            }
        }
        #region IEnumerable


        // Summary:
        //     Returns the shape at the specified index.
        IShape IShapes.this[int index] { get { return ShapeConverter.ToShape(NativeCollection[index]); } }
        //
        // Summary:
        //     Returns the shape with the specified name.
        IShape IShapes.this[string name] { get { return ShapeConverter.ToShape(NativeCollection[name]); } }
        #endregion IEnumerable

        /// <summary>
        /// Returns only a wrapper that already exists; no wrapper is created for a shape that has
        /// none yet.
        /// </summary>
        internal ShapeBase2 FindShape(string name)
        {
            return GetExistingExtension<ShapeBase2>(NativeCollection.FindShapeByName(name));
        }

        /// <summary>
        /// This removes the shape's native data from the collection even though the method is named
        /// AttachShape. The cast throws for wrappers that do not derive from ShapeBase2.
        /// </summary>
        internal void AttachShape(IShape shape)
        {
            NativeCollection.RemoveShape(((ShapeBase2)shape).ShapeData);
        }

        internal IShape GetShapeAt(int row, int column)
        {
            return GetOrCreateExtension<CommentShape2>(NativeCollection.FindCommentShapeByCell(row, column));
        }

        internal IShape GetLinkedShapeAt(int row, int column)
        {
            return GetOrCreateExtension<ThreadedCommentShape2>(NativeCollection.FindThreadedCommentShapeAt(row, column));
        }

        public IShape AddChart(ChartType chartType, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<ChartShape2>(NativeCollection.AddChart(chartType, left, top, width, height));
        }

        public IShape AddChart(ChartType chartType, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            // The range must belong to this collection's sheet, or else the rectangle would be
            // worked out against the wrong layout.
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            // arl is given column, column count, row and row count in that order. Its rectangle's
            // X and Y become the left and top, and its Width and Height become the size.
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddChart(chartType, rc.X, rc.Y, rc.Width, rc.Height);
        }

        //
        // Summary:
        //     Adds a Picture to Shapes collection.
        //
        // Returns:
        //     Returns newly added picture.
        public IShape AddPicture(string fileName, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPicture(fileName, left, top, width, height, false));
        }
        //
        // Summary:
        //     Adds a Picture to Shapes collection.
        //
        // Returns:
        //     Returns newly added picture.
        public IShape AddPicture(string fileName, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddPicture(fileName, rc.X, rc.Y, rc.Width, rc.Height);
        }
        //
        // Summary:
        //     Adds Picture from content stream.
        public IShape AddPicture(Stream content, ImageType type, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureFromStream(content, type, left, top, width, height, false));
        }
        //
        // Summary:
        //     Adds Picture from content stream.
        public IShape AddPicture(Stream content, ImageType type, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);

            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddPicture(content, type, rc.X, rc.Y, rc.Width, rc.Height);
        }

        internal IShape AddPictureFromStream(string name, MemoryStream content, ImageType type, DoubleRect bounds, RangeMap<double> rowValues, RangeMap<double> columnValues, string imageUrl)
        {
            // bounds.Y is passed as the top position, and the row and column maps are passed on
            // so the picture can be placed against explicit sizes.
            var shape = NativeCollection.AddPictureFromMemory(name, content, type, bounds.X, bounds.Y, bounds.Width, bounds.Height, rowValues, columnValues);
            // A null imageUrl leaves the picture format untouched. A non-null one needs the native
            // shape to be a PictureShape with a concrete PictureFormat.
            if(imageUrl != null)
            {
                ((shape as PictureShape).PictureFormat as PictureFormat).Url = imageUrl;
            }
            return GetOrCreateExtension<PictureShape3>(shape);
        }
        //
        // Summary:
        //     Adds a Shape to Shapes collection.
        public IShape AddShape(AutoShapeType autoShapeType, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<AutoShape3>(NativeCollection.AddAutoShape(autoShapeType, left, top, width, height));
        }
        //
        // Summary:
        //     Adds a Shape to Shapes collection.
        public IShape AddShape(AutoShapeType autoShapeType, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddShape(autoShapeType, rc.X, rc.Y, rc.Width, rc.Height);
        }
        //
        // Summary:
        //     Adds a Connector to Shapes collection.
        public IShape AddConnector(ConnectorType connectorType, double beginX, double beginY, double endX, double endY)
        {
            return GetOrCreateExtension<AutoShapeConnector>(NativeCollection.AddConnector(connectorType, beginX, beginY, endX, endY));
        }
        //
        // Summary:
        //     Adds a Connector to Shapes collection.
        public IShape AddConnector(ConnectorType connectorType, IRange range)
        {
            DrawingContext sheet = this.NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            // Connectors take end points instead of a size, so the range's right and bottom edges
            // are used. For example, a rectangle at X 10, Y 20 with width 30 and height 40 gives a
            // connector from (10, 20) to (40, 60).
            return AddConnector(connectorType, rc.X, rc.Y, rc.Right, rc.Bottom);
        }

        internal IShape AddGroupShape(AutoShapeKind kind, double left, double top, double width, double height)
        {
            // Creates a native text box of the given kind but wraps it as a SlicerShape.
            return GetOrCreateExtension<SlicerShape>(NativeCollection.AddTextBox(kind, left, top, width, height));
        }

        internal IShape AddGroupShapeWithBounds(AutoShapeKind kind, double left, double top, double width, double height, RangeMap<double> rowValues, RangeMap<double> columnValues)
        {
            return GetOrCreateExtension<SlicerShape>(NativeCollection.AddScaledTextBox(kind, left, top, width, height, rowValues, columnValues));
        }


        #region IBackgroundPictures

        /// <summary>
        /// Returns the background picture at the specified index.
        /// </summary>
        IBackgroundPicture IBackgroundPictures.this[int index] => ShapeConverter.ToShape(this.NativeCollection[index]) as PictureShape3;

        /// <summary>
        /// Returns the background picture with the specified name.
        /// </summary>
        IBackgroundPicture IBackgroundPictures.this[string name] => ShapeConverter.ToShape(this.NativeCollection[name]) as PictureShape3;

        /// <summary>
        /// Adds new background picture of specified file to shape collection.
        /// </summary>
        /// <param name="fileName">Graphic image file name.</param>
        /// <param name="left">The distance from the left edge of the sheet to the left edge of the picture.</param>
        /// <param name="top">The distance from the top edge of the sheet to the top edge of the picture.</param>
        /// <param name="width">Picture width in points.</param>
        /// <param name="height">Picture height in points.</param>
        IBackgroundPicture IBackgroundPictures.AddPicture(string fileName, double left, double top, double width, double height)
        {
            // The final true marks the picture as a background picture; the IShapes overloads pass
            // false.
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPicture(fileName, left, top, width, height, true));
        }

        /// <summary>
        /// Adds new background picture from input stream to shape collection.
        /// </summary>
        /// <param name="content">Graphic image content stream.</param>
        /// <param name="type">Specifies the type of input content stream.</param>
        /// <param name="left">The distance from the left edge of the sheet to the left edge of the picture.</param>
        /// <param name="top">The distance from the top edge of the sheet to the top edge of the picture.</param>
        /// <param name="width">Picture width in points.</param>
        /// <param name="height">Picture height in points.</param>
        IBackgroundPicture IBackgroundPictures.AddPicture(Stream content, ImageType type, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureFromStream(content, type, left, top, width, height, true));
        }

        /// <summary>
        /// Sames as AddPicture(string fileName, double left, double top, double width, double height) except that the width and height are in unit of pixel.
        /// </summary>
        IBackgroundPicture IBackgroundPictures.AddPictureInPixel(string fileName, double left, double top, double width, double height)
        {
            // Every argument, including left and top, goes through the same PointsToPixels
            // conversion, with -1 as the second argument each time.
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPicture
                (fileName, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1), true));
        }

        /// <summary>
        /// Sames as AddPicture(Stream content, ImageType type, double left, double top, double width, double height) except that the width and height are in unit of pixel.
        /// </summary>
        IBackgroundPicture IBackgroundPictures.AddPictureInPixel(Stream content, ImageType type, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureFromStream
                (content, type, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1), true));
        }

        // Summary:
        //     Returns an enumerator for the BackgroundPictures collection.
        IEnumerator<IBackgroundPicture> IEnumerable<IBackgroundPicture>.GetEnumerator()
        {
            // Every native shape is wrapped as PictureShape3, whatever its real type.
            foreach(ShapeBase shape in NativeCollection)
                yield return GetOrCreateExtension<PictureShape3>(shape);
        }
        #endregion IBackgroundPictures

        // Summary:
        //     Adds a Chart to Shapes collection.
        public IShape AddChart(string name, ChartType chartType, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<ChartShape2>(NativeCollection.AddNamedChart(name, chartType, left, top, width, height));
        }

        public IShape AddChart(string name, ChartType chartType, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddChart(name, chartType, rc.X, rc.Y, rc.Width, rc.Height);
        }
        //
        // Summary:
        //     Adds a Picture to Shapes collection.
        //
        // Returns:
        //     Returns newly added picture.
        public IShape AddPicture(string name, string fileName, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureFromPath(name, fileName, left, top, width, height, false));
        }
        //
        // Summary:
        //     Adds a Picture to Shapes collection.
        //
        // Returns:
        //     Returns newly added picture.
        public IShape AddPicture(string name, string fileName, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddPicture(name, fileName, rc.X, rc.Y, rc.Width, rc.Height);
        }
        //
        // Summary:
        //     Adds Picture from content stream.
        public IShape AddPicture(string name, Stream content, ImageType type, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddNamedPictureFromStream(name, content, type, left, top, width, height, false));
        }
        //
        // Summary:
        //     Adds Picture from content stream.
        public IShape AddPicture(string name, Stream content, ImageType type, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddPicture(name, content, type, rc.X, rc.Y, rc.Width, rc.Height);
        }
        //
        // Summary:
        //     Adds a Shape to Shapes collection.
        public IShape AddShape(string name, AutoShapeType autoShapeType, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<AutoShape3>(NativeCollection.AddNamedAutoShape(name, autoShapeType, left, top, width, height));
        }
        //
        // Summary:
        //     Adds a Shape to Shapes collection.
        public IShape AddShape(string name, AutoShapeType autoShapeType, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddShape(name, autoShapeType, rc.X, rc.Y, rc.Width, rc.Height);
        }
        //
        // Summary:
        //     Adds a Connector to Shapes collection.
        public IShape AddConnector(string name, ConnectorType connectorType, double beginX, double beginY, double endX, double endY)
        {
            return GetOrCreateExtension<AutoShapeConnector>(NativeCollection.AddNamedConnector(name, connectorType, beginX, beginY, endX, endY));
        }
        //
        // Summary:
        //     Adds a Connector to Shapes collection.
        public IShape AddConnector(string name, ConnectorType connectorType, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);
            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddConnector(name, connectorType, rc.X, rc.Y, rc.Right, rc.Bottom);
        }
        //
        // Summary:
        //     Sames as AddChart(string name, ChartType chartType, double left, double top,
        //     double width, double height) except that the width and height are in unit of
        //     pixel.
        public IShape AddChartInPixel(string name, ChartType chartType, double left, double top, double width, double height)
        {
            // All four values go through PointsToPixels before the point-based overload is called.
            // Keep the same conversion in each pixel overload so that they all agree.
            return this.AddChart(name, chartType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }
        //
        // Summary:
        //     Sames as AddPicture(string name, string fileName, double left, double top,
        //     double width, double height) except that the width and height are in unit of
        //     pixel.
        public IShape AddPictureInPixel(string name, string fileName, double left, double top, double width, double height)
        {
            return this.AddPicture(name, fileName, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }
        //
        // Summary:
        //     Sames as AddPicture(string name, Stream content, ImageType type, double left,
        //     double top, double width, double height) except that the width and height are
        //     in unit of pixel.
        public IShape AddPictureInPixel(string name, Stream content, ImageType type, double left, double top, double width, double height)
        {
            return this.AddPicture(name, content, type, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }
        //
        // Summary:
        //     Sames as AddShape(string name, AutoShapeType autoShapeType, double left, double
        //     top, double width, double height) except that the width and height are in unit
        //     of pixel.
        public IShape AddShapeInPixel(string name, AutoShapeType autoShapeType, double left, double top, double width, double height)
        {
            return this.AddShape(name, autoShapeType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }
        //
        // Summary:
        //     Sames as AddConnector(string name, ConnectorType ConnectorType, double left,
        //     double top, double width, double height) except that the width and height are
        //     in unit of pixel.
        public IShape AddConnectorInPixel(string name, ConnectorType connectorType, double beginX, double beginY, double endX, double endY)
        {
            // The conversion is applied to both connector end points in the same way as to a
            // position.
            return this.AddConnector(name, connectorType, FormulaUtil.PointsToPixels(beginX, -1), FormulaUtil.PointsToPixels(beginY, -1), FormulaUtil.PointsToPixels(endX, -1), FormulaUtil.PointsToPixels(endY, -1));
        }

        #region IEnumerable
        /// <summary>
        /// Sames as AddChart(ChartType chartType, double left, double top, double width,
        /// double height) except that the width and height are in unit of pixel.
        /// </summary>
        public IShape AddChartInPixel(ChartType chartType, double left, double top, double width, double height)
        {
            return this.AddChart(chartType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        /// <summary>
        /// Sames as AddPicture(String, double, double, double, double) except that the
        /// width and height are in unit of pixel.
        /// </summary>
        public IShape AddPictureInPixel(string fileName, double left, double top, double width, double height)
        {
            return this.AddPicture(fileName, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        /// <summary>
        /// Sames as AddPicture(Stream, ImageType, double, double, double, double) except
        /// that the width and height are in unit of pixel.
        /// </summary>
        public IShape AddPictureInPixel(Stream content, ImageType type, double left, double top, double width, double height)
        {
            return this.AddPicture(content, type, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        /// <summary>
        /// Sames as AddShape(AutoShapeType, double, double, double, double) except that
        /// the width and height are in unit of pixel.
        /// </summary>
        public IShape AddShapeInPixel(AutoShapeType autoShapeType, double left, double top, double width, double height)
        {
            return this.AddShape(autoShapeType, FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1), FormulaUtil.PointsToPixels(width, -1), FormulaUtil.PointsToPixels(height, -1));
        }

        /// <summary>
        /// Adds connector.
        /// </summary>
        public IShape AddConnectorInPixel(ConnectorType connectorType, double beginX, double beginY, double endX, double endY)
        {
            return this.AddConnector(connectorType, FormulaUtil.PointsToPixels(beginX, -1), FormulaUtil.PointsToPixels(beginY, -1), FormulaUtil.PointsToPixels(endX, -1), FormulaUtil.PointsToPixels(endY, -1));
        }

        /// <summary>
        /// The non-generic enumerator hands off to the generic one, so both produce the same
        /// sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator for the Shapes collection.
        /// </summary>
        public IEnumerator<IShape> GetEnumerator()
        {
            // Items are converted lazily, one per step, and native types that are not mapped come
            // out as null.
            foreach (ShapeBase shape in NativeCollection)
                yield return ShapeConverter.ToShape(shape);
        }
        #endregion IEnumerable

        #region Camera

        /// <summary>
        /// Creates a one-way camera picture that is linked to a range of cell in the workbook. When you change the copied cell content, the picture will be changed as well.
        /// </summary>
        /// <param name="name">The picture name.</param>
        /// <param name="left">The distance from the left edge of the sheet to the left edge of the picture.</param>
        /// <param name="top">The distance from the top edge of the sheet to the top edge of the picture.</param>
        /// <returns>Newly added camera picture.</returns>
        public IShape AddCameraPicture(string name, double left, double top)
        {
            // A null source range and null width and height are passed so the native side can size
            // the picture automatically.
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureWithAutoSize(null, name, left, top, null, null));
        }

        /// <summary>
        /// Creates a one-way camera picture that is linked to a range of cell in the workbook. When you change the copied cell content, the picture will be changed as well.
        /// </summary>
        /// <param name="name">The picture name.</param>
        /// <param name="sourceRange">The source range that the camera formula will be linked to.</param>
        /// <param name="left">The distance from the left edge of the sheet to the left edge of the picture.</param>
        /// <param name="top">The distance from the top edge of the sheet to the top edge of the picture.</param>
        /// <returns>Newly added camera picture.</returns>
        public IShape AddCameraPicture(string name, string sourceRange, double left, double top)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureWithAutoSize(sourceRange, name, left, top, null, null));
        }

        /// <summary>
        /// Creates a one-way camera picture that is linked to a range of cell in the workbook. When you change the copied cell content, the picture will be changed as well.
        /// </summary>
        /// <param name="name">The picture name.</param>
        /// <param name="sourceRange">The source range that the camera formula will be linked to.</param>
        /// <param name="left">The distance from the left edge of the sheet to the left edge of the picture.</param>
        /// <param name="top">The distance from the top edge of the sheet to the top edge of the picture.</param>
        /// <param name="width">Picture width in points.</param>
        /// <param name="height">Picture height in points.</param>
        /// <returns>Newly added camera picture.</returns>
        public IShape AddCameraPicture(string name, string sourceRange, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureWithAutoSize(sourceRange, name, left, top, width, height));
        }

        /// <summary>
        /// Creates a one-way camera picture that is linked to a range of cell in the workbook. When you change the copied cell content, the picture will be changed as well.
        /// </summary>
        /// <param name="name">The picture name.</param>
        /// <param name="sourceRange">The source range that the camera formula will be linked to.</param>
        /// <param name="range">The image desire proportion across cell ranges.</param>
        /// <returns>Newly added camera picture.</returns>
        public IShape AddCameraPicture(string name, string sourceRange, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);

            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddCameraPicture(name, sourceRange, rc.X, rc.Y, rc.Width, rc.Height);
        }

        /// <summary>
        /// Creates a one-way camera picture that is linked to a range of cell in the workbook. When you change the copied cell content, the picture will be changed as well.
        /// </summary>
        /// <param name="name">The picture name.</param>
        /// <param name="left">The distance from the left edge of the sheet to the left edge of the picture.</param>
        /// <param name="top">The distance from the top edge of the sheet to the top edge of the picture.</param>
        /// <param name="width">Picture width in points.</param>
        /// <param name="height">Picture height in points.</param>
        /// <returns>Newly added camera picture.</returns>
        public IShape AddCameraPicture(string name, double left, double top, double width, double height)
        {
            return GetOrCreateExtension<PictureShape3>(NativeCollection.AddPictureWithAutoSize(null, name, left, top, width, height));
        }

        /// <summary>
        /// Creates a one-way camera picture that is linked to a range of cell in the workbook. When you change the copied cell content, the picture will be changed as well.
        /// </summary>
        /// <param name="name">The picture name.</param>
        /// <param name="range">The image desire proportion across cell ranges.</param>
        /// <returns>Newly added camera picture.</returns>
        public IShape AddCameraPicture(string name, IRange range)
        {
            DrawingContext sheet = NativeCollection.Sheet;
            if (range.Worksheet != sheet.Loader)
                throw new InvalidOperationException(ResourceStrings.ShapeRangeNotInSameSheet2);

            var rc = sheet.GetBounds(range.Column, range.ColumnCount, range.Row, range.RowCount);
            return AddCameraPicture(name, rc.X, rc.Y, rc.Width, rc.Height);
        }
        #endregion

        /// <summary>
        /// Returns a ShapeRange representing this and other shapes in the Shapes collection.
        /// </summary>
        public IShapeRangeProvider Range
        {
            get
            {
                // A new provider is created on each read. It holds a reference to this collection
                // and copies no shapes.
                return new ShapeRangeProvider(this);
            }
        }

        /// <summary>
        /// Builds shape ranges over the parent collection from a name, a name list, an index or an
        /// index list. How the lookup is done is left to ShapeCollection4.
        /// </summary>
        private class ShapeRangeProvider : IShapeRangeProvider
        {
            private readonly ShapeCollection3 shapes;

            public ShapeRangeProvider(ShapeCollection3 shapes)
            {
                this.shapes = shapes;
            }

            /// <summary>
            /// Gets the specified shape range.
            /// </summary>
            /// <remarks>Shape.Range[]</remarks>
            public IShapeRange this[string index] => new ShapeCollection4(shapes, index);

            public IShapeRange this[string[] index] => new ShapeCollection4(shapes, index);

            /// <summary>
            /// Gets the specified shape range.
            /// </summary>
            /// <remarks>Shapes.Range[]</remarks>
            public IShapeRange this[int[] index] => new ShapeCollection4(shapes, index);
            /// <summary>
            /// Gets the specified shape range.
            /// </summary>
            /// <remarks>Shapes.Range[]</remarks>
            public IShapeRange this[int index] => new ShapeCollection4(shapes, index);
        }
    }
}
