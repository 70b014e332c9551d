/*
 * Reads the workbook part of a JSON workbook model and copies its settings into the workbook being
 * built. WriteTo parses the stream into one root object. It reads the child nodes (book views,
 * sheets, calculation settings, defined names, pivot caches, external references) and then the
 * relationships. Only after both are loaded does it fill each sheet entry's Target by looking up
 * its relationship id. The optional lossless object is read last and sets view, editing and
 * rendering options, the producer version and a background image. Results are stored in tables on
 * Workbook and its Host such as Relations, SheetsByName, ShapeGroups, StringsById and Names.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Reader;
using GrapeCity.Documents.Imaging;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class WorkbookPartReader : JsonPartReader
    {
        /// <summary>
        /// Key names below match property names of the JSON workbook model exactly, and every
        /// comparison against them is case-sensitive.
        /// </summary>
        private const string BookViewsNode = "bookViews";
        private const string SheetsNode = "sheets";
        private const string SheetNode = "sheet";
        private const string CalcPrNode = "calcPr";
        private const string RelationshipNode = "Relationship";
        /// <summary>
        /// c_ holds an array of child nodes both in the root object and inside the rels object.
        /// </summary>
        private const string ChildrenKey = "c_";
        private const string TabRatioKey = "tabRatio";
        private const string CalcIdKey = "calcId";
        private const string IterateKey = "iterate";
        private const string IterateCountKey = "iterateCount";
        private const string IterateDeltaKey = "iterateDelta";
        private const string RelationIdKey = "r:id";
        private const string NameKey = "name";
        private const string SheetIdKey = "sheetId";
        private const string LosslessKey = "lossless";
        private const string TabSelectedKey = "tabSelected";
        private const string RelsKey = "rels";
        private const string IdKey = "Id";
        private const string TypeKey = "Type";
        private const string TargetKey = "Target";

        /// <summary>
        /// Parses the whole part from the stream in one pass; the order of steps matters because
        /// the Target loop needs both Relations and SheetsByName filled first.
        /// </summary>
        public override void WriteTo(Stream stream)
        {
            using (var jsonReader = ReaderFactory.Create(stream))
            {
                jsonReader.ResolveStrings = true;
                jsonReader.Read();
                // The first Read positions the reader on the root value, which is then loaded
                // whole as a TableJsonNode.
                TableJsonNode root = jsonReader.ReadObject() as TableJsonNode;

                // Workbook child nodes are optional; a missing or non-array c_ skips all of them.
                JsonArray sheetArray = root.Properties[ChildrenKey] as JsonArray;
                if (sheetArray != null)
                {
                    this.ReadWorkbookNodes(sheetArray);
                }

                // Relationships are read after the sheets, but both must be in place before the
                // loop below.
                TableJsonNode relArray = root.Properties[RelsKey] as TableJsonNode;
                if (relArray != null)
                {
                    this.ReadRelationships(relArray);
                }

                // Each sheet entry's Name holds its r:id, so for example a sheet with r:id rId1
                // receives the Target of the relationship whose Id is rId1.
                foreach (RelationEntry sheet in this.Workbook.Relations)
                {
                    sheet.Target = this.Workbook.SheetsByName[sheet.Name].Target;
                }

                // Lossless settings are applied last, after all sheets and relationships are
                // known.
                var losslessObj = root.Properties[LosslessKey];
                if (losslessObj != null)
                {
                    this.ReadLossless(losslessObj);
                }
            }
        }

        /// <summary>
        /// Each property of the lossless object is matched by exact, case-sensitive name. Most
        /// values go to Comments2 or the current sheet view, and any name not listed is kept with
        /// its raw value in Comments2.Extras. Flags pass through JsonModelHelper.ToBool, and enum
        /// values are cast from integers, so a number outside an enum's defined members is stored
        /// as it is.
        /// </summary>
        private void ReadLossless(object losslessObj)
        {
            WorkbookDocument workbook = this.Workbook.Host;
            // A lossless value that is not an object is ignored entirely.
            TableJsonNode losslessNode = (losslessObj as TableJsonNode);
            if (losslessNode != null)
            {
                foreach (var pair in losslessNode.Properties)
                {
                    if (pair.Name == "allowDynamicArray")
                    {
                        workbook.Comments2.AllowDynamicArray = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "scrollbarAppearance")
                    {
                        // Convert.ToInt32 accepts either a JSON number or numeric text here.
                        this.Workbook.Host.Comments2.ScrollbarAppearance = System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "numbersFitMode")
                    {
                        // The number fit mode is set on Host directly rather than on Comments2.
                        this.Workbook.Host.NumberFitMode = (NumbersFitMode)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "allowInvalidFormula")
                    {
                        this.Workbook.Host.Comments2.AllowInvalidFormula = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowSheetReorder")
                    {
                        // Tab strip flags go to the current sheet view's TabStrip, while scroll
                        // bar and sheet tab visibility go to the view itself.
                        workbook.CurrentSheetView.TabStrip.AllowSheetReorder = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "showHorizontalScrollbar")
                    {
                        workbook.CurrentSheetView.ShowHorizontalScroll = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "showVerticalScrollbar")
                    {
                        workbook.CurrentSheetView.ShowVerticalScroll = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "tabStripVisible")
                    {
                        workbook.CurrentSheetView.ShowSheetTabs = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "tabStripRatio")
                    {
                        // The ratio arrives as a fraction and is stored in thousandths; for
                        // example 0.6 becomes 600, and any remaining fraction is truncated by the
                        // int cast.
                        workbook.CurrentSheetView.TabRatio = (int)(pair.DoubleValue * 1000);
                    }
                    else if (pair.Name == "tabStripWidth")
                    {
                        // The width is taken as an integer without any scaling, unlike the ratio
                        // above.
                        workbook.CurrentSheetView.TabStrip.Width = pair.IntValue;
                    }
                    else if (pair.Name == "tabEditable")
                    {
                        workbook.CurrentSheetView.TabStrip.Editable = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "newTabVisible")
                    {
                        workbook.CurrentSheetView.TabStrip.NewTabVisible = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allSheetsListVisible")
                    {
                        // The visibility mode is cast from its integer code.
                        workbook.CurrentSheetView.TabStrip.AllSheetsListVisible = (VisibilityMode)pair.IntValue;
                    }
                    else if (pair.Name == "tabNavigationVisible")
                    {
                        workbook.CurrentSheetView.TabStrip.NavigationVisible = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "backColor")
                    {
                        // A missing or empty color string leaves the existing back color
                        // untouched.
                        string colorStr = pair.StringValue;
                        if (!string.IsNullOrEmpty(colorStr))
                        {
                            workbook.Comments2.BackColor= (StyleWriter.ParseColorInfo(colorStr));
                        }
                    }
                    else if (pair.Name == "highlightInvalidData")
                    {
                        workbook.Comments2.HighlightInvalidData = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "grayAreaBackColor")
                    {
                        // The same empty-string rule as for backColor applies to the gray area
                        // color.
                        string colorStr = pair.StringValue;
                        if (!string.IsNullOrEmpty(colorStr))
                        {
                            workbook.Comments2.GrayAreaBackColor= (StyleWriter.ParseColorInfo(colorStr));
                        }
                    }
                    else if (pair.Name == "version")
                    {
                        // The version object is used only when both proName and proVer are
                        // present; a value that is not a string is treated as null.
                        var version = pair.Value as TableJsonNode;
                        if (version != null && version.Properties.ContainsName("proName") && version.Properties.ContainsName("proVer"))
                        {
                            var prodName = version.Properties["proName"] is string ? version.Properties["proName"] as string : null;
                            var prodVer = version.Properties["proVer"] is string ? version.Properties["proVer"] as string : null;
                            // Producer names compare ignoring case; an unrecognized name leaves
                            // Document as it was.
                            if (string.Equals(prodName, "Document Solution for Excel-net", StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.Workbook.Document = ProducerKind.DorviNix;
                            }
                            else if (string.Equals(prodName, "sjs", StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.Workbook.Document = ProducerKind.SpreadJS;
                            }

                            // Version.Parse throws on null or text that is not a version, and the
                            // version is then left null, which also skips the check below.
                            try
                            {
                                this.Workbook.FormatVersion = Version.Parse(prodVer);
                            }
                            catch (Exception)
                            {
                                this.Workbook.FormatVersion = null;
                            }
                            
                            // Calculation is turned off for files whose producer is the sjs one
                            // and whose version is below 17.0.0, or whose producer is the other
                            // recognized one and whose version is below 7.1.0. For example, proVer
                            // 16.2.3 from the sjs producer disables CalcOptions, while 17.0.0
                            // keeps it enabled.
                            if ((this.Workbook.Document == ProducerKind.SpreadJS
                                && this.Workbook.FormatVersion != null
                                && this.Workbook.FormatVersion < new Version(17, 0, 0))
                                || (this.Workbook.Document == ProducerKind.DorviNix
                                && this.Workbook.FormatVersion != null
                                && this.Workbook.FormatVersion < new Version(7, 1, 0)))
                            {
                                this.Workbook.CalcOptions.Enabled = false;
                            }
                        }
                    }
                    else if (pair.Name == "allowUserDragDrop")
                    {
                        workbook.Comments2.AllowUserDragDrop = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowUserDragFill")
                    {
                        workbook.Comments2.AllowUserDragFill = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowUserZoom")
                    {
                        workbook.Comments2.AllowUserZoom = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowUserResize")
                    {
                        workbook.Comments2.AllowUserResize = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowUndo")
                    {
                        workbook.Comments2.AllowUndo = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowContextMenu")
                    {
                        workbook.Comments2.AllowContextMenu = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowUserDeselect")
                    {
                        workbook.Comments2.AllowUserDeselect = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "DefaultDragFillType")
                    {
                        // This key starts with a capital letter, and matching is exact, so a
                        // lower-case spelling falls through to Extras.
                        workbook.Comments2.DefaultDragFillType = (FillOption)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "showDragFillSmartTag")
                    {
                        workbook.Comments2.ShowDragFillSmartTag = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "scrollbarShowMax")
                    {
                        workbook.Comments2.ScrollbarShowMax = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "scrollbarMaxAlign")
                    {
                        workbook.Comments2.ScrollbarMaxAlign = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "cutCopyIndicatorVisible")
                    {
                        workbook.Comments2.CutCopyIndicatorVisible = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "CutCopyIndicatorBorderColor")
                    {
                        // The border color is kept as text via ToString rather than parsed like
                        // the other colors; its key also starts with a capital letter.
                        workbook.Comments2.CutCopyIndicatorBorderColor = pair.Value.ToString();
                    }
                    else if (pair.Name == "showResizeTip")
                    {
                        // The resize tip setting is stored as a HeaderAxes value cast from its
                        // integer code.
                        workbook.Comments2.ShowResizeTip = (HeaderAxes)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "showDragDropTip")
                    {
                        workbook.Comments2.ShowDragDropTip = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "showDragFillTip")
                    {
                        workbook.Comments2.ShowDragFillTip = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "scrollIgnoreHidden")
                    {
                        workbook.Comments2.ScrollIgnoreHidden = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "showScrollTip")
                    {
                        // The scroll tip setting is a ResizeDirection value cast from its integer
                        // code.
                        workbook.Comments2.ShowScrollTip = (ResizeDirection)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "columnResizeMode")
                    {
                        workbook.Comments2.ColumnResizeMode = (ViewMode2)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "rowResizeMode")
                    {
                        workbook.Comments2.RowResizeMode = (ViewMode2)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "useTouchLayout")
                    {
                        workbook.Comments2.UseTouchLayout = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "hideSelection")
                    {
                        workbook.Comments2.HideSelection = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowUserEditFormula")
                    {
                        workbook.Comments2.AllowUserEditFormula = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "enableFormulaTextbox")
                    {
                        workbook.Comments2.EnableFormulaTextbox = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "resizeZeroIndicator")
                    {
                        workbook.Comments2.ResizeZeroIndicator = (RenderMode2)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "autoFitType")
                    {
                        workbook.Comments2.AutoFitType = (CopyTarget)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "calcOnDemand")
                    {
                        workbook.Comments2.CalcOnDemand = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "dynamicReferences")
                    {
                        workbook.Comments2.DynamicReferences = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowCopyPasteExcelStyle")
                    {
                        workbook.Comments2.AllowCopyPasteExcelStyle = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowExtendPasteRange")
                    {
                        workbook.Comments2.AllowExtendPasteRange = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "CopyPasteHeaderOptions")
                    {
                        // This key also starts with a capital letter and must match exactly.
                        workbook.Comments2.CopyPasteHeaderOptions = (HeaderMode)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "allowUserDragMerge")
                    {
                        workbook.Comments2.AllowUserDragMerge = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "scrollByPixel")
                    {
                        workbook.Comments2.ScrollByPixel = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "scrollPixel")
                    {
                        // The scroll step is read as a double, so fractional pixel amounts are
                        // kept.
                        workbook.Comments2.ScrollPixel = System.Convert.ToDouble(pair.Value);
                    }
                    else if (pair.Name == "allowAutoCreateHyperlink")
                    {
                        workbook.Comments2.AllowAutoCreateHyperlink = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "enableAccessibility")
                    {
                        workbook.Comments2.EnableAccessibility = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "pivotAreaReference")
                    {
                        workbook.Comments2.PivotAreaReference = System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "formulaFormatHint")
                    {
                        workbook.Comments2.FormulaFormatHint = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "pasteSkipInvisibleRange")
                    {
                        workbook.Comments2.PasteSkipInvisibleRange = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowAutoExtendFilterRange")
                    {
                        workbook.Comments2.AllowAutoExtendFilterRange = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "saveChangesForSheet")
                    {
                        workbook.Comments2.SaveChangesForSheet = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "backgroundImage" && this.Workbook.OpenOptions.IncludeStyles)
                    {
                        string val = pair.StringValue; // base64 string
                        if (!string.IsNullOrEmpty(val))
                        {      
                            // The value must be a data string whose header mentions base64; only
                            // the text after the last comma is decoded.
                            int commaIdx = val.LastIndexOf(",", StringComparison.Ordinal);
                            if (commaIdx != -1 && val.Contains("base64"))
                            {
                                // Convert.FromBase64String throws FormatException on text that is
                                // not valid base64, and nothing here catches it.
                                this.Workbook.Image.data = new MemoryStream(Convert.FromBase64String(val.Substring(commaIdx + 1)));
                                // The image kind is parsed from the same full string, so it comes
                                // from the header part before the comma.
                                this.Workbook.Image.Kind = ChartTypeHelper.FromModelImageType(StyleWriter.ParseImageFormat(val));
                                // The bitmap is built over the same stream that is kept in Image.data, so
                                // that stream must stay open for as long as the image is used.
                                this.Workbook.Image.Bitmap = new GcBitmap(this.Workbook.Image.data);
                                // The bitmap receives the same license key used for picture
                                // formatting.
                                this.Workbook.Image.Bitmap.ApplyLicenseKey(GrapeCity.Documents.Excel.Drawing.PictureFormat.LicenseKey);
                            }
                        }
                    }
                    else if (pair.Name == "backgroundImageLayout")
                    {                       
                        // Codes 0 to 3 map to the four layouts; any other number leaves the layout
                        // unchanged.
                        if (pair.Value != null)
                        {
                            switch (System.Convert.ToInt32(pair.Value))
                            {
                                case 0: this.Workbook.Image.Layout = ImageLayout.Stretch; break;
                                case 1: this.Workbook.Image.Layout = ImageLayout.Center; break;
                                case 2: this.Workbook.Image.Layout = ImageLayout.Zoom; break;
                                case 3: this.Workbook.Image.Layout = ImageLayout.None; break;
                            }
                        }
                    }
                    else if (pair.Name == "customList")
                    {
                        // Each entry of the list must itself be an array; each array becomes one
                        // custom list of strings.
                        JsonArray customList = (JsonArray)pair.Value;
                        foreach (JsonArray list in customList)
                        {
                            List<string> subItem = new List<string>();
                            foreach (var item in list)
                            {
                                // Values are stored via ToString, so numbers are kept as their
                                // text form.
                                subItem.Add(item.ToString());
                            }
                            workbook.Comments2.CustomLists.Add(subItem);
                        }
                    }

                    else if (pair.Name == "namedPatterns")
                    {
                        // Each property name becomes a pattern key, with the property's string
                        // value as the pattern.
                        TableJsonNode patternInfos = (TableJsonNode)pair.Value;
                        foreach (var member in patternInfos.Properties)
                        {
                            workbook.Comments2.NamedPatterns.Add(member.Name, member.StringValue);
                        }
                    }
                    else if (pair.Name == "sparklineExs")
                    {
                        // Only object entries produce a SparklineEx, and only typeName is read
                        // from each; the list is created on first use so it stays null when no
                        // entry is an object.
                        JsonArray sparklineExsInfos = (JsonArray)pair.Value;
                        foreach (var member in sparklineExsInfos)
                        {
                            SparklineEx rule = new SparklineEx();
                            TableJsonNode ruleInfo = member as TableJsonNode;
                            if (ruleInfo != null)
                            {
                                foreach (var menInfo in ruleInfo.Properties)
                                {
                                    if (menInfo.Name == "typeName")
                                    {
                                        rule.TypeName = menInfo.StringValue;
                                    }
                                }
                                if (workbook.Comments2.SparklineTypes == null)
                                {
                                    workbook.Comments2.SparklineTypes = new List<SparklineEx>();
                                }
                                workbook.Comments2.SparklineTypes.Add(rule);
                            }                            
                        }
                    }
                    else if (pair.Name == "tabStripPosition")
                    {
                        // The tab strip position is cast from its integer code and set on the
                        // host's current sheet view.
                        this.Workbook.Host.CurrentSheetView.TabStrip.Position =(SpreadJSTabStripPosition)System.Convert.ToInt32(pair.Value);
                    }
                    else if (pair.Name == "dataManager")
                    {
                        // The data manager is kept as JSON text, and only when it is an object.
                        if (pair.Value is TableJsonNode)
                            workbook.DataManager = ((TableJsonNode)pair.Value).ToString();
                    }
                    else if (pair.Name == "builtInFileIcons")
                    {
                        // Built-in file icons are likewise kept as JSON text only when the value
                        // is an object.
                        if (pair.Value is TableJsonNode jsonInfo)
                            workbook.Comments2.BuiltInFileIcons = jsonInfo.ToString();
                    }
                    else if (pair.Name == "incrementalCalculation")
                    {
                        workbook.Comments2.IncrementalCalculation = JsonModelHelper.ToBool(pair.Value);
                    }
                    else if (pair.Name == "allowDragHeaderToMove")
                    {
                        // This setting is stored as an integer rather than a flag.
                        workbook.Comments2.AllowDragHeaderToMove = System.Convert.ToInt32(pair.Value);
                    }
                    else
                    {
                        // Unknown settings are kept by name in Extras so they are not lost.
                        workbook.Comments2.Extras.Add(pair.Name, pair.Value);
                    }

                }
            }
        }

        /// <summary>
        /// Dispatches each child object by name; non-object children and names not listed are
        /// skipped, and defined names are read only when the open options include formulas.
        /// </summary>
        private void ReadWorkbookNodes(JsonArray sheetListRoot)
        {
            foreach (var node in sheetListRoot)
            {
                var item = node as TableJsonNode;
                if (item != null)
                {
                    if (item.Name == BookViewsNode)
                        this.ReadBookViews(item);
                    else if (item.Name == SheetsNode)
                        this.ReadSheets(item);
                    else if (item.Name == CalcPrNode)
                        this.ReadCalcProperties(item);
                    else if (item.Name == "definedNames" && this.Workbook.OpenOptions.IncludeFormulas)
                        this.ReadDefinedNames(item);
                    else if (item.Name == "pivotCaches")
                        this.ReadPivotCaches(item);
                    else if (item.Name == "externalReferences")
                        this.ReadExternalReferences(item);
                }
            }
        }

        /// <summary>
        /// Builds a fresh collection of book views and always replaces Host.SheetViewLists with it,
        /// even when the node has no children.
        /// </summary>
        private void ReadBookViews(TableJsonNode bookviews)
        {
            BookViewCollection bookViews = new BookViewCollection();
            if (bookviews.Children != null)
            {
                foreach (object temp in bookviews.Children)
                {
                    TableJsonNode workBookView = temp as TableJsonNode;
                    if (workBookView != null)
                    {
                        BookViewModel workbookView = new BookViewModel();
                        foreach (JsonProperty memberInfo in workBookView.Properties)
                        {
                            // tabRatio is first set by integer conversion and then set again by
                            // the switch from the rounded double, so the switch result is what
                            // remains; for example 600.6 becomes 601.
                            if (memberInfo.Name == TabRatioKey)
                            {
                                workbookView.TabRatio = Convert.ToInt32(memberInfo.Value);
                            }
                            switch (memberInfo.Name)
                            {
                                case "visibility":
                                    // Enum.Parse ignores case here, so visible and Visible both
                                    // match; an unknown name throws.
                                    workbookView.Visibility = (Visibility)Enum.Parse(typeof(Visibility), memberInfo.StringValue, true);
                                    break;
                                case "minimized":
                                    workbookView.Minimized = memberInfo.BoolValue;
                                    break;
                                case "showHorizontalScroll":
                                    workbookView.ShowHorizontalScroll = memberInfo.BoolValue;
                                    break;
                                case "showVerticalScroll":
                                    workbookView.ShowVerticalScroll = memberInfo.BoolValue;
                                    break;
                                case "showSheetTabs":
                                    workbookView.ShowSheetTabs = memberInfo.BoolValue;
                                    break;
                                case "xWindow":
                                    workbookView.XWindow = memberInfo.IntValue;
                                    break;
                                case "yWindow":
                                    workbookView.YWindow = memberInfo.IntValue;
                                    break;
                                case "windowWidth":
                                    workbookView.WindowWidth = (uint)memberInfo.IntValue;
                                    break;
                                case "windowHeight":
                                    workbookView.WindowHeight = (uint)memberInfo.IntValue;
                                    break;
                                case TabRatioKey:
                                    workbookView.TabRatio = (int)Math.Round((double)memberInfo.DoubleValue);
                                    break;
                                case "firstSheet":
                                    workbookView.FirstSheet = (uint)memberInfo.IntValue;
                                    break;
                                case "activeTab":
                                    workbookView.ActiveTab = memberInfo.IntValue;
                                    break;
                                case "autoFilterDateGrouping":
                                    workbookView.AutoFilterDateGrouping = memberInfo.BoolValue;
                                    break;
                            }
                        }
                        // A negative active tab is raised to 0 before the view is added.
                        if (workbookView.ActiveTab < 0)
                        {
                            workbookView.ActiveTab = 0;
                        }
                        bookViews.Items.Add(workbookView);
                    }
                }
            }
            this.Workbook.Host.SheetViewLists = bookViews;
        }

        /// <summary>
        /// Only children named sheet are read, in document order, so Relations keeps the sheet
        /// order of the file.
        /// </summary>
        private void ReadSheets(TableJsonNode sheetRoot)
        {
            if (sheetRoot.Children != null)
            {
                foreach (object temp in sheetRoot.Children)
                {
                    TableJsonNode sheet = temp as TableJsonNode;
                    if (sheet != null && sheet.Name == SheetNode)
                    {
                        this.ReadSheet(sheet);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one RelationEntry per sheet and appends it to Workbook.Relations; its Name holds
        /// the r:id that WriteTo later uses to find the sheet's Target.
        /// </summary>
        private void ReadSheet(TableJsonNode json)
        {
            var sheetInfo = new RelationEntry();
            foreach (var item in json.Properties)
            {
                if (item.Name == RelationIdKey)
                {
                    sheetInfo.Name = item.Value as string;
                }
                else if (item.Name == NameKey)
                {
                    sheetInfo.Label = item.Value as string;
                }
                else if (item.Name == SheetIdKey)
                {
                    sheetInfo.Index = Convert.ToInt32(item.Value);
                }
                else if (item.Name == LosslessKey)
                {
                    TableJsonNode jsonObj = item.Value as TableJsonNode;
                    if (jsonObj != null)
                    {
                        foreach (JsonProperty member in jsonObj.Properties)
                        {
                            if (member.Name == TabSelectedKey)
                            {
                                // tabSelected arrives as text and is parsed: 1 sets IsHidden, any
                                // other number clears it, and null or non-numeric text makes
                                // int.Parse throw.
                                sheetInfo.IsHidden = int.Parse(member.Value as string) == 1;
                            }
                        }
                    }
                }
                else if (item.Name == "state")
                {
                    // Only the hidden and veryHidden states are stored in Path; any other state
                    // leaves it unset.
                    if (item.Value != null && (item.Value is string)
                        && ((item.Value as string) == "hidden" || (item.Value as string) == "veryHidden"))
                    {
                        sheetInfo.Path = item.Value as string;
                    }
                }
            }
            this.Workbook.Relations.Add(sheetInfo);
        }

        /// <summary>
        /// calcId is skipped, and iterateCount and iterateDelta are copied whenever present; the
        /// other keys change settings only for one value each, with iterate 1 setting
        /// DefaultManualCalc, refMode R1C1 setting TrackDirtyCells and calcMode manual switching to
        /// manual calculation.
        /// </summary>
        private void ReadCalcProperties(TableJsonNode json)
        {
            var workbook = this.Workbook.Host;
            ISheetViewState options = this.Workbook.Host.CalculationEngine;
            foreach (var item in json.Properties)
            {
                if (item.Name == CalcIdKey)
                {
                    continue;
                }
                else if (item.Name == IterateKey)
                {
                    if (System.Convert.ToInt32(item.Value) == 1)
                    {
                        options.DefaultManualCalc = true;
                    }
                }
                else if (item.Name == IterateCountKey)
                {
                    options.IterationLimit = System.Convert.ToInt32(item.Value);
                }
                else if (item.Name == IterateDeltaKey)
                {
                    options.IterationDelta = System.Convert.ToDouble(item.Value);
                }
                else if (item.Name == "refMode")
                {
                    if (item.Value != null && (item.Value is string) && (item.Value as string) == "R1C1")
                    {
                        options.TrackDirtyCells = true;
                    }
                }
                else if (item.Name == "calcMode")
                {
                    if (item.Value != null && (item.Value is string) && (item.Value as string) == "manual")
                    {
                        workbook.Styles.CalculationMode = CalculationMode.Manual;
                    }
                }
            }
        }

        /// <summary>
        /// A node with no children or an empty child list adds no names.
        /// </summary>
        private void ReadDefinedNames(TableJsonNode definedNames)
        {
            if (definedNames.Children == null ||
                definedNames.Children.Count == 0)
            {
                return;
            }
            foreach (var i in definedNames.Children)
            {
                this.ReadDefinedName(i as TableJsonNode);
            }
        }

        /// <summary>
        /// Each name is grouped under its sheet id in ShapeGroups, with -1 used when localSheetid
        /// is absent; that key is matched exactly, with a lower-case i.
        /// </summary>
        private void ReadDefinedName(TableJsonNode definedName)
        {
            int localSheetId = -1;
            ViewState2 name = new ViewState2();
            foreach (var memberInfo in definedName.Properties)
            {
                switch (memberInfo.Name)
                {
                    case NameKey:
                        name.Caption = memberInfo.StringValue;
                        break;
                    case "localSheetid":
                        localSheetId = (int)memberInfo.IntValue;
                        break;
                    case "hidden":
                        name.Visible = memberInfo.BoolValue;
                        break;
                    case "comment":
                        name.Description = memberInfo.StringValue;
                        break;
                    case "isReadOnly":
                        name.Hidden = memberInfo.BoolValue;
                        break;
                }
            }
            // The name's text is its first child; a child that is not a string gives null.
            name.Text = definedName.Children[0] as string;
            // The list for a sheet id is created on first use, so names for the same sheet
            // accumulate in reading order.
            if (!this.Workbook.ShapeGroups.TryGetValue(localSheetId, out var list))
            {
                list = new List<ViewState2>();
                this.Workbook.ShapeGroups.Add(localSheetId, list);
            }
            list.Add(name);
        }

        private void ReadPivotCaches(TableJsonNode cachesRoot)
        {
            foreach (var temp in cachesRoot.Children)
            {
                this.ReadPivotCache(temp as TableJsonNode);
            }
        }

        private void ReadPivotCache(TableJsonNode item)
        {
            string ridStr = null;
            int cacheId = -1;
            foreach (var member in item.Properties)
            {
                switch (member.Name)
                {
                    case "cacheId":
                        cacheId = (int)member.IntValue;
                        break;
                    case RelationIdKey:
                        ridStr = member.StringValue;
                        break;
                }
            }
            // Maps the cache id to its relationship id; a cache without cacheId is stored under -1
            // and one without r:id maps to null.
            this.Workbook.StringsById.Add(cacheId, ridStr);
        }

        /// <summary>
        /// Every Relationship child is keyed by its Id in SheetsByName, which the Target lookup in
        /// WriteTo depends on; children with any other name are skipped.
        /// </summary>
        private void ReadRelationships(TableJsonNode relsNode)
        {
            var list = relsNode.Properties[ChildrenKey] as JsonArray;
            if (list != null)
            {
                foreach (object temp in list)
                {
                    TableJsonNode json = temp as TableJsonNode;
                    if (json != null && json.Name == RelationshipNode)
                    {
                        Relationship relationship = new Relationship();
                        foreach (var memberInfo in json.Properties)
                        {
                            if (memberInfo.Name == IdKey)
                                relationship.Id = memberInfo.Value as string;
                            else if (memberInfo.Name == TypeKey)
                                relationship.Type = memberInfo.Value as string;
                            else if (memberInfo.Name == TargetKey)
                                relationship.Target = memberInfo.Value as string;

                        }
                        this.Workbook.SheetsByName.Add(relationship.Id, relationship);
                    }
                }
            }
        }

        private void ReadExternalReferences(TableJsonNode externalReferencesRoot)
        {
            foreach (var temp in externalReferencesRoot.Children)
            {
                this.ReadExternalReference(temp as TableJsonNode);
            }
        }

        /// <summary>
        /// Only the r:id is kept, so an entry without one adds null to Names.
        /// </summary>
        private void ReadExternalReference(TableJsonNode item)
        {
            string wrId = null;
            foreach (var member in item.Properties)
            {
                if (member.Name == RelationIdKey)
                {
                    wrId = member.StringValue;
                }
            }
            this.Workbook.Names.Add(wrId);
        }
    }
}
