/*
 * Loads a workbook from a package archive into a WorkbookDocument. It first reads the workbook
 * relationships, then streams the workbook part one element at a time. Along the way it copies
 * workbook-level settings into the document and collects sheet references, defined names, and
 * pivot-cache and slicer-cache references. Once that stream is closed, it builds sheets in
 * document order, reading each from its own part with its own relationships. It then selects the
 * active sheet, registers defined names at workbook or sheet scope, refreshes table columns and
 * links slicer caches to their sources. Sheet-scoped names are looked up by sheet position, so
 * ApplyDefinedNames must run after ReadSheets.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing;


namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Static entry point for workbook import; everything it reads is written straight into the
    /// WorkbookDocument passed in.
    /// </summary>
    internal static class WorkbookLoader
    {
        /// <summary>
        /// externalReferences receives the relationship target of each externalReference element,
        /// in document order. imagesContentType is handed unchanged to every worksheet read.
        /// </summary>
        internal static void Load(IPackageArchive archive, WorkbookDocument workbook, ImportOptions options, List<string> externalReferences, Dictionary<object, string> imagesContentType)
        {
            // Read before the workbook part because the sheet, externalReference, pivotCache and
            // slicerCache elements each resolve an r:id through this map.
            var workbookRelations = RelationshipReader.ReadRelationships(archive.OpenEntry("xl/_rels/workbook.xml.rels"));
            var sheetReferences = new List<SheetInfo>();
            // Keyed by localSheetId, where -1 marks a workbook-scoped name. Each list keeps names
            // in document order.
            var definedNames = new Dictionary<int, List<ViewState2>>();
            // Maps each value returned by ReadPivotCacheReference to its zero-based position among
            // pivotCache elements. For example, the first cache gets 0 and the second gets 1.
            var pivotCacheIds = new Dictionary<int, int>();
            var slicerIds = new Dictionary<string, int>();
            var dataModelSource = new Dictionary<string, object>();
            dataModelSource.Add("pivotCaches", pivotCacheIds);
            // Both maps travel to every worksheet reader inside dataModelSource, under these two
            // fixed keys.
            dataModelSource.Add("slicerCaches", slicerIds);
            int pivotCacheCount = 0;
            int slicerCacheCount = 0;
            // Reset so that a workbookPr without a defaultThemeVersion attribute, or a missing
            // workbook part, leaves the value at 0.
            workbook.Shapes.DefaultThemeVersion = 0;
            var workbookEntry = archive.OpenEntry("xl/workbook.xml");
            // Without a workbook part, sheetReferences stays empty, so ReadSheets clears the sheet
            // list and adds nothing.
            if (workbookEntry != null)
            {
                using (var reader = XmlReader.Create(workbookEntry.OpenStream()))
                {
                    // Visits every element at any depth. Handlers that consume child elements
                    // return with the reader on their end tag, so the next Read continues after
                    // that subtree.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string localName = reader.LocalName;
                            switch (localName)
                            {
                                case "absPath":
                                    // The url attribute is unescaped first and then URL-decoded
                                    // before it is stored in Owner3.
                                    while (reader.MoveToNextAttribute())
                                    {
                                        if (reader.LocalName == "url")
                                        {
                                            workbook.Owner3 = System.Web.HttpUtility.UrlDecode(WorksheetReader2.UnescapeText(reader.ReadContentAsString()));
                                        }
                                    }
                                    // Returns the reader from the attribute list to the element,
                                    // so the following Read advances from the element itself.
                                    // Every attribute loop in this file ends this way.
                                    reader.MoveToElement();
                                    break;
                                case "sheet":
                                    sheetReferences.Add(ReadSheet(reader, workbookRelations));
                                    break;
                                case "externalReference":
                                    {
                                        // LocalName ignores prefixes, but GetAttribute here
                                        // matches the qualified name "r:id". The id must exist in
                                        // workbookRelations, because Dictionary indexing throws
                                        // otherwise.
                                        var relId = reader.GetAttribute("r:id");
                                        externalReferences.Add(workbookRelations[relId]);
                                    }
                                    break;
                                case "workbookProtection":
                                    ReadWorkbookProtection(reader, workbook);
                                    break;
                                case "bookViews":
                                    workbook.SheetViewLists = WorkbookViewsReader.ReadBookViews(reader);
                                    break;
                                case "fileVersion":
                                    // appName is matched only so it is skipped; no other
                                    // fileVersion attributes are kept.
                                    while (reader.MoveToNextAttribute())
                                    {
                                        switch (reader.LocalName)
                                        {
                                            case "lastEdited":
                                                workbook.Children.LastEdited = reader.ReadContentAsInt();
                                                break;
                                            case "lowestEdited":
                                                workbook.Children.LowestEdited = reader.ReadContentAsInt();
                                                break;
                                            case "rupBuild":
                                                workbook.Children.RupBuild = reader.ReadContentAsInt();
                                                break;
                                            case "codeName":
                                                workbook.Children.CodeName = reader.ReadContentAsString();
                                                break;
                                            case "appName":
                                                break;
                                        }
                                    }
                                    reader.MoveToElement();
                                    break;
                                case "fileSharing":
                                    ReadFileSharingInfo(reader, workbook);
                                    break;
                                case "workbookPr":
                                    ReadWorkbookPr(reader, workbook);
                                    break;
                                case "calcPr":
                                    while (reader.MoveToNextAttribute())
                                    {
                                        switch (reader.LocalName)
                                        {
                                            case "refMode":
                                                // Only the exact value "R1C1" sets IsCalculated; any
                                                // other refMode leaves it unchanged.
                                                if ("R1C1".Equals(reader.ReadContentAsString()))
                                                    workbook.IsCalculated = true;
                                                break;

                                            case "iterate":
                                                workbook.CalculationEngine.IterativeCalculations = reader.ReadContentAsBoolean();
                                                break;

                                            case "iterateCount":
                                                workbook.CalculationEngine.IterationLimit = reader.ReadContentAsInt();
                                                break;

                                            case "iterateDelta":
                                                // An iterateDelta that cannot be read as a double is
                                                // ignored, and IterationDelta keeps its prior value.
                                                try { workbook.CalculationEngine.IterationDelta = reader.ReadContentAsDouble(); }
                                                catch (Exception) { }
                                                break;

                                            case "calcMode":
                                                // "manual" maps to Manual and "autoNoTable" to
                                                // Semiautomatic. Every other value, including
                                                // "auto", maps to Automatic.
                                                switch (reader.ReadContentAsString())
                                                {
                                                    case "manual":
                                                        workbook.Styles.CalculationMode = CalculationMode.Manual;
                                                        break;
                                                    case "autoNoTable":
                                                        workbook.Styles.CalculationMode = CalculationMode.Semiautomatic;
                                                        break;
                                                    default:
                                                        workbook.Styles.CalculationMode = CalculationMode.Automatic;
                                                        break;
                                                }
                                                break;


                                        }
                                    }
                                    reader.MoveToElement();
                                    break;
                                case "definedNames":
                                    // When formulas are not imported, the element is not consumed
                                    // here. The outer loop then walks its children, which match no
                                    // case.
                                    if (options.HasFormulas)
                                        ReadDefinedNames(reader, definedNames);
                                    break;
                                case "pivotCache":
                                    if (options.HasPivotTable)
                                    {
                                        // The returned key must be unique, since Dictionary.Add
                                        // throws on a duplicate. The count only advances when a
                                        // cache is actually added.
                                        pivotCacheIds.Add(PivotPartReader.ReadPivotCacheReference(archive, reader, workbookRelations, workbook), pivotCacheCount);
                                        pivotCacheCount++;
                                    }
                                    break;
                                case "slicerCache":
                                    if (options.HasShapes)
                                    {
                                        // Same numbering scheme as pivot caches, keyed by the
                                        // slicer-cache reference value, and only when shapes are
                                        // imported.
                                        slicerIds.Add(SlicerReader.ReadSlicerCacheReference(archive, reader, workbookRelations, workbook), slicerCacheCount);
                                        slicerCacheCount++;
                                    }
                                    break;
                                case "customWorkbookViews":
                                    // Custom views are read only when options.IsNone is true.
                                    if (options.IsNone)
                                        ReadCustomWorkbookViews(reader, workbook.CustomViews);
                                    break;
                            }
                        }
                    }
                }
            }


            // Sheets are built only after the whole workbook part has been read, because they need
            // the full sheet list and the cache maps.
            ReadSheets(archive, workbook, sheetReferences, dataModelSource, options, imagesContentType);
            SelectActiveSheet(workbook);
            // Called after SelectActiveSheet, so the stored selection reflects the chosen active
            // sheet.
            workbook.StoreSelectedSheets();
            // Names are applied after the sheets exist because a sheet-scoped name indexes
            // workbook.Sheets by its localSheetId.
            if (definedNames != null && definedNames.Count > 0)
            {
                ApplyDefinedNames(workbook, definedNames);
            }
            // Refreshes the columns of every table on every sheet once all sheets and names are in
            // place.
            foreach (var sh in workbook.Sheets)
            {
                foreach (GrapeCity.Documents.Excel.Core.Table.TableModel t in sh.Tables.Tables)
                {
                    t.RefreshColumns();
                }
            }
            // Slicer caches are linked last, when the tables and sources they listen to have been
            // loaded.
            ApplyPendingLinks(workbook);
            WorkbookLoader.ClearSheetCaches(workbook);

        }

        /// <summary>
        /// Calls SyncGroupedControls on each sheet's Events, in sheet order.
        /// </summary>
        public static void ClearSheetCaches(WorkbookDocument workbook)
        {
            foreach (var sheet in workbook.Sheets)
            {
                sheet.Events.SyncGroupedControls();
            }

        }

        /// <summary>
        /// Builds a SheetInfo from one sheet element's attributes, then resolves its part path
        /// through the workbook relationships.
        /// </summary>
        public static SheetInfo ReadSheet(XmlReader reader, Dictionary<string, string> relationships)
        {
            var sr = new SheetInfo();
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "name":
                        // The name is passed through XmlHelper.DecodeEscapes before it is stored.
                        sr.SheetName = XmlHelper.DecodeEscapes(reader.ReadContentAsString());
                        break;
                    // Matches the r:id attribute, because LocalName drops the prefix.
                    case "id":
                        sr.RelationshipId = reader.ReadContentAsString();
                        break;
                    case "state":
                        var state = reader.ReadContentAsString();
                        // "show" maps to Visible. Other values are parsed case-insensitively as
                        // Visibility member names, and Enum.Parse throws ArgumentException on a
                        // name it does not know.
                        if (state == "show")
                            sr.State = Visibility.Visible;
                        else
                            sr.State = (Visibility)Enum.Parse(typeof(Visibility), state, true);
                        break;
                    // sheetId is the number written in the file, not the sheet's position.
                    case "sheetId":
                        sr.SheetNumber = reader.ReadContentAsInt();
                        break;
                }
            }
            reader.MoveToElement();
            // A sheet without a relationship id keeps a null Target, and ReadSheets then creates
            // the sheet without reading any part.
            if (!string.IsNullOrEmpty(sr.RelationshipId))
            {
                string target = relationships[sr.RelationshipId];
                // A leading "/" marks a package-absolute target and is stripped:
                // "/xl/worksheets/sheet1.xml" becomes "xl/worksheets/sheet1.xml". A relative
                // "worksheets/sheet1.xml" becomes "xl/worksheets/sheet1.xml".
                if (target.StartsWith("/", StringComparison.Ordinal))
                {
                    sr.Target = target.Substring(1);
                }
                else
                {
                    // A relative target that already starts with "xl/" is used as it is.
                    if (!target.StartsWith("xl/", StringComparison.Ordinal))
                        sr.Target = "xl/" + target;
                    else
                        sr.Target = target;
                }
            }
            return sr;
        }

        /// <summary>
        /// Reads the definedName children of a definedNames element and groups them by
        /// localSheetId, stopping when the reader climbs back to the starting depth.
        /// </summary>
        public static void ReadDefinedNames(XmlReader reader, Dictionary<int, List<ViewState2>> definedNames)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }

            int startDepth = reader.Depth;
            while (reader.Read())
            {
                // A depth at or above the start means the reader has reached the definedNames end
                // tag, so the subtree is finished.
                if (reader.Depth <= startDepth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "definedName")
                    {
                        // Stays -1 when there is no localSheetId attribute, which files the name
                        // under workbook scope.
                        int localSheetId = -1;
                        var dn = new ViewState2();
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (reader.LocalName == "name")
                                {
                                    dn.Caption = reader.ReadContentAsString();
                                }
                                else if (reader.LocalName == "localSheetId")
                                {
                                    localSheetId = reader.ReadContentAsInt();
                                }
                                else if (reader.LocalName == "hidden")
                                {
                                    dn.Visible = reader.ReadContentAsBoolean();
                                }
                                else if (reader.LocalName == "comment")
                                {
                                    dn.Description = reader.ReadContentAsString();
                                }
                            } while (reader.MoveToNextAttribute());
                        }
                        reader.MoveToElement();
                        // Steps onto the element's first child. Its Value is taken as the name's
                        // text, for example Sheet1!$A$1.
                        reader.Read();
                        dn.Text = reader.Value;
                        List<ViewState2> list;
                        // Creates each scope's list on first use, so names sharing a localSheetId
                        // accumulate in document order.
                        if (!definedNames.TryGetValue(localSheetId, out list))
                        {
                            list = new List<ViewState2>();
                            definedNames.Add(localSheetId, list);
                        }

                        list.Add(dn);
                    }
                }
            }
        }
        /// <summary>
        /// Copies fileSharing attributes onto w.Hyperlinks. HasPassword becomes true when either
        /// reservationPassword or hashValue is present; salt, spin count and algorithm alone do not
        /// set it.
        /// </summary>
        static void ReadFileSharingInfo(XmlReader reader, WorkbookDocument w)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "reservationPassword":
                        w.Hyperlinks.ReservationPassword = reader.ReadContentAsString();
                        w.Hyperlinks.HasPassword = true;
                        break;
                    case "readOnlyRecommended":
                        w.Hyperlinks.ReadOnlyRecommended = reader.ReadContentAsBoolean();
                        break;
                    case "userName":
                        w.Hyperlinks.UserName = reader.ReadContentAsString();
                        break;
                    case "algorithmName":
                        w.Hyperlinks.AlgorithmName = reader.ReadContentAsString();
                        break;
                    case "hashValue":
                        w.Hyperlinks.HashValue = reader.ReadContentAsString();
                        w.Hyperlinks.HasPassword = true;
                        break;
                    case "saltValue":
                        w.Hyperlinks.SaltValue = reader.ReadContentAsString();
                        break;
                    case "spinCount":
                        w.Hyperlinks.SpinCount = reader.ReadContentAsInt();
                        break;
                }
            }
            reader.MoveToElement();
        }
        /// <summary>
        /// Copies workbookPr attributes onto w.Shapes. showObjects and updateLinks are parsed
        /// case-insensitively as enum member names, and an unknown name throws.
        /// </summary>
        static void ReadWorkbookPr(XmlReader reader, WorkbookDocument w)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "date1904":
                        w.Shapes.Date1904 = reader.ReadContentAsBoolean();
                        break;
                    case "showObjects":
                        w.Shapes.ShowObjects = (ShapeDisplayMode)Enum.Parse(typeof(ShapeDisplayMode), reader.ReadContentAsString(), true);
                        break;
                    case "showBorderUnselectedTables":
                        w.Shapes.ShowBorderUnselectedTables = reader.ReadContentAsBoolean();
                        break;
                    case "filterPrivacy":
                        w.Shapes.FilterPrivacy = reader.ReadContentAsBoolean();
                        break;
                    case "promptedSolutions":
                        w.Shapes.PromptedSolutions = reader.ReadContentAsBoolean();
                        break;
                    case "showInkAnnotation":
                        w.Shapes.ShowInkAnnotation = reader.ReadContentAsBoolean();
                        break;
                    case "backupFile":
                        w.Shapes.BackupFile = reader.ReadContentAsBoolean();
                        break;
                    case "saveExternalLinkValues":
                        w.Shapes.SaveExternalLinkValues = reader.ReadContentAsBoolean();
                        break;
                    case "updateLinks":
                        w.Shapes.UpdateLinks = (AutoExtendMode)Enum.Parse(typeof(AutoExtendMode), reader.ReadContentAsString(), true);
                        break;
                    case "codeName":
                        w.Shapes.CodeName = reader.ReadContentAsString();
                        break;
                    case "hidePivotFieldList":
                        w.Shapes.HidePivotFieldList = reader.ReadContentAsBoolean();
                        break;
                    case "showPivotChartFilter":
                        w.Shapes.ShowPivotChartFilter = reader.ReadContentAsBoolean();
                        break;
                    case "allowRefreshQuery":
                        w.Shapes.AllowRefreshQuery = reader.ReadContentAsBoolean();
                        break;
                    case "publishItems":
                        w.Shapes.PublishItems = reader.ReadContentAsBoolean();
                        break;
                    case "checkCompatibility":
                        w.Shapes.CheckCompatibility = reader.ReadContentAsBoolean();
                        break;
                    case "autoCompressPictures":
                        w.Shapes.AutoCompressPictures = reader.ReadContentAsBoolean();
                        break;
                    case "refreshAllConnections":
                        w.Shapes.RefreshAllConnections = reader.ReadContentAsBoolean();
                        break;
                    case "defaultThemeVersion":
                        w.Shapes.DefaultThemeVersion = reader.ReadContentAsInt();
                        break;
                }
            }
            reader.MoveToElement();

        }
        /// <summary>
        /// Copies workbookProtection attributes onto w.Protection. HasPassword is set by
        /// workbookPassword or workbookHashValue; the other hash inputs and the lock flags leave it
        /// alone.
        /// </summary>
        static void ReadWorkbookProtection(XmlReader reader, WorkbookDocument w)
        {
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "workbookPassword":
                        w.Protection.LegacyPassword = reader.ReadContentAsString();
                        w.Protection.HasPassword = true;
                        break;
                    case "workbookAlgorithmName":
                        w.Protection.AlgorithmName = reader.ReadContentAsString();
                        break;
                    case "workbookHashValue":
                        w.Protection.HashValue = reader.ReadContentAsString();
                        w.Protection.HasPassword = true;
                        break;
                    case "workbookSaltValue":
                        w.Protection.SaltValue = reader.ReadContentAsString();
                        break;
                    case "workbookSpinCount":
                        w.Protection.SpinCount = reader.ReadContentAsInt();
                        break;
                    case "lockStructure":
                        w.Protection.LockStructure = reader.ReadContentAsBoolean();
                        break;
                    case "lockWindows":
                        w.Protection.LockWindows = reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
        }

        /// <summary>
        /// Appends one CustomViewInfo per customWorkbookView child, in document order, stopping at
        /// the end of the customWorkbookViews element.
        /// </summary>
        static void ReadCustomWorkbookViews(XmlReader reader, List<CustomViewInfo> views)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }

            int startDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= startDepth)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "customWorkbookView")
                    {
                        var view = new CustomViewInfo();
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (reader.LocalName == "name")
                                {
                                    view.Name = reader.ReadContentAsString();
                                }
                                if (reader.LocalName == "guid")
                                {
                                    view.Id = reader.ReadContentAsString();
                                }
                                else if (reader.LocalName == "maximized")
                                {
                                    view.Maximized = reader.ReadContentAsBoolean();
                                }
                                else if (reader.LocalName == "includePrintSettings")
                                {
                                    view.PrintSettings = reader.ReadContentAsBoolean();
                                }
                                else if (reader.LocalName == "includeHiddenRowCol")
                                {
                                    view.RowColSettings = reader.ReadContentAsBoolean();
                                }
                                else if (reader.LocalName == "activeSheetId")
                                {
                                    view.ActiveSheetId = reader.ReadContentAsInt();
                                }
                                else if (reader.LocalName == "xWindow")
                                {
                                    view.XWindow = reader.ReadContentAsInt();
                                }
                                else if (reader.LocalName == "yWindow")
                                {
                                    view.YWindow = reader.ReadContentAsInt();
                                }
                                else if (reader.LocalName == "windowWidth")
                                {
                                    // Parsed with uint.Parse, so a negative or non-numeric width
                                    // throws.
                                    view.WindowWidth = uint.Parse(reader.ReadContentAsString());
                                }
                                else if (reader.LocalName == "windowHeight")
                                {
                                    view.WindowHeight = uint.Parse(reader.ReadContentAsString());
                                }
                            } while (reader.MoveToNextAttribute());
                        }
                        views.Add(view);
                        // Returns from the attribute list so the next Read moves past this
                        // element.
                        reader.MoveToElement();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds workbook.Sheets from scratch, one Worksheet3 per SheetInfo in order, and reads
        /// each sheet's part when it has a target.
        /// </summary>
        static void ReadSheets(IPackageArchive archive, WorkbookDocument workbook, IList<SheetInfo> sheetReferences, Dictionary<string, object> dataModelSource, ImportOptions options,
            Dictionary<object, string> imagesContentType)
        {
            workbook.Sheets.Clear();
            workbook.ActiveSheet2 = null;
            int count = 0;
            // Holds a clone of the previous sheet's Calculator. Each new sheet receives that clone
            // after ClearFormulas runs on it.
            Worksheet5 lastFont = null;
            foreach (var sr in sheetReferences)
            {
                var sheet = new Worksheet3();
                // The sheet is added to the workbook before it is named or read, so it is already
                // part of workbook.Sheets while its part is read.
                workbook.Sheets.Add(sheet);
                if (lastFont != null)
                {
                    lastFont.ClearFormulas();
                    sheet.Calculator = lastFont;
                }
                sheet.SetSheetName(sr.SheetName, true);
                // The file's sheetId is stored in Scale.
                sheet.Scale = sr.SheetNumber;
                sheet.Visible = sr.State;
                if (!string.IsNullOrEmpty(sr.Target))
                {
                    var sheetPath = sr.Target;
                    // Builds the relationships path by inserting "/_rels" before the last slash
                    // and appending ".rels": "xl/worksheets/sheet1.xml" becomes
                    // "xl/worksheets/_rels/sheet1.xml.rels".
                    string sheetRelationsPath = sheetPath.Insert(sheetPath.LastIndexOf("/", StringComparison.Ordinal), "/_rels") + @".rels";
                    var sheetRelationsEntry = archive.OpenEntry(sheetRelationsPath);
                    var relationships = new Dictionary<string, string>();
                    // A sheet without a relationships part keeps an empty map, so lookups inside
                    // the sheet reader find nothing rather than hitting null.
                    if (sheetRelationsEntry != null)
                    {
                        relationships = RelationshipReader.ReadRelationships(sheetRelationsEntry);
                    }
                    WorksheetReader2.ReadWorksheet(archive.OpenEntry(sheetPath), sheet, workbook, relationships, archive, dataModelSource, options, imagesContentType);
                    if (relationships != null)
                    {
                        // Both refreshes run after ReadWorksheet, because they patch the controls
                        // and drawing items it created.
                        RefreshHyperLinkDrawing(relationships, sheet, archive);
                        RefreshDrawing(relationships, sheet, archive);
                    }
                }
                else
                {
                    // A sheet with no part is still added, and is made visible.
                    sheet.IsVisible = true;
                }
                // Only clones when another sheet follows. With three sheets, sheets 0 and 1
                // produce clones for sheets 1 and 2, and sheet 2 produces none.
                if (count < sheetReferences.Count - 1)
                {
                    lastFont = sheet.Calculator.CloneSheet();
                }
                sheet.InvalidateLayout();
                count++;
            }
        }

        /// <summary>
        /// Resolves relationship-based content for the sheet's drawing options: both sides of each
        /// pair when present, then every shape.
        /// </summary>
        static void RefreshDrawing(Dictionary<string, string> relations, Worksheet3 sheet, IPackageArchive fileSource)
        {
            var rawData = sheet.DrawingOptions;
            if (rawData == null) return;
            foreach (var pair in rawData.Pairs)
            {
                var m = pair.First;
                if (m != null)
                {
                    RefreshCtrlProp(relations, fileSource, m);
                }

                var c = pair.Second;
                if (c != null)
                {
                    RefreshCtrlProp(relations, fileSource, c);
                }
            }

            foreach (var behind in rawData.Shapes)
            {
                RefreshCtrlProp(relations, fileSource, behind);
            }
        }

        /// <summary>
        /// Resolves a shape relation in two steps: RelationId becomes Target, and Identity.Name is
        /// treated as a relationship id whose part bytes are loaded into Identity.Data.
        /// </summary>
        static void RefreshCtrlProp(Dictionary<string, string> relations, IPackageArchive fileSource, ShapeRelation m)
        {
            string url;
            if (m.RelationId != null)
            {
                // Both lookups require the id to exist in the sheet relationships, since
                // Dictionary indexing throws otherwise.
                url = relations[m.RelationId];
                m.Target = url;
            }
            var o = m.Identity;
            if (o != null && o.Name != null)
            {
                url = relations[o.Name];
                // Turns a sheet-relative target into a package path by replacing its first two
                // characters with "xl": "../parts/item1.xml" becomes "xl/parts/item1.xml".
                string temp = "xl" + url.Substring(2);
                o.Data = ControlPartWriter.ReadPartBytes(fileSource.OpenEntry(temp));
            }
        }
        /// <summary>
        /// For each control whose Label is not yet a key in ControlsByName, sets IsSelected and
        /// loads its Data payload from the related part.
        /// </summary>
        static void RefreshHyperLinkDrawing(Dictionary<string, string> relations, Worksheet3 sheet, IPackageArchive fileSource)
        {
            var shapes = sheet.Events.ControlsPart;
            if (shapes == null) return;
            foreach (var shape in shapes)
            {
                if (!sheet.Events.ControlsByName.ContainsKey(shape.Label))
                {
                    shape.IsSelected = true;
                    if (shape.Data != null)
                    {
                        var dLink = relations[shape.Data.Label];
                        if (dLink != null)
                        {
                            // Same "../" to "xl" rewrite as in RefreshCtrlProp, applied to the
                            // target found for shape.Data.Label.
                            string temp = "xl" + dLink.Substring(2);
                            shape.Data.Payload = ControlPartWriter.ReadPartBytes(fileSource.OpenEntry(temp));
                        }

                    }

                }

            }

        }
        /// <summary>
        /// An ActiveTab outside 0 to Count-1 falls back to 0; for example, ActiveTab 5 with three
        /// sheets selects sheet 0. With no sheets, ActiveSheet2 stays null as ReadSheets left it.
        /// </summary>
        public static void SelectActiveSheet(WorkbookDocument w)
        {
            if (w.Sheets.Count > 0)
            {
                if (w.CurrentSheetView.ActiveTab < 0 || w.CurrentSheetView.ActiveTab >= w.Sheets.Count)
                    w.CurrentSheetView.ActiveTab = 0;
                w.ActiveSheet2 = w.Sheets[w.CurrentSheetView.ActiveTab];
            }
        }

        /// <summary>
        /// Registers workbook-scoped names (key -1) in wb.CalculationEngine.Workbook and
        /// sheet-scoped names in that sheet's CalculationOptions.Workbook.
        /// </summary>
        public static void ApplyDefinedNames(WorkbookDocument wb, Dictionary<int, List<ViewState2>> definedNames)
        {
            foreach (var pair in definedNames)
            {
                if (pair.Key == -1)
                {
                    foreach (var nam in pair.Value)
                    {
                        // A name already present under the same caption is removed first, so the
                        // definition read from the file replaces it. Within one scope, a later
                        // duplicate replaces an earlier one.
                        if (wb.CalculationEngine.Workbook.Contains(nam.Caption))
                        {
                            wb.CalculationEngine.Workbook.RemoveByName(nam.Caption);
                            wb.CalculationEngine.Workbook.Add(nam);
                        }
                        else
                        {
                            wb.CalculationEngine.Workbook.Add(nam);
                        }
                    }
                }
                else
                {
                    // localSheetId is a zero-based position in wb.Sheets, so it must be below the
                    // sheet count.
                    var sheet = wb.Sheets[pair.Key];
                    foreach (var nam in pair.Value)
                    {
                        if (sheet.CalculationOptions.Workbook.Contains(nam.Caption))
                        {
                            sheet.CalculationOptions.Workbook.RemoveByName(nam.Caption);
                            sheet.CalculationOptions.Workbook.Add(nam);
                        }
                        else
                        {
                            sheet.CalculationOptions.Workbook.Add(nam);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Registers each slicer cache as a listener: with its LinkedTable when tableState is set,
        /// otherwise with every one of its SourceTables.
        /// </summary>
        public static void ApplyPendingLinks(WorkbookDocument xlsfile)
        {
            foreach (SlicerCache3 s in xlsfile.DrawingObjects.Shapes)
            {
                if (s.tableState != null)
                {
                    s.LinkedTable.AddListener(s);
                }
                else
                {
                    foreach (var slicer in s.SourceTables)
                    {

                        slicer.RegisterListener(s);
                    }
                }
            }

        }



        /// <summary>
        /// Carries one sheet element's attributes from the workbook part to ReadSheets.
        /// </summary>
        internal class SheetInfo
        {
            public string RelationshipId;
            public string SheetName;
            public int SheetNumber;
            public string Target;
            /// <summary>
            /// Defaults to Visible so a sheet element without a state attribute loads as visible.
            /// </summary>
            public Visibility State = Visibility.Visible;
        }

    }

}
