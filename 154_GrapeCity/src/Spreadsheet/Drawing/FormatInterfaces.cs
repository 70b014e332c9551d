/*
 * Declares the format contracts that a shape and its text expose: callouts, colour, connectors,
 * form controls, cropping, fill, glow, gradients, lines, picture effects, reflection, shadow, soft
 * edges, text and 3-D. The contracts nest into a tree. Fill, line, shadow and glow formats hand
 * out IColorFormat objects through read-only properties. IFillFormat leads on to IGradientStops
 * and IPictureEffects, each a list with an indexer. ITextFrame leads to ITextRange and its
 * ITextFont, which carries its own line, fill, glow, reflection, shadow and soft-edge formats, so
 * text can be styled like a shape.
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Drop, DropType and Length have no setters, so they change only through CustomDrop,
    /// PresetDrop and CustomLength. Angle takes one of the four CalloutAngleType presets.
    /// PresetDrop takes a CalloutDropType, which offers Custom beside Top, Center and Bottom.
    /// </summary>
    public interface ICalloutFormat
    {
        bool Accent { get; set; }
        CalloutAngleType Angle { get; set; }
        bool Border { get; set; }
        int Drop { get; }
        CalloutDropType DropType { get; }
        int Gap { get; set; }
        int Length { get; }
        CalloutType Type { get; set; }
        void CustomDrop(int drop);
        void CustomLength(int length);
        void PresetDrop(CalloutDropType dropType);
    }

    /// <summary>
    /// Offers one colour in several forms: an ARGB int, a short scheme index, a SchemeColor object
    /// and a theme colour. Brightness and TintAndShade are doubles, and Type is read-only.
    /// </summary>
    public interface IColorFormat
    {
        double Brightness { get; set; }
        GrapeCity.Core.SchemeThemeColors ObjectThemeColor { get; set; }
        int ARGB { get; set; }
        short SchemeColor { get; set; }
        GrapeCity.Core.SchemeColor Color { get; set; }
        double TintAndShade { get; set; }
        GrapeCity.Core.ColorType Type { get; }
    }

    /// <summary>
    /// Each end of a connector is read as a flag, a shape and a connection-site number.
    /// BeginConnect and EndConnect set an end from a shape and a site. BeginDisconnect and
    /// EndDisconnect take no arguments.
    /// </summary>
    public interface IConnectorFormat
    {
        bool BeginConnected { get; }
        IShape BeginConnectedShape { get; }
        int BeginConnectionSite { get; }
        bool EndConnected { get; }
        IShape EndConnectedShape { get; }
        int EndConnectionSite { get; }
        ConnectorType Type { get; set; }
        void BeginConnect(IShape connectedShape, int connectionSite);
        void BeginDisconnect();
        void EndConnect(IShape connectedShape, int connectionSite);
        void EndDisconnect();
    }

    /// <summary>
    /// Holds the settings of a form control, one of the FormControl kinds. LinkedCell and
    /// ListFillRange are plain strings. The list can be read or written whole through
    /// List(string[]), or one entry at a time through List(int, string). In both forms the value
    /// argument defaults to null.
    /// </summary>
    public interface IControlFormat
    {
        int DropDownLines { get; set; }
        bool Enabled { get; set; }
        int LargeChange { get; set; }
        int SmallChange { get; set; }
        string LinkedCell { get; set; }
        int ListCount { get; }
        string ListFillRange { get; set; }
        int ListIndex { get; set; }
        bool LockedText { get; set; }
        int Max { get; set; }
        int Min { get; set; }
        SelectionMode MultiSelect { get; set; }
        int Value { get; set; }
        bool PrintObject { get; set; }
        /// <summary>
        /// When the caller leaves out the index, it is -1.
        /// </summary>
        void AddItem(string text, int index = -1);
        string[] List(string[] entries = null);
        string List(int index, string entry = null);
        void RemoveAllItems();
        /// <summary>
        /// Unlike AddItem, this has no defaults: the caller gives both the start index and the
        /// count.
        /// </summary>
        void RemoveItem(int index, int count);
    }

    /// <summary>
    /// Describes the crop as doubles: the picture's size and offset, and the shape's frame.
    /// IPictureFormat also keeps integer CropTop, CropLeft, CropRight and CropBottom beside this
    /// object.
    /// </summary>
    public interface ICrop
    {
        double PictureHeight { get; set; }
        double PictureOffsetX { get; set; }
        double PictureOffsetY { get; set; }
        double PictureWidth { get; set; }
        double ShapeHeight { get; set; }
        double ShapeLeft { get; set; }
        double ShapeTop { get; set; }
        double ShapeWidth { get; set; }
    }

    /// <summary>
    /// Value is typed object, so callers cast it. The parameters are reached through
    /// IPictureEffect.EffectParameters.
    /// </summary>
    public interface IEffectParameter
    {
        string Name { get; }
        object Value { get; set; }
    }

    /// <summary>
    /// Type, GradientStyle, GradientColorType, GradientVariant and Pattern have no setters. They
    /// change through the fill methods below: Solid, Patterned, the gradient calls, UserPicture,
    /// UserTextured and Group.
    /// </summary>
    public interface IFillFormat
    {
        IColorFormat BackColor { get; }
        IColorFormat ForeColor { get; }
        double GradientAngle { get; set; }
        GradientColorType GradientColorType { get; }
        IGradientStops GradientStops { get; }
        GradientStyle GradientStyle { get; }
        int GradientVariant { get; }
        GrapeCity.Drawing.PathShadeType PathShadeType { get; set; }
        GrapeCity.Drawing.Rectangle FillRectangle { get; set; }
        GrapeCity.Drawing.PatternType Pattern { get; }
        IPictureEffects PictureEffects { get; }
        bool RotateWithObject { get; set; }
        GrapeCity.Drawing.RectAlignment TextureAlignment { get; set; }
        double TextureHorizontalScale { get; set; }
        double TextureOffsetX { get; set; }
        double TextureOffsetY { get; set; }
        bool TextureTile { get; set; }
        double TextureVerticalScale { get; set; }
        double Transparency { get; set; }
        FillType Type { get; }
        bool Visible { get; set; }
        /// <summary>
        /// Takes the gradient angle as a double argument; the settable GradientAngle property is
        /// also available.
        /// </summary>
        void OneColorGradient(GradientStyle style, int variant, double degree);
        /// <summary>
        /// Unlike the other gradient calls, this one takes its stops as an explicit
        /// SchemeGradientStop array.
        /// </summary>
        void Gradient(GradientStyle style, int variant, GrapeCity.Drawing.SchemeGradientStop[] gradientStops);
        void Patterned(GrapeCity.Drawing.PatternType pattern);
        void PresetGradient(GradientStyle style, int variant, PresetGradientType presetGradientType);
        void Group();
        void Solid();
        void TwoColorGradient(GradientStyle style, int variant);
        /// <summary>
        /// Each picture or texture fill takes either a file path, where embedded defaults to true,
        /// or a Stream.
        /// </summary>
        void UserPicture(string @file, bool embedded = true);
        void UserPicture(System.IO.Stream stream);
        void UserTextured(string @file, bool embedded = true);
        void UserTextured(System.IO.Stream stream);
    }

    public interface IGlowFormat
    {
        IColorFormat Color { get; }
        double Radius { get; set; }
        double Transparency { get; set; }
    }

    /// <summary>
    /// One gradient stop, reached through the IGradientStops indexer. Position and Transparency are
    /// doubles.
    /// </summary>
    public interface IGradientStop
    {
        IColorFormat Color { get; }
        double Position { get; set; }
        double Transparency { get; set; }
    }

    /// <summary>
    /// Delete and Insert both default index to -1 when the caller omits it. Insert takes the colour
    /// as an int rgb; transparency and brightness default to 0.
    /// </summary>
    public interface IGradientStops
    {
        int Count { get; }
        IGradientStop this[int index] { get; }
        void Delete(int index = -1);
        void Insert(int rgb, double position, double transparency = 0d, int index = -1, double brightness = 0d);
    }

    /// <summary>
    /// Arrowhead length, style and width are set separately for the begin and end of the line.
    /// ForeColor and BackColor are read-only references to IColorFormat objects.
    /// </summary>
    public interface ILineFormat
    {
        IColorFormat BackColor { get; }
        GrapeCity.Drawing.ArrowheadLength BeginArrowheadLength { get; set; }
        GrapeCity.Drawing.ArrowheadStyle BeginArrowheadStyle { get; set; }
        GrapeCity.Drawing.ArrowheadWidth BeginArrowheadWidth { get; set; }
        GrapeCity.Drawing.DashStyle DashStyle { get; set; }
        GrapeCity.Drawing.ArrowheadLength EndArrowheadLength { get; set; }
        GrapeCity.Drawing.ArrowheadStyle EndArrowheadStyle { get; set; }
        GrapeCity.Drawing.ArrowheadWidth EndArrowheadWidth { get; set; }
        IColorFormat ForeColor { get; }
        bool InsetPen { get; set; }
        GrapeCity.Drawing.PatternType Pattern { get; set; }
        GrapeCity.Drawing.LineStyle Style { get; set; }
        double Transparency { get; set; }
        bool Visible { get; set; }
        double Weight { get; set; }
    }

    /// <summary>
    /// Type is fixed once the effect exists, while Position and Visible can be set. Delete is
    /// called on the effect itself.
    /// </summary>
    public interface IPictureEffect
    {
        IReadonlyArray<IEffectParameter> EffectParameters { get; }
        int Position { get; set; }
        PictureEffectType Type { get; }
        bool Visible { get; set; }
        void Delete();
    }

    /// <summary>
    /// Insert returns the new effect, and its position defaults to -1. Delete's index also defaults
    /// to -1.
    /// </summary>
    public interface IPictureEffects
    {
        int Count { get; }
        IPictureEffect this[int index] { get; }
        void Delete(int index = -1);
        IPictureEffect Insert(PictureEffectType effectType, int position = -1);
    }

    /// <summary>
    /// Covers brightness, contrast, colour mode, cropping and a transparent colour for a picture.
    /// IncrementBrightness and IncrementContrast take double steps. Recolor takes a SchemeColor and
    /// a leaveBlackPartsBlack flag, beside RestoreOriginalColors.
    /// </summary>
    public interface IPictureFormat
    {
        double Brightness { get; set; }
        PictureColorType ColorType { get; set; }
        double Contrast { get; set; }
        double BlackWhiteThreshold { get; set; }
        ICrop Crop { get; }
        int CropBottom { get; set; }
        int CropLeft { get; set; }
        int CropRight { get; set; }
        int CropTop { get; set; }
        int TransparencyColor { get; set; }
        bool TransparentBackground { get; set; }
        void IncrementBrightness(double increment);
        void IncrementContrast(double increment);
        void Recolor(GrapeCity.Core.SchemeColor color, bool leaveBlackPartsBlack);
        void RestoreOriginalColors();
    }

    public interface IReflectionFormat
    {
        double Blur { get; set; }
        double Offset { get; set; }
        double Size { get; set; }
        double Transparency { get; set; }
        ReflectionType Type { get; set; }
    }

    /// <summary>
    /// Offsets can be set directly or stepped with IncrementOffsetX and IncrementOffsetY. Style
    /// takes a ShadowStyle value.
    /// </summary>
    public interface IShadowFormat
    {
        double Blur { get; set; }
        IColorFormat ForeColor { get; }
        double OffsetX { get; set; }
        double OffsetY { get; set; }
        bool RotateWithShape { get; set; }
        double Size { get; set; }
        ShadowStyle Style { get; set; }
        double Transparency { get; set; }
        ShadowType Type { get; set; }
        bool Visible { get; set; }
        void IncrementOffsetX(double increment);
        void IncrementOffsetY(double increment);
    }

    public interface ISoftEdgeFormat
    {
        double Radius { get; set; }
        SoftEdgeType Type { get; set; }
    }

    /// <summary>
    /// Holds WordArt-style text together with its font settings. The same PresetTextEffect property
    /// also appears on ITextFont and ITextFrame.
    /// </summary>
    public interface ITextEffectFormat
    {
        TextEffectAlignment Alignment { get; set; }
        bool FontBold { get; set; }
        bool FontItalic { get; set; }
        string FontName { get; set; }
        double FontSize { get; set; }
        PresetTextEffect PresetTextEffect { get; set; }
        string Text { get; set; }
    }

    /// <summary>
    /// Beyond name, size, bold, italic and underline, a font carries the same effect formats as a
    /// shape: Line, Fill, Glow, Reflection, Shadow and SoftEdgeFormat.
    /// </summary>
    public interface ITextFont
    {
        bool Bold { get; set; }
        bool Italic { get; set; }
        GrapeCity.Drawing.TextUnderline Underline { get; set; }
        string Name { get; set; }
        double Size { get; set; }
        PresetTextEffect PresetTextEffect { get; set; }
        ILineFormat Line { get; }
        IFillFormat Fill { get; }
        IGlowFormat Glow { get; }
        IReflectionFormat Reflection { get; }
        IShadowFormat Shadow { get; }
        ISoftEdgeFormat SoftEdgeFormat { get; }
    }

    /// <summary>
    /// CanEdit is a nullable bool, so it has three states. The text itself is reached through
    /// TextRange.
    /// </summary>
    public interface ITextFrame
    {
        bool AutoMargins { get; set; }
        HorizontalAlignment HorizontalAlignment { get; set; }
        VerticalAlignment VerticalAlignment { get; set; }
        bool AutoSize { get; set; }
        bool HasText { get; }
        bool? CanEdit { get; set; }
        bool HorizontalOverflow { get; set; }
        double MarginBottom { get; set; }
        double MarginLeft { get; set; }
        double MarginRight { get; set; }
        double MarginTop { get; set; }
        TextOrientation Orientation { get; set; }
        VerticalAnchor VerticalAnchor { get; set; }
        bool VerticalOverflow { get; set; }
        PresetTextEffect PresetTextEffect { get; set; }
        bool WordWrap { get; set; }
        ITextRange TextRange { get; }
        void DeleteText();
    }

    public interface ITextRange
    {
        string Text { get; set; }
        ITextFont Font { get; }
        /// <summary>
        /// Both formula and position are optional: formula defaults to null and position to -1.
        /// </summary>
        void InsertChartField(GrapeCity.Spreadsheet.Charts.ChartFieldType fieldType, string formula = null, int position = -1);
    }

    /// <summary>
    /// Field of view, rotations, depth and contour width can be set. Colours, lighting, camera, Z
    /// and PresetMaterial are read-only here; PresetMaterial uses Unspecified for a shape that
    /// names none.
    /// </summary>
    public interface IThreeDFormat
    {
        double FieldOfView { get; set; }
        double RotationX { get; set; }
        double RotationY { get; set; }
        double RotationZ { get; set; }
        double Depth { get; set; }
        GrapeCity.Core.SchemeColor ExtrusionColor { get; }
        double ContourWidth { get; set; }
        GrapeCity.Core.SchemeColor ContourColor { get; }
        LightRigType PresetLighting { get; }
        LightRigDirection PresetLightingDirection { get; }
        GrapeCity.Drawing.PresetCamera PresetCamera { get; }
        double Z { get; }
        Point3D CameraPosition { get; }
        double CameraWidth { get; }
        PresetMaterial PresetMaterial { get; }
    }
}
