/*
 * Describes one drawing object on a worksheet, whether an auto shape, connector, picture, chart,
 * group or control. Type, HasChart and Connector report its kind. It also covers placement
 * relative to cells, z-order, duplication, grouping, image export and a JSON round trip through
 * ToJson and FromJson.
 */
using System.IO;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IShape : IContainer
    {
        GrapeCity.Documents.Excel.Forms.IControl Control { get; }
        /// <summary>
        /// Ungroup returns an IShapeRange, and IShapeRange.Group returns an IShape, so the two
        /// calls go in opposite directions.
        /// </summary>
        IShapeRange Ungroup();
        string Name { get; set; }
        IWorksheet Parent { get; }
        IRange TopLeftCell { get; }
        IRange BottomRightCell { get; }
        string Title { get; set; }
        double Rotation { get; set; }
        IChart Chart { get; }
        AutoShapeType AutoShapeType { get; set; }
        bool Connector { get; }
        IConnectorFormat ConnectorFormat { get; }
        IFillFormat Fill { get; }
        bool HasChart { get; }
        ILineFormat Line { get; }
        /// <summary>
        /// ParentGroup links a shape to its group, and GroupItems links a group to its members.
        /// </summary>
        IShape ParentGroup { get; }
        IGroupShapes GroupItems { get; }
        IPictureFormat PictureFormat { get; }
        ITextFrame TextFrame { get; }
        Placement Placement { get; set; }
        IThreeDFormat ThreeD { get; }
        ShapeType Type { get; }
        bool Visible { get; set; }
        bool IsPrintable { get; set; }
        bool Locked { get; set; }
        IHyperlink Hyperlink { get; }
        int ZOrderPosition { get; }
        string Formula { get; set; }
        void Delete();
        IShape Duplicate();
        void ZOrder(ZOrderType zOrderType);
        IAdjustments Adjustments { get; }
        /// <summary>
        /// ToImage writes to a file name, or to a stream with an explicit ImageType, each with or
        /// without ImageSaveOptions.
        /// </summary>
        void ToImage(string fileName);
        void ToImage(string fileName, ImageSaveOptions options);
        void ToImage(Stream stream, ImageType imageType);
        void ToImage(Stream stream, ImageType imageType, ImageSaveOptions options);
        void FromJson(string json);
        string ToJson();
    }
}
