/*
 * Exposes the barcode settings of a wrapped CustomReportItem as typed properties that
 * component-model tooling can read and edit. Layout and data-output properties are passed straight
 * through to the item. Every barcode-specific option is stored in the item's CustomProperties
 * under a "dd:" key. Getters parse that stored text back into a float, int, byte, bool, Length,
 * enum or expression, and fall back to a default when the entry is absent or cannot be parsed.
 * Setters validate, write invariant text through SetCustomProperty, and raise a component-changed
 * notification when a change service was found. A few setters depend on one another: Code49
 * grouping and group number, QR connection, version and model, and DataMatrix ECC mode versus
 * Symbology.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode
{
    /// <summary>
    /// Barcode component adopter in vs page report framework.
    /// </summary>
    internal sealed class BarcodeComponent : Component
    {
        /// <summary>
        /// The report item that holds all state. The class keeps no copies of option values, so
        /// every getter reads the current CustomProperties entry.
        /// </summary>
        private readonly CustomReportItem _customReportItem;
        /// <summary>
        /// Resolved once in the constructor. It stays null when the item or its Site is null, and
        /// then SetCustomProperty writes values without raising a change notification.
        /// </summary>
        private readonly IComponentChangeService _changeService;

        /// <summary>
        /// Keeps the item even when it is unsited. Only the change-service lookup needs a Site;
        /// property reads and writes go straight to the item either way.
        /// </summary>
        internal BarcodeComponent(CustomReportItem customReportItem)
        {
            _customReportItem = customReportItem;
            if (_customReportItem == null)
                return;

            if (_customReportItem.Site == null)
                return;

            // The "as" cast leaves the field null if the site offers no IComponentChangeService.
            // Every later use goes through the null-conditional call in SetCustomProperty.
            _changeService = _customReportItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
        }

        /// <summary>
        /// This property and the standard ones after it, through DataElementOutput, write directly
        /// to the wrapped item. They do not go through SetCustomProperty, so this class raises no
        /// change notification for them.
        /// </summary>
        public string Name
        {
            get { return _customReportItem.Name; }
            set { _customReportItem.Name = value; }
        }

        public Length Top
        {
            get { return _customReportItem.Top; }
            set { _customReportItem.Top = value; }
        }

        public Length Left
        {
            get { return _customReportItem.Left; }
            set { _customReportItem.Left = value; }
        }

        public Length Height
        {
            get { return _customReportItem.Height; }
            set { _customReportItem.Height = value; }
        }

        public Length Width
        {
            get { return _customReportItem.Width; }
            set { _customReportItem.Width = value; }
        }

        public int ZIndex
        {
            get { return _customReportItem.ZIndex; }
            set { _customReportItem.ZIndex = value; }
        }

        public ExpressionInfo ToolTip
        {
            get { return _customReportItem.ToolTip; }
            set { _customReportItem.ToolTip = value; }
        }

        public ExpressionInfo Label
        {
            get { return _customReportItem.Label; }
            set { _customReportItem.Label = value; }
        }

        public ExpressionInfo Bookmark
        {
            get { return _customReportItem.Bookmark; }
            set { _customReportItem.Bookmark = value; }
        }

        public string DataElementName
        {
            get { return _customReportItem.DataElementName; }
            set { _customReportItem.DataElementName = value; }
        }

        public DataElementOutput DataElementOutput
        {
            get { return _customReportItem.DataElementOutput; }
            set { _customReportItem.DataElementOutput = value; }
        }

        /// <summary>
        /// A reading of 0 comes from the getter default when the key is missing or unreadable. The
        /// setter also accepts 0, so 0 is the only value outside the 2 to 3 range that can be
        /// stored.
        /// </summary>
        public float NWRatio
        {
            get { return this.GetCustomPropertyAsFloat("dd:NWRatio", 0); }
            set {
                if (value != 0)
                {
                    // For example, 2.5 and 3 are stored, while 1.5 or 3.2 throw. The check runs
                    // before anything is written, so a rejected value leaves the previous entry in
                    // place.
                    if (value < 2 || value > 3)
                        throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.NWRatioOutOfRange);
                }
                // XmlConvert writes culture-independent text such as "2.5". That matches the
                // invariant-culture parse in GetCustomPropertyAsFloat, so a stored value reads
                // back the same on any machine locale.
                this.SetCustomProperty("dd:NWRatio", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Reads the stored expression's text and parses it as a float. A missing entry returns
        /// defaultValue, and so does text that raises a format or cast error.
        /// </summary>
        private float GetCustomPropertyAsFloat(string propertyName, float defaultValue)
        {
            var property = _customReportItem.CustomProperties[propertyName];
            if (property != null)
            {
                try
                {
                    // The invariant culture is needed because the setter writes with XmlConvert.
                    // Parsing "2.5" under a locale that uses a comma decimal separator would
                    // otherwise fail or misread the value.
                    return Convert.ToSingle(property.Value.ToString(),
                        System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets or sets the SupplementSpacing option. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length SupplementSpacing
        {
            // When nothing is stored, the getter reports the designer default rather than
            // Length.Empty. Clearing the entry therefore looks like resetting to that default.
            get { return GetCustomPropertyAsLength("dd:SupplementOptions.SupplementSpacing", DesignerDefaults.SupplementSpacingDefault); }
            set
            {
                // Validation runs before the write. A rejected length throws and leaves the stored
                // text unchanged.
                DesignerHelpers.ValidateLength("SupplementSpacing", value);
                // The Length is kept as its string form and rebuilt by GetCustomPropertyAsLength
                // on the next read. If that string form is empty, SetCustomProperty removes the
                // entry, and the getter returns its default again.
                SetCustomProperty("dd:SupplementOptions.SupplementSpacing", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the QuietZone.Left option. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length QuietZoneLeft
        {
            // Left and right share BarcodeConstants.QuietZoneDefault, while top and bottom below
            // use their own constants. Each side is still stored under its own key.
            get { return GetCustomPropertyAsLength("dd:QuietZone.Left", BarcodeConstants.QuietZoneDefault); }
            set
            {
                DesignerHelpers.ValidateLength("QuietZoneLeft", value);
                SetCustomProperty("dd:QuietZone.Left", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the QuietZone.Right option. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length QuietZoneRight
        {
            get { return GetCustomPropertyAsLength("dd:QuietZone.Right", BarcodeConstants.QuietZoneDefault); }
            set
            {
                DesignerHelpers.ValidateLength("QuietZoneRight", value);
                SetCustomProperty("dd:QuietZone.Right", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the QuietZone.Top option. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length QuietZoneTop
        {
            // Uses the top-specific default, so an unset top margin can differ from the left and
            // right ones.
            get { return GetCustomPropertyAsLength("dd:QuietZone.Top", BarcodeConstants.QuietZoneTopDefault); }
            set
            {
                DesignerHelpers.ValidateLength("QuietZoneTop", value);
                SetCustomProperty("dd:QuietZone.Top", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the QuietZone.Bottom option. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length QuietZoneBottom
        {
            // Bottom has its own default constant as well. Changing one side's constant does not
            // affect the other sides.
            get { return GetCustomPropertyAsLength("dd:QuietZone.Bottom", BarcodeConstants.QuietZoneBottomDefault); }
            set
            {
                DesignerHelpers.ValidateLength("QuietZoneBottom", value);
                SetCustomProperty("dd:QuietZone.Bottom", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets NarrowBarWidth. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length NarrowBarWidth
        {
            // Length.Empty is the fallback here and for BarHeight. An unset width is reported as
            // empty, not as a concrete size.
            get { return GetCustomPropertyAsLength("dd:NarrowBarWidth", Length.Empty); }
            set
            {
                DesignerHelpers.ValidateLength("NarrowBarWidth", value);
                SetCustomProperty("dd:NarrowBarWidth", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets BarHeight. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length BarHeight
        {
            get { return GetCustomPropertyAsLength("dd:BarHeight", Length.Empty); }
            set
            {
                DesignerHelpers.ValidateLength("BarHeight", value);
                SetCustomProperty("dd:BarHeight", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets SupplementBarHeight. Returns Length object.
        /// </summary>
        [TypeConverter(typeof(NullableLengthConverter))]
        public Length SupplementBarHeight
        {
            // The supplement bar height falls back to the general barcode bar-height designer
            // default, not to Length.Empty as BarHeight does.
            get { return GetCustomPropertyAsLength("dd:SupplementOptions.SupplementBarHeight", DesignerDefaults.BarcodeBarHeight); }
            set
            {
                DesignerHelpers.ValidateLength("SupplementBarHeight", value);
                SetCustomProperty("dd:SupplementOptions.SupplementBarHeight", value.ToString());
            }
        }

        /// <summary>
        /// Unlike the numeric readers, this one catches nothing. Whatever the Length string
        /// constructor does with the stored text is passed straight to the caller.
        /// </summary>
        private Length GetCustomPropertyAsLength(string propertyName, Length defaultValue)
        {
            var property = _customReportItem.CustomProperties[propertyName];
            // Only a present entry is parsed; a missing one returns defaultValue unchanged.
            if (property != null)
                return new Length(property.Value.ToString());
            return defaultValue;
        }

        /// <summary>
        /// Gets or sets the BarCode text Value property.
        /// </summary>
        public ExpressionInfo Value
        {
            // Returns the stored expression object itself, or null when no entry exists. Setting
            // null or an empty expression removes the entry, as decided in SetCustomProperty.
            get { return GetCustomPropertyAsExpressionInfo("dd:Value", null); }
            set { this.SetCustomProperty("dd:Value", value); }
        }

        /// <summary>
        /// Gets or sets the SupplementValue property.
        /// </summary>
        public ExpressionInfo SupplementValue
        {
            get { return GetCustomPropertyAsExpressionInfo("dd:SupplementOptions.SupplementValue", null); }
            set { this.SetCustomProperty("dd:SupplementOptions.SupplementValue", value); }
        }

        /// <summary>
        /// Gets or sets the InvalidBarcodeText property.
        /// </summary>
        public ExpressionInfo InvalidBarcodeText
        {
            // The default is built from an empty string. When no entry exists, callers get an
            // empty expression rather than null.
            get { return GetCustomPropertyAsExpressionInfo("dd:InvalidBarcodeText", ExpressionInfo.FromString("")); }
            set { this.SetCustomProperty("dd:InvalidBarcodeText", value); }
        }

        /// <summary>
        /// Returns the entry's Value as it is stored, with no parsing. It is used only for options
        /// that are real expressions rather than serialized scalars.
        /// </summary>
        private ExpressionInfo GetCustomPropertyAsExpressionInfo(string propertyName, ExpressionInfo defaultValue)
        {
            var property = _customReportItem.CustomProperties[propertyName];
            if (property != null)
                return property.Value;
            return defaultValue;
        }

        /// <summary>
        /// Gets or sets the CaptionGrouping option.
        /// </summary>
        public bool CaptionGrouping
        {
            // Both this flag and CheckSum default to true, so an item with no stored entry behaves
            // as if the option were turned on.
            get { return GetCustomPropertyAsBoolean("dd:CaptionGrouping", true); }
            set { this.SetCustomProperty("dd:CaptionGrouping", XmlConvert.ToString(value)); }
        }

        ///     <summary>
        ///         Gets or sets a value indicating whether QuaveRen should calculate and encode a
        ///         checksum value for the barcode. Not applicable for some barcode types.
        ///     </summary>
        /// <returns>true if the checksum is computed; otherwise false.</returns>
        public bool CheckSum
        {
            get { return GetCustomPropertyAsBoolean("dd:ComputeChecksum", true); }
            set { this.SetCustomProperty("dd:ComputeChecksum", XmlConvert.ToString(value)); }
        }

        /// <summary>
        /// Defaults to false, and the dependent Code49GroupNumber is forced to 0 whenever this flag
        /// is off.
        /// </summary>
        public bool Code49Grouping
        {
            get { return GetCustomPropertyAsBoolean("dd:Code49Options.Grouping", false); }
            set
            {
                // The flag is written before the group number is reset. By the time
                // Code49GroupNumber's setter runs, it reads grouping as false, skips range
                // validation and stores 0.
                this.SetCustomProperty("dd:Code49Options.Grouping", XmlConvert.ToString(value));
                if (!value)
                    Code49GroupNumber = 0;
            }
        }

        /// <summary>
        /// XmlConvert writes "true" or "false", which Convert.ToBoolean parses without regard to
        /// case. A missing entry or an invalid cast returns defaultValue.
        /// </summary>
        private bool GetCustomPropertyAsBoolean(string propertyName, bool defaultValue)
        {
            var property = _customReportItem.CustomProperties[propertyName];
            if (property != null)
            {
                try
                {
                    return Convert.ToBoolean(property.Value.ToString());
                }
                catch (InvalidCastException) { }
            }
            return defaultValue;
        }

        #region Integer option

        /// <summary>
        /// The valid range is 1 to 11 and the unset default is 2. For example, 0 or 12 throw before
        /// any write.
        /// </summary>
        public int RssExpandedStackedRowCount
        {
            get { return GetCustomPropertyAsInteger("dd:RssExpandedStacked.RowCount", 2); }
            set
            {
                if (value < 1 || value > 11)
                    throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.RssExpandedStackedOutOfRange);
                this.SetCustomProperty("dd:RssExpandedStacked.RowCount", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the resolution in dpi of the rendered bar code.
        /// </summary>
        /// <value>An <see cref="int"/> representing the bar code resolution.  The default value is 96.</value>
        public int Ean128Fnc1Dpi
        {
            // The property name says Ean128Fnc1, but it reads and writes the shared
            // "dd:Resolution" key. It applies no range check and defaults to 96 when unset.
            get { return GetCustomPropertyAsInteger("dd:Resolution", 96); }
            set { this.SetCustomProperty("dd:Resolution", XmlConvert.ToString(value)); }
        }

        /// <summary>
        /// Gets or sets the number of columns for PDF417 barcodes.
        /// </summary>
        public int Pdf417OptionsColumns
        {
            // -1 is the unset sentinel. The validator accepts it alongside 1 to 30, so a user can
            // return to the unset state.
            get { return GetCustomPropertyAsInteger("dd:Pdf417Options.Columns", -1); }
            set
            {
                ValidatePdf417OptionsColumns(value);
                this.SetCustomProperty("dd:Pdf417Options.Columns", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Internal so other designer code can check a value before assigning it. For example, -1,
        /// 1 and 30 pass, while 0 and 31 throw.
        /// </summary>
        internal void ValidatePdf417OptionsColumns(int value)
        {
            if (value != -1 && (value < 1 || value > 30))
                throw new ArgumentOutOfRangeException(
                    "",
                    Design.Resources.CommonResources.PDF417ColOutOfRange);
        }

        /// <summary>
        /// Gets or sets the number of rows for PDF417 barcodes.
        /// </summary>
        public int Pdf417OptionsRows
        {
            // Same pattern as Columns: -1 is the sentinel and the default when unset.
            get { return GetCustomPropertyAsInteger("dd:Pdf417Options.Rows", -1); }
            set
            {
                ValidatePdf417OptionsRows(value);
                this.SetCustomProperty("dd:Pdf417Options.Rows", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Accepts -1 or 3 to 90. For example, 2 and 91 throw, and 3 passes.
        /// </summary>
        internal void ValidatePdf417OptionsRows(int value)
        {
            if (value != -1 && (value < 3 || value > 90))
                throw new ArgumentOutOfRangeException("",
                    Design.Resources.CommonResources.PDF417RowOutOfRange);
        }

        /// <summary>
        /// Gets or sets the module size for EAN128/FNC1 barcodes.
        /// </summary>
        public int Ean128Fnc1ModuleSize
        {
            // This and BarAdjust store any int without validation and default to 0 when unset.
            get { return GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.ModuleSize", 0); }
            set { this.SetCustomProperty("dd:Ean128Fnc1Options.ModuleSize", XmlConvert.ToString(value)); }
        }

        /// <summary>
        /// Gets or sets the bar size adjust for EAN128/FNC1 barcodes.
        /// </summary>
        public int Ean128Fnc1BarAdjust
        {
            get { return GetCustomPropertyAsInteger("dd:Ean128Fnc1Options.BarAdjust", 0); }
            set { this.SetCustomProperty("dd:Ean128Fnc1Options.BarAdjust", XmlConvert.ToString(value)); }
        }

        /// <summary>
        /// Gets or sets the group number for Code49 barcodes.
        /// </summary>
        public int Code49GroupNumber
        {
            // Defaults to 0, the value the setter writes whenever Code49 grouping is off.
            get { return GetCustomPropertyAsInteger("dd:Code49Options.GroupNumber", 0); }
            set
            {
                // The grouping flag is read first so validation uses the stored state. For
                // example, with grouping on, 9 throws. With grouping off, 9 passes validation and
                // is then replaced by 0.
                var grouping = Code49Grouping;
                ValidateCode49GroupNumber(value, grouping);
                // Grouping is read again here. The stored value is 0 unless grouping is enabled,
                // so a nonzero group number is never saved without grouping.
                if (!Code49Grouping)
                    value = 0;
                this.SetCustomProperty("dd:Code49Options.GroupNumber", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Range 0 to 8 is enforced only when grouping is true. When grouping is false any value is
        /// accepted, because the caller discards it anyway.
        /// </summary>
        internal void ValidateCode49GroupNumber(int value, bool grouping)
        {
            if (grouping == false)
                return;
            if (value < 0 || value > 8)
                throw new ArgumentOutOfRangeException(
                    "",
                    Design.Resources.CommonResources.Code49GroupNoOutOfRange);
        }

        /// <summary>
        /// Used only by DataMatrixFileIdentifier. A missing entry, or text that raises a format or
        /// cast error, returns defaultValue.
        /// </summary>
        private byte GetCustomPropertyAsByte(string propertyName, byte defaultValue)
        {
            var property = _customReportItem.CustomProperties[propertyName];
            if (property != null)
            {
                try
                {
                    return Convert.ToByte(property.Value.ToString());
                }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
            return defaultValue;
        }

        /// <summary>
        /// Parses the stored text as an int. A missing entry, or text that raises a format or cast
        /// error, falls through to the setIfNull step and then returns defaultValue.
        /// </summary>
        private int GetCustomPropertyAsInteger(string propertyName, int defaultValue, bool setIfNull = false)
        {
            var property = _customReportItem.CustomProperties[propertyName];
            if (property != null)
            {
                try
                {
                    return Convert.ToInt32(property.Value.ToString());
                }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
            // With setIfNull true, a missing or unparsable value writes defaultValue to
            // "dd:QRCodeOptions.Encoding". That write goes through SetCustomProperty and so raises
            // a change notification. QRCodeEncodingCodePage is the only caller that passes true.
            if (setIfNull)
            {
                this.SetCustomProperty("dd:QRCodeOptions.Encoding", defaultValue.ToString());
            }
            return defaultValue;
        }

        #endregion

        #region Enum options

        /// <summary>
        /// Shared enum reader for the DataMatrix, MicroPDF417, GS1 composite, MaxiCode and
        /// caption-location options. Several other enum properties repeat the same logic inline.
        /// </summary>
        private T GetCustomPropertyAsEnum<T>(string propertyName, T defaultValue)
        {
            var stringValue = GetCustomPropertyAsString(propertyName);
            // GetCustomPropertyAsString returns an empty string for a missing entry, so this check
            // covers both the absent and the empty case before parsing.
            if (!string.IsNullOrEmpty(stringValue))
            {
                try
                {
                    // Parsing ignores case, so "model1" and "Model1" give the same member.
                    // Enum.Parse also accepts numeric text. An unknown name raises
                    // ArgumentException, which falls through to the default.
                    return (T)Enum.Parse(typeof(T), stringValue, true);
                }
                catch (ArgumentException)
                { }
            }
            return defaultValue;
        }

        /// <summary>
        /// Caption location defaults to None, while the supplement caption below defaults to Above.
        /// </summary>
        public BarCodeCaptionPosition CaptionLocation
        {
            get { return GetCustomPropertyAsEnum("dd:CaptionLocation", BarCodeCaptionPosition.None); }
            // Enum.GetName returns null for a value with no named member. The string overload of
            // SetCustomProperty then removes the entry, so the getter falls back to its default.
            set { this.SetCustomProperty("dd:CaptionLocation", Enum.GetName(typeof(BarCodeCaptionPosition), value)); }
        }

        /// <summary>
        /// Defaults to ANSI3of9 when the key is missing, empty or unparsable. DataMatrixEccMode
        /// reads this value to restrict ECC modes for GS1DataMatrix.
        /// </summary>
        public BarCodeStyle Symbology
        {
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:Symbology");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (BarCodeStyle)Enum.Parse(typeof(BarCodeStyle), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return BarCodeStyle.ANSI3of9;
            }
            set { this.SetCustomProperty("dd:Symbology", Enum.GetName(typeof(BarCodeStyle), value)); }
        }

        /// <summary>
        /// PDF417 type falls back to Normal, and the same inline parse-or-default pattern repeats
        /// for Rotation, error correction and DataElementStyle.
        /// </summary>
        public Pdf417Type Pdf417OptionsType
        {
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:Pdf417Options.Type");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (Pdf417Type)Enum.Parse(typeof(Pdf417Type), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return Pdf417Type.Normal;
            }
            set { this.SetCustomProperty("dd:Pdf417Options.Type", Enum.GetName(typeof(Pdf417Type), value)); }
        }

        /// <summary>
        /// Rotation falls back to Rotation.None.
        /// </summary>
        public Rotation Rotation
        {
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:Rotation");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (Rotation)Enum.Parse(typeof(Rotation), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return Rotation.None;
            }
            set { this.SetCustomProperty("dd:Rotation", Enum.GetName(typeof(Rotation), value)); }
        }

        /// <summary>
        /// This is the one caption-location property with a default other than None. An unset
        /// supplement caption is reported as Above.
        /// </summary>
        public BarCodeCaptionPosition SupplementCaptionLocation
        {
            get { return GetCustomPropertyAsEnum("dd:SupplementOptions.SupplementCaptionLocation", BarCodeCaptionPosition.Above); }
            set { this.SetCustomProperty("dd:SupplementOptions.SupplementCaptionLocation", Enum.GetName(typeof(BarCodeCaptionPosition), value)); }
        }

        /// <summary>
        /// PDF417 error correction level falls back to Automatic.
        /// </summary>
        public ErrorCorrectionLevel Pdf417OptionsErrorCorrectionLevel
        {
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:Pdf417Options.ErrorCorrectionLevel");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (ErrorCorrectionLevel)Enum.Parse(typeof(ErrorCorrectionLevel), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return ErrorCorrectionLevel.Automatic;
            }
            set { this.SetCustomProperty("dd:Pdf417Options.ErrorCorrectionLevel", Enum.GetName(typeof(ErrorCorrectionLevel), value)); }
        }

        /// <summary>
        /// DataElementStyle falls back to Auto.
        /// </summary>
        public DataElementStyle DataElementStyle
        {
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:DataElementStyle");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (DataElementStyle)Enum.Parse(typeof(DataElementStyle), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return DataElementStyle.Auto;
            }
            set { this.SetCustomProperty("dd:DataElementStyle", Enum.GetName(typeof(DataElementStyle), value)); }
        }

        /// <summary>
        /// Returns the expression's text form, or an empty string (never null) when the key is
        /// missing. The enum readers rely on this to tell "unset" apart from a stored name.
        /// </summary>
        private string GetCustomPropertyAsString(string propertyName)
        {
            var property = _customReportItem.CustomProperties[propertyName];
            if (property != null)
                return property.Value.ToString();

            return string.Empty;
        }
        #endregion

        #region QRCode

        /// <summary>
        /// Defaults to false. Turning it on also ensures QRCodeVersion holds a concrete version
        /// rather than the -1 sentinel.
        /// </summary>
        public bool QRCodeConnection
        {
            get { return GetCustomPropertyAsBoolean("dd:QRCodeOptions.Connection", false); }
            set
            {
                if (value)
                {
                    // The automatic version (-1) is replaced with 1 before connection is enabled.
                    // For example, an unset version becomes 1 when connection is turned on, while
                    // a stored version 5 is left alone.
                    if (QRCodeVersion == -1) QRCodeVersion = 1;
                }
                // The flag is written after the version fix. At that point QRCodeConnection is
                // still false, so the version setter's early return for -1 does not interfere.
                this.SetCustomProperty("dd:QRCodeOptions.Connection", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Gets or sets the group number for QRCode barcodes.
        /// </summary>
        public int QRCodeConnectionNumber
        {
            // Defaults to 0, the value the setter writes whenever connection is off.
            get { return GetCustomPropertyAsInteger("dd:QRCodeOptions.ConnectionNumber", 0); }
            set
            {
                // With connection on, 0 to 15 are accepted and 16 throws. With connection off, any
                // value passes validation and is then stored as 0.
                var connection = QRCodeConnection;
                ValidateQRCodeConnectionNumber(value, connection);
                if (!QRCodeConnection)
                    value = 0;
                this.SetCustomProperty("dd:QRCodeOptions.ConnectionNumber", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Range 0 to 15 is enforced only when connection is true.
        /// </summary>
        internal void ValidateQRCodeConnectionNumber(int value, bool connection)
        {
            if (connection == false)
                return;
            if (value < 0 || value > 15)
                throw new ArgumentOutOfRangeException(
                    "",
                    Design.Resources.CommonResources.QRCodeConnectionNoOutOfRange);
        }

        /// <summary>
        /// Gets or sets the QRCode option. 
        /// </summary>
        public int QRCodeVersion
        {
            // -1 is the automatic-version sentinel and the default when unset.
            get { return GetCustomPropertyAsInteger("dd:QRCodeOptions.Version", -1); }
            set
            {
                // The current model decides the valid range. QRCodeModel's setter therefore stores
                // the model before it adjusts the version.
                var model = QRCodeModel;
                ValidateQRCodeVersion(value, model);
                // While connection is on, an attempt to return to -1 is ignored without error.
                // This keeps a concrete version for connected symbols.
                if (QRCodeConnection && value == -1)
                    return;
                this.SetCustomProperty("dd:QRCodeOptions.Version", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// -1 always passes. Model1 allows 1 to 14 and Model2 allows 1 to 40, so 20 throws under
        /// Model1 but passes under Model2. Any other model value is not range-checked here.
        /// </summary>
        internal void ValidateQRCodeVersion(int value, Model model)
        {
            if (value == -1)
                return;
            switch (model)
            {
                case Model.Model1:
                    if (value < 1 || value > 14)
                        throw new ArgumentOutOfRangeException("",
                            Design.Resources.CommonResources.QRCodeModel1VersionOutOfRange);
                    break;
                case Model.Model2:
                    if (value < 1 || value > 40)
                        throw new ArgumentOutOfRangeException("",
                            Design.Resources.CommonResources.QRCodeModel2VersionOutOfRange);
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the QRCode Encoding option. Returns Text Encoding GetEncoding parameter.
        /// </summary>
        [TypeConverter(typeof(ArDesigner.TypeEditors.EncodingTypeConverter))]
        public int QRCodeEncodingCodePage
        {
            // Reading this property can itself write: when the entry is missing or unparsable, the
            // default code page is stored and a change notification is raised.
            get
            {
                var encoding = GetCustomPropertyAsInteger("dd:QRCodeOptions.Encoding", BarcodeConstants.BarCodeEncodingDefault, true);
                return encoding;
            }
            set
            {
                // Code pages below 37 or above 65001 are replaced by the default, not rejected.
                // For example, 20 and 70000 both store BarCodeEncodingDefault, while 65001 is kept
                // as it is.
                if (value < 37) value = BarcodeConstants.BarCodeEncodingDefault;
                if (value > 65001) value = BarcodeConstants.BarCodeEncodingDefault;
                this.SetCustomProperty("dd:QRCodeOptions.Encoding", value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the QRCode ErrorLevel option. 
        /// </summary>
        public ErrorLevel QRCodeErrorLevel
        {
            // QR error level falls back to L, and the mask below falls back to Auto.
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:QRCodeOptions.ErrorLevel");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (ErrorLevel)Enum.Parse(typeof(ErrorLevel), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return ErrorLevel.L;
            }
            set { this.SetCustomProperty("dd:QRCodeOptions.ErrorLevel", Enum.GetName(typeof(ErrorLevel), value)); }
        }

        /// <summary>
        /// Gets or sets the QRCode Mask option. 
        /// </summary>
        public Mask QRCodeMask
        {
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:QRCodeOptions.Mask");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (Mask)Enum.Parse(typeof(Mask), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return Mask.Auto;
            }
            set { this.SetCustomProperty("dd:QRCodeOptions.Mask", Enum.GetName(typeof(Mask), value)); }
        }

        /// <summary>
        /// Gets or sets the QRCode Model option. 
        /// </summary>
        public Model QRCodeModel
        {
            // Defaults to Model2, the model that allows versions up to 40.
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:QRCodeOptions.Model");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (Model)Enum.Parse(typeof(Model), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return Model.Model2;
            }
            set
            {
                // The model is stored first, so the version assignment that follows is validated
                // under the new model's limits.
                this.SetCustomProperty("dd:QRCodeOptions.Model", Enum.GetName(typeof(Model), value));
                // Switching to Model1 clamps a higher version to its maximum of 14. For example,
                // version 30 becomes 14, while version 10 or the -1 sentinel stays unchanged.
                if (QRCodeVersion > 14 && value == Model.Model1)
                {
                    QRCodeVersion = 14;
                }
            }
        }
        #endregion

        #region Micro QR Code
        /// <summary>
        /// Gets or sets the Micro QRCode ErrorLevel option. 
        /// </summary>
        [TypeConverter(typeof(ArDesigner.TypeEditors.MicroQRCodeErrorLevelEnumConverter))]
        public MicroQRErrorLevel MicroQRCodeErrorLevel
        {
            // Micro QR options use their own "dd:MicroQRCodeOptions" keys and default to L, Auto
            // and Auto. They have no dependency on the QR connection or model settings.
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:MicroQRCodeOptions.ErrorLevel");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (MicroQRErrorLevel)Enum.Parse(typeof(MicroQRErrorLevel), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return MicroQRErrorLevel.L;
            }
            set { this.SetCustomProperty("dd:MicroQRCodeOptions.ErrorLevel", Enum.GetName(typeof(MicroQRErrorLevel), value)); }
        }

        /// <summary>
        /// Gets or sets the Micro QRCode Mask option. 
        /// </summary>
        public MicroQRMask MicroQRCodeMask
        {
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:MicroQRCodeOptions.Mask");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (MicroQRMask)Enum.Parse(typeof(MicroQRMask), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return MicroQRMask.Auto;
            }
            set { this.SetCustomProperty("dd:MicroQRCodeOptions.Mask", Enum.GetName(typeof(MicroQRMask), value)); }
        }

        /// <summary>
        /// Gets or sets the Micro QRCode Version option. 
        /// </summary>
        public MicroQRVersion MicroQRCodeVersion
        {
            // Version is an enum here, unlike the integer QRCodeVersion, so it is validated only
            // by the enum parse in the getter.
            get
            {
                var stringValue = GetCustomPropertyAsString("dd:MicroQRCodeOptions.Version");
                if (!string.IsNullOrEmpty(stringValue))
                    try
                    {
                        return (MicroQRVersion)Enum.Parse(typeof(MicroQRVersion), stringValue, true);
                    }
                    catch (ArgumentException) { }
                return MicroQRVersion.Auto;
            }
            set { this.SetCustomProperty("dd:MicroQRCodeOptions.Version", Enum.GetName(typeof(MicroQRVersion), value)); }
        }

        /// <summary>
        /// Gets or sets the MicroQRCode Encoding option. Returns Text Encoding GetEncoding parameter.
        /// </summary>
        [TypeConverter(typeof(ArDesigner.TypeEditors.EncodingTypeConverter))]
        public int MicroQRCodeEncodingCodePage
        {
            get
            {
                // Unlike the QR code page, this read never writes a default back to the item.
                var encoding = GetCustomPropertyAsInteger("dd:MicroQRCodeOptions.Encoding", BarcodeConstants.BarCodeEncodingDefault);
                return encoding;
            }
            set
            {
                // The same clamping as the QR code page: 20 or 70000 become
                // BarCodeEncodingDefault, and 37 through 65001 are stored unchanged.
                if (value < 37) value = BarcodeConstants.BarCodeEncodingDefault;
                if (value > 65001) value = BarcodeConstants.BarCodeEncodingDefault;
                this.SetCustomProperty("dd:MicroQRCodeOptions.Encoding", value.ToString());
            }
        }
        #endregion

        /// <summary>
        /// The common write path for every option. It removes any existing entry, adds a new one
        /// unless the value counts as empty, then notifies the change service with the old and new
        /// values.
        /// </summary>
        private void SetCustomProperty(string name, ExpressionInfo value)
        {
            // oldValue stays null when there was no entry. The notification then reports a change
            // from null.
            object oldValue = null;
            var propertyDefinition = _customReportItem.CustomProperties[name];
            if (propertyDefinition != null)
            {
                oldValue = propertyDefinition.Value;
                // The old entry is removed before the add, so the collection never holds two
                // entries with the same name.
                _customReportItem.CustomProperties.Remove(propertyDefinition);
            }

            // Empty values are not stored. This lets the getters' defaults take over, which is how
            // clearing an option resets it.
            if (!IsEmptyExpression(value))
                _customReportItem.CustomProperties.Add(new CustomPropertyDefinition(name, value));

            // The member argument is null, so listeners are told the item changed without naming
            // which property did.
            this._changeService?.OnComponentChanged(this._customReportItem, null, oldValue, value);
        }

        /// <summary>
        /// Converts text to an expression. A null or empty string becomes a null expression, which
        /// removes the entry.
        /// </summary>
        private void SetCustomProperty(string name, string value)
        {
            ExpressionInfo info = null;
            if (!string.IsNullOrEmpty(value))
                info = ExpressionInfo.FromString(value);

            SetCustomProperty(name, info);
        }

        /// <summary>
        /// An expression counts as empty when it is null, or when == matches it with an expression
        /// built from an empty text or from a pair of double quotes.
        /// </summary>
        private static bool IsEmptyExpression(ExpressionInfo expression)
        {
            return expression == null || expression == ExpressionInfo.FromString("") ||
                   expression == ExpressionInfo.FromString(@"""""");
        }

        #region DataMatrix

        /// <summary>
        /// Gets or sets the Ecc000_140SymbolSize property
        /// </summary>
        public DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize
        {
            // DataMatrix options use the generic enum reader with Auto-style defaults. For
            // example, Ecc200SymbolSize falls back to SquareAuto and EccMode falls back to Ecc200.
            get { return GetCustomPropertyAsEnum<DataMatrixEcc000_140SymbolSize>("dd:DataMatrixOptions.Ecc000_140SymbolSize", DataMatrixEcc000_140SymbolSize.Auto); }
            set { SetCustomProperty("dd:DataMatrixOptions.Ecc000_140SymbolSize", Enum.GetName(typeof(DataMatrixEcc000_140SymbolSize), value)); }
        }

        /// <summary>
        /// Gets or sets the Ecc200EncodingMode property
        /// </summary>
        public DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode
        {
            get { return GetCustomPropertyAsEnum<DataMatrixEcc200EncodingMode>("dd:DataMatrixOptions.Ecc200EncodingMode", DataMatrixEcc200EncodingMode.Auto); }
            set { SetCustomProperty("dd:DataMatrixOptions.Ecc200EncodingMode", Enum.GetName(typeof(DataMatrixEcc200EncodingMode), value)); }
        }

        /// <summary>
        /// Gets or sets the Ecc200SymbolSize property
        /// </summary>
        public DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize
        {
            get { return GetCustomPropertyAsEnum<DataMatrixEcc200SymbolSize>("dd:DataMatrixOptions.Ecc200SymbolSize", DataMatrixEcc200SymbolSize.SquareAuto); }
            set { SetCustomProperty("dd:DataMatrixOptions.Ecc200SymbolSize", Enum.GetName(typeof(DataMatrixEcc200SymbolSize), value)); }
        }

        /// <summary>
        /// Gets or sets the EccMode property
        /// </summary>
        public DataMatrixEccMode DataMatrixEccMode
        {
            get { return GetCustomPropertyAsEnum<DataMatrixEccMode>("dd:DataMatrixOptions.EccMode", DataMatrixEccMode.Ecc200); }
            set
            {
                // For GS1DataMatrix symbology, any mode other than Ecc200 is silently dropped: no
                // exception is thrown and the stored mode stays unchanged.
                if (Symbology == BarCodeStyle.GS1DataMatrix && value != DataMatrixEccMode.Ecc200)
                    return;
                SetCustomProperty("dd:DataMatrixOptions.EccMode", Enum.GetName(typeof(DataMatrixEccMode), value));
            }
        }

        /// <summary>
        /// Gets or sets the FileIdentifier property
        /// </summary>
        public byte DataMatrixFileIdentifier
        {
            // Defaults to 0 when unset or unparsable.
            get { return GetCustomPropertyAsByte("dd:DataMatrixOptions.FileIdentifier", 0); }
            set
            {
                ValidateDataMatrixFileIdentifier(value);
                SetCustomProperty("dd:DataMatrixOptions.FileIdentifier", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Validates the DataMatrixFileIdentifier value
        /// </summary>
        internal void ValidateDataMatrixFileIdentifier(byte value)
        {
            // Only 255 is rejected, so 0 through 254 are all storable.
            if (value == 255)
            {
                throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.DataMatrixFileIdentifierOutOfRange);
            }
        }

        /// <summary>
        /// Gets or sets the StructureNumber property
        /// </summary>
        public int DataMatrixStructureNumber
        {
            // Range 0 to 15, with 0 as the unset default.
            get { return GetCustomPropertyAsInteger("dd:DataMatrixOptions.StructureNumber", 0); }
            set
            {
                ValidateDataMatrixStructureNumber(value);
                SetCustomProperty("dd:DataMatrixOptions.StructureNumber", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Validates the DataMatrixStructureNumber value
        /// </summary>
        internal void ValidateDataMatrixStructureNumber(int value)
        {
            if (value < 0 || value > 15)
            {
                throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.DataMatrixStructureNumberOutOfRange);
            }
        }

        /// <summary>
        /// Gets or sets the StructuredAppend property
        /// </summary>
        public bool DataMatrixStructuredAppend
        {
            // Defaults to false. This setter does not touch StructureNumber or FileIdentifier.
            get { return GetCustomPropertyAsBoolean("dd:DataMatrixOptions.StructuredAppend", false); }
            set { SetCustomProperty("dd:DataMatrixOptions.StructuredAppend", XmlConvert.ToString(value)); }
        }

        /// <summary>
        /// Gets or sets the DataMatrix Encoding option. Returns Text Encoding GetEncoding parameter.
        /// </summary>
        [TypeConverter(typeof(ArDesigner.TypeEditors.EncodingTypeConverter))]
        public int DataMatrixEncodingCodePage
        {
            get
            {
                var encoding = GetCustomPropertyAsInteger("dd:DataMatrixOptions.Encoding", BarcodeConstants.BarCodeEncodingDefault);
                return encoding;
            }
            set
            {
                // The same code-page clamp as the QR and Micro QR encodings: values outside 37 to
                // 65001 fall back to BarCodeEncodingDefault.
                if (value < 37) value = BarcodeConstants.BarCodeEncodingDefault;
                if (value > 65001) value = BarcodeConstants.BarCodeEncodingDefault;
                SetCustomProperty("dd:DataMatrixOptions.Encoding", value.ToString());
            }
        }

        #endregion

        #region MicroPDF417

        /// <summary>
        /// Gets or sets the CompactionMode property
        /// </summary>
        public SymbolCompactionMode MicroPDF417CompactionMode
        {
            // MicroPDF417 compaction falls back to Auto and version falls back to ColumnPriorAuto.
            get { return GetCustomPropertyAsEnum<SymbolCompactionMode>("dd:MicroPDF417Options.CompactionMode", SymbolCompactionMode.Auto); }
            set { SetCustomProperty("dd:MicroPDF417Options.CompactionMode", Enum.GetName(typeof(SymbolCompactionMode), value)); }
        }

        /// <summary>
        /// Gets or sets the Version property
        /// </summary>
        public SymbolVersion MicroPDF417Version
        {
            get { return GetCustomPropertyAsEnum<SymbolVersion>("dd:MicroPDF417Options.Version", SymbolVersion.ColumnPriorAuto); }
            set { SetCustomProperty("dd:MicroPDF417Options.Version", Enum.GetName(typeof(SymbolVersion), value)); }
        }

        /// <summary>
        /// Gets or sets the SegmentIndex property
        /// </summary>
        public int MicroPDF417SegmentIndex
        {
            // Index accepts 0 to 99998 while count accepts 0 to 99999. The two limits are checked
            // separately, and neither setter compares index with count.
            get { return GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentIndex", 0); }
            set
            {
                ValidateMicroPDF417SegmentIndex(value);
                SetCustomProperty("dd:MicroPDF417Options.SegmentIndex", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Gets or sets the SegmentCount property
        /// </summary>
        public int MicroPDF417SegmentCount
        {
            get { return GetCustomPropertyAsInteger("dd:MicroPDF417Options.SegmentCount", 0); }
            set
            {
                ValidateMicroPDF417SegmentCount(value);
                SetCustomProperty("dd:MicroPDF417Options.SegmentCount", XmlConvert.ToString(value));
            }
        }
        /// <summary>
        /// Gets or sets the FileID property
        /// </summary>
        public int MicroPDF417FileID
        {
            // Range 0 to 899, with 0 as the default.
            get { return GetCustomPropertyAsInteger("dd:MicroPDF417Options.FileID", 0); }
            set
            {
                ValidateMicroPDF417MicroPDF417FileID(value);
                SetCustomProperty("dd:MicroPDF417Options.FileID", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Validates the MicroPDF417FileID value
        /// </summary>
        private void ValidateMicroPDF417MicroPDF417FileID(int value)
        {
            // For example, 899 passes and 900 throws before any write.
            if (value < 0 || value > 899)
            {
                throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.MicroPDF417FileIDOutOfRange);
            }
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        private void ValidateMicroPDF417SegmentIndex(int value)
        {
            // 99999 throws here but is a valid segment count.
            if (value < 0 || value > 99998)
            {
                throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.MicroPDF417SegmentIndexOutOfRange);
            }
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        private void ValidateMicroPDF417SegmentCount(int value)
        {
            // The upper limit is one higher than for the segment index.
            if (value < 0 || value > 99999)
            {
                throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.MicroPDF417SegmentCountOutOfRange);
            }
        }
        #endregion

        #region GS1Composite

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public CompositeType GS1CompositeType
        {
            // Composite type falls back to None. The composite value is stored as an expression
            // and defaults to null.
            get { return GetCustomPropertyAsEnum<CompositeType>("dd:GS1CompositeOptions.Type", CompositeType.None); }
            set { SetCustomProperty("dd:GS1CompositeOptions.Type", Enum.GetName(typeof(CompositeType), value)); }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExpressionInfo GS1CompositeValue
        {
            get { return GetCustomPropertyAsExpressionInfo("dd:GS1CompositeOptions.Value", null); }
            set { SetCustomProperty("dd:GS1CompositeOptions.Value", value); }
        }

        #endregion

        #region MaxiCode

        /// <summary>
        /// Gets or sets the MaxiCode mode.
        /// </summary>
        public MaxiCodeMode MaxiCodeMode
        {
            // MaxiCode mode falls back to Mode4 when unset or unparsable.
            get { return GetCustomPropertyAsEnum<MaxiCodeMode>("dd:MaxiCodeOptions.Mode", MaxiCodeMode.Mode4); }
            set { SetCustomProperty("dd:MaxiCodeOptions.Mode", Enum.GetName(typeof(MaxiCodeMode), value)); }
        }

        #endregion

        #region AztecOptions

        /// <summary>
        /// Gets or sets the ErrorCorrection property
        /// </summary>
        public int AztecErrorCorrection
        {
            // Defaults to 33, which lies inside the setter's 5 to 95 range.
            get { return GetCustomPropertyAsInteger("dd:AztecOptions.ErrorCorrection", 33); }
            set
            {
                ValidateAztecErrorCorrection(value);
                SetCustomProperty("dd:AztecOptions.ErrorCorrection", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Validates the AztecErrorCorrection value
        /// </summary>
        internal void ValidateAztecErrorCorrection(int value)
        {
            // For example, 4 and 96 throw, and 5 and 95 pass.
            if (value < 5 || value > 95)
            {
                throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.AztecErrorCorrectionOutOfRange);
            }
        }

        /// <summary>
        /// Gets or sets the Layers property
        /// </summary>
        public int AztecLayers
        {
            // Defaults to 0. The validator accepts negative layer counts down to -4 and positive
            // ones up to 32.
            get { return GetCustomPropertyAsInteger("dd:AztecOptions.Layers", 0); }
            set
            {
                ValidateAztecLayers(value);
                SetCustomProperty("dd:AztecOptions.Layers", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Validates the AztecLayers value
        /// </summary>
        internal void ValidateAztecLayers(int value)
        {
            // For example, -5 and 33 throw, while -4, 0 and 32 are accepted.
            if (value < -4 || value > 32)
            {
                throw new ArgumentOutOfRangeException("", Design.Resources.CommonResources.AztecLayersOutOfRange);
            }
        }

        /// <summary>
        /// Gets or sets the Aztec Encoding option. Returns Text Encoding GetEncoding parameter.
        /// </summary>
        [TypeConverter(typeof(ArDesigner.TypeEditors.EncodingTypeConverter))]
        public int AztecEncodingCodePage
        {
            get
            {
                // Like the DataMatrix and Micro QR encodings, this read never writes a default
                // back.
                var encoding = GetCustomPropertyAsInteger("dd:AztecOptions.Encoding", BarcodeConstants.BarCodeEncodingDefault);
                return encoding;
            }
            set
            {
                // Out-of-range code pages are replaced with BarCodeEncodingDefault rather than
                // rejected, in the same way as the other encoding setters.
                if (value < 37) value = BarcodeConstants.BarCodeEncodingDefault;
                if (value > 65001) value = BarcodeConstants.BarCodeEncodingDefault;
                SetCustomProperty("dd:AztecOptions.Encoding", value.ToString());
            }
        }
        #endregion
    }
}
