/*
 * Turns named or numbered preset icons into standalone bitmaps by cutting square cells out of
 * sprite sheets. There is one sheet per cell size (16, 20, 32, 48 and 64 pixels) and per light or
 * dark theme. The static constructor fills five name-to-cell tables before any member runs.
 * GetImage tries those tables from the largest its requested size allows down to 16, maps the
 * first hit to a sheet, and scales that cell into a new bitmap of the requested size. Sheets load
 * lazily through private properties and stay cached in static fields, which every method here
 * shares. Create16Icon, Create20Icon and Create32Icon skip the name lookup and the theme choice,
 * while GetImages and GetIconEntries walk a whole 16, 20 or 32 table and wrap each entry in a
 * PresetImageReference.
 */
namespace C1.Win.Ribbon
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// Hides the class from editor member lists. Being static, it keeps all its state in shared
    /// fields: the lookup tables and the cached sheets, which every caller in the process uses.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class PresetImageManager
    {
        /// <summary>
        /// Destination rectangle for Create32Icon. A cell goes into the top-left 32×32 of a new
        /// 32×32 bitmap, so the source and destination match and nothing is scaled.
        /// </summary>
        private static readonly Rectangle s_Image32Size = new Rectangle(0, 0, 32, 32);
        /// <summary>
        /// Destination rectangle for Create20Icon, the same size as the 20-pixel source cell, so
        /// the copy is one to one.
        /// </summary>
        private static readonly Rectangle s_Image20Size = new Rectangle(0, 0, 20, 20);
        /// <summary>
        /// Destination rectangle for Create16Icon, the same size as the 16-pixel source cell.
        /// </summary>
        private static readonly Rectangle s_Image16Size = new Rectangle(0, 0, 16, 16);

        /// <summary>
        /// Cached sheets, null until the matching property below first reads them. From then on the
        /// same Image instance is drawn from by every caller, so code that obtains it through a
        /// property must not dispose it, or later calls would draw from a disposed image. This pair
        /// serves cell sizes of 16 and below.
        /// </summary>
        private static Image? _DarkThemeImage16Source = null;
        /// <summary>
        /// Light-theme partner of the field above. Each size has its own dark and light field, and
        /// neither property falls back to the other theme's sheet.
        /// </summary>
        private static Image? _LightThemeImage16Source = null;
        /// <summary>
        /// Sheets for 20-pixel cells. GetImage picks them when it settles on a cell size from 17 to
        /// 20, and Create20Icon reads the light one.
        /// </summary>
        private static Image? _DarkThemeImage20Source = null;
        private static Image? _LightThemeImage20Source = null;
        /// <summary>
        /// Sheets for 32-pixel cells, picked for cell sizes from 21 to 32. Create32Icon reads the
        /// light one.
        /// </summary>
        private static Image? _DarkThemeImage32Source = null;
        private static Image? _LightThemeImage32Source = null;
        /// <summary>
        /// Sheets for 48-pixel cells, picked for cell sizes from 33 to 48. Only GetImage reaches
        /// them.
        /// </summary>
        private static Image? _DarkThemeImage48Source = null;
        private static Image? _LightThemeImage48Source = null;
        /// <summary>
        /// Sheets for 64-pixel cells, picked for any cell size above 48, including a 64-pixel table
        /// hit where the cell size still holds the raw request.
        /// </summary>
        private static Image? _DarkThemeImage64Source = null;
        private static Image? _LightThemeImage64Source = null;

        /// <summary>
        /// Name-to-cell tables, one per sheet size. The null! initializer only satisfies nullable
        /// analysis. Field initializers run before the static constructor body, and Load then
        /// replaces each field with a filled dictionary before any other member can read it.
        /// </summary>
        private static Dictionary<string, int> ImageCollection64 = null!;
        private static Dictionary<string, int> ImageCollection48 = null!;
        /// <summary>
        /// Besides GetImage, the 32, 20 and 16 tables are the only ones GetImages and
        /// GetIconEntries expose.
        /// </summary>
        private static Dictionary<string, int> ImageCollection32 = null!;
        /// <summary>
        /// The 20- and 16-pixel tables hold names the larger tables lack, such as Bold or ZoomIn. A
        /// lookup for those names therefore always ends on a 20- or 16-pixel sheet, whatever size
        /// was asked for.
        /// </summary>
        private static Dictionary<string, int> ImageCollection20 = null!;
        private static Dictionary<string, int> ImageCollection16 = null!;

        /// <summary>
        /// Static constructor. The runtime runs it once, before the first access to any static
        /// member, so every entry point sees filled tables. If Load threw, every later access to
        /// the type would fail with a TypeInitializationException.
        /// </summary>
        static PresetImageManager()
        {
            Load();
        }

        /// <summary>
        /// Builds the five tables. Each value is a cell number in the matching sheet, counted row
        /// by row from the top-left cell starting at 0, which is the order GetImage's column and
        /// row arithmetic expects. Keys use the default comparer, so lookups are ordinal and
        /// case-sensitive and must match spelling exactly.
        /// </summary>
        private static void Load()
        {
            // 64-pixel table. Its numbers stop at 298 (SplitCells), so a name such as Zoom is not
            // found here and GetImage moves on to the 48-pixel table even for requests above 48.
            ImageCollection64 = new Dictionary<string, int>
            {
                {"AcceptChanges", 0},{"AccessBackEnd", 1},{"ActualSize", 2},{"AddressBook", 3},{"Align", 4},
                {"Arrange", 5},{"ArrowRight", 6},{"Attachment", 7},{"AutoFit", 8},{"AutoSum", 9},
                {"Background", 10},{"Backup", 11},{"Barcode", 12},{"Bitmap", 13},{"BlankPage", 14},
                {"Blog", 15},{"Book", 16},{"Bookmark", 17},{"BringToFront", 18},{"BrowseStop", 19},
                {"Brush", 20},{"Cab1", 21},{"Cab2", 22},{"Calculation", 23},{"Cancel1", 24},
                {"Cancel2", 25},{"CD", 26},{"CDMusic", 27},{"CellStyles", 28},{"Certificate", 29},
                {"Chart", 30},{"ChartArea", 31},{"ChartBar", 32},{"ChartLine", 33},{"ChartPie", 34},
                {"CheckNames", 35},{"ClipArt", 36},{"Clock", 37},{"Close1", 38},{"Close2", 39},
                {"CloseAllItems", 40},{"ColorGallery1", 41},{"ColorGallery2", 42},{"Colors", 43},{"Columns", 44},
                {"CombineRevisions", 45},{"Compare", 46},{"CompareVersions", 47},{"CompleteOK1", 48},{"CompleteOK2", 49},
                {"Components", 50},{"Computer", 51},{"ConditionalFormatting", 52},{"Consolidate", 53},{"ConvertToText", 54},
                {"Copy", 55},{"CoverPage", 56},{"CreateWorkSpace", 57},{"Crop", 58},{"CrossReference", 59},
                {"CustomViews", 60},{"Cut", 61},{"Database", 62},{"DatasheetView", 63},{"Datatable", 64},
                {"DataValidation", 65},{"DateAndTime", 66},{"Delete", 67},{"DeleteCells", 68},{"DeleteComment", 69},
                {"DeleteTable", 70},{"DesignMode", 71},{"Device", 72},{"DigitalSignature", 73},{"DocumentFragment", 74},
                {"DocumentPanel", 75},{"Draft", 76},{"DrawTable", 77},{"Edit", 78},{"EditComments", 79},
                {"Envelope1", 80},{"Envelope2", 81},{"Envelope3", 82},{"Equation", 83},{"Error", 84},
                {"Event", 85},{"ExistingConnections", 86},{"Export", 87},{"Favorites", 88},{"Filter", 89},
                {"Find", 90},{"Finish", 91},{"FitToContents", 92},{"FolderClosed", 93},{"FolderOpen", 94},
                {"FollowUp", 95},{"Footer", 96},{"Form1", 97},{"Form2", 98},{"FormatAsTable", 99},
                {"FormatCells", 100},{"FormDesign", 101},{"Formula", 102},{"FreezePanes", 103},{"FromDatabase", 104},
                {"FromText", 105},{"FromWeb", 106},{"FullScreen", 107},{"FullScreenReading", 108},{"GanttAddBlankRow", 109},
                {"GanttAddTask", 110},{"GanttBarStyles", 111},{"GanttDeleteTask", 112},{"GanttGridColumns", 113},{"GanttLoadXml", 114},
                {"GanttMoveDown", 115},{"GanttMoveUp", 116},{"GanttProjectInfo", 117},{"GanttResources", 118},{"GanttSaveXml", 119},
                {"GanttScrollToTask", 120},{"GanttTaskInfo", 121},{"GanttTimeScale", 122},{"GanttWorkingTime", 123},{"Gears", 124},
                {"GraphBar", 125},{"GroupData", 126},{"GroupObjects", 127},{"Hand", 128},{"HardDrive", 129},
                {"Header", 130},{"HeaderAndFooter", 131},{"Help1", 132},{"Help2", 133},{"History", 134},
                {"Home", 135},{"HorizontalDirection", 136},{"Hyperlink", 137},{"Image", 138},{"Import", 139},
                {"Info1", 140},{"Info2", 141},{"InsertAbove", 142},{"InsertBelow", 143},{"InsertCaption", 144},
                {"InsertCells", 145},{"InsertCitation", 146},{"InsertFootnote", 147},{"InsertLeft", 148},{"InsertObject", 149},
                {"InsertRight", 150},{"InspectDocument", 151},{"Install", 152},{"InternetFax", 153},{"KeyProtected", 154},
                {"Keys", 155},{"Landscape", 156},{"LayoutView", 157},{"LeftColumn", 158},{"Macros", 159},
                {"Margins", 160},{"MarkAsFinal", 161},{"MarkCitation", 162},{"MarkEntry", 163},{"Maybe", 164},
                {"MergeCells", 165},{"Monitor", 166},{"Movie", 167},{"MultipleItems", 168},{"NameManager", 169},
                {"NavigationBack", 170},{"NavigationForward", 171},{"Network", 172},{"New", 173},{"NewComment", 174},
                {"NewFolder", 175},{"NewRecord", 176},{"NewWindow", 177},{"NextComment", 178},{"None", 179},
                {"NormalView", 180},{"NotePad1", 181},{"Notepad2", 182},{"Objects", 183},{"OneColumn", 184},
                {"Open", 185},{"Options", 186},{"Orientation", 187},{"OtherCharts", 188},{"OtherOptions", 189},
                {"Outline", 190},{"OutlineGroup", 191},{"OutlineSubtotals", 192},{"OutlineUngroup", 193},{"PageBorders", 194},
                {"PageBreakPreview", 195},{"PageBreaks", 196},{"PageColor", 197},{"PageLayoutView", 198},{"PageNumber", 199},
                {"Paste", 200},{"Pause1", 201},{"Pause2", 202},{"Phone", 203},{"Photo", 204},
                {"PhotoAlbum", 205},{"Picture", 206},{"PivotTable", 207},{"Portrait", 208},{"Position", 209},
                {"PreviousComment", 210},{"Print", 211},{"PrintArea", 212},{"PrintLayout", 213},{"PrintPreview", 214},
                {"PrintTitles", 215},{"Protect1", 216},{"Protect2", 217},{"ProtectSheet", 218},{"ProtectWorkBook", 219},
                {"Publish", 220},{"QueryDesign", 221},{"QueryWizard", 222},{"Question", 223},{"QuickParts", 224},
                {"QuickPrint", 225},{"RecentDocuments", 226},{"Redo", 227},{"Refresh", 228},{"RefreshAll", 229},
                {"RejectChanges", 230},{"Relationships", 231},{"RemoveDuplicates", 232},{"Repair", 233},{"RepeatHeadingRows", 234},
                {"Report", 235},{"ReportDesign", 236},{"Research", 237},{"Resources", 238},{"RestrictPermission", 239},
                {"Retry", 240},{"Revert", 241},{"RightColumn", 242},{"Rotate", 243},{"Save", 244},
                {"SaveAs", 245},{"SaveWorkspace", 246},{"SchCategorize", 247},{"SchColor", 248},{"SchContacts", 249},
                {"SchDay", 250},{"SchDeleteAppointment", 251},{"SchHighImportance", 252},{"SchLowImportance", 253},{"SchMonth", 254},
                {"SchNewAppointment", 255},{"SchNewItems", 256},{"SchNextSevenDays", 257},{"SchPrivate", 258},{"SchRecurrence", 259},
                {"SchReminderWindow", 260},{"SchSaveCalendar", 261},{"SchTimeScale", 262},{"SchToday", 263},{"SchView", 264},
                {"SchWeek", 265},{"SchWorkWeek", 266},{"Script1", 267},{"Script2", 268},{"Script3", 269},
                {"Search1", 270},{"Search2", 271},{"SearchWeb", 272},{"Security", 273},{"Select", 274},
                {"Send", 275},{"SendMail", 276},{"SendToBack", 277},{"Server", 278},{"SetLanguage", 279},
                {"Settings", 280},{"Setup", 281},{"ShadowEffects", 282},{"Shapes", 283},{"ShareWorkBook", 284},
                {"ShowGridLines1", 285},{"ShowGridLines2", 286},{"SignatureLine", 287},{"Size", 288},{"SmartArt", 289},
                {"Snippet", 290},{"Sort", 291},{"SortAndFilter", 292},{"SortAscending", 293},{"SortDescending", 294},
                {"Sound", 295},{"Spelling", 296},{"Split", 297},{"SplitCells", 298}
            };

            // 48-pixel table, numbered from 0 up to 357 (ZoomToSelection). Sizes from 33 to 48
            // start their lookup here, and larger sizes come here after missing the 64-pixel
            // table.
            ImageCollection48 = new Dictionary<string, int>
            {
                {"AcceptChanges", 0},{"AccessBackEnd", 1},{"ActualSize", 2},{"AddressBook", 3},{"Align", 4},
                {"Arrange", 5},{"ArrowRight", 6},{"Attachment", 7},{"AutoFit", 8},{"AutoSum", 9},
                {"Background", 10},{"Backup", 11},{"Barcode", 12},{"Bitmap", 13},{"BlankPage", 14},
                {"Blog", 15},{"Book", 16},{"Bookmark", 17},{"BringToFront", 18},{"BrowseStop", 19},
                {"Brush", 20},{"Cab1", 21},{"Cab2", 22},{"Calculation", 23},{"Cancel1", 24},
                {"Cancel2", 25},{"CD", 26},{"CDMusic", 27},{"CellStyles", 28},{"Certificate", 29},
                {"Chart", 30},{"ChartArea", 31},{"ChartBar", 32},{"ChartLine", 33},{"ChartPie", 34},
                {"CheckNames", 35},{"ClipArt", 36},{"Clock", 37},{"Close1", 38},{"Close2", 39},
                {"CloseAllItems", 40},{"ColorGallery1", 41},{"ColorGallery2", 42},{"Colors", 43},{"Columns", 44},
                {"CombineRevisions", 45},{"Compare", 46},{"CompareVersions", 47},{"CompleteOK1", 48},{"CompleteOK2", 49},
                {"Components", 50},{"Computer", 51},{"ConditionalFormatting", 52},{"Consolidate", 53},{"ConvertToText", 54},
                {"Copy", 55},{"CoverPage", 56},{"CreateWorkSpace", 57},{"Crop", 58},{"CrossReference", 59},
                {"CustomViews", 60},{"Cut", 61},{"Database", 62},{"DatasheetView", 63},{"Datatable", 64},
                {"DataValidation", 65},{"DateAndTime", 66},{"Delete", 67},{"DeleteCells", 68},{"DeleteComment", 69},
                {"DeleteTable", 70},{"DesignMode", 71},{"Device", 72},{"DigitalSignature", 73},{"DocumentFragment", 74},
                {"DocumentPanel", 75},{"Draft", 76},{"DrawTable", 77},{"Edit", 78},{"EditComments", 79},
                {"Envelope1", 80},{"Envelope2", 81},{"Envelope3", 82},{"Equation", 83},{"Error", 84},
                {"Event", 85},{"ExistingConnections", 86},{"Export", 87},{"Favorites", 88},{"Filter", 89},
                {"Find", 90},{"Finish", 91},{"FitToContents", 92},{"FolderClosed", 93},{"FolderOpen", 94},
                {"FollowUp", 95},{"Footer", 96},{"Form1", 97},{"Form2", 98},{"FormatAsTable", 99},
                {"FormatCells", 100},{"FormDesign", 101},{"Formula", 102},{"FreezePanes", 103},{"FromDatabase", 104},
                {"FromText", 105},{"FromWeb", 106},{"FullScreen", 107},{"FullScreenReading", 108},{"GanttAddBlankRow", 109},
                {"GanttAddTask", 110},{"GanttBarStyles", 111},{"GanttDeleteTask", 112},{"GanttGridColumns", 113},{"GanttLoadXml", 114},
                {"GanttMoveDown", 115},{"GanttMoveUp", 116},{"GanttProjectInfo", 117},{"GanttResources", 118},{"GanttSaveXml", 119},
                {"GanttScrollToTask", 120},{"GanttTaskInfo", 121},{"GanttTimeScale", 122},{"GanttWorkingTime", 123},{"Gears", 124},
                {"GraphBar", 125},{"GroupData", 126},{"GroupObjects", 127},{"Hand", 128},{"HardDrive", 129},
                {"Header", 130},{"HeaderAndFooter", 131},{"Help1", 132},{"Help2", 133},{"History", 134},
                {"Home", 135},{"HorizontalDirection", 136},{"Hyperlink", 137},{"Image", 138},{"Import", 139},
                {"Info1", 140},{"Info2", 141},{"InsertAbove", 142},{"InsertBelow", 143},{"InsertCaption", 144},
                {"InsertCells", 145},{"InsertCitation", 146},{"InsertFootnote", 147},{"InsertLeft", 148},{"InsertObject", 149},
                {"InsertRight", 150},{"InspectDocument", 151},{"Install", 152},{"InternetFax", 153},{"KeyProtected", 154},
                {"Keys", 155},{"Landscape", 156},{"LayoutView", 157},{"LeftColumn", 158},{"Macros", 159},
                {"Margins", 160},{"MarkAsFinal", 161},{"MarkCitation", 162},{"MarkEntry", 163},{"Maybe", 164},
                {"MergeCells", 165},{"Monitor", 166},{"Movie", 167},{"MultipleItems", 168},{"NameManager", 169},
                {"NavigationBack", 170},{"NavigationForward", 171},{"Network", 172},{"New", 173},{"NewComment", 174},
                {"NewFolder", 175},{"NewRecord", 176},{"NewWindow", 177},{"NextComment", 178},{"None", 179},
                {"NormalView", 180},{"NotePad1", 181},{"Notepad2", 182},{"Objects", 183},{"OneColumn", 184},
                {"Open", 185},{"Options", 186},{"Orientation", 187},{"OtherCharts", 188},{"OtherOptions", 189},
                {"OutLine", 190},{"OutlineGroup", 191},{"OutLineSubtotals", 192},{"OutLineUngroup", 193},{"PageBorders", 194},
                {"PageBreakPreview", 195},{"PageBreaks", 196},{"PageColor", 197},{"PageLayoutView", 198},{"PageNumber", 199},
                {"Paste", 200},{"Pause1", 201},{"Pause2", 202},{"Phone", 203},{"Photo", 204},
                {"PhotoAlbum", 205},{"Picture", 206},{"PivotTable", 207},{"Portrait", 208},{"Position", 209},
                {"PreviousComment", 210},{"Print", 211},{"PrintArea", 212},{"PrintLayout", 213},{"PrintPreview", 214},
                {"PrintTitles", 215},{"Protect1", 216},{"Protect2", 217},{"ProtectSheet", 218},{"ProtectWorkBook", 219},
                {"Publish", 220},{"QueryDesign", 221},{"QueryWizard", 222},{"Question", 223},{"QuickParts", 224},
                {"QuickPrint", 225},{"RecentDocuments", 226},{"Redo", 227},{"Refresh", 228},{"RefreshAll", 229},
                {"RejectChanges", 230},{"Relationships", 231},{"RemoveDuplicates", 232},{"Repair", 233},{"RepeatHeadingRows", 234},
                {"Report", 235},{"ReportDesign", 236},{"Research", 237},{"Resources", 238},{"RestrictPermission", 239},
                {"Retry", 240},{"Revert", 241},{"RightColumn", 242},{"Rotate", 243},{"Save", 244},
                {"SaveAs", 245},{"SaveWorkspace", 246},{"SchCategorize", 247},{"SchColor", 248},{"SchContacts", 249},
                {"SchDay", 250},{"SchDeleteAppointment", 251},{"SchHighImportance", 252},{"SchLowImportance", 253},{"SchMonth", 254},
                {"SchNewAppointment", 255},{"SchNewItems", 256},{"SchNextSevenDays", 257},{"SchPrivate", 258},{"SchRecurrence", 259},
                {"SchReminderWindow", 260},{"SchSaveCalendar", 261},{"SchTimeScale", 262},{"SchToday", 263},{"SchView", 264},
                {"SchWeek", 265},{"SchWorkWeek", 266},{"Script1", 267},{"Script2", 268},{"Script3", 269},
                {"Search1", 270},{"Search2", 271},{"SearchWeb", 272},{"Security", 273},{"Select", 274},
                {"Send", 275},{"SendMail", 276},{"SendToBack", 277},{"Server", 278},{"SetLanguage", 279},
                {"Settings", 280},{"Setup", 281},{"ShadowEffects", 282},{"Shapes", 283},{"ShareWorkBook", 284},
                {"ShowGridLines1", 285},{"ShowGridLines2", 286},{"SignatureLine", 287},{"Size", 288},{"SmartArt", 289},
                {"Snippet", 290},{"Sort", 291},{"SortAndFilter", 292},{"SortAscending", 293},{"SortDescending", 294},
                {"Sound", 295},{"Spelling", 296},{"Split", 297},{"SplitCells", 298},{"SQLServer", 299},
                {"Start1", 300},{"Start2", 301},{"Stop", 302},{"StoredProcedure", 303},{"Styles", 304},
                {"StyleSheet", 305},{"Subtotal", 306},{"SwitchWindows", 307},{"Symbol", 308},{"Table", 309},
                {"TableDesign", 310},{"TableOfContents", 311},{"TableProperties", 312},{"TDEffects", 313},{"TextBox", 314},
                {"TextFile", 315},{"TextWrapping", 316},{"Themes", 317},{"Thesaurus", 318},{"ThreeColumns", 319},
                {"Toolbox", 320},{"Tools", 321},{"TopBottomRules", 322},{"TrackChanges", 323},{"TrackingBalloons", 324},
                {"Translate", 325},{"TwoColumns", 326},{"Undo", 327},{"UngroupData", 328},{"UngroupObjects", 329},
                {"UpOneLevel", 330},{"User", 331},{"Users", 332},{"VerticalDirection", 333},{"Video", 334},
                {"ViewRuler", 335},{"Views", 336},{"VisualBasic", 337},{"Warning1", 338},{"Warning2", 339},
                {"WatchWindow", 340},{"Watermark", 341},{"WebForm1", 342},{"WebForm2", 343},{"WebGlobe", 344},
                {"WebLayout", 345},{"WebPage1", 346},{"WebPage2", 347},{"WhatIfAnalysis", 348},{"Wireless", 349},
                {"WordArt", 350},{"Workgroup", 351},{"XMLFile", 352},{"XMLSchema", 353},{"XSLTFile", 354},
                {"XYScatter", 355},{"Zoom", 356},{"ZoomToSelection", 357}
            };

            // 32-pixel table. GetImages(32) and GetIconEntries(32) pass these numbers, together
            // with the name, to PresetImageReference, and GetImage uses them as cell numbers in
            // the 32-pixel sheets.
            ImageCollection32 = new Dictionary<string, int>
            {
                {"AcceptChanges", 0},{"AccessBackEnd", 1},{"ActualSize", 2},{"AddressBook", 3},{"Align", 4},
                {"Arrange", 5},{"ArrowRight", 6},{"Attachment", 7},{"AutoFit", 8},{"AutoSum", 9},
                {"Background", 10},{"Backup", 11},{"Barcode", 12},{"Bitmap", 13},{"BlankPage", 14},
                {"Blog", 15},{"Book", 16},{"Bookmark", 17},{"BringToFront", 18},{"BrowseStop", 19},
                {"Brush", 20},{"Cab1", 21},{"Cab2", 22},{"Calculation", 23},{"Cancel1", 24},
                {"Cancel2", 25},{"CD", 26},{"CDMusic", 27},{"CellStyles", 28},{"Certificate", 29},
                {"Chart", 30},{"ChartArea", 31},{"ChartBar", 32},{"ChartLine", 33},{"ChartPie", 34},
                {"CheckNames", 35},{"ClipArt", 36},{"Clock", 37},{"Close1", 38},{"Close2", 39},
                {"CloseAllItems", 40},{"ColorGallery1", 41},{"ColorGallery2", 42},{"Colors", 43},{"Columns", 44},
                {"CombineRevisions", 45},{"Compare", 46},{"CompareVersions", 47},{"CompleteOK1", 48},{"CompleteOK2", 49},
                {"Components", 50},{"Computer", 51},{"ConditionalFormatting", 52},{"Consolidate", 53},{"ConvertToText", 54},
                {"Copy", 55},{"CoverPage", 56},{"CreateWorkSpace", 57},{"Crop", 58},{"CrossReference", 59},
                {"CustomViews", 60},{"Cut", 61},{"Database", 62},{"DatasheetView", 63},{"Datatable", 64},
                {"DataValidation", 65},{"DateAndTime", 66},{"Delete", 67},{"DeleteCells", 68},{"DeleteComment", 69},
                {"DeleteTable", 70},{"DesignMode", 71},{"Device", 72},{"DigitalSignature", 73},{"DocumentFragment", 74},
                {"DocumentPanel", 75},{"Draft", 76},{"DrawTable", 77},{"Edit", 78},{"EditComments", 79},
                {"Envelope1", 80},{"Envelope2", 81},{"Envelope3", 82},{"Equation", 83},{"Error", 84},
                {"Event", 85},{"ExistingConnections", 86},{"Export", 87},{"Favorites", 88},{"Filter", 89},
                {"Find", 90},{"Finish", 91},{"FitToContents", 92},{"FolderClosed", 93},{"FolderOpen", 94},
                {"FollowUp", 95},{"Footer", 96},{"Form1", 97},{"Form2", 98},{"FormatAsTable", 99},
                {"FormatCells", 100},{"FormDesign", 101},{"Formula", 102},{"FreezePanes", 103},{"FromDatabase", 104},
                {"FromText", 105},{"FromWeb", 106},{"FullScreen", 107},{"FullScreenReading", 108},{"GanttAddBlankRow", 109},
                {"GanttAddTask", 110},{"GanttBarStyles", 111},{"GanttDeleteTask", 112},{"GanttGridColumns", 113},{"GanttLoadXml", 114},
                {"GanttMoveDown", 115},{"GanttMoveUp", 116},{"GanttProjectInfo", 117},{"GanttResources", 118},{"GanttSaveXml", 119},
                {"GanttScrollToTask", 120},{"GanttTaskInfo", 121},{"GanttTimeScale", 122},{"GanttWorkingTime", 123},{"Gears", 124},
                {"GraphBar", 125},{"GroupData", 126},{"GroupObjects", 127},{"Hand", 128},{"HardDrive", 129},
                {"Header", 130},{"HeaderAndFooter", 131},{"Help1", 132},{"Help2", 133},{"History", 134},
                {"Home", 135},{"HorizontalDirection", 136},{"Hyperlink", 137},{"Image", 138},{"Import", 139},
                {"Info1", 140},{"Info2", 141},{"InsertAbove", 142},{"InsertBelow", 143},{"InsertCaption", 144},
                {"InsertCells", 145},{"InsertCitation", 146},{"InsertFootnote", 147},{"InsertLeft", 148},{"InsertObject", 149},
                {"InsertRight", 150},{"InspectDocument", 151},{"Install", 152},{"InternetFax", 153},{"KeyProtected", 154},
                {"Keys", 155},{"Landscape", 156},{"LayoutView", 157},{"LeftColumn", 158},{"Macros", 159},
                {"Margins", 160},{"MarkAsFinal", 161},{"MarkCitation", 162},{"MarkEntry", 163},{"Maybe", 164},
                {"MergeCells", 165},{"Monitor", 166},{"Movie", 167},{"MultipleItems", 168},{"NameManager", 169},
                {"NavigationBack", 170},{"NavigationForward", 171},{"Network", 172},{"New", 173},{"NewComment", 174},
                {"NewFolder", 175},{"NewRecord", 176},{"NewWindow", 177},{"NextComment", 178},{"None", 179},
                {"NormalView", 180},{"NotePad1", 181},{"Notepad2", 182},{"Objects", 183},{"OneColumn", 184},
                {"Open", 185},{"Options", 186},{"Orientation", 187},{"OtherCharts", 188},{"OtherOptions", 189},
                {"Outline", 190},{"OutlineGroup", 191},{"OutlineSubtotals", 192},{"OutlineUngroup", 193},{"PageBorders", 194},
                {"PageBreakPreview", 195},{"PageBreaks", 196},{"PageColor", 197},{"PageLayoutView", 198},{"PageNumber", 199},
                {"Paste", 200},{"Pause1", 201},{"Pause2", 202},{"Phone", 203},{"Photo", 204},
                {"PhotoAlbum", 205},{"Picture", 206},{"PivotTable", 207},{"Portrait", 208},{"Position", 209},
                {"PreviousComment", 210},{"Print", 211},{"PrintArea", 212},{"PrintLayout", 213},{"PrintPreview", 214},
                {"PrintTitles", 215},{"Protect1", 216},{"Protect2", 217},{"ProtectSheet", 218},{"ProtectWorkBook", 219},
                {"Publish", 220},{"QueryDesign", 221},{"QueryWizard", 222},{"Question", 223},{"QuickParts", 224},
                {"QuickPrint", 225},{"RecentDocuments", 226},{"Redo", 227},{"Refresh", 228},{"RefreshAll", 229},
                {"RejectChanges", 230},{"Relationships", 231},{"RemoveDuplicates", 232},{"Repair", 233},{"RepeatHeadingRows", 234},
                {"Report", 235},{"ReportDesign", 236},{"Research", 237},{"Resources", 238},{"RestrictPermission", 239},
                {"Retry", 240},{"Revert", 241},{"RightColumn", 242},{"Rotate", 243},{"Save", 244},
                {"SaveAs", 245},{"SaveWorkspace", 246},{"SchCategorize", 247},{"SchColor", 248},{"SchContacts", 249},
                {"SchDay", 250},{"SchDeleteAppointment", 251},{"SchHighImportance", 252},{"SchLowImportance", 253},{"SchMonth", 254},
                {"SchNewAppointment", 255},{"SchNewItems", 256},{"SchNextSevenDays", 257},{"SchPrivate", 258},{"SchRecurrence", 259},
                {"SchReminderWindow", 260},{"SchSaveCalendar", 261},{"SchTimeScale", 262},{"SchToday", 263},{"SchView", 264},
                {"SchWeek", 265},{"SchWorkWeek", 266},{"Script1", 267},{"Script2", 268},{"Script3", 269},
                {"Search1", 270},{"Search2", 271},{"SearchWeb", 272},{"Security", 273},{"Select", 274},
                {"Send", 275},{"SendMail", 276},{"SendToBack", 277},{"Server", 278},{"SetLanguage", 279},
                {"Settings", 280},{"Setup", 281},{"ShadowEffects", 282},{"Shapes", 283},{"ShareWorkBook", 284},
                {"ShowGridLines1", 285},{"ShowGridLines2", 286},{"SignatureLine", 287},{"Size", 288},{"SmartArt", 289},
                {"Snippet", 290},{"Sort", 291},{"SortAndFilter", 292},{"SortAscending", 293},{"SortDescending", 294},
                {"Sound", 295},{"Spelling", 296},{"Split", 297},{"SplitCells", 298},{"SQLServer", 299},
                {"Start1", 300},{"Start2", 301},{"Stop", 302},{"StoredProcedure", 303},{"Styles", 304},
                {"StyleSheet", 305},{"Subtotal", 306},{"SwitchWindows", 307},{"Symbol", 308},{"Table", 309},
                {"TableDesign", 310},{"TableOfContents", 311},{"TableProperties", 312},{"TDEffects", 313},{"TextBox", 314},
                {"TextFile", 315},{"TextWrapping", 316},{"Themes", 317},{"Thesaurus", 318},{"ThreeColumns", 319},
                {"Toolbox", 320},{"Tools", 321},{"TopBottomRules", 322},{"TrackChanges", 323},{"TrackingBalloons", 324},
                {"Translate", 325},{"TwoColumns", 326},{"Undo", 327},{"UngroupData", 328},{"UngroupObjects", 329},
                {"UpOneLevel", 330},{"User", 331},{"Users", 332},{"VerticalDirection", 333},{"Video", 334},
                {"ViewRuler", 335},{"Views", 336},{"VisualBasic", 337},{"Warning1", 338},{"Warning2", 339},
                {"WatchWindow", 340},{"Watermark", 341},{"WebForm1", 342},{"WebForm2", 343},{"WebGlobe", 344},
                {"WebLayout", 345},{"WebPage1", 346},{"WebPage2", 347},{"WhatIfAnalysis", 348},{"Wireless", 349},
                {"WordArt", 350},{"Workgroup", 351},{"XMLFile", 352},{"XMLSchema", 353},{"XSLTFile", 354},
                {"XYScatter", 355},{"Zoom", 356},{"ZoomToSelection", 357}
            };

            // 20-pixel table, with entries from 0 to 512. It adds finer-grained commands
            // (alignment variants, font controls, navigation steps), which shifts most numbers.
            // Arrange is 5 in the 32-pixel table but 25 here, so cell numbers can't be carried
            // from one size to another.
            ImageCollection20 = new Dictionary<string, int>
            {
                {"AcceptChanges", 0},{"AccessBackEnd", 1},{"ActualSize", 2},{"AddressBook", 3},{"AdvancedFilter", 4},
                {"Align", 5},{"AlignBoth", 6},{"AlignBottom", 7},{"AlignCenter", 8},{"AlignLeft", 9},
                {"AlignMiddle", 10},{"AlignRight", 11},{"AlignStretchHorizontal", 12},{"AlignStretchVertical", 13},{"AlignTextBottom", 14},
                {"AlignTextCenter", 15},{"AlignTextJustify", 16},{"AlignTextLeftJustify", 17},{"AlignTextMiddle", 18},{"AlignTextRightJustify", 19},
                {"AlignTextTop", 20},{"AligntoGrid", 21},{"AlignTop", 22},{"AngleClockwise", 23},{"AngleCounterclockwise", 24},
                {"Arrange", 25},{"ArrangeSideBySide", 26},{"ArrowRight", 27},{"AsianLayout", 28},{"Attachment", 29},
                {"AutoCheckForErrors", 30},{"AutoFit", 31},{"AutoSum", 32},{"Background", 33},{"Backup", 34},
                {"Barcode", 35},{"Bitmap", 36},{"BlankPage", 37},{"Blog", 38},{"Bold", 39},
                {"Book", 40},{"Bookmark", 41},{"Borders", 42},{"BringForward", 43},{"BringToFront", 44},
                {"BrowseStop", 45},{"Brush", 46},{"Bullets", 47},{"Cab1", 48},{"Cab2", 49},
                {"Calculation", 50},{"Calendar", 51},{"Cancel1", 52},{"Cancel2", 53},{"CaseSensitive", 54},
                {"CD", 55},{"CDMusic", 56},{"CellStyles", 57},{"Certificate", 58},{"CharacterBorder", 59},
                {"CharacterShading", 60},{"CharacterSpacing", 61},{"Chart", 62},{"ChartArea", 63},{"ChartBar", 64},
                {"ChartLine", 65},{"ChartPie", 66},{"CheckNames", 67},{"ClearBookmark", 68},{"ClearFilter", 69},
                {"ClearFormats", 70},{"ClearFormatting", 71},{"ClipArt", 72},{"Clock", 73},{"Close1", 74},
                {"Close2", 75},{"CloseAllItems", 76},{"ColorGallery1", 77},{"ColorGallery2", 78},{"ColorPicker", 79},
                {"Colors", 80},{"Columns", 81},{"ColumnWidth", 82},{"CombineRevisions", 83},{"Comma", 84},
                {"Compare", 85},{"CompareVersions", 86},{"CompleteOK1", 87},{"CompleteOK2", 88},{"Components", 89},
                {"CompressPictures", 90},{"Computer", 91},{"ConditionalFormatting", 92},{"Conflict", 93},{"Consolidate", 94},
                {"ConvertToText", 95},{"Copy", 96},{"CoverPage", 97},{"CreateWorkSpace", 98},{"Crop", 99},
                {"CrossReference", 100},{"CurrencyFormat", 101},{"CustomViews", 102},{"Cut", 103},{"Database", 104},
                {"DatasheetView", 105},{"Datatable", 106},{"DataValidation", 107},{"Date", 108},{"DateAndTime", 109},
                {"DatePicker", 110},{"DecreaseDecimal", 111},{"DecreaseFontSize", 112},{"DecreaseIndent", 113},{"DecreaseVerticalSpacing", 114},
                {"Delete", 115},{"DeleteCells", 116},{"DeleteColumn", 117},{"DeleteComment", 118},{"DeletePage", 119},
                {"DeleteRecord", 120},{"DeleteRow", 121},{"DeleteTable", 122},{"DesignMode", 123},{"Device", 124},
                {"DigitalSignature", 125},{"Distributed", 126},{"DocumentFragment", 127},{"DocumentPanel", 128},{"Draft", 129},
                {"DrawTable", 130},{"Edit", 131},{"EditBrightContrast", 132},{"EditComments", 133},{"Envelope1", 134},
                {"Envelope2", 135},{"Envelope3", 136},{"Equation", 137},{"Eraser", 138},{"Error", 139},
                {"ErrorChecking", 140},{"EvaluateFormula", 141},{"Event", 142},{"ExistingConnections", 143},{"Expand", 144},
                {"Export", 145},{"Favorites", 146},{"FillDown", 147},{"FillLeft", 148},{"FillRight", 149},
                {"FillTool", 150},{"FillUp", 151},{"Filter", 152},{"Find", 153},{"FindNext", 154},
                {"Finish", 155},{"FitToContents", 156},{"FlipHorizontal", 157},{"FlipVertical", 158},{"FolderClosed", 159},
                {"FolderOpen", 160},{"FollowUp", 161},{"Font", 162},{"FontColor", 163},{"FontSize", 164},
                {"Footer", 165},{"Form1", 166},{"Form2", 167},{"FormatAsTable", 168},{"FormatCells", 169},
                {"FormDesign", 170},{"Formula", 171},{"FreezePanes", 172},{"FromDatabase", 173},{"FromText", 174},
                {"FromWeb", 175},{"FullScreen", 176},{"FullScreenReading", 177},{"GanttAddBlankRow", 178},{"GanttAddTask", 179},
                {"GanttBarStyles", 180},{"GanttDeleteTask", 181},{"GanttGridColumns", 182},{"GanttLoadXml", 183},{"GanttMoveDown", 184},
                {"GanttMoveUp", 185},{"GanttProjectInfo", 186},{"GanttResources", 187},{"GanttSaveXml", 188},{"GanttScrollToTask", 189},
                {"GanttTaskInfo", 190},{"GanttTimeScale", 191},{"GanttWorkingTime", 192},{"Gears", 193},{"GoToBottom", 194},
                {"GoToFirstRow", 195},{"GoToLastRow", 196},{"GoToTop", 197},{"GraphBar", 198},{"GroupData", 199},
                {"GroupObjects", 200},{"Hand", 201},{"HardDrive", 202},{"Header", 203},{"HeaderAndFooter", 204},
                {"Height", 205},{"Help1", 206},{"Help2", 207},{"HideDetail", 208},{"HideWindow", 209},
                {"HighlightChanges", 210},{"HiglightText", 211},{"History", 212},{"Home", 213},{"HorizontalDirection", 214},
                {"Hyperlink", 215},{"Hyphenation", 216},{"Image", 217},{"Import", 218},{"IncreaseDecimal", 219},
                {"IncreaseFontSize", 220},{"IncreaseIndent", 221},{"IncreaseVerticalSpacing", 222},{"Info1", 223},{"Info2", 224},
                {"InsertAbove", 225},{"InsertBelow", 226},{"InsertCaption", 227},{"InsertCells", 228},{"InsertCitation", 229},
                {"InsertClause", 230},{"InsertColumn", 231},{"InsertFootnote", 232},{"InsertLeft", 233},{"InsertObject", 234},
                {"InsertRight", 235},{"InsertSheet", 236},{"InsertSnippet", 237},{"InspectDocument", 238},{"Install", 239},
                {"InternetFax", 240},{"Italic", 241},{"KeyProtected", 242},{"Keys", 243},{"Landscape", 244},
                {"LayoutView", 245},{"LeftColumn", 246},{"Legend", 247},{"LineNumbers", 248},{"LineSpacing", 249},
                {"Macros", 250},{"Margins", 251},{"MarkAsFinal", 252},{"MarkCitation", 253},{"MarkEntry", 254},
                {"Maybe", 255},{"MergeAndCenter", 256},{"MergeCells", 257},{"Monitor", 258},{"Movie", 259},
                {"MultipleItems", 260},{"NameManager", 261},{"NavigationBack", 262},{"NavigationForward", 263},{"Network", 264},
                {"New", 265},{"NewComment", 266},{"NewEmail", 267},{"NewFolder", 268},{"NewPage", 269},
                {"NewRecord", 270},{"NewReport", 271},{"NewRow", 272},{"NewTable", 273},{"NewWindow", 274},
                {"NextBookmark", 275},{"NextComment", 276},{"NextPage", 277},{"NextRevision", 278},{"Next_16", 279},
                {"None", 280},{"NormalView", 281},{"NotePad1", 282},{"Notepad2", 283},{"Numeric", 284},
                {"Objects", 285},{"OneColumn", 286},{"OnePage", 287},{"Open", 288},{"Options", 289},
                {"Orientation", 290},{"OtherCharts", 291},{"OtherOptions", 292},{"OutLine", 293},{"OutlineGroup", 294},
                {"OutlineNumbering", 295},{"OutLineSubtotals", 296},{"OutLineUngroup", 297},{"PageBorders", 298},{"PageBreakPreview", 299},
                {"PageBreaks", 300},{"PageColor", 301},{"PageLayoutView", 302},{"PageNumber", 303},{"PageWidth", 304},
                {"Paragraph", 305},{"Paste", 306},{"Pause1", 307},{"Pause2", 308},{"Percentage", 309},
                {"Phone", 310},{"Photo", 311},{"PhotoAlbum", 312},{"Picture", 313},{"PivotTable", 314},
                {"Portrait", 315},{"Position", 316},{"Previous", 317},{"PreviousBookmark", 318},{"PreviousComment", 319},
                {"PreviousPage", 320},{"PreviousRevision", 321},{"Print", 322},{"PrintArea", 323},{"PrintLayout", 324},
                {"PrintPreview", 325},{"PrintSetup", 326},{"PrintTitles", 327},{"Property", 328},{"Protect1", 329},
                {"Protect2", 330},{"ProtectSheet", 331},{"ProtectWorkBook", 332},{"Publish", 333},{"QueryDesign", 334},
                {"QueryWizard", 335},{"Question", 336},{"QuickParts", 337},{"QuickPrint", 338},{"ReapplyFilter", 339},
                {"RecentDocuments", 340},{"RecordDot", 341},{"Redo", 342},{"Refresh", 343},{"RefreshAll", 344},
                {"RejectChanges", 345},{"Relationships", 346},{"RemoveArrows", 347},{"RemoveDuplicates", 348},{"Rename", 349},
                {"Repair", 350},{"Repeat", 351},{"RepeatHeadingRows", 352},{"ReplaceAll", 353},{"Report", 354},
                {"ReportDesign", 355},{"Research", 356},{"ResetPictures", 357},{"ResetWindowPosition", 358},{"Resize", 359},
                {"Resources", 360},{"RestrictPermission", 361},{"Retry", 362},{"Revert", 363},{"RightColumn", 364},
                {"Rotate", 365},{"RotateLeft", 366},{"RotateRight", 367},{"RowHeight", 368},{"Run", 369},
                {"RunFilter", 370},{"RunPause", 371},{"RunScript", 372},{"Save", 373},{"SaveAll", 374},
                {"SaveAs", 375},{"SaveWorkspace", 376},{"Scale", 377},{"SchCategorize", 378},{"SchColor", 379},
                {"SchContacts", 380},{"SchDay", 381},{"SchDeleteAppointment", 382},{"SchHighImportance", 383},{"SchLowImportance", 384},
                {"SchMonth", 385},{"SchNewAppointment", 386},{"SchNewItems", 387},{"SchNewRecurringApp", 388},{"SchNextSevenDays", 389},
                {"SchPrivate", 390},{"SchRecurrence", 391},{"SchReminderWindow", 392},{"SchSaveCalendar", 393},{"SchTimeScale", 394},
                {"SchToday", 395},{"SchView", 396},{"SchWeek", 397},{"SchWorkingHours", 398},{"SchWorkWeek", 399},
                {"Script1", 400},{"Script2", 401},{"Script3", 402},{"Search1", 403},{"Search2", 404},
                {"SearchWeb", 405},{"Security", 406},{"Select", 407},{"Send", 408},{"SendMail", 409},
                {"SendToBack", 410},{"Server", 411},{"SetLanguage", 412},{"Settings", 413},{"Setup", 414},
                {"ShadowEffects", 415},{"Shapes", 416},{"ShareWorkBook", 417},{"ShowDetails", 418},{"ShowFormulas", 419},
                {"ShowGridLines1", 420},{"ShowGridLines2", 421},{"ShowMarkup", 422},{"SidebySide", 423},{"SignatureLine", 424},
                {"Size", 425},{"SmartArt", 426},{"Snippet", 427},{"Sort", 428},{"SortAndFilter", 429},
                {"SortAscending", 430},{"SortDescending", 431},{"Sound", 432},{"Space", 433},{"Spelling", 434},
                {"Split", 435},{"SplitCells", 436},{"SQLServer", 437},{"Start1", 438},{"Start2", 439},
                {"Stop", 440},{"StoredProcedure", 441},{"StrikeThrough", 442},{"Structure", 443},{"Styles", 444},
                {"StyleSheet", 445},{"Subscript", 446},{"Subtotal", 447},{"Superscript", 448},{"SwitchWindows", 449},
                {"Symbol", 450},{"Synchronize", 451},{"SynchronizeList", 452},{"SynchronousScrolling", 453},{"Table", 454},
                {"TableDesign", 455},{"TableOfContents", 456},{"TableProperties", 457},{"TDEffects", 458},{"TextBox", 459},
                {"TextFile", 460},{"TextWrapping", 461},{"Themes", 462},{"Thesaurus", 463},{"ThreeColumns", 464},
                {"Time", 465},{"Toolbox", 466},{"Tools", 467},{"TopBottomRules", 468},{"TraceDependents", 469},
                {"TraceError", 470},{"TracePrecendence", 471},{"TrackChanges", 472},{"TrackingBalloons", 473},{"Translate", 474},
                {"TwoColumns", 475},{"Underline", 476},{"Undo", 477},{"UngroupData", 478},{"UngroupObjects", 479},
                {"UnhideWindow", 480},{"UpOneLevel", 481},{"User", 482},{"Users", 483},{"VerticalDirection", 484},
                {"Video", 485},{"ViewRuler", 486},{"Views", 487},{"VisualBasic", 488},{"Warning1", 489},
                {"Warning2", 490},{"WatchWindow", 491},{"Watermark", 492},{"WebForm1", 493},{"WebForm2", 494},
                {"WebGlobe", 495},{"WebLayout", 496},{"WebPage1", 497},{"WebPage2", 498},{"WhatIfAnalysis", 499},
                {"Width", 500},{"Wireless", 501},{"WordArt", 502},{"Workgroup", 503},{"XMLFile", 504},
                {"XMLSchema", 505},{"XSLTFile", 506},{"XYScatter", 507},{"Zoom", 508},{"ZoomIn", 509},
                {"ZoomOut", 510},{"ZoomToFit", 511},{"ZoomToSelection", 512}
            };

            // 16-pixel table and the last stop of GetImage's name lookup. A name missing here and
            // from every larger table the size reached makes GetImage return null.
            ImageCollection16 = new Dictionary<string, int>
            {
                {"AcceptChanges", 0},{"AccessBackEnd", 1},{"ActualSize", 2},{"AddressBook", 3},{"AdvancedFilter", 4},
                {"Align", 5},{"AlignBoth", 6},{"AlignBottom", 7},{"AlignCenter", 8},{"AlignLeft", 9},
                {"AlignMiddle", 10},{"AlignRight", 11},{"AlignStretchHorizontal", 12},{"AlignStretchVertical", 13},{"AlignTextBottom", 14},
                {"AlignTextCenter", 15},{"AlignTextJustify", 16},{"AlignTextLeftJustify", 17},{"AlignTextMiddle", 18},{"AlignTextRightJustify", 19},
                {"AlignTextTop", 20},{"AligntoGrid", 21},{"AlignTop", 22},{"AngleClockwise", 23},{"AngleCounterclockwise", 24},
                {"Arrange", 25},{"ArrangeSideBySide", 26},{"ArrowRight", 27},{"AsianLayout", 28},{"Attachment", 29},
                {"AutoCheckForErrors", 30},{"AutoFit", 31},{"AutoSum", 32},{"Background", 33},{"Backup", 34},
                {"Barcode", 35},{"Bitmap", 36},{"BlankPage", 37},{"Blog", 38},{"Bold", 39},
                {"Book", 40},{"Bookmark", 41},{"Borders", 42},{"BringForward", 43},{"BringToFront", 44},
                {"BrowseStop", 45},{"Brush", 46},{"Bullets", 47},{"Cab1", 48},{"Cab2", 49},
                {"Calculation", 50},{"Calendar", 51},{"Cancel1", 52},{"Cancel2", 53},{"CaseSensitive", 54},
                {"CD", 55},{"CDMusic", 56},{"CellStyles", 57},{"Certificate", 58},{"CharacterBorder", 59},
                {"CharacterShading", 60},{"CharacterSpacing", 61},{"Chart", 62},{"ChartArea", 63},{"ChartBar", 64},
                {"ChartLine", 65},{"ChartPie", 66},{"CheckNames", 67},{"ClearBookmark", 68},{"ClearFilter", 69},
                {"ClearFormats", 70},{"ClearFormatting", 71},{"ClipArt", 72},{"Clock", 73},{"Close1", 74},
                {"Close2", 75},{"CloseAllItems", 76},{"ColorGallery1", 77},{"ColorGallery2", 78},{"ColorPicker", 79},
                {"Colors", 80},{"Columns", 81},{"ColumnWidth", 82},{"CombineRevisions", 83},{"Comma", 84},
                {"Compare", 85},{"CompareVersions", 86},{"CompleteOK1", 87},{"CompleteOK2", 88},{"Components", 89},
                {"CompressPictures", 90},{"Computer", 91},{"ConditionalFormatting", 92},{"Conflict", 93},{"Consolidate", 94},
                {"ConvertToText", 95},{"Copy", 96},{"CoverPage", 97},{"CreateWorkSpace", 98},{"Crop", 99},
                {"CrossReference", 100},{"CurrencyFormat", 101},{"CustomViews", 102},{"Cut", 103},{"Database", 104},
                {"DatasheetView", 105},{"Datatable", 106},{"DataValidation", 107},{"Date", 108},{"DateAndTime", 109},
                {"DatePicker", 110},{"DecreaseDecimal", 111},{"DecreaseFontSize", 112},{"DecreaseIndent", 113},{"DecreaseVerticalSpacing", 114},
                {"Delete", 115},{"DeleteCells", 116},{"DeleteColumn", 117},{"DeleteComment", 118},{"DeletePage", 119},
                {"DeleteRecord", 120},{"DeleteRow", 121},{"DeleteTable", 122},{"DesignMode", 123},{"Device", 124},
                {"DigitalSignature", 125},{"Distributed", 126},{"DocumentFragment", 127},{"DocumentPanel", 128},{"Draft", 129},
                {"DrawTable", 130},{"Edit", 131},{"EditBrightContrast", 132},{"EditComments", 133},{"Envelope1", 134},
                {"Envelope2", 135},{"Envelope3", 136},{"Equation", 137},{"Eraser", 138},{"Error", 139},
                {"ErrorChecking", 140},{"EvaluateFormula", 141},{"Event", 142},{"ExistingConnections", 143},{"Expand", 144},
                {"Export", 145},{"Favorites", 146},{"FillDown", 147},{"FillLeft", 148},{"FillRight", 149},
                {"FillTool", 150},{"FillUp", 151},{"Filter", 152},{"Find", 153},{"FindNext", 154},
                {"Finish", 155},{"FitToContents", 156},{"FlipHorizontal", 157},{"FlipVertical", 158},{"FolderClosed", 159},
                {"FolderOpen", 160},{"FollowUp", 161},{"Font", 162},{"FontColor", 163},{"FontSize", 164},
                {"Footer", 165},{"Form1", 166},{"Form2", 167},{"FormatAsTable", 168},{"FormatCells", 169},
                {"FormDesign", 170},{"Formula", 171},{"FreezePanes", 172},{"FromDatabase", 173},{"FromText", 174},
                {"FromWeb", 175},{"FullScreen", 176},{"FullScreenReading", 177},{"GanttAddBlankRow", 178},{"GanttAddTask", 179},
                {"GanttBarStyles", 180},{"GanttDeleteTask", 181},{"GanttGridColumns", 182},{"GanttLoadXml", 183},{"GanttMoveDown", 184},
                {"GanttMoveUp", 185},{"GanttProjectInfo", 186},{"GanttResources", 187},{"GanttSaveXml", 188},{"GanttScrollToTask", 189},
                {"GanttTaskInfo", 190},{"GanttTimeScale", 191},{"GanttWorkingTime", 192},{"Gears", 193},{"GoToBottom", 194},
                {"GoToFirstRow", 195},{"GoToLastRow", 196},{"GoToTop", 197},{"GraphBar", 198},{"GroupData", 199},
                {"GroupObjects", 200},{"Hand", 201},{"HardDrive", 202},{"Header", 203},{"HeaderAndFooter", 204},
                {"Height", 205},{"Help1", 206},{"Help2", 207},{"HideDetail", 208},{"HideWindow", 209},
                {"HighlightChanges", 210},{"HiglightText", 211},{"History", 212},{"Home", 213},{"HorizontalDirection", 214},
                {"Hyperlink", 215},{"Hyphenation", 216},{"Image", 217},{"Import", 218},{"IncreaseDecimal", 219},
                {"IncreaseFontSize", 220},{"IncreaseIndent", 221},{"IncreaseVerticalSpacing", 222},{"Info1", 223},{"Info2", 224},
                {"InsertAbove", 225},{"InsertBelow", 226},{"InsertCaption", 227},{"InsertCells", 228},{"InsertCitation", 229},
                {"InsertClause", 230},{"InsertColumn", 231},{"InsertFootnote", 232},{"InsertLeft", 233},{"InsertObject", 234},
                {"InsertRight", 235},{"InsertSheet", 236},{"InsertSnippet", 237},{"InspectDocument", 238},{"Install", 239},
                {"InternetFax", 240},{"Italic", 241},{"KeyProtected", 242},{"Keys", 243},{"Landscape", 244},
                {"LayoutView", 245},{"LeftColumn", 246},{"Legend", 247},{"LineNumbers", 248},{"LineSpacing", 249},
                {"Macros", 250},{"Margins", 251},{"MarkAsFinal", 252},{"MarkCitation", 253},{"MarkEntry", 254},
                {"Maybe", 255},{"MergeAndCenter", 256},{"MergeCells", 257},{"Monitor", 258},{"Movie", 259},
                {"MultipleItems", 260},{"NameManager", 261},{"NavigationBack", 262},{"NavigationForward", 263},{"Network", 264},
                {"New", 265},{"NewComment", 266},{"NewEmail", 267},{"NewFolder", 268},{"NewPage", 269},
                {"NewRecord", 270},{"NewReport", 271},{"NewRow", 272},{"NewTable", 273},{"NewWindow", 274},
                {"NextBookmark", 275},{"NextComment", 276},{"NextPage", 277},{"NextRevision", 278},{"Next_16", 279},
                {"None", 280},{"NormalView", 281},{"NotePad1", 282},{"Notepad2", 283},{"Numeric", 284},
                {"Objects", 285},{"OneColumn", 286},{"OnePage", 287},{"Open", 288},{"Options", 289},
                {"Orientation", 290},{"OtherCharts", 291},{"OtherOptions", 292},{"OutLine", 293},{"OutlineGroup", 294},
                {"OutlineNumbering", 295},{"OutLineSubtotals", 296},{"OutLineUngroup", 297},{"PageBorders", 298},{"PageBreakPreview", 299},
                {"PageBreaks", 300},{"PageColor", 301},{"PageLayoutView", 302},{"PageNumber", 303},{"PageWidth", 304},
                {"Paragraph", 305},{"Paste", 306},{"Pause1", 307},{"Pause2", 308},{"Percentage", 309},
                {"Phone", 310},{"Photo", 311},{"PhotoAlbum", 312},{"Picture", 313},{"PivotTable", 314},
                {"Portrait", 315},{"Position", 316},{"Previous", 317},{"PreviousBookmark", 318},{"PreviousComment", 319},
                {"PreviousPage", 320},{"PreviousRevision", 321},{"Print", 322},{"PrintArea", 323},{"PrintLayout", 324},
                {"PrintPreview", 325},{"PrintSetup", 326},{"PrintTitles", 327},{"Property", 328},{"Protect1", 329},
                {"Protect2", 330},{"ProtectSheet", 331},{"ProtectWorkBook", 332},{"Publish", 333},{"QueryDesign", 334},
                {"QueryWizard", 335},{"Question", 336},{"QuickParts", 337},{"QuickPrint", 338},{"ReapplyFilter", 339},
                {"RecentDocuments", 340},{"RecordDot", 341},{"Redo", 342},{"Refresh", 343},{"RefreshAll", 344},
                {"RejectChanges", 345},{"Relationships", 346},{"RemoveArrows", 347},{"RemoveDuplicates", 348},{"Rename", 349},
                {"Repair", 350},{"Repeat", 351},{"RepeatHeadingRows", 352},{"ReplaceAll", 353},{"Report", 354},
                {"ReportDesign", 355},{"Research", 356},{"ResetPictures", 357},{"ResetWindowPosition", 358},{"Resize", 359},
                {"Resources", 360},{"RestrictPermission", 361},{"Retry", 362},{"Revert", 363},{"RightColumn", 364},
                {"Rotate", 365},{"RotateLeft", 366},{"RotateRight", 367},{"RowHeight", 368},{"Run", 369},
                {"RunFilter", 370},{"RunPause", 371},{"RunScript", 372},{"Save", 373},{"SaveAll", 374},
                {"SaveAs", 375},{"SaveWorkspace", 376},{"Scale", 377},{"SchCategorize", 378},{"SchColor", 379},
                {"SchContacts", 380},{"SchDay", 381},{"SchDeleteAppointment", 382},{"SchHighImportance", 383},{"SchLowImportance", 384},
                {"SchMonth", 385},{"SchNewAppointment", 386},{"SchNewItems", 387},{"SchNewRecurringApp", 388},{"SchNextSevenDays", 389},
                {"SchPrivate", 390},{"SchRecurrence", 391},{"SchReminderWindow", 392},{"SchSaveCalendar", 393},{"SchTimeScale", 394},
                {"SchToday", 395},{"SchView", 396},{"SchWeek", 397},{"SchWorkingHours", 398},{"SchWorkWeek", 399},
                {"Script1", 400},{"Script2", 401},{"Script3", 402},{"Search1", 403},{"Search2", 404},
                {"SearchWeb", 405},{"Security", 406},{"Select", 407},{"Send", 408},{"SendMail", 409},
                {"SendToBack", 410},{"Server", 411},{"SetLanguage", 412},{"Settings", 413},{"Setup", 414},
                {"ShadowEffects", 415},{"Shapes", 416},{"ShareWorkBook", 417},{"ShowDetails", 418},{"ShowFormulas", 419},
                {"ShowGridLines1", 420},{"ShowGridLines2", 421},{"ShowMarkup", 422},{"SidebySide", 423},{"SignatureLine", 424},
                {"Size", 425},{"SmartArt", 426},{"Snippet", 427},{"Sort", 428},{"SortAndFilter", 429},
                {"SortAscending", 430},{"SortDescending", 431},{"Sound", 432},{"Space", 433},{"Spelling", 434},
                {"Split", 435},{"SplitCells", 436},{"SQLServer", 437},{"Start1", 438},{"Start2", 439},
                {"Stop", 440},{"StoredProcedure", 441},{"StrikeThrough", 442},{"Structure", 443},{"Styles", 444},
                {"StyleSheet", 445},{"Subscript", 446},{"Subtotal", 447},{"Superscript", 448},{"SwitchWindows", 449},
                {"Symbol", 450},{"Synchronize", 451},{"SynchronizeList", 452},{"SynchronousScrolling", 453},{"Table", 454},
                {"TableDesign", 455},{"TableOfContents", 456},{"TableProperties", 457},{"TDEffects", 458},{"TextBox", 459},
                {"TextFile", 460},{"TextWrapping", 461},{"Themes", 462},{"Thesaurus", 463},{"ThreeColumns", 464},
                {"Time", 465},{"Toolbox", 466},{"Tools", 467},{"TopBottomRules", 468},{"TraceDependents", 469},
                {"TraceError", 470},{"TracePrecendence", 471},{"TrackChanges", 472},{"TrackingBalloons", 473},{"Translate", 474},
                {"TwoColumns", 475},{"Underline", 476},{"Undo", 477},{"UngroupData", 478},{"UngroupObjects", 479},
                {"UnhideWindow", 480},{"UpOneLevel", 481},{"User", 482},{"Users", 483},{"VerticalDirection", 484},
                {"Video", 485},{"ViewRuler", 486},{"Views", 487},{"VisualBasic", 488},{"Warning1", 489},
                {"Warning2", 490},{"WatchWindow", 491},{"Watermark", 492},{"WebForm1", 493},{"WebForm2", 494},
                {"WebGlobe", 495},{"WebLayout", 496},{"WebPage1", 497},{"WebPage2", 498},{"WhatIfAnalysis", 499},
                {"Width", 500},{"Wireless", 501},{"WordArt", 502},{"Workgroup", 503},{"XMLFile", 504},
                {"XMLSchema", 505},{"XSLTFile", 506},{"XYScatter", 507},{"Zoom", 508},{"ZoomIn", 509},
                {"ZoomOut", 510},{"ZoomToFit", 511},{"ZoomToSelection", 512}
            };
        }

        /// <summary>
        /// Returns a new size×size bitmap for a preset icon, or null when a key is given but none
        /// of the tables that size reaches contains it. With a non-empty key the index argument is
        /// ignored and replaced by the matching table's cell number. With a null or empty key,
        /// index is taken as is and size alone picks the sheet. The caller owns the returned
        /// bitmap.
        /// </summary>
        public static Image? GetImage(int size, string? key, int index, bool isDarkTheme)
        {
            // Cell size of the sheet to cut from. It starts as the request and is lowered to the
            // size of whichever table matched, so a 24-pixel request whose name exists only at 20
            // pixels cuts a 20-pixel cell and scales it up to 24.
            var imageSize = size;

            // The name lookup runs only for a non-empty key. Otherwise the caller's index is
            // treated as a cell number in whichever sheet the size selects further down.
            if (!string.IsNullOrEmpty(key))
            {
                // Tracks whether any table has matched yet. Each later step runs only while this
                // is still false, so the first and largest hit wins.
                var ok = false;

                // Only sizes above 48 consult the 64-pixel table. On a hit, imageSize keeps the
                // requested size, which is still above 48 and so later selects the 64-pixel sheet.
                if (size > 48)
                {
                    // TryGetValue writes 0 to index on a miss, so a failed lookup overwrites the
                    // caller's index. The cascade then either replaces it with a later hit or
                    // returns null, so that 0 is never drawn.
                    ok = ImageCollection64.TryGetValue(key, out index);
                }

                // Sizes of 33 and up reach the 48-pixel table, directly for 33 to 48 or after a
                // 64-pixel miss. Example: size 64 with key Zoom misses the 64-pixel table, finds
                // 356 here and sets imageSize to 48, so a 48-pixel cell is scaled up to 64.
                if (ok == false && size > 32)
                {
                    ok = ImageCollection48.TryGetValue(key, out index);

                    // Records the matched table's cell size so that the sheet chosen below is the
                    // one these cell numbers refer to.
                    if (ok)
                    {
                        imageSize = 48;
                    }
                }

                // Sizes of 21 and up reach the 32-pixel table. A 24-pixel request for Save gets
                // 244 here, and a 32-pixel cell is scaled down to 24.
                if (ok == false && size > 20)
                {
                    ok = ImageCollection32.TryGetValue(key, out index);

                    // Lowers imageSize to 32 for a request such as 40 that matched here, so the
                    // 32-pixel sheet is used instead of the 48-pixel one the raw size would pick.
                    if (ok)
                    {
                        imageSize = 32;
                    }
                }

                // Sizes of 17 and up reach the 20-pixel table. Example: size 40 with key Bold
                // misses the 48- and 32-pixel tables, because Bold exists only at 20 and 16, and
                // then finds 39 here.
                if (ok == false && size > 16)
                {
                    ok = ImageCollection20.TryGetValue(key, out index);

                    // A hit here means a 20-pixel cell will be scaled to whatever size was asked,
                    // for example up to 40 in the Bold case.
                    if (ok)
                    {
                        imageSize = 20;
                    }
                }

                // The 16-pixel table is tried for every size. Requests of 16 or less look only
                // here, and larger requests fall back to it when no bigger table had the name.
                if (ok == false)
                {
                    ok = ImageCollection16.TryGetValue(key, out index);

                    // A larger request that reaches this point is served by a 16-pixel cell scaled
                    // up to the requested size.
                    if (ok)
                    {
                        imageSize = 16;
                    }
                }

                // No table matched. Returning null here keeps the method from drawing whatever the
                // failed lookups left in index.
                if (ok == false)
                {
                    return null;
                }
            }

            // Maps the cell size onto one of five sheets by range, and sets imageSize to that
            // sheet's exact cell size, which the column arithmetic below depends on. Without a
            // key, this is where the requested size alone decides: 24 selects the 32-pixel sheet
            // and 10 selects the 16-pixel sheet.
            Image? src = null;
            if (imageSize <= 16)
            {
                // The theme flag only chooses between the dark and light sheet of one size. The
                // same cell number is used for either, so both sheets of a size must share one
                // layout.
                src = isDarkTheme
                          ? DarkThemeImage16Source
                          : LightThemeImage16Source;
                // Setting the size exactly matters for requests without a key: a size of 10 would
                // otherwise make the column count Width/10 and address the wrong cells.
                imageSize = 16;
            }
            else if (imageSize <= 20)
            {
                // The dark or light 20-pixel sheet, for cell sizes 17 to 20.
                src = isDarkTheme
                          ? DarkThemeImage20Source
                          : LightThemeImage20Source;
                // A key-less request of 18 becomes 20 here, so the cell is read at 20 pixels and
                // shrunk to 18.
                imageSize = 20;
            }
            else if (imageSize <= 32)
            {
                // The 32-pixel sheet, for cell sizes 21 to 32.
                src = isDarkTheme
                          ? DarkThemeImage32Source
                          : LightThemeImage32Source;
                // A key-less request of 24 becomes 32 here, so a 32-pixel cell is shrunk to 24.
                imageSize = 32;
            }
            else if (imageSize <= 48)
            {
                // The 48-pixel sheet, for cell sizes 33 to 48.
                src = isDarkTheme
                          ? DarkThemeImage48Source
                          : LightThemeImage48Source;
                // A key-less request of 40 becomes 48 here, so a 48-pixel cell is shrunk to 40.
                imageSize = 48;
            }
            else
            {
                // Everything above 48 lands on the 64-pixel sheet, including a 64-pixel table hit
                // where imageSize still holds the request, say 100.
                src = isDarkTheme
                          ? DarkThemeImage64Source
                          : LightThemeImage64Source;
                // Resetting to 64 turns that 100 back into the sheet's real cell size before the
                // cell position is computed.
                imageSize = 64;
            }
            // The destination covers the whole output bitmap, so DrawImage stretches or shrinks
            // the imageSize cell to size pixels whenever the two differ.
            var newimageSize = new Rectangle(0, 0, size, size);
            // Number of cells per sheet row. Integer division drops any pixels left over at the
            // right edge that don't make up a whole cell.
            int num2 = src!.Width / imageSize;
            // Splits the cell number row by row. Example: on a sheet 320 pixels wide with 32-pixel
            // cells, 10 cells fit per row, so index 244 sits at column 4, row 24, and the source
            // square starts at (128, 768).
            int x = index % num2;
            int y = index / num2;
            // A new 32-bit ARGB bitmap per call keeps the icon's transparency and leaves the
            // cached sheet unchanged. Bitmap rejects a width or height of zero or less with an
            // ArgumentException.
            var image = new Bitmap(size, size, PixelFormat.Format32bppArgb);

            // The Graphics object is disposed when the block ends. The bitmap itself is not
            // disposed, because it is returned.
            using (var graphics = Graphics.FromImage(image))
            {
                // The source square is given in pixel units from its top-left corner (column and
                // row times the cell size), and DrawImage scales it into the destination
                // rectangle.
                graphics.DrawImage(src, newimageSize, x * imageSize, y * imageSize,
                                   imageSize, imageSize, GraphicsUnit.Pixel);
            }

            // Ownership of the new bitmap passes to the caller, who must dispose it. Each call
            // allocates a fresh one, even for the same icon.
            return image;
        }

        /// <summary>
        /// Lazy getter. The first read loads the sheet and stores it in the backing field, and
        /// later reads return that cached instance. The nine other sheet properties below follow
        /// the same pattern, each with its own file name and field.
        /// </summary>
        private static Image DarkThemeImage16Source
        {
            get
            {
                // ??= assigns only while the field is null. If ImageUtil.LoadImage returned null,
                // the field would stay null and the next read would call it again.
                _DarkThemeImage16Source ??= ImageUtil.LoadImage("16_DarkTheme.png");

                return _DarkThemeImage16Source;
            }
        }

        /// <summary>
        /// Dark 20-pixel sheet, read by GetImage for cell sizes 17 to 20 when the dark theme is
        /// asked for.
        /// </summary>
        private static Image DarkThemeImage20Source
        {
            get
            {
                _DarkThemeImage20Source ??= ImageUtil.LoadImage("20_DarkTheme.png");

                return _DarkThemeImage20Source;
            }
        }

        /// <summary>
        /// Dark 32-pixel sheet, read by GetImage for cell sizes 21 to 32 in the dark theme.
        /// </summary>
        private static Image DarkThemeImage32Source
        {
            get
            {
                _DarkThemeImage32Source ??= ImageUtil.LoadImage("32_DarkTheme.png");

                return _DarkThemeImage32Source;
            }
        }

        /// <summary>
        /// Dark 48-pixel sheet, read only by GetImage, for cell sizes 33 to 48.
        /// </summary>
        private static Image DarkThemeImage48Source
        {
            get
            {
                _DarkThemeImage48Source ??= ImageUtil.LoadImage("48_DarkTheme.png");

                return _DarkThemeImage48Source;
            }
        }

        /// <summary>
        /// Dark 64-pixel sheet, read only by GetImage, for cell sizes above 48.
        /// </summary>
        private static Image DarkThemeImage64Source
        {
            get
            {
                _DarkThemeImage64Source ??= ImageUtil.LoadImage("64_DarkTheme.png");

                return _DarkThemeImage64Source;
            }
        }

        /// <summary>
        /// Light 16-pixel sheet, shared by GetImage and Create16Icon, so whichever runs first
        /// triggers the load.
        /// </summary>
        private static Image LightThemeImage16Source
        {
            get
            {
                _LightThemeImage16Source ??= ImageUtil.LoadImage("16_LightTheme.png");

                return _LightThemeImage16Source;
            }
        }

        /// <summary>
        /// Light 20-pixel sheet, shared by GetImage and Create20Icon.
        /// </summary>
        private static Image LightThemeImage20Source
        {
            get
            {
                _LightThemeImage20Source ??= ImageUtil.LoadImage("20_LightTheme.png");

                return _LightThemeImage20Source;
            }
        }

        /// <summary>
        /// Light 32-pixel sheet, shared by GetImage and Create32Icon.
        /// </summary>
        private static Image LightThemeImage32Source
        {
            get
            {
                _LightThemeImage32Source ??= ImageUtil.LoadImage("32_LightTheme.png");

                return _LightThemeImage32Source;
            }
        }

        /// <summary>
        /// Light 48-pixel sheet, read only by GetImage.
        /// </summary>
        private static Image LightThemeImage48Source
        {
            get
            {
                _LightThemeImage48Source ??= ImageUtil.LoadImage("48_LightTheme.png");

                return _LightThemeImage48Source;
            }
        }

        /// <summary>
        /// Light 64-pixel sheet, read only by GetImage.
        /// </summary>
        private static Image LightThemeImage64Source
        {
            get
            {
                _LightThemeImage64Source ??= ImageUtil.LoadImage("64_LightTheme.png");

                return _LightThemeImage64Source;
            }
        }

        /// <summary>
        /// Copies cell index from the light 32-pixel sheet into a new 32×32 bitmap, with no
        /// scaling, no name lookup and no dark theme. index is a raw cell number, so it must follow
        /// the 32-pixel numbering (as in ImageCollection32) rather than another size's table.
        /// </summary>
        internal static Image Create32Icon(int index)
        {
            // Reads the property once, so the lazy load happens at most here and the same instance
            // serves both the width and the drawing.
            Image lightThemeImage32Source = LightThemeImage32Source;
            // Cells per row, the same arithmetic as in GetImage but with the cell size fixed at
            // 32.
            var num = lightThemeImage32Source.Width / 32;
            // Example: with 10 cells per row, index 25 is column 5, row 2, so the source square
            // starts at (160, 64).
            int x = index % num;
            var y = index / num;
            // Fixed 32×32 ARGB output. The caller owns it and must dispose it.
            var image = new Bitmap(32, 32, PixelFormat.Format32bppArgb);

            // Only the Graphics object is disposed here. The bitmap is returned.
            using (var graphics = Graphics.FromImage(image))
            {
                // s_Image32Size matches the 32×32 source square, so the pixels are copied one to
                // one.
                graphics.DrawImage(lightThemeImage32Source, s_Image32Size, x * 32, y * 32,
                                   32, 32, GraphicsUnit.Pixel);
            }

            return image;
        }

        /// <summary>
        /// Same as Create32Icon, but for the light 20-pixel sheet. index must follow the 20-pixel
        /// numbering, where a name can sit at a different number: Copy is 96 here but 55 at 32
        /// pixels.
        /// </summary>
        internal static Image Create20Icon(int index)
        {
            Image lightThemeImage20Source = LightThemeImage20Source;
            // Cells per row of the 20-pixel sheet.
            var num = lightThemeImage20Source.Width / 20;
            // Example: with 16 cells per row, index 39 is column 7, row 2, so the source square
            // starts at (140, 40).
            int x = index % num;
            var y = index / num;
            // Fixed 20×20 ARGB output, owned by the caller.
            var image = new Bitmap(20, 20, PixelFormat.Format32bppArgb);

            using (var graphics = Graphics.FromImage(image))
            {
                // Source and destination are both 20×20, so nothing is scaled.
                graphics.DrawImage(lightThemeImage20Source, s_Image20Size, x * 20, y * 20,
                                   20, 20, GraphicsUnit.Pixel);
            }

            return image;
        }

        /// <summary>
        /// Light 16-pixel version of the same routine. As the smallest preset size it never scales,
        /// and its index follows the 16-pixel numbering.
        /// </summary>
        internal static Image Create16Icon(int index)
        {
            Image lightThemeImage16Source = LightThemeImage16Source;
            // Cells per row of the 16-pixel sheet.
            var num = lightThemeImage16Source.Width / 16;
            // Example: with 20 cells per row, index 512 is column 12, row 25, so the source square
            // starts at (192, 400).
            int x = index % num;
            var y = index / num;
            // Fixed 16×16 ARGB output, owned by the caller.
            var image = new Bitmap(16, 16, PixelFormat.Format32bppArgb);

            using (var graphics = Graphics.FromImage(image))
            {
                // Copies the 16×16 source square one to one into s_Image16Size.
                graphics.DrawImage(lightThemeImage16Source, s_Image16Size,
                                   x * 16, y * 16, 16, 16, GraphicsUnit.Pixel);
            }

            return image;
        }

        /// <summary>
        /// Public, but inside an internal class and hidden from editors. Returns one image per name
        /// of the 16, 20 or 32 table, keyed by that name, or null for any other size.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Dictionary<string, Image>? GetImages(int size)
        {
            // Stays null unless size is exactly 16, 20 or 32. The 48 and 64 tables, and in-between
            // values such as 24, are not served here.
            Dictionary<string, int>? imageCollection = null;
            switch (size)
            {
            // Only exact matches count: no rounding to the nearest size happens, unlike GetImage.
            case 16:
                imageCollection = ImageCollection16;
                break;
            case 20:
                imageCollection = ImageCollection20;
                break;
            case 32:
                imageCollection = ImageCollection32;
                break;
            }

            // Returns null, not an empty dictionary, for an unmapped size or a table with no
            // entries.
            if (imageCollection == null || imageCollection is {Count: 0})
            {
                return null;
            }

            // A new dictionary per call, so callers can change it without touching the shared
            // tables.
            var result = new Dictionary<string, Image>();

            // Follows the table's enumeration order. The keys come from a dictionary and are
            // therefore unique, so result.Add below can't hit a duplicate.
            foreach (string key in imageCollection.Keys)
            {
                // PresetImageReference receives the size, this table's cell number and the name.
                // Whatever its Image property then yields is stored under the name.
                var item = new PresetImageReference(size, imageCollection[key], key);

                // The null-forgiving operator only silences nullable analysis. A null Image would
                // simply be stored as a null value.
                result.Add(key, item.Image!);
            }

            // Holds one entry per table name, with nothing left out.
            return result;
        }

        /// <summary>
        /// Like GetImages, but returns the PresetImageReference objects themselves in table order
        /// rather than their images, leaving it to the caller when to read each Image.
        /// </summary>
        internal static List<PresetImageReference>? GetIconEntries(int size)
        {
            // The same size mapping as GetImages: only 16, 20 and 32, otherwise null.
            Dictionary<string, int>? imageCollection = null;
            switch (size)
            {
            case 16:
                imageCollection = ImageCollection16;
                break;
            case 20:
                imageCollection = ImageCollection20;
                break;
            case 32:
                imageCollection = ImageCollection32;
                break;
            }

            // Returns null, not an empty list, for an unmapped size or a table with no entries.
            if (imageCollection == null || imageCollection is {Count: 0})
            {
                return null;
            }

            // Capacity is preset to the table size, the most entries the list can receive.
            var result = new List<PresetImageReference>(imageCollection.Count);

            // Walks the table in its enumeration order, so the list order matches GetImages' order
            // for the same size.
            foreach (string key in imageCollection.Keys)
            {
                // Names starting with Dummy are left out. The match is case-sensitive, and this
                // filter is the only difference in selection from GetImages.
                if (!key.StartsWith("Dummy"))
                {
                    // Built with the same arguments GetImages uses, so both methods describe a
                    // given name identically.
                    var item = new PresetImageReference(size, imageCollection[key], key);

                    result.Add(item);
                }
            }

            // The list is returned even if the filter removed every entry, so a caller may receive
            // an empty list rather than null.
            return result;
        }
    }
}
