/*
 * Converts a barcode between two object models in both directions by turning its settings into
 * string custom properties with "dd:" keys and reading them back. ToCustomReportItem first runs
 * the shared report-item conversion and sets the item Type. It then writes the top-level settings
 * and, for each option group that is not null, the entries built by one private Map helper.
 * ToBarcode reverses this: it looks up the same keys and parses each stored text back into its
 * typed property, creating option objects as their keys turn up. The key constants are the only
 * link between the two directions, and every method is static and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Has no instance members; both directions use the key constants below, so a setting survives
    /// a round trip only if the writer and the reader use the same key.
    /// </summary>
    internal class BarcodeMapper
    {
        /// <summary>
        /// Each key is the name under which one barcode setting is stored as a custom property.
        /// ToCustomReportItem writes with it and ToBarcode reads with the same constant, so
        /// changing a string here means items stored under the old name are no longer read back
        /// into that setting.
        /// </summary>
        private const string BarHeightKey = @"dd:BarHeight";
        /// <summary>
        /// Holds the CaptionGrouping flag as the text of its ToString(); ToBarcode turns it back
        /// with ToBoolean.
        /// </summary>
        private const string CaptionGroupingKey = @"dd:CaptionGrouping";
        private const string CaptionLocationKey = @"dd:CaptionLocation";
        /// <summary>
        /// Holds the barcode's CheckSum value, even though the key reads ComputeChecksum.
        /// </summary>
        private const string ComputeChecksumKey = @"dd:ComputeChecksum";
        /// <summary>
        /// Holds the DataElementStyle enum as its member name, which ToBarcode reads back with
        /// Enum.Parse.
        /// </summary>
        private const string DataElementStyleKey = @"dd:DataElementStyle";
        /// <summary>
        /// A key with a dot carries one member of a nested option object. ToBarcode creates that
        /// option object when it handles the first of its keys, for example
        /// dd:Code49Options.Grouping.
        /// </summary>
        private const string Code49GroupingKey = @"dd:Code49Options.Grouping";
        private const string Code49GroupNumberKey = @"dd:Code49Options.GroupNumber";
        private const string DataMatrixStructureNumberKey = @"dd:DataMatrixOptions.StructureNumber";
        private const string DataMatrixStructuredAppendKey = @"dd:DataMatrixOptions.StructuredAppend";
        private const string DataMatrixFileIdentifierKey = @"dd:DataMatrixOptions.FileIdentifier";
        private const string DataMatrixEcc000_140SymbolSizeKey = @"dd:DataMatrixOptions.Ecc000_140SymbolSize";
        private const string DataMatrixEcc200EncodingModeKey = @"dd:DataMatrixOptions.Ecc200EncodingMode";
        private const string DataMatrixEcc200SymbolSizeKey = @"dd:DataMatrixOptions.Ecc200SymbolSize";
        private const string DataMatrixEccModeKey = @"dd:DataMatrixOptions.EccMode";
        private const string DataMatrixEncodingKey = @"dd:DataMatrixOptions.Encoding";
        private const string Ean128ModuleSizeKey = @"dd:Ean128Fnc1Options.ModuleSize";
        private const string Ean128BarAdjustKey = @"dd:Ean128Fnc1Options.BarAdjust";
        /// <summary>
        /// Holds Ean128Fnc1Options.Resolution, although unlike the other Ean128 keys it has no
        /// option prefix; both directions use it for that member.
        /// </summary>
        private const string ResolutionKey = @"dd:Resolution";
        private const string Gs1CompositeTypeKey = @"dd:GS1CompositeOptions.Type";
        private const string Gs1CompositeValueKey = @"dd:GS1CompositeOptions.Value";
        private const string InvalidBarcodeTextKey = @"dd:InvalidBarcodeText";
        private const string MaxiCodeModeKey = @"dd:MaxiCodeOptions.Mode";
        private const string MicroPdf417CompactionModeKey = @"dd:MicroPDF417Options.CompactionMode";
        private const string MicroPdf417VersionKey = @"dd:MicroPDF417Options.Version";
        private const string MicroPdf417SegmentIndexKey = @"dd:MicroPDF417Options.SegmentIndex";
        private const string MicroPdf417SegmentCountKey = @"dd:MicroPDF417Options.SegmentCount";
        private const string MicroPdf417FileIdKey = @"dd:MicroPDF417Options.FileID";
        private const string MicroQrCodeMaskKey = @"dd:MicroQRCodeOptions.Mask";
        private const string MicroQrCodeVersionKey = @"dd:MicroQRCodeOptions.Version";
        private const string MicroQrCodeErrorLevelKey = @"dd:MicroQRCodeOptions.ErrorLevel";
        private const string MicroQrCodeEncodingKey = @"dd:MicroQRCodeOptions.Encoding";
        private const string NarrowBarWidthKey = @"dd:NarrowBarWidth";
        /// <summary>
        /// Holds the NWRation property; ToBarcode reads it back with float.Parse.
        /// </summary>
        private const string NWRatioKey = @"dd:NWRatio";
        private const string Pdf417ColumnsKey = @"dd:Pdf417Options.Columns";
        private const string Pdf417RowsKey = @"dd:Pdf417Options.Rows";
        private const string Pdf417ErrorCorrectionLevelKey = @"dd:Pdf417Options.ErrorCorrectionLevel";
        private const string Pdf417TypeKey = @"dd:Pdf417Options.Type";
        private const string QrCodeModelKey = @"dd:QRCodeOptions.Model";
        private const string QrCodeMaskKey = @"dd:QRCodeOptions.Mask";
        private const string QrCodeVersionKey = @"dd:QRCodeOptions.Version";
        private const string QrCodeConnectionKey = @"dd:QRCodeOptions.Connection";
        private const string QrCodeConnectionNumberKey = @"dd:QRCodeOptions.ConnectionNumber";
        private const string QrCodeErrorLevelKey = @"dd:QRCodeOptions.ErrorLevel";
        private const string QrCodeEncodingKey = @"dd:QRCodeOptions.Encoding";
        private const string QuietZoneLeftKey = @"dd:QuietZone.Left";
        private const string QuietZoneRightKey = @"dd:QuietZone.Right";
        private const string QuietZoneTopKey = @"dd:QuietZone.Top";
        private const string QuietZoneBottomKey = @"dd:QuietZone.Bottom";
        private const string RotationKey = @"dd:Rotation";
        /// <summary>
        /// Written only when the barcode's RssExpandedStacked object exists, because the writer
        /// reaches RowCount through ?..
        /// </summary>
        private const string RssExpandedStackedRowCountKey = @"dd:RssExpandedStacked.RowCount";
        private const string SupplementValueKey = @"dd:SupplementOptions.SupplementValue";
        private const string SupplementCaptionLocationKey = @"dd:SupplementOptions.SupplementCaptionLocation";
        private const string SupplementBarHeightKey = @"dd:SupplementOptions.SupplementBarHeight";
        private const string SupplementSpacingKey = @"dd:SupplementOptions.SupplementSpacing";
        private const string SymbologyKey = @"dd:Symbology";
        private const string ValueKey = @"dd:Value";


        /// <summary> 
        /// Maps a barcode to its PageReportModel equivalent having Designer specific properties. 
        /// </summary> 
        /// <param name="barcode">The barcode to map from and create a new barcode.</param> 
        /// <returns>The newly created barcode with main and Designer specific properties.</returns> 
        internal static CustomReportItem ToCustomReportItem(Barcode barcode)
        {
            // A new item is built here and filled from barcode's settings.
            CustomReportItem reportItem = new CustomReportItem();

            // The ConvertReportItem extension handles the data a barcode shares with other report
            // items; ToBarcode runs the matching overload in the other direction.
            reportItem.ConvertReportItem(barcode);
            // The item's Type comes from the barcode's own Type through
            // GetCustomReportItemRomType. ToBarcode sets no Type from the custom properties.
            reportItem.Type = barcode.Type.GetCustomReportItemRomType();

            // Entries are first gathered in this local collection and then added to the item's
            // CustomProperties in one AddRange at the end.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection();
            // Top-level settings are written first. Values that are not strings, such as NWRation,
            // CaptionGrouping, CheckSum and the DataElementStyle enum, are turned to text with
            // ToString(). The ?. on MaxiCodeOptions and RssExpandedStacked yields null when that
            // object is missing, so the call does not throw a NullReferenceException.
            customProperties
                .AddIfNotNullOrEmpty(BarHeightKey, barcode.BarHeight)
                .AddIfNotNullOrEmpty(InvalidBarcodeTextKey, barcode.InvalidBarcodeText)
                .AddIfNotNullOrEmpty(SymbologyKey, barcode.Symbology)
                .AddIfNotNullOrEmpty(ValueKey, barcode.Value)
                .AddIfNotNullOrEmpty(NarrowBarWidthKey, barcode.NarrowBarWidth)
                .AddIfNotNullOrEmpty(NWRatioKey, barcode.NWRation.ToString())
                .AddIfNotNullOrEmpty(RotationKey, barcode.Rotation)
                .AddIfNotNullOrEmpty(CaptionGroupingKey, barcode.CaptionGrouping.ToString())
                .AddIfNotNullOrEmpty(CaptionLocationKey, barcode.CaptionLocation)
                .AddIfNotNullOrEmpty(ComputeChecksumKey, barcode.CheckSum.ToString())
                .AddIfNotNullOrEmpty(DataElementStyleKey, barcode.DataElementStyle.ToString())
                .AddIfNotNullOrEmpty(MaxiCodeModeKey, barcode.MaxiCodeOptions?.Mode)
                .AddIfNotNullOrEmpty(RssExpandedStackedRowCountKey, barcode.RssExpandedStacked?.RowCount.ToString());

            // Each option group is mapped only when present, because the Map helpers read members
            // of their argument without a null check and would throw a NullReferenceException on
            // null.
            if (barcode.Gs1CompositeOptions != null)
                customProperties.AddRange(MapGs1CompositeOptions(barcode.Gs1CompositeOptions));
            // Code49 settings are written through MapCode49Options, which handles only the two
            // nullable members Grouping and GroupNumber.
            if (barcode.Code49Options != null)
                customProperties.AddRange(MapCode49Options(barcode.Code49Options));
            if (barcode.DataMatrixOptions != null)
                customProperties.AddRange(MapDataMatrixOptions(barcode.DataMatrixOptions));
            if (barcode.Ean128Fnc1Options != null)
                customProperties.AddRange(MapEan128Fnc1Options(barcode.Ean128Fnc1Options));
            // MicroPDF417 settings are written through MapMicroPdf417Options; ToBarcode rebuilds
            // them from the five MicroPDF417 keys.
            if (barcode.MicroPdf417Options != null)
                customProperties.AddRange(MapMicroPdf417Options(barcode.MicroPdf417Options));
            if (barcode.MicroQrCodeOptions != null)
                customProperties.AddRange(MapMicroQrCodeOptions(barcode.MicroQrCodeOptions));
            if (barcode.Pdf417Options != null)
                customProperties.AddRange(MapPdf417Options(barcode.Pdf417Options));
            if (barcode.QrCodeOptions != null)
                customProperties.AddRange(MapQrCodeOptions(barcode.QrCodeOptions));
            // Quiet zone sides are written under four separate keys, so any single side can be
            // stored alone.
            if (barcode.QuietZone != null)
                customProperties.AddRange(MapQuietZone(barcode.QuietZone));
            if (barcode.SupplementOptions != null)
                customProperties.AddRange(MapSupplementOptions(barcode.SupplementOptions));

            // The gathered entries are appended to whatever the item's CustomProperties already
            // holds.
            reportItem.CustomProperties.AddRange(customProperties);

            // The returned item carries the common data from ConvertReportItem, the Type, and the
            // barcode custom properties.
            return reportItem;
        }

        /// <summary>
        /// Maps a Code49Options to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The Code49Options to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapCode49Options(Code49Options options)
        {
            // Grouping and GroupNumber are nullable. The HasValue check passes null instead of the
            // empty string that ToString() returns for an unset Nullable. A set Grouping of true
            // is written as "True" and a GroupNumber of 3 as "3"; ToBarcode reads them back with
            // ToBoolean and int.Parse.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(Code49GroupingKey, options.Grouping.HasValue ? options.Grouping.ToString() : null)
                .AddIfNotNullOrEmpty(Code49GroupNumberKey, options.GroupNumber.HasValue ? options.GroupNumber.ToString() : null);

            // A new collection is built on every call and returned as IEnumerable, so
            // ToCustomReportItem can AddRange it into its own collection.
            return customProperties;
        }

        /// <summary>
        /// Maps a DataMatrixOptions to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The DataMatrixOptions to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapDataMatrixOptions(DataMatrixOptions options)
        {
            // EccMode, Ecc000_140SymbolSize, Ecc200EncodingMode, Ecc200SymbolSize and Encoding are
            // strings and are passed unchanged. FileIdentifier, StructureNumber and
            // StructuredAppend are nullable and are turned to text only when set. ToBarcode parses
            // the first two with int.Parse and the flag with ToBoolean.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(DataMatrixEccModeKey, options.EccMode)
                .AddIfNotNullOrEmpty(DataMatrixEcc000_140SymbolSizeKey, options.Ecc000_140SymbolSize)
                .AddIfNotNullOrEmpty(DataMatrixEcc200EncodingModeKey, options.Ecc200EncodingMode)
                .AddIfNotNullOrEmpty(DataMatrixEcc200SymbolSizeKey, options.Ecc200SymbolSize)
                .AddIfNotNullOrEmpty(DataMatrixEncodingKey, options.Encoding)
                .AddIfNotNullOrEmpty(DataMatrixFileIdentifierKey, options.FileIdentifier.HasValue ? options.FileIdentifier.ToString() : null)
                .AddIfNotNullOrEmpty(DataMatrixStructureNumberKey, options.StructureNumber.HasValue ? options.StructureNumber.ToString() : null)
                .AddIfNotNullOrEmpty(DataMatrixStructuredAppendKey, options.StructuredAppend.HasValue ? options.StructuredAppend.ToString() : null);

            return customProperties;
        }

        /// <summary>
        /// Maps a Ean128Fnc1Options to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The Ean128Fnc1Options to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapEan128Fnc1Options(Ean128Fnc1Options options)
        {
            // Resolution, ModuleSize and BarAdjust are nullable integers written as plain digits;
            // for example, a ModuleSize of 12 becomes "12", and int.Parse turns it back.
            // Resolution goes under dd:Resolution, not under an Ean128Fnc1Options key.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(ResolutionKey, options.Resolution.HasValue ? options.Resolution.ToString() : null)
                .AddIfNotNullOrEmpty(Ean128ModuleSizeKey, options.ModuleSize.HasValue ? options.ModuleSize.ToString() : null)
                .AddIfNotNullOrEmpty(Ean128BarAdjustKey, options.BarAdjust.HasValue ? options.BarAdjust.ToString() : null);

            return customProperties;
        }

        /// <summary>
        /// Maps a MicroPDF417Options to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The MicroPDF417 to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapMicroPdf417Options(MicroPDF417Options options)
        {
            // CompactionMode and Version are strings. SegmentIndex, SegmentCount and FileID are
            // nullable integers, written only when set and parsed back with int.Parse.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(MicroPdf417CompactionModeKey, options.CompactionMode)
                .AddIfNotNullOrEmpty(MicroPdf417VersionKey, options.Version)
                .AddIfNotNullOrEmpty(MicroPdf417SegmentIndexKey, options.SegmentIndex.HasValue ? options.SegmentIndex.ToString() : null)
                .AddIfNotNullOrEmpty(MicroPdf417SegmentCountKey, options.SegmentCount.HasValue ? options.SegmentCount.ToString() : null)
                .AddIfNotNullOrEmpty(MicroPdf417FileIdKey, options.FileID.HasValue ? options.FileID.ToString() : null);

            // Returns the entries for the MicroPDF417 group only; ToCustomReportItem appends them
            // after the groups mapped before it.
            return customProperties;
        }

        /// <summary>
        /// Maps a MicroQRCodeOptions to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The MicroQRCodeOptions to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapMicroQrCodeOptions(MicroQRCodeOptions options)
        {
            // Every MicroQRCodeOptions member here is a string, so no HasValue check is needed.
            // ToBarcode restores each one with a plain string cast.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(MicroQrCodeVersionKey, options.Version)
                .AddIfNotNullOrEmpty(MicroQrCodeErrorLevelKey, options.ErrorLevel)
                .AddIfNotNullOrEmpty(MicroQrCodeMaskKey, options.Mask)
                .AddIfNotNullOrEmpty(MicroQrCodeEncodingKey, options.Encoding);

            // The MicroQR entries come back in the order Version, ErrorLevel, Mask and Encoding;
            // ToBarcode finds them by key, so this order does not matter.
            return customProperties;
        }

        /// <summary>
        /// Maps a Pdf417Options to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The Pdf417Options to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapPdf417Options(Pdf417Options options)
        {
            // Columns and Rows are nullable integers and ErrorCorrectionLevel is a string. The
            // symbol type is read from Pdf417Type but stored under the key ending in .Type.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(Pdf417ColumnsKey, options.Columns.HasValue ? options.Columns.ToString() : null)
                .AddIfNotNullOrEmpty(Pdf417RowsKey, options.Rows.HasValue ? options.Rows.ToString() : null)
                .AddIfNotNullOrEmpty(Pdf417ErrorCorrectionLevelKey, options.ErrorCorrectionLevel)
                .AddIfNotNullOrEmpty(Pdf417TypeKey, options.Pdf417Type);

            return customProperties;
        }

        /// <summary>
        /// Maps a QrCodeOptions to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The QRCodeOptions to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapQrCodeOptions(QRCodeOptions options)
        {
            // Connection is a nullable flag, and ConnectionNumber and Version are nullable
            // integers. Here Version is numeric, unlike the string Version of MicroQRCodeOptions,
            // so ToBarcode reads it with int.Parse. ErrorLevel, Mask, Model and Encoding are
            // strings.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(QrCodeConnectionKey, options.Connection.HasValue ? options.Connection.ToString() : null)
                .AddIfNotNullOrEmpty(QrCodeConnectionNumberKey, options.ConnectionNumber.HasValue ? options.ConnectionNumber.ToString() : null)
                .AddIfNotNullOrEmpty(QrCodeVersionKey, options.Version.HasValue ? options.Version.ToString() : null)
                .AddIfNotNullOrEmpty(QrCodeErrorLevelKey, options.ErrorLevel)
                .AddIfNotNullOrEmpty(QrCodeMaskKey, options.Mask)
                .AddIfNotNullOrEmpty(QrCodeModelKey, options.Model)
                .AddIfNotNullOrEmpty(QrCodeEncodingKey, options.Encoding);

            return customProperties;
        }

        /// <summary>
        /// Maps a QuietZone to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="qZone">The quiet zone to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapQuietZone(QuietZone qZone)
        {
            // Each side is a nullable Length, turned to text with ToString() only when set. If
            // only Left is set, a single dd:QuietZone.Left entry is produced, and ToBarcode sets
            // only Left on the QuietZone it rebuilds.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(QuietZoneLeftKey, qZone.Left.HasValue ? qZone.Left.ToString() : null)
                .AddIfNotNullOrEmpty(QuietZoneRightKey, qZone.Right.HasValue ? qZone.Right.ToString() : null)
                .AddIfNotNullOrEmpty(QuietZoneTopKey, qZone.Top.HasValue ? qZone.Top.ToString() : null)
                .AddIfNotNullOrEmpty(QuietZoneBottomKey, qZone.Bottom.HasValue ? qZone.Bottom.ToString() : null);

            // Returns up to four entries, one for each side that has a value.
            return customProperties;
        }

        /// <summary>
        /// Maps a SupplementOptions to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The SupplementOptions to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapSupplementOptions(SupplementOptions options)
        {
            // Value is passed unchanged, just as ToBarcode assigns it back without a cast.
            // BarHeight and Spacing are nullable lengths written only when set, and
            // CaptionLocation is a string.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(SupplementValueKey, options.Value)
                .AddIfNotNullOrEmpty(SupplementBarHeightKey, options.BarHeight.HasValue ? options.BarHeight.ToString() : null)
                .AddIfNotNullOrEmpty(SupplementSpacingKey, options.Spacing.HasValue ? options.Spacing.ToString() : null)
                .AddIfNotNullOrEmpty(SupplementCaptionLocationKey, options.CaptionLocation);

            // ToBarcode wraps the two supplement lengths in new Length objects on the way back.
            return customProperties;
        }


        /// <summary>
        /// Maps a GS1CompositeOptions to its PageReportModel equivalent having Designer specific properties.
        /// </summary>
        /// <param name="options">The GS1CompositeOptions to map from and create a new barcode.</param>
        /// <returns>The prepared CustomPropertyDefinition collection with additional properties.</returns>
        private static IEnumerable<CustomPropertyDefinition> MapGs1CompositeOptions(GS1CompositeOptions options)
        {
            // Both members are passed straight through. CompositeType is a string, and Value is
            // assigned back in ToBarcode without a cast.
            CustomPropertyDefinitionCollection customProperties = new CustomPropertyDefinitionCollection()
                .AddIfNotNullOrEmpty(Gs1CompositeTypeKey, options.CompositeType)
                .AddIfNotNullOrEmpty(Gs1CompositeValueKey, options.Value);

            // Returns the GS1 composite entries; ToCustomReportItem adds these first among the
            // option groups.
            return customProperties;
        }

        /// <summary> 
        /// Maps a pagereport custom report item to its rdlx barcode equivalent having Designer specific properties. 
        /// </summary> 
        /// <param name="reportItem">The custom report item to map from and create a new barcode.</param> 
        /// <returns>The newly created barcode.</returns> 
        internal static Barcode ToBarcode(CustomReportItem reportItem)
        {
            // The result is a new Barcode. Its option objects are created by the setters below
            // only when they are still null.
            Barcode barcode = new Barcode();

            // The ConvertReportItem overload handles the data shared with other report items
            // before the barcode-specific keys are read.
            barcode.ConvertReportItem(reportItem);
            // Each SetIfNotNull pairs a key with a setter that converts the stored value to the
            // property's type. Plain strings are cast, numbers go through float.Parse or
            // int.Parse, and flags go through ToBoolean with the matching ReportDefaults entry.
            // Lengths go through NormalizeLengthExpression. Each key writes a different property,
            // so the order of the chain does not change the result. A parse that throws ends the
            // method, and no Barcode is returned.
            reportItem.CustomProperties
                      .SetIfNotNull(BarHeightKey, prop => barcode.BarHeight = (string)prop)
                      .SetIfNotNull(InvalidBarcodeTextKey, prop => barcode.InvalidBarcodeText = prop)
                      .SetIfNotNull(SymbologyKey, prop => barcode.Symbology = (string)prop)
                      .SetIfNotNull(ValueKey, prop => barcode.Value = prop)
                      .SetIfNotNull(NarrowBarWidthKey, prop => barcode.NarrowBarWidth = prop.NormalizeLengthExpression())
                      .SetIfNotNull(NWRatioKey, prop => barcode.NWRation = float.Parse((string)prop))
                      .SetIfNotNull(RotationKey, prop => barcode.Rotation = (string)prop)
                      .SetIfNotNull(CaptionGroupingKey, prop => barcode.CaptionGrouping = prop.ToBoolean(ReportDefaults.CaptionGrouping))
                      .SetIfNotNull(CaptionLocationKey, prop => barcode.CaptionLocation = (string)prop)
                      .SetIfNotNull(ComputeChecksumKey, prop => barcode.CheckSum = prop.ToBoolean(ReportDefaults.Checksum))
                      .SetIfNotNull(DataElementStyleKey, prop => barcode.DataElementStyle = (DataElementStyle)Enum.Parse(typeof(DataElementStyle), (string)prop))
                      .SetIfNotNull(Code49GroupingKey, prop =>
                      {
                          // Every grouped key follows the same pattern. The first key of a group
                          // creates the option object with only its own member set, and later keys
                          // of the same group set their member on that object. Without the null
                          // check, a later key would replace the object and drop members set by
                          // earlier keys.
                          if (barcode.Code49Options == null)
                              barcode.Code49Options = new Code49Options() { Grouping = prop.ToBoolean(ReportDefaults.Code49OptionsGrouping) };
                          else
                              barcode.Code49Options.Grouping = prop.ToBoolean(ReportDefaults.Code49OptionsGrouping);
                      })
                      .SetIfNotNull(Code49GroupNumberKey, prop =>
                      {
                          // int.Parse throws FormatException for text that is not a number and
                          // OverflowException for values outside the int range, such as
                          // 3000000000.
                          if (barcode.Code49Options == null)
                              barcode.Code49Options = new Code49Options() { GroupNumber = int.Parse((string)prop) };
                          else
                              barcode.Code49Options.GroupNumber = int.Parse((string)prop);
                      })
                      .SetIfNotNull(DataMatrixEccModeKey, prop =>
                      {
                          // The DataMatrixOptions setters run in a different order from
                          // MapDataMatrixOptions. Each writes its own member, so the finished
                          // object is the same.
                          if (barcode.DataMatrixOptions == null)
                              barcode.DataMatrixOptions = new DataMatrixOptions { EccMode = (string)prop };
                          else
                              barcode.DataMatrixOptions.EccMode = (string)prop;
                      })
                      .SetIfNotNull(DataMatrixEcc200SymbolSizeKey, prop =>
                      {
                          // Ecc200SymbolSize stays a string on both sides, so it is cast rather
                          // than parsed.
                          if (barcode.DataMatrixOptions == null)
                              barcode.DataMatrixOptions = new DataMatrixOptions { Ecc200SymbolSize = (string)prop };
                          else
                              barcode.DataMatrixOptions.Ecc200SymbolSize = (string)prop;
                      })
                      .SetIfNotNull(DataMatrixEcc200EncodingModeKey, prop =>
                      {
                          if (barcode.DataMatrixOptions == null)
                              barcode.DataMatrixOptions = new DataMatrixOptions { Ecc200EncodingMode = (string)prop };
                          else
                              barcode.DataMatrixOptions.Ecc200EncodingMode = (string)prop;
                      })
                      .SetIfNotNull(DataMatrixEcc000_140SymbolSizeKey, prop =>
                      {
                          if (barcode.DataMatrixOptions == null)
                              barcode.DataMatrixOptions = new DataMatrixOptions { Ecc000_140SymbolSize = (string)prop };
                          else
                              barcode.DataMatrixOptions.Ecc000_140SymbolSize = (string)prop;
                      })
                       .SetIfNotNull(DataMatrixStructuredAppendKey, prop =>
                       {
                           // StructuredAppend goes through ToBoolean with its own ReportDefaults
                           // entry, like the other flags.
                           if (barcode.DataMatrixOptions == null)
                               barcode.DataMatrixOptions = new DataMatrixOptions { StructuredAppend = prop.ToBoolean(ReportDefaults.DataMatrixOptionsStructuredAppend) };
                           else
                               barcode.DataMatrixOptions.StructuredAppend = prop.ToBoolean(ReportDefaults.DataMatrixOptionsStructuredAppend);
                       })
                      .SetIfNotNull(DataMatrixStructureNumberKey, prop =>
                      {
                          if (barcode.DataMatrixOptions == null)
                              barcode.DataMatrixOptions = new DataMatrixOptions { StructureNumber = int.Parse((string)prop) };
                          else
                              barcode.DataMatrixOptions.StructureNumber = int.Parse((string)prop);
                      })
                      .SetIfNotNull(DataMatrixFileIdentifierKey, prop =>
                      {
                          if (barcode.DataMatrixOptions == null)
                              barcode.DataMatrixOptions = new DataMatrixOptions { FileIdentifier = int.Parse((string)prop) };
                          else
                              barcode.DataMatrixOptions.FileIdentifier = int.Parse((string)prop);
                      })
                      .SetIfNotNull(DataMatrixEncodingKey, prop =>
                      {
                          if (barcode.DataMatrixOptions == null)
                              barcode.DataMatrixOptions = new DataMatrixOptions { Encoding = (string)prop };
                          else
                              barcode.DataMatrixOptions.Encoding = (string)prop;
                      })
                      .SetIfNotNull(ResolutionKey, prop =>
                       {
                           // Resolution is read from dd:Resolution and, like the other two Ean128
                           // keys, creates Ean128Fnc1Options if it is still null.
                           if (barcode.Ean128Fnc1Options == null)
                               barcode.Ean128Fnc1Options = new Ean128Fnc1Options { Resolution = int.Parse((string)prop) };
                           else
                               barcode.Ean128Fnc1Options.Resolution = int.Parse((string)prop);
                       })
                      .SetIfNotNull(Ean128ModuleSizeKey, prop =>
                      {
                          // ModuleSize and BarAdjust are integers, so stored text such as "12"
                          // becomes 12 and non-numeric text throws.
                          if (barcode.Ean128Fnc1Options == null)
                              barcode.Ean128Fnc1Options = new Ean128Fnc1Options { ModuleSize = int.Parse((string)prop) };
                          else
                              barcode.Ean128Fnc1Options.ModuleSize = int.Parse((string)prop);
                      })
                      .SetIfNotNull(Ean128BarAdjustKey, prop =>
                      {
                          if (barcode.Ean128Fnc1Options == null)
                              barcode.Ean128Fnc1Options = new Ean128Fnc1Options { BarAdjust = int.Parse((string)prop) };
                          else
                              barcode.Ean128Fnc1Options.BarAdjust = int.Parse((string)prop);
                      })
                      .SetIfNotNull(Gs1CompositeTypeKey, prop =>
                      {
                          if (barcode.Gs1CompositeOptions == null)
                              barcode.Gs1CompositeOptions = new GS1CompositeOptions { CompositeType = (string)prop };
                          else
                              barcode.Gs1CompositeOptions.CompositeType = (string)prop;
                      })
                      .SetIfNotNull(Gs1CompositeValueKey, prop =>
                      {
                          // The GS1 composite value is assigned without a cast, matching how
                          // MapGs1CompositeOptions wrote it.
                          if (barcode.Gs1CompositeOptions == null)
                              barcode.Gs1CompositeOptions = new GS1CompositeOptions { Value = prop };
                          else
                              barcode.Gs1CompositeOptions.Value = prop;
                      })
                       .SetIfNotNull(MaxiCodeModeKey, prop =>
                       {
                           // MaxiCodeOptions has no Map helper. ToCustomReportItem wrote its
                           // single Mode key directly through ?., and it is read back here.
                           if (barcode.MaxiCodeOptions == null)
                               barcode.MaxiCodeOptions = new MaxiCodeOptions { Mode = (string)prop };
                           else
                               barcode.MaxiCodeOptions.Mode = (string)prop;
                       })
                      .SetIfNotNull(MicroPdf417CompactionModeKey, prop =>
                      {
                          // The MicroPDF417 setters share one MicroPDF417Options object, created
                          // by whichever of the five keys is handled first.
                          if (barcode.MicroPdf417Options == null)
                              barcode.MicroPdf417Options = new MicroPDF417Options { CompactionMode = (string)prop };
                          else
                              barcode.MicroPdf417Options.CompactionMode = (string)prop;
                      })
                      .SetIfNotNull(MicroPdf417VersionKey, prop =>
                      {
                          if (barcode.MicroPdf417Options == null)
                              barcode.MicroPdf417Options = new MicroPDF417Options { Version = (string)prop };
                          else
                              barcode.MicroPdf417Options.Version = (string)prop;
                      })
                      .SetIfNotNull(MicroPdf417SegmentIndexKey, prop =>
                      {
                          if (barcode.MicroPdf417Options == null)
                              barcode.MicroPdf417Options = new MicroPDF417Options { SegmentIndex = int.Parse((string)prop) };
                          else
                              barcode.MicroPdf417Options.SegmentIndex = int.Parse((string)prop);
                      })
                      .SetIfNotNull(MicroPdf417SegmentCountKey, prop =>
                      {
                          if (barcode.MicroPdf417Options == null)
                              barcode.MicroPdf417Options = new MicroPDF417Options { SegmentCount = int.Parse((string)prop) };
                          else
                              barcode.MicroPdf417Options.SegmentCount = int.Parse((string)prop);
                      })
                      .SetIfNotNull(MicroPdf417FileIdKey, prop =>
                      {
                          if (barcode.MicroPdf417Options == null)
                              barcode.MicroPdf417Options = new MicroPDF417Options { FileID = int.Parse((string)prop) };
                          else
                              barcode.MicroPdf417Options.FileID = int.Parse((string)prop);
                      })
                      .SetIfNotNull(RssExpandedStackedRowCountKey, prop =>
                      {
                          // RssExpandedStacked is rebuilt from its RowCount alone. The writer
                          // stored RowCount with ToString(), so int.Parse here turns "2" back into
                          // 2.
                          if (barcode.RssExpandedStacked == null)
                              barcode.RssExpandedStacked = new RssExpandedStacked { RowCount = int.Parse((string)prop) };
                          else
                              barcode.RssExpandedStacked.RowCount = int.Parse((string)prop);
                      })
                      .SetIfNotNull(MicroQrCodeMaskKey, prop =>
                      {
                          if (barcode.MicroQrCodeOptions == null)
                              barcode.MicroQrCodeOptions = new MicroQRCodeOptions { Mask = (string)prop };
                          else
                              barcode.MicroQrCodeOptions.Mask = (string)prop;
                      })
                      .SetIfNotNull(MicroQrCodeVersionKey, prop =>
                      {
                          if (barcode.MicroQrCodeOptions == null)
                              barcode.MicroQrCodeOptions = new MicroQRCodeOptions { Version = (string)prop };
                          else
                              barcode.MicroQrCodeOptions.Version = (string)prop;
                      })
                      .SetIfNotNull(MicroQrCodeErrorLevelKey, prop =>
                      {
                          if (barcode.MicroQrCodeOptions == null)
                              barcode.MicroQrCodeOptions = new MicroQRCodeOptions { ErrorLevel = (string)prop };
                          else
                              barcode.MicroQrCodeOptions.ErrorLevel = (string)prop;
                      })
                      .SetIfNotNull(MicroQrCodeEncodingKey, prop =>
                      {
                          if (barcode.MicroQrCodeOptions == null)
                              barcode.MicroQrCodeOptions = new MicroQRCodeOptions { Encoding = (string)prop };
                          else
                              barcode.MicroQrCodeOptions.Encoding = (string)prop;
                      })
                      .SetIfNotNull(Pdf417ColumnsKey, prop =>
                      {
                          // Columns and Rows are parsed as integers, and ErrorCorrectionLevel and
                          // Pdf417Type below are plain strings.
                          if (barcode.Pdf417Options == null)
                              barcode.Pdf417Options = new Pdf417Options { Columns = int.Parse((string)prop) };
                          else
                              barcode.Pdf417Options.Columns = int.Parse((string)prop);
                      })
                      .SetIfNotNull(Pdf417RowsKey, prop =>
                      {
                          if (barcode.Pdf417Options == null)
                              barcode.Pdf417Options = new Pdf417Options { Rows = int.Parse((string)prop) };
                          else
                              barcode.Pdf417Options.Rows = int.Parse((string)prop);
                      })
                      .SetIfNotNull(Pdf417ErrorCorrectionLevelKey, prop =>
                      {
                          if (barcode.Pdf417Options == null)
                              barcode.Pdf417Options = new Pdf417Options { ErrorCorrectionLevel = (string)prop };
                          else
                              barcode.Pdf417Options.ErrorCorrectionLevel = (string)prop;
                      })
                      .SetIfNotNull(Pdf417TypeKey, prop =>
                      {
                          if (barcode.Pdf417Options == null)
                              barcode.Pdf417Options = new Pdf417Options { Pdf417Type = (string)prop };
                          else
                              barcode.Pdf417Options.Pdf417Type = (string)prop;
                      })
                      .SetIfNotNull(QrCodeConnectionKey, prop =>
                      {
                          // Connection is a flag read with ToBoolean, while ConnectionNumber and
                          // Version below are integers.
                          if (barcode.QrCodeOptions == null)
                              barcode.QrCodeOptions = new QRCodeOptions { Connection = prop.ToBoolean(ReportDefaults.QRCodeOptionsConnection) };
                          else
                              barcode.QrCodeOptions.Connection = prop.ToBoolean(ReportDefaults.QRCodeOptionsConnection);
                      })
                      .SetIfNotNull(QrCodeConnectionNumberKey, prop =>
                      {
                          if (barcode.QrCodeOptions == null)
                              barcode.QrCodeOptions = new QRCodeOptions { ConnectionNumber = int.Parse((string)prop) };
                          else
                              barcode.QrCodeOptions.ConnectionNumber = int.Parse((string)prop);
                      })
                      .SetIfNotNull(QrCodeVersionKey, prop =>
                      {
                          // A non-numeric QR Code Version throws here, unlike the string Version
                          // of MicroQRCodeOptions.
                          if (barcode.QrCodeOptions == null)
                              barcode.QrCodeOptions = new QRCodeOptions { Version = int.Parse((string)prop) };
                          else
                              barcode.QrCodeOptions.Version = int.Parse((string)prop);
                      })
                      .SetIfNotNull(QrCodeErrorLevelKey, prop =>
                      {
                          if (barcode.QrCodeOptions == null)
                              barcode.QrCodeOptions = new QRCodeOptions { ErrorLevel = (string)prop };
                          else
                              barcode.QrCodeOptions.ErrorLevel = (string)prop;
                      })
                      .SetIfNotNull(QrCodeMaskKey, prop =>
                      {
                          if (barcode.QrCodeOptions == null)
                              barcode.QrCodeOptions = new QRCodeOptions { Mask = (string)prop };
                          else
                              barcode.QrCodeOptions.Mask = (string)prop;
                      })
                      .SetIfNotNull(QrCodeModelKey, prop =>
                      {
                          if (barcode.QrCodeOptions == null)
                              barcode.QrCodeOptions = new QRCodeOptions { Model = (string)prop };
                          else
                              barcode.QrCodeOptions.Model = (string)prop;
                      })
                      .SetIfNotNull(QrCodeEncodingKey, prop =>
                      {
                          if (barcode.QrCodeOptions == null)
                              barcode.QrCodeOptions = new QRCodeOptions { Encoding = (string)prop };
                          else
                              barcode.QrCodeOptions.Encoding = (string)prop;
                      })
                      .SetIfNotNull(QuietZoneLeftKey, prop =>
                      {
                          // Each side is normalized with NormalizeLengthExpression and wrapped in
                          // a new Length. If only dd:QuietZone.Left is present, the QuietZone is
                          // created here and Right, Top and Bottom are not set by this method.
                          if (barcode.QuietZone == null)
                              barcode.QuietZone = new QuietZone { Left = new Length(prop.NormalizeLengthExpression()) };
                          else
                              barcode.QuietZone.Left = new Length(prop.NormalizeLengthExpression());
                      })
                      .SetIfNotNull(QuietZoneRightKey, prop =>
                      {
                          if (barcode.QuietZone == null)
                              barcode.QuietZone = new QuietZone { Right = new Length(prop.NormalizeLengthExpression()) };
                          else
                              barcode.QuietZone.Right = new Length(prop.NormalizeLengthExpression());
                      })
                      .SetIfNotNull(QuietZoneTopKey, prop =>
                      {
                          if (barcode.QuietZone == null)
                              barcode.QuietZone = new QuietZone { Top = new Length(prop.NormalizeLengthExpression()) };
                          else
                              barcode.QuietZone.Top = new Length(prop.NormalizeLengthExpression());
                      })
                      .SetIfNotNull(QuietZoneBottomKey, prop =>
                      {
                          if (barcode.QuietZone == null)
                              barcode.QuietZone = new QuietZone { Bottom = new Length(prop.NormalizeLengthExpression()) };
                          else
                              barcode.QuietZone.Bottom = new Length(prop.NormalizeLengthExpression());
                      })
                      .SetIfNotNull(SupplementValueKey, prop =>
                      {
                          // The supplement Value is assigned without conversion, just as
                          // MapSupplementOptions wrote it.
                          if (barcode.SupplementOptions == null)
                              barcode.SupplementOptions = new SupplementOptions { Value = prop };
                          else
                              barcode.SupplementOptions.Value = prop;
                      })
                      .SetIfNotNull(SupplementBarHeightKey, prop =>
                      {
                          // BarHeight and Spacing are built like the quiet zone sides, as a new
                          // Length from the normalized expression.
                          if (barcode.SupplementOptions == null)
                              barcode.SupplementOptions = new SupplementOptions { BarHeight = new Length(prop.NormalizeLengthExpression()) };
                          else
                              barcode.SupplementOptions.BarHeight = new Length(prop.NormalizeLengthExpression());
                      })
                      .SetIfNotNull(SupplementSpacingKey, prop =>
                      {
                          if (barcode.SupplementOptions == null)
                              barcode.SupplementOptions = new SupplementOptions { Spacing = new Length(prop.NormalizeLengthExpression()) };
                          else
                              barcode.SupplementOptions.Spacing = new Length(prop.NormalizeLengthExpression());
                      })
                      .SetIfNotNull(SupplementCaptionLocationKey, prop =>
                      {
                          // CaptionLocation is a plain string and the last setter in the chain.
                          if (barcode.SupplementOptions == null)
                              barcode.SupplementOptions = new SupplementOptions { CaptionLocation = (string)prop };
                          else
                              barcode.SupplementOptions.CaptionLocation = (string)prop;
                      });

            // Properties whose key is absent keep the values they had after construction and
            // ConvertReportItem.
            return barcode;
        }
    }
}
