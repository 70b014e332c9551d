/*
 * Converts a barcode between the designer model (Design.Barcode) and the report object model's
 * CustomReportItem, where every barcode setting is stored as a string custom property under one of
 * the dd: keys below. The first Convert copies the shared report-item data through MapHelper, sets
 * the item type, then adds the top-level settings and, for each option group object that is not
 * null, the entries built by the matching private ConvertX helper. The second Convert reads the
 * item's CustomProperties back key by key with SetIfNotNullAndRemove, parsing the text into ints,
 * floats, booleans, an enum and Length values. It creates an option group object only when one of
 * that group's keys is found. Both directions use the same key constants, so a key string changed
 * here changes both what is written and what can be read back.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
    /// <summary>
    /// Has only constants and static methods and keeps no state between calls, so the two Convert
    /// overloads need no setup and can be called in any order.
    /// </summary>
    class BarcodeMapper
    {
        /// <summary>
        /// Custom property keys shared by both Convert methods. Dotted names such as
        /// dd:QRCodeOptions.Mask belong to a nested option group on Design.Barcode, and the rest
        /// map to top-level barcode fields. Because the reader looks up exactly these strings,
        /// editing one means items written with the old key no longer fill that field.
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
        /// Unlike the other group keys, this one has no Ean128Fnc1Options. prefix and is the plain
        /// dd:Resolution. Both the writer and the reader still tie it to
        /// Ean128Fnc1Options.Resolution.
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
        private const string QuietZoneLeft = "dd:QuietZone.Left";
        private const string QuietZoneRight = "dd:QuietZone.Right";
        private const string QuietZoneTop = "dd:QuietZone.Top";
        private const string QuietZoneBottom = "dd:QuietZone.Bottom";
        private const string Rotation = "dd:Rotation";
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

        /// <summary>
        /// Turns each nullable field into its ToString text, or into null when it has no value. For
        /// example, Grouping = true gives "True" under dd:Code49Options.Grouping, and GroupNumber =
        /// null passes null for its key. The writing Convert appends this result only when
        /// Code49Options is not null.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertCode49Option(Design.Code49Options options)
        {
            return new CustomPropertyDefinitionCollection()
                    .AddIfNotNullOrEmpty(Code49OptionsGrouping, options.Grouping.HasValue ? options.Grouping.ToString() : null)
                    .AddIfNotNullOrEmpty(Code49OptionsGroupNumber, options.GroupNumber.HasValue ? options.GroupNumber.ToString() : null);
        }

        /// <summary>
        /// The string fields EccMode, both symbol sizes, Ecc200EncodingMode and Encoding are passed
        /// on exactly as they are. FileIdentifier, StructureNumber and StructuredAppend are
        /// nullable and become text or null. On the way back the reader applies int.Parse to the
        /// first two and ToBoolean to StructuredAppend, so their text must stay in those forms.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertDataMatrixOption(Design.DataMatrixOptions options)
        {
            return new CustomPropertyDefinitionCollection()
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
        /// All three fields are nullable numbers written as text, and the reader parses each with
        /// int.Parse. For example, ModuleSize = 3 is written as "3" and read back as 3. Resolution
        /// goes under the unprefixed dd:Resolution key.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertEan128Fnc1Options(Design.Ean128Fnc1Options options)
        {
            return new CustomPropertyDefinitionCollection()
                    .AddIfNotNullOrEmpty(Ean128Fnc1OptionsResolution, options.Resolution.HasValue ? options.Resolution.ToString() : null)
                    .AddIfNotNullOrEmpty(Ean128Fnc1OptionsModuleSize, options.ModuleSize.HasValue ? options.ModuleSize.ToString() : null)
                    .AddIfNotNullOrEmpty(Ean128Fnc1OptionsBarAdjust, options.BarAdjust.HasValue ? options.BarAdjust.ToString() : null);
        }

        /// <summary>
        /// CompactionMode and Version are copied as strings. SegmentIndex, SegmentCount and FileID
        /// are nullable numbers that become text, or null when unset, and the reader restores them
        /// with int.Parse.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertMicroPdf417Options(Design.MicroPDF417Options options)
        {
            return new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(MicroPDF417OptionsCompactionMode, options.CompactionMode)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsVersion, options.Version)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsSegmentIndex, options.SegmentIndex.HasValue ? options.SegmentIndex.ToString() : null)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsSegmentCount, options.SegmentCount.HasValue ? options.SegmentCount.ToString() : null)
                .AddIfNotNullOrEmpty(MicroPDF417OptionsFileID, options.FileID.HasValue ? options.FileID.ToString() : null);
        }

        /// <summary>
        /// All four settings are strings and are passed through unchanged, with no HasValue checks.
        /// Version stays text here, while the full QR code Version is numeric.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertMicroQrCodeOptions(Design.MicroQRCodeOptions options)
        {
            return new CustomPropertyDefinitionCollection()
                    .AddIfNotNullOrEmpty(MicroQRCodeOptionsVersion, options.Version)
                    .AddIfNotNullOrEmpty(MicroQRCodeOptionsErrorLevel, options.ErrorLevel)
                    .AddIfNotNullOrEmpty(MicroQRCodeOptionsMask, options.Mask)
                    .AddIfNotNullOrEmpty(MicroQRCodeOptionsEncoding, options.Encoding);
        }

        /// <summary>
        /// Columns and Rows are nullable numbers written as text and read back with int.Parse.
        /// Pdf417Type is stored under dd:Pdf417Options.Type, so the property name and the key
        /// differ.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertPdf417Options(Design.Pdf417Options options)
        {
            return new CustomPropertyDefinitionCollection()
                    .AddIfNotNullOrEmpty(Pdf417OptionsColumns, options.Columns.HasValue ? options.Columns.ToString() : null)
                    .AddIfNotNullOrEmpty(Pdf417OptionsRows, options.Rows.HasValue ? options.Rows.ToString() : null)
                    .AddIfNotNullOrEmpty(Pdf417OptionsErrorCorrectionLevel, options.ErrorCorrectionLevel)
                    .AddIfNotNullOrEmpty(Pdf417OptionsType, options.Pdf417Type);
        }

        /// <summary>
        /// Connection is a nullable boolean, and ConnectionNumber and Version are nullable numbers;
        /// all three are written as ToString text or null. ErrorLevel, Mask, Model and Encoding are
        /// strings copied as they are.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertQrCodeOptions(Design.QRCodeOptions options)
        {
            return new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(QRCodeOptionsConnection, options.Connection.HasValue ? options.Connection.ToString() : null)
                .AddIfNotNullOrEmpty(QRCodeOptionsConnectionNumber, options.ConnectionNumber.HasValue ? options.ConnectionNumber.ToString() : null)
                .AddIfNotNullOrEmpty(QRCodeOptionsVersion, options.Version.HasValue ? options.Version.ToString() : null)
                .AddIfNotNullOrEmpty(QRCodeOptionsErrorLevel, options.ErrorLevel)
                .AddIfNotNullOrEmpty(QRCodeOptionsMask, options.Mask)
                .AddIfNotNullOrEmpty(QRCodeOptionsModel, options.Model)
                .AddIfNotNullOrEmpty(QRCodeOptionsEncoding, options.Encoding);
        }

        /// <summary>
        /// Each side is written with the ToString of its value, or null when it is unset. The
        /// reader rebuilds each side as new Length(text.NormalizeLengthExpression()), so the text
        /// produced here must be something that normalization and the Length constructor accept.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertQuietZone(Design.QuietZone qZone)
        {
            return new CustomPropertyDefinitionCollection()
                    .AddIfNotNullOrEmpty(QuietZoneLeft, qZone.Left.HasValue ? qZone.Left.ToString() : null)
                    .AddIfNotNullOrEmpty(QuietZoneRight, qZone.Right.HasValue ? qZone.Right.ToString() : null)
                    .AddIfNotNullOrEmpty(QuietZoneTop, qZone.Top.HasValue ? qZone.Top.ToString() : null)
                    .AddIfNotNullOrEmpty(QuietZoneBottom, qZone.Bottom.HasValue ? qZone.Bottom.ToString() : null);
        }

        /// <summary>
        /// Value and CaptionLocation are strings copied as they are. BarHeight and Spacing are
        /// nullable values written as text, and on reading they are rebuilt as Length objects from
        /// normalized text. The keys carry a Supplement prefix that the property names lack, for
        /// example Value goes under dd:SupplementOptions.SupplementValue.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertSupplementOptions(Design.SupplementOptions options)
        {
            return new CustomPropertyDefinitionCollection()
                    .AddIfNotNullOrEmpty(SupplementOptionsSupplementValue, options.Value)
                    .AddIfNotNullOrEmpty(SupplementOptionsSupplementBarHeight, options.BarHeight.HasValue ? options.BarHeight.ToString() : null)
                    .AddIfNotNullOrEmpty(SupplementOptionsSupplementSpacing, options.Spacing.HasValue ? options.Spacing.ToString() : null)
                    .AddIfNotNullOrEmpty(SupplementOptionsSupplementCaptionLocation, options.CaptionLocation);
        }

        /// <summary>
        /// CompositeType is written under dd:GS1CompositeOptions.Type, and Value is written under
        /// its own key. Both are strings copied unchanged.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertGs1CompositeOptions(Design.GS1CompositeOptions options)
        {
            return new CustomPropertyDefinitionCollection()
                    .AddIfNotNullOrEmpty(GS1CompositeOptionsType, options.CompositeType)
                    .AddIfNotNullOrEmpty(GS1CompositeOptionsValue, options.Value);
        }

        /// <summary>
        /// ErrorCorrection and Layers are nullable numbers written as text, or null when unset, and
        /// read back with int.Parse. Encoding is a string copied unchanged.
        /// </summary>
        private static IEnumerable<CustomPropertyDefinition> ConvertAztecOptions(Design.AztecOptions options)
        {
            return new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(AztecOptionsErrorCorrection, options.ErrorCorrection.HasValue ? options.ErrorCorrection.ToString() : null)
                .AddIfNotNullOrEmpty(AztecOptionsLayers, options.Layers.HasValue ? options.Layers.ToString() : null)
                .AddIfNotNullOrEmpty(AztecOptionsEncoding, options.Encoding);
        }

        /// <summary>
        /// Builds a new CustomReportItem from a designer barcode. The steps run in this order: set
        /// the accessible description, run the shared report-item conversion, set the type, add the
        /// top-level barcode settings, add each option group that is present, and finally add the
        /// collected entries to the item's CustomProperties.
        /// </summary>
        internal static CustomReportItem Convert(Design.Barcode barcode)
        {
            // A null description is replaced with ExpressionInfo.EmptyString. The reader copies
            // the value back as it is, so a barcode that starts with a null description comes back
            // holding EmptyString instead of null.
            var result = new CustomReportItem
                { AccessibleDescription = barcode.AccessibleDescription ?? ExpressionInfo.EmptyString };
            MapHelper.ConvertReportItem(result, barcode);
            // The type is assigned after MapHelper.ConvertReportItem, so this value is the one the
            // item ends up with.
            result.Type = MapHelper.GetCustomReportItemRomType(barcode.Type);
            CustomPropertyDefinitionCollection properties = new CustomPropertyDefinitionCollection();
            // ToString is called directly on NWRation, CaptionGrouping, CheckSum and
            // DataElementStyle, with no HasValue or null check. For the enum, ToString gives the
            // member name, which Enum.Parse in the reader accepts. The ?. operator on
            // MaxiCodeOptions and RssExpandedStacked stops the whole chain when the group is null,
            // so a missing group yields null for its key instead of throwing.
            properties
                .AddIfNotNullOrEmpty(BarHeight, barcode.BarHeight)
                .AddIfNotNullOrEmpty(InvalidBarcodeText, barcode.InvalidBarcodeText)
                .AddIfNotNullOrEmpty(Symbology, barcode.Symbology)
                .AddIfNotNullOrEmpty(Value, barcode.Value)
                .AddIfNotNullOrEmpty(NarrowBarWidth, barcode.NarrowBarWidth)
                .AddIfNotNullOrEmpty(NWRatio, barcode.NWRation.ToString())
                .AddIfNotNullOrEmpty(Rotation, barcode.Rotation)
                .AddIfNotNullOrEmpty(CaptionGrouping, barcode.CaptionGrouping.ToString())
                .AddIfNotNullOrEmpty(CaptionLocation, barcode.CaptionLocation)
                .AddIfNotNullOrEmpty(Checksum, barcode.CheckSum.ToString())
                .AddIfNotNullOrEmpty(DataElementStyle, barcode.DataElementStyle.ToString())
                .AddIfNotNullOrEmpty(MaxiCodeOptionsMode, barcode.MaxiCodeOptions?.Mode)
                .AddIfNotNullOrEmpty(RssExpandedStackedRowCount, barcode.RssExpandedStacked?.RowCount.ToString());

            // Each option group is converted only when its object exists. No two groups share a
            // key, so the order of these blocks only affects where each group's entries sit in the
            // collection. MaxiCodeOptions and RssExpandedStacked have one field each and were
            // already handled inline above.
            if (barcode.Gs1CompositeOptions != null)
                properties.AddRange(ConvertGs1CompositeOptions(barcode.Gs1CompositeOptions));
            if (barcode.Code49Options != null)
                properties.AddRange(ConvertCode49Option(barcode.Code49Options));
            if (barcode.DataMatrixOptions != null)
                properties.AddRange(ConvertDataMatrixOption(barcode.DataMatrixOptions));
            if (barcode.Ean128Fnc1Options != null)
                properties.AddRange(ConvertEan128Fnc1Options(barcode.Ean128Fnc1Options));
            if (barcode.MicroPdf417Options != null)
                properties.AddRange(ConvertMicroPdf417Options(barcode.MicroPdf417Options));
            if (barcode.MicroQrCodeOptions != null)
                properties.AddRange(ConvertMicroQrCodeOptions(barcode.MicroQrCodeOptions));
            if (barcode.Pdf417Options != null)
                properties.AddRange(ConvertPdf417Options(barcode.Pdf417Options));
            if (barcode.QrCodeOptions != null)
                properties.AddRange(ConvertQrCodeOptions(barcode.QrCodeOptions));
            if (barcode.QuietZone != null)
                properties.AddRange(ConvertQuietZone(barcode.QuietZone));
            if (barcode.SupplementOptions != null)
                properties.AddRange(ConvertSupplementOptions(barcode.SupplementOptions));
            if (barcode.AztecOptions != null)
                properties.AddRange(ConvertAztecOptions(barcode.AztecOptions));
            // The entries are gathered in a separate collection and handed to the item in one
            // AddRange call at the end.
            result.CustomProperties.AddRange(properties);
            return result;
        }

        /// <summary>
        /// Builds a designer barcode from a CustomReportItem. Top-level settings are read first,
        /// then each option group key. MapHelper.ConvertReportItem runs last on the new barcode.
        /// </summary>
        internal static Design.Barcode Convert(CustomReportItem reportItem)
        {
            var barcode = new Design.Barcode();
            barcode.AccessibleDescription = reportItem.AccessibleDescription;
            // BarHeight, InvalidBarcodeText, Symbology, Value, Rotation and CaptionLocation are
            // copied as text, while NarrowBarWidth goes through NormalizeLengthExpression first.
            // float.Parse throws FormatException when the NWRatio text is not a number. Enum.Parse
            // is case-sensitive and throws ArgumentException for a name that is not a member.
            // Inside typeof and the cast, DataElementStyle refers to the enum type, while the
            // DataElementStyle passed as the first argument is the string key constant.
            reportItem.CustomProperties
                .SetIfNotNullAndRemove(BarHeight, prop => barcode.BarHeight = prop)
                .SetIfNotNullAndRemove(InvalidBarcodeText, prop => barcode.InvalidBarcodeText = prop)
                .SetIfNotNullAndRemove(Symbology, prop => barcode.Symbology = prop)
                .SetIfNotNullAndRemove(Value, prop => barcode.Value = prop)
                .SetIfNotNullAndRemove(NarrowBarWidth, prop => barcode.NarrowBarWidth = prop.NormalizeLengthExpression())
                .SetIfNotNullAndRemove(NWRatio, prop => barcode.NWRation = float.Parse(prop))
                .SetIfNotNullAndRemove(Rotation,prop => barcode.Rotation = prop)
                .SetIfNotNullAndRemove(CaptionGrouping, prop => barcode.CaptionGrouping = prop.ToBoolean(Defaults.CaptionGrouping))
                .SetIfNotNullAndRemove(CaptionLocation, prop => barcode.CaptionLocation = prop)
                .SetIfNotNullAndRemove(Checksum, prop => barcode.CheckSum = prop.ToBoolean(Defaults.Checksum))
                .SetIfNotNullAndRemove(DataElementStyle, prop => barcode.DataElementStyle = (DataElementStyle)Enum.Parse(typeof(DataElementStyle), prop));

            // Every group key follows the same create-or-update pattern. The first key found for a
            // group creates the group object with only that field set, and later keys of the same
            // group fill that same object. For example, if dd:QRCodeOptions.Mask is the only QR
            // key present, QrCodeOptions is created with Mask set and every other field left at
            // its default. A group with none of its keys present stays null, which matches how the
            // writer skips null groups.
            reportItem.CustomProperties
                .SetIfNotNullAndRemove(Code49OptionsGrouping, prop =>
                {
                    // If Code49Options does not exist yet, it is created with just Grouping.
                    // Otherwise only Grouping is changed, so GroupNumber keeps any value set by
                    // the next key, whichever one arrives first.
                    if (barcode.Code49Options == null) barcode.Code49Options = new Design.Code49Options { Grouping = prop.ToBoolean(Defaults.Code49OptionsGrouping) };
                    else barcode.Code49Options.Grouping = prop.ToBoolean(Defaults.Code49OptionsGrouping);
                })
                .SetIfNotNullAndRemove(Code49OptionsGroupNumber, prop =>
                {
                    // int.Parse accepts only integer text, for example "2" gives 2. Text such as
                    // "2.0" throws FormatException, and a number outside the int range throws
                    // OverflowException. The same rule applies to every int.Parse in the lambdas
                    // below.
                    if (barcode.Code49Options == null) barcode.Code49Options = new Design.Code49Options { GroupNumber = int.Parse(prop) };
                    else barcode.Code49Options.GroupNumber = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEccMode, prop =>
                {
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { EccMode = prop };
                    else barcode.DataMatrixOptions.EccMode = prop;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEcc200SymbolSize, prop =>
                {
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { Ecc200SymbolSize = prop };
                    else barcode.DataMatrixOptions.Ecc200SymbolSize = prop;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEcc200EncodingMode, prop =>
                {
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { Ecc200EncodingMode = prop };
                    else barcode.DataMatrixOptions.Ecc200EncodingMode = prop;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEcc000_140SymbolSize, prop =>
                {
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { Ecc000_140SymbolSize = prop };
                    else barcode.DataMatrixOptions.Ecc000_140SymbolSize = prop;
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsStructuredAppend, prop =>
                {
                    // The text is converted by ToBoolean, which receives
                    // Defaults.DataMatrixOptionsStructuredAppend. The same call is used whether
                    // the group is new or already exists.
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { StructuredAppend = prop.ToBoolean(Defaults.DataMatrixOptionsStructuredAppend) };
                    else barcode.DataMatrixOptions.StructuredAppend = prop.ToBoolean(Defaults.DataMatrixOptionsStructuredAppend);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsStructureNumber, prop =>
                {
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { StructureNumber = int.Parse(prop) };
                    else barcode.DataMatrixOptions.StructureNumber = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsFileIdentifier, prop =>
                {
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { FileIdentifier = int.Parse(prop) };
                    else barcode.DataMatrixOptions.FileIdentifier = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(DataMatrixOptionsEncoding, prop =>
                {
                    if (barcode.DataMatrixOptions == null) barcode.DataMatrixOptions = new Design.DataMatrixOptions { Encoding = prop };
                    else barcode.DataMatrixOptions.Encoding = prop;
                })
                .SetIfNotNullAndRemove(Ean128Fnc1OptionsResolution, prop =>
                {
                    // The key looked up here is the unprefixed dd:Resolution, even though the
                    // value lands in Ean128Fnc1Options.Resolution.
                    if (barcode.Ean128Fnc1Options == null) barcode.Ean128Fnc1Options = new Design.Ean128Fnc1Options { Resolution = int.Parse(prop) };
                    else barcode.Ean128Fnc1Options.Resolution = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(Ean128Fnc1OptionsModuleSize, prop =>
                {
                    if (barcode.Ean128Fnc1Options == null) barcode.Ean128Fnc1Options = new Design.Ean128Fnc1Options { ModuleSize = int.Parse(prop) };
                    else barcode.Ean128Fnc1Options.ModuleSize = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(Ean128Fnc1OptionsBarAdjust, prop =>
                {
                    if (barcode.Ean128Fnc1Options == null) barcode.Ean128Fnc1Options = new Design.Ean128Fnc1Options { BarAdjust = int.Parse(prop) };
                    else barcode.Ean128Fnc1Options.BarAdjust = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(GS1CompositeOptionsType, prop =>
                {
                    if (barcode.Gs1CompositeOptions == null) barcode.Gs1CompositeOptions = new Design.GS1CompositeOptions { CompositeType = prop };
                    else barcode.Gs1CompositeOptions.CompositeType = prop;
                })
                .SetIfNotNullAndRemove(GS1CompositeOptionsValue, prop =>
                {
                    if (barcode.Gs1CompositeOptions == null) barcode.Gs1CompositeOptions = new Design.GS1CompositeOptions { Value = prop };
                    else barcode.Gs1CompositeOptions.Value = prop;
                })
                .SetIfNotNullAndRemove(MaxiCodeOptionsMode, prop =>
                {
                    // MaxiCodeOptions has only this one mapped field, so the group is created from
                    // Mode alone, mirroring the writer's MaxiCodeOptions?.Mode.
                    if (barcode.MaxiCodeOptions == null) barcode.MaxiCodeOptions = new Design.MaxiCodeOptions() { Mode = prop };
                    else barcode.MaxiCodeOptions.Mode = prop;
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsCompactionMode, prop =>
                {
                    if (barcode.MicroPdf417Options == null) barcode.MicroPdf417Options = new Design.MicroPDF417Options { CompactionMode = prop };
                    else barcode.MicroPdf417Options.CompactionMode = prop;
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsVersion, prop =>
                {
                    if (barcode.MicroPdf417Options == null) barcode.MicroPdf417Options = new Design.MicroPDF417Options { Version = prop };
                    else barcode.MicroPdf417Options.Version = prop;
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsSegmentIndex, prop =>
                {
                    if (barcode.MicroPdf417Options == null) barcode.MicroPdf417Options = new Design.MicroPDF417Options { SegmentIndex = int.Parse(prop) };
                    else barcode.MicroPdf417Options.SegmentIndex = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsSegmentCount, prop =>
                {
                    if (barcode.MicroPdf417Options == null) barcode.MicroPdf417Options = new Design.MicroPDF417Options { SegmentCount = int.Parse(prop) };
                    else barcode.MicroPdf417Options.SegmentCount = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(MicroPDF417OptionsFileID, prop =>
                {
                    if (barcode.MicroPdf417Options == null) barcode.MicroPdf417Options = new Design.MicroPDF417Options { FileID = int.Parse(prop) };
                    else barcode.MicroPdf417Options.FileID = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsVersion, prop =>
                {
                    if (barcode.MicroQrCodeOptions == null) barcode.MicroQrCodeOptions = new Design.MicroQRCodeOptions { Version = prop };
                    else barcode.MicroQrCodeOptions.Version = prop;
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsErrorLevel, prop =>
                {
                    if (barcode.MicroQrCodeOptions == null) barcode.MicroQrCodeOptions = new Design.MicroQRCodeOptions { ErrorLevel = prop };
                    else barcode.MicroQrCodeOptions.ErrorLevel = prop;
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsMask, prop =>
                {
                    if (barcode.MicroQrCodeOptions == null) barcode.MicroQrCodeOptions = new Design.MicroQRCodeOptions { Mask = prop };
                    else barcode.MicroQrCodeOptions.Mask = prop;
                })
                .SetIfNotNullAndRemove(MicroQRCodeOptionsEncoding, prop =>
                {
                    if (barcode.MicroQrCodeOptions == null) barcode.MicroQrCodeOptions = new Design.MicroQRCodeOptions { Encoding = prop };
                    else barcode.MicroQrCodeOptions.Encoding = prop;
                })
                .SetIfNotNullAndRemove(Pdf417OptionsColumns, prop =>
                {
                    if (barcode.Pdf417Options == null) barcode.Pdf417Options = new Design.Pdf417Options { Columns = int.Parse(prop) };
                    else barcode.Pdf417Options.Columns = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(Pdf417OptionsRows, prop =>
                {
                    if (barcode.Pdf417Options == null) barcode.Pdf417Options = new Design.Pdf417Options { Rows = int.Parse(prop) };
                    else barcode.Pdf417Options.Rows = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(Pdf417OptionsErrorCorrectionLevel, prop =>
                {
                    if (barcode.Pdf417Options == null) barcode.Pdf417Options = new Design.Pdf417Options { ErrorCorrectionLevel = prop };
                    else barcode.Pdf417Options.ErrorCorrectionLevel = prop;
                })
                .SetIfNotNullAndRemove(Pdf417OptionsType, prop =>
                {
                    if (barcode.Pdf417Options == null) barcode.Pdf417Options = new Design.Pdf417Options { Pdf417Type = prop };
                    else barcode.Pdf417Options.Pdf417Type = prop;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsConnection, prop =>
                {
                    // Connection is converted with ToBoolean using
                    // Defaults.QRCodeOptionsConnection. The writer produced this text from a
                    // nullable boolean's ToString, such as "True".
                    if (barcode.QrCodeOptions == null) barcode.QrCodeOptions = new Design.QRCodeOptions { Connection = prop.ToBoolean(Defaults.QRCodeOptionsConnection) };
                    else barcode.QrCodeOptions.Connection = prop.ToBoolean(Defaults.QRCodeOptionsConnection);
                })
                .SetIfNotNullAndRemove(QRCodeOptionsConnectionNumber, prop =>
                {
                    if (barcode.QrCodeOptions == null) barcode.QrCodeOptions = new Design.QRCodeOptions { ConnectionNumber = int.Parse(prop) };
                    else barcode.QrCodeOptions.ConnectionNumber = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(QRCodeOptionsVersion, prop =>
                {
                    // The QR code Version goes through int.Parse, whereas the Micro QR code
                    // Version above is kept as text.
                    if (barcode.QrCodeOptions == null) barcode.QrCodeOptions = new Design.QRCodeOptions { Version = int.Parse(prop) };
                    else barcode.QrCodeOptions.Version = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(QRCodeOptionsErrorLevel, prop =>
                {
                    if (barcode.QrCodeOptions == null) barcode.QrCodeOptions = new Design.QRCodeOptions { ErrorLevel = prop };
                    else barcode.QrCodeOptions.ErrorLevel = prop;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsMask, prop =>
                {
                    if (barcode.QrCodeOptions == null) barcode.QrCodeOptions = new Design.QRCodeOptions { Mask = prop };
                    else barcode.QrCodeOptions.Mask = prop;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsModel, prop =>
                {
                    if (barcode.QrCodeOptions == null) barcode.QrCodeOptions = new Design.QRCodeOptions { Model = prop };
                    else barcode.QrCodeOptions.Model = prop;
                })
                .SetIfNotNullAndRemove(QRCodeOptionsEncoding, prop =>
                {
                    if (barcode.QrCodeOptions == null) barcode.QrCodeOptions = new Design.QRCodeOptions { Encoding = prop };
                    else barcode.QrCodeOptions.Encoding = prop;
                })
                .SetIfNotNullAndRemove(QuietZoneLeft, prop =>
                {
                    // Each quiet-zone side is built as a new Length from normalized text, and that
                    // one side is assigned on a new or existing QuietZone. Sides whose keys are
                    // absent keep the defaults of the QuietZone object.
                    if (barcode.QuietZone == null) barcode.QuietZone = new Design.QuietZone() { Left = new Length(prop.NormalizeLengthExpression()) };
                    else barcode.QuietZone.Left = new Length(prop.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(QuietZoneRight, prop =>
                {
                    if (barcode.QuietZone == null) barcode.QuietZone = new Design.QuietZone() { Right = new Length(prop.NormalizeLengthExpression()) };
                    else barcode.QuietZone.Right = new Length(prop.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(QuietZoneTop, prop =>
                {
                    if (barcode.QuietZone == null) barcode.QuietZone = new Design.QuietZone() { Top = new Length(prop.NormalizeLengthExpression()) };
                    else barcode.QuietZone.Top = new Length(prop.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(QuietZoneBottom, prop =>
                {
                    if (barcode.QuietZone == null) barcode.QuietZone = new Design.QuietZone() { Bottom = new Length(prop.NormalizeLengthExpression()) };
                    else barcode.QuietZone.Bottom = new Length(prop.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(RssExpandedStackedRowCount, prop =>
                {
                    // RowCount is parsed with int.Parse. RssExpandedStacked is created here only
                    // when this key is present, matching the writer's null-conditional output.
                    if (barcode.RssExpandedStacked == null) barcode.RssExpandedStacked = new Design.RssExpandedStacked { RowCount = int.Parse(prop) };
                    else barcode.RssExpandedStacked.RowCount = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementValue, prop =>
                {
                    if (barcode.SupplementOptions == null) barcode.SupplementOptions = new Design.SupplementOptions { Value = prop };
                    else barcode.SupplementOptions.Value = prop;
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementBarHeight, prop =>
                {
                    // The supplement BarHeight and Spacing become Length objects built from
                    // normalized text. By contrast, the top-level dd:BarHeight above is stored on
                    // the barcode as unnormalized text.
                    if (barcode.SupplementOptions == null) barcode.SupplementOptions = new Design.SupplementOptions { BarHeight = new Length(prop.NormalizeLengthExpression()) };
                    else barcode.SupplementOptions.BarHeight = new Length(prop.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementSpacing, prop =>
                {
                    if (barcode.SupplementOptions == null) barcode.SupplementOptions = new Design.SupplementOptions { Spacing = new Length(prop.NormalizeLengthExpression()) };
                    else barcode.SupplementOptions.Spacing = new Length(prop.NormalizeLengthExpression());
                })
                .SetIfNotNullAndRemove(SupplementOptionsSupplementCaptionLocation, prop =>
                {
                    if (barcode.SupplementOptions == null) barcode.SupplementOptions = new Design.SupplementOptions { CaptionLocation = prop };
                    else barcode.SupplementOptions.CaptionLocation = prop;
                })
                .SetIfNotNullAndRemove(AztecOptionsErrorCorrection, prop =>
                {
                    // ErrorCorrection and Layers use int.Parse, while Encoding below is copied as
                    // text. Together the three keys rebuild AztecOptions the way
                    // ConvertAztecOptions wrote them.
                    if (barcode.AztecOptions == null) barcode.AztecOptions = new Design.AztecOptions { ErrorCorrection = int.Parse(prop) };
                    else barcode.AztecOptions.ErrorCorrection = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(AztecOptionsLayers, prop =>
                {
                    if (barcode.AztecOptions == null) barcode.AztecOptions = new Design.AztecOptions { Layers = int.Parse(prop) };
                    else barcode.AztecOptions.Layers = int.Parse(prop);
                })
                .SetIfNotNullAndRemove(AztecOptionsEncoding, prop =>
                {
                    if (barcode.AztecOptions == null) barcode.AztecOptions = new Design.AztecOptions { Encoding = prop };
                    else barcode.AztecOptions.Encoding = prop;
                });
            // This runs after every barcode key has been handled, so anything it assigns on the
            // barcode replaces the values set above.
            MapHelper.ConvertReportItem(barcode, reportItem);
            return barcode;
        }
    }
}
