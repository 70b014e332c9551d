namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// The parts of a table a cell or row belongs to, for the conditional formatting of table
    /// styles. A corner is the combination of its row and column.
    /// </summary>
    [System.Flags]
    public enum CellFormatFlags
    {
        None = 0,
        FirstRow = 1,
        LastRow = 2,
        CellFirstColumn = 4,
        CellLastColumn = 8,
        ColumnBand1 = 16,
        ColumnBand2 = 32,
        Band1Horizontal = 64,
        Band2Horizontal = 128,
        NorthWestCell = FirstRow | CellFirstColumn,
        NorthEastCell = FirstRow | CellLastColumn,
        SouthWestCell = LastRow | CellFirstColumn,
        SouthEastCell = LastRow | CellLastColumn,
        RowFirstRow = FirstRow,
        RowLastRow = LastRow,
        RowBand1 = Band1Horizontal,
        RowBand2 = Band2Horizontal,
    }

    public enum EffectKind
    {
        BrightnessContrast2,
        ColorTemperature2,
        Saturation2,
        SharpenSoften2,
        Blur2,
        Crack,
        StepPressure,
        Pressure,
        ShadeCount,
        Grain,
        Scaling,
        Intensity,
        Smoothness,
        Grid,
        PencilSize,
        Size,
        BrushPressure,
        BrushSize,
        SoftIntensity,
        ScalingTexture,
        PencilSizeSketch,
        PressureSketch,
        Detail,
        SmoothnessPaint,
        ScalingGlass,
        BrushSizeStroke,
        Cement,
        ChalkSketch,
        CrisscrossEtching,
        Cutout,
        FilmGrain,
        Glass,
        GlowDiffused,
        GlowEdges,
        LightScreen,
        LineDrawing,
        Marker2,
        MosaicBubbles,
        PaintBrush,
        PaintStrokes,
        PastelsSmooth,
        PencilGrayscale,
        PencilSketch,
        Photocopy,
        PlasticWrap,
        Texturizer,
        WatercolorSponge,
        BackgroundRemoval2,
        Blur,
        EdgeOffsets,
        Chalk,
        Amount,
    }

    /// <summary>
    /// Specifies the geometry of a shape: a preset shape (numbered as the file format's preset
    /// shape types) or a custom geometry.
    /// </summary>
    public enum GeometryType
    {
        /// <summary>A custom geometry (kept as read from the file).</summary>
        Custom = -1,
        Line = 0,
        LineInverse = 1,
        Triangle = 2,
        RightTriangle = 3,
        Rectangle = 4,
        Diamond = 5,
        Parallelogram = 6,
        Trapezoid = 7,
        NonIsoscelesTrapezoid = 8,
        Pentagon = 9,
        Hexagon = 10,
        Heptagon = 11,
        Octagon = 12,
        Decagon = 13,
        Dodecagon = 14,
        Star4 = 15,
        Star5 = 16,
        Star6 = 17,
        Star7 = 18,
        Star8 = 19,
        Star10 = 20,
        Star12 = 21,
        Star16 = 22,
        Star24 = 23,
        Star32 = 24,
        RoundRectangle = 25,
        Round1Rectangle = 26,
        Round2SameRectangle = 27,
        Round2DiagonalRectangle = 28,
        SnipRoundRectangle = 29,
        Snip1Rectangle = 30,
        Snip2SameRectangle = 31,
        Snip2DiagonalRectangle = 32,
        Plaque = 33,
        Ellipse = 34,
        Teardrop = 35,
        HomePlate = 36,
        Chevron = 37,
        PieWedge = 38,
        Pie = 39,
        BlockArc = 40,
        Donut = 41,
        NoSmoking = 42,
        RightArrow = 43,
        LeftArrow = 44,
        UpArrow = 45,
        DownArrow = 46,
        StripedRightArrow = 47,
        NotchedRightArrow = 48,
        BentUpArrow = 49,
        LeftRightArrow = 50,
        UpDownArrow = 51,
        LeftUpArrow = 52,
        LeftRightUpArrow = 53,
        QuadArrow = 54,
        LeftArrowCallout = 55,
        RightArrowCallout = 56,
        UpArrowCallout = 57,
        DownArrowCallout = 58,
        LeftRightArrowCallout = 59,
        UpDownArrowCallout = 60,
        QuadArrowCallout = 61,
        BentArrow = 62,
        UTurnArrow = 63,
        CircularArrow = 64,
        LeftCircularArrow = 65,
        LeftRightCircularArrow = 66,
        CurvedRightArrow = 67,
        CurvedLeftArrow = 68,
        CurvedUpArrow = 69,
        CurvedDownArrow = 70,
        SwooshArrow = 71,
        Cube = 72,
        Can = 73,
        LightningBolt = 74,
        Heart = 75,
        Sun = 76,
        Moon = 77,
        SmileyFace = 78,
        IrregularSeal1 = 79,
        IrregularSeal2 = 80,
        FoldedCorner = 81,
        Bevel = 82,
        Frame = 83,
        HalfFrame = 84,
        Corner = 85,
        DiagonalStripe = 86,
        Chord = 87,
        Arc = 88,
        LeftBracket = 89,
        RightBracket = 90,
        LeftBrace = 91,
        RightBrace = 92,
        BracketPair = 93,
        BracePair = 94,
        StraightConnector1 = 95,
        BentConnector2 = 96,
        BentConnector3 = 97,
        BentConnector4 = 98,
        BentConnector5 = 99,
        CurvedConnector2 = 100,
        CurvedConnector3 = 101,
        CurvedConnector4 = 102,
        CurvedConnector5 = 103,
        Callout1 = 104,
        Callout2 = 105,
        Callout3 = 106,
        AccentCallout1 = 107,
        AccentCallout2 = 108,
        AccentCallout3 = 109,
        BorderCallout1 = 110,
        BorderCallout2 = 111,
        BorderCallout3 = 112,
        AccentBorderCallout1 = 113,
        AccentBorderCallout2 = 114,
        AccentBorderCallout3 = 115,
        WedgeRectangleCallout = 116,
        WedgeRoundRectangleCallout = 117,
        WedgeEllipseCallout = 118,
        CloudCallout = 119,
        Cloud = 120,
        Ribbon = 121,
        Ribbon2 = 122,
        EllipseRibbon = 123,
        EllipseRibbon2 = 124,
        LeftRightRibbon = 125,
        VerticalScroll = 126,
        HorizontalScroll = 127,
        Wave = 128,
        DoubleWave = 129,
        Plus = 130,
        FlowChartProcess = 131,
        FlowChartDecision = 132,
        FlowChartInputOutput = 133,
        FlowChartPredefinedProcess = 134,
        FlowChartInternalStorage = 135,
        FlowChartDocument = 136,
        FlowChartMultidocument = 137,
        FlowChartTerminator = 138,
        FlowChartPreparation = 139,
        FlowChartManualInput = 140,
        FlowChartManualOperation = 141,
        FlowChartConnector = 142,
        FlowChartPunchedCard = 143,
        FlowChartPunchedTape = 144,
        FlowChartSummingJunction = 145,
        FlowChartOr = 146,
        FlowChartCollate = 147,
        FlowChartSort = 148,
        FlowChartExtract = 149,
        FlowChartMerge = 150,
        FlowChartOfflineStorage = 151,
        FlowChartOnlineStorage = 152,
        FlowChartMagneticTape = 153,
        FlowChartMagneticDisk = 154,
        FlowChartMagneticDrum = 155,
        FlowChartDisplay = 156,
        FlowChartDelay = 157,
        FlowChartAlternateProcess = 158,
        FlowChartOffpageConnector = 159,
        ActionButtonBlank = 160,
        ActionButtonHome = 161,
        ActionButtonHelp = 162,
        ActionButtonInformation = 163,
        ActionButtonForwardNext = 164,
        ActionButtonBackPrevious = 165,
        ActionButtonEnd = 166,
        ActionButtonBeginning = 167,
        ActionButtonReturn = 168,
        ActionButtonDocument = 169,
        ActionButtonSound = 170,
        ActionButtonMovie = 171,
        Gear6 = 172,
        Gear9 = 173,
        Funnel = 174,
        MathPlus = 175,
        MathMinus = 176,
        MathMultiply = 177,
        MathDivide = 178,
        MathEqual = 179,
        MathNotEqual = 180,
        CornerTabs = 181,
        SquareTabs = 182,
        PlaqueTabs = 183,
        ChartX = 184,
        ChartStar = 185,
        ChartPlus = 186,
    }

    public enum HighlightColor
    {
        Black = 0,
        Blue = 1,
        Cyan = 2,
        Green = 3,
        Magenta = 4,
        Red = 5,
        Yellow = 6,
        White = 7,
        DarkBlue = 8,
        DarkCyan = 9,
        DarkGreen = 10,
        DarkMagenta = 11,
        DarkRed = 12,
        DarkYellow = 13,
        DarkGray = 14,
        LightGray = 15,
        None = 16,
    }

    public enum LightRigDirection
    {
        Top,
    }

    public enum LocationRelation
    {
        InsideStart,
        OverlapsBefore,
        InsideEnd,
        OverlapsAfter,
        Inside,
        Before,
        AdjacentBefore,
        After,
        AdjacentAfter,
        Unrelated,
        ContainsStart,
        ContainsEnd,
        Contains,
        Equal,
    }

    public enum NumberStyle
    {
        Decimal = 0,
        UpperRoman = 1,
        LowerRoman = 2,
        UpperLetter = 3,
        LowerLetter = 4,
        Ordinal = 5,
        CardinalText = 6,
        OrdinalText = 7,
        Hex = 8,
        Chicago = 9,
        IdeographDigital = 10,
        JapaneseCounting = 11,
        Aiueo = 12,
        Iroha = 13,
        DecimalFullWidth = 14,
        DecimalHalfWidth = 15,
        JapaneseLegal = 16,
        JapaneseDigitalTenThousand = 17,
        DecimalEnclosedCircle = 18,
        DecimalFullWidth2 = 19,
        AiueoFullWidth = 20,
        IrohaFullWidth = 21,
        DecimalZero = 22,
        Bullet = 23,
        Ganada = 24,
        Chosung = 25,
        DecimalEnclosedFullstop = 26,
        DecimalEnclosedParen = 27,
        DecimalEnclosedCircleChinese = 28,
        IdeographEnclosedCircle = 29,
        IdeographTraditional = 30,
        IdeographZodiac = 31,
        IdeographZodiacTraditional = 32,
        TaiwaneseCounting = 33,
        IdeographLegalTraditional = 34,
        TaiwaneseCountingThousand = 35,
        TaiwaneseDigital = 36,
        ChineseCounting = 37,
        ChineseLegalSimplified = 38,
        ChineseCountingThousand = 39,
        KoreanDigital = 40,
        KoreanCounting = 41,
        KoreanLegal = 42,
        KoreanDigital2 = 43,
        VietnameseCounting = 44,
        RussianLower = 45,
        RussianUpper = 46,
        None = 47,
        NumberInDash = 48,
        Hebrew1 = 49,
        Hebrew2 = 50,
        ArabicAlpha = 51,
        ArabicAbjad = 52,
        HindiVowels = 53,
        HindiConsonants = 54,
        HindiNumbers = 55,
        HindiCounting = 56,
        ThaiLetters = 57,
        ThaiNumbers = 58,
        ThaiCounting = 59,
        BahtText = 60,
        DollarText = 61,
        Custom = 62,
        Heading = 63,
    }

    public enum OMathElementType
    {
        Subscript,
        Superscript,
        Base,
        Numerator,
        Denominator,
        FunctionName,
        Limit,
        Degree,
        Item,
        Cell,
    }

    /// <summary>
    /// The layout of a fraction (numbered as the file format's values).
    /// </summary>
    public enum OMathFractionType
    {
        /// <summary>Numerator over denominator with a bar.</summary>
        Bar = 0,
        /// <summary>Numerator and denominator side by side with a slash.</summary>
        Skewed = 1,
        /// <summary>On one line with a slash.</summary>
        Linear = 2,
        /// <summary>Numerator over denominator without a bar.</summary>
        NoBar = 3,
    }

    public enum OMathHorizontalAlignment
    {
        Center,
    }

    public enum OMathJustification
    {
        Left = 0,
        Right = 1,
        Center = 2,
        CenterGroup = 3,
    }

    public enum OMathLimitLocation
    {
        UnderOver = 0,
        SubscriptSuperscript = 1,
    }

    public enum OMathMode
    {
        Inline,
        Display,
    }

    public enum OMathScript
    {
        Roman = 0,
        Script = 1,
        Fraktur = 2,
        DoubleStruck = 3,
        SansSerif = 4,
        Monospace = 5,
        None = 6,
    }

    public enum OMathShapeDelimiter
    {
        Centered = 0,
        Match = 1,
    }

    public enum OMathSpacingRule
    {
        Single,
        OneAndHalf,
        Double,
        Exactly,
        Multiple,
    }

    public enum OMathStructType
    {
        PreSubSuperscript,
        GroupCharacter,
        Box,
        Fraction,
        SubSuperscript,
        Accent,
        Bar,
        BorderBox,
        Delimiter,
        EquationArray,
        Function,
        LimitLower,
        LimitUpper,
        Matrix,
        Nary,
        Phantom,
        Radical,
        Subscript,
        Superscript,
    }

    public enum OMathStyle
    {
        Plain = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
        None = 4,
    }

    public enum OMathVerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Bot = 3,
    }

    public enum OMathVerticalJustification
    {
        Top = 0,
        Bottom = 1,
    }

    /// <summary>
    /// The built-in equations (Word's equation gallery), in the order they are stored in the
    /// built-in equations resource.
    /// </summary>
    public enum OMathBuiltInEquation
    {
        AreaOfCircle,
        BinomialTheorem,
        ExpansionOfSum,
        FourierSeries,
        PythagoreanTheorem,
        QuadraticFormula,
        TaylorExpansion,
        TrigIdentity1,
        TrigIdentity2,
    }

    public enum OutlineLevel
    {
        Level1,
        Level9,
        BodyText,
    }

    public enum PageBorderAppliesTo
    {
        AllPages = 0,
        FirstPage = 1,
        NotFirstPage = 2,
    }

    public enum PageBorderOffsetFrom
    {
        Page = 0,
        Text = 1,
        PageEdge = Page,
    }

    public enum PageOrientation
    {
        Portrait = 0,
        Landscape = 1,
    }

    public enum PaperSize
    {
        Custom,
        Paper10x14,
        Paper11x17,
        PaperLetter,
        PaperLetterSmall,
        PaperLegal,
        PaperExecutive,
        PaperA3,
        PaperA4,
        PaperA4Small,
        PaperA5,
        PaperB4,
        PaperB5,
        PaperCSheet,
        PaperDSheet,
        PaperESheet,
        PaperFanfoldLegalGerman,
        PaperFanfoldStdGerman,
        PaperFanfoldUS,
        PaperFolio,
        PaperLedger,
        PaperNote,
        PaperQuarto,
        PaperStatement,
        PaperTabloid,
        PaperEnvelope9,
        PaperEnvelope10,
        PaperEnvelope11,
        PaperEnvelope12,
        PaperEnvelope14,
        PaperEnvelopeB4,
        PaperEnvelopeB5,
        PaperEnvelopeB6,
        PaperEnvelopeC3,
        PaperEnvelopeC4,
        PaperEnvelopeC5,
        PaperEnvelopeC6,
        PaperEnvelopeC65,
        PaperEnvelopeDL,
        PaperEnvelopeItaly,
        PaperEnvelopeMonarch,
        PaperEnvelopePersonal,
        PaperCustom,
    }

    public enum PaperTray
    {
        DefaultBin,
    }

    public enum ParagraphAlignment
    {
        Left = 0,
        Start = 1,
        Center = 2,
        Right = 3,
        End = 4,
        Both = 5,
        MediumKashida = 6,
        Distribute = 7,
        NumTab = 8,
        HighKashida = 9,
        LowKashida = 10,
        ThaiDistribute = 11,
    }

    public enum PatternFillType
    {
        Percent5,
    }

    public enum PenAlignment
    {
        Center = 0,
        Insert = 1,
    }

    public enum PreferredWidthType
    {
        Nil = 0,
        Pct = 1,
        Dxa = 2,
        Auto = 3,
        Percent = Pct,
        Points = Dxa,
    }

    public enum PresetShadowType
    {
        TopLeftDropShadow = 0,
        TopRightDropShadow = 1,
        BackLeftPerspectiveShadow = 2,
        BackRightPerspectiveShadow = 3,
        BottomLeftDropShadow = 4,
        BottomRightDropShadow = 5,
        FrontLeftPerspectiveShadow = 6,
        FrontRightPerspectiveShadow = 7,
        TopLeftSmallDropShadow = 8,
        TopLeftLargeDropShadow = 9,
        BackLeftLongPerspectiveShadow = 10,
        BackRightLongPerspectiveShadow = 11,
        TopLeftDoubleDropShadow = 12,
        BottomRightSmallDropShadow = 13,
        FrontLeftLongPerspectiveShadow = 14,
        FrontRightLongPerspectiveShadow = 15,
        ThreeDimensionalOuterBoxShadow = 16,
        ThreeDimensionalInnerBoxShadow = 17,
        BackCenterPerspectiveShadow = 18,
        FrontBottomShadow = 19,
        NoShadow = 20,
    }

    /// <summary>
    /// Specifies the style of a border line (numbered as the file format's border values:
    /// art borders start at <see cref="Apples"/>).
    /// </summary>
    public enum LineStyle
    {
        Nil = 0,
        None = 1,
        Single = 2,
        Thick = 3,
        Double = 4,
        Dotted = 5,
        Dashed = 6,
        DotDash = 7,
        DotDotDash = 8,
        Triple = 9,
        ThinThickSmallGap = 10,
        ThickThinSmallGap = 11,
        ThinThickThinSmallGap = 12,
        ThinThickMediumGap = 13,
        ThickThinMediumGap = 14,
        ThinThickThinMediumGap = 15,
        ThinThickLargeGap = 16,
        ThickThinLargeGap = 17,
        ThinThickThinLargeGap = 18,
        Wave = 19,
        DoubleWave = 20,
        DashSmallGap = 21,
        DashDotStroked = 22,
        ThreeDEmboss = 23,
        ThreeDEngrave = 24,
        Outset = 25,
        Inset = 26,
        Apples = 27,
        ArchedScallops = 28,
        BabyPacifier = 29,
        BabyRattle = 30,
        Balloons3Colors = 31,
        BalloonsHotAir = 32,
        BasicBlackDashes = 33,
        BasicBlackDots = 34,
        BasicBlackSquares = 35,
        BasicThinLines = 36,
        BasicWhiteDashes = 37,
        BasicWhiteDots = 38,
        BasicWhiteSquares = 39,
        BasicWideInline = 40,
        BasicWideMidline = 41,
        BasicWideOutline = 42,
        Bats = 43,
        Birds = 44,
        BirdsFlight = 45,
        Cabins = 46,
        CakeSlice = 47,
        CandyCorn = 48,
        CelticKnotwork = 49,
        CertificateBanner = 50,
        ChainLink = 51,
        ChampagneBottle = 52,
        CheckedBarBlack = 53,
        CheckedBarColor = 54,
        Checkered = 55,
        ChristmasTree = 56,
        CirclesLines = 57,
        CirclesRectangles = 58,
        ClassicalWave = 59,
        Clocks = 60,
        Compass = 61,
        Confetti = 62,
        ConfettiGrays = 63,
        ConfettiOutline = 64,
        ConfettiStreamers = 65,
        ConfettiWhite = 66,
        CornerTriangles = 67,
        CouponCutoutDashes = 68,
        CouponCutoutDots = 69,
        CrazyMaze = 70,
        CreaturesButterfly = 71,
        CreaturesFish = 72,
        CreaturesInsects = 73,
        CreaturesLadyBug = 74,
        CrossStitch = 75,
        Cup = 76,
        DecoArch = 77,
        DecoArchColor = 78,
        DecoBlocks = 79,
        DiamondsGray = 80,
        DoubleD = 81,
        DoubleDiamonds = 82,
        Earth1 = 83,
        Earth2 = 84,
        EclipsingSquares1 = 85,
        EclipsingSquares2 = 86,
        EggsBlack = 87,
        Fans = 88,
        Film = 89,
        Firecrackers = 90,
        FlowersBlockPrint = 91,
        FlowersDaisies = 92,
        FlowersModern1 = 93,
        FlowersModern2 = 94,
        FlowersPansy = 95,
        FlowersRedRose = 96,
        FlowersRoses = 97,
        FlowersTeacup = 98,
        FlowersTiny = 99,
        Gems = 100,
        GingerbreadMan = 101,
        Gradient = 102,
        Handmade1 = 103,
        Handmade2 = 104,
        HeartBalloon = 105,
        HeartGray = 106,
        Hearts = 107,
        HeebieJeebies = 108,
        Holly = 109,
        HouseFunky = 110,
        Hypnotic = 111,
        IceCreamCones = 112,
        LightBulb = 113,
        Lightning1 = 114,
        Lightning2 = 115,
        MapPins = 116,
        MapleLeaf = 117,
        MapleMuffins = 118,
        Marquee = 119,
        MarqueeToothed = 120,
        Moons = 121,
        Mosaic = 122,
        MusicNotes = 123,
        Northwest = 124,
        Ovals = 125,
        Packages = 126,
        PalmsBlack = 127,
        PalmsColor = 128,
        PaperClips = 129,
        Papyrus = 130,
        PartyFavor = 131,
        PartyGlass = 132,
        Pencils = 133,
        People = 134,
        PeopleWaving = 135,
        PeopleHats = 136,
        Poinsettias = 137,
        PostageStamp = 138,
        Pumpkin1 = 139,
        PushPinNote2 = 140,
        PushPinNote1 = 141,
        Pyramids = 142,
        PyramidsAbove = 143,
        Quadrants = 144,
        Rings = 145,
        Safari = 146,
        Sawtooth = 147,
        SawtoothGray = 148,
        ScaredCat = 149,
        Seattle = 150,
        ShadowedSquares = 151,
        SharksTeeth = 152,
        ShorebirdTracks = 153,
        Skyrocket = 154,
        SnowflakeFancy = 155,
        Snowflakes = 156,
        Sombrero = 157,
        Southwest = 158,
        Stars = 159,
        StarsTop = 160,
        Stars3d = 161,
        StarsBlack = 162,
        StarsShadowed = 163,
        Sun = 164,
        Swirligig = 165,
        TornPaper = 166,
        TornPaperBlack = 167,
        Trees = 168,
        TriangleParty = 169,
        Triangles = 170,
        Tribal1 = 171,
        Tribal2 = 172,
        Tribal3 = 173,
        Tribal4 = 174,
        Tribal5 = 175,
        Tribal6 = 176,
        Triangle1 = 177,
        Triangle2 = 178,
        TriangleCircle1 = 179,
        TriangleCircle2 = 180,
        Shapes1 = 181,
        Shapes2 = 182,
        TwistedLines1 = 183,
        TwistedLines2 = 184,
        Vine = 185,
        Waveline = 186,
        WeavingAngles = 187,
        WeavingBraid = 188,
        WeavingRibbon = 189,
        WeavingStrips = 190,
        WhiteFlowers = 191,
        Woodwork = 192,
        XIllusions = 193,
        ZanyTriangles = 194,
        ZigZag = 195,
        ZigZagStitch = 196,
    }

    public enum PropertyFormat
    {
        Bool,
        Date,
        Double,
        Int32,
        Lpwstr,
        Array,
        Vector,
        Empty,
        Null,
        VStream,
        Lpstr,
        Blob,
        BString,
        Byte,
        ClassId,
        ClipboardData,
        Currency,
        Decimal,
        Error,
        FileTime,
        Float,
        Int64,
        Integer,
        OBlob,
        Ostorage,
        OStream,
        Short,
        Storage,
        Stream,
        UByte,
        UInt32,
        UInt64,
        UInteger,
        UShort,
    }

    public enum RangeLocation
    {
        Before = 0,
        After = 1,
        Start = 2,
        End = 3,
        Content = 4,
        Whole = 5,
    }

    public enum RangeProtectionResult
    {
        NoProtection,
        NoChange,
        Success,
    }

    public enum RecolorType
    {
        Grayscale,
        Sepia,
        Washout,
        BlackAndWhite25,
        BlackAndWhite50,
        BlackAndWhite75,
        Text2Dark,
        Accent1Dark,
        Accent2Dark,
        Accent3Dark,
        Accent4Dark,
        Accent5Dark,
        Accent6Dark,
        Background2Light,
        Accent1Light,
        Accent2Light,
        Accent3Light,
        Accent4Light,
        Accent5Light,
        Accent6Light,
    }

    public enum RectangleAlignment
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public enum ReplaceAction
    {
        SkipWholeMatch,
        Replace,
        SkipCurrentCapture,
        Stop,
    }

    public enum SaveFontInfos
    {
        SaveMissing,
        SaveNone,
        SaveNothing,
        SaveAll,
    }

    public enum SectionStart
    {
        NextPage = 0,
        NextColumn = 1,
        Continuous = 2,
        EvenPage = 3,
        OddPage = 4,
        NewPage = NextPage,
    }

    public enum ShapeHorizontalRelativeAlignment
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Inside = 3,
        Outside = 4,
    }

    public enum ShapeHorizontalRelativePosition
    {
        Column,
        Page,
    }

    public enum ShapePositionType
    {
        Points,
        Alignment,
        Percent,
    }

    public enum ShapePresetFillType
    {
        SolidColor,
        Gradient,
    }

    public enum ShapeVerticalRelativeAlignment
    {
        Top = 0,
        Bottom = 1,
        Center = 2,
        Inside = 3,
        Outside = 4,
    }

    public enum ShapeVerticalRelativePosition
    {
        Paragraph,
        Page,
    }

    public enum SizeRelativeHorizontally
    {
        Margin = 0,
        Page = 1,
        LeftMargin = 2,
        RightMargin = 3,
        InsideMargin = 4,
        OutsideMargin = 5,
        None = 6,
    }

    public enum SizeRelativeVertically
    {
        None,
    }

    public enum StyleType
    {
        Paragraph = 0,
        Character = 1,
        Table = 2,
        List = 3,
    }

    public enum StyleVisibility
    {
        Visible,
        Hidden,
        SemiHidden,
    }

    public enum StylisticSets
    {
        Default,
        Set01,
        Set02,
        Set03,
        Set04,
        Set05,
        Set06,
        Set07,
        Set08,
        Set09,
        Set10,
        Set11,
        Set12,
        Set13,
        Set14,
        Set15,
        Set16,
        Set17,
        Set18,
        Set19,
        Set20,
    }

    public enum TabAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    public enum TabLeader
    {
        None = 0,
        Dot = 1,
        Hyphen = 2,
        Underscore = 3,
        MiddleDot = 4,
    }

    public enum TabRelativeTo
    {
        Margin = 0,
        Indent = 1,
    }

    public enum TabStopAlignment
    {
        Left,
        Clear,
        Center,
        Right,
        Decimal,
        Bar,
        List,
    }

    public enum TabStopLeader
    {
        None = 0,
        Dot = 1,
        Hyphen = 2,
        Underscore = 3,
        Heavy = 4,
        MiddleDot = 5,
    }

    public enum TableAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    public enum TableHorizontalRelativeAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Inside = 3,
        Outside = 4,
    }

    public enum TableHorizontalRelativePosition
    {
        Text = 0,
        Margin = 1,
        Page = 2,
        Column = Text,
    }

    public enum TablePositionType
    {
        Alignment,
        Points,
    }

    public enum TableStyleOptions
    {
        Default,
        None,
        FirstRow,
        LastRow,
        RowBands,
        FirstColumn,
        LastColumn,
        ColumnBands,
    }

    public enum TableStyleOverride
    {
        WholeTable = 0,
        FirstRow = 1,
        LastRow = 2,
        FirstColumn = 3,
        LastColumn = 4,
        Band1Vertical = 5,
        Band2Vertical = 6,
        Band1Horizontal = 7,
        Band2Horizontal = 8,
        NorthEastCell = 9,
        NorthWestCell = 10,
        SouthEastCell = 11,
        SouthWestCell = 12,
    }

    public enum TableVerticalRelativeAlignment
    {
        Inline = 0,
        Top = 1,
        Center = 2,
        Bottom = 3,
        Inside = 4,
        Outside = 5,
    }

    public enum TableVerticalRelativePosition
    {
        Text = 0,
        Margin = 1,
        Page = 2,
        Paragraph = Text,
    }

    public enum TemplateCopyModeEnum
    {
        Default,
        ParagraphOnly,
        RunOnly,
        None,
    }

    public enum TemplateType
    {
        Value,
        Range,
        End,
        SingleTag,
    }

    public enum TextAnimation
    {
        BlinkBackground = 0,
        Lights = 1,
        AntsBlack = 2,
        AntsRed = 3,
        Shimmer = 4,
        Sparkle = 5,
        None = 6,
    }

    public enum TextFlowDirection
    {
        LefToRightTopToBottom = 0,
        TopToBottomRightToLeft = 1,
        BottomToTopLeftToRight = 2,
        LeftToRightTopToBottomRotated = 3,
        TopToBottomRightToLeftRotated = 4,
        TopToBottomLeftToRightRotated = 5,
    }

    public enum TextboxTightWrap
    {
        None = 0,
        AllLines = 1,
        FirstAndLastLine = 2,
        FirstLineOnly = 3,
        LastLineOnly = 4,
    }

    public enum TexturePattern
    {
        Nil = 0,
        Clear = 1,
        Solid = 2,
        HorizontalStripe = 3,
        VerticalStripe = 4,
        ReverseDiagonalStripe = 5,
        DiagonalStripe = 6,
        HorizontalCross = 7,
        DiagonalCross = 8,
        ThinHorizontalStripe = 9,
        ThinVerticalStripe = 10,
        ThinReverseDiagonalStripe = 11,
        ThinDiagonalStripe = 12,
        ThinHorizontalCross = 13,
        ThinDiagonalCross = 14,
        Percent5 = 15,
        Percent10 = 16,
        Percent12 = 17,
        Percent15 = 18,
        Percent20 = 19,
        Percent25 = 20,
        Percent30 = 21,
        Percent35 = 22,
        Percent37 = 23,
        Percent40 = 24,
        Percent45 = 25,
        Percent50 = 26,
        Percent55 = 27,
        Percent60 = 28,
        Percent62 = 29,
        Percent65 = 30,
        Percent70 = 31,
        Percent75 = 32,
        Percent80 = 33,
        Percent85 = 34,
        Percent87 = 35,
        Percent90 = 36,
        Percent95 = 37,
    }

    public enum ThemeColorId
    {
        Dark1 = 0,
        Light1 = 1,
        Dark2 = 2,
        Light2 = 3,
        Accent1 = 4,
        Accent2 = 5,
        Accent3 = 6,
        Accent4 = 7,
        Accent5 = 8,
        Accent6 = 9,
        Hyperlink = 10,
        FollowedHyperlink = 11,
        None = 12,
        Background1 = 13,
        Text1 = 14,
        Background2 = 15,
        Text2 = 16,
    }

    public enum ThemeColorSchemeId
    {
        Dark1 = 0,
        Light1 = 1,
        Dark2 = 2,
        Light2 = 3,
        Accent1 = 4,
        Accent2 = 5,
        Accent3 = 6,
        Accent4 = 7,
        Accent5 = 8,
        Accent6 = 9,
        Hyperlink = 10,
        FollowedHyperlink = 11,
    }

    public enum ThemeFontType
    {
        MajorEastAsia = 0,
        MajorBidi = 1,
        MajorAscii = 2,
        MajorHighAnsi = 3,
        MinorEastAsia = 4,
        MinorBidi = 5,
        MinorAscii = 6,
        MinorHighAnsi = 7,
    }

    public enum TileFlipMode
    {
        None,
    }

    public enum TwoLinesInOneBrackets
    {
        None = 0,
        Round = 1,
        Square = 2,
        Angle = 3,
        Curly = 4,
    }

    public enum Underline
    {
        Single = 0,
        Words = 1,
        Double = 2,
        Thick = 3,
        Dotted = 4,
        DottedHeavy = 5,
        Dash = 6,
        DashedHeavy = 7,
        DashLong = 8,
        DashLongHeavy = 9,
        DotDash = 10,
        DashDotHeavy = 11,
        DotDotDash = 12,
        DashDotDotHeavy = 13,
        Wave = 14,
        WavyHeavy = 15,
        WavyDouble = 16,
        None = 17,
    }

    public enum ValidationResult
    {
        Ok,
        LevelParentChildMismatch,
        InvalidChildCount,
        InvalidContentControlLevelChildResult,
        ParentChildMismatch,
        InvalidCheckBoxChild,
        InvalidChildResult,
        InvalidChildControl,
    }

    public enum VerticalAlignment
    {
        Top = 0,
        Center = 1,
        Both = 2,
        Bottom = 3,
    }

    public enum VerticalTextPosition
    {
        Baseline = 0,
        Superscript = 1,
        Subscript = 2,
    }

    public enum ViewType
    {
        None = 0,
        Print = 1,
        Outline = 2,
        MasterPages = 3,
        Normal = 4,
        Web = 5,
    }

    public enum WebExtensionRelationship
    {
        Created,
        None,
        Linked,
    }

    public enum WordVersion
    {
        Word2016,
    }

    public enum ZoomType
    {
        None = 0,
        FullPage = 1,
        BestFit = 2,
        TextFit = 3,
    }

    /// <summary>
    /// The effects presets of shapes (the "Presets" of the shape effects gallery): a shadow, a
    /// bevel and a 3-D scene each; <see cref="None"/> removes the effects.
    /// </summary>
    public enum ShapeEffectsPreset
    {
        None,
        Preset1,
        Preset2,
        Preset3,
        Preset4,
        Preset5,
        Preset6,
        Preset7,
        Preset8,
        Preset9,
        Preset10,
        Preset11,
        Preset12,
    }

    /// <summary>
    /// The picture styles of the picture style gallery, in the order they are stored in the
    /// picture presets resource.
    /// </summary>
    public enum PicturePreset
    {
        SimpleFrameWhite,
        BeveledMatteWhite,
        MetalFrame,
        DropShadowRectangle,
        ReflectedRoundedRectangle,
        SoftEdgeRectangle,
        DoubleFrameBlack,
        ThickMatteBlack,
        SimpleFrameBlack,
        BeveledOvalBlack,
        CompoundFrameBlack,
        ModerateFrameBlack,
        CenterShadowRectangle,
        RoundedDiagonalCornerWhite,
        SnipDiagonalCornerWhite,
        ModerateFrameWhite,
        RotatedWhite,
        PerspectiveShadowWhite,
        RelaxedPerspectiveWhite,
        SoftEdgeOval,
        BevelRectangle,
        BevelPerspective,
        ReflectedPerspectiveRight,
        BevelPerspectiveLeftWhite,
        ReflectedBevelBlack,
        ReflectedBevelWhite,
        MetalRoundedRectangle,
        MetalOval,
    }

}
