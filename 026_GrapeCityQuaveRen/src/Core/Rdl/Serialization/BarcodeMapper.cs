/*
 * Converts a barcode report item between its typed Barcode model and a generic CustomReportItem,
 * whose barcode settings are kept as a flat list of custom properties with "dd:"-prefixed keys.
 * ToCustomReportItem first copies the common report-item state. It then flattens the top-level
 * settings and each non-null option object into key/value entries through the private
 * Get...Properties helpers. ToBarcode reads the same keys back, parsing each stored text into its
 * typed field and creating an option object the first time one of its keys is applied. The key
 * constants and the literal keys inside the helpers form the shared contract between the two
 * directions, so a key changed on only one side stops round-tripping.
 */
#pragma warning disable 1591,612,618,219
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
     /// <summary>
     /// Holds no instance state: every member shown is static or const, so callers use the two
     /// conversion methods directly with no setup or call order.
     /// </summary>
     internal class BarcodeMapper
    {
        /// <summary>
        /// Both Code49 values are nullable. An unset value is turned into null before the call
        /// rather than converted to text, so only set values produce stored text. A GroupNumber of
        /// 3 is stored as "3", which ToBarcode reads back with int.Parse. Grouping is read back
        /// through ToBoolean with its own default.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetCode49Properties(Code49Options options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:Code49Options.Grouping",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.Grouping.HasValue ? options.Grouping.ToString() : null))
                .AddIfNotNullOrEmpty("dd:Code49Options.GroupNumber",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.GroupNumber.HasValue ? options.GroupNumber.ToString() : null));

        /// <summary>
        /// Produces the eight DataMatrix entries that ToBarcode's eight DataMatrix setters read
        /// back into a single DataMatrixOptions instance. The text-valued settings (EccMode, the
        /// two symbol sizes, the encoding mode and Encoding) are cast straight into expressions.
        /// FileIdentifier, StructureNumber and StructuredAppend are nullable and become text only
        /// when set. The literal keys here must match the DataMatrix* constants further down,
        /// because only those constants are used on the read side.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetDataMatrixProperties(DataMatrixOptions options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.EccMode",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.EccMode)
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.Ecc000_140SymbolSize",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Ecc000_140SymbolSize)
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.Ecc200EncodingMode",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Ecc200EncodingMode)
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.Ecc200SymbolSize",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Ecc200SymbolSize)
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.Encoding",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Encoding)
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.FileIdentifier",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.FileIdentifier.HasValue ? options.FileIdentifier.ToString() : null))
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.StructureNumber",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.StructureNumber.HasValue ? options.StructureNumber.ToString() : null))
                .AddIfNotNullOrEmpty("dd:DataMatrixOptions.StructuredAppend",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.StructuredAppend.HasValue ? options.StructuredAppend.ToString() : null));

        /// <summary>
        /// Resolution is stored under the unprefixed "dd:Resolution" key rather than an
        /// Ean128Fnc1Options.* key. ToBarcode still routes that key back into
        /// Ean128Fnc1Options.Resolution, creating the options object if needed. All three values
        /// are nullable integers that are written only when set and parsed back with int.Parse.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetEan128Fnc1Properties(Ean128Fnc1Options options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:Resolution",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.Resolution.HasValue ? options.Resolution.ToString() : null))
                .AddIfNotNullOrEmpty("dd:Ean128Fnc1Options.ModuleSize",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.ModuleSize.HasValue ? options.ModuleSize.ToString() : null))
                .AddIfNotNullOrEmpty("dd:Ean128Fnc1Options.BarAdjust",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.BarAdjust.HasValue ? options.BarAdjust.ToString() : null));

        /// <summary>
        /// CompactionMode and Version are passed as text casts. SegmentIndex, SegmentCount and
        /// FileID are nullable and become text only when set. A SegmentCount of 2 is written as "2"
        /// and parsed back to 2 by the matching setter in ToBarcode.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetMicroPdf417Properties(MicroPDF417Options options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:MicroPDF417Options.CompactionMode",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.CompactionMode)
                .AddIfNotNullOrEmpty("dd:MicroPDF417Options.Version",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Version)
                .AddIfNotNullOrEmpty("dd:MicroPDF417Options.SegmentIndex",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.SegmentIndex.HasValue ? options.SegmentIndex.ToString() : null))
                .AddIfNotNullOrEmpty("dd:MicroPDF417Options.SegmentCount",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.SegmentCount.HasValue ? options.SegmentCount.ToString() : null))
                .AddIfNotNullOrEmpty("dd:MicroPDF417Options.FileID",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.FileID.HasValue ? options.FileID.ToString() : null));

        /// <summary>
        /// All four MicroQR settings are text, so each is cast directly with no HasValue check.
        /// ToBarcode reads each back as a string. Version here is therefore text, unlike the QR
        /// Code Version, which round-trips as an integer.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetMicroQrCodeProperties(MicroQRCodeOptions options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:MicroQRCodeOptions.Version",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Version)
                .AddIfNotNullOrEmpty("dd:MicroQRCodeOptions.ErrorLevel",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.ErrorLevel)
                .AddIfNotNullOrEmpty("dd:MicroQRCodeOptions.Mask",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Mask)
                .AddIfNotNullOrEmpty("dd:MicroQRCodeOptions.Encoding",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Encoding);

        /// <summary>
        /// The Pdf417Type property is stored under the shorter ".Type" key, and ToBarcode's
        /// Pdf417TypeKey setter maps it back to Pdf417Type. Columns and Rows are nullable integers
        /// written only when set. ErrorCorrectionLevel is text.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetPdf417Properties(Pdf417Options options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:Pdf417Options.Columns",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.Columns.HasValue ? options.Columns.ToString() : null))
                .AddIfNotNullOrEmpty("dd:Pdf417Options.Rows",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.Rows.HasValue ? options.Rows.ToString() : null))
                .AddIfNotNullOrEmpty("dd:Pdf417Options.ErrorCorrectionLevel",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.ErrorCorrectionLevel)
                .AddIfNotNullOrEmpty("dd:Pdf417Options.Type",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Pdf417Type);

        /// <summary>
        /// Connection, ConnectionNumber and Version are nullable and become text only when set.
        /// ToBarcode reads Connection through ToBoolean and the two numbers through int.Parse.
        /// ErrorLevel, Mask, Model and Encoding are text casts that are read back unchanged as
        /// strings.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetQrCodeProperties(QRCodeOptions options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:QRCodeOptions.Connection",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.Connection.HasValue ? options.Connection.ToString() : null))
                .AddIfNotNullOrEmpty("dd:QRCodeOptions.ConnectionNumber",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.ConnectionNumber.HasValue ? options.ConnectionNumber.ToString() : null))
                .AddIfNotNullOrEmpty("dd:QRCodeOptions.Version",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.Version.HasValue ? options.Version.ToString() : null))
                .AddIfNotNullOrEmpty("dd:QRCodeOptions.ErrorLevel",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.ErrorLevel)
                .AddIfNotNullOrEmpty("dd:QRCodeOptions.Mask",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Mask)
                .AddIfNotNullOrEmpty("dd:QRCodeOptions.Model",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Model)
                .AddIfNotNullOrEmpty("dd:QRCodeOptions.Encoding",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.Encoding);

        /// <summary>
        /// Each side is written only when it has a value, using that value's ToString text.
        /// ToBarcode passes the text through NormalizeLengthExpression and builds a new Length from
        /// it. A quiet zone with only Left set therefore writes a single entry, and after reading,
        /// the other three sides stay as a new QuietZone leaves them.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetQuietZoneProperties(QuietZone qZone) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:QuietZone.Left",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(qZone.Left.HasValue ? qZone.Left.ToString() : null))
                .AddIfNotNullOrEmpty("dd:QuietZone.Right",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(qZone.Right.HasValue ? qZone.Right.ToString() : null))
                .AddIfNotNullOrEmpty("dd:QuietZone.Top",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(qZone.Top.HasValue ? qZone.Top.ToString() : null))
                .AddIfNotNullOrEmpty("dd:QuietZone.Bottom",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(qZone.Bottom.HasValue ? qZone.Bottom.ToString() : null));

        /// <summary>
        /// The supplement Value is passed without any conversion, and ToBarcode assigns it back
        /// as-is, so it round-trips as an expression rather than as parsed text. BarHeight and
        /// Spacing are nullable lengths that are read back through NormalizeLengthExpression into
        /// new Length values. CaptionLocation is text.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetSupplementProperties(SupplementOptions options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:SupplementOptions.SupplementValue",  options.Value)
                .AddIfNotNullOrEmpty("dd:SupplementOptions.SupplementBarHeight",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.BarHeight.HasValue ? options.BarHeight.ToString() : null))
                .AddIfNotNullOrEmpty("dd:SupplementOptions.SupplementSpacing",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(options.Spacing.HasValue ? options.Spacing.ToString() : null))
                .AddIfNotNullOrEmpty("dd:SupplementOptions.SupplementCaptionLocation",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.CaptionLocation);

        /// <summary>
        /// CompositeType is cast to an expression. Value is passed through unchanged and is
        /// assigned back unchanged by the Gs1CompositeValueKey setter in ToBarcode.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> GetGs1CompositeProperties(GS1CompositeOptions options) =>
            new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty("dd:GS1CompositeOptions.Type",
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)options.CompositeType)
                .AddIfNotNullOrEmpty("dd:GS1CompositeOptions.Value", options.Value);

        /// <summary>
        /// Every key that ToBarcode reads. ToCustomReportItem uses these constants for the
        /// top-level settings, but the option helpers above repeat the same text as string
        /// literals, so a key changed here must also change in the matching helper.
        /// </summary>
        private const string BarHeightKey = "dd:BarHeight";
        private const string CaptionGroupingKey = "dd:CaptionGrouping";
        private const string CaptionLocationKey = "dd:CaptionLocation";
        private const string ComputeChecksumKey = "dd:ComputeChecksum";
        private const string DataElementStyleKey = "dd:DataElementStyle";
        private const string Code49GroupingKey = "dd:Code49Options.Grouping";
        private const string Code49GroupNumberKey = "dd:Code49Options.GroupNumber";
        private const string DataMatrixStructureNumberKey = "dd:DataMatrixOptions.StructureNumber";
        private const string DataMatrixStructuredAppendKey = "dd:DataMatrixOptions.StructuredAppend";
        private const string DataMatrixFileIdentifierKey = "dd:DataMatrixOptions.FileIdentifier";
        private const string DataMatrixEcc000140SymbolSizeKey = "dd:DataMatrixOptions.Ecc000_140SymbolSize";
        private const string DataMatrixEcc200EncodingModeKey = "dd:DataMatrixOptions.Ecc200EncodingMode";
        private const string DataMatrixEcc200SymbolSizeKey = "dd:DataMatrixOptions.Ecc200SymbolSize";
        private const string DataMatrixEccModeKey = "dd:DataMatrixOptions.EccMode";
        private const string DataMatrixEncodingKey = "dd:DataMatrixOptions.Encoding";
        private const string Ean128ModuleSizeKey = "dd:Ean128Fnc1Options.ModuleSize";
        private const string Ean128BarAdjustKey = "dd:Ean128Fnc1Options.BarAdjust";
        /// <summary>
        /// Despite having no option prefix, this key belongs to the Ean128Fnc1Options group on both
        /// the write side and the read side.
        /// </summary>
        private const string ResolutionKey = "dd:Resolution";
        private const string Gs1CompositeTypeKey = "dd:GS1CompositeOptions.Type";
        private const string Gs1CompositeValueKey = "dd:GS1CompositeOptions.Value";
        /// <summary>
        /// The invalid-barcode text is written and read without conversion, so it stays an
        /// expression on both sides.
        /// </summary>
        private const string InvalidBarcodeTextKey = "dd:InvalidBarcodeText";
        /// <summary>
        /// The MaxiCode mode is written inline in ToCustomReportItem rather than through a helper,
        /// and is written as null when MaxiCodeOptions is null.
        /// </summary>
        private const string MaxiCodeModeKey = "dd:MaxiCodeOptions.Mode";
        private const string MicroPdf417CompactionModeKey = "dd:MicroPDF417Options.CompactionMode";
        private const string MicroPdf417VersionKey = "dd:MicroPDF417Options.Version";
        private const string MicroPdf417SegmentIndexKey = "dd:MicroPDF417Options.SegmentIndex";
        private const string MicroPdf417SegmentCountKey = "dd:MicroPDF417Options.SegmentCount";
        private const string MicroPdf417FileIdKey = "dd:MicroPDF417Options.FileID";
        private const string MicroQrMaskKey = "dd:MicroQRCodeOptions.Mask";
        private const string MicroQrVersionKey = "dd:MicroQRCodeOptions.Version";
        private const string MicroQrErrorLevelKey = "dd:MicroQRCodeOptions.ErrorLevel";
        private const string MicroQrEncodingKey = "dd:MicroQRCodeOptions.Encoding";
        private const string NarrowBarWidthKey = "dd:NarrowBarWidth";
        private const string NwRatioKey = "dd:NWRatio";
        private const string Pdf417ColumnsKey = "dd:Pdf417Options.Columns";
        private const string Pdf417RowsKey = "dd:Pdf417Options.Rows";
        private const string Pdf417ErrorCorrectionLevelKey = "dd:Pdf417Options.ErrorCorrectionLevel";
        private const string Pdf417TypeKey = "dd:Pdf417Options.Type";
        private const string QrCodeModelKey = "dd:QRCodeOptions.Model";
        private const string QrCodeMaskKey = "dd:QRCodeOptions.Mask";
        private const string QrCodeVersionKey = "dd:QRCodeOptions.Version";
        private const string QrCodeConnectionKey = "dd:QRCodeOptions.Connection";
        private const string QrCodeConnectionNumberKey = "dd:QRCodeOptions.ConnectionNumber";
        private const string QrCodeErrorLevelKey = "dd:QRCodeOptions.ErrorLevel";
        private const string QrCodeEncodingKey = "dd:QRCodeOptions.Encoding";
        private const string QuietZoneLeftKey = "dd:QuietZone.Left";
        private const string QuietZoneRightKey = "dd:QuietZone.Right";
        private const string QuietZoneTopKey = "dd:QuietZone.Top";
        private const string QuietZoneBottomKey = "dd:QuietZone.Bottom";
        private const string RotationKey = "dd:Rotation";
        /// <summary>
        /// The row count is written inline in ToCustomReportItem only when RssExpandedStacked
        /// exists, and is parsed back with int.Parse.
        /// </summary>
        private const string RssExpandedRowCountKey = "dd:RssExpandedStacked.RowCount";
        private const string SupplementValueKey = "dd:SupplementOptions.SupplementValue";
        private const string SupplementCaptionLocationKey = "dd:SupplementOptions.SupplementCaptionLocation";
        private const string SupplementBarHeightKey = "dd:SupplementOptions.SupplementBarHeight";
        private const string SupplementSpacingKey = "dd:SupplementOptions.SupplementSpacing";
        private const string SymbologyKey = "dd:Symbology";
        private const string ValueKey = "dd:Value";

        /// <summary>
        /// Reads the narrow-to-wide ratio text. The invariant culture is tried first, because
        /// ToCustomReportItem writes the ratio with InvariantCulture.
        /// </summary>
        private static float ParseRatio(string text)
        {
            float value;
            // With NumberStyles.Float, "2.5" parses to 2.5 regardless of the current culture. A
            // group separator is not accepted by this attempt.
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            // The fallback uses the current culture's number format. Under a culture whose decimal
            // separator is a comma, "2,5" fails the first attempt and parses here to 2.5. Text
            // that neither attempt accepts throws, and the exception leaves ToBarcode, which is
            // the only caller shown.
            return float.Parse(text);
        }


        /// <summary>
        /// Builds the generic report item for a Barcode. Top-level settings are collected first,
        /// then each option group that is present, and the whole list is appended to the output's
        /// custom properties in one step.
        /// </summary>
        internal static CustomReportItem ToCustomReportItem(Barcode barcode)
        {
            var output = new CustomReportItem();
            // Shared report-item state is copied before anything else. Type is assigned on the
            // next line, so the barcode-specific type wins over any Type the copy may have set.
            output.ConvertReportItem(barcode);
            output.Type = barcode.Type.GetCustomReportItemRomType();
            // Each entry is built from the Barcode property named in its value. The order of the
            // chain fixes the order of the top-level entries in the output.
            var properties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(BarHeightKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.BarHeight)
                .AddIfNotNullOrEmpty(InvalidBarcodeTextKey, barcode.InvalidBarcodeText)
                .AddIfNotNullOrEmpty(SymbologyKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.Symbology)
                .AddIfNotNullOrEmpty(ValueKey, barcode.Value)
                .AddIfNotNullOrEmpty(NarrowBarWidthKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.NarrowBarWidth)
                .AddIfNotNullOrEmpty(NwRatioKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.NWRation.ToString(CultureInfo.InvariantCulture))
                .AddIfNotNullOrEmpty(RotationKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.Rotation)
                .AddIfNotNullOrEmpty(CaptionGroupingKey,
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.CaptionGrouping
                        .ToString())
                .AddIfNotNullOrEmpty(CaptionLocationKey,
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.CaptionLocation)
                .AddIfNotNullOrEmpty(ComputeChecksumKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.CheckSum.ToString())
                .AddIfNotNullOrEmpty(DataElementStyleKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)barcode.DataElementStyle.ToString())
                .AddIfNotNullOrEmpty(MaxiCodeModeKey, (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(barcode.MaxiCodeOptions != null ? barcode.MaxiCodeOptions.Mode : null))
                .AddIfNotNullOrEmpty(RssExpandedRowCountKey, 
                    (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(barcode.RssExpandedStacked != null
                        ? barcode.RssExpandedStacked.RowCount.ToString()
                        : null));

            // Each option group is appended only when its object is non-null, so a barcode with no
            // options contributes only the top-level entries. Within a group, entries follow the
            // order of its helper, and the groups follow the order of these checks.
            if (barcode.Gs1CompositeOptions != null)
                properties.AddRange(GetGs1CompositeProperties(barcode.Gs1CompositeOptions));
            if (barcode.Code49Options != null)
                properties.AddRange(GetCode49Properties(barcode.Code49Options));
            if (barcode.DataMatrixOptions != null)
                properties.AddRange(GetDataMatrixProperties(barcode.DataMatrixOptions));
            if (barcode.Ean128Fnc1Options != null)
                properties.AddRange(GetEan128Fnc1Properties(barcode.Ean128Fnc1Options));
            if (barcode.MicroPdf417Options != null)
                properties.AddRange(GetMicroPdf417Properties(barcode.MicroPdf417Options));
            if (barcode.MicroQrCodeOptions != null)
                properties.AddRange(GetMicroQrCodeProperties(barcode.MicroQrCodeOptions));
            if (barcode.Pdf417Options != null)
                properties.AddRange(GetPdf417Properties(barcode.Pdf417Options));
            if (barcode.QrCodeOptions != null)
                properties.AddRange(GetQrCodeProperties(barcode.QrCodeOptions));
            if (barcode.QuietZone != null)
                properties.AddRange(GetQuietZoneProperties(barcode.QuietZone));
            if (barcode.SupplementOptions != null)
                properties.AddRange(GetSupplementProperties(barcode.SupplementOptions));

            // The collected entries are appended after whatever the custom properties already hold
            // from ConvertReportItem.
            output.CustomProperties.AddRange(properties);
            return output;
        }

        /// <summary>
        /// Rebuilds a Barcode from a generic report item by applying one setter per known key. The
        /// setter lambdas either create the relevant option object or update the existing one, so
        /// the final object does not depend on the order in which the keys of a group appear in the
        /// chain.
        /// </summary>
        internal static Barcode ToBarcode(CustomReportItem reportItem)
        {
            var barcode = new Barcode();
            // Shared report-item state is copied first, and the barcode-specific fields are then
            // filled from the custom properties.
            barcode.ConvertReportItem(reportItem);
            // Each key is handled on its own. A field whose key is never applied keeps the value
            // the new Barcode gave it.
            reportItem.CustomProperties
                .SetIfNotNull(BarHeightKey, (prop) => barcode.BarHeight = (string)prop)
                .SetIfNotNull(InvalidBarcodeTextKey, (prop) => barcode.InvalidBarcodeText = prop)
                .SetIfNotNull(SymbologyKey, (prop) => barcode.Symbology = (string)prop)
                .SetIfNotNull(ValueKey, (prop) => barcode.Value = prop)
                .SetIfNotNull(NarrowBarWidthKey, (prop) => barcode.NarrowBarWidth = (string)prop.NormalizeLengthExpression())
                .SetIfNotNull(NwRatioKey, (prop) => barcode.NWRation = ParseRatio((string)prop))
                .SetIfNotNull(RotationKey, (prop) => barcode.Rotation = (string)prop)
                .SetIfNotNull(CaptionGroupingKey, (prop) => barcode.CaptionGrouping = prop.ToBoolean(DefaultValues3.CaptionGrouping))
                .SetIfNotNull(CaptionLocationKey, (prop) => barcode.CaptionLocation = (string)prop)
                .SetIfNotNull(ComputeChecksumKey, (prop) => barcode.CheckSum = prop.ToBoolean(DefaultValues3.Checksum))
                .SetIfNotNull(DataElementStyleKey, (prop) => barcode.DataElementStyle = (DataElementStyle)Enum.Parse(typeof(DataElementStyle), (string)prop))
                .SetIfNotNull(Code49GroupingKey, (prop) =>
                {
                    // This create-or-update pattern repeats for every option group below. The
                    // first key of a group to be applied creates the object with just that field
                    // set, and later keys of the same group assign into that instance. Replacing
                    // the else branch with a new object would discard fields already set by
                    // earlier keys of the group.
                    if (barcode.Code49Options == null)
                    {
                        barcode.Code49Options = new Code49Options
                        {
                            Grouping = prop.ToBoolean(DefaultValues3.Code49OptionsGrouping)
                        };
                    }
                    else
                    {
                        barcode.Code49Options.Grouping = prop.ToBoolean(DefaultValues3.Code49OptionsGrouping);
                    }
                })
                .SetIfNotNull(Code49GroupNumberKey, (prop) =>
                {
                    // int.Parse uses the current culture and throws FormatException for
                    // non-integer text and OverflowException for values outside the int range. "3"
                    // yields 3.
                    if (barcode.Code49Options == null)
                    {
                        barcode.Code49Options = new Code49Options
                        {
                            GroupNumber = int.Parse((string)prop)
                        };
                    }
                    else
                    {
                        barcode.Code49Options.GroupNumber = int.Parse((string)prop);
                    }
                })
                .SetIfNotNull(DataMatrixEccModeKey, (prop) =>
                {
                    // The eight DataMatrix keys, starting here, all share one DataMatrixOptions
                    // instance, created by whichever of them is applied first.
                    if (barcode.DataMatrixOptions == null)
                    {
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            EccMode = (string)prop
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.EccMode = (string)prop;
                    }
                })
                .SetIfNotNull(DataMatrixEcc200SymbolSizeKey, (prop) =>
                {
                    if (barcode.DataMatrixOptions == null)
                    {
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            Ecc200SymbolSize = (string)prop
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.Ecc200SymbolSize = (string)prop;
                    }
                })
                .SetIfNotNull(DataMatrixEcc200EncodingModeKey, (prop) =>
                {
                    if (barcode.DataMatrixOptions == null)
                    {
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            Ecc200EncodingMode = (string)prop
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.Ecc200EncodingMode = (string)prop;
                    }
                })
                .SetIfNotNull(DataMatrixEcc000140SymbolSizeKey, (prop) =>
                {
                    if (barcode.DataMatrixOptions == null)
                    {
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            Ecc000_140SymbolSize = (string)prop
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.Ecc000_140SymbolSize = (string)prop;
                    }
                })
                .SetIfNotNull(DataMatrixStructuredAppendKey, (prop) =>
                {
                    if (barcode.DataMatrixOptions == null)
                    {
                        // StructuredAppend is read through ToBoolean, with
                        // DefaultValues3.DataMatrixOptionsStructuredAppend as the default handed
                        // over for this key.
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            StructuredAppend = prop.ToBoolean(DefaultValues3.DataMatrixOptionsStructuredAppend)
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.StructuredAppend = prop.ToBoolean(DefaultValues3.DataMatrixOptionsStructuredAppend);
                    }
                })
                .SetIfNotNull(DataMatrixStructureNumberKey, (prop) =>
                {
                    // StructureNumber and FileIdentifier below are both parsed with int.Parse and
                    // throw on non-integer text.
                    if (barcode.DataMatrixOptions == null)
                    {
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            StructureNumber = int.Parse((string)prop)
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.StructureNumber = int.Parse((string)prop);
                    }
                })
                .SetIfNotNull(DataMatrixFileIdentifierKey, (prop) =>
                {
                    if (barcode.DataMatrixOptions == null)
                    {
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            FileIdentifier = int.Parse((string)prop)
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.FileIdentifier = int.Parse((string)prop);
                    }
                })
                .SetIfNotNull(DataMatrixEncodingKey, (prop) =>
                {
                    if (barcode.DataMatrixOptions == null)
                    {
                        barcode.DataMatrixOptions = new DataMatrixOptions
                        {
                            Encoding = (string)prop
                        };
                    }
                    else
                    {
                        barcode.DataMatrixOptions.Encoding = (string)prop;
                    }
                })
                .SetIfNotNull(ResolutionKey, (prop) =>
                {
                    // The unprefixed Resolution key creates or fills Ean128Fnc1Options, matching
                    // where GetEan128Fnc1Properties writes it.
                    if (barcode.Ean128Fnc1Options == null)
                    {
                        barcode.Ean128Fnc1Options = new Ean128Fnc1Options
                        {
                            Resolution = int.Parse((string)prop)
                        };
                    }
                    else
                    {
                        barcode.Ean128Fnc1Options.Resolution = int.Parse((string)prop);
                    }
                })
                .SetIfNotNull(Ean128ModuleSizeKey, (prop) =>
                {
                    // ModuleSize and, below, BarAdjust are also parsed as integers into the same
                    // Ean128Fnc1Options instance.
                    if (barcode.Ean128Fnc1Options == null)
                    {
                        barcode.Ean128Fnc1Options = new Ean128Fnc1Options
                        {
                            ModuleSize = int.Parse((string)prop)
                        };
                    }
                    else
                    {
                        barcode.Ean128Fnc1Options.ModuleSize = int.Parse((string)prop);
                    }
                })
                .SetIfNotNull(Ean128BarAdjustKey, (prop) =>
                {
                    if (barcode.Ean128Fnc1Options == null)
                    {
                        barcode.Ean128Fnc1Options = new Ean128Fnc1Options
                        {
                            BarAdjust = int.Parse((string)prop)
                        };
                    }
                    else
                    {
                        barcode.Ean128Fnc1Options.BarAdjust = int.Parse((string)prop);
                    }
                })
                .SetIfNotNull(Gs1CompositeTypeKey, (prop) =>
                {
                    // CompositeType is read as text. The composite Value below is assigned without
                    // conversion.
                    if (barcode.Gs1CompositeOptions == null)
                    {
                        barcode.Gs1CompositeOptions = new GS1CompositeOptions
                        {
                            CompositeType = (string)prop
                        };
                    }
                    else
                    {
                        barcode.Gs1CompositeOptions.CompositeType = (string)prop;
                    }
                })
                .SetIfNotNull(Gs1CompositeValueKey, (prop) =>
                {
                    // Assigned as-is, matching the unconverted expression written by
                    // GetGs1CompositeProperties.
                    if (barcode.Gs1CompositeOptions == null)
                    {
                        barcode.Gs1CompositeOptions = new GS1CompositeOptions
                        {
                            Value = prop
                        };
                    }
                    else
                    {
                        barcode.Gs1CompositeOptions.Value = prop;
                    }
                })
                .SetIfNotNull(MaxiCodeModeKey, (prop) =>
                {
                    // The MaxiCode mode is the only MaxiCodeOptions field that is read, so the
                    // object, when created here, holds just the mode.
                    if (barcode.MaxiCodeOptions == null)
                    {
                        barcode.MaxiCodeOptions = new MaxiCodeOptions
                        {
                            Mode = (string)prop
                        };
                    }
                    else
                    {
                        barcode.MaxiCodeOptions.Mode = (string)prop;
                    }
                })
                .SetIfNotNull(MicroPdf417CompactionModeKey, (prop) =>
                {
                    // The five MicroPDF417 keys share one MicroPDF417Options instance.
                    // CompactionMode and Version are text, and the other three are parsed as
                    // integers.
                    if (barcode.MicroPdf417Options == null)
                    {
                        barcode.MicroPdf417Options = new MicroPDF417Options
                        {
                            CompactionMode = (string)prop
                        };
                    }
                    else
                    {
                        barcode.MicroPdf417Options.CompactionMode = (string)prop;
                    }
                })
                .SetIfNotNull(MicroPdf417VersionKey, (prop) =>
                {
                    if (barcode.MicroPdf417Options == null)
                    {
                        barcode.MicroPdf417Options = new MicroPDF417Options
                        {
                            Version = (string)prop
                        };
                    }
                    else
                    {
                        barcode.MicroPdf417Options.Version = (string)prop;
                    }
                })
                .SetIfNotNull(MicroPdf417SegmentIndexKey, (prop) =>
                {
                    // SegmentIndex, SegmentCount and FileID go through int.Parse. For example, "2"
                    // yields 2, and non-integer text throws.
                    if (barcode.MicroPdf417Options == null)
                    {
                        barcode.MicroPdf417Options = new MicroPDF417Options
                        {
                            SegmentIndex = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.MicroPdf417Options.SegmentIndex = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(MicroPdf417SegmentCountKey, (prop) =>
                {
                    if (barcode.MicroPdf417Options == null)
                    {
                        barcode.MicroPdf417Options = new MicroPDF417Options
                        {
                            SegmentCount = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.MicroPdf417Options.SegmentCount = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(MicroPdf417FileIdKey, (prop) =>
                {
                    if (barcode.MicroPdf417Options == null)
                    {
                        barcode.MicroPdf417Options = new MicroPDF417Options
                        {
                            FileID = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.MicroPdf417Options.FileID = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(MicroQrVersionKey, (prop) =>
                {
                    // All four MicroQR settings are read back as strings into one shared
                    // MicroQRCodeOptions instance.
                    if (barcode.MicroQrCodeOptions == null)
                    {
                        barcode.MicroQrCodeOptions = new MicroQRCodeOptions
                        {
                            Version = (string) prop
                        };
                    }
                    else
                    {
                        barcode.MicroQrCodeOptions.Version = (string) prop;
                    }
                })
                .SetIfNotNull(MicroQrErrorLevelKey, (prop) =>
                {
                    if (barcode.MicroQrCodeOptions == null)
                    {
                        barcode.MicroQrCodeOptions = new MicroQRCodeOptions
                        {
                            ErrorLevel = (string) prop
                        };
                    }
                    else
                    {
                        barcode.MicroQrCodeOptions.ErrorLevel = (string) prop;
                    }
                })
                .SetIfNotNull(MicroQrMaskKey, (prop) =>
                {
                    if (barcode.MicroQrCodeOptions == null)
                    {
                        barcode.MicroQrCodeOptions = new MicroQRCodeOptions
                        {
                            Mask = (string) prop
                        };
                    }
                    else
                    {
                        barcode.MicroQrCodeOptions.Mask = (string) prop;
                    }
                })
                .SetIfNotNull(MicroQrEncodingKey, (prop) =>
                {
                    if (barcode.MicroQrCodeOptions == null)
                    {
                        barcode.MicroQrCodeOptions = new MicroQRCodeOptions
                        {
                            Encoding = (string) prop
                        };
                    }
                    else
                    {
                        barcode.MicroQrCodeOptions.Encoding = (string) prop;
                    }
                })
                .SetIfNotNull(Pdf417ColumnsKey, (prop) =>
                {
                    // With Columns "4" applied and then Rows "10", the Columns setter creates
                    // Pdf417Options with Columns 4, and the Rows setter finds that object and sets
                    // Rows to 10. The result is one object holding both values.
                    if (barcode.Pdf417Options == null)
                    {
                        barcode.Pdf417Options = new Pdf417Options()
                        {
                            Columns = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.Pdf417Options.Columns = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(Pdf417RowsKey, (prop) =>
                {
                    if (barcode.Pdf417Options == null)
                    {
                        barcode.Pdf417Options = new Pdf417Options()
                        {
                            Rows = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.Pdf417Options.Rows = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(Pdf417ErrorCorrectionLevelKey, (prop) =>
                {
                    if (barcode.Pdf417Options == null)
                    {
                        barcode.Pdf417Options = new Pdf417Options()
                        {
                            ErrorCorrectionLevel = (string) prop
                        };
                    }
                    else
                    {
                        barcode.Pdf417Options.ErrorCorrectionLevel = (string) prop;
                    }
                })
                .SetIfNotNull(Pdf417TypeKey, (prop) =>
                {
                    // The ".Type" key feeds the Pdf417Type property, mirroring the key that
                    // GetPdf417Properties writes.
                    if (barcode.Pdf417Options == null)
                    {
                        barcode.Pdf417Options = new Pdf417Options()
                        {
                            Pdf417Type = (string) prop
                        };
                    }
                    else
                    {
                        barcode.Pdf417Options.Pdf417Type = (string) prop;
                    }
                })
                .SetIfNotNull(QrCodeConnectionKey, (prop) =>
                {
                    // Connection is read through ToBoolean, with
                    // DefaultValues3.QRCodeOptionsConnection as the default passed in.
                    if (barcode.QrCodeOptions == null)
                    {
                        barcode.QrCodeOptions = new QRCodeOptions()
                        {
                            Connection = prop.ToBoolean(DefaultValues3.QRCodeOptionsConnection)
                        };
                    }
                    else
                    {
                        barcode.QrCodeOptions.Connection = prop.ToBoolean(DefaultValues3.QRCodeOptionsConnection);
                    }
                })
                .SetIfNotNull(QrCodeConnectionNumberKey, (prop) =>
                {
                    // ConnectionNumber is parsed with int.Parse into the same QRCodeOptions
                    // instance.
                    if (barcode.QrCodeOptions == null)
                    {
                        barcode.QrCodeOptions = new QRCodeOptions()
                        {
                            ConnectionNumber = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.QrCodeOptions.ConnectionNumber = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(QrCodeVersionKey, (prop) =>
                {
                    // Unlike the MicroQR version, the QR Code version is parsed as an integer, so
                    // text such as "5" yields 5, and non-numeric text throws.
                    if (barcode.QrCodeOptions == null)
                    {
                        barcode.QrCodeOptions = new QRCodeOptions()
                        {
                            Version = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.QrCodeOptions.Version = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(QrCodeErrorLevelKey, (prop) =>
                {
                    // ErrorLevel, Mask, Model and Encoding for QR Code are all stored back as
                    // plain strings.
                    if (barcode.QrCodeOptions == null)
                    {
                        barcode.QrCodeOptions = new QRCodeOptions()
                        {
                            ErrorLevel = (string) prop
                        };
                    }
                    else
                    {
                        barcode.QrCodeOptions.ErrorLevel = (string) prop;
                    }
                })
                .SetIfNotNull(QrCodeMaskKey, (prop) =>
                {
                    if (barcode.QrCodeOptions == null)
                    {
                        barcode.QrCodeOptions = new QRCodeOptions()
                        {
                            Mask = (string) prop
                        };
                    }
                    else
                    {
                        barcode.QrCodeOptions.Mask = (string) prop;
                    }
                })
                .SetIfNotNull(QrCodeModelKey, (prop) =>
                {
                    if (barcode.QrCodeOptions == null)
                    {
                        barcode.QrCodeOptions = new QRCodeOptions()
                        {
                            Model = (string) prop
                        };
                    }
                    else
                    {
                        barcode.QrCodeOptions.Model = (string) prop;
                    }
                })
                .SetIfNotNull(QrCodeEncodingKey, (prop) =>
                {
                    if (barcode.QrCodeOptions == null)
                    {
                        barcode.QrCodeOptions = new QRCodeOptions()
                        {
                            Encoding = (string) prop
                        };
                    }
                    else
                    {
                        barcode.QrCodeOptions.Encoding = (string) prop;
                    }
                })
                .SetIfNotNull(QuietZoneLeftKey, (prop) =>
                {
                    // Each quiet-zone side is normalized as a length expression and wrapped in a
                    // new Length. A side whose key is absent keeps whatever the QuietZone instance
                    // holds.
                    if (barcode.QuietZone == null)
                    {
                        barcode.QuietZone = new QuietZone()
                        {
                            Left = new Length((string) prop.NormalizeLengthExpression())
                        };
                    }
                    else
                    {
                        barcode.QuietZone.Left = new Length((string) prop.NormalizeLengthExpression());
                    }
                })
                .SetIfNotNull(QuietZoneRightKey, (prop) =>
                {
                    if (barcode.QuietZone == null)
                    {
                        barcode.QuietZone = new QuietZone()
                        {
                            Right = new Length((string) prop.NormalizeLengthExpression())
                        };
                    }
                    else
                    {
                        barcode.QuietZone.Right = new Length((string) prop.NormalizeLengthExpression());
                    }
                })
                .SetIfNotNull(QuietZoneTopKey, (prop) =>
                {
                    if (barcode.QuietZone == null)
                    {
                        barcode.QuietZone = new QuietZone()
                        {
                            Top = new Length((string) prop.NormalizeLengthExpression())
                        };
                    }
                    else
                    {
                        barcode.QuietZone.Top = new Length((string) prop.NormalizeLengthExpression());
                    }
                })
                .SetIfNotNull(QuietZoneBottomKey, (prop) =>
                {
                    if (barcode.QuietZone == null)
                    {
                        barcode.QuietZone = new QuietZone()
                        {
                            Bottom = new Length((string) prop.NormalizeLengthExpression())
                        };
                    }
                    else
                    {
                        barcode.QuietZone.Bottom = new Length((string) prop.NormalizeLengthExpression());
                    }
                })
                .SetIfNotNull(RssExpandedRowCountKey, (prop) =>
                {
                    // The row count is the only field read for RssExpandedStacked, and it is
                    // parsed with int.Parse.
                    if (barcode.RssExpandedStacked == null)
                    {
                        barcode.RssExpandedStacked = new RssExpandedStacked()
                        {
                            RowCount = int.Parse((string) prop)
                        };
                    }
                    else
                    {
                        barcode.RssExpandedStacked.RowCount = int.Parse((string) prop);
                    }
                })
                .SetIfNotNull(SupplementValueKey, (prop) =>
                {
                    // The supplement value is assigned without conversion, matching how
                    // GetSupplementProperties writes it.
                    if (barcode.SupplementOptions == null)
                    {
                        barcode.SupplementOptions = new SupplementOptions()
                        {
                            Value = prop
                        };
                    }
                    else
                    {
                        barcode.SupplementOptions.Value = prop;
                    }
                })
                .SetIfNotNull(SupplementBarHeightKey, (prop) =>
                {
                    // BarHeight and, below, Spacing are normalized as length expressions and
                    // wrapped in new Length values, as the quiet-zone sides are.
                    if (barcode.SupplementOptions == null)
                    {
                        barcode.SupplementOptions = new SupplementOptions()
                        {
                            BarHeight = new Length((string) prop.NormalizeLengthExpression())
                        };
                    }
                    else
                    {
                        barcode.SupplementOptions.BarHeight = new Length((string) prop.NormalizeLengthExpression());
                    }
                })
                .SetIfNotNull(SupplementSpacingKey, (prop) =>
                {
                    if (barcode.SupplementOptions == null)
                    {
                        barcode.SupplementOptions = new SupplementOptions()
                        {
                            Spacing = new Length((string) prop.NormalizeLengthExpression())
                        };
                    }
                    else
                    {
                        barcode.SupplementOptions.Spacing = new Length((string) prop.NormalizeLengthExpression());
                    }
                })
                .SetIfNotNull(SupplementCaptionLocationKey, (prop) =>
                {
                    // CaptionLocation is read as text into the same SupplementOptions instance.
                    if (barcode.SupplementOptions == null)
                    {
                        barcode.SupplementOptions = new SupplementOptions()
                        {
                            CaptionLocation = (string) prop
                        };
                    }
                    else
                    {
                        barcode.SupplementOptions.CaptionLocation = (string) prop;
                    }
                });

            // An option object whose keys were all absent is never created by these setters and
            // stays as the new Barcode left it.
            return barcode;
        }
    }
}
#pragma warning restore 1591,612,618,219
