/*
 * Writes a tree of worksheet control objects to an XmlWriterBase, each node as an element that
 * holds named parts and an optional child list. The two public entry points are WriteFormControl,
 * for one OptionGroup, and WriteObjectControls, for a ControlGroup list. From there, each
 * single-object writer emits its scalar parts and hands its list under the part c_ to a list
 * writer, which loops back into the next single-object writer. A null object or list is written as
 * WriteNull2 in its place, while a null property is skipped, so a reader sees a null marker in one
 * case and a missing part in the other. Every string passes through the XmlEntityEscaper
 * converter's ConvertBack before WriteValue6, and whole numbers go out through WriteValue4.
 */
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// All methods are static and share nothing but the writer passed in, so the writer's current
    /// position is the only state a caller has to respect between calls.
    /// </summary>
    internal class WorksheetControlSerializer
    {
        /// <summary>
        /// Writes one OptionGroup, with Name under n_ and Options, a list of ControlGroup, under
        /// c_. WriteFormControls also calls this for each item, so ControlSet entries come through
        /// here too.
        /// </summary>
        public static void WriteFormControl(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup value)
        {
            // A null group is written as a null marker rather than skipped, so a list that
            // contains it keeps the same number of entries.
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Name != null)
            {
                // The part name has to be written before its value, because WriteStartPart names
                // the slot that the following WriteValue6 or nested write fills.
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Options != null)
            {
                // The child list is written last, after all scalar parts, which is the order every
                // object writer in this class follows.
                writer.WriteStartPart("c_");
                WriteObjectControls(writer, value.Options);
            }
            // Closes the element opened above; every early return happens before
            // WriteStartElement, so start and end always pair up.
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a ControlGroup, with Name under n_ and its Panel list under c_ through
        /// WritePanels.
        /// </summary>
        private static void WriteControlGroup(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Name != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Controls != null)
            {
                writer.WriteStartPart("c_");
                WritePanels(writer, value.Controls);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a ControlSet. Its Label goes under n_, the part name other types use for their
        /// first string, and its Entries, a list of OptionGroup, go under c_ through
        /// WriteFormControls, which calls back into WriteFormControl.
        /// </summary>
        private static void WriteControlSet(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlSet value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Label != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            if (value.Entries != null)
            {
                writer.WriteStartPart("c_");
                WriteFormControls(writer, value.Entries);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a Placement2 with up to five parts in a fixed order: Id as n_, Anchor as shapeId,
        /// Caption as name, Tag as r:id, then the Appearance list as c_. For example, a placement
        /// with only Caption set yields an element with the single part name.
        /// </summary>
        private static void WritePlacement(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Placement2 value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Id != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Id));
            }
            if (value.Anchor != null)
            {
                // Anchor is an IntegerValue rather than a string, so it goes through
                // WriteIntegerValue, which writes a number, text or null depending on which of its
                // members is set.
                writer.WriteStartPart("shapeId");
                WriteIntegerValue(writer, value.Anchor);
            }
            if (value.Caption != null)
            {
                writer.WriteStartPart("name");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            if (value.Tag != null)
            {
                writer.WriteStartPart("r:id");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
            }
            if (value.Children != null)
            {
                writer.WriteStartPart("c_");
                WriteAppearances(writer, value.Children);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes an Appearance, whose string properties land under part names other than the
        /// property names: Key as n_, Value as defaultSize, Format as autoPict, Style as print,
        /// Font as locked and Color as disabled. Parts then follows under c_ as a GridRegion list.
        /// Shape2 and Choice use the same part names for the same properties.
        /// </summary>
        private static void WriteAppearance(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Key != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Key));
            }
            if (value.Value != null)
            {
                writer.WriteStartPart("defaultSize");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
            }
            if (value.Format != null)
            {
                writer.WriteStartPart("autoPict");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Format));
            }
            if (value.Style != null)
            {
                writer.WriteStartPart("print");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
            }
            if (value.Font != null)
            {
                writer.WriteStartPart("locked");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
            }
            if (value.Color != null)
            {
                writer.WriteStartPart("disabled");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
            }
            if (value.Parts != null)
            {
                writer.WriteStartPart("c_");
                WriteGridRegions(writer, value.Parts);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a GridRegion, with Row as n_, Column as moveWithCells, Size as sizeWithCells,
        /// then its GridCell list under c_. Cell2 reuses these part names for its Column and Size.
        /// </summary>
        private static void WriteGridRegion(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Row != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Row));
            }
            if (value.Column != null)
            {
                writer.WriteStartPart("moveWithCells");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Column));
            }
            if (value.Size != null)
            {
                writer.WriteStartPart("sizeWithCells");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Size));
            }
            if (value.Cells != null)
            {
                writer.WriteStartPart("c_");
                WriteGridCells(writer, value.Cells);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a GridCell, with Text as n_ and its CellValue2 list under c_; those items in turn
        /// hold IntegerValue lists.
        /// </summary>
        private static void WriteGridCell(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Text != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
            }
            if (value.Values != null)
            {
                writer.WriteStartPart("c_");
                WriteCellValues(writer, value.Values);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a CellValue2, with Content as n_ and Anchors, a list of IntegerValue, under c_.
        /// This is the deepest element level of the branch that starts at WritePlacement.
        /// </summary>
        private static void WriteCellValue(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2 value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Content != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Content));
            }
            if (value.Anchors != null)
            {
                writer.WriteStartPart("c_");
                WriteIntegerValues(writer, value.Anchors);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a Panel, with Description as n_, Anchor as shapeId, Caption as name, then its
        /// Shape2 list under c_. Unlike Placement2 and Frame2 it writes no r:id part.
        /// </summary>
        private static void WritePanel(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Description != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
            }
            if (value.Anchor != null)
            {
                writer.WriteStartPart("shapeId");
                WriteIntegerValue(writer, value.Anchor);
            }
            if (value.Caption != null)
            {
                writer.WriteStartPart("name");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            if (value.Shapes != null)
            {
                writer.WriteStartPart("c_");
                WriteShapes(writer, value.Shapes);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a Shape2 with the same six string part names as Appearance, Caption taking n_,
        /// followed by its Cell2 list under c_ through WriteCells.
        /// </summary>
        private static void WriteShape(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2 value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Caption != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            if (value.Value != null)
            {
                writer.WriteStartPart("defaultSize");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
            }
            if (value.Format != null)
            {
                writer.WriteStartPart("autoPict");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Format));
            }
            if (value.Style != null)
            {
                writer.WriteStartPart("print");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
            }
            if (value.Font != null)
            {
                writer.WriteStartPart("locked");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
            }
            if (value.Color != null)
            {
                writer.WriteStartPart("disabled");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
            }
            if (value.Items != null)
            {
                writer.WriteStartPart("c_");
                WriteCells(writer, value.Items);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a Cell2, with Label as n_, Column as moveWithCells, Size as sizeWithCells, and
        /// its Frame2 list under c_. WriteClientAnchor also calls this, so a Cell2 can appear again
        /// below its own Choice descendants, and how deep the output goes depends on how deep the
        /// data nests.
        /// </summary>
        private static void WriteCell(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2 value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Label != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            if (value.Column != null)
            {
                writer.WriteStartPart("moveWithCells");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Column));
            }
            if (value.Size != null)
            {
                writer.WriteStartPart("sizeWithCells");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Size));
            }
            if (value.Entries != null)
            {
                writer.WriteStartPart("c_");
                WriteFrames(writer, value.Entries);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a Frame2, with Tag as n_, Anchor as shapeId, Caption as name, Text as r:id, then
        /// its Choice list under c_.
        /// </summary>
        private static void WriteFrame(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2 value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Tag != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
            }
            if (value.Anchor != null)
            {
                writer.WriteStartPart("shapeId");
                WriteIntegerValue(writer, value.Anchor);
            }
            if (value.Caption != null)
            {
                writer.WriteStartPart("name");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            if (value.Text != null)
            {
                writer.WriteStartPart("r:id");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
            }
            if (value.Choices != null)
            {
                writer.WriteStartPart("c_");
                WriteChoices(writer, value.Choices);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a Choice with the Appearance part layout (Name as n_, then defaultSize, autoPict,
        /// print, locked, disabled) and its ClientAnchor list under c_.
        /// </summary>
        private static void WriteChoice(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartElement();
            if (value.Name != null)
            {
                writer.WriteStartPart("n_");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Value != null)
            {
                writer.WriteStartPart("defaultSize");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
            }
            if (value.Format != null)
            {
                writer.WriteStartPart("autoPict");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Format));
            }
            if (value.Style != null)
            {
                writer.WriteStartPart("print");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
            }
            if (value.Font != null)
            {
                writer.WriteStartPart("locked");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
            }
            if (value.Color != null)
            {
                writer.WriteStartPart("disabled");
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
            }
            if (value.Anchors != null)
            {
                writer.WriteStartPart("c_");
                WriteClientAnchors(writer, value.Anchors);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Public list writer for ControlGroup items, used by WriteFormControl and callable on its
        /// own. It wraps the items between WriteStartChildren and WriteEndChildren. An empty list
        /// still writes that pair with nothing inside, which differs from the single null marker
        /// written for a null list.
        /// </summary>
        public static void WriteObjectControls(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            // Items are written in list order, and null items become null markers, so each item
            // keeps its index in the output.
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup item in values)
            {
                WorksheetControlSerializer.WriteControlGroup(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Same list shape as WriteObjectControls, for the Panel items of ControlGroup.Controls.
        /// </summary>
        private static void WritePanels(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel item in values)
            {
                WritePanel(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists OptionGroup items for ControlSet.Entries, each through the public
        /// WriteFormControl.
        /// </summary>
        private static void WriteFormControls(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup item in values)
            {
                WorksheetControlSerializer.WriteFormControl(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists Appearance items for Placement2.Children.
        /// </summary>
        private static void WriteAppearances(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance item in values)
            {
                WriteAppearance(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists GridRegion items for Appearance.Parts.
        /// </summary>
        private static void WriteGridRegions(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion item in values)
            {
                WriteGridRegion(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists GridCell items for GridRegion.Cells.
        /// </summary>
        private static void WriteGridCells(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell item in values)
            {
                WriteGridCell(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists CellValue2 items for GridCell.Values.
        /// </summary>
        private static void WriteCellValues(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2 item in values)
            {
                WriteCellValue(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists IntegerValue items for CellValue2.Anchors. Each item is a bare value or a null
        /// marker with no element around it, since WriteIntegerValue never calls WriteStartElement.
        /// </summary>
        private static void WriteIntegerValues(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<IntegerValue> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (IntegerValue item in values)
            {
                WriteIntegerValue(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists Shape2 items for Panel.Shapes.
        /// </summary>
        private static void WriteShapes(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2 item in values)
            {
                WriteShape(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists Cell2 items for Shape2.Items.
        /// </summary>
        private static void WriteCells(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2 item in values)
            {
                WriteCell(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists Frame2 items for Cell2.Entries.
        /// </summary>
        private static void WriteFrames(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2 item in values)
            {
                WriteFrame(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists Choice items for Frame2.Choices.
        /// </summary>
        private static void WriteChoices(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice item in values)
            {
                WriteChoice(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Lists ClientAnchor items for Choice.Anchors; each item may come out as a full Cell2
        /// element, a number, text or a null marker.
        /// </summary>
        private static void WriteClientAnchors(XmlWriterBase writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor> values)
        {
            if (values == null)
            {
                writer.WriteNull2();
                return;
            }
            writer.WriteStartChildren();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor item in values)
            {
                WriteClientAnchor(writer, item);
            }
            writer.WriteEndChildren();
        }
        /// <summary>
        /// Writes an IntegerValue as one scalar, not an element, using the first form that is
        /// present: LongValue as a number, else TextValue as converted text, else a null marker.
        /// With LongValue 7 and TextValue "x" both set, only 7 is written; with LongValue empty and
        /// TextValue "x", the text "x" is written.
        /// </summary>
        private static void WriteIntegerValue(XmlWriterBase writer, IntegerValue value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            // The numeric form is checked first, so TextValue is ignored whenever LongValue has a
            // value.
            if (value.LongValue.HasValue)
            {
                writer.WriteValue4(value.LongValue.Value);
                return;
            }
            if (value.TextValue != null)
            {
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            // Neither form is set, so the output is the same as for a null IntegerValue, and a
            // reader cannot tell the two cases apart.
            writer.WriteNull2();
        }
        /// <summary>
        /// Writes a ClientAnchor as the first form that is set, checked in the order Cell,
        /// LongValue, TextValue. An anchor with both Cell and LongValue set writes only the Cell2
        /// element.
        /// </summary>
        private static void WriteClientAnchor(XmlWriterBase writer, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor value)
        {
            if (value == null)
            {
                writer.WriteNull2();
                return;
            }
            if (value.Cell != null)
            {
                // Recurses into WriteCell, which writes a full element with its own Frame2 list,
                // so a single anchor can open a whole further subtree.
                WriteCell(writer, value.Cell);
                return;
            }
            if (value.LongValue.HasValue)
            {
                writer.WriteValue4(value.LongValue.Value);
                return;
            }
            if (value.TextValue != null)
            {
                writer.WriteValue6(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            // None of the three forms is set, so the anchor becomes a null marker, just like a
            // null anchor.
            writer.WriteNull2();
        }
    }
}
