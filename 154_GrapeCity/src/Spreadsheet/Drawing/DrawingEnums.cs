namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>The built-in icons IDrawingContext.DrawIcon draws; no file names one yet.</summary>
    public enum BuiltInIcons
    {
    }

    /// <summary>
    /// Bit flags; combine with bitwise OR. Stored as a short, so every value must stay below 32768;
    /// SelectChildren at 8192 leaves room for only two more bits.
    /// </summary>
    [System.Flags]
    internal enum DrawingObjectLocks : short
    {
        None = 0,
        AdjustHandles = 1,
        Arrowheads = 2,
        Aspect = 4,
        ShapeType = 8,
        EditPoints = 16,
        Group = 32,
        Move = 64,
        Resize = 128,
        Rotate = 256,
        Select = 512,
        TextEdit = 1024,
        Crop = 2048,
        Ungroup = 4096,
        SelectChildren = 8192,
    }

    /// <summary>
    /// Bit flags recording cached layout state; CalculatingLayout marks a layout pass in progress,
    /// so it can be tested to avoid re-entering one.
    /// </summary>
    [System.Flags]
    internal enum DrawingObjectState
    {
        None = 0,
        CachedLayout = 1,
        CachedPaintingRect = 2,
        CalculatingLayout = 4,
        // The object is in the drawing's floating (not cell-indexed) tree.
        IsInFloatingTree = 8,
        // The painting layout holds the object.
        Layouted = 16,
    }

    /// <summary>
    /// The xdr:clientData flags of a drawing object: it is locked when the sheet is protected
    /// (fLocksWithSheet) and printed with the sheet (fPrintsWithSheet). Both are on by default.
    /// </summary>
    [System.Flags]
    internal enum ClientData
    {
        None = 0,
        Locked = 1,
        Print = 2,
    }

    public enum EditingType
    {
        Auto = 0,
        Corner = 1,
        Smooth = 2,
        Symmetric = 3,
    }

    public enum FillType
    {
        Background = 0,
        Gradient = 1,
        Patterned = 2,
        Solid = 3,
        Textured = 4,
        Unspecified = 5,
        /// <summary>A picture that fills the shape (next free number; an image fill reads as Textured).</summary>
        Picture = 6,
    }

    public enum FormControl
    {
        Button = 0,
        DropDown = 1,
        CheckBox = 2,
        Spinner = 3,
        ListBox = 4,
        OptionButton = 5,
        GroupBox = 6,
        Label = 7,
        ScrollBar = 8,
        Unknown = 9,
    }

    /// <summary>
    /// Stored as a byte, so any added value must stay within 0 to 255.
    /// </summary>
    public enum GeometryFillMode : byte
    {
        Normal = 0,
        None = 1,
        Darken = 2,
        DarkenLess = 3,
        Lighten = 4,
        LightenLess = 5,
        // The PDF ellipse fill passes it; no geometry holds it, and GetFillModeColor leaves its colour as Normal does. Next free number.
        Path = 6,
    }

    /// <summary>
    /// Stored as a byte; Close is zero, so a zeroed segment reads as Close.
    /// </summary>
    internal enum GeometrySegmentType : byte
    {
        Close = 0,
        MoveTo = 1,
        LineTo = 2,
        ArcTo = 3,
        QuadraticBezierTo = 4,
        CubicBezierTo = 5,
    }

    public enum GradientColorType
    {
        OneColor = 0,
        TwoColors = 1,
        PresetColors = 2,
        MultiColors = 3,
        Unspecified = 4,
    }

    public enum GradientStyle
    {
        DiagonalDown = 0,
        DiagonalUp = 1,
        FromCenter = 2,
        FromCorner = 3,
        Horizontal = 4,
        Vertical = 5,
        Unspecified = 6,
    }

    /// <summary>
    /// Each value here has the same bit as the matching member of DrawingObjectLocks, so the two
    /// can be cast between for the shared members. Keep those bits in step.
    /// </summary>
    [System.Flags]
    public enum GraphicFrameLocks
    {
        None = 0,
        Group = 32,
        SelectChildren = 8192,
        Select = 512,
        Aspect = 4,
        Move = 64,
        Resize = 128,
    }

    /// <summary>
    /// Values share bits with DrawingObjectLocks; keep them aligned when adding members.
    /// </summary>
    [System.Flags]
    public enum GroupShapeLocks
    {
        None = 0,
        Aspect = 4,
        Group = 32,
        Move = 64,
        Resize = 128,
        Rotate = 256,
        Select = 512,
        Ungroup = 4096,
    }

    public enum HorizontalAnchor
    {
        None = 0,
        Center = 1,
    }

    internal enum IDType
    {
        Legacy = 0,
        Drawing = 1,
        LegacyDrawing = 2,
    }

    /// <summary>
    /// Numbers are not in declaration order and 3 is unused; code that stores or casts these relies
    /// on the numbers, not the order.
    /// </summary>
    public enum LightRigDirection
    {
        TopLeft = 7,
        Top = 6,
        TopRight = 8,
        Left = 4,
        Right = 5,
        BottomLeft = 1,
        Bottom = 0,
        BottomRight = 2,
    }

    public enum LightRigType
    {
        LegacyFlat1 = 0,
        LegacyFlat2 = 1,
        LegacyFlat3 = 2,
        LegacyFlat4 = 3,
        LegacyNormal1 = 4,
        LegacyNormal2 = 5,
        LegacyNormal3 = 6,
        LegacyNormal4 = 7,
        LegacyHarsh1 = 8,
        LegacyHarsh2 = 9,
        LegacyHarsh3 = 10,
        LegacyHarsh4 = 11,
        ThreePoint = 12,
        Balanced = 13,
        Soft = 14,
        Harsh = 15,
        Flood = 16,
        Contrasting = 17,
        Morning = 18,
        Sunrise = 19,
        Sunset = 20,
        Chilly = 21,
        Freezing = 22,
        Flat = 23,
        TwoPoint = 24,
        Glow = 25,
        BrightRoom = 26,
    }

    /// <summary>
    /// HorizontalAndVertical is Horizontal | Vertical (1 | 2 = 3), so testing a single flag with a
    /// bitwise AND also matches it.
    /// </summary>
    [System.Flags]
    public enum Moving : byte
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        HorizontalAndVertical = 3,
    }

    public enum PathFormat
    {
        None = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
    }

    public enum PictureAppearance
    {
        Screen = 0,
        Printer = 1,
    }

    public enum PictureColorType
    {
        Automatic = 0,
        Grayscale = 1,
        BlackAndWhite = 2,
        Watermark = 3,
        Mixed = 4,
    }

    /// <summary>
    /// Default is -1, so it cannot be read as a bool; test for it before treating the value as true
    /// or false.
    /// </summary>
    public enum PictureCompress
    {
        Default = -1,
        False = 0,
        True = 1,
    }

    public enum PictureEffectType
    {
        None = 0,
        BackgroundRemoval = 1,
        Blur = 2,
        BrightnessContrast = 3,
        Cement = 4,
        ChalkSketch = 5,
        ColorTemperature = 6,
        CrisscrossEtching = 7,
        Cutout = 8,
        FilmGrain = 9,
        Glass = 10,
        GlowDiffused = 11,
        GlowEdges = 12,
        LightScreen = 13,
        LineDrawing = 14,
        Marker = 15,
        MosaicBubbles = 16,
        PaintBrush = 17,
        PaintStrokes = 18,
        PastelsSmooth = 19,
        PencilGrayscale = 20,
        PencilSketch = 21,
        Photocopy = 22,
        PlasticWrap = 23,
        Saturation = 24,
        SharpenSoften = 25,
        Texturizer = 26,
        WatercolorSponge = 27,
        // The ribbon's name for the value above.
        Sharpen = SharpenSoften,
    }

    public enum Placement
    {
        /// <summary>No cell placement (a shape inside a chart); the chart code writes it as (Placement)(-1).</summary>
        Unspecified = -1,
        MoveAndSize = 0,
        Move = 1,
        FreeFloating = 2,
    }

    /// <summary>
    /// The material of a shape's 3-D surface (a:sp3d prstMaterial). The values after Unspecified
    /// follow the schema's order (ST_PresetMaterialType); Unspecified is a shape that names none.
    /// </summary>
    public enum PresetMaterial
    {
        Unspecified = 0,
        LegacyMatte = 1,
        LegacyPlastic = 2,
        LegacyMetal = 3,
        LegacyWireframe = 4,
        Matte = 5,
        Plastic = 6,
        Metal = 7,
        WarmMatte = 8,
        TranslucentPowder = 9,
        Powder = 10,
        DarkEdge = 11,
        SoftEdge = 12,
        Clear = 13,
        Flat = 14,
        SoftMetal = 15,
    }

    /// <summary>
    /// How Align lines shapes up: by their left, centre or right edges, or by their top, middle or
    /// bottom edges.
    /// </summary>
    public enum AlignCommand
    {
        Lefts = 0,
        Centers = 1,
        Rights = 2,
        Tops = 3,
        Middles = 4,
        Bottoms = 5,
        // The ribbon's names for the values above.
        Left = Lefts,
        Center = Centers,
        Right = Rights,
        Top = Tops,
        Middle = Middles,
        Bottom = Bottoms,
    }

    /// <summary>
    /// The preset angle of a callout's pointer, within its quadrant (CalloutFormat.Angle).
    /// </summary>
    public enum CalloutAngleType
    {
        Degrees30 = 0,
        Degrees45 = 1,
        Degrees60 = 2,
        Degrees90 = 3,
    }

    /// <summary>
    /// Where a callout's pointer leaves its text box: at the top, centre or bottom, or at a custom
    /// distance (CalloutFormat.DropType, PresetDrop).
    /// </summary>
    public enum CalloutDropType
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Custom = 3,
    }

    /// <summary>
    /// A text's warp (WordArt shape). PresetShape casts TextWarpPreset's numbers to this type, so
    /// the numbers are TextWarpPreset's; Unspecified is the value past them, for a shape without text.
    /// </summary>
    public enum PresetTextEffectShape
    {
        Unspecified = 41,
    }

    /// <summary>
    /// Whether a shape's shadow falls inside or outside it.
    /// </summary>
    public enum ShadowStyle
    {
        Inner = 0,
        Outer = 1,
        /// <summary>An outer shadow centred behind the shape (the ribbon's shape style previews); reads back as Outer.</summary>
        OuterCenter = 2,
    }

    public enum SmartArtNodePosition
    {
        Default = 0,
    }

    public enum SmartArtNodeType
    {
        Default = 0,
    }

    /// <summary>
    /// How ZOrder moves a shape: to the front or back of all, or one step forward or backward.
    /// </summary>
    public enum ZOrderCommand
    {
        BringToFront = 0,
        SendToBack = 1,
        BringForward = 2,
        SendBackward = 3,
    }
}
