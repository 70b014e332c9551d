/*
 * Declares marker attributes for design-time properties and a set of immutable barcode option
 * structs. The attributes only carry values for code that inspects the properties: allowed item
 * types, a force-convert flag, expression editor switches and a visibility condition. Each struct
 * copies its constructor arguments into readonly fields and exposes them through get-only
 * properties, each tagged with a DescriptionRes key string, so a value changes only by building a
 * new struct. No constructor here checks ranges or combinations, and whatever is passed comes back
 * unchanged.
 */
using System;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{   
    /// <summary>
    /// AllowTypes returns the very array reference passed in, so later changes to that array show
    /// through. The parameterless constructor leaves it null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ImageVisualizerAttribute : Attribute
    {
        private readonly Type[] _allowItemTypes;

        public Type[] AllowTypes
        {
            get { return _allowItemTypes; }
        }

        /// <summary>
        /// The array is neither copied nor checked, so a null array and an empty array are stored
        /// the same way.
        /// </summary>
        public ImageVisualizerAttribute(Type[] allowItemTypes)
        {
            _allowItemTypes = allowItemTypes;
        }

        public ImageVisualizerAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ForceConvertAttribute : Attribute
    {
        /// <summary>
        /// The setter is private, so the constructor fixes the flag. There is no parameterless
        /// constructor, so a value must always be given.
        /// </summary>
        public bool ForceConvert
        {
            get; private set;
        }

        public ForceConvertAttribute(bool forceConvert)
        {
            ForceConvert = forceConvert;
        }
    }

    /// <summary>
    /// Same pattern as ImageVisualizerAttribute: the parameterless constructor leaves AllowTypes
    /// null, and the other constructor returns the exact array given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ColorVisualizerAttribute : Attribute
    {
        private readonly Type[] _allowItemTypes;

        public Type[] AllowTypes
        {
            get { return _allowItemTypes; }
        }

        public ColorVisualizerAttribute(Type[] allowItemTypes)
        {
            _allowItemTypes = allowItemTypes;
        }

        public ColorVisualizerAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ExpressionEditorAttribute : Attribute
    {
        public bool ShowEditorValue { get { return _showEditorValue; } }
        public bool FillConstants { get { return _fillConstants; } }

        /// <summary>
        /// Field initializers run before either constructor body, so both flags start true.
        /// [ExpressionEditor(false)] gives ShowEditorValue false and FillConstants true, while
        /// (false, false) clears both.
        /// </summary>
        private readonly bool _showEditorValue = true;
        private readonly bool _fillConstants = true;

        public ExpressionEditorAttribute(bool showEditorValue)
        {
            _showEditorValue = showEditorValue;
        }

        /// <summary>
        /// Chaining to the one-argument constructor sets ShowEditorValue first, and then this body
        /// overrides FillConstants.
        /// </summary>
        public ExpressionEditorAttribute(bool showEditorValue, bool fillConstants)
            : this(showEditorValue)
        {
            _fillConstants = fillConstants;
        }
    }

    #region Type convert attribute

    /// <summary>
    /// No AttributeUsage is declared, so the language defaults apply. A Func&lt;bool&gt; cannot be
    /// an attribute argument, so instances can only be created in code with new, not written in
    /// brackets. The constructor rejects null, so Condition is never null afterwards.
    /// </summary>
    internal sealed class ConditionalBrowsableAttribitue : Attribute
    {
        public ConditionalBrowsableAttribitue(Func<bool> condition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }
            Condition = condition;
        }

        public Func<bool> Condition
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// LayoutKind.Auto lets the runtime order the fields as it likes, so this struct has no fixed
    /// memory layout for interop, and the same holds for every struct below.
    /// default(DesignQuietZone) holds the default Length in all four sides.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignQuietZone
    {
        private readonly PageReportModel.Length left;
        private readonly PageReportModel.Length right;
        private readonly PageReportModel.Length _top;
        private readonly PageReportModel.Length _bottom;

        /// <summary>
        /// Arguments run left, right, top, bottom, with top not first: new DesignQuietZone(a, b, c,
        /// d) gives Left a, Right b, Top c, Bottom d.
        /// </summary>
        public DesignQuietZone(PageReportModel.Length left, PageReportModel.Length right, PageReportModel.Length top, PageReportModel.Length bottom)
        {
            this.left = left;
            this.right = right;
            this._top = top;
            this._bottom = bottom;
        }

        [DescriptionRes("Desc_Barcode_QuietZoneLeft")]
        public PageReportModel.Length Left
        {
            get { return left; }
        }

        [DescriptionRes("Desc_Barcode_QuietZoneRight")]
        public PageReportModel.Length Right
        {
            get { return right; }
        }

        [DescriptionRes("Desc_Barcode_QuietZoneTop")]
        public PageReportModel.Length Top
        {
            get { return _top; }
        }

        [DescriptionRes("Desc_Barcode_QuietZoneBottom")]
        public PageReportModel.Length Bottom
        {
            get { return _bottom; }
        }

    }

    /// <summary>
    /// Groups a barcode's supplement settings: a text expression, where its caption goes, and two
    /// lengths for bar height and spacing. They are stored as given, with no check between them.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignSupplementOptions
    {
        /// <summary>
        /// The text is held as an ExpressionInfo rather than a string, and the caption position
        /// type comes from the Extensibility.Rendering namespace.
        /// </summary>
        private readonly GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _value;
        private readonly Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition _captionLocation;
        private readonly PageReportModel.Length _barHeight;
        private readonly PageReportModel.Length _spacing;

        public DesignSupplementOptions(
            GrapeCity.Enterprise.Data.Expressions.ExpressionInfo value,
            Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition captionLocation,
            PageReportModel.Length barHeight,
            PageReportModel.Length spacing)

        {
            _value = value;
            _captionLocation = captionLocation;
            _barHeight = barHeight;
            _spacing = spacing;
        }

        [DescriptionRes("Desc_Barcode_SupplementText")]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value
        {
            get { return _value; }
        }

        [DescriptionRes("Desc_Barcode_SupplementCaptionPosition")]
        public Extensibility.Rendering.Components.Barcode.BarCodeCaptionPosition CaptionLocation
        {
            get { return _captionLocation; }
        }

        [DescriptionRes("Desc_Barcode_SupplementBarHeight")]
        public PageReportModel.Length BarHeight
        {
            get { return _barHeight; }
        }

        [DescriptionRes("Desc_Barcode_SupplementSpacing")]
        public PageReportModel.Length Spacing
        {
            get { return _spacing; }
        }
    }

    /// <summary>
    /// Wraps a single row count. Any int, including zero or a negative value, is stored and
    /// returned as is.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignRssExpandedStackedOptions
    {
        private readonly int _rowCount;

        public DesignRssExpandedStackedOptions(int rowCount)
        {
            _rowCount = rowCount;
        }

        [DescriptionRes("Desc_RssExpandedStackedOptions_RowCount")]
        public int RowCount
        {
            get { return _rowCount; }
        }
    }

    /// <summary>
    /// Columns and Rows are plain ints with no bounds check. The error correction level and the
    /// symbol type come from two separate namespaces, ReportsCore.Rendering and Rendering, so both
    /// must be reachable when building one.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignPdf417Options
    {
        private readonly int _columns;
        private readonly int _rows;

        private readonly ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel _errorCorrectionLevel;
        private readonly Rendering.Components.Barcode.Pdf417Type _type;

        public DesignPdf417Options(
            int columns,
            int rows,
            GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel errorCorrectionLevel,
            GrapeCity.QuaveRen.Rendering.Components.Barcode.Pdf417Type type
            )
        {
            _columns = columns;
            _rows = rows;
            _errorCorrectionLevel = errorCorrectionLevel;
            _type = type;
        }

        [DescriptionRes("Desc_PDF417Options_Column")]
        public int Columns
        {
            get { return _columns; }
        }

        [DescriptionRes("Desc_PDF417Options_Row")]
        public int Rows
        {
            get { return _rows; }
        }

        [DescriptionRes("Desc_PDF417Options_ErrorLevel")]
        public ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel ErrorCorrectionLevel
        {
            get { return _errorCorrectionLevel; }
        }

        [DescriptionRes("Desc_PDF417Options_Type")]
        public Rendering.Components.Barcode.Pdf417Type Type
        {
            get { return _type; }
        }
    }

    /// <summary>
    /// The constructor takes compaction mode, version, segment index, segment count and file id, in
    /// that order. Nothing checks SegmentIndex against SegmentCount, so new
    /// DesignMicroPdf417Options(m, v, 5, 2, 0) is accepted and reports 5 and 2.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignMicroPdf417Options
    {
        private readonly Design.DdrDesigner.Designers.Barcode.SymbolCompactionMode _compactionMode;
        private readonly Design.DdrDesigner.Designers.Barcode.SymbolVersion _verion;
        private readonly int _segmentIndex;
        private readonly int _segmentCount;
        private readonly int _fileID;

        public DesignMicroPdf417Options(Design.DdrDesigner.Designers.Barcode.SymbolCompactionMode compactionMode, Design.DdrDesigner.Designers.Barcode.SymbolVersion version, int segmentIndex, int segmentCount, int fileID)
        {
            _compactionMode = compactionMode;
            _verion = version;
            _segmentIndex = segmentIndex;
            _segmentCount = segmentCount;
            _fileID = fileID;
        }

        [DescriptionRes("Desc_MicroPDF417_CompactionMode")]
        public Design.DdrDesigner.Designers.Barcode.SymbolCompactionMode CompactionMode
        {
            get { return _compactionMode; }
        }

        [DescriptionRes("Desc_MicroPDF417_SymbolVersion")]
        public Design.DdrDesigner.Designers.Barcode.SymbolVersion Version
        {
            get { return _verion; }
        }

        [DescriptionRes("Desc_MicroPDF417_SegmentIndex")]
        public int SegmentIndex
        {
            get { return _segmentIndex; }
        }

        [DescriptionRes("Desc_MicroPDF417_SegmentCount")]
        public int SegmentCount
        {
            get { return _segmentCount; }
        }

        [DescriptionRes("Desc_MicroPDF417_FileID")]
        public int FileID
        {
            get { return _fileID; }
        }
    }

    /// <summary>
    /// Pairs a composite type with the expression for its value. The two are independent, and
    /// either can be left at its default.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignGS1CompositeOptions
    {
        private readonly Designers.Barcode.CompositeType _type;
        private readonly GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _value;

        public DesignGS1CompositeOptions(Designers.Barcode.CompositeType type, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo value)
        {
            _type = type;
            _value = value;
        }

        [DescriptionRes("Desc_GS1Composite_Type")]
        public Designers.Barcode.CompositeType Type
        {
            get { return _type; }
        }

        [DescriptionRes("Desc_GS1Composite_Value")]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// The constructor takes the connection flag, connection number, version, error level, mask,
    /// model and encoding, in that order. ConnectionNumber is stored even when Connection is false,
    /// and Version and Encoding are plain ints that nothing here checks or converts.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignQRCodeOptions
    {
        private readonly bool connection;
        private readonly int connectionNumber;
        private readonly int version;
        private readonly Design.DdrDesigner.Designers.Barcode.ErrorLevel errorLevel;
        private readonly ReportsCore.Rendering.Components.Barcode.Mask mask;
        private readonly Rendering.Components.Barcode.Model model;
        private readonly int encoding;

        public DesignQRCodeOptions(bool connection, int connectionNumber, int version, Design.DdrDesigner.Designers.Barcode.ErrorLevel errorLevel,
                                ReportsCore.Rendering.Components.Barcode.Mask mask, Rendering.Components.Barcode.Model model, int encoding) 
        {
            this.connection = connection;
            this.connectionNumber = connectionNumber;
            this.version = version;
            this.errorLevel = errorLevel;
            this.mask = mask;
            this.model = model;
            this.encoding = encoding;
        }

        [DescriptionRes("Desc_QRCodeOptions_Connection")]
        public bool Connection
        {
            get { return connection; }
        }

        [DescriptionRes("Desc_QRCodeOptions_ConnectionNumber")]
        public int ConnectionNumber
        {
            get { return connectionNumber; }
        }

        [DescriptionRes("Desc_QRCodeOptions_Version")]
        public int Version
        {
            get { return version; }
        }

        [DescriptionRes("Desc_QRCodeOptions_ErrorLevel")]
        public Design.DdrDesigner.Designers.Barcode.ErrorLevel ErrorLevel
        {
            get { return errorLevel; }
        }

        [DescriptionRes("Desc_QRCodeOptions_Mask")]
        public ReportsCore.Rendering.Components.Barcode.Mask Mask
        {
            get { return mask; }
        }

        [DescriptionRes("Desc_QRCodeOptions_Model")]
        public Rendering.Components.Barcode.Model Model
        {
            get { return model; }
        }

        [DescriptionRes("Desc_QRCodeOptions_Encoding")]
        public int Encoding
        {
            get { return encoding; }
        }
    }

    /// <summary>
    /// Unlike DesignQRCodeOptions, this struct holds version, error level and mask as designer-side
    /// enum types, while Encoding stays a plain int.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignMicroQRCodeOptions
    {
        private readonly Designers.Barcode.MicroQRVersion version;
        private readonly Designers.Barcode.MicroQRErrorLevel errorLevel;
        private readonly Designers.Barcode.MicroQRMask mask;
        private readonly int encoding;

        public DesignMicroQRCodeOptions(Designers.Barcode.MicroQRVersion version, Designers.Barcode.MicroQRErrorLevel errorLevel,
                                Designers.Barcode.MicroQRMask mask, int encoding)
        {
            this.version = version;
            this.errorLevel = errorLevel;
            this.mask = mask;
            this.encoding = encoding;
        }

        [DescriptionRes("Desc_microQRCodeOptions_Version")]
        public Designers.Barcode.MicroQRVersion Version
        {
            get { return version; }
        }

        [DescriptionRes("Desc_microQRCodeOptions_ErrorLevel")]
        public Designers.Barcode.MicroQRErrorLevel ErrorLevel
        {
            get { return errorLevel; }
        }

        [DescriptionRes("Desc_microQRCodeOptions_Mask")]
        public Designers.Barcode.MicroQRMask Mask
        {
            get { return mask; }
        }

        [DescriptionRes("Desc_microQRCodeOptions_Encoding")]
        public int Encoding
        {
            get { return encoding; }
        }
    }

    /// <summary>
    /// Three ints are stored as given, and their descriptions are looked up under the
    /// Code128Options keys.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignEan128Fnc1Options
    {
        private readonly int _dpi;
        private readonly int _moduleSize;
        private readonly int _barAdjust;

        public DesignEan128Fnc1Options(int dpi, int moduleSize, int barAdjust)
        {
            _dpi = dpi;
            _moduleSize = moduleSize;
            _barAdjust = barAdjust;
        }

        [DescriptionRes("Desc_Code128Options_Dpi")]
        public int Dpi
        {
            get { return _dpi; }
        }

        [DescriptionRes("Desc_Code128Options_ModuleSize")]
        public int ModuleSize
        {
            get { return _moduleSize; }
        }

        [DescriptionRes("Desc_Code128Options_BarAdjust")]
        public int BarAdjust
        {
            get { return _barAdjust; }
        }
    }

    /// <summary>
    /// GroupNumber is kept whether or not Grouping is set, and unlike Grouping it carries no
    /// DescriptionRes key.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignCode49Options
    {
        private readonly bool grouping;
        private readonly int groupNumber;

        public DesignCode49Options(bool grouping, int groupNumber)
        {
            this.grouping = grouping;
            this.groupNumber = groupNumber;
        }

        [DescriptionRes("Desc_Code49Options_Grouping")]
        public bool Grouping
        {
            get { return grouping; }
        }

        public int GroupNumber
        {
            get { return groupNumber; }
        }
    }

    /// <summary>
    /// The constructor takes its arguments in a different order from the fields and properties:
    /// ecc000_140 symbol size, ecc200 encoding mode, ecc200 symbol size, ecc mode, file identifier,
    /// structure number, structured append, encoding. Swapping the two symbol sizes would not
    /// compile because their enum types differ. structureNumber and encoding are both int, though,
    /// and would be exchanged without any error.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignDataMatrixOptions
    {
        private readonly GrapeCity.QuaveRen.BarCodes.DataMatrixEccMode _eccMode;
        private readonly GrapeCity.QuaveRen.BarCodes.DataMatrixEcc200SymbolSize _ecc200SymbolSize;
        private readonly GrapeCity.QuaveRen.BarCodes.DataMatrixEcc200EncodingMode _ecc200EncodingMode;
        private readonly GrapeCity.QuaveRen.BarCodes.DataMatrixEcc000_140SymbolSize _ecc000140SymbolSize;
        private readonly bool _structuredAppend;
        private readonly int _structureNumber;
        /// <summary>
        /// Being a byte, the file identifier is limited by its type to 0 through 255.
        /// </summary>
        private readonly byte _fileIdentifier;
        private readonly int _encoding;

        public DesignDataMatrixOptions(BarCodes.DataMatrixEcc000_140SymbolSize ecc000_140SymbolSize, BarCodes.DataMatrixEcc200EncodingMode ecc200EncodingMode, BarCodes.DataMatrixEcc200SymbolSize ecc200SymbolSize, BarCodes.DataMatrixEccMode eccMode, byte fileIdentifier, int structureNumber, bool structuredAppend, int encoding)
        {
            _eccMode = eccMode;
            _ecc200SymbolSize = ecc200SymbolSize;
            _ecc200EncodingMode = ecc200EncodingMode;
            _ecc000140SymbolSize = ecc000_140SymbolSize;
            _structuredAppend = structuredAppend;
            _structureNumber = structureNumber;
            _fileIdentifier = fileIdentifier;
            _encoding = encoding;
        }

        [DescriptionRes("Desc_DataMatrix_EccMode")]
        public GrapeCity.QuaveRen.BarCodes.DataMatrixEccMode EccMode
        {
            get { return _eccMode; }
        }

        [DescriptionRes("Desc_DataMatrix_Ecc200SymbolSize")]
        public GrapeCity.QuaveRen.BarCodes.DataMatrixEcc200SymbolSize Ecc200SymbolSize
        {
            get { return _ecc200SymbolSize; }
        }

        [DescriptionRes("Desc_DataMatrix_Ecc200EncodingMode")]
        public GrapeCity.QuaveRen.BarCodes.DataMatrixEcc200EncodingMode Ecc200EncodingMode
        {
            get { return _ecc200EncodingMode; }
        }

        [DescriptionRes("Desc_DataMatrix_Ecc000_140SymbolSize")]
        public GrapeCity.QuaveRen.BarCodes.DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize
        {
            get { return _ecc000140SymbolSize; }
        }

        [DescriptionRes("Desc_DataMatrix_StructuredAppend")]
        public bool StructuredAppend
        {
            get { return _structuredAppend; }
        }

        [DescriptionRes("Desc_DataMatrix_StructureNumber")]
        public int StructureNumber
        {
            get { return _structureNumber; }
        }

        [DescriptionRes("Desc_DataMatrix_FileIdentifier")]
        public byte FileIdentifier
        {
            get { return _fileIdentifier; }
        }

        [DescriptionRes("Desc_DataMatrix_Encoding")]
        public int Encoding
        {
            get { return _encoding; }
        }
    }

    /// <summary>
    /// Holds only the MaxiCode mode, and default(DesignMaxiCodeOptions) carries that enum's zero
    /// value.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignMaxiCodeOptions
    {
        private readonly GrapeCity.QuaveRen.BarCodes.MaxiCodeMode _mode;

        public DesignMaxiCodeOptions(BarCodes.MaxiCodeMode mode)
        {
            _mode = mode;
        }

        [DescriptionRes("Desc_MaxiCode_Mode")]
        public GrapeCity.QuaveRen.BarCodes.MaxiCodeMode Mode
        {
            get { return _mode; }
        }
    }

    #endregion Type convert attribute
}
