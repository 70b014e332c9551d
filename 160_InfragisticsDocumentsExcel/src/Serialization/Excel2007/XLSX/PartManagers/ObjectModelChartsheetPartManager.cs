/*
 * Reads and writes an Excel chartsheet XML part, mapping it to and from a Chartsheet object. On
 * load, LoadCore finds the Chartsheet already registered for the active part. The element
 * callbacks registered in the constructor then fill its views, protection, tab color, code name,
 * background picture and shapes, pushing option objects on the context stack for the child
 * elements that follow. On save, SaveCore first creates the dependent parts (background image,
 * DrawingML drawing, VML drawings) and collects their relationship IDs, and SaveChartsheetElement
 * then writes the elements in schema order. One shared instance does all the work, and its fields
 * hold the sheet currently being loaded or saved, so LoadCore and SaveCore reset them at the start
 * of each part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.MsoCrypto;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.Charts;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal sealed class ObjectModelChartsheetPartManager : ChartsheetPartManager
    {
        /// <summary>
        /// Sole instance, since the constructor is private; every chartsheet load and save goes
        /// through this object and its per-sheet fields.
        /// </summary>
        public static readonly ObjectModelChartsheetPartManager Instance = new ObjectModelChartsheetPartManager();

        /// <summary>
        /// Control shapes of the sheet being saved; PopulateLegacyShapeAndControlCollections
        /// rebuilds this list on each save.
        /// </summary>
        List<UnknownShape> _controlShapesInCurrentWorksheet;
        WorkbookFormat _currentFormatDuringSave;
        /// <summary>
        /// Shapes of the sheet being saved that belong in the VML drawing part; SaveCore uses its
        /// count to decide whether that part is created.
        /// </summary>
        List<WorksheetShape> _legacyShapesInCurrentWorksheet;
        /// <summary>
        /// Sheet currently being loaded or saved, set by LoadCore or SaveCore and read by every
        /// element callback, so callbacks depend on one of those having run first for the current
        /// part.
        /// </summary>
        Chartsheet _chartsheet;

        private ObjectModelChartsheetPartManager()
        {
            // Each handler is keyed by the element's strict-namespace name. The headerFooter,
            // oddHeader, oddFooter, pageMargins and pageSetup handlers are shared with the
            // worksheet manager, so those elements load the same way as on a worksheet.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/chartsheet",
                LoadChartsheetElement, true);

            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/chartsheet",
                LoadChartsheetEndElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/customSheetView",
                LoadCustomSheetViewElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/customSheetViews",
                LoadCustomSheetViewsElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/drawing",
                LoadDrawingElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/headerFooter",
                ObjectModelWorksheetPartManager.LoadHeaderFooterElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/oddFooter",
                ObjectModelWorksheetPartManager.LoadOddFooterElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/oddHeader",
                ObjectModelWorksheetPartManager.LoadOddHeaderElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/pageMargins",
                ObjectModelWorksheetPartManager.LoadPageMarginsElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/pageSetup",
                ObjectModelWorksheetPartManager.LoadPageSetupElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/picture",
                 LoadPictureElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetPr",
                LoadSheetPrElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetProtection",
                LoadSheetProtectionElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetView",
                LoadSheetViewElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetViews",
                LoadSheetViewsElement, true);

            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/tabColor",
                LoadTabColorElement, true);
        }

        /// <summary>
        /// Resolves the chartsheet for the part before the base load runs, because every element
        /// callback reads _chartsheet.
        /// </summary>
        protected override WorkItem<object> LoadCore()
        {
            var excelDocumentManager = this.ExcelDocumentManager;
            // The active part's URI string is the key under which the load manager registered the
            // sheet for this part.
            var partName = excelDocumentManager.ActivePart.Uri.ToString();

            // The cast assumes that the sheet registered for a chartsheet part is a Chartsheet; a
            // null lookup result passes through the cast and is handled below.
            this._chartsheet = (Chartsheet)excelDocumentManager.LoadManager.GetSheet(partName);

            // sheet can be null if this chartsheet was not loaded from a part, like from deep content
            if (this._chartsheet == null)
                return null;

            return base.LoadCore();
        }

        protected override WorkItem SaveCore(object context)
        {
            // A context that is not a Chartsheet yields null, so nothing is written for it.
            var sheet = context as Chartsheet;
            if (sheet == null)
                return null;

            this._chartsheet = sheet;
            this._currentFormatDuringSave = this._chartsheet.Workbook.CurrentFormat;

            var excelDocumentManager = this.ExcelDocumentManager;
            var saveManager = excelDocumentManager.SaveManager;
            // SaveCore stores the background image ID in this cache, and SavePictureElement later
            // reads it from the same cache.
            var serializationCache = saveManager.GetSheetSerializationCache(sheet);

            // Must run before the chain below, which reads _legacyShapesInCurrentWorksheet.Count.
            PopulateLegacyShapeAndControlCollections(sheet, serializationCache);

            var currentWorksheetHasShapes = false;
            var shapes = sheet.ShapesInternal;

            // Determine if we need to save a drawing.xml and the relation.
            for (int i = 0; i < shapes.Count; i++)
            {
                // Only shapes that the save manager resolves to a non-null shape count. If every
                // shape resolves to null, no drawing part or relationship is created, and the loop
                // stops at the first resolved shape.
                var resolvedShape = saveManager.GetResolvedShape(shapes[i]);
                if (resolvedShape != null)
                {
                    currentWorksheetHasShapes = true;
                    break;
                }
            }

            // Collects the relationship IDs returned by the part creations below, so that
            // SaveChartsheetElement can reference them.
            var relationships = new SheetRelationships();

            var tempSheet = (ISheetBackground)sheet;

            // The background is converted using the sheet's preferred format, the same format
            // passed to CreateImagePart. A background loaded from a file therefore keeps the
            // format that LoadPictureElement recorded.
            var image = tempSheet.SheetBackground == null ? null : tempSheet.SheetBackground.ToImage(sheet.PreferredImageBackgroundFormat);

            // The steps run in sequence, and Item2 of each creation result is kept as the ID that
            // links this part to the new one.
            return Async.If(image != null,
                () =>
                {
                    return excelDocumentManager.CreateImagePart(image, sheet.PreferredImageBackgroundFormat)
                                        .Then(t => serializationCache.ImageBackgroundId = t.GetResult().Item2);
                })
        .Then(() =>
        {
            return Async.If(currentWorksheetHasShapes,
                () =>
                {
                    return excelDocumentManager.CreatePart(ObjectModelDrawingPartManager.Instance, sheet)
                        .Then(t => relationships.DrawingRelationshipId = t.GetResult().Item2);
                });
        })
        .Then(() =>
        {
            // Legacy shapes get their own VML part, separate from the DrawingML part created
            // above.
            return Async.If(_legacyShapesInCurrentWorksheet.Count > 0,
                () =>
                {
                    return excelDocumentManager.CreatePart(ObjectModelVmlDrawingPartManager.Instance, _legacyShapesInCurrentWorksheet)
                    .Then(t => relationships.LegacyDrawingRelationshipId = t.GetResult().Item2);
                });
        })
        .Then(() =>
        {
            // Header/footer VML info, when present, produces another VML part with its own
            // relationship ID.
            return Async.If(sheet.LegacyDrawingHFInfo != null,
                () =>
                {
                    return excelDocumentManager.CreatePart(ObjectModelVmlDrawingPartManager.Instance, sheet.LegacyDrawingHFInfo)
                        .Then(t => relationships.LegacyDrawingHFRelationshipId = t.GetResult().Item2);
                });
        })
        .Then(() =>
        {
            // Runs last, so every relationship ID is known when the elements that reference them
            // are written.
            return SaveChartsheetElement(saveManager, relationships);
        });
        }

        public override bool ShouldLoadChildren(string strictElementName)
        {
            // Extension elements are consumed here: ReadExtElement reads the element, its URI is
            // discarded, and returning false keeps any extension content from being parsed.
            if (strictElementName == "http://purl.oclc.org/ooxml/spreadsheetml/main/ext")
            {
                string URI;

                SpreadsheetMLMain.ReadExtElement(this, out URI);

                // No child elements should be loaded for this element.
                return false;
            }

            return base.ShouldLoadChildren(strictElementName);
        }

        public ObjectModelExcelDocumentManager ExcelDocumentManager
        {
            get { return GetExcelDocumentManager(this); }
        }

        /// <summary>
        /// The cast assumes the document manager is the object-model manager; any other type throws
        /// InvalidCastException.
        /// </summary>
        static ObjectModelExcelDocumentManager GetExcelDocumentManager(XmlPartManagerBase partManager)
        {
            return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
        }

        /// <summary>
        /// Static callbacks receive the base part manager and forward to the instance method on
        /// this singleton. The other static loaders below follow the same pattern.
        /// </summary>
        static void LoadChartsheetElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadChartsheetElement();
        }

        void LoadChartsheetElement()
        {
            // No properties are read from this element, but the PrintOptions property is virtual and the derived type saves stuff on the
            // context stack, so we have to push this on now when it is load because it never has a context that will pop it.
            ContextStack.Push(_chartsheet.PrintOptionsBase);
        }

        static void LoadChartsheetEndElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadChartsheetEndElement();
        }

        /// <summary>
        /// Runs after all children, including the drawing, have loaded. Any shapes that
        /// RemoveInvalidShapes rejects are then dropped from the sheet.
        /// </summary>
        void LoadChartsheetEndElement()
        {
            this._chartsheet.ShapesInternal.RemoveInvalidShapes();
        }

        static void LoadCustomSheetViewElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadCustomSheetViewElement();
        }

        void LoadCustomSheetViewElement()
        {
            ST_Guid GUID;
            uint scale;
            ST_SheetState state;
            bool sizeWithWindow;

            // Reads a chartsheet custom view's identifier, zoom scale, visibility state and
            // size-with-window flag.
            SpreadsheetMLMain.ReadCustomChartSheetViewElement(
                this,
                out GUID,
                out scale,
                out state,
                out sizeWithWindow);

            var excelDocumentManager = this.ExcelDocumentManager;
            var workbook = excelDocumentManager.Workbook;
            var customViews = workbook.CustomViews;
            // Views are matched by GUID against those already in the workbook. An unknown GUID
            // makes the element a no-op, and nothing is pushed for its children.
            var customView = customViews[GUID];
            if (customView == null)
                return;

            // Pushed so that the print elements nested in this custom view find a print options
            // object on the context stack.
            var sheetPrintOptions = customView.GetSheetPrintOptions(this._chartsheet, true);
            if (sheetPrintOptions != null)
                ContextStack.Push(sheetPrintOptions);

            // The cast assumes that a chartsheet's custom view options are chart display options.
            CustomViewChartDisplayOptions sheetDisplayOptions = (CustomViewChartDisplayOptions)customView.GetSheetDisplayOptions(this._chartsheet, true);
            if (sheetDisplayOptions == null)
                return;

            ContextStack.Push(sheetDisplayOptions);

            sheetDisplayOptions.Magnification = (int)scale;

            sheetDisplayOptions.Visibility = XlsxUtilities.ToWorksheetVisibility(state);

            sheetDisplayOptions.SizeWithWindow = sizeWithWindow;
        }

        /// <summary>
        /// The wrapper element carries nothing needed; each child customSheetView is handled by its
        /// own callback.
        /// </summary>
        static void LoadCustomSheetViewsElement(XmlPartManagerBase partManager)
        {
            // Nothing to do
        }

        static void LoadDrawingElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadDrawingElement();
        }

        void LoadDrawingElement()
        {
            string rId;

            SpreadsheetMLMain.ReadDrawingElement(this, out rId);

            ObjectModelExcelDocumentManager excelDocumentManager = this.ExcelDocumentManager;
            var loadManager = excelDocumentManager.LoadManager;
            // rId is resolved against the relationships of the active chartsheet part.
            var relationship = excelDocumentManager.GetRelationshipFromActivePart(rId);

            // Load shapes
            var rootShapes = loadManager.RootLevelShapesByDrawingPartName;
            // Shapes were read from drawing parts earlier and indexed by part path, so the
            // relationship's target path is the lookup key. With no entry for that path, no shapes
            // are attached.
            var partName = PackageUtilities.GetTargetPartPath(relationship).OriginalString;

            List<WorksheetShape> shapes;
            if (rootShapes.TryGetValue(partName, out shapes))
            {
                foreach (var shape in shapes)
                    loadManager.AttachRootLevelShapeToWorksheet(_chartsheet, shape);
            }
        }

        static void LoadPictureElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadPictureElement();
        }

        void LoadPictureElement()
        {
            string rId;

            SpreadsheetMLMain.ReadPictureElement(
                this,
                out rId);

            var excelDocumentManager = this.ExcelDocumentManager;
            // The as cast leaves imageData null when the relationship target is not image data,
            // and in that case the background is left unchanged.
            ImageData imageData = excelDocumentManager.GetRelationshipDataFromActivePart(rId) as ImageData;

            if (imageData != null)
            {
                ImageHolder imageHolder = XlsxUtilities.GetImageHolder(imageData);

                ((ISheetBackground)this._chartsheet).SheetBackground = Utilities.ToBitmap(imageHolder);

                // Recording the preferred format lets SaveCore write the background back in that
                // format.
                this._chartsheet.PreferredImageBackgroundFormat = imageHolder.PreferredFormat;
            }
        }

        static void LoadSheetPrElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadSheetPrElement();
        }

        void LoadSheetPrElement()
        {
            bool published;
            string codeName;

            // The published flag is read but not stored; only the code name reaches the sheet.
            SpreadsheetMLMain.ReadChartsheetPrElement(
                this,
                out published,
                out codeName);

            this._chartsheet.VBAObjectName = codeName;
        }

        static void LoadSheetViewElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadSheetViewElement();
        }

        void LoadSheetViewElement()
        {
            uint windowProtection;
            bool tabSelected;
            uint zoomScale;
            bool sizeWithWindow;

            SpreadsheetMLMain.ReadChartsheetViewElement(
                this,
                out windowProtection,
                out tabSelected,
                out zoomScale,
                out sizeWithWindow);

            ChartsheetDisplayOptions sheetDisplayOptions = this._chartsheet.DisplayOptions;
            // Pushed before the HasLoadedSheetView check, so the children of every sheetView find
            // display options on the context stack even when that view's attributes are ignored.
            this.ContextStack.Push(sheetDisplayOptions);

            // Only the first sheetView is applied. Later ones keep the tab selection, zoom and
            // size flag set by the first.
            if (this._chartsheet.HasLoadedSheetView)
                return;

            this._chartsheet.HasLoadedSheetView = true;

            this._chartsheet.IsTabSelected = tabSelected;

            int magnification = (int)zoomScale;
            // The zoom is passed through EnsureMagnificationIsValid before assignment, so a
            // zoomScale outside the accepted range is adjusted rather than stored as read.
            Utilities.EnsureMagnificationIsValid(ref magnification);

            sheetDisplayOptions.Magnification = magnification;

            sheetDisplayOptions.SizeWithWindow = sizeWithWindow;
        }

        static void LoadSheetViewsElement(XmlPartManagerBase partManager)
        {
            // Nothing to do.
        }

        static void LoadSheetProtectionElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadSheetProtectionElement();
        }

        void LoadSheetProtectionElement()
        {
            ProtectionValidationInfo pendingValidationInfo = null;
            bool objects, content;

            // Strict files carry a hashed password with its algorithm, salt and spin count.
            // Transitional files carry a 16-bit hex password value.
            if (SpreadsheetMLMain.ShouldReadStrictSheetProtectionElement(this))
            {
                string algorithmName, password, salt;
                uint? spinCount;

                SpreadsheetMLMain.ReadChartSheetProtectionElement(
                    this,
                    out algorithmName,
                    out password,
                    out salt,
                    out spinCount,
                    out objects,
                    out content);

                // Validation info is built only when hash, salt and spin count are all present; if
                // any is missing it stays null, but the flags below are still applied.
                // Convert.FromBase64String throws FormatException on text that is not base64.
                if (password != null && salt != null && spinCount != null)
                {
                    pendingValidationInfo = ProtectionValidationInfo.Create(
                        algorithmName,
                        Convert.FromBase64String(password),
                        Convert.FromBase64String(salt),
                        spinCount.Value);
                }
            }
            else
            {
                ST_UnsignedShortHex? password;

                SpreadsheetMLMain.ReadChartSheetProtectionElement(
                    this,
                    out password,
                    out objects,
                    out content);

                if (password != null)
                {
                    // The hex attribute is converted to its ushort value to build the validation
                    // info.
                    pendingValidationInfo = ProtectionValidationInfo.Create(((ST_UnsignedShortHex)password).ToUnsignedShort());
                }
            }

            ChartsheetProtection protection = this._chartsheet.Protection;
            // The file records which items are protected, so each Allow flag is the negation of
            // its flag. For example, objects=true and content=false give AllowEditObjects false
            // and AllowEditContents true.
            protection.AllowEditObjects = !objects;
            protection.AllowEditContents = !content;

            // The file holds only a hash or hex value, so it is kept as pending validation info,
            // and no plain-text password is recovered.
            protection.PasswordInfo.PendingValidationInfo = pendingValidationInfo;

            // The sheet counts as protected when either flag is set, whether or not a password was
            // present; the example above is protected.
            protection.PasswordInfo.InitializeIsProtected(objects || content);
        }

        static void LoadTabColorElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelChartsheetPartManager)partManager).LoadTabColorElement();
        }

        void LoadTabColorElement()
        {
            this._chartsheet.TabColorInfo = ObjectModelCommonPartHelpers.LoadColorInfo(
                this,
                SpreadsheetMLMain.ReadTabColorElement);
        }

        public void PopulateLegacyShapeAndControlCollections(Chartsheet sheet, SheetSerializationCache cache)
        {
            // Both lists are recreated on each call, so shapes from a sheet saved earlier do not
            // carry into this one.
            this._controlShapesInCurrentWorksheet = new List<UnknownShape>();

            this._legacyShapesInCurrentWorksheet = new List<WorksheetShape>();

            // The worksheet manager's helper fills both lists from the sheet's shapes, so
            // chartsheets and worksheets sort shapes the same way.
            ObjectModelWorksheetPartManager.PopulateLegacyShapeAndControlCollections(sheet.ShapesInternal, _controlShapesInCurrentWorksheet, _legacyShapesInCurrentWorksheet);
        }

        WorkItem SaveChartsheetElement(WorkbookSaveManagerExcel2007 saveManager, SheetRelationships relationships)
        {
            var workbook = saveManager.Workbook;

            // The sheet's own print options feed the pageMargins, pageSetup and headerFooter
            // elements below. Custom-view print options are written separately inside each
            // customSheetView.
            var printOptions = this._chartsheet.PrintOptions;
            // The VML namespace is declared on the root only when a legacy drawing or legacy
            // header/footer relationship exists.
            var serializationCache = saveManager.GetSheetSerializationCache(this._chartsheet);

            // <chartsheet>
            SpreadsheetMLMain.WriteChartsheetElement(this);

            // LegacyDrawing HF
            if (relationships.LegacyDrawingRelationshipId != null || relationships.LegacyDrawingHFRelationshipId != null)
                this.XmlWriteManager.WriteNamespaceDeclaration(VmlNamespace.Instance, false);

            // <sheetPr>
            SaveSheetPrElement();

            // <sheetViews>
            SaveSheetViewsElement();

            // <sheetProtection>
            SaveSheetProtectionElement();

            // <customSheetViews>
            SaveCustomSheetViewsElement();

            // <pageMargins>
            ObjectModelWorksheetPartManager.SavePageMarginsElement(this, printOptions);

            // <pageSetup>
            ObjectModelWorksheetPartManager.SavePageSetupElement(this, printOptions);

            // <headerFooter>            
            ObjectModelWorksheetPartManager.SaveHeaderFooterElement(this, printOptions);

            // <drawing>
            ObjectModelWorksheetPartManager.SaveDrawingElement(this, relationships.DrawingRelationshipId);

            // <legacyDrawing>
            ObjectModelWorksheetPartManager.SaveLegacyDrawingElement(this, relationships.LegacyDrawingRelationshipId);

            // <legacyDrawingHF>
            ObjectModelWorksheetPartManager.SaveLegacyDrawingHFElement(this, relationships.LegacyDrawingHFRelationshipId);

            // <picture>
            ObjectModelWorksheetPartManager.SavePictureElement(this, saveManager, serializationCache);

            // Elements are written in the order the chartsheet schema's sequence requires, from
            // sheetPr through picture. All of them are written before this returns, and no
            // follow-up work item is returned.
            return null;
        }

        void SavePageSetupElement(ChartsheetPrintOptions printOptions)
        {
            if (!printOptions.ShouldSerializePageSetupInfo())
                return;

            string printerSettingsID = null;
            if (printOptions.PrinterSettings != null)
            {
                printerSettingsID = this.DocumentManager.CreatePart(ObjectModelPrinterSettingsPartManager.Instance, printOptions.PrinterSettings)
                    .GetResult()?.Item2;
            }

            // <pageSetup>
            SpreadsheetMLMain.WritePageSetupElement(
                this,
                (uint)(int)printOptions.PaperSize,
                null,
                null,
                100,
                (uint)printOptions.StartPageNumber,
                1,
                1,
                ST_PageOrder.downThenOver,
                XlsxUtilities.ToST_Orientation(printOptions.Orientation),
                true,
                printOptions.PrintInBlackAndWhite,
                printOptions.DraftQuality,
                XlsxUtilities.ToST_CellComments(printOptions.PrintNotes),
                printOptions.PageNumbering == PageNumbering.UseStartPageNumber,
                XlsxUtilities.ToST_PrintError(printOptions.PrintErrors),
                (uint)printOptions.Resolution,
                (uint)printOptions.VerticalResolution,
                (uint)printOptions.NumberOfCopies,
                printerSettingsID);

            this.XmlWriteManager.WriteEndElement();
        }

        void SaveCustomSheetViewElement(CustomView customView)
        {
            // A view with no display options for this sheet gets no element at all.
            ChartsheetDisplayOptionsBase sheetDisplayOptions = (ChartsheetDisplayOptionsBase)customView.GetSheetDisplayOptions(this._chartsheet, false);
            if (sheetDisplayOptions == null)
                return;

            // Writes the same GUID, zoom, visibility and size flag that LoadCustomSheetViewElement
            // reads, so a view keeps these values when a file is loaded and saved again.
            SpreadsheetMLMain.WriteCustomChartSheetViewElement(
                this,
                (ST_Guid)customView.Id,
                (uint)sheetDisplayOptions.Magnification,
                XlsxUtilities.ToST_SheetState(sheetDisplayOptions.Visibility),
                sheetDisplayOptions.SizeWithWindow);

            // If the settings are not custom for the print options, we don't have to write out the print options for them.
            if (customView.SavePrintOptions)
            {
                var printOptions = customView.GetSheetPrintOptions(this._chartsheet, false);

                if (printOptions != null)
                {
                    // These are written inside the still-open customSheetView element, before its
                    // end tag, in the same order as at sheet level.
                    ObjectModelWorksheetPartManager.SavePageMarginsElement(this, printOptions);
                    ObjectModelWorksheetPartManager.SavePageSetupElement(this, printOptions);
                    ObjectModelWorksheetPartManager.SaveHeaderFooterElement(this, printOptions);
                }
            }

            this.XmlWriteManager.WriteEndElement();
        }

        void SaveCustomSheetViewsElement()
        {
            var workbook = this.ExcelDocumentManager.Workbook;
            if (workbook.HasCustomViews == false)
                return;

            // Skips the wrapper when no view has display options for this sheet, so an empty
            // customSheetViews element is never written. For example, two views that only cover
            // worksheets produce nothing here.
            if (workbook.CustomViews.Any(v => v.GetSheetDisplayOptions(this._chartsheet, false) != null) == false)
                return;

            // <customSheetViews>
            SpreadsheetMLMain.WriteCustomSheetViewsElement(this);

            // Every view is visited; views without options for this sheet are skipped inside
            // SaveCustomSheetViewElement.
            Utilities.ForEach(workbook.CustomViews, SaveCustomSheetViewElement);

            this.XmlWriteManager.WriteEndElement();
        }

        void SaveSheetPrElement()
        {
            string codeName = null;
            // The code name is written only when the workbook carries VBA data; otherwise null is
            // passed.
            if (_chartsheet.Workbook.VBAData2007 != null)
            {
                codeName = _chartsheet.VBAObjectName;
            }

            // <sheetPr>
            SpreadsheetMLMain.WriteSheetPrElement(
                this,
                false, // Not published.
                false,
                null,
                false,
                false,
                true,
                codeName,
                false,
                true);

            // tabColor is a child of sheetPr, so it must be written before sheetPr's end tag.
            SaveTabColorElement();

            this.XmlWriteManager.WriteEndElement();
        }

        void SaveSheetProtectionElement()
        {
            ChartsheetProtection protection = this._chartsheet.Protection;
            // Strict conformance always uses the hashed password form.
            var saveStrict = this.DocumentManager.Conformance == ST_ConformanceClass.Strict;

            if (saveStrict == false)
            {
                // Transitional saves keep the hex form unless its value is 0, which switches to
                // the hashed form. For example, a value of 0xCC1E is written as the hex password.
                // A null value compares unequal to 0, so it stays on the hex path and passes a
                // null password.
                if (protection.PasswordInfo.GetXorPasswordValue() == 0)
                    saveStrict = true;
            }

            if (saveStrict)
            {
                string algorithmName;
                byte[] password, salt;
                uint? spinCount;
                protection.PasswordInfo.GetStrictPasswordValue(out algorithmName, out password, out salt, out spinCount);
                // Hash and salt bytes are base64-encoded, mirroring the decoding in
                // LoadSheetProtectionElement. The two flags are the negated Allow settings,
                // matching the file's meaning.
                SpreadsheetMLMain.WriteChartSheetProtectionElement(
                    this,
                    algorithmName,
                    password != null ? Convert.ToBase64String(password) : null,
                    salt != null ? Convert.ToBase64String(salt) : null,
                    spinCount,
                    protection.AllowEditObjects == false,
                    protection.AllowEditContents == false);
            }
            else
            {
                var password = protection.PasswordInfo.GetXorPasswordValue();
                SpreadsheetMLMain.WriteChartSheetProtectionElement(
                    this,
                    password != null ? new ST_UnsignedShortHex((ushort)password) : (ST_UnsignedShortHex?)null,
                    protection.AllowEditObjects == false,
                    protection.AllowEditContents == false);
            }

            this.XmlWriteManager.WriteEndElement();
        }

        void SaveSheetViewElement()
        {
            Workbook workbook = this.ExcelDocumentManager.Workbook;
            ChartsheetDisplayOptions sheetDisplayOptions = this._chartsheet.DisplayOptions;

            // TabSelected
            SpreadsheetMLMain.WriteChartsheetViewElement(
                this,
                0,
                workbook.WindowOptions.SelectedSheet == _chartsheet || _chartsheet.IsTabSelected,
                (uint)sheetDisplayOptions.Magnification,
                sheetDisplayOptions.SizeWithWindow);

            this.XmlWriteManager.WriteEndElement();
        }

        void SaveSheetViewsElement()
        {
            // <sheetViews>
            SpreadsheetMLMain.WriteSheetViewsElement(this);

            // A chartsheet's sheetViews holds exactly one sheetView, because this is the only view
            // written.
            SaveSheetViewElement();

            this.XmlWriteManager.WriteEndElement();
        }

        void SaveTabColorElement()
        {
            // When no tab color is set, no tabColor element is written.
            if (this._chartsheet.TabColorInfo == null)
                return;

            ObjectModelCommonPartHelpers.SaveColorInfo(
                this,
                this._chartsheet.TabColorInfo,
                ColorableItem.WorksheetTab,
                SpreadsheetMLMain.WriteTabColorElement);
        }
    }
}
