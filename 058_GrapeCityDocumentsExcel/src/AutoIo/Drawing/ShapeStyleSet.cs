/*
 * Defines a tree of mutable data objects for shapes and chart series, with no parsing, validation
 * or behaviour beyond storing values. Most leaf classes are plain property bags whose getters and
 * setters read and write one backing field. ShapeStyleSet, ChartSeries and TextFormat3 expose flat
 * properties that actually live inside nested holder objects. Those holders are created lazily by
 * the first setter that needs them. Reads before any write return null instead of throwing.
 * ShapeDrawing and ShapeAnchor both carry a ShapeStyleSet, and ChartSeries nests further
 * ChartSeries through SeriesInfo.Shapes, so one object graph can hold styles and child series at
 * several depths.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Flattens six backing objects into one property surface. Each property forwards to a member of
/// one of them, and several properties share a single backing object. Property names do not match
/// the member they forward to, so map by the code, e.g. Fill reads and writes relations.Path, not a
/// fill member.
/// </summary>
internal class ShapeStyleSet
{
    /// <summary>
    /// Shared by Fill, Font, Border and Gradient. Whichever of the four setters runs first creates
    /// it, and the others then write into that same instance.
    /// </summary>
    private ShapeRelations relations;
    /// <summary>
    /// Trace on a fresh instance: reading Fill gives null because relations is null. Setting Fill
    /// creates a ShapeRelations and stores the value in its Path. A later read of Font then returns
    /// whatever that new ShapeRelations holds in Connector, not a short-circuited null. Assigning
    /// null still creates the holder.
    /// </summary>
    public ShapeAnchor2 Fill { get => this.relations?.Path; set { if (this.relations == null) { this.relations = new (); } (this.relations.Path) = value; } }

    public LegendEntry Font { get => this.relations?.Connector; set { if (this.relations == null) { this.relations = new (); } (this.relations.Connector) = value; } }

    public ShapeProperties3 Border { get => this.relations?.Guide; set { if (this.relations == null) { this.relations = new (); } (this.relations.Guide) = value; } }

    public OptionGroup Gradient { get => this.relations?.Arrow; set { if (this.relations == null) { this.relations = new (); } (this.relations.Arrow) = value; } }

    /// <summary>
    /// Backs LineStyle, LineDash, TextSpacing, TextBody, TextBorder and TextShadow. TextFormat3
    /// forwards the same six names to the same ShapeSettings members, so code that copies between
    /// the two classes can map them one to one.
    /// </summary>
    private ShapeSettings settings;
    public EmptyMarker LineStyle { get => this.settings?.Shapes; set { if (this.settings == null) { this.settings = new (); } (this.settings.Shapes) = value; } }

    public PartFormats LineDash { get => this.settings?.Group; set { if (this.settings == null) { this.settings = new (); } (this.settings.Group) = value; } }

    public SeriesHolder2 TextSpacing { get => this.settings?.Transform; set { if (this.settings == null) { this.settings = new (); } (this.settings.Transform) = value; } }

    public ShapeRun TextBody { get => this.settings?.Drawing; set { if (this.settings == null) { this.settings = new (); } (this.settings.Drawing) = value; } }

    public SidePair TextBorder { get => this.settings?.TextBox; set { if (this.settings == null) { this.settings = new (); } (this.settings.TextBox) = value; } }

    public PlaceholderMarker TextShadow { get => this.settings?.Layout; set { if (this.settings == null) { this.settings = new (); } (this.settings.Layout) = value; } }

    /// <summary>
    /// Backs Name, CellFormat and CellBorder, which forward to the element's Name, Legend and Axis.
    /// </summary>
    private SheetElement element;
    public string Name { get => this.element?.Name; set { if (this.element == null) { this.element = new (); } (this.element.Name) = value; } }

    public ElementFormat CellFormat { get => this.element?.Legend; set { if (this.element == null) { this.element = new (); } (this.element.Legend) = value; } }

    public PlotArea CellBorder { get => this.element?.Axis; set { if (this.element == null) { this.element = new (); } (this.element.Axis) = value; } }

    /// <summary>
    /// The three holders below each back a single property. They follow the same lazy pattern: null
    /// on read until the first set, created on set even when the value is null.
    /// </summary>
    private SettingsHolder settingsHolder;
    public ChartElementData Hyperlink { get => this.settingsHolder?.Settings; set { if (this.settingsHolder == null) { this.settingsHolder = new (); } (this.settingsHolder.Settings) = value; } }

    private FormattingHolder formattingHolder;
    public ChartFormat2 Alignment { get => formattingHolder?.Formatting; set { if (formattingHolder == null) { formattingHolder = new (); } (formattingHolder.Formatting) = value; } }

    private GeometryHolder geometryHolder;
    public ShapeGroup Lock { get => geometryHolder?.Geometry; set { if (geometryHolder == null) { geometryHolder = new (); } (geometryHolder.Geometry) = value; } }
}

/// <summary>
/// Plain single-field holder. ChartSeries keeps one of these and the six holders that follow as
/// lazily created members, so an unset group costs only a null reference.
/// </summary>
internal class FormatHolder
{
    private ShapeFormat2 format;
    public ShapeFormat2 Format { get => (format); set => (format) = value; }
}

internal class TextFormatHolder
{
    private TextFormat3 text;
    public TextFormat3 Text { get => (text); set => (text) = value; }
}

internal class LayoutHolder
{
    private ShapeProperties layout;
    public ShapeProperties Layout { get => (layout); set => (layout) = value; }
}

internal class SeriesHolder
{
    private SeriesInfo series;
    public SeriesInfo Series { get => (series); set => (series) = value; }
}

internal class ContentHolder
{
    private ShapeContent content;
    public ShapeContent Content { get => (content); set => (content) = value; }
}

internal class DrawingHolder
{
    private ShapeDrawing drawing;
    public ShapeDrawing Drawing { get => (drawing); set => (drawing) = value; }
}

internal class TargetHolder
{
    private ShapeAnchor target;
    public ShapeAnchor Target { get => (target); set => (target) = value; }
}

/// <summary>
/// Presents several optional groups as direct properties. Each group lives in its own holder,
/// created by that group's setter on first use. Unset groups read as null, so callers can test a
/// property for null to see whether the group was ever assigned.
/// </summary>
internal class ChartSeries : IDrawingData
{
    private FormatHolder formatHolder;
    public ShapeFormat2 Format { get => this.formatHolder?.Format; set { if (this.formatHolder == null) { this.formatHolder = new (); } (this.formatHolder.Format) = value; } }

    private TextFormatHolder textHolder;
    public TextFormat3 Text { get => this.textHolder?.Text; set { if (this.textHolder == null) { this.textHolder = new (); } (this.textHolder.Text) = value; } }

    private LayoutHolder layoutHolder;
    /// <summary>
    /// Named Layout2 because the name Layout is already taken by the ExtensionFlags property that
    /// forwards into series.
    /// </summary>
    public ShapeProperties Layout2 { get => this.layoutHolder?.Layout; set { if (this.layoutHolder == null) { this.layoutHolder = new (); } (this.layoutHolder.Layout) = value; } }

    private SeriesHolder seriesHolder;

    /// <summary>
    /// Name, Shapes and Layout forward straight into this SeriesInfo, with no holder in between.
    /// The first of their setters creates it, and all three then share that instance.
    /// </summary>
    private SeriesInfo series;
    public string Name { get => series?.Name; set { if (series == null) { series = new (); } (series.Name) = value; } }

    /// <summary>
    /// Children are ChartSeries themselves, so a series can contain a nested tree. The list is
    /// stored by reference as given, and only the read-only interface is exposed.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<ChartSeries> Shapes { get => series?.Shapes; set { if (series == null) { series = new (); } (series.Shapes) = value; } }

    public ExtensionFlags Layout { get => series?.Layout; set { if (series == null) { series = new (); } (series.Layout) = value; } }

    private ContentHolder contentHolder;
    public ShapeContent Content { get => this.contentHolder?.Content; set { if (this.contentHolder == null) { this.contentHolder = new (); } (this.contentHolder.Content) = value; } }

    private DrawingHolder drawingHolder;
    public ShapeDrawing Drawing { get => this.drawingHolder?.Drawing; set { if (this.drawingHolder == null) { this.drawingHolder = new (); } (this.drawingHolder.Drawing) = value; } }

    private TargetHolder targetHolder;
    public ShapeAnchor Target { get => this.targetHolder?.Target; set { if (this.targetHolder == null) { this.targetHolder = new (); } (this.targetHolder.Target) = value; } }
}

/// <summary>
/// Plain storage behind ChartSeries.Name, Shapes and Layout. It also implements IDrawingData, so it
/// can be handled wherever ChartSeries is accepted through that interface.
/// </summary>
internal class SeriesInfo : IDrawingData
{
    private string name;
    public string Name { get => (name); set => (name) = value; }

    private System.Collections.Generic.IReadOnlyList<ChartSeries> shapes;
    public System.Collections.Generic.IReadOnlyList<ChartSeries> Shapes { get => (shapes); set => (shapes) = value; }

    private ExtensionFlags layout;
    public ExtensionFlags Layout { get => (layout); set => (layout) = value; }
}

internal class ShapeFormat2
{
    private ShapeMetadata style;
    public ShapeMetadata Style { get => (style); set => (style) = value; }

    private ShapeLine line;
    public ShapeLine Line { get => (line); set => (line) = value; }
}

internal class ShapeLine
{
    private LineProperties properties;
    public LineProperties Properties { get => (properties); set => (properties) = value; }

    private OptionGroup fill;
    public OptionGroup Fill { get => (fill); set => (fill) = value; }
}

/// <summary>
/// Stores every value, including sizes and colours, as the string it was given. No conversion or
/// range check happens here, so any format rules belong to the code that reads or writes these
/// objects.
/// </summary>
internal class LineProperties
{
    private string fontName;
    public string FontName { get => (fontName); set => (fontName) = value; }

    private string fontStyle;
    public string FontStyle { get => (fontStyle); set => (fontStyle) = value; }

    private string fontColor;
    public string FontColor { get => (fontColor); set => (fontColor) = value; }

    private string fontSize;
    public string FontSize { get => (fontSize); set => (fontSize) = value; }

    private string spacing;
    public string Spacing { get => spacing; set => spacing = value; }

    private string kerning;
    public string Kerning { get => kerning; set => kerning = value; }

    private string language;
    public string Language { get => language; set => language = value; }

    private OptionGroup shadow;
    public OptionGroup Shadow { get => shadow; set => shadow = value; }
}

internal class ShapeFillInfo
{
    private TextStyle2 style;
    public TextStyle2 Style { get => (style); set => (style) = value; }

    private OptionGroup gradient;
    public OptionGroup Gradient { get => (gradient); set => (gradient) = value; }
}

/// <summary>
/// Flattens two backing objects. Style and Gradient go through a ShapeFillInfo, and the other six
/// properties go through a ShapeSettings, with the same mapping ShapeStyleSet uses.
/// </summary>
internal class TextFormat3
{
    private ShapeFillInfo fillInfo;
    /// <summary>
    /// Setting Style creates fillInfo. A later Gradient read then comes from that same
    /// ShapeFillInfo rather than returning null through the null check.
    /// </summary>
    public TextStyle2 Style { get => this.fillInfo?.Style; set { if (this.fillInfo == null) { this.fillInfo = new (); } (this.fillInfo.Style) = value; } }
    public OptionGroup Gradient { get => this.fillInfo?.Gradient; set { if (this.fillInfo == null) { this.fillInfo = new (); } (this.fillInfo.Gradient) = value; } }

    private ShapeSettings settings;
    public EmptyMarker LineStyle { get => this.settings?.Shapes; set { if (this.settings == null) { this.settings = new (); } (this.settings.Shapes) = value; } }

    public PartFormats LineDash { get => this.settings?.Group; set { if (this.settings == null) { this.settings = new (); } (this.settings.Group) = value; } }

    public SeriesHolder2 TextSpacing { get => this.settings?.Transform; set { if (this.settings == null) { this.settings = new (); } (this.settings.Transform) = value; } }

    public ShapeRun TextBody { get => this.settings?.Drawing; set { if (this.settings == null) { this.settings = new (); } (this.settings.Drawing) = value; } }

    public SidePair TextBorder { get => this.settings?.TextBox; set { if (this.settings == null) { this.settings = new (); } (this.settings.TextBox) = value; } }

    public PlaceholderMarker TextShadow { get => this.settings?.Layout; set { if (this.settings == null) { this.settings = new (); } (this.settings.Layout) = value; } }
}

/// <summary>
/// Holds the coordinate, text and label plus two parallel colour slots. Each slot pairs a
/// GradientStops with a ColorRange, and the primary and secondary slots are independent fields that
/// can be set or left null separately.
/// </summary>
internal class TextStyle2
{
    private IntegerValue coordinate;
    public IntegerValue Coordinate { get => (coordinate); set => (coordinate) = value; }

    private string text;
    public string Text { get => (text); set => (text) = value; }

    private string label;
    public string Label { get => (label); set => (label) = value; }

    private GradientStops primaryColor;
    public GradientStops PrimaryColor { get => (primaryColor); set => (primaryColor) = value; }

    private ColorRange primaryScheme;
    public ColorRange PrimaryScheme { get => primaryScheme; set => primaryScheme = value; }

    private GradientStops secondaryColor;
    public GradientStops SecondaryColor { get => secondaryColor; set => secondaryColor = value; }

    private ColorRange secondaryScheme;
    public ColorRange SecondaryScheme { get => secondaryScheme; set => secondaryScheme = value; }
}

/// <summary>
/// ShapeDrawing and ShapeAnchor follow the same name, label, content, effects and attributes
/// layout. Code that treats them alike can rely on matching Name, Label and Attributes members.
/// </summary>
internal class ShapeContent
{
    private string name;
    public string Name { get => (name); set => (name) = value; }

    private string label;
    public string Label { get => (label); set => (label) = value; }

    private ShapeGeometry2 geometry;
    public ShapeGeometry2 Geometry { get => (geometry); set => (geometry) = value; }

    private ShapeAnchor2 colorInfo;
    public ShapeAnchor2 ColorInfo { get => (colorInfo); set => (colorInfo) = value; }

    private ShapeEffects effects;
    public ShapeEffects Effects { get => effects; set => effects = value; }

    private ExtensionFlags attributes;
    public ExtensionFlags Attributes { get => attributes; set => attributes = value; }
}

/// <summary>
/// Pairs a metadata block with a path. The path's own settings sit one level deeper in
/// GeometryPath.PathData.
/// </summary>
internal class ShapeGeometry2
{
    private ShapeMetadata bounds;
    public ShapeMetadata Bounds { get => (bounds); set => (bounds) = value; }

    private GeometryPath path;
    public GeometryPath Path { get => (path); set => (path) = value; }
}

internal class GeometryPath
{
    private PathProperties pathData;
    public PathProperties PathData { get => (pathData); set => (pathData) = value; }

    private OptionGroup gradient;
    public OptionGroup Gradient { get => (gradient); set => (gradient) = value; }
}

/// <summary>
/// Start, End, Step, Stop, Offset and Scale are kept as raw strings. They are not parsed into
/// numbers here, so ordering such as Start before End is not enforced.
/// </summary>
internal class PathProperties
{
    private string start;
    public string Start { get => (start); set => (start) = value; }

    private string end;
    public string End { get => (end); set => (end) = value; }

    private string step;
    public string Step { get => (step); set => (step) = value; }

    private string stop;
    public string Stop { get => (stop); set => (stop) = value; }

    private string offset;
    public string Offset { get => offset; set => offset = value; }

    private string scale;
    public string Scale { get => scale; set => scale = value; }

    private OptionGroup fill;
    public OptionGroup Fill { get => fill; set => fill = value; }
}

internal class ShapeEffects
{
    private EffectSettings settings;
    public EffectSettings Settings { get => (settings); set => (settings) = value; }
}

internal class ColorName
{
    private string value;
    /// <summary>
    /// The backing field is named value, so the setter must qualify it with this. Without it, the
    /// assignment would write the implicit setter parameter to itself and the field would never
    /// change.
    /// </summary>
    public string Value { get => (this.value); set => (this.value) = value; }
}

/// <summary>
/// The public property Value returns a ColorName wrapper, backed by colorValue, not the string
/// itself. Read Value.Value to reach the text, and allow for null at both steps.
/// </summary>
internal class EffectSettings
{
    private string name;
    public string Name { get => (name); set => (name) = value; }

    private ColorName colorValue;
    public ColorName Value { get => (colorValue); set => (colorValue) = value; }

    private EffectValue effect;
    public EffectValue Effect { get => (effect); set => (effect) = value; }
}

internal class EffectValue
{
    private string text;
    public string Text { get => (text); set => (text) = value; }
}

/// <summary>
/// Holds a ShapeStyleSet by reference. Changes made through that style set are visible to anything
/// else holding the same instance.
/// </summary>
internal class ShapeDrawing
{
    private string name;
    public string Name { get => (name); set => (name) = value; }

    private string label;
    public string Label { get => (label); set => (label) = value; }

    private ShapeTransform transform;
    public ShapeTransform Transform { get => (transform); set => (transform) = value; }

    private ShapeStyleSet style;
    public ShapeStyleSet Style { get => (style); set => (style) = value; }

    private GroupFormat effects;
    public GroupFormat Effects { get => effects; set => effects = value; }

    private ExtensionFlags attributes;
    public ExtensionFlags Attributes { get => attributes; set => attributes = value; }
}

internal class ShapeTransform
{
    private ShapeMetadata bounds;
    public ShapeMetadata Bounds { get => (bounds); set => (bounds) = value; }

    private TransformData data;
    public TransformData Data { get => (data); set => (data) = value; }
}

/// <summary>
/// Size and Scale share the type TransformSize, so both carry a Width and Height as IntegerValue.
/// Only the property used tells them apart.
/// </summary>
internal class TransformData
{
    private TransformOffset offset;
    public TransformOffset Offset { get => (offset); set => (offset) = value; }

    private TransformSize size;
    public TransformSize Size { get => (size); set => (size) = value; }

    private TransformSize scale;
    public TransformSize Scale { get => (scale); set => (scale) = value; }

    private OptionGroup fill;
    public OptionGroup Fill { get => (fill); set => (fill) = value; }
}

/// <summary>
/// Adds First on top of whatever ShapeStrings provides. An instance can therefore be used wherever
/// ShapeStrings is expected.
/// </summary>
internal class TransformOffset : ShapeStrings
{
    private OptionGroup first;
    public OptionGroup First { get => (first); set => (first) = value; }
}

internal class TransformSize
{
    private IntegerValue width;
    public IntegerValue Width { get => (width); set => (width) = value; }

    private IntegerValue height;
    public IntegerValue Height { get => (height); set => (height) = value; }
}

/// <summary>
/// Mirrors ShapeDrawing's layout but replaces the transform with Anchor and adds Position. Style,
/// Effects and Attributes have the same types in both classes.
/// </summary>
internal class ShapeAnchor
{
    private string name;
    public string Name { get => (name); set => (name) = value; }

    private string label;
    public string Label { get => (label); set => (label) = value; }

    private AnchorInfo anchor;
    public AnchorInfo Anchor { get => (anchor); set => (anchor) = value; }

    private ShapeRun position;
    public ShapeRun Position { get => (position); set => (position) = value; }

    private ShapeStyleSet style;
    public ShapeStyleSet Style { get => (style); set => (style) = value; }

    private GroupFormat effects;
    public GroupFormat Effects { get => (effects); set => (effects) = value; }

    private ExtensionFlags attributes;
    public ExtensionFlags Attributes { get => (attributes); set => (attributes) = value; }
}

/// <summary>
/// Anchor data is split into a shared ShapeMetadata block and an AnchorPoint. The AnchorPoint
/// carries the name, mode and offset.
/// </summary>
internal class AnchorInfo
{
    private ShapeMetadata bounds;
    public ShapeMetadata Bounds { get => (bounds); set => (bounds) = value; }

    private AnchorPoint info;
    public AnchorPoint Info { get => (info); set => (info) = value; }
}

/// <summary>
/// Mode is typed ShapeLabel and Offset is an OptionGroup. The property names describe roles, not
/// the types stored.
/// </summary>
internal class AnchorPoint
{
    private string name;
    public string Name { get => (name); set => (name) = value; }

    private ShapeLabel mode;
    public ShapeLabel Mode { get => (mode); set => (mode) = value; }

    private OptionGroup offset;
    public OptionGroup Offset { get => (offset); set => (offset) = value; }
}
