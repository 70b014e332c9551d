/*
 * Numeric codes for the binary BIFF workbook format: sheet kinds and visibility, drawing record
 * ids, file-name markers, 16-bit record identifiers and the kinds of RK numbers. Base types follow
 * the value widths: byte for the sheet and file-name enums, short for record ids, and the default
 * int for drawing ids, whose values do not fit in a short. Several members share a value, so a
 * switch on these enums cannot list both names as case labels.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Biff
{
    enum BiffSheetType : byte
    {
        /// <summary>
        /// The byte base lets a member convert to and from a single byte by a plain cast; Chart is
        /// 1 and VbModule is 2.
        /// </summary>
        Worksheet = 0x00, 
        Chart = 0x01, 
        VbModule = 0x02
    }

    enum BiffSheetVisibility : byte
    {
        /// <summary>
        /// The base type is byte, as in BiffSheetType, and Visible at 0 is also the default.
        /// </summary>
        Visible = 0x00,
        Hidden = 0x01,
        VeryHidden = 0x02
    }

    enum DrawRecordId
    {
        /// <summary>
        /// Values run from 61440 to 61726, beyond the 32767 limit of short, so unlike RecordId this
        /// enum keeps the default int base type.
        /// </summary>
        DggContainer = 61440,
        Dgg = 61446,
        BStoreContainer = 61441,
        Bse = 61447,
        Opt = 61451,
        SplitMenuColors = 61726,
        DgContainer = 61442,
        Dg = 61448,
        SpgrContainer = 61443,
        SpContainer = 61444,
        Sp = 61450,
        Spgr = 61449,
        ClientAnchor = 61456,
        ClientData = 61457
    }

    enum FileNameType : byte
    {
        /// <summary>
        /// chEmpty is 0 and the rest follow implicitly: chEncode is 1, chSelf is 2 and chDDE is 3.
        /// </summary>
        chEmpty = 0, 
        chEncode, 
        chSelf, 
        chDDE
    }

    enum LessDependedFileName : byte
    {
        /// <summary>
        /// Numbering starts at 1, so a byte value of 0 matches no member; the implicit values then
        /// run from chSameVolume at 2 up to chLibDir at 8.
        /// </summary>
        chVolume = 1,
        chSameVolume,
        chDownDir,
        chUpDir,
        chLongVolume,
        chStartUpDir,
        chAltStartupDir,
        chLibDir
    }

    /// <summary>
    /// The short base matches a 16-bit record identifier, and casting any short to this type
    /// succeeds even when no member has that value; default(RecordId) is Unrecognized.
    /// </summary>
    enum RecordId : short
    {        
        Unrecognized = 0, 
        DateSystem1904 = 0x0022, 
        AddIn = 0x0087, 
        AddMenu = 0x00C2, 
        Array = 0x0221,
        AutoFilter = 0x009E, 
        AutoFilterInfo = 0x009D, 
        Backup = 0x0040, 
        Blank = 0x0201,
        /// <summary>
        /// The four BOF ids share the low byte 0x09 and differ only in the high byte: 0x08, 0x04,
        /// 0x02 and 0x00.
        /// </summary>
        BofBiff8 = 0x0809, 
        BofBiff4 = 0x0409, 
        BofBiff3 = 0x0209,
        BofBiff2 = 0x0009,
        BookBool = 0x00DA,
        BoolErr = 0x0205,
        BottomMargin = 0x0029,
        BoundSheet = 0x0085,
        CalcCount = 0x000C,
        CalcMode = 0x000D,
        CF = 0x01B1, 
        CondFmt = 0x01B0, 
        Comment = 0x001C, 
        CodePage = 0x0042,
        ColInfo = 0x007D, 
        Continue = 0x003C, 
        CoordList = 0x00A9,
        Country = 0x008C, 
        Crn = 0x005A, 
        DBCell = 0x00D7,
        Dcon = 0x0050,
        DconBin = 0x01B5,
        DconName = 0x0052,
        DconRef = 0x0051,
        DefaultRowHeight = 0x0225,
        DefColWidth = 0x0055,
        DelMenu = 0x00C3, 
        Delta = 0x0010, 
        Dimensions = 0x0200, 
        /// <summary>
        /// DimensionsBiff2 holds 0, the same as Unrecognized, so a record id of 0 equals both
        /// names.
        /// </summary>
        DimensionsBiff2 = 0, 
        DocRoute = 0x00B8,
        Dsf = 0x0161,
        DV = 0x01BE, 
        DVal = 0x01B2, 
        Edg = 0x0088, 
        Eof = 0x000A,
        ExternCount = 0x0016, 
        ExternName = 0x0023, 
        ExternSheet = 0x0017,
        ExtSst = 0x00FF, 
        FilePass = 0x002F, 
        FileSharing = 0x005B, 
        FileSharing2 = 0x01A5, 
        FilterMode = 0x009B,
        FNGroupCount = 0x009C, 
        FNGroupName = 0x009A, 
        Font = 0x0031, 
        Footer = 0x0015,
        Format = 0x041E, 
        Formula = 0x0006, 
        Gcw = 0x00AB, 
        GridSet = 0x0082, 
        Guts = 0x0080,
        HCenter = 0x0083, 
        Header = 0x0014, 
        HideObj = 0x008D, 
        HLink = 0x01B8, 
        HorizontalPageBreaks = 0x001B, 
        IMData = 0x007F, 
        Index = 0x020B,
        InterfaceEnd = 0x00E2, 
        InterfaceHdr = 0x00E1, 
        Iteration = 0x0011,
        Label = 0x0204, 
        LabelSst = 0x00FD, 
        LeftMargin = 0x0026, 
        LhnGraph = 0x0095,
        LhRecord = 0x0094,
        Lpr = 0x0098, 
        MergeAreas = 0x00E5, 
        Mms = 0x00C1, 
        MsoDrawing = 0x00EC,
        MsoDrawingGroup = 0x00EB,
        MsoDrawingSelection = 0x00ED, 
        MulBlank = 0x00BE, 
        MulRk = 0x00BD, 
        Name = 0x0018,        
        /// <summary>
        /// Note holds 0x001C, the same value as Comment, so either name matches that id.
        /// </summary>
        Note = 0x001C, 
        Number = 0x0203, 
        Obj = 0x005D, 
        ObjProtect = 0x0063,
        ObProj = 0x00D3,
        OleSize = 0x00DE,
        Palette = 0x0092,
        Pane = 0x0041, 
        ParamQry = 0x00DC,
        PassWord = 0x0013, 
        Pls = 0x004D, 
        Precision = 0x000E, 
        PrintGridlines = 0x002B, 
        PrintHeaders = 0x002A, 
        Protect = 0x0012,
        Prot4Rev = 0x01AF, 
        Qsi = 0x01AD,
        Quicktip = 0x0800, 
        RecipName = 0x00B9, 
        RefMode = 0x000F, 
        RefreshAll = 0x01B7, 
        RightMargin = 0x0027,
        Rk = 0x007E, 
        Rk2 = 0x027E, 
        Row = 0x0208, 
        RowBiff2 = 0x0008, 
        RString = 0x00D6,
        SaveRecalc = 0x005F,
        Scenario = 0x00AF,
        ScenMan = 0x00AE,
        ScenProtect = 0x00DD, 
        Scl = 0x00A0, 
        Selection = 0x001D, 
        Setup = 0x00A1,
        SheetProtection = 0x0867, 
        ShrFmla = 0x00BC, 
        Sort = 0x0090, 
        Sound = 0x0096,
        Sst = 0x00FC, 
        StnadardWidth = 0x0099, 
        String = 0x0207,
        Style = 0x0293, 
        Sub = 0x0091, 
        SupBook = 0x01AE, 
        SxDb = 0x00C6, 
        SxDbEx = 0x0122,
        SxDI = 0x00C5,
        SxEX = 0x00F1,
        SxFdbType = 0x01BB,
        SxFilt = 0x00F2, 
        SxFormat = 0x00FB, 
        SxFormula = 0x0103, 
        SxFmla = 0x00F9, 
        SxIdStm = 0x00D5,
        SxIvd = 0x00B4,
        SxLI = 0x00B5,
        SxName = 0x00F6, 
        SxPair = 0x00F8,
        SxPI = 0x00B6, 
        SxRule = 0x00F0,
        SxString = 0x00CD,
        SxSelect = 0x00F7, 
        SxTbl = 0x00D0,
        SxTbpg = 0x00D2,
        SxTbRgiitm = 0x00D1,
        SxVD = 0x00B1, 
        SxVdEx = 0x0100, 
        SxVI = 0x00B2, 
        SxView = 0x00B0, 
        SxVS = 0x00E3, 
        TabId = 0x013D,
        TabIdConf = 0x00EA, 
        Table = 0x0236, 
        Template = 0x0060,
        TopMargin = 0x0028, 
        Txo = 0x01B6, 
        UdDesc = 0x00DF, 
        UnCalced = 0x005E, 
        UserBView = 0x01A9, 
        UsersViewBegin = 0x01AA, 
        UsersViewEnd = 0x01AB, 
        UsesElfs = 0x0160, 
        VCenter = 0x0084,
        VerticalPageBreaks = 0x001A, 
        Window1 = 0x003D, 
        Window2 = 0x023E,
        WindowProtect = 0x0019,
        WriteAccess = 0x005C, 
        WriteProt = 0x0086, 
        WSBool = 0x0081, 
        Xct = 0x0059, 
        XF = 0x00E0, 
        XL5Modify = 0x0162, 
        Prot4RevPass = 0x01BC, 
        Xl9File = 0x01C0,
        RecalcId = 0x01C1,
        ClrtClient = 0x105C,
        PhoneticInfo = 0x00EF,
        Units = 0x1001,
        /// <summary>
        /// From Units onward the values fall within the 0x1001 to 0x1067 block.
        /// </summary>
        Chart = 0x1002,
        Series = 0x1003,
        DataFormat = 0x1006,
        LineFormat = 0x1007,
        MarkerFormat = 0x1009,
        AreaFormat = 0x100A,
        PieFormat = 0x100B,
        AttachedLabel = 0x100C,
        SeriesText = 0x100D,
        ChartFormat = 0x1014,
        Legend = 0x1015,
        SeriesList = 0x1016,
        Bar = 0x1017,
        Line = 0x1018,
        Pie = 0x1019,
        Area = 0x101A,
        Scatter = 0x101B,
        ChartLine = 0x101C,
        Axis = 0x101D,
        Tick = 0x101E,
        ValueRange = 0x101F,
        CatSerRange = 0x1020,
        AxisLineFormat = 0x1021,
        ChartFormatLink = 0x1022,
        DefaultText = 0x1024,
        Text = 0x1025,
        FontX = 0x1026,
        ObjectLink = 0x1027,
        Frame = 0x1032,
        Begin = 0x1033,
        End = 0x1034,
        PlotArea = 0x1035,
        ThreeD = 0x103A,
        PictureFormat = 0x103C,
        DropBar = 0x103D,
        Radar = 0x103E,
        Surface = 0x103F,
        RadarArea = 0x1040,
        AxisParent = 0x1041,
        LegendException = 0x1043,
        SheettProps = 0x1044,
        SerToCrt = 0x1045,
        AxesUsed = 0x1046,
        SBaseRef = 0x1048,
        SerParent = 0x104A,
        SerAuxTrend = 0x104B,
        Ifmt = 0x104E,
        Pos = 0x104F,
        AlRuns = 0x1050,
        Ai = 0x1051,
        SerAuxErrBar = 0x105B,
        SerFormat = 0x105D,
        Fbi = 0x1060,
        BopPop = 0x1061,
        AxcExt = 0x1062,
        Dat = 0x1063,
        PlotGrowth = 0x1064,
        SiIndex = 0x1065,
        GelFrame = 0x1066,
        BopPopCustom = 0x1067,

        Unknown51 = 51,

        /// <summary>
        /// CodeName and the two Unknown entries come after the chart block, so the order of this
        /// list does not follow numeric order.
        /// </summary>
        CodeName = 0x01BA,
        Unknown4191 = 4191
    }

    enum RkType
    {
        /// <summary>
        /// NonRk is -1, below the rest; Number, Number100, Integer and Integer100 take 0 to 3, so
        /// each fits in two bits, and each 100 variant is its base name plus 1.
        /// </summary>
        NonRk = -1,
        Number,
        Number100,
        Integer,
        Integer100
    }
}
