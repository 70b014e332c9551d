/*
 * Reads a spreadsheet package from a stream into a new workbook of a WorkbookSet. Open reads the
 * first 8 bytes of the stream. If the first four match the zip value, the stream is read as a
 * package. Otherwise Decrypt tries to swap it for a decrypted package held in a compound file; in
 * experimental mode an unencrypted compound file goes to a separate Reader instead. Part readers
 * share one type-keyed dictionary, and the main part's content type picks the Open XML or BIFF12
 * set. Properties, rich data, metadata, theme, styles and shared strings are read before the
 * workbook part, and the stream is always closed or rewound according to the closing flag.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Documents.Excel.Encryption;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.Biff8;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.Slicers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;

namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>
    /// Holds the part readers and the package being read; one instance can register several reader
    /// sets and run Open or FromExcel2007InternalShape against them.
    /// </summary>
    internal sealed class ExcelPackageReader
    {
        /// <summary>
        /// Has the same value as the literal that Decrypt falls back to when the password delegate
        /// is missing or returns an empty string.
        /// </summary>
        private const string DEFAULT_PASSWORD = "VelvetSweatshop";
        /// <summary>
        /// Has the same value that Open compares with the first four bytes, read as a little-endian
        /// uint, to decide whether the stream is already a zip package.
        /// </summary>
        private const uint ZIP_HEADER = 67324752u;

        /// <summary>
        /// Set only while Open reads a zip package, so that later steps can close it; Open's
        /// finally block always resets it to null.
        /// </summary>
        internal PackageArchive _package;

        /// <summary>
        /// Typed readers are keyed by the model type they fill, and explicit readers by their own
        /// runtime type; both kinds share this one map, so a lookup must use the matching kind of
        /// key.
        /// </summary>
        private Dictionary<Type, PackagePartReaderBase> _readersDic;

        private WorkbookSet _workbookSet;

        /// <summary>
        /// The format given at construction; the constructor uses it to decide which readers to
        /// register up front.
        /// </summary>
        private ExcelPackageFormat _packageFormat;

        /// <summary>
        /// A clipboard shape gets only a DrawingReader and a theme gets only a ThemeReader; a full
        /// document starts with an empty map and Open fills it once it knows the main part's
        /// content type.
        /// </summary>
        internal ExcelPackageReader(WorkbookSet workbookSet, ExcelPackageFormat packageFormat)
        {
            this._workbookSet = workbookSet;
            this._readersDic = new Dictionary<Type, PackagePartReaderBase>(8);
            switch (this._packageFormat = packageFormat)
            {
                case ExcelPackageFormat.ClipboardInternalShape:
                    this.RegisterPackagePartReader<WorksheetDrawing>(new DrawingReader(), false);
                    break;
                case ExcelPackageFormat.Theme:
                    this.RegisterPackagePartReader<Theme>(new ThemeReader(), false);
                    break;
                case ExcelPackageFormat.SpreadsheetDocument:
                    break;
            }
        }

        internal void LoadOpenXmlReaders(bool @override)
        {
            this.RegisterExplicitPackagePartReader<PropertiesReader>(new PropertiesReader());
            this.RegisterPackagePartReader<Workbook>(new WorkbookReader(), @override);
            this.RegisterPackagePartReader<Worksheet>(new WorksheetReader(), @override);
            this.RegisterPackagePartReader<SharedStringTable>(new SharedStringTableReader(), @override);
            this.RegisterPackagePartReader<WorkbookStyleStorage>(new StylesReader(), @override);
            this.RegisterPackagePartReader<Theme>(new ThemeReader(), @override);
            this.RegisterPackagePartReader<Table>(new TableReader(), @override);
            this.RegisterPackagePartReader<SpreadsheetPivotTable>(new PivotTableReader(), @override);
            this.RegisterPackagePartReader<Spreadsheet.PivotTables.SpreadsheetPivotCacheDefinition>(new PivotCacheDefinitionReader(), @override);
            this.RegisterPackagePartReader<Spreadsheet.PivotTables.PivotCacheRecords>(new PivotCacheRecordsReader(), @override);
            this.RegisterPackagePartReader<WorksheetDrawing>(new DrawingReader(), @override);
            this.RegisterPackagePartReader<CommentStorage>(new CommentsReader(), @override);
            this.RegisterExplicitPackagePartReader<ThreadedCommentsReader>(new ThreadedCommentsReader());
            this.RegisterExplicitPackagePartReader<VmlDrawingReader>(new VmlDrawingReader());
            this.RegisterPackagePartReader<Authors>(new PersonsReader(), @override);
            this.RegisterPackagePartReader<ExternalLink>(new ExternalLinkReader(), @override);
            this.RegisterExplicitPackagePartReader<ChartReader>(new ChartReader());
            this.RegisterExplicitPackagePartReader<ChartColorStyleReader>(new ChartColorStyleReader());
            this.RegisterExplicitPackagePartReader<ChartStyleReader>(new ChartStyleReader());
        }

        /// <summary>
        /// Registers with override set to true, so these binary readers replace any Open XML reader
        /// for the same model type. Theme, drawing, threaded comments, VML and persons still use
        /// the XML readers, and slicer caches, slicers and metadata are added only here.
        /// </summary>
        private void LoadBiff12Readers()
        {
            this.RegisterExplicitPackagePartReader<PropertiesReader>(new PropertiesReader());
            this.RegisterPackagePartReader<Workbook>(new Biff12.Readers.WorkbookReader(), true);
            this.RegisterPackagePartReader<Worksheet>(new Biff12.Readers.WorksheetReader(), true);
            this.RegisterPackagePartReader<SharedStringTable>(new Biff12.Readers.SharedStringTableReader(), true);
            this.RegisterPackagePartReader<WorkbookStyleStorage>(new Biff12.Readers.StylesReader(), true);
            this.RegisterPackagePartReader<Theme>(new ThemeReader(), true);
            this.RegisterPackagePartReader<Table>(new Biff12.Readers.TableReader(), true);
            this.RegisterPackagePartReader<TabularSlicerCache>(new Biff12.Readers.TableSlicerCacheReader(), true);
            this.RegisterPackagePartReader<Slicer>(new Biff12.Readers.SlicerReader(), true);
            this.RegisterPackagePartReader<WorksheetDrawing>(new DrawingReader(), true);
            this.RegisterPackagePartReader<CommentStorage>(new Biff12.Readers.CommentsReader(), true);
            this.RegisterExplicitPackagePartReader<ThreadedCommentsReader>(new ThreadedCommentsReader());
            this.RegisterExplicitPackagePartReader<VmlDrawingReader>(new VmlDrawingReader());
            this.RegisterPackagePartReader<Authors>(new PersonsReader(), true);
            this.RegisterPackagePartReader<ExternalLink>(new Biff12.Readers.ExternalLinkReader(), true);
            this.RegisterPackagePartReader<Spreadsheet.Metadata.SpreadsheetMetadata>(new Biff12.Readers.MetadataReader(), true);
        }

        /// <summary>
        /// Removes the entry keyed by typeof(T). Explicit readers are keyed by reader type, so
        /// passing a reader type removes one of those; a missing key does nothing.
        /// </summary>
        public void UnregisterPackagePartReader<T>()
        {
            PackagePartReaderBase packagePartReaderBase;
            if (this._readersDic.TryGetValue(typeof(T), out packagePartReaderBase))
            {
                this._readersDic.Remove(typeof(T));
            }
        }

        /// <summary>
        /// The key is reader.GetType(), the runtime type rather than T. A subclass instance is
        /// therefore found only under its own type, and when a key is already present the reader
        /// registered first is kept.
        /// </summary>
        internal void RegisterExplicitPackagePartReader<T>(T reader) where T : PackagePartReaderBase
        {
            Type type = reader.GetType();
            if (!this._readersDic.ContainsKey(type))
            {
                this._readersDic.Add(type, reader);
            }
        }

        /// <summary>
        /// Returns null when no reader is stored under typeof(T); the stored value is cast to T.
        /// </summary>
        internal T GetExplicitPackagePartReader<T>() where T : PackagePartReaderBase
        {
            if (this._readersDic.TryGetValue(typeof(T), out PackagePartReaderBase rb))
            {
                return (T)rb;
            }
            return default;
        }

        public void RegisterPackagePartReader<T>(PackagePartReader<T> reader, bool @override)
        {
            PackagePartReaderBase value;
            if (this._readersDic.TryGetValue(typeof(T), out value))
            {
                if (!@override)
                    return;
                this._readersDic.Remove(typeof(T));
            }
            this._readersDic.Add(typeof(T), reader);
        }

        /// <summary>
        /// Returns null when the map is missing or has no reader for T, so callers that may run
        /// without a registered reader check the result.
        /// </summary>
        internal PackagePartReader<T> GetPackagePartReader<T>()
        {
            if (this._readersDic != null && this._readersDic.TryGetValue(typeof(T), out PackagePartReaderBase rd))
            {
                return (PackagePartReader<T>)rd;
            }
            return null;
        }

        /// <summary>
        /// Returns InvalidFormat unless the 8 bytes equal the fixed value checked below. Returns
        /// CompoundFile when either the EncryptedPackage or the EncryptionInfo stream is absent,
        /// CorruptedFile when the encryption info cannot be loaded, and IncorrectPassword when
        /// decryption yields null. On Success the stream argument is replaced by the decrypted
        /// stream.
        /// </summary>
        private Reason Decrypt(ref Stream stream, byte[] first8BytesBuffer, ImportContext context, ref bool closing)
        {
            if (BitConverter.ToUInt64(first8BytesBuffer, 0) != 16220472316735377360ul)
            {
                return Reason.InvalidFormat;
            }
            Func<string> passwordRequestDelegate = context._passwordRequestDelegate;
            CompoundFileReader tar = new CompoundFileReader(stream);
            Stream stream2 = tar.OpenStream("EncryptedPackage");
            if (stream2 != null)
            {
                Stream stream3 = tar.OpenStream("EncryptionInfo");
                if (stream3 != null)
                {
                    EncryptionEngine encryptionEngine = new EncryptionEngine();
                    if (encryptionEngine.LoadEncryptionInfo(stream3))
                    {
                        // A null delegate or an empty answer both lead to the fixed default
                        // password.
                        string text = passwordRequestDelegate?.Invoke();
                        Stream stream4 = encryptionEngine.Decrypt(stream2, (string.IsNullOrEmpty(text)) ? "VelvetSweatshop" : text);
                        if (stream4 == null)
                        {
                            encryptionEngine.Dispose();
                            return Reason.IncorrectPassword;
                        }
                        // When the caller let this reader close its stream, the original is closed
                        // at once. Otherwise the original is rewound for the caller, and closing
                        // is set to true, because the decrypted stream that replaces it belongs to
                        // this reader and must be closed later.
                        if (closing)
                        {
                            stream.Close();
                        }
                        else
                        {
                            stream.Seek(0L, SeekOrigin.Begin);
                            closing = true;
                        }
                        // Rewinds the decrypted stream so the package reader starts at its first
                        // byte.
                        stream4.Seek(0L, SeekOrigin.Begin);
                        stream = stream4;
                        encryptionEngine.Dispose();
                        return Reason.Success;
                    }
                    encryptionEngine.Dispose();
                    return Reason.CorruptedFile;
                }
            }
            // Reached when the file is a compound file but holds no encrypted package; Open may
            // still load it in experimental mode.
            return Reason.CompoundFile;
        }

        /// <summary>
        /// Opens the stream as a read-only package and follows the drawing relationship. A workbook
        /// with a fixed name and one worksheet is added to the set, and the worksheet's Drawing is
        /// filled and returned. Returns null when there is no drawing relationship. The package is
        /// closed on every path, but the stream is not.
        /// </summary>
        internal WorksheetDrawing FromExcel2007InternalShape(MemoryStream stream, bool isLegacyChart)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            PackageArchive package = (PackageArchive)Package.Open(stream, FileMode.Open, FileAccess.Read);
            PackagePart packagePartFromRelationshipType = PackagePartReaderBase.GetPackagePartFromRelationshipType(package, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing");
            WorksheetDrawing result = null;
            if (packagePartFromRelationshipType != null)
            {
                // The drawing reader is looked up before LoadOpenXmlReaders runs, so this relies
                // on a reader already being registered for WorksheetDrawing, as the
                // ClipboardInternalShape constructor does.
                PackagePartReader<WorksheetDrawing> packagePartReader = this.GetPackagePartReader<WorksheetDrawing>();
                Workbook workbook = this._workbookSet._workbooks.Add("__dorviNix2007InternalShape");
                Worksheet worksheet = workbook._worksheets.Add(null, -1, WorksheetType.Worksheet);
                result = worksheet.Drawing;

                ImportContext importContext = new ImportContext(null, null);
                importContext.Workbook = workbook;
                importContext.Worksheet = worksheet;
                // Set before the drawing is read, from the caller's isLegacyChart flag.
                importContext.Workbook.CompatibleFeatures.ChartEngine = isLegacyChart;
                // With override set to false, the drawing reader fetched above stays in the map
                // while the other part readers it may need are added.
                this.LoadOpenXmlReaders(false);
                importContext._xlsxReader = this;
                packagePartReader.Load(packagePartFromRelationshipType, importContext, result);
            }
            package.Close();
            return result;
        }

        /// <summary>
        /// Returns an OpenResult holding the workbook and the worksheet dimensions, or holding the
        /// reason for failure. Any exception during loading becomes Reason.General. When closing is
        /// true the stream, and any package opened from it, are closed; otherwise the stream is
        /// rewound to 0 for the caller.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public OpenResult Open(Stream stream, ImportContext context, bool closing = true)
        {
            Reason reason = Reason.Success;
            byte[] array = new byte[8];
            stream.Read(array, 0, 8);
            // The first four bytes, read little-endian, are compared with the zip value; anything
            // else goes through Decrypt.
            if (BitConverter.ToUInt32(array, 0) != 67324752u)
            {
                reason = this.Decrypt(ref stream, array, context, ref closing);
                // Goes on only when decryption succeeded, or when the input is an unencrypted
                // compound file and the set is experimental. For example, IncorrectPassword fails
                // here, and so does CompoundFile with Experimental false.
                if (reason != Reason.Success && (reason != Reason.CompoundFile || !this._workbookSet.Experimental))
                {
                    return this.CloseAfterFailure(stream, context, closing, reason);
                }
            }

            // The path is known only when the stream is a FileStream; for any other stream, path
            // is null and flag is true.
            var v = stream as FileStream;

            ImportOptions options = context.Options;
            context._xlsxReader = this;
            context.CalcFeatures = this._workbookSet.CalculationEngine._CalcFeatures;
            string path = v?.Name;
            bool flag = string.IsNullOrEmpty(path);
            // A null workbook from CreateImportingWorkbook is reported below as ExistedName.
            Workbook workbook = context._pureWorkbook ? this._workbookSet._workbooks.CreatePureWorkbook() : context.CreateImportingWorkbook(this._workbookSet, path, false);
            if (workbook == null)
            {
                reason = Reason.ExistedName;
            }
            else
            {
                // The file path becomes the workbook's FullName only when external values are not
                // being refreshed and the workbook has no path yet.
                if (!string.IsNullOrEmpty(path) && !context._updatingExternalWorkbookValues && string.IsNullOrEmpty(workbook.Path))
                {
                    workbook.FullName = path;
                }
                string name;
                // A workbook without a file path keeps a fixed placeholder name while loading. The
                // saved name is put back only when loading succeeds.
                if (flag)
                {
                    name = workbook.Name;
                    workbook.Name = "__gc15082014_CC6656E6_49E8_45D8_BD6D_CB65C9FE4317";
                }
                else
                {
                    name = null;
                }
                global::System.Uri uri;
                FormulaEngine formulaEngine = workbook._formulaEngine;
                bool flag2 = false;
                // True unless DataOnly is set. This flag gates document properties, theme, styles,
                // header conversion and style cleanup.
                bool flag3 = (options & ImportOptions.DataOnly) == 0;
                Styles styles = workbook._styles;
                WorkbookStyleStorage workbookStyleStorage = styles._workbookStyleStorage;
                bool opened = false;

                try
                {
                    // Formulas are parsed with the invariant culture during loading. flag2 records
                    // whether the default culture has been restored, so the finally block restores
                    // it only when the success path did not.
                    formulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);

                    if (context.FunctionResolver is not null)
                    {
                        workbook._formulaEngine.AddResolver(context.FunctionResolver);
                    }

                    // The context is started before any part is read. The seek then undoes the 8
                    // bytes consumed by the signature check.
                    context.StartImporting(workbook);
                    stream.Seek(0L, SeekOrigin.Begin);
                    bool loaded = true;
                    // An unencrypted compound file in experimental mode is loaded by Reader with
                    // its own binary context data.
                    if (reason == Reason.CompoundFile)
                    {
                        context.Biff12Data = new ImportContextData();
                        Reader reader = new Reader();
                        loaded = reader.Load(stream, context);
                    }
                    else
                    {
                        PackageArchive package = (PackageArchive)Package.Open(stream, FileMode.Open, FileAccess.Read);
                        this._package = package;
                        // The main workbook part is found through the package-level officeDocument
                        // relationship; without it the input is rejected as InvalidFormat.
                        PackagePart packagePartFromRelationshipType = PackagePartReaderBase.GetPackagePartFromRelationshipType(package, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                        if (packagePartFromRelationshipType == null)
                        {
                            reason = Reason.InvalidFormat;
                            loaded = false;
                        }
                        else
                        {
                            string contentType = packagePartFromRelationshipType.ContentType;
                            // These two content types mark a binary main part, which switches the
                            // whole load to the BIFF12 readers.
                            bool flag5 = contentType == "application/vnd.ms-excel.main" || contentType == "application/vnd.ms-excel.sheet.binary.macroEnabled.main";
                            if (flag5)
                            {
                                this.LoadBiff12Readers();
                                context.Biff12Data = new ImportContextData();
                            }
                            else
                            {
                                this.LoadOpenXmlReaders(false);
                            }
                            if (flag3)
                            {
                                // Core properties come from the package itself. app.xml is then
                                // read into the same object, while custom.xml fills a separate
                                // custom property set.
                                DocumentProperties documentProperties = this.LoadPackageProperties(package);
                                PropertiesReader explicitPackagePartReader = this.GetExplicitPackagePartReader<PropertiesReader>();
                                uri = new global::System.Uri("/docProps/app.xml", UriKind.Relative);
                                if (package.PartExists(uri))
                                {
                                    explicitPackagePartReader.Load(package.GetPart(uri), documentProperties, false);
                                }
                                workbook._properties = documentProperties;
                                uri = new global::System.Uri("/docProps/custom.xml", UriKind.Relative);
                                if (package.PartExists(uri))
                                {
                                    CustomDocumentProperties customDocumentProperties = new CustomDocumentProperties(false);
                                    explicitPackagePartReader.Load(package.GetPart(uri), customDocumentProperties, true);
                                    workbook._customProperties = customDocumentProperties;
                                }
                            }
                            // Rich value structures are loaded first. Their relationships and the
                            // rich values themselves are read only when a structure part exists.
                            PackagePart packagePartFromRelationshipType2 = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePartFromRelationshipType, "http://schemas.microsoft.com/office/2017/06/relationships/rdRichValueStructure");
                            if (packagePartFromRelationshipType2 != null)
                            {
                                Metadata.RichData richData = workbook.RichData;
                                richData.RichValueStructures.Load(packagePartFromRelationshipType, packagePartFromRelationshipType2, context);
                                PackagePart packagePartFromRelationshipType3 = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePartFromRelationshipType, "http://schemas.microsoft.com/office/2022/10/relationships/richValueRel");
                                if (packagePartFromRelationshipType3 != null)
                                {
                                    richData.LoadRichValueRels(packagePartFromRelationshipType3, context);
                                }
                                packagePartFromRelationshipType2 = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePartFromRelationshipType, "http://schemas.microsoft.com/office/2017/06/relationships/rdRichValue");
                                if (packagePartFromRelationshipType2 != null)
                                {
                                    richData.Import(packagePartFromRelationshipType2, context);
                                }
                            }
                            packagePartFromRelationshipType2 = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePartFromRelationshipType, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sheetMetadata");
                            if (packagePartFromRelationshipType2 != null)
                            {
                                // A binary workbook uses the registered BIFF12 metadata reader; an
                                // XML workbook lets the metadata object parse the part itself.
                                Spreadsheet.Metadata.SpreadsheetMetadata spreadsheetMetadata = new Spreadsheet.Metadata.SpreadsheetMetadata(workbook);
                                if (flag5)
                                {
                                    this.GetPackagePartReader<Spreadsheet.Metadata.SpreadsheetMetadata>().Load(packagePartFromRelationshipType2, context, spreadsheetMetadata);
                                }
                                else
                                {
                                    spreadsheetMetadata.Load(packagePartFromRelationshipType2, context);
                                }
                                workbook.Metadata = spreadsheetMetadata;
                            }
                            if (flag3)
                            {
                                packagePartFromRelationshipType2 = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePartFromRelationshipType, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme");
                                if (packagePartFromRelationshipType2 != null)
                                {
                                    // The theme is read before the styles part, and only when a
                                    // theme reader is registered.
                                    PackagePartReader<Theme> packagePartReader = this.GetPackagePartReader<Theme>();
                                    if (packagePartReader != null)
                                    {
                                        workbook._styles._theme = packagePartReader.Load(packagePartFromRelationshipType2, context, null);
                                    }
                                }
                            }
                            if (flag3)
                            {
                                // When there is no styles reader or no styles part, only the local
                                // variable is set to null, so CleanUp is skipped later.
                                // styles._workbookStyleStorage itself is left as it was.
                                PackagePartReader<WorkbookStyleStorage> packagePartReader2 = this.GetPackagePartReader<WorkbookStyleStorage>();
                                if (packagePartReader2 != null)
                                {
                                    packagePartFromRelationshipType2 = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePartFromRelationshipType, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");
                                    if (packagePartFromRelationshipType2 != null)
                                    {
                                        packagePartReader2.Load(packagePartFromRelationshipType2, context, workbookStyleStorage);
                                    }
                                    else
                                    {
                                        workbookStyleStorage = null;
                                    }
                                }
                                else
                                {
                                    workbookStyleStorage = null;
                                }
                            }
                            packagePartFromRelationshipType2 = PackagePartReaderBase.GetPackagePartFromRelationshipType(packagePartFromRelationshipType, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");
                            if (packagePartFromRelationshipType2 != null)
                            {
                                PackagePartReader<SharedStringTable> packagePartReader3 = this.GetPackagePartReader<SharedStringTable>();
                                // Without a shared strings part the workbook gets a new table from
                                // CreateInstance, so later code always finds one.
                                workbook._sharedStrings = packagePartReader3.Load(packagePartFromRelationshipType2, context, default(SharedStringTable));
                            }
                            else
                            {
                                workbook._sharedStrings = SharedStringTable.CreateInstance();
                            }
                            // The maximum digit width is measured from the normal style's font
                            // after styles are loaded. The unit converter and the default column
                            // width stored on the context depend on it, and both must be set
                            // before the workbook part is read.
                            WorkbookStyleStorage workbookStyleStorage2 = styles._workbookStyleStorage;
                            float maximumDigitWidth = Styles.GetMaxDigitWidth(workbook, ref workbookStyleStorage2._normalStyleFormat._font);
                            context.UnitConverter.MaximumDigitWidth = maximumDigitWidth;
                            context.DefaultColumnWidth = Styles.GetDefaultColumnWidth(styles, workbookStyleStorage2._normalStyleFormat._font._fontCharSet, maximumDigitWidth);
                            context.PreferredNormalFontHeight = styles.GetPreferredNormalLineHeight(false);
                            PackagePartReader<Workbook> packagePartReader4 = this.GetPackagePartReader<Workbook>();
                            // The workbook part is read last, once everything above it has been
                            // stored on the workbook or the context.
                            packagePartReader4.Load(packagePartFromRelationshipType, context, workbook);
                        }
                    }
                    if (loaded)
                    {
                        // The culture is restored as soon as loading succeeds, and flag2 stops the
                        // finally block from restoring it again.
                        formulaEngine.RestoreDefaultCulture();
                        flag2 = true;
                        // Clipboard workbooks skip recalculation of the imported cells.
                        if (!workbook._fileVersion.IsClipboardWorkbook())
                        {
                            CalculationEngine calcEngine = workbook._workbookSet._calcEngine;
                            if (!calcEngine.SuspendCalculation)
                            {
                                // Only the first _size entries of the inner array are valid, so
                                // the loop stops at size instead of at the array length.
                                DynamicArray<ImportCell> recalculateCells = context.RecalculateCells;
                                int size = recalculateCells._size;
                                if (size != 0)
                                {
                                    // Untouched expression ranges are processed first. Then each
                                    // collected cell whose column data belongs to a different
                                    // workbook than the one just imported is calculated over its
                                    // row span, Row to Row2.
                                    calcEngine.ProcessUntouchedExpressionRanges(true, true, true);
                                    var prevArray = recalculateCells._innerArray;
                                    var ctx = _workbookSet._calcEngine._evaluationContext;
                                    for (int i = 0; i != size; ++i)
                                    {
                                        var cd = prevArray[i].ColumnData;
                                        if (!ReferenceEquals(cd._worksheet._workbook, workbook))
                                        {
                                            cd.EnsureCalculated(ctx, prevArray[i].Row, prevArray[i].Row2);
                                        }
                                    }
                                }
                                // Dependency notifications queued during import are sent only when
                                // some are pending.
                                if (calcEngine._pendingNotifyDependencyTree.Length != 0)
                                {
                                    calcEngine.NotifyDependencyTree(true, true);
                                }
                            }
                        }
                        // Importing is finalized before the package is closed.
                        context.FinalizeImporting();
                        if (closing)
                        {
                            this._package?.Close();
                        }
                        if (flag3)
                        {
                            ImportOptions importOptions = context._options;
                            // ColumnHeader and RowHeader turn frozen rows or columns into headers,
                            // and only on ordinary worksheets.
                            bool flag6 = (importOptions & ImportOptions.ColumnHeader) > 0;
                            bool flag7 = (importOptions & ImportOptions.RowHeader) > 0;
                            if (flag6 || flag7)
                            {
                                WorksheetCollection worksheets = workbook._worksheets;
                                int i = 0;
                                for (int count = worksheets.Count; i < count; i++)
                                {
                                    if (worksheets[i].Type == _WorksheetType.Worksheet)
                                    {
                                        worksheets[i].ConvertFrozensToHeaders(context, flag6, flag7);
                                    }
                                }
                            }
                            // Style storage is cleaned only when styles were actually loaded
                            // above.
                            if (workbookStyleStorage != null)
                            {
                                workbookStyleStorage.CleanUp();
                            }
                        }
                        // Each ordinary worksheet is cut down to its non-empty area, but never
                        // below one row and one column. An empty sheet whose area is 0 by 0 ends
                        // as 1 by 1.
                        if ((options & ImportOptions.TruncateEmptyRowsAndColumns) > 0)
                        {
                            foreach (Worksheet worksheet in workbook._worksheets)
                            {
                                if (worksheet.Type == _WorksheetType.Worksheet)
                                {
                                    Reference nonEmptyArea = worksheet.GetNonEmptyArea(false);
                                    worksheet.ColumnCount = Math.Max(1, nonEmptyArea.ColumnCount);
                                    worksheet.RowCount = Math.Max(1, nonEmptyArea.RowCount);
                                }
                            }
                        }
                        // On success the stream is closed when this reader owns it; otherwise it
                        // is rewound so the caller can use it again.
                        if (closing)
                        {
                            stream.Close();
                        }
                        else
                        {
                            stream.Seek(0L, SeekOrigin.Begin);
                        }
                        // Linking and calculation are skipped while only the values of an external
                        // workbook are being refreshed.
                        if (!context._updatingExternalWorkbookValues)
                        {
                            this._workbookSet.Link(workbook, true);
                            if ((options & ImportOptions.StopRecalculate) > 0)
                            {
                                // StopRecalculate switches the calculation engine of the whole set
                                // to manual instead of calculating now.
                                this._workbookSet._calcEngine.Calculation = Calculation.Manual;
                            }
                            else if (context._fullCalculateOnLoad)
                            {
                                try
                                {
                                    // Exceptions from this full calculation are caught here, so
                                    // they do not turn a successful load into a failure.
                                    this._workbookSet._calcEngine.Calculate(workbook, false, false);
                                }
                                catch
                                {
                                }
                            }
                        }
                        opened = true;
                    }
                }
                catch
                {
                    // Any exception thrown while loading is reported as Reason.General and then
                    // handled by CloseAfterFailure below.
                    reason = Reason.General;
                }
                finally
                {
                    // Clears the package reference on every path, so the reader holds no package
                    // once Open returns.
                    this._package = null;
                    if (!flag2)
                    {
                        formulaEngine.RestoreDefaultCulture();
                    }
                }
                // The original name is restored only for a stream without a path, before the
                // context is cleaned and the result is built from the workbook and the dimensions
                // gathered during import.
                if (opened)
                {
                    if (flag)
                    {
                        workbook.Name = name;
                    }
                    context.Clean();
                    return new OpenResult(workbook, ref context._wsDimension);
                }
            }
            return this.CloseAfterFailure(stream, context, closing, reason);
        }

        /// <summary>
        /// Closes the package, if one is still referenced, and the stream when closing is true;
        /// otherwise it rewinds the stream. It then cleans the context and returns a result that
        /// carries only the reason.
        /// </summary>
        private OpenResult CloseAfterFailure(Stream stream, ImportContext context, bool closing, Reason reason)
        {
            if (closing)
            {
                var p = this._package;
                if (p != null)
                {
                    p.Close();
                }
                stream.Close();
            }
            else
            {
                stream.Seek(0L, SeekOrigin.Begin);
            }
            context.Clean();
            return new OpenResult(reason);
        }

        /// <summary>
        /// Copies the package's core properties into a new DocumentProperties; when the package has
        /// none, an empty object is returned.
        /// </summary>
        private DocumentProperties LoadPackageProperties(Package package)
        {
            DocumentProperties documentProperties = new DocumentProperties();
            PackageProperties packageProperties = package.PackageProperties;
            if (packageProperties != null)
            {
                documentProperties.Title = packageProperties.Title;
                documentProperties.Subject = packageProperties.Subject;
                documentProperties.Creator = packageProperties.Creator;
                string keywords = packageProperties.Keywords;
                // Keywords are set only when non-empty, so an empty value leaves the default
                // keyword list unchanged.
                if (!string.IsNullOrEmpty(keywords))
                {
                    documentProperties.SetKeywords(keywords);
                }
                documentProperties.Description = packageProperties.Description;
                documentProperties.LastModifiedBy = packageProperties.LastModifiedBy;
                keywords = packageProperties.Revision;
                if (!string.IsNullOrEmpty(keywords))
                {
                    // The revision is parsed as an invariant-culture integer. A non-numeric value
                    // throws, and inside Open that exception becomes Reason.General.
                    documentProperties.Revision = int.Parse(keywords, SpreadsheetHelper.InvariantCultureInfo);
                }
                // Dates are copied only when present, so missing ones keep the DocumentProperties
                // defaults.
                if (packageProperties.Created.HasValue)
                {
                    documentProperties.Created = packageProperties.Created.Value;
                }
                if (packageProperties.Modified.HasValue)
                {
                    documentProperties.LastModified = packageProperties.Modified.Value;
                }
                documentProperties.Category = packageProperties.Category;
                documentProperties.ContentStatus = packageProperties.ContentStatus;
                documentProperties.Language = packageProperties.Language;
                documentProperties.Version = packageProperties.Version;
            }
            return documentProperties;
        }
    }
}
