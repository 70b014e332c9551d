/*
 * Drives the reading and writing of an Excel 2007-style workbook package. Each instance is built
 * for one direction: around a load manager for reading or a save manager for writing, and it
 * passes the workbook and a load/save flag on to the base manager. Initialize registers the
 * prototype part managers the package can use; loading may switch the workbook to the strict
 * format first. Saving chains four steps in a fixed order: extended properties, core properties,
 * paired custom XML parts, then the workbook part chosen by the workbook's format. Image helpers
 * map an image format to an image part manager, and the relationship-type helpers choose strict or
 * transitional URIs by the package's conformance class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX
{
    /// <summary>
    /// The class that manages the part creation, serialization and deserialization for excel workbook document
    /// </summary>
    /// <seealso cref="T:Infragistics.Documents.Excel.ExcelWorkbookDocumentManager" />
    internal class ObjectModelExcelDocumentManager : ExcelWorkbookDocumentManager
    {

        #region Consts

        public const int MaxCellCountPerSlice = 1000;

        public const int MaxStringCountPerSlice = 1000;

        #endregion //Consts

        #region Members

        /// <summary>
        /// Set only by the load constructor; it stays null when the instance was built for saving.
        /// </summary>
        private readonly WorkbookLoadManagerExcel2007 _loadManager;

        /// <summary>
        /// Set only by the save constructor; it stays null when the instance was built for reading.
        /// </summary>
        private readonly WorkbookSaveManagerExcel2007 _saveManager;

        #endregion //Members

        #region Constructor

        /// <summary>
        /// Reading constructor: the workbook and its theme's major and minor fonts come from the
        /// load manager, and the boolean passed to the base is true here but false in the save
        /// constructor. The conformance argument may be omitted, which passes null.
        /// </summary>
        public ObjectModelExcelDocumentManager(WorkbookLoadManagerExcel2007 loadManager, IPackageFactory packageFactory, Stream stream, ST_ConformanceClass? conformance = null)
            : base(loadManager.Workbook, loadManager.MajorFonts, loadManager.MinorFonts, packageFactory, stream, true, conformance)
        {
            this._loadManager = loadManager;
        }

        /// <summary>
        /// Writing constructor: no font collections are passed, and the conformance argument is
        /// required even though it may be null.
        /// </summary>
        public ObjectModelExcelDocumentManager(WorkbookSaveManagerExcel2007 saveManager, IPackageFactory packageFactory, Stream stream, ST_ConformanceClass? conformance)
            : base(saveManager.Workbook, null, null, packageFactory, stream, false, conformance)
        {
            this._saveManager = saveManager;
        }

        #endregion //Constructor

        #region base overrides

        /// <summary>
        /// Registers the workbook's part manager prototypes
        /// </summary>
        /// <seealso cref="T:Infragistics.Documents.OfficeOpenXml.Core.OfficeDocumentManager.Initialize" />
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The complexity is due to allowing the managers to be configurable, in the future we can arrange with a configurable dictionary.")]
        public override void Initialize()
        {
            // The base registrations run before this method adds its own managers.
            base.Initialize();

            // The two extensibility managers are the only registrations in this method whose
            // second argument is false; every other registration passes true.
            this.RegisterPartManagerPrototype(Office2007ExtensibilityPartManager.Instance, false);
            this.RegisterPartManagerPrototype(Office2010ExtensibilityPartManager.Instance, false);

            this.RegisterPartManagerPrototype(ObjectModelActiveXBinaryPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelActiveXPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelCalcChainPartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelChartPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelChartExPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelChartColorStylePartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelChartsheetPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelChartStylePartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelChartUserShapePartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelCommentsPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelConnectionsPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelCorePropertiesPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelCtrlPropPartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelCustomXmlItemPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelCustomXmlItemPropsPartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelDrawingPartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelExtendedPropertiesPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelExternalLinkPartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelMacroEnabledTemplatePartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelMacroEnabledWorkbookPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelPivotCacheDefinitionPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelPivotCacheRecordsPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelPivotTablePartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelPrinterSettingsPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelSharedStringsPartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelSlicerCachePartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelSlicerPartManager.Instance, true);

            this.RegisterPartManagerPrototype(ObjectModelStylesPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelTablePartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelTemplatePartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelThemePartManager.DocumentInstance, true);
            this.RegisterPartManagerPrototype(ObjectModelVmlDrawingPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelWorkbookPartManager.Instance, true);
            this.RegisterPartManagerPrototype(ObjectModelWorksheetPartManager.Instance, true);

            // VBA projects are not part of the strict conformance class
            if (this.Conformance != ST_ConformanceClass.Strict)
                this.RegisterPartManagerPrototype(ObjectModelVbaProjectPartManager.Instance, true);

            // The manager takes the workbook's own extensibility caches rather than creating new
            // ones, so what is read or written goes through the workbook's caches.
            this.Office2007Extensibility = this.Workbook.Office2007ExtensibilityCache;
            this.Office2010Extensibility = this.Workbook.Office2010ExtensibilityCache;
        }

        protected override WorkItem LoadCore()
        {
            var workbook = this.Workbook;

            // Only a workbook whose format is Excel2007 is switched. For example, an Excel2007
            // workbook reading a strict package becomes StrictOpenXml before the base load runs,
            // while a macro-enabled or template format is left as it is.
            if ( workbook.CurrentFormat == WorkbookFormat.Excel2007 && this.Conformance == ST_ConformanceClass.Strict )
                workbook.SetCurrentFormatInternal( WorkbookFormat.StrictOpenXml );

            return base.LoadCore();
        }

        protected override WorkItem SaveCore()
        {
            // The steps are chained with Then so that each one follows the one before it. The
            // property parts come first, and the workbook part is created last.
            return this.CreatePart(ObjectModelExtendedPropertiesPartManager.Instance)
                .Then(() => this.CreatePart(ObjectModelCorePropertiesPartManager.Instance))
                    .Then(this.SaveCustomXmlParts)
                        .Then(this.CreateWorkbookPart);
        }

        #endregion // base overrides

        #region Public Methods

        /// <summary>
        /// Encodes a System.Drawing image into an image part. A null preferred format falls back to
        /// the image's own raw format.
        /// </summary>
        public WorkItem<Tuple<Uri, string>> CreateImagePart(Image image, ImageFormat preferredFormat, string preferredRelationshipId = null)
        {
            // If the image has been disposed, the PartManager will throw a Format Exception
            // while doing something like calling Image.Size, so we want to catch this here and turn it into a InvalidOperationException.
            ImagePartManagerBase partManager;
            Guid preferredFormatGuid;
            bool isMetadata;

            try
            {
                if ( preferredFormat == null )
                    preferredFormat = image.RawFormat;

                preferredFormatGuid = preferredFormat.Guid;
            }
            catch ( Exception ex )
            {
                throw new InvalidOperationException( Utilities.GetString( "LE_InvalidOperationException_ImageDisposed" ), ex );
            }

            // BMP and in-memory BMP are both folded into PNG below.
            isMetadata = ( preferredFormatGuid == ImageFormat.Bmp.Guid || preferredFormatGuid == ImageFormat.MemoryBmp.Guid );

            // The format and its GUID are replaced along with the manager, so the bytes are
            // encoded as PNG to match the PNG part. For example, a MemoryBmp image is saved as PNG
            // data.
            if ( isMetadata || preferredFormatGuid == ImageFormat.Png.Guid )
            {
                partManager = PngPartManager.Instance;
                preferredFormat = ImageFormat.Png;
                preferredFormatGuid = preferredFormat.Guid;
            }
            else
            {
                // Each known format keeps its own part manager and is encoded as requested; any
                // other GUID uses the PNG part manager.
                if ( preferredFormatGuid == ImageFormat.Jpeg.Guid )
                    partManager = JpegPartManager.Instance;
                else if ( preferredFormatGuid == ImageFormat.Gif.Guid )
                    partManager = GifPartManager.Instance;
                else if ( preferredFormatGuid == ImageFormat.Tiff.Guid )
                    partManager = TiffPartManager.Instance;
                else if ( preferredFormatGuid == ImageFormat.Emf.Guid )
                    partManager = EmfPartManager.Instance;
                else if ( preferredFormatGuid == ImageFormat.Wmf.Guid )
                    partManager = WmfPartManager.Instance;
                else if ( isMetadata )
                    partManager = BmpPartManager.BmpInstance;
                else
                    partManager = PngPartManager.Instance;
            }
            // ToArray copies the encoded bytes into ImageData, so disposing the stream at the end
            // of this block leaves the data handed to CreatePart intact.
            using ( var stream = new MemoryStream() )
            {
                Utilities.SaveImage( image, preferredFormat, stream );
                // The data's format comes from the chosen part manager's base part name rather
                // than from the System.Drawing format.
                var imageData = new ImageData( partManager.GetFormat( partManager.BaseExcelPartName ), stream.ToArray() );

                return this.CreatePart( partManager, imageData, preferredRelationshipId );
            }
        }

        /// <summary>
        /// A picture of the model (a sheet background, a legacy shape's picture): its encoded bytes go
        /// into the part as they are; a picture held as a System.Drawing image is encoded in the format given.
        /// </summary>
        public WorkItem<Tuple<Uri, string>> CreateImagePart(ExcelImage image, Infragistics.Imaging.ImageFormat preferredFormat, string preferredRelationshipId = null)
        {
            // When the picture already has encoded bytes, they are used unchanged with their raw
            // format and no re-encoding happens.
            if (image.ImageData != null)
                return this.CreateImagePart(new ImageData(image.RawFormat, image.ImageData), preferredRelationshipId);

            // Otherwise the image is taken as a System.Drawing image and encoded. The format is
            // converted by GUID, and a null format stays null so that the image's raw format is
            // used.
            return this.CreateImagePart(image.GetPublicImage(true), preferredFormat == null ? null : new ImageFormat(preferredFormat.Guid), preferredRelationshipId);
        }

        /// <summary>
        /// Chooses an image part manager from the GUID of the data's format and stores the bytes
        /// unchanged. BMP and DIB get separate instances, and any unlisted format uses the PNG
        /// manager.
        /// </summary>
        public WorkItem<Tuple<Uri, string>> CreateImagePart(ImageData imageData, string preferredRelationshipId = null)
        {
            ImagePartManagerBase partManager;
            Guid formatGuid = imageData.Format.Guid;

            if (formatGuid == Infragistics.Imaging.ImageFormat.PngGuid)
                partManager = PngPartManager.Instance;
            else if (formatGuid == Infragistics.Imaging.ImageFormat.BmpGuid)
                partManager = BmpPartManager.BmpInstance;
            else if (formatGuid == Infragistics.Imaging.ImageFormat.DibGuid)
                partManager = BmpPartManager.DibInstance;
            else if (formatGuid == Infragistics.Imaging.ImageFormat.JpegGuid)
                partManager = JpegPartManager.Instance;
            else if (formatGuid == Infragistics.Imaging.ImageFormat.GifGuid)
                partManager = GifPartManager.Instance;
            else if (formatGuid == Infragistics.Imaging.ImageFormat.TiffGuid)
                partManager = TiffPartManager.Instance;
            else if (formatGuid == Infragistics.Imaging.ImageFormat.EmfGuid)
                partManager = EmfPartManager.Instance;
            else if (formatGuid == Infragistics.Imaging.ImageFormat.WmfGuid)
                partManager = WmfPartManager.Instance;
            else
                partManager = PngPartManager.Instance;

            return this.CreatePart(partManager, imageData, preferredRelationshipId);
        }

        /// <summary>The relationship type of the file an external link names, in the package's conformance class.</summary>
        public string GetExternalLinkPathRelationshipType()
        {
            // Strict packages use the purl.oclc.org relationship namespace, and any other
            // conformance uses the transitional schemas.openxmlformats.org namespace.
            return this.Conformance == ST_ConformanceClass.Strict
                ? "http://purl.oclc.org/ooxml/officeDocument/relationships/externalLinkPath"
                : "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath";
        }

        /// <summary>The relationship type of a hyperlink's address outside the package, in its conformance class.</summary>
        public string GetHyperlinkRelationshipType()
        {
            return this.Conformance == ST_ConformanceClass.Strict
                ? "http://purl.oclc.org/ooxml/officeDocument/relationships/hyperlink"
                : "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
        }

        /// <summary>The relationship type of the object an OLE link names, in the package's conformance class.</summary>
        public string GetOleObjectRelationshipType()
        {
            return this.Conformance == ST_ConformanceClass.Strict
                ? "http://purl.oclc.org/ooxml/officeDocument/relationships/oleObject"
                : "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";
        }

        /// <summary>
        /// The choice between strict and transitional is delegated to the image part manager base,
        /// using this package's conformance.
        /// </summary>
        public string GetImageRelationshipType()
        {
            return ImagePartManagerBase.GetImageRelationshipType(this.Conformance);
        }

        #endregion // Public Methods
        
        #region Internal Methods

        /// <summary>
        /// Built from the chart style part cache that the workbook kept while charts were read.
        /// </summary>
        internal DeserializedChartInfo GetDeserializedChartInfo()
        {
            return DeserializedChartInfo.FromChartStylePartCache(this.Workbook.ChartDeserializationCache);
        }

        #endregion  // Internal Methods

        #region Private Methods

        private WorkItem CreateWorkbookPart()
        {
            ObjectModelWorkbookPartManagerBase partManager = GetWorkbookPartManager();

            // No workbook part is created when the format has no matching manager, for example any
            // format outside the four handled cases.
            return Async.If(partManager != null, () => this.CreatePart(partManager));
        }

        private ObjectModelWorkbookPartManagerBase GetWorkbookPartManager()
        {
            switch ( this.Workbook.CurrentFormat )
            {
                // The plain and strict formats share one manager; strictness is carried by the
                // conformance class rather than by the part manager.
                case WorkbookFormat.Excel2007:
                case WorkbookFormat.StrictOpenXml:
                    return ObjectModelWorkbookPartManager.Instance;

                case WorkbookFormat.Excel2007MacroEnabled:
                    return ObjectModelMacroEnabledWorkbookPartManager.Instance;

                case WorkbookFormat.Excel2007MacroEnabledTemplate:
                    return ObjectModelMacroEnabledTemplatePartManager.Instance;

                case WorkbookFormat.Excel2007Template:
                    return ObjectModelTemplatePartManager.Instance;

                // A null result makes CreateWorkbookPart skip the workbook part entirely.
                default:
                    return null;
            }
        }

        private WorkItem SaveCustomXmlParts()
        {
            // We want to pair the Custom XML and Custom XML Properties parts while we save them.
            // If the two lists are different lengths, let's just ignore any extras in the list. 
            var xmlParts = this.Workbook.CustomXmlPropertiesParts;
            // A null list on either side returns a null work item instead of saving anything.
            if ( xmlParts == null )
                return null;

            var dataParts = this.Workbook.CustomXmlParts;
            if ( dataParts == null )
                return null;

            // Pairs the two lists by index. For example, three data parts and two properties parts
            // give a count of two, so indices 0 and 1 are saved and the third data part is
            // dropped.
            int maxPart = Math.Min( xmlParts.Count, dataParts.Count );

            // Each data part is passed together with the properties part at the same index, as one
            // tuple for the custom XML item manager.
            return Async.For( 0, maxPart, 1, i => this.CreatePart( ObjectModelCustomXmlItemPartManager.Instance,
                Tuple.Create( dataParts[i], xmlParts[i] ) ) );
        }

        #endregion // Private Methods

        #region Properties

        #region Public Properties

        /// <summary>
        /// Null when the instance was built for saving.
        /// </summary>
        public WorkbookLoadManagerExcel2007 LoadManager
        {
            get { return this._loadManager; }
        }

        /// <summary>
        /// Null when the instance was built for reading.
        /// </summary>
        public WorkbookSaveManagerExcel2007 SaveManager
        {
            get { return this._saveManager; }
        }
        /// <summary>
        /// Not assigned in this class; it is null until other code sets it.
        /// </summary>
        public Excel2007ChartData Excel2007ChartData { get; set; }

        /// <summary>
        /// Not created here; it is null until assigned from outside.
        /// </summary>
        public HashSet<string> ProcessedChartPartRelIds { get; set; }

        #endregion //Public Properties

        #endregion Properties
    }
}
