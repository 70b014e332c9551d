/*
 * Converts a barcode between a JSON design object (Json.Design.Barcode) and a page-report
 * CustomReportItem, storing the barcode's settings as string-keyed custom properties.
 * ToCustomReportItem first runs the common report-item conversion, then flattens the scalar
 * settings and each present option group into one collection through the private Get*Properties
 * helpers, and appends it to the item. ToBarcode reads the same keys back, parsing integers,
 * floats, booleans, enums and lengths, and creates each option group lazily on its first key. The
 * private key constants are the contract between the two directions: each constant is used both
 * for writing and for reading.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Json = GrapeCity.QuaveRen.Rdl.Json;
    using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

    /// <summary>
    /// Stateless static mapper: every member is static and no field is written, so both conversions
    /// can be called in any order and share nothing except the key constants below.
    /// </summary>
    internal class BarcodeMapper
    {
        #region Type

        /// <summary>
        /// Property-name keys for custom properties. Each constant is used by a Get*Properties
        /// helper or by ToCustomReportItem when writing, and by ToBarcode when reading. Changing a
        /// key's text changes both sides at once, and properties stored under the old text are no
        /// longer matched.
        /// </summary>
        private const string BarHeight = "dd:BarHeight";
        private const string CaptionGrouping = "dd:CaptionGrouping";
        private const string CaptionLocation = "dd:CaptionLocation";
        private const string Checksum = "dd:ComputeChecksum";
        private const string DataElementStyle = "dd:DataElementStyle";
        private const string Code49OptionsGrouping = "dd:Code49Options.Grouping";
        private const string Code49OptionsGroupNumber = "dd:Code49Options.GroupNumber";
        private const string DataMatrixOptionsStructureNumber = "dd:DataMatrixOptions.StructureNumber";
        private const string DataMatrixOptionsStructuredAppend = "dd:DataMatrixOptions.StructuredAppend";
        private const string DataMatrixOptionsFileIdentifier = "dd:DataMatrixOptions.FileIdentifier";
        private const string DataMatrixOptionsEcc000_140SymbolSize = "dd:DataMatrixOptions.Ecc000_140SymbolSize";
        private const string DataMatrixOptionsEcc200EncodingMode = "dd:DataMatrixOptions.Ecc200EncodingMode";
        private const string DataMatrixOptionsEcc200SymbolSize = "dd:DataMatrixOptions.Ecc200SymbolSize";
        private const string DataMatrixOptionsEccMode = "dd:DataMatrixOptions.EccMode";
        private const string DataMatrixOptionsEncoding = "dd:DataMatrixOptions.Encoding";
        private const string Ean128Fnc1OptionsModuleSize = "dd:Ean128Fnc1Options.ModuleSize";
        private const string Ean128Fnc1OptionsBarAdjust = "dd:Ean128Fnc1Options.BarAdjust";
        /// <summary>
        /// The text of this key has no "Ean128Fnc1Options." group prefix, unlike the other group
        /// keys. Writing and reading both use this constant, so a Resolution value still
        /// round-trips under "dd:Resolution".
        /// </summary>
        private const string Ean128Fnc1OptionsResolution = "dd:Resolution";
        private const string GS1CompositeOptionsType = "dd:GS1CompositeOptions.Type";
        private const string GS1CompositeOptionsValue = "dd:GS1CompositeOptions.Value";
        private const string InvalidBarcodeText = "dd:InvalidBarcodeText";
        private const string MaxiCodeOptionsMode = "dd:MaxiCodeOptions.Mode";
        private const string MicroPDF417OptionsCompactionMode = "dd:MicroPDF417Options.CompactionMode";
        private const string MicroPDF417OptionsVersion = "dd:MicroPDF417Options.Version";
        private const string MicroPDF417OptionsSegmentIndex = "dd:MicroPDF417Options.SegmentIndex";
        private const string MicroPDF417OptionsSegmentCount = "dd:MicroPDF417Options.SegmentCount";
        private const string MicroPDF417OptionsFileID = "dd:MicroPDF417Options.FileID";
        private const string MicroQRCodeOptionsMask = "dd:MicroQRCodeOptions.Mask";
        private const string MicroQRCodeOptionsVersion = "dd:MicroQRCodeOptions.Version";
        private const string MicroQRCodeOptionsErrorLevel = "dd:MicroQRCodeOptions.ErrorLevel";
        private const string MicroQRCodeOptionsEncoding = "dd:MicroQRCodeOptions.Encoding";
        private const string NarrowBarWidth = "dd:NarrowBarWidth";
        /// <summary>
        /// Paired with the barcode member spelled NWRation. Both directions format and parse this
        /// value with the invariant culture.
        /// </summary>
        private const string NWRatio = "dd:NWRatio";
        private const string Pdf417OptionsColumns = "dd:Pdf417Options.Columns";
        private const string Pdf417OptionsRows = "dd:Pdf417Options.Rows";
        private const string Pdf417OptionsErrorCorrectionLevel = "dd:Pdf417Options.ErrorCorrectionLevel";
        private const string Pdf417OptionsType = "dd:Pdf417Options.Type";
        private const string QRCodeOptionsModel = "dd:QRCodeOptions.Model";
        private const string QRCodeOptionsMask = "dd:QRCodeOptions.Mask";
        private const string QRCodeOptionsVersion = "dd:QRCodeOptions.Version";
        private const string QRCodeOptionsConnection = "dd:QRCodeOptions.Connection";
        private const string QRCodeOptionsConnectionNumber = "dd:QRCodeOptions.ConnectionNumber";
        private const string QRCodeOptionsErrorLevel = "dd:QRCodeOptions.ErrorLevel";
        private const string QRCodeOptionsEncoding = "dd:QRCodeOptions.Encoding";
        /// <summary>
        /// The four quiet-zone keys hold length text. When they are read back, each value is
        /// normalized and wrapped in a new PageReportModel.Length.
        /// </summary>
        private const string QuietZoneLeft = "dd:QuietZone.Left";
        private const string QuietZoneRight = "dd:QuietZone.Right";
        private const string QuietZoneTop = "dd:QuietZone.Top";
        private const string QuietZoneBottom = "dd:QuietZone.Bottom";
        private const string Rotation = "dd:Rotation";
        /// <summary>
        /// Written inline in ToCustomReportItem and read inline in ToBarcode, since this group has
        /// only one setting and therefore no Get*Properties helper.
        /// </summary>
        private const string RssExpandedStackedRowCount = "dd:RssExpandedStacked.RowCount";
        private const string SupplementOptionsSupplementValue = "dd:SupplementOptions.SupplementValue";
        private const string SupplementOptionsSupplementCaptionLocation = "dd:SupplementOptions.SupplementCaptionLocation";
        private const string SupplementOptionsSupplementBarHeight = "dd:SupplementOptions.SupplementBarHeight";
        private const string SupplementOptionsSupplementSpacing = "dd:SupplementOptions.SupplementSpacing";
        private const string Symbology = "dd:Symbology";
        private const string Value = "dd:Value";
        private const string AztecOptionsErrorCorrection = "dd:AztecOptions.ErrorCorrection";
        private const string AztecOptionsLayers = "dd:AztecOptions.Layers";
        private const string AztecOptionsEncoding = "dd:AztecOptions.Encoding";

        #endregion

        #region props/methods

        /// <summary>
        /// Pattern shared by every Get*Properties helper: start a fresh collection, chain one
        /// AddIfNotNullOrEmpty per setting, and return the chain's result. A nullable value is
        /// turned into its ToString text only when HasValue is true; otherwise null is passed. For
        /// example, Grouping = true gives "True", and an unset GroupNumber gives null for its key.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetCode49Properties(Json.Design.Code49Options options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(Code49OptionsGrouping, options.Grouping.HasValue ? options.Grouping.ToString() : null)
                .AddIfNotNullOrEmpty(Code49OptionsGroupNumber, options.GroupNumber.HasValue ? options.GroupNumber.ToString() : null);
        }
        /// <summary>
        /// String settings such as EccMode and the symbol sizes are passed as they are.
        /// FileIdentifier, StructureNumber and StructuredAppend are nullable, so they go through
        /// the HasValue check and become null when unset.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetDataMatrixProperties(Json.Design.DataMatrixOptions options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(DataMatrixOptionsEccMode, options.EccMode)
                .AddIfNotNullOrEmpty(DataMatrixOptionsEcc000_140SymbolSize, options.Ecc000_140SymbolSize)
                .AddIfNotNullOrEmpty(DataMatrixOptionsEcc200EncodingMode, options.Ecc200EncodingMode)
                .AddIfNotNullOrEmpty(DataMatrixOptionsEcc200SymbolSize, options.Ecc200SymbolSize)
                .AddIfNotNullOrEmpty(DataMatrixOptionsEncoding, options.Encoding)
                .AddIfNotNullOrEmpty(DataMatrixOptionsFileIdentifier, options.FileIdentifier.HasValue ? options.FileIdentifier.ToString() : null)
                .AddIfNotNullOrEmpty(DataMatrixOptionsStructureNumber, options.StructureNumber.HasValue ? options.StructureNumber.ToString() : null)
                .AddIfNotNullOrEmpty(DataMatrixOptionsStructuredAppend, options.StructuredAppend.HasValue ? options.StructuredAppend.ToString() : null);
        }
        /// <summary>
        /// All three settings are nullable numbers. ToBarcode reads each of them back with
        /// int.Parse, so the text written here must be integer text for the round trip to succeed.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetEan128Fnc1Properties(Json.Design.Ean128Fnc1Options options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(Ean128Fnc1OptionsResolution, options.Resolution.HasValue ? options.Resolution.ToString() : null)
                .AddIfNotNullOrEmpty(Ean128Fnc1OptionsModuleSize, options.ModuleSize.HasValue ? options.ModuleSize.ToString() : null)
                .AddIfNotNullOrEmpty(Ean128Fnc1OptionsBarAdjust, options.BarAdjust.HasValue ? options.BarAdjust.ToString() : null);
        }
        /// <summary>
        /// CompactionMode and Version are passed as strings. SegmentIndex, SegmentCount and FileID
        /// are nullable and become their ToString text or null. ToBarcode reads those three back
        /// with int.Parse.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetMicroPdf417Properties(Json.Design.MicroPDF417Options options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(MicroPDF417OptionsCompactionMode, options.CompactionMode)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsVersion, options.Version)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsSegmentIndex, options.SegmentIndex.HasValue ? options.SegmentIndex.ToString() : null)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsSegmentCount, options.SegmentCount.HasValue ? options.SegmentCount.ToString() : null)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsFileID, options.FileID.HasValue ? options.FileID.ToString() : null);
        }
        /// <summary>
        /// Every Micro QR setting is passed as a string without conversion, and ToBarcode assigns
        /// each one back unchanged.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetMicroQrCodeProperties(Json.Design.MicroQRCodeOptions options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(MicroQRCodeOptionsVersion, options.Version)
                .AddIfNotNullOrEmpty(MicroQRCodeOptionsErrorLevel, options.ErrorLevel)
                .AddIfNotNullOrEmpty(MicroQRCodeOptionsMask, options.Mask)
                .AddIfNotNullOrEmpty(MicroQRCodeOptionsEncoding, options.Encoding);
        }
        /// <summary>
        /// Columns and Rows are nullable numbers; ErrorCorrectionLevel and the Pdf417Type member
        /// are strings. On the way back, the Pdf417Type member is filled from the Pdf417OptionsType
        /// key.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetPdf417Properties(Json.Design.Pdf417Options options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(Pdf417OptionsColumns, options.Columns.HasValue ? options.Columns.ToString() : null)
                .AddIfNotNullOrEmpty(Pdf417OptionsRows, options.Rows.HasValue ? options.Rows.ToString() : null)
                .AddIfNotNullOrEmpty(Pdf417OptionsErrorCorrectionLevel, options.ErrorCorrectionLevel)
                .AddIfNotNullOrEmpty(Pdf417OptionsType, options.Pdf417Type);
        }
        /// <summary>
        /// Connection becomes "True" or "False" and is read back with ToBoolean. ConnectionNumber
        /// and Version are parsed back with int.Parse. ErrorLevel, Mask, Model and Encoding are
        /// passed as strings.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetQrCodeProperties(Json.Design.QRCodeOptions options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(QRCodeOptionsConnection, options.Connection.HasValue ? options.Connection.ToString() : null)
                .AddIfNotNullOrEmpty(QRCodeOptionsConnectionNumber, options.ConnectionNumber.HasValue ? options.ConnectionNumber.ToString() : null)
                .AddIfNotNullOrEmpty(QRCodeOptionsVersion, options.Version.HasValue ? options.Version.ToString() : null)
                .AddIfNotNullOrEmpty(QRCodeOptionsErrorLevel, options.ErrorLevel)
                .AddIfNotNullOrEmpty(QRCodeOptionsMask, options.Mask)
                .AddIfNotNullOrEmpty(QRCodeOptionsModel, options.Model)
                .AddIfNotNullOrEmpty(QRCodeOptionsEncoding, options.Encoding);
        }
        /// <summary>
        /// Each side is written only when its nullable length has a value, so a zone with just Left
        /// set produces only the Left key. ToBarcode then creates the QuietZone with only Left
        /// filled in.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetQuietZoneProperties(Json.Design.QuietZone options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(QuietZoneLeft, options.Left.HasValue ? options.Left.ToString() : null)
                .AddIfNotNullOrEmpty(QuietZoneRight, options.Right.HasValue ? options.Right.ToString() : null)
                .AddIfNotNullOrEmpty(QuietZoneTop, options.Top.HasValue ? options.Top.ToString() : null)
                .AddIfNotNullOrEmpty(QuietZoneBottom, options.Bottom.HasValue ? options.Bottom.ToString() : null);
        }
        /// <summary>
        /// Value and CaptionLocation are strings. BarHeight and Spacing are nullable lengths,
        /// converted with ToString when present. The group's members are written under keys with a
        /// "Supplement" prefix in the key text.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetSupplementProperties(Json.Design.SupplementOptions options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(SupplementOptionsSupplementValue, options.Value)
                .AddIfNotNullOrEmpty(SupplementOptionsSupplementBarHeight, options.BarHeight.HasValue ? options.BarHeight.ToString() : null)
                .AddIfNotNullOrEmpty(SupplementOptionsSupplementSpacing, options.Spacing.HasValue ? options.Spacing.ToString() : null)
                .AddIfNotNullOrEmpty(SupplementOptionsSupplementCaptionLocation, options.CaptionLocation);
        }
        /// <summary>
        /// Both settings are strings; the CompositeType member is written under the
        /// GS1CompositeOptions.Type key.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetGs1CompositeProperties(Json.Design.GS1CompositeOptions options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(GS1CompositeOptionsType, options.CompositeType)
                .AddIfNotNullOrEmpty(GS1CompositeOptionsValue, options.Value);
        }
        /// <summary>
        /// ErrorCorrection and Layers are nullable and parsed back with int.Parse; Encoding is
        /// passed as a string.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<PageReportModel.CustomPropertyDefinition> GetAztecProperties(Json.Design.AztecOptions options)
        {
            return new PageReportModel.CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(AztecOptionsErrorCorrection, options.ErrorCorrection.HasValue ? options.ErrorCorrection.ToString() : null)
                .AddIfNotNullOrEmpty(AztecOptionsLayers, options.Layers.HasValue ? options.Layers.ToString() : null)
                .AddIfNotNullOrEmpty(AztecOptionsEncoding, options.Encoding);
        }
        /// <summary>
        /// Builds the report item in three steps: the common conversion through ReportConverter,
        /// the item type, and then one custom-property collection holding the scalar barcode
        /// settings followed by each non-null option group.
        /// </summary>
        internal static PageReportModel.CustomReportItem ToCustomReportItem(Json.Design.Barcode barcode)
        {
            // A null AccessibleDescription is replaced by ExpressionInfo.EmptyString here.
            // ToBarcode copies the value back without this substitution.
            var x = new PageReportModel.CustomReportItem()
            {
                AccessibleDescription = barcode.AccessibleDescription ?? ExpressionInfo.EmptyString
            };

            // Runs before any barcode property is added, so the custom properties collected below
            // are appended after whatever state this call leaves on x, including its
            // CustomProperties.
            ReportConverter.ConvertReportItem(x, barcode);
           
            // The item type comes from the barcode's Type through ReportConverter, not from the
            // Symbology value, which is stored separately as a custom property.
            x.Type = ReportConverter.GetCustomReportItemRomType(barcode.Type);
            // Scalar settings and group settings are gathered in y first and copied into
            // x.CustomProperties in a single AddRange at the end.
            var y = new PageReportModel.CustomPropertyDefinitionCollection();
            // Scalar settings, in a fixed key order. NWRation is formatted with the invariant
            // culture, so 2.5 is written as "2.5" even under a culture that uses a decimal comma;
            // ToBarcode parses it back with the same culture. CaptionGrouping, CheckSum and
            // DataElementStyle are converted with ToString without a HasValue check. The ?.
            // operators yield null when MaxiCodeOptions or RssExpandedStacked is null; for
            // RssExpandedStacked, the null short-circuits the whole RowCount.ToString() chain, so
            // no exception occurs.
            y
                .AddIfNotNullOrEmpty(BarHeight, barcode.BarHeight)
                .AddIfNotNullOrEmpty(InvalidBarcodeText, barcode.InvalidBarcodeText)
                .AddIfNotNullOrEmpty(Symbology, barcode.Symbology)
                .AddIfNotNullOrEmpty(Value, barcode.Value)
                .AddIfNotNullOrEmpty(NarrowBarWidth, barcode.NarrowBarWidth)
                .AddIfNotNullOrEmpty(NWRatio, Convert.ToString(barcode.NWRation, CultureInfo.InvariantCulture))
                .AddIfNotNullOrEmpty(Rotation, barcode.Rotation)
                .AddIfNotNullOrEmpty(CaptionGrouping, barcode.CaptionGrouping.ToString())
                .AddIfNotNullOrEmpty(CaptionLocation, barcode.CaptionLocation)
                .AddIfNotNullOrEmpty(Checksum, barcode.CheckSum.ToString())
                .AddIfNotNullOrEmpty(DataElementStyle, barcode.DataElementStyle.ToString())
                .AddIfNotNullOrEmpty(MaxiCodeOptionsMode, barcode.MaxiCodeOptions?.Mode)
                .AddIfNotNullOrEmpty(RssExpandedStackedRowCount, barcode.RssExpandedStacked?.RowCount.ToString())
            ;
            // Each option group is added only when its object is non-null, always in this order,
            // starting with GS1 composite and ending with Aztec. A group object whose members are
            // all unset is still passed to its helper, which receives null for every key.
            if (barcode.Gs1CompositeOptions != null)
                y.AddRange(GetGs1CompositeProperties(barcode.Gs1CompositeOptions));
            if (barcode.Code49Options != null)
                y.AddRange(GetCode49Properties(barcode.Code49Options));
            if (barcode.DataMatrixOptions != null)
                y.AddRange(GetDataMatrixProperties(barcode.DataMatrixOptions));
            if (barcode.Ean128Fnc1Options != null)
                y.AddRange(GetEan128Fnc1Properties(barcode.Ean128Fnc1Options));
            if (barcode.MicroPdf417Options != null)
                y.AddRange(GetMicroPdf417Properties(barcode.MicroPdf417Options));
            if (barcode.MicroQrCodeOptions != null)
                y.AddRange(GetMicroQrCodeProperties(barcode.MicroQrCodeOptions));
            if (barcode.Pdf417Options != null)
                y.AddRange(GetPdf417Properties(barcode.Pdf417Options));
            if (barcode.QrCodeOptions != null)
                y.AddRange(GetQrCodeProperties(barcode.QrCodeOptions));
            if (barcode.QuietZone != null)
                y.AddRange(GetQuietZoneProperties(barcode.QuietZone));
            if (barcode.SupplementOptions != null)
                y.AddRange(GetSupplementProperties(barcode.SupplementOptions));
            if (barcode.AztecOptions != null)
                y.AddRange(GetAztecProperties(barcode.AztecOptions));
            // Only this line puts the barcode settings on the item; the AddIfNotNullOrEmpty chain
            // on y above drops its return value, and y itself is what is copied here.
            x.CustomProperties.AddRange(y);
            return x;
        }
        /// <summary>
        /// Reverse of ToCustomReportItem. It walks a fixed list of keys in item.CustomProperties,
        /// converts each found value to the member's type, and assigns it to a new barcode. The
        /// common report-item conversion runs last. Parse failures propagate as exceptions:
        /// int.Parse and float.Parse throw FormatException on non-numeric text, and Enum.Parse
        /// throws ArgumentException on an unknown name.
        /// </summary>
        internal static Json.Design.Barcode ToBarcode(PageReportModel.CustomReportItem item)
        {
            // Every option group starts as null here and is created only by the first of its keys
            // found in the chain below.
            var barcode = new Json.Design.Barcode();
            // Copied as is; an EmptyString written by ToCustomReportItem comes back as that value,
            // not as null.
            barcode.AccessibleDescription = item.AccessibleDescription;
            // Each SetIfNotNullAndRemove call takes a key and a lambda that receives the stored
            // text as x. NarrowBarWidth is normalized with NormalizeLengthExpression before
            // assignment, while BarHeight is assigned as is. NWRatio is parsed with the invariant
            // culture, so "2.5" becomes 2.5f under any thread culture. DataElementStyle uses
            // Enum.Parse, which matches member names case-sensitively and also accepts numeric
            // text. CaptionGrouping and Checksum pass their ReportDefaults2 value as the second
            // argument of ToBoolean.
            item.CustomProperties
                .SetIfNotNullAndRemove(BarHeight, x=> barcode.BarHeight = x)
                .SetIfNotNullAndRemove(InvalidBarcodeText, x=> barcode.InvalidBarcodeText = x)
                .SetIfNotNullAndRemove(Symbology, x=>barcode.Symbology = x)
                .SetIfNotNullAndRemove(Value, x=>barcode.Value = x)
                .SetIfNotNullAndRemove(NarrowBarWidth, x=>barcode.NarrowBarWidth = x.NormalizeLengthExpression())
                .SetIfNotNullAndRemove(NWRatio, x=>barcode.NWRation = float.Parse(x, CultureInfo.InvariantCulture))
                .SetIfNotNullAndRemove(Rotation, x=>barcode.Rotation = x)
                .SetIfNotNullAndRemove(CaptionGrouping, x=>barcode.CaptionGrouping = x.ToBoolean(ReportDefaults2.CaptionGrouping))
                .SetIfNotNullAndRemove(CaptionLocation, x=>barcode.CaptionLocation = x)
                .SetIfNotNullAndRemove(Checksum, x=>barcode.CheckSum = x.ToBoolean(ReportDefaults2.Checksum))
                .SetIfNotNullAndRemove(DataElementStyle, x=>barcode.DataElementStyle = (PageReportModel.DataElementStyle) Enum.Parse(typeof(PageReportModel.DataElementStyle), x))
                .SetIfNotNullAndRemove(Code49OptionsGrouping, x =>
                {
                    // Every group lambda follows this pattern: if the group object is null, create
                    // it with just this member set; otherwise set the member on the existing
                    // object. Without the null check, the second key of a group would replace the
                    // object and lose the first member. Example: Grouping "True" creates
                    // Code49Options { Grouping = true }, and a later GroupNumber "4" sets
                    // GroupNumber on that same instance.
                    if (barcode.Code49Options == null)
                        barcode.Code49Options = new Json.Design.Code49Options {Grouping = x.ToBoolean(ReportDefaults2.Code49OptionsGrouping)};
                    else
                        barcode.Code49Options.Grouping = x.ToBoolean(ReportDefaults2.Code49OptionsGrouping);
                })
                .SetIfNotNullAndRemove(Code49OptionsGroupNumber, x =>
                {
                    // int.Parse uses the current culture and throws FormatException for text such
                    // as "" or "4.0", and OverflowException for values beyond the Int32 range,
                    // such as "2147483648".
                    if (barcode.Code49Options == null)
                        barcode.Code49Options = new Json.Design.Code49Options {GroupNumber = int.Parse(x)};
                    else
                        barcode.Code49Options.GroupNumber = int.Parse(x);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEccMode, x =>
                {
                    // The eight DataMatrix keys are handled one after another and all fill the
                    // same DataMatrixOptions instance, whichever of them appears first.
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions {EccMode = x};
                    else
                        barcode.DataMatrixOptions.EccMode = x;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEcc200SymbolSize, x =>
                {
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions
                            {Ecc200SymbolSize = x};
                    else
                        barcode.DataMatrixOptions.Ecc200SymbolSize = x;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEcc200EncodingMode, x =>
                {
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions
                            {Ecc200EncodingMode = x};
                    else
                        barcode.DataMatrixOptions.Ecc200EncodingMode = x;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEcc000_140SymbolSize, x =>
                {
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions
                            {Ecc000_140SymbolSize = x};
                    else
                        barcode.DataMatrixOptions.Ecc000_140SymbolSize = x;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsStructuredAppend, x =>
                {
                    // StructuredAppend is read with ToBoolean, with
                    // ReportDefaults2.DataMatrixOptionsStructuredAppend as the second argument;
                    // the text written by ToCustomReportItem is the bool's "True" or "False".
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions
                            {StructuredAppend = x.ToBoolean(ReportDefaults2.DataMatrixOptionsStructuredAppend)};
                    else
                        barcode.DataMatrixOptions.StructuredAppend = x.ToBoolean(ReportDefaults2.DataMatrixOptionsStructuredAppend);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsStructureNumber, x =>
                {
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions
                            {StructureNumber = int.Parse(x)};
                    else
                        barcode.DataMatrixOptions.StructureNumber = int.Parse(x);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsFileIdentifier, x =>
                {
                    // FileIdentifier goes through int.Parse like StructureNumber, so non-integer
                    // text stops the whole conversion with an exception.
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions
                            {FileIdentifier = int.Parse(x)};
                    else
                        barcode.DataMatrixOptions.FileIdentifier = int.Parse(x);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEncoding, x =>
                {
                    if (barcode.DataMatrixOptions == null)
                        barcode.DataMatrixOptions = new Json.Design.DataMatrixOptions
                            {Encoding = x};
                    else
                        barcode.DataMatrixOptions.Encoding = x;
                })
                .SetIfNotNullAndRemove(Ean128Fnc1OptionsResolution, x =>
                {
                    // The Resolution key lacks the group prefix in its text, but its value still
                    // lands in Ean128Fnc1Options, which is created here when absent.
                    if (barcode.Ean128Fnc1Options == null)
                        barcode.Ean128Fnc1Options = new Json.Design.Ean128Fnc1Options
                            {Resolution = int.Parse(x)};
                    else
                        barcode.Ean128Fnc1Options.Resolution = int.Parse(x);
                })
                .SetIfNotNullAndRemove(Ean128Fnc1OptionsModuleSize, x =>
                {
                    if (barcode.Ean128Fnc1Options == null)
                        barcode.Ean128Fnc1Options = new Json.Design.Ean128Fnc1Options
                            {ModuleSize = int.Parse(x)};
                    else
                        barcode.Ean128Fnc1Options.ModuleSize = int.Parse(x);
                })
                .SetIfNotNullAndRemove(Ean128Fnc1OptionsBarAdjust, x =>
                {
                    if (barcode.Ean128Fnc1Options == null)
                        barcode.Ean128Fnc1Options = new Json.Design.Ean128Fnc1Options
                            {BarAdjust = int.Parse(x)};
                    else
                        barcode.Ean128Fnc1Options.BarAdjust = int.Parse(x);
                })
                .SetIfNotNullAndRemove(GS1CompositeOptionsType, x =>
                {
                    // CompositeType and Value share one GS1CompositeOptions instance, created by
                    // whichever of the two keys is found first.
                    if (barcode.Gs1CompositeOptions == null)
                        barcode.Gs1CompositeOptions = new Json.Design.GS1CompositeOptions
                            {CompositeType = x};
                    else
                        barcode.Gs1CompositeOptions.CompositeType = x;
                })
                .SetIfNotNullAndRemove(GS1CompositeOptionsValue, x =>
                {
                    if (barcode.Gs1CompositeOptions == null)
                        barcode.Gs1CompositeOptions = new Json.Design.GS1CompositeOptions
                            {Value = x};
                    else
                        barcode.Gs1CompositeOptions.Value = x;
                })
                .SetIfNotNullAndRemove(MaxiCodeOptionsMode, x =>
                {
                    // MaxiCode has a single setting, but it still uses the create-or-update form,
                    // so the options object exists only when the key is present.
                    if (barcode.MaxiCodeOptions == null)
                        barcode.MaxiCodeOptions = new Json.Design.MaxiCodeOptions
                            {Mode = x};
                    else
                        barcode.MaxiCodeOptions.Mode = x;
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsCompactionMode, x =>
                {
                    // CompactionMode and Version are kept as strings; the three numeric
                    // MicroPDF417 settings below are parsed with int.Parse.
                    if (barcode.MicroPdf417Options == null)
                        barcode.MicroPdf417Options = new Json.Design.MicroPDF417Options {CompactionMode = x};
                    else
                        barcode.MicroPdf417Options.CompactionMode = x;
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsVersion, x =>
                {
                    if (barcode.MicroPdf417Options == null)
                        barcode.MicroPdf417Options = new Json.Design.MicroPDF417Options {Version = x};
                    else
                        barcode.MicroPdf417Options.Version = x;
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsSegmentIndex, x =>
                {
                    // SegmentIndex and SegmentCount are parsed independently; this code does not
                    // check that the index is below the count.
                    if (barcode.MicroPdf417Options == null)
                        barcode.MicroPdf417Options = new Json.Design.MicroPDF417Options {SegmentIndex = int.Parse(x)};
                    else
                        barcode.MicroPdf417Options.SegmentIndex = int.Parse(x);
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsSegmentCount, x =>
                {
                    if (barcode.MicroPdf417Options == null)
                        barcode.MicroPdf417Options = new Json.Design.MicroPDF417Options {SegmentCount = int.Parse(x)};
                    else
                        barcode.MicroPdf417Options.SegmentCount = int.Parse(x);
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsFileID, x =>
                {
                    if (barcode.MicroPdf417Options == null)
                        barcode.MicroPdf417Options = new Json.Design.MicroPDF417Options {FileID = int.Parse(x)};
                    else
                        barcode.MicroPdf417Options.FileID = int.Parse(x);
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsVersion, x =>
                {
                    if (barcode.MicroQrCodeOptions == null)
                        barcode.MicroQrCodeOptions = new Json.Design.MicroQRCodeOptions {Version = x};
                    else
                        barcode.MicroQrCodeOptions.Version = x;
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsErrorLevel, x =>
                {
                    if (barcode.MicroQrCodeOptions == null)
                        barcode.MicroQrCodeOptions = new Json.Design.MicroQRCodeOptions {ErrorLevel = x};
                    else
                        barcode.MicroQrCodeOptions.ErrorLevel = x;
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsMask, x =>
                {
                    if (barcode.MicroQrCodeOptions == null)
                        barcode.MicroQrCodeOptions = new Json.Design.MicroQRCodeOptions {Mask = x};
                    else
                        barcode.MicroQrCodeOptions.Mask = x;
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsEncoding, x =>
                {
                    if (barcode.MicroQrCodeOptions == null)
                        barcode.MicroQrCodeOptions = new Json.Design.MicroQRCodeOptions {Encoding = x};
                    else
                        barcode.MicroQrCodeOptions.Encoding = x;
                })
                .SetIfNotNullAndRemove(Pdf417OptionsColumns, x =>
                {
                    // Example: Columns "3" then Rows "10" give one Pdf417Options with Columns = 3
                    // and Rows = 10. If only ErrorCorrectionLevel is present, the object is
                    // created with Columns and Rows left at their default values.
                    if (barcode.Pdf417Options == null)
                        barcode.Pdf417Options = new Json.Design.Pdf417Options {Columns = int.Parse(x)};
                    else
                        barcode.Pdf417Options.Columns = int.Parse(x);
                })
                .SetIfNotNullAndRemove(Pdf417OptionsRows, x =>
                {
                    if (barcode.Pdf417Options == null)
                        barcode.Pdf417Options = new Json.Design.Pdf417Options {Rows = int.Parse(x)};
                    else
                        barcode.Pdf417Options.Rows = int.Parse(x);
                })
                .SetIfNotNullAndRemove(Pdf417OptionsErrorCorrectionLevel, x =>
                {
                    if (barcode.Pdf417Options == null)
                        barcode.Pdf417Options = new Json.Design.Pdf417Options {ErrorCorrectionLevel = x};
                    else
                        barcode.Pdf417Options.ErrorCorrectionLevel = x;
                })
                .SetIfNotNullAndRemove(Pdf417OptionsType, x =>
                {
                    if (barcode.Pdf417Options == null)
                        barcode.Pdf417Options = new Json.Design.Pdf417Options {Pdf417Type = x};
                    else
                        barcode.Pdf417Options.Pdf417Type = x;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsConnection, x =>
                {
                    // Connection is read with ToBoolean, with
                    // ReportDefaults2.QRCodeOptionsConnection as the second argument;
                    // ToCustomReportItem writes the nullable bool's "True" or "False".
                    if (barcode.QrCodeOptions == null)
                        barcode.QrCodeOptions = new Json.Design.QRCodeOptions {Connection = x.ToBoolean(ReportDefaults2.QRCodeOptionsConnection)};
                    else
                        barcode.QrCodeOptions.Connection = x.ToBoolean(ReportDefaults2.QRCodeOptionsConnection);
                })
                .SetIfNotNullAndRemove(QRCodeOptionsConnectionNumber, x =>
                {
                    if (barcode.QrCodeOptions == null)
                        barcode.QrCodeOptions = new Json.Design.QRCodeOptions {ConnectionNumber = int.Parse(x)};
                    else
                        barcode.QrCodeOptions.ConnectionNumber = int.Parse(x);
                })
                .SetIfNotNullAndRemove(QRCodeOptionsVersion, x =>
                {
                    // The QR Version is an integer on this side, unlike the Micro QR Version,
                    // which is kept as a string.
                    if (barcode.QrCodeOptions == null)
                        barcode.QrCodeOptions = new Json.Design.QRCodeOptions {Version = int.Parse(x)};
                    else
                        barcode.QrCodeOptions.Version = int.Parse(x);
                })
                .SetIfNotNullAndRemove(QRCodeOptionsErrorLevel, x =>
                {
                    if (barcode.QrCodeOptions == null)
                        barcode.QrCodeOptions = new Json.Design.QRCodeOptions {ErrorLevel = x};
                    else
                        barcode.QrCodeOptions.ErrorLevel = x;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsMask, x =>
                {
                    if (barcode.QrCodeOptions == null)
                        barcode.QrCodeOptions = new Json.Design.QRCodeOptions {Mask = x};
                    else
                        barcode.QrCodeOptions.Mask = x;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsModel, x =>
                {
                    if (barcode.QrCodeOptions == null)
                        barcode.QrCodeOptions = new Json.Design.QRCodeOptions {Model = x};
                    else
                        barcode.QrCodeOptions.Model = x;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsEncoding, x =>
                {
                    if (barcode.QrCodeOptions == null)
                        barcode.QrCodeOptions = new Json.Design.QRCodeOptions {Encoding = x};
                    else
                        barcode.QrCodeOptions.Encoding = x;
                })
                .SetIfNotNullAndRemove(QuietZoneLeft, x =>
                {
                    // Each quiet-zone side is built as a new PageReportModel.Length from the
                    // normalized text, so a partial set of sides gives a QuietZone with only those
                    // sides assigned.
                    if (barcode.QuietZone == null)
                        barcode.QuietZone = new Json.Design.QuietZone
                            {Left = new PageReportModel.Length(x.NormalizeLengthExpression())};
                    else
                        barcode.QuietZone.Left = new PageReportModel.Length(x.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(QuietZoneRight, x =>
                {
                    if (barcode.QuietZone == null)
                        barcode.QuietZone = new Json.Design.QuietZone
                            {Right = new PageReportModel.Length(x.NormalizeLengthExpression())};
                    else
                        barcode.QuietZone.Right = new PageReportModel.Length(x.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(QuietZoneTop, x =>
                {
                    if (barcode.QuietZone == null)
                        barcode.QuietZone = new Json.Design.QuietZone
                            {Top = new PageReportModel.Length(x.NormalizeLengthExpression())};
                    else
                        barcode.QuietZone.Top = new PageReportModel.Length(x.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(QuietZoneBottom, x =>
                {
                    if (barcode.QuietZone == null)
                        barcode.QuietZone = new Json.Design.QuietZone
                            {Bottom = new PageReportModel.Length(x.NormalizeLengthExpression())};
                    else
                        barcode.QuietZone.Bottom = new PageReportModel.Length(x.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(RssExpandedStackedRowCount, x =>
                {
                    // RowCount is parsed with int.Parse. The RssExpandedStacked object is created
                    // only when this key exists, which matches the ?. used when writing it.
                    if (barcode.RssExpandedStacked == null)
                        barcode.RssExpandedStacked = new Json.Design.RssExpandedStacked {RowCount = int.Parse(x)};
                    else
                        barcode.RssExpandedStacked.RowCount = int.Parse(x);
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementValue, x =>
                {
                    if (barcode.SupplementOptions == null)
                        barcode.SupplementOptions = new Json.Design.SupplementOptions {Value = x};
                    else
                        barcode.SupplementOptions.Value = x;
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementBarHeight, x =>
                {
                    // BarHeight and Spacing become new PageReportModel.Length values from
                    // normalized text, just like the quiet-zone sides.
                    if (barcode.SupplementOptions == null)
                        barcode.SupplementOptions = new Json.Design.SupplementOptions
                            {BarHeight = new PageReportModel.Length(x.NormalizeLengthExpression())};
                    else
                        barcode.SupplementOptions.BarHeight = new PageReportModel.Length(x.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementSpacing, x =>
                {
                    if (barcode.SupplementOptions == null)
                        barcode.SupplementOptions = new Json.Design.SupplementOptions
                            {Spacing = new PageReportModel.Length(x.NormalizeLengthExpression())};
                    else
                        barcode.SupplementOptions.Spacing = new PageReportModel.Length(x.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementCaptionLocation, x =>
                {
                    if (barcode.SupplementOptions == null)
                        barcode.SupplementOptions = new Json.Design.SupplementOptions {CaptionLocation = x};
                    else
                        barcode.SupplementOptions.CaptionLocation = x;
                })
                .SetIfNotNullAndRemove(AztecOptionsErrorCorrection, x =>
                {
                    // ErrorCorrection and Layers are parsed as integers; Encoding below is kept as
                    // a string.
                    if (barcode.AztecOptions == null)
                        barcode.AztecOptions = new Json.Design.AztecOptions {ErrorCorrection = int.Parse(x)};
                    else
                        barcode.AztecOptions.ErrorCorrection = int.Parse(x);
                })
                .SetIfNotNullAndRemove(AztecOptionsLayers, x =>
                {
                    if (barcode.AztecOptions == null)
                        barcode.AztecOptions = new Json.Design.AztecOptions {Layers = int.Parse(x)};
                    else
                        barcode.AztecOptions.Layers = int.Parse(x);
                })
                .SetIfNotNullAndRemove(AztecOptionsEncoding, x =>
                {
                    if (barcode.AztecOptions == null)
                        barcode.AztecOptions = new Json.Design.AztecOptions {Encoding = x};
                    else
                        barcode.AztecOptions.Encoding = x;
                });
            // Runs after the chain has processed every barcode key, so it sees
            // item.CustomProperties in the state the SetIfNotNullAndRemove calls left it, and it
            // fills the common report-item members on the barcode.
            ReportConverter.ConvertReportItem(barcode, item);
            // Groups whose keys were all absent stay null on the returned barcode, so
            // ToCustomReportItem skips them on the next conversion.
            return barcode;
        }

        #endregion
    }
}
