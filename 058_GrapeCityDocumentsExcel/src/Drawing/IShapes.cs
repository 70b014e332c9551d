/*
 * The shapes of a worksheet, enumerable and looked up by index or name, with factory methods for
 * charts, pictures, camera pictures, auto shapes and connectors. Each factory comes in overloads
 * with or without a name string. Each is placed either by left, top, width and height (begin and
 * end points for connectors) or by a target IRange. The InPixel variants repeat only the
 * coordinate forms, with matching parameter lists and no IRange form. Camera pictures have no
 * InPixel form. Every factory returns the new IShape.
 */
using System.IO;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{

    public interface IShapes : IEnumerable<IShape>
    {
        IShapeRangeProvider Range { get; }
        IShape this[int index] { get; }
        IShape this[string name] { get; }
        int Count { get; }
        IShape AddChart(ChartType chartType, double left, double top, double width, double height);
        IShape AddChart(ChartType chartType, IRange targetRange);
        IShape AddChart(string name, ChartType chartType, double left, double top, double width, double height);
        IShape AddChart(string name, ChartType chartType, IRange targetRange);
        /// <summary>
        /// Picture factories take either a file name or a stream, and the stream forms add an
        /// ImageType.
        /// </summary>
        IShape AddPicture(string filename, double left, double top, double width, double height);
        IShape AddPicture(string filename, IRange targetRange);
        /// <summary>
        /// The named file overloads take two leading strings, name first and then filename, so
        /// passing them in swapped order still compiles.
        /// </summary>
        IShape AddPicture(string name, string filename, double left, double top, double width, double height);
        IShape AddPicture(string name, string filename, IRange targetRange);
        IShape AddPicture(Stream stream, ImageType type, double left, double top, double width, double height);
        IShape AddPicture(Stream stream, ImageType type, IRange targetRange);
        IShape AddPicture(string name, Stream stream, ImageType type, double left, double top, double width, double height);
        IShape AddPicture(string name, Stream stream, ImageType type, IRange targetRange);
        /// <summary>
        /// Camera pictures take the reference string first and put the optional name second, unlike
        /// the other factories. They also have a left-and-top form with no width or height.
        /// </summary>
        IShape AddCameraPicture(string reference, double left, double top);
        IShape AddCameraPicture(string reference, double left, double top, double width, double height);
        IShape AddCameraPicture(string reference, IRange targetRange);
        IShape AddCameraPicture(string reference, string name, double left, double top);
        IShape AddCameraPicture(string reference, string name, double left, double top, double width, double height);
        IShape AddCameraPicture(string reference, string name, IRange targetRange);
        IShape AddShape(AutoShapeType type, double left, double top, double width, double height);
        IShape AddShape(AutoShapeType type, IRange targetRange);
        IShape AddShape(string name, AutoShapeType type, double left, double top, double width, double height);
        IShape AddShape(string name, AutoShapeType type, IRange targetRange);
        /// <summary>
        /// Connectors are placed by begin and end coordinates, or by a target range, rather than by
        /// left, top, width and height.
        /// </summary>
        IShape AddConnector(ConnectorType type, double beginX, double beginY, double endX, double endY);
        IShape AddConnector(ConnectorType type, IRange targetRange);
        IShape AddConnector(string name, ConnectorType type, double beginX, double beginY, double endX, double endY);
        IShape AddConnector(string name, ConnectorType type, IRange targetRange);
        IShape AddChartInPixel(ChartType chartType, double left, double top, double width, double height);
        IShape AddChartInPixel(string name, ChartType chartType, double left, double top, double width, double height);
        IShape AddPictureInPixel(string name, string filename, double left, double top, double width, double height);
        IShape AddPictureInPixel(string filename, double left, double top, double width, double height);
        IShape AddPictureInPixel(Stream stream, ImageType type, double left, double top, double width, double height);
        IShape AddPictureInPixel(string name, Stream stream, ImageType type, double left, double top, double width, double height);
        IShape AddShapeInPixel(AutoShapeType type, double left, double top, double width, double height);
        IShape AddShapeInPixel(string name, AutoShapeType type, double left, double top, double width, double height);
        IShape AddConnectorInPixel(ConnectorType type, double beginX, double beginY, double endX, double endY);
        IShape AddConnectorInPixel(string name, ConnectorType type, double beginX, double beginY, double endX, double endY);
    }

}
