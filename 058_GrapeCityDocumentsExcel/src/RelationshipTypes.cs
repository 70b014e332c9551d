/*
 * Holds the string constants that name relationship types and content types of parts in an Office
 * Open XML package, along with MIME types of whole documents and eight GUID strings. Each
 * relationship type is built at compile time by appending a part name to one of the private
 * namespace prefixes, so the public constants are exact strings to compare against while the
 * prefixes stay inside the class. Content types are written out in full. A few relationship values
 * appear under two names, and a lookup by either name matches the same parts.
 */
namespace GrapeCity.Documents.Excel
{
    internal static class RelationshipTypes
    {
        /// <summary>
        /// Transitional officeDocument prefix. It ends in a slash, so appending a part name needs
        /// no separator: OfficeDocumentRelType + "worksheet" is this prefix followed directly by
        /// worksheet. Most public relationship constants below are built on it, so changing it
        /// changes all of them.
        /// </summary>
        private const string OfficeDocumentRelType =
            "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";

        /// <summary>
        /// Prefix used only by the two slicer constants, MicrosoftSlicerCacheRT and
        /// MicrosoftSlicerRT.
        /// </summary>
        private const string MicrosoftRelType =
            "http://schemas.microsoft.com/office/2007/relationships/";

        /// <summary>
        /// Prefix shared by the vbaProject, vbaProjectSignature and attachedToolbars relationship
        /// types, and so also the base of OfficeDocumentVbaProjectRT and
        /// OfficeDocumentAttachedToolbarsRT.
        /// </summary>
        private const string MicrosoftCascade12RelType =
            "http://schemas.microsoft.com/office/2006/relationships/";
        /// <summary>
        /// Prefix of MicrosoftChartExRT and MicrosoftProjectSignatureAgileRT, so the agile
        /// signature type sits under a different prefix from the plain signature type.
        /// </summary>
        private const string MicrosoftRel2014Type =
            "http://schemas.microsoft.com/office/2014/relationships/";
        /// <summary>
        /// Prefix of the chart style and chart color style relationship types, which the constants
        /// below expose under two names each.
        /// </summary>
        private const string MicrosoftRel2011Type =
            "http://schemas.microsoft.com/office/2011/relationships/";

        /// <summary>
        /// Prefix of MicrosoftThreadedCommentRT and MicrosoftPersonRT only.
        /// </summary>
        private const string MicrosoftRel2017Type =
            "http://schemas.microsoft.com/office/2017/10/relationships/";
        /// <summary>
        /// Prefix of the three rich value types, rdRichValue, rdRichValueStructure and
        /// rdRichValueTypes; the web image type uses MicrosoftRel2020Type instead.
        /// </summary>
        private const string MicrosoftRel2017_06Type =
            "http://schemas.microsoft.com/office/2017/06/relationships/";
        private const string MicrosoftRel2020Type =
            "http://schemas.microsoft.com/office/2020/07/relationships/";

        /// <summary>
        /// Relationship from the package root to the main workbook part; the same type is used
        /// whether that part's content type is WorkbookContentType, MacroEnabledMainContentType or
        /// XlsxContentType.
        /// </summary>
        public const string OfficeDocumentOfficeDocumentRT =
            OfficeDocumentRelType + "officeDocument";

        public const string OfficeDocumentWorksheetRT =
            OfficeDocumentRelType + "worksheet";

        /// <summary>
        /// Chart sheets have their own relationship type and ChartSheetContentType, separate from
        /// worksheets.
        /// </summary>
        public const string OfficeDocumentChartSheetRT =
            OfficeDocumentRelType + "chartsheet";

        public const string OfficeDocumentThemeRT =
            OfficeDocumentRelType + "theme";

        public const string OfficeDocumentStyleRT =
            OfficeDocumentRelType + "styles";

        public const string OfficeDocumentSharedStringsRT =
            OfficeDocumentRelType + "sharedStrings";

        public const string OfficeDocumentDrawingRT =
            OfficeDocumentRelType + "drawing";

        /// <summary>
        /// Plain cell comments use this type on the transitional prefix, while threaded comments
        /// and persons use the two constants below on a vendor prefix.
        /// </summary>
        public const string OfficeDocumentCommentsRT =
            OfficeDocumentRelType + "comments";

        public const string MicrosoftThreadedCommentRT =
            MicrosoftRel2017Type + "threadedComment";

        public const string MicrosoftPersonRT =
            MicrosoftRel2017Type + "person";

        public const string OfficeDocumentHyperlinkRT =
           OfficeDocumentRelType + "hyperlink";

        public const string OfficeDocumentVmlDrawingRT =
            OfficeDocumentRelType + "vmlDrawing";

        public const string OfficeDocumentTableRT =
            OfficeDocumentRelType + "table";

        /// <summary>
        /// A pivot cache is split into a records part and a definition part, each with its own
        /// relationship type and its own content type (PivotCacheRecordsContentType,
        /// PivotCacheDefinitionContentType).
        /// </summary>
        public const string OfficeDocumentPivotCacheRecordsRT =
            OfficeDocumentRelType + "pivotCacheRecords";

        public const string OfficeDocumentPivotCacheDefinitionRT =
            OfficeDocumentRelType + "pivotCacheDefinition";

        public const string OfficeDocumentPivotTableRT =
            OfficeDocumentRelType + "pivotTable";

        /// <summary>
        /// Its value starts with the whole of OfficeDocumentExternalLinkRT and only adds Path at
        /// the end, so a StartsWith test for the external link type also matches this one; use
        /// exact equality to tell the two apart.
        /// </summary>
        public const string OfficeDocumentExternalLinkPathRT =
            OfficeDocumentRelType + "externalLinkPath";

        public const string OfficeDocumentCustomXmlRT =
            OfficeDocumentRelType + "customXml";

        public const string OfficeDocumentConnectionsRT =
            OfficeDocumentRelType + "connections";

        public const string OfficeDocumentExternalLinkRT =
            OfficeDocumentRelType + "externalLink";

        public const string OfficeDocumentPrinterSettingsRT =
            OfficeDocumentRelType + "printerSettings";

        public const string MicrosoftSlicerCacheRT =
            MicrosoftRelType + "slicerCache";

        public const string MicrosoftSlicerRT =
            MicrosoftRelType + "slicer";

        public const string OfficeDocumentCustomPropertyRT =
            OfficeDocumentRelType + "customProperty";

        public const string OfficeDocumentImageRT =
            OfficeDocumentRelType + "image";

        public const string OfficeDocumentChartRT =
            OfficeDocumentRelType + "chart";

        /// <summary>
        /// Extended charts pair this type with ChartExContentType, while classic charts use
        /// OfficeDocumentChartRT with ChartContentType.
        /// </summary>
        public const string MicrosoftChartExRT =
            MicrosoftRel2014Type + "chartEx";

        public const string MicrosoftProjectSignatureAgileRT =
            MicrosoftRel2014Type + "vbaProjectSignatureAgile";

        public const string MicrosoftProjectSignatureRT =
            MicrosoftCascade12RelType + "vbaProjectSignature";

        public const string MicrosoftChartStyleRT =
            MicrosoftRel2011Type + "chartStyle";

        public const string MicrosoftChartColorStyleRT =
              MicrosoftRel2011Type + "chartColorStyle";

        public const string OfficeDocumentVbaProjectRT =
            MicrosoftCascade12RelType + "vbaProject";

        public const string OfficeDocumentAttachedToolbarsRT =
           MicrosoftCascade12RelType + "attachedToolbars";

        public const string OfficeDocumentSheetMetadataRT =
            OfficeDocumentRelType + "sheetMetadata";

        public const string MicrosoftRichValueRelRT =
            MicrosoftRel2017_06Type + "rdRichValue";

        public const string MicrosoftRichValueStructureRT =
            MicrosoftRel2017_06Type + "rdRichValueStructure";

        public const string MicrosoftRichValueTypesRT =
            MicrosoftRel2017_06Type + "rdRichValueTypes";

        public const string MicrosoftRichValueWebImageRT =
            MicrosoftRel2020Type + "rdRichValueWebImage";

        /// <summary>
        /// User shapes of a chart; the part it points to uses ChartShapesContentType.
        /// </summary>
        public const string ChartUserShapesRT =
            OfficeDocumentRelType + "chartUserShapes";

        /// <summary>
        /// Same string as MicrosoftChartColorStyleRT, just as OfficeDocumentChartStyle equals
        /// MicrosoftChartStyleRT; each member of a pair is its own constant, so changing one leaves
        /// the other as it was.
        /// </summary>
        public const string OfficeDocumentChartColorStyle =
            MicrosoftRel2011Type + "chartColorStyle";

        public const string OfficeDocumentChartStyle =
            MicrosoftRel2011Type + "chartStyle";

        /// <summary>
        /// Equal to OfficeDocumentPrinterSettingsRT, so either name matches the same parts.
        /// </summary>
        public const string OfficeDocumentPrinterSettings =
            OfficeDocumentRelType + "printerSettings";

        /// <summary>
        /// Control properties pair with ControlCtrlPropContentType and controls with
        /// ControlContentType. An oleObject target uses OleObjectContentType, and a package target
        /// is a whole embedded document.
        /// </summary>
        public const string OfficeDocumentCtrlPropRT =
            OfficeDocumentRelType + "ctrlProp";

        public const string OfficeDocumentControlRT =
            OfficeDocumentRelType + "control";

        public const string OfficeDocumentOleObjectRT =
            OfficeDocumentRelType + "oleObject";

        public const string OfficeDocumentPackageRT =
            OfficeDocumentRelType + "package";

        // definition of Common content types
        public const string DrawingContentType =
            "application/vnd.openxmlformats-officedocument.drawing+xml";
        /// <summary>
        /// Both vendor-tree types (vnd.ms-...) and standard ones (vnd.openxmlformats-...) appear
        /// here; ChartContentType and ChartExContentType, for instance, differ in both tree and
        /// name, so a chart part's type alone tells the two chart kinds apart.
        /// </summary>
        public const string ChartContentType =
            "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
        public const string ChartExContentType =
            "application/vnd.ms-office.chartex+xml";
        public const string ChartStyleContentType =
            "application/vnd.ms-office.chartstyle+xml";
        public const string ChartColorStyleContentType =
            "application/vnd.ms-office.chartcolorstyle+xml";
        public const string ChartShapesContentType =
            "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";
        public const string ChartSheetContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
        public const string CommentsContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
        public const string ThreadedCommentsContentType =
            "application/vnd.ms-excel.threadedcomments+xml";
        public const string PersonsContentType =
            "application/vnd.ms-excel.person+xml";
        /// <summary>
        /// VmlDrawingContentType, PrinterSettingsContentType, CustomPropertyContentType and the
        /// control, project and signature binary types carry no +xml suffix, so a test for that
        /// suffix does not catch them.
        /// </summary>
        public const string VmlDrawingContentType =
            "application/vnd.openxmlformats-officedocument.vmlDrawing";
        /// <summary>
        /// Main part of a plain workbook; MacroEnabledMainContentType and XlsxContentType are the
        /// other main-part types in this class.
        /// </summary>
        public const string WorkbookContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        public const string WorksheetContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
        public const string PivotCacheDefinitionContentType =
           "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml";
        public const string PivotCacheRecordsContentType =
           "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml";
        public const string ThemeContentType =
            "application/vnd.openxmlformats-officedocument.theme+xml";
        public const string StylesContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
        public const string SheetMetadataContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheetMetadata+xml";
        public const string SharedStringsContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        public const string PivotTableContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml";
        public const string TableContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml";
        public const string RelationshipPartContentType =
            "application/vnd.openxmlformats-package.relationships+xml";
        public const string CorePropertiesContentType =
            "application/vnd.openxmlformats-package.core-properties+xml";
        public const string ExtendedPropertiesContentType =
            "application/vnd.openxmlformats-officedocument.extended-properties+xml";
        public const string CustomPropertiesContentType =
            "application/vnd.openxmlformats-officedocument.custom-properties+xml";
        public const string CustomXmlPropertiesContentType =
            "application/vnd.openxmlformats-officedocument.customXmlProperties+xml";
        public const string ConnectionsContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml";
        public const string ExternalLinkContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml";
        public const string PrinterSettingsContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
        public const string SlicerCacheContentType =
            "application/vnd.ms-excel.slicerCache+xml";
        public const string SlicerContentType =
            "application/vnd.ms-excel.slicer+xml";
        public const string CustomPropertyContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.customProperty";
        public const string MacroEnabledMainContentType =
            "application/vnd.ms-excel.sheet.macroEnabled.main+xml";
        public const string EmfContentType =
            "image/x-emf";
        public const string ControlCtrlPropContentType =
            "application/vnd.ms-excel.controlproperties+xml";
        public const string ControlContentType =
            "application/vnd.ms-office.activeX+xml";
        /// <summary>
        /// Differs from ControlContentType only by lacking +xml, so that suffix alone tells the two
        /// apart.
        /// </summary>
        public const string OleObjectBinaryContentType =
            "application/vnd.ms-office.activeX";
        public const string VbaProjectContentType =
            "application/vnd.ms-office.vbaProject";
        public const string AttachedToolbarsContentType =
            "application/vnd.ms-excel.attachedToolbars";
        /// <summary>
        /// Three signature content types: plain, agile and V3.
        /// </summary>
        public const string ProjectSignatureContentType =
            "application/vnd.ms-office.vbaProjectSignature";
        public const string ProjectSignatureAgileContentType =
            "application/vnd.ms-office.vbaProjectSignatureAgile";
        public const string ProjectSignatureV3ContentType =
            "application/vnd.ms-office.vbaProjectSignatureV3";
        public const string OleObjectContentType =
            "application/vnd.openxmlformats-officedocument.oleObject";

        /// <summary>
        /// Digital signature parts: the XML signature parts and the origin part they are attached
        /// to, laid out as Open Packaging Conventions packages require.
        /// </summary>
        public const string DigitalSignatureContentType =
            "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
        public const string DigitalSignatureOriginContentType =
            "application/vnd.openxmlformats-package.digital-signature-origin";
        /// <summary>
        /// MIME types of whole documents rather than parts: legacy binary and Open XML forms of
        /// word-processing, presentation, drawing and spreadsheet files, including macro-enabled
        /// variants.
        /// </summary>
        public const string MsWordContentType =
            "application/msword";
        public const string MsMacroEnabledMainContentType =
            "application/vnd.ms-word.document.macroEnabled.12";
        public const string MsWordContentTypeX =
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        public const string MsPresentationContentType =
            "application/vnd.ms-powerpoint";
        public const string MsPresentationMainContentType =
            "application/vnd.ms-powerpoint.presentation.macroEnabled.12";
        public const string MsPresentationContentTypeX =
            "application/vnd.openxmlformats-officedocument.presentationml.presentation";
        public const string MsVisioDrawingContentType =
            "application/vnd.ms-visio.drawing";
        /// <summary>
        /// Spreadsheet file types: legacy binary, macro-enabled, binary macro-enabled and Open XML.
        /// MsXlsxContentType names a whole file, while WorkbookContentType names the workbook part
        /// inside one.
        /// </summary>
        public const string MsExcelContentType =
            "application/vnd.ms-excel";
        public const string MsXlsmContentType =
            "application/vnd.ms-excel.sheet.macroEnabled.12";
        public const string MsXlsbContentType =
            "application/vnd.ms-excel.sheet.binary.macroEnabled.12";
        public const string MsXlsxContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        public const string MsPresentationSlideMainContentType =
            "application/vnd.ms-powerpoint.slide.macroEnabled.12";
        public const string MsPresentationSlideContentType =
            "application/vnd.openxmlformats-officedocument.presentationml.slide";

        /// <summary>
        /// Its value is the template main-part type, not the plain workbook main-part type held by
        /// WorkbookContentType.
        /// </summary>
        public const string XlsxContentType =
            "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";
        /// <summary>
        /// The extended and custom properties types are written out in full but equal
        /// OfficeDocumentRelType plus extended-properties and custom-properties. The core
        /// properties type sits under a separate package metadata path instead.
        /// </summary>
        public const string OfficeDocumentExtendedPropertiesRT =
           "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";
        public const string OfficeDocumentCorePropertiesRT =
            "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
        public const string OfficeDocumentCustomPropertiesRT =
            "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties";

        /// <summary>
        /// Eight braced, upper-case GUID strings. Guid.Parse accepts this form, but
        /// Guid.ToString("B") produces lower-case hex, so a text comparison against a formatted
        /// Guid has to ignore case.
        /// </summary>
        public const string PoiNS9Guid = "{31F19639-BCED-4A60-ADC4-E9642A236FB7}";
        public const string PoiXBean11Guid = "{E45631CC-5BF2-4C18-A39C-3461C7D3F71A}";
        public const string PoiXmlSec10d12_0_GUID = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}";
        public const string PoiDrawingNS12Guid = "{91240B29-F687-4F45-9708-019B960494DF}";
        public const string PoiXmlSecSlide14Guid = "{84589F7E-364E-4C9E-8A38-B11213B215E9}";
        public const string PoiXmlSec11d10_2_GUID = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}";
        public const string PoiSVG11Guid = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
        public const string PoiWPCanvas2010GUID = "{96DAC541-7B7A-43D3-8B79-37D633B846F1}";
    }
}
