/*
 * Loads one worksheet from its JSON form. The constructor registers a child reader for each known
 * part and a second list of lossless readers; several of them share this loader's collections for
 * cell texts, layout state, hyperlinks, table part ids and extension conditional formats.
 * Properties no child claims go to ReadUnmatchedProperty or ReadUnknownProperty, which set sheet
 * options directly and parse an "attachments" object with their own small reader. OnAfterLoad then
 * resolves what the children collected against the sheet's relationships, files related parts into
 * the workbook's per-sheet lists and copies the layout state into the workbook layout diff. It
 * therefore depends on the children and base.Relationships having been filled first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.Excel.Reader;

namespace GrapeCity.Documents.Excel
{
    internal class SheetJsonLoader : JsonPartReader
    {
        private readonly Worksheet3 sheet;

        /// <summary>
        /// Key used to look up this sheet's attachment parts in Workbook.LabelGroups.
        /// </summary>
        private readonly string sheetKey;

        /// <summary>
        /// Extension rules keyed by rule name, filled by ExtLstReader2 and merged into the sheet's
        /// rules in OnAfterLoad.
        /// </summary>
        private Dictionary<string, ConditionalFormatRule2> extConditionalFormats;

        /// <summary>
        /// Relationship ids collected by TablePartsReader. They are matched to relationships only
        /// after load.
        /// </summary>
        private List<string> tablePartIds;

        /// <summary>
        /// Shared with SheetDataReader. It is handed to the workbook only if something was written
        /// to it.
        /// </summary>
        private RunList<string> cellTexts;

        /// <summary>
        /// The same StyleRangeSet instance is given to DimensionReader, ColumnsReader and
        /// SheetDataReader, so all three write into one state. OnAfterLoad then copies that state
        /// out.
        /// </summary>
        private readonly ISheetLayoutState layoutState;

        /// <summary>
        /// Hyperlinks keyed by relationship id. Their addresses are resolved in OnAfterLoad once
        /// relationships are known.
        /// </summary>
        private Dictionary<string, Hyperlink2> hyperlinks;

        public SheetJsonLoader(Worksheet3 sheet, WorkbookContext workbook, string sheetKey)
        {
            this.extConditionalFormats = new Dictionary<string, ConditionalFormatRule2>();
            this.tablePartIds = new List<string>();
            this.cellTexts = new RunList<string>();
            this.hyperlinks = new Dictionary<string, Hyperlink2>();
            // Records whether this is the first sheet; only then is a ThemeReader added to the
            // lossless readers.
            bool flag = sheet.Index == 0;
            this.sheet = sheet;
            this.sheetKey = sheetKey;
            base.Workbook = workbook;
            // One layout state is created per sheet and passed to every child that needs it.
            ISheetLayoutState layout = new StyleRangeSet();
            this.layoutState = layout;
            Children.Add(new DimensionReader(this.sheet, layout));
            Children.Add(new SheetPropertiesReader(this.sheet, base.Workbook));
            Children.Add(new SheetViewsReader(this.sheet, base.Workbook));
            Children.Add(new SheetFormatReader(this.sheet));
            Children.Add(new ColumnsReader(this.sheet, workbook, this.layoutState));
            // SheetDataReader gets the shared cellTexts and layoutState, and its Workbook is set
            // here because it reads OpenOptions and Pending.
            Children.Add(new SheetDataReader(this.sheet, this.cellTexts, this.layoutState) { Workbook = workbook });
            Children.Add(new SheetProtectionReader(this.sheet));
            Children.Add(new AutoFilterReader(this.sheet, base.Workbook) { Workbook = workbook });
            Children.Add(new MergeCellsReader(this.sheet));
            Children.Add(new TablePartsReader(this.sheet, this.tablePartIds));
            Children.Add(new ConditionalFormattingReader(this.sheet, workbook.ColumnIndexes) { Workbook = base.Workbook });
            Children.Add(new DataValidationsReader(this.sheet) { Workbook = workbook });
            Children.Add(new HyperlinksReader(this.sheet, this.hyperlinks));
            Children.Add(new PrintOptionsReader(this.sheet));
            Children.Add(new PageMarginsReader(this.sheet));
            Children.Add(new PageSetupReader(this.sheet));
            Children.Add(new HeaderFooterReader(this.sheet));
            // Two PageBreaksReader instances are registered, differing only by their boolean
            // argument.
            Children.Add(new PageBreaksReader(this.sheet, true));
            Children.Add(new PageBreaksReader(this.sheet, false));
            Children.Add(new LegacyDrawingReader(this.sheet));
            Children.Add(new LegacyDrawingHFReader(this.sheet));
            Children.Add(new ExtLstReader2(this.sheet, this.extConditionalFormats) { Workbook = workbook });
            Children.Add(new AlternateContentReader(this.sheet));
            Children.Add(new DrawingReader(this.sheet, null));
            // Defined names are read only when formulas are included.
            if (workbook.OpenOptions.IncludeFormulas)
            {
                LosslessChildren.Add(new DefinedNamesReader() { Workbook = workbook });
            }

            // Lossless readers are kept in a list separate from Children.
            LosslessChildren.Add(new ColInfosReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new RowInfosReader(this.sheet));
            LosslessChildren.Add(new FloatingObjectsReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new OutlineColumnOptionsReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new GridlineReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new CellStatesReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new AutoMergeReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new DefaultsReader(this.sheet));
            LosslessChildren.Add(new DateOccurringRulesReader(this.sheet) { Workbook = workbook });
            if (flag)
            {
                LosslessChildren.Add(new ThemeReader(this.sheet) { Workbook = workbook });
            }

            LosslessChildren.Add(new ShapeCollectionOptionReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new DefaultStyleReader(this.sheet) { Workbook = workbook });
            LosslessChildren.Add(new DefaultDataReader(this.sheet) { Workbook = workbook });
        }

        /// <summary>
        /// Only "order" is handled, and it sets ActiveRange. For any other name, only the name
        /// itself is consumed.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            string text = reader.ReadRaw() as string;
            if (text == "order")
            {
                this.sheet.ActiveRange = reader.ReadInt();
            }
        }

        public override void ReadRelationships(JsonReaderBase reader)
        {
            base.ReadRelationships(reader);
        }

        /// <summary>
        /// Must run after all children have read their parts. The hyperlink, extension-rule,
        /// table-part and cell-text collections it uses are filled by them.
        /// </summary>
        public override void OnAfterLoad()
        {
            // Each hyperlink key is a relationship id. The relationship's Target, or null when no
            // relationship has that id, is passed to ParseAddress, and the link is added in either
            // case.
            foreach (KeyValuePair<string, Hyperlink2> pair in this.hyperlinks)
            {
                Predicate<Relationship> match = (Relationship rel) => rel.Id == pair.Key;
                string text = null;
                Relationship relationship = base.Relationships.Find(match);
                if (relationship != null)
                {
                    text = relationship.Target;
                }
                Hyperlink2.ParseAddress(pair.Value, text);
                this.sheet.CellData2.Links.Add(pair.Value);
            }

            if (this.extConditionalFormats.Count > 0)
            {
                foreach (ConditionalFormatRule2 condit in this.sheet.Cells2.Rules)
                {
                    // Data-bar rules match by Name. The extension rule's settings overwrite the
                    // sheet rule's fields, but thresholds are replaced only when the extension
                    // rule has some, so an empty list keeps the existing ones.
                    if (condit.Type == ConditionalRuleType.DataBar && this.extConditionalFormats.ContainsKey(condit.Name))
                    {
                        DataBarRule2 target = condit as DataBarRule2;
                        DataBarRule2 source = this.extConditionalFormats[condit.Name] as DataBarRule2;
                        target.UseAutoRange = source.UseAutoRange;
                        target.MinPercent = source.MinPercent;
                        target.MaxPercent = source.MaxPercent;
                        target.SolidFill = source.SolidFill;
                        target.UseBaseBorder = source.UseBaseBorder;
                        target.UseNegativeFill = source.UseNegativeFill;
                        target.Direction = source.Direction;
                        target.AxisPosition = source.AxisPosition;
                        target.BarFill = source.BarFill;
                        target.BorderColor = source.BorderColor;
                        target.NegativeFill = source.NegativeFill;
                        target.NegativeBorderColor = source.NegativeBorderColor;
                        target.AxisColor = source.AxisColor;
                        bool flag = source.Thresholds.Count > 0;
                        if (flag)
                        {
                            target.Thresholds = source.Thresholds;
                        }
                    }
                }

                // Non-data-bar extension rules are appended. A data-bar extension rule is never
                // added by itself, so one with no same-named sheet rule is dropped.
                foreach (ConditionalFormatRule2 condit2 in this.extConditionalFormats.Values)
                {
                    if (condit2.Type != ConditionalRuleType.DataBar)
                    {
                        this.sheet.Cells2.Rules.Add(condit2);
                    }
                }
            }

            // The rules are copied out, cleared, sorted and re-added so the collection ends in
            // ascending Priority order; for example, priorities 3, 1, 2 come back as 1, 2, 3.
            bool flag2 = this.sheet.Cells2.Rules.Count > 0;
            if (flag2)
            {
                List<ConditionalFormatRule2> list = new List<ConditionalFormatRule2>();
                list.AddRange(this.sheet.Cells2.Rules);
                this.sheet.Cells2.Rules.Clear();
                list.Sort((ConditionalFormatRule2 r1, ConditionalFormatRule2 r2) => (r1.Priority < r2.Priority) ? (-1) : 1);
                foreach (ConditionalFormatRule2 item in list)
                {
                    this.sheet.Cells2.Rules.Add(item);
                }
            }

            // Each table part id is checked against every relationship. Matches go into this
            // sheet's list in Workbook.columnSheets, created on first use, and an id with no
            // relationship adds nothing.
            foreach (string id in this.tablePartIds)
            {
                foreach (Relationship rel in base.Relationships)
                {
                    if (id == rel.Id)
                    {
                        bool flag3 = !base.Workbook.columnSheets.TryGetValue(this.sheet, out List<Relationship> list2);
                        if (flag3)
                        {
                            list2 = new List<Relationship>();
                            base.Workbook.columnSheets.Add(this.sheet, list2);
                        }

                        list2.Add(rel);
                    }
                }
            }

            // Every relationship is filed by its Type URI. Drawing goes to rowSheets, vmlDrawing
            // to mergeSheets, comments to tableSheets and slicer to commentSheets, each list
            // created on first use. ctrlProp is bound to a form control, and other types are
            // ignored.
            foreach (Relationship rel2 in base.Relationships)
            {
                bool flag4 = rel2.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
                if (flag4)
                {
                    bool flag5 = !base.Workbook.rowSheets.TryGetValue(this.sheet, out List<Relationship> list3);
                    if (flag5)
                    {
                        list3 = new List<Relationship>();
                        base.Workbook.rowSheets.Add(this.sheet, list3);
                    }

                    list3.Add(rel2);
                }
                else
                {
                    bool flag6 = rel2.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
                    if (flag6)
                    {
                        bool flag7 = !base.Workbook.mergeSheets.TryGetValue(this.sheet, out List<Relationship> list4);
                        if (flag7)
                        {
                            list4 = new List<Relationship>();
                            base.Workbook.mergeSheets.Add(this.sheet, list4);
                        }

                        list4.Add(rel2);
                    }
                    else
                    {
                        bool flag8 = rel2.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
                        if (flag8)
                        {
                            bool flag9 = !base.Workbook.tableSheets.TryGetValue(this.sheet, out List<Relationship> list5);
                            if (flag9)
                            {
                                list5 = new List<Relationship>();
                                base.Workbook.tableSheets.Add(this.sheet, list5);
                            }

                            list5.Add(rel2);
                        }
                        else
                        {
                            bool flag10 = rel2.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp";
                            if (flag10)
                            {
                                // Control state is looked up by the target's file name without
                                // extension. It must already be in Workbook.FormControls,
                                // otherwise loading fails with a FormatException.
                                string key = JsonModelHelper.GetFileNameWithoutExtension(rel2.Target);
                                bool flag11 = !base.Workbook.FormControls.TryGetValue(key, out ControlState value);
                                if (flag11)
                                {
                                    throw new FormatException("Internal error: control properties were not read before reading worksheet. This error could happen when the sjs file was not written in standard format.");
                                }

                                this.sheet.Events.Controls.Add(value);
                                // The same control is also indexed by its relationship id.
                                this.sheet.Events.ControlsByName.Add(rel2.Id, value);
                            }
                            else
                            {
                                bool flag12 = rel2.Type == "http://schemas.microsoft.com/office/2007/relationships/slicer";
                                if (flag12)
                                {
                                    bool flag13 = !base.Workbook.commentSheets.TryGetValue(this.sheet, out List<Relationship> list6);
                                    if (flag13)
                                    {
                                        list6 = new List<Relationship>();
                                        base.Workbook.commentSheets.Add(this.sheet, list6);
                                    }

                                    list6.Add(rel2);
                                }
                            }
                        }
                    }
                }
            }

            // The sheet's layout diff takes the three collections from the shared layout state,
            // and the sheet's layout is invalidated right after.
            var layoutDiff = base.Workbook.Layout.GetSheet(this.sheet.Name).Diff;
            layoutDiff.changes = this.layoutState.RowHeights;
            layoutDiff.columnDeltas = this.layoutState.ColumnWidths;
            layoutDiff.rowDeltas = this.layoutState.HiddenColumns;
            this.sheet.InvalidateLayout();
            // The texts are registered with the workbook only when at least one was written.
            bool flag14 = !this.cellTexts.IsEmpty;
            if (flag14)
            {
                base.Workbook.nameStrings.Add(this.sheet, this.cellTexts);
            }
        }

        /// <summary>
        /// Reads the property name first, then the value inside each case. Style-related cases do
        /// nothing unless IncludeStyles is set, and names not listed have only their name consumed.
        /// </summary>
        public override void ReadUnmatchedProperty(JsonReaderBase reader)
        {
            string propertyName = reader.ReadRawString();
            switch (propertyName)
            {
                case "frozenlineColor":
                    if (!base.Workbook.OpenOptions.IncludeStyles) break;
                    // The colour string is parsed and turned into a cell format by the palette,
                    // and the result is stored on SheetView.PrintOrder.
                    this.sheet.SheetView.PrintOrder = this.sheet.Palette.GetCellFormat(StyleWriter.ParseColorInfo(reader.ReadString()));
                    break;
                case "rowHeaderData":
                    this.sheet.RowHeaderData = JsonModelHelper.ReadJsonText(reader);
                    break;
                case "colHeaderData":
                    this.sheet.ColumnHeaderData = JsonModelHelper.ReadJsonText(reader);
                    break;
                case "rowHeaderColCount":
                    this.sheet.RowHeaderColumnCount = reader.ReadInt();
                    break;
                case "colHeaderRowCount":
                    this.sheet.ColumnHeaderRowCount = reader.ReadInt();
                    break;
                case "frozenTrailingRowCount":
                    if (!base.Workbook.OpenOptions.IncludeStyles) break;
                    this.sheet.SheetView.FrozenTrailingRowCount = reader.ReadInt();
                    break;
                case "frozenTrailingColCount":
                    if (!base.Workbook.OpenOptions.IncludeStyles) break;
                    this.sheet.SheetView.FrozenTrailingColumnCount = reader.ReadInt();
                    break;
                case "frozenTrailingColumnStickToEdge":
                    if (!base.Workbook.OpenOptions.IncludeStyles) break;
                    this.sheet.SheetView.FrozenTrailingColumnStickToEdge = reader.ReadBool();
                    break;
                case "frozenTrailingRowStickToEdge":
                    if (!base.Workbook.OpenOptions.IncludeStyles) break;
                    this.sheet.SheetView.FrozenTrailingRowStickToEdge = reader.ReadBool();
                    break;
                case "sheetOptions":
                    {
                        // A value that is not an object gives null, and nothing is stored.
                        var options = reader.ReadObject() as TableJsonNode;
                        if (options != null)
                        {
                            // Six known entries are copied onto sheet properties; others are left
                            // in the node. The whole node is then kept in ExtraOptions as well.
                            foreach (var p in options.Properties)
                            {
                                switch (p.Name)
                                {
                                    case "rowHeaderAutoText":
                                        this.sheet.RowHeaderAutoText = Convert.ToInt32(p.Value);
                                        break;
                                    case "colHeaderAutoText":
                                        this.sheet.ColumnHeaderAutoText = Convert.ToInt32(p.Value);
                                        break;
                                    case "rowHeaderAutoTextIndex":
                                        this.sheet.RowHeaderAutoTextIndex = Convert.ToInt32(p.Value);
                                        break;
                                    case "colHeaderAutoTextIndex":
                                        this.sheet.ColumnHeaderAutoTextIndex = Convert.ToInt32(p.Value);
                                        break;
                                    case "rowHeaderVisible":
                                        this.sheet.SheetView.ShowRowLabels = JsonModelHelper.ToBool(p.Value);
                                        break;
                                    case "colHeaderVisible":
                                        this.sheet.SheetView.ShowColumnLabels = JsonModelHelper.ToBool(p.Value);
                                        break;
                                }
                            }
                            this.sheet.ExtraOptions.Add("sheetOptions", options);
                        }
                    }
                    break;
                case "addition":
                    this.sheet.ExtraOptions.Add("addition", JsonModelHelper.ReadJsonText(reader));
                    break;
                case "gantt":
                    this.sheet.ExtraOptions.Add("gantt", JsonModelHelper.ReadJsonText(reader));
                    break;
                case "reportLossless":
                    {
                        // Only an object value is processed; its five known entries set report
                        // properties on the sheet.
                        var reportProperties = reader.ReadObject() as TableJsonNode;
                        if (reportProperties != null)
                        {
                            foreach (var rp in reportProperties.Properties)
                            {
                                switch (rp.Name)
                                {
                                    case "reportName":
                                        {
                                            this.sheet.ReportName = rp.StringValue;
                                            break;
                                        }
                                    case "renderMode":
                                        {
                                            // Enum.Parse ignores case here, so any casing of a
                                            // member name is accepted. A name that is not a member
                                            // throws.
                                            this.sheet.RenderMode = (RenderMode)Enum.Parse(typeof(RenderMode), rp.StringValue, true);
                                            break;
                                        }
                                    case "parameter":
                                        {
                                            // Only an object value is kept, as its string form;
                                            // any other value type leaves the property unchanged.
                                            if (rp.Value is TableJsonNode paramInfo)
                                            {
                                                this.sheet.ReportParameter = paramInfo.ToString();
                                            }
                                            break;
                                        }
                                    case "parameterUI":
                                        {
                                            if (rp.Value is TableJsonNode paramUIXml)
                                            {
                                                this.sheet.ReportParameterUI = paramUIXml.ToString();
                                            }
                                            break;
                                        }
                                    case "printAllPages":
                                        {
                                            this.sheet.ReportPrintAllPages = JsonModelHelper.ToBool(rp.Value);
                                            break;
                                        }
                                }
                            }
                        }
                      break;
                    }
                case "templateLossless":
                    this.sheet.ExtraOptions.Add("templateLossless", JsonModelHelper.ReadJsonText(reader));
                    break;
                case "sheetType":
                    this.sheet.SheetType = reader.ReadInt();
                    break;
                case "tag":
                    this.sheet.Tag = JsonModelHelper.ReadJsonValue(reader);
                    break;
                case "showRowOutline":
                    if (!base.Workbook.OpenOptions.IncludeStyles) break;
                    this.sheet.ShowRowOutline = reader.ReadBool();
                    break;
                case "showColumnOutline":
                    if (!base.Workbook.OpenOptions.IncludeStyles) break;
                    this.sheet.ShowColumnOutline = reader.ReadBool();
                    break;
                case "selectionPolicy":
                    // The integer is cast to the enum without a range check, so any int is
                    // accepted.
                    this.sheet.Selection.Mode = (ReferenceKind)reader.ReadInt();
                    break;
                case "selectionUnit":
                    this.sheet.Selection.ActivePane = (RangeUnit)reader.ReadInt();
                    break;
                case "autoGenerateColumns":
                    this.sheet.AutoGenerateColumns = reader.ReadBool();
                    break;
                case "stateRules":
                    // The third argument is true when styles are excluded from loading.
                    StateRulesSerializer.ReadStateRules(this.sheet, reader, !base.Workbook.OpenOptions.IncludeStyles);
                    break;
                case "rowHeaderSpan":
                    this.sheet.RowHeaderSpan = JsonModelHelper.ReadJsonText(reader);
                    break;
                case "colHeaderSpan":
                    this.sheet.ColumnHeaderSpan = JsonModelHelper.ReadJsonText(reader);
                    break;
                case "rowHeaderColInfos":
                    this.sheet.RowHeaderColumnInfos = JsonModelHelper.ReadJsonText(reader);
                    break;
                case "colHeaderRowInfos":
                    this.sheet.ColumnHeaderRowInfos = JsonModelHelper.ReadJsonText(reader);
                    break;
                case "attachments":
                    // Moves onto the value; a stream that ends here is reported as truncated.
                    if (!reader.Read())
                    {
                        throw new FormatException("Error reading from JsonReader. File was truncated.");
                    }
                    AttachmentStore store = SheetJsonLoader.ReadAttachments(reader, new UnknownValueHandler());
                    // The parsed store is applied only when LabelGroups has parts for this sheet's
                    // key. Those parts are mapped name to data, and ToDictionary throws if two
                    // parts share a name.
                    if (base.Workbook.LabelGroups.TryGetValue(this.sheetKey, out List<AttachmentPart> list))
                    {
                        var dictionary = list.ToDictionary((AttachmentPart part) => part.Name, (AttachmentPart part) => part.Data);
                        // Workbook.Pending is the same list SheetDataReader clears and fills with
                        // "d" entries.
                        store.Apply(this.sheet.ChartObjects, base.Workbook.Pending, dictionary);
                    }

                    break;
            }
        }

        /// <summary>
        /// Parses an object mapping names to attachments, skipping a None token at the start. It
        /// requires StartObject and checks on return that the reader is back at the opening depth.
        /// For example, "{}" yields an empty store.
        /// </summary>
        private static AttachmentStore ReadAttachments(JsonReaderBase reader, UnknownValueHandler handler)
        {
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            bool flag = reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject;
            if (flag)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", (object)reader.GetTokenType()));
            }

            AttachmentStore store = new AttachmentStore();
            // The opening depth is recorded so the depth check below can detect a mismatch between
            // the opening and closing of this object.
            int depth = reader.GetDepth();
            bool flag2 = !reader.Read();
            if (flag2)
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }

            SheetJsonLoader.ReadAttachmentEntries(reader, store, handler);
            bool flag3 = reader.GetDepth() != depth;
            if (flag3)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }

            return store;
        }

        /// <summary>
        /// Starts on the first token inside the object and stops at the first EndObject. Any token
        /// other than a property name or EndObject throws.
        /// </summary>
        private static void ReadAttachmentEntries(JsonReaderBase reader, AttachmentStore store, UnknownValueHandler handler)
        {
            do
            {
                Newtonsoft.Json.JsonToken tokenType = reader.GetTokenType();
                if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    if (tokenType != Newtonsoft.Json.JsonToken.EndObject)
                    {
                        throw new FormatException("Unexpected token while loading JObject.");
                    }

                    return;
                }

                string name = reader.ReadRaw() as string;
                bool flag = !reader.Read();
                if (flag)
                {
                    throw new FormatException("Error reading from JsonReader.");
                }

                // A null value adds no entry. If a name appears twice, the indexer lets the later
                // attachment replace the earlier one.
                bool flag2 = reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null;
                if (flag2)
                {
                    store.Attachments[name] = SheetJsonLoader.ReadAttachment(reader, handler);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Parses one attachment object with the same None/StartObject/depth checks as
        /// ReadAttachments.
        /// </summary>
        private static Attachment ReadAttachment(JsonReaderBase reader, UnknownValueHandler handler)
        {
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            bool flag = reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject;
            if (flag)
            {
                throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", (object)reader.GetTokenType()));
            }

            Attachment attachment = new Attachment();
            int depth = reader.GetDepth();
            bool flag2 = !reader.Read();
            if (flag2)
            {
                throw new FormatException("Error reading from JsonReader. File was truncated.");
            }

            SheetJsonLoader.ReadAttachmentFields(reader, attachment, handler);
            bool flag3 = reader.GetDepth() != depth;
            if (flag3)
            {
                throw new FormatException("Unexpected end of content while loading.");
            }

            return attachment;
        }

        /// <summary>
        /// Fills Type, Name and DataUrl. A null value leaves the field at its default, and every
        /// other property is handed to the handler under the "SjsAttachment" context.
        /// </summary>
        private static void ReadAttachmentFields(JsonReaderBase reader, Attachment attachment, UnknownValueHandler handler)
        {
            do
            {
                Newtonsoft.Json.JsonToken tokenType = reader.GetTokenType();
                if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    if (tokenType != Newtonsoft.Json.JsonToken.EndObject)
                    {
                        throw new FormatException("Unexpected token while loading JObject.");
                    }

                    return;
                }

                string propertyName = (string)reader.ReadRaw();
                string text;
                switch (propertyName)
                {
                    case "type":
                        if (SheetJsonLoader.TryReadScalarString(reader, out text))
                        {
                            attachment.Type = text;
                        }
                        break;
                    case "name":
                        if (SheetJsonLoader.TryReadScalarString(reader, out text))
                        {
                            attachment.Name = text;
                        }
                        break;
                    case "dataUrl":
                        if (SheetJsonLoader.TryReadScalarString(reader, out text))
                        {
                            attachment.DataUrl = text;
                        }
                        break;
                    default:
                        handler.SkipUnknownProperty("SjsAttachment", propertyName, reader);
                        break;
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Advances to the value and returns it as text. For example, 5 gives "5" and true gives
        /// "True". A null value returns false, an object or array throws, and end of input throws.
        /// </summary>
        private static bool TryReadScalarString(JsonReaderBase reader, out string value)
        {
            value = null;
            if (!reader.Read())
            {
                throw new FormatException("Error reading from JsonReader.");
            }

            Newtonsoft.Json.JsonToken tokenType = reader.GetTokenType();
            if (tokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return false;
            }

            if (tokenType == Newtonsoft.Json.JsonToken.StartObject || tokenType == Newtonsoft.Json.JsonToken.StartArray)
            {
                throw new FormatException(string.Format("Unexpected token type '{0}'.", (object)tokenType));
            }

            value = Convert.ToString(reader.ReadRaw());
            return true;
        }
    }
}
