/*
 * Reads a worksheet part holding a nested alternate-content tree and turns its control entries
 * into the control collection stored on the worksheet. ReadChildren reads one JSON value into an
 * OptionGroup named after the part. GetAlternateContent then walks five nested levels, keeping
 * only nodes whose name matches at each level, and builds one ControlItem per matching entry
 * through GetControl. GetControl, GetControlPr, GetAnchor, GetMarker and GetValue each read the
 * first element of a list where they need a single value. Null or empty input at any of these
 * steps leaves the matching field null. The result ends up in the worksheet's Events.ControlsPart.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.WorksheetControls;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// This is the reader of AlternateContent from x14
    /// </summary>
    internal class AlternateContentReader : JsonPartReader
    {
        /// <summary>
        /// Worksheet that receives the built control collection; it is set once in the constructor
        /// and only written at the end of ReadChildren.
        /// </summary>
        private readonly Worksheet3 worksheet;

        public AlternateContentReader(Worksheet3 worksheetReader)
        {
            this.worksheet = worksheetReader;
            // PartName is also given to the root OptionGroup, and GetAlternateContent accepts only
            // a group named exactly AlternateContent, so the two must stay equal.
            this.PartName = "AlternateContent";
            this.Index = 2;

        }

        public override void ReadChildren(JsonReaderBase jsonReader)
        {
            jsonReader.ResolveStrings = false;
            OptionGroup p = new OptionGroup { Name = this.PartName };

            // The reader must advance onto the part's value; if nothing can be read at all the
            // part is treated as malformed.
            if (!jsonReader.Read())
            {
                throw new FormatException("Error reading from JsonReader.");
            }
            // A JSON null leaves Options unset; only a non-null value is parsed into
            // alternate-content choices.
            if (jsonReader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
            {
                p.Options = WorksheetControlJsonReader.ReadAlternateContentChoices(jsonReader, new UnknownValueHandler());
            }

            // First is the ItemGroup wrapping every control found, and it is built even when no
            // entry matched, which gives an empty collection.
            this.worksheet.Events.ControlsPart = GetAlternateContent(p).First;

        }

       

        private RelationPair<ItemGroup> GetAlternateContent(OptionGroup p)
        {
            // This only well handle x14:id and Choice.
            if (p?.Name != "AlternateContent")
                return null;

            // One entry is added per node on the path Choice, controls, AlternateContent, Choice,
            // control; null nodes and nodes with any other name are skipped at each level, so the
            // list keeps document order.
            List<RelationPair<ControlItem>> controlList = new List<RelationPair<ControlItem>>();

            foreach (var p1 in p.Options)
            {
                if (p1?.Name != "Choice")
                    continue;

                foreach (var p2 in p1.Controls)
                {
                    if (p2?.Description != "controls")
                        continue;

                    foreach (var p3 in p2.Shapes)
                    {
                        if (p3?.Caption != "AlternateContent")
                            continue;

                        foreach (var p4 in p3.Items)
                        {
                            if (p4?.Label != "Choice")
                                continue;

                            foreach (var p5 in p4.Entries)
                            {
                                if (p5?.Tag != "control")
                                    continue;

                                controlList.Add(new RelationPair<ControlItem>()
                                { First = GetControl(p5), Id = "x14" });
                            }
                        }
                    }

                }
            }

            // The controls are wrapped twice, first in an ItemCollection tagged x14 and then in
            // the returned pair, also tagged x14.
            var volaitleControls = new ItemGroup
            {
                WrappedGroup = new RelationPair<ItemCollection>("x14", new ItemCollection(controlList, null), null)
            };
            return new RelationPair<ItemGroup>()
            {
                Id = "x14",
                First = volaitleControls
            };
        }

        private ControlItem GetControl(Frame2 obj)
        {
            if (obj == null)
                return null;

            // ItemValue falls back to -1 when the anchor yields no integer; IsSelected always
            // starts false and the shape data comes from the entry's choices.
            return new ControlItem
            {
                ItemValue = obj.Anchor.ToNullableInt() ?? -1,
                Tooltip = obj.Caption,
                IsSelected = false,
                Data = GetControlPr(obj.Choices),
                Label = obj.Text
            };
        }

        private ShapeData GetControlPr(IReadOnlyList<Choice> obj)
        {
            if (obj == null || obj.Count == 0)
                return null;

            // Only the first choice is examined, and it must be named controlPr; any other name
            // yields no shape data at all.
            var firstObj = obj[0];
            if (firstObj?.Name != "controlPr")
                return null;

            // Each position field is parsed from a different property of the same controlPr
            // choice, following the mapping below.
            return new ShapeData
            {
                StartRow = ValueConversions.ParseInt(firstObj.Value, null),
                StartRowOffset = ValueConversions.ParseInt(firstObj.Format, null),
                Style = GetAnchor(firstObj.Anchors),
                StartColumnOffset = ValueConversions.ParseInt(firstObj.Color, null),
                EndRowOffset = ValueConversions.ParseInt(firstObj.Font, null),
                StartColumn = ValueConversions.ParseInt(firstObj.Style, null),
            };
        }

        private TwoCellAnchor GetAnchor(IReadOnlyList<ClientAnchor> obj)
        {
            if (obj == null || obj.Count == 0)
                return null;

            // Only the Cell of the first client anchor is used, and it must carry the label
            // anchor.
            var firstObj = obj[0].Cell;
            if (firstObj?.Label != "anchor")
                return null;

            var anchor = new TwoCellAnchor
            {
                MoveWithCells = ValueConversions.ParseInt(firstObj.Column, null),
                SizeWithCells = ValueConversions.ParseInt(firstObj.Size, null)
            };

            // Entries tagged from and to set the two markers; other tags are ignored, and if a tag
            // repeats, the later entry wins.
            foreach (var positionElement in firstObj.Entries)
            {
                if (positionElement.Tag == "from")
                {
                    anchor.From = GetMarker(positionElement.Choices);
                }
                else if (positionElement.Tag == "to")
                {
                    anchor.To = GetMarker(positionElement.Choices);
                }
            }

            return anchor;
        }

        private CellMarker GetMarker(IReadOnlyList<Choice> obj)
        {
            if (obj == null)
                return null;

            // Names other than the four below leave the marker's fields as constructed; for
            // example, choices col holding 2 and row holding 5 with no offsets give Column 2 and
            // Row 5.
            CellMarker target = new CellMarker();
            foreach (Choice item in obj)
            {
                string name = item.Name;
                switch (name)
                {
                    case "col":
                        target.Column = GetValue(item.Anchors);
                        break;
                    case "colOff":
                        // The int value is widened to long and a null stays null, so an anchor
                        // holding 3 yields a ColumnOffset of 3.
                        target.ColumnOffset = GetValue(item.Anchors) == null ? (long?)null : new long?(GetValue(item.Anchors).GetValueOrDefault());
                        break;
                    case "row":
                        target.Row = GetValue(item.Anchors);
                        break;
                    case "rowOff":
                        target.RowOffset = GetValue(item.Anchors) == null ? (long?)null : new long?(GetValue(item.Anchors).GetValueOrDefault());
                        break;
                }
            }
            return target;
        }

        private int? GetValue(IReadOnlyList<ClientAnchor> obj)
        {
            if (obj == null || obj.Count == 0)
                return null;

            // Only the first anchor is read, and a null first element yields null.
            var vobj = obj[0];
            return vobj?.ToNullableInt();

        }

    }
}
