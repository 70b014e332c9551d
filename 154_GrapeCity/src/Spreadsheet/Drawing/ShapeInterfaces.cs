/*
 * Declares the object model for drawing objects on a sheet. IDrawingObject holds what shapes and
 * pictures share: cells, frame, visibility, locking, printing, placement, z-order and name.
 * IShapeBase holds the format and editing surface that a single IShape and a multi-shape
 * IShapeRange share. IShapes is the sheet's collection: it creates shapes either at coordinates or
 * at a row and column through the ToCell twins, and builds ranges by index, name or object.
 * Freeform paths start with IShapes.BuildFreeform, chain IFreeFormBuilder.AddNodes and end with
 * ConvertToShape; IShapeNodes edits the nodes of an existing shape.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// A disposable object with a settable Formula, a read-only ImageBrush and a Delete call.
    /// </summary>
    public interface ICamera : System.IDisposable
    {
        string Formula { get; set; }
        GrapeCity.Drawing.ImageBrush Image { get; }
        void Delete();
    }

    /// <summary>
    /// Hidden from IntelliSense by EditorBrowsableState.Never. It holds child shapes and declares
    /// hooks for painting, layout, selection, moving, resizing and undo.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ICompositeShape
    {
        int Count { get; }
        string Name { get; }
        IShape this[int index] { get; }
        bool ContainsSelectedChild();
        /// <summary>
        /// Returns a Rectangle computed from a drawing context, a child drawing object, a rectangle
        /// and a zoom factor.
        /// </summary>
        GrapeCity.Drawing.Rectangle CalculateRect(GrapeCity.Drawing.IDrawingContext context, DrawingObject childDrawingObj, GrapeCity.Drawing.Rectangle rect, double zoomFactor);
        Shape[] GetSelectedChilds();
        void Paint(Workbook workbook, GrapeCity.Drawing.IDrawingContext drawingContext, GrapeCity.Drawing.Rectangle rect);
        void Add(IShape shape, int zOrder = -1);
        /// <summary>
        /// ungroupAuto defaults to true, while notifyUI must always be given.
        /// </summary>
        void Remove(IShape shape, bool notifyUI, bool ungroupAuto = true);
        void Resize(Shape child, GrapeCity.Drawing.Rectangle resizeRectangle, bool applyDisplayFormulas);
        void Move(IShape child, double horizontal, double vertical, bool applyDisplayFormulas);
        /// <summary>
        /// backupData is typed object.
        /// </summary>
        void Undo(object backupData);
        void Deselect(bool childrenOnly, bool notifyUI);
        void Select(IShape shape);
    }

    /// <summary>
    /// Top, Left, Width and Height carry FormulaBindableProperty. TopLeftCell and BottomRightCell
    /// are read-only ranges. Placement accepts MoveAndSize, Move, FreeFloating or Unspecified (-1).
    /// </summary>
    public interface IDrawingObject
    {
        IRange BottomRightCell { get; }
        IRange TopLeftCell { get; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Top { get; set; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Left { get; set; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Width { get; set; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Height { get; set; }
        bool Visible { get; set; }
        bool Locked { get; set; }
        bool PrintObject { get; set; }
        Placement Placement { get; set; }
        int ZOrderPosition { get; }
        string Name { get; set; }
    }

    /// <summary>
    /// Exposes the wrapped DrawingObject and a rename that takes the owning WorksheetDrawing.
    /// </summary>
    internal interface IDrawingObjectContainer
    {
        DrawingObject Object { get; }
        void UpdateName(WorksheetDrawing worksheetDrawing, string name);
    }

    public interface IFreeFormBuilder
    {
        /// <summary>
        /// Returns the builder, so calls can be chained. x2, y2, x3 and y3 default to double.NaN,
        /// so a call can give only its first point.
        /// </summary>
        IFreeFormBuilder AddNodes(SegmentType segmentType, EditingType editingType, double x1, double y1, double x2 = double.NaN, double y2 = double.NaN, double x3 = double.NaN, double y3 = double.NaN);
        IShape ConvertToShape();
    }

    /// <summary>
    /// The six path calls match GeometrySegmentType's Close, MoveTo, LineTo, ArcTo,
    /// QuadraticBezierTo and CubicBezierTo. ArcTo takes radii with a start and swing angle, not an
    /// end point.
    /// </summary>
    public interface IGeometry
    {
        GeometryFillMode FillMode { get; set; }
        bool Stroke { get; set; }
        void MoveTo(GrapeCity.Drawing.Point point);
        void LineTo(GrapeCity.Drawing.Point point);
        void ArcTo(double radiusX, double radiusY, double startAngle, double swingAngle);
        void Close();
        void CubicBezierTo(GrapeCity.Drawing.Point control1, GrapeCity.Drawing.Point control2, GrapeCity.Drawing.Point end);
        void QuadraticBezierTo(GrapeCity.Drawing.Point control, GrapeCity.Drawing.Point end);
    }

    public interface IGraphicObjects
    {
        int Count { get; }
        GraphicObject this[int index] { get; }
        void Add(GraphicObject obj);
    }

    /// <summary>
    /// Combines IShape with a ShapeRange that reaches the group's members.
    /// </summary>
    public interface IGroupShape : IShape, IShapeBase, IDrawingObject
    {
        IShapeRange ShapeRange { get; }
    }

    public interface IGroupShapes
    {
        int Count { get; }
        IShape this[int index] { get; }
    }

    public interface IPicture : IDrawingObject
    {
        string Formula { get; set; }
        IShadowFormat Shadow { get; }
        event System.EventHandler<ShapeEventArgs> Action;
        /// <summary>
        /// The ChangeImage overloads take a file name, a stream or a byte array. Their aspect
        /// defaults to (AspectRatio)255, whereas Paste defaults to AspectRatio.ActualSize.
        /// </summary>
        void ChangeImage(string fileName, GrapeCity.Drawing.AspectRatio aspect = (GrapeCity.Drawing.AspectRatio)255);
        void ChangeImage(System.IO.Stream stream, GrapeCity.Drawing.AspectRatio aspect = (GrapeCity.Drawing.AspectRatio)255);
        void ChangeImage(byte[] data, GrapeCity.Drawing.AspectRatio aspect = (GrapeCity.Drawing.AspectRatio)255);
        void Paste(GrapeCity.Drawing.AspectRatio aspect = GrapeCity.Drawing.AspectRatio.ActualSize);
    }

    /// <summary>
    /// Pictures are indexed by position or by name. Paste takes an optional IRange destination
    /// (null) with link defaulting to true, or a string destination where link must be given.
    /// </summary>
    public interface IPictures
    {
        int Count { get; }
        IPicture this[int index] { get; }
        IPicture this[string name] { get; }
        IPicture Paste(IRange destination = null, bool link = true);
        IPicture Paste(string destination, bool link);
    }

    /// <summary>
    /// Builds on IShapeBase and IDrawingObject, adding selection state, clipboard calls, editing
    /// flags, a hyperlink, the form-control kind and an Action event.
    /// </summary>
    public interface IShape : IShapeBase, IDrawingObject
    {
        IThreeDFormat ThreeD { get; }
        bool Selected { get; }
        event System.EventHandler<ShapeEventArgs> Action;
        string Formula { get; set; }
        void Cut();
        void Copy();
        IShape Duplicate();
        void CopyPicture(CopyPictureFormat format);
        bool IsEditing { get; set; }
        bool IsEditingText { get; set; }
        bool LockedText { get; set; }
        IHyperlink Hyperlink { get; }
        FormControl FormControlType { get; }
    }

    public interface IShapeAdjustHandles
    {
        int Count { get; }
        ShapeAdjustHandle this[int index] { get; }
    }

    public interface IShapeAppearance
    {
        IThreeDFormat ThreeD { get; }
    }

    /// <summary>
    /// The surface shared by IShape and IShapeRange. AutoShapeType, Fill and Line carry
    /// FormulaBindableProperty.
    /// </summary>
    public interface IShapeBase
    {
        IArray<double> Adjustments { get; }
        string AlternativeText { get; set; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        AutoShapeType AutoShapeType { get; set; }
        ICalloutFormat Callout { get; }
        bool Child { get; }
        int ConnectionSiteCount { get; }
        bool Connector { get; }
        IConnectorFormat ConnectorFormat { get; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        IFillFormat Fill { get; }
        IGlowFormat Glow { get; }
        IGroupShapes GroupItems { get; }
        bool HorizontalFlip { get; }
        int ID { get; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        ILineFormat Line { get; }
        bool LockAspectRatio { get; set; }
        IShapeNodes Nodes { get; }
        IShape Parent { get; }
        IGroupShape ParentGroup { get; }
        IPictureFormat PictureFormat { get; }
        IReflectionFormat Reflection { get; }
        double Rotation { get; set; }
        IShadowFormat Shadow { get; }
        ShapeStyle ShapeStyle { get; set; }
        ISoftEdgeFormat SoftEdge { get; }
        string Title { get; set; }
        ShapeType Type { get; }
        bool VerticalFlip { get; }
        void Apply();
        void Delete();
        /// <summary>
        /// HorizontalFlip and VerticalFlip are read-only, so Flip is the call here that changes
        /// them. The horizontal argument defaults to true.
        /// </summary>
        void Flip(bool horizontal = true);
        /// <summary>
        /// IncrementLeft and IncrementTop take int steps, while IncrementRotation takes a double.
        /// </summary>
        void IncrementLeft(int increment);
        void IncrementRotation(double increment);
        void IncrementTop(int increment);
        void PickUp();
        void RerouteConnections();
        /// <summary>
        /// ScaleHeight and ScaleWidth take a factor and relativeToOriginalSize. The anchor defaults
        /// to ScaleFrom.TopLeft.
        /// </summary>
        void ScaleHeight(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft);
        void ScaleWidth(double factor, bool relativeToOriginalSize, ScaleFrom scale = ScaleFrom.TopLeft);
        void Select(bool replace = true);
        void Unselect();
        void SetShapesDefaultProperties();
        /// <summary>
        /// Returns the ungrouped shapes as an IShapeRange. rtlReposition defaults to false.
        /// </summary>
        IShapeRange Ungroup(bool rtlReposition = false);
        void ZOrder(ZOrderCommand zOrderCmd);
        ITextEffectFormat TextEffect { get; }
        ITextFrame TextFrame { get; }
        GrapeCity.Spreadsheet.Data.IBindings Bindings { get; }
        bool Regroupable { get; }
        /// <summary>
        /// Moving is a flags byte: Horizontal is 1, Vertical is 2, and HorizontalAndVertical is 3,
        /// which is both bits set.
        /// </summary>
        Moving CanMove { get; set; }
        Sizing CanSize { get; set; }
        bool CanRotate { get; set; }
        IControlFormat ControlFormat { get; }
    }

    public interface IShapeConnectionSites
    {
        int Count { get; }
        ShapeConnectionSite this[int index] { get; }
    }

    /// <summary>
    /// An internal indexed list that yields concrete Shape objects, not IShape.
    /// </summary>
    internal interface IShapeElementContainer
    {
        int Count { get; }
        Shape this[int index] { get; }
    }

    /// <summary>
    /// Hidden from IntelliSense. It declares one callback, OnShapeDeleted.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IShapeListener
    {
        void OnShapeDeleted();
    }

    /// <summary>
    /// Every member is read-only; Points is an IReadonlyArray.
    /// </summary>
    public interface IShapeNode
    {
        EditingType EditingType { get; }
        IReadonlyArray<GrapeCity.Drawing.Point> Points { get; }
        SegmentType SegmentType { get; }
    }

    public interface IShapeNodes
    {
        int Count { get; }
        IShapeNode this[int index] { get; }
        void Delete(int index = -1);
        /// <summary>
        /// Unlike IFreeFormBuilder.AddNodes, all nine arguments must be given, with no NaN
        /// defaults.
        /// </summary>
        IShapeNode Insert(int index, SegmentType segmentType, EditingType editingType, double x1, double y1, double x2, double y2, double x3, double y3);
        void SetEditingType(int index, EditingType editingType);
        void SetPosition(int index, double x1, double y1);
        void SetSegmentType(int index, SegmentType segmentType);
    }

    /// <summary>
    /// Derives from IShapeBase but not from IDrawingObject, so it declares its own formula-bindable
    /// Top, Left, Width and Height, plus ZOrderPosition and Visible.
    /// </summary>
    public interface IShapeRange : IShapeBase
    {
        int Count { get; }
        IShape this[int index] { get; }
        IShape this[string name] { get; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Top { get; set; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Left { get; set; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Width { get; set; }
        [GrapeCity.Spreadsheet.Data.FormulaBindableProperty]
        double Height { get; set; }
        int ZOrderPosition { get; }
        bool Visible { get; set; }
        /// <summary>
        /// AlignCommand's ribbon names (Left, Center and the rest) share numbers with Lefts to
        /// Bottoms, so either spelling gives the same command.
        /// </summary>
        void Align(AlignCommand alignCmd);
        void Distribute(bool horizontal = true);
        /// <summary>
        /// Group returns an IGroupShape, while Regroup returns an IShapeRange. Both default
        /// rtlReposition to false.
        /// </summary>
        IGroupShape Group(bool rtlReposition = false);
        IShapeRange Regroup(bool rtlReposition = false);
        IShapeRange Duplicate();
    }

    /// <summary>
    /// Each Add method has a ToCell twin that takes a row and column in place of x and y.
    /// AddPicture's width and height default to double.NaN.
    /// </summary>
    public interface IShapes
    {
        int Count { get; }
        IShape this[int index] { get; }
        IShape this[string name] { get; }
        IShape AddCallout(CalloutType type, double x, double y, double width, double height);
        IShape AddCalloutToCell(CalloutType type, int row, int column, double width, double height);
        IShape AddConnector(ConnectorType type, double beginX, double beginY, double endX, double endY);
        IShape AddConnectorToCell(ConnectorType type, int row, int column, int row2, int column2);
        IShape AddPicture(string fileName, bool linkToFile, bool saveWithDocument, double x, double y, double width = double.NaN, double height = double.NaN);
        IShape AddPictureToCell(string fileName, bool linkToFile, bool saveWithDocument, int row, int column, double width = double.NaN, double height = double.NaN);
        IShape AddShape(AutoShapeType type, double x, double y, double width, double height);
        IShape AddShapeToCell(AutoShapeType type, int row, int column, double width, double height);
        IShape AddFormControl(FormControl type, double x, double y, double width, double height);
        IShape AddFormControlToCell(FormControl type, int row, int column, double width, double height);
        /// <summary>
        /// Both AddChart overloads default left, top, width and height to double.NaN and newLayout
        /// to true. Only the first gives ChartType a default, ColumnClustered.
        /// </summary>
        IShape AddChart(GrapeCity.Spreadsheet.Charts.ChartType chartType = GrapeCity.Spreadsheet.Charts.ChartType.ColumnClustered, double left = double.NaN, double top = double.NaN, double width = double.NaN, double height = double.NaN, bool newLayout = true);
        IShape AddChart(GrapeCity.Spreadsheet.Charts.BuiltInChartStyles style, GrapeCity.Spreadsheet.Charts.ChartType chartType, double left = double.NaN, double top = double.NaN, double width = double.NaN, double height = double.NaN, bool newLayout = true);
        IShape AddTextEffect(PresetTextEffect textEffect, string text, string fontName, double fontSize, bool bold = false, bool italic = false, double x = double.NaN, double y = double.NaN);
        IShape AddTextEffectToCell(PresetTextEffect textEffect, string text, string fontName, double fontSize, bool bold, bool italic, int row, int column);
        void SelectAll();
        IShapeRange Range();
        /// <summary>
        /// The params overloads select shapes by integer indexes, by names, or by shape objects.
        /// </summary>
        IShapeRange Range(params int[] indexes);
        IShapeRange Range(params string[] names);
        IShapeRange Range(params object[] shapes);
        IShapeRange SelectedShapes { get; }
        void Delete();
        /// <summary>
        /// Starts a freeform at (x, y). The returned builder then takes AddNodes calls until
        /// ConvertToShape.
        /// </summary>
        IFreeFormBuilder BuildFreeform(EditingType editingType, double x, double y);
    }
}
