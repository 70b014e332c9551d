/*
 * Serializes a nested tree of worksheet control objects to JSON through a Newtonsoft JsonWriter.
 * The public entry is WriteControlGroup, and the writing descends through the OptionGroup,
 * ControlGroup, Panel, Shape2, Cell2, Frame2, Choice and ClientAnchor levels. Each object puts its
 * text under the key "n_" and its child list under "c_", and other members go to fixed keys that
 * differ from their member names. Each child list goes to a matching list writer, which emits a
 * JSON array and calls the element writer per item. A ClientAnchor may hold a Cell2, which loops
 * the descent back to the cell level, so the depth follows the data.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.WorksheetControls;

using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Holds no state: every method works only through the JsonWriter argument, which the caller
    /// owns and must leave at a position where a value may be written.
    /// </summary>
    internal class WorksheetControlsJsonWriter
    {
        /// <summary>
        /// A null group writes a single JSON null and returns, so the caller must already be where
        /// a value is allowed, such as after a property name or inside an array; otherwise the
        /// output has the form {"n_":"...","c_":[...]}.
        /// </summary>
        public static void WriteControlGroup(JsonWriter writer, OptionGroup value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            // Every path that opens an object closes it at the end of the same method, so the
            // writer's nesting is balanced again when control returns to the parent writer.
            writer.WriteStartObject();
            bool flag2 = value.Name != null;
            if (flag2) {
                writer.WritePropertyName("n_");
                // The name is run through ConvertBack before writing; like every string value in
                // this class, the raw member value is never written directly.
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            // The "c_" key is written only when the list exists, so WriteGroups is reached from
            // here with a non-null list; an empty list gives "c_":[].
            bool flag3 = value.Options != null;
            if (flag3) {
                writer.WritePropertyName("c_");
                WriteGroups(writer, value.Options);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes one element of an OptionGroup's "c_" array; a null element becomes null in the
        /// array rather than being skipped, so array positions match list indexes.
        /// </summary>
        private static void WriteGroup(JsonWriter writer, ControlGroup value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            bool flag2 = value.Name != null;
            if (flag2) {
                writer.WritePropertyName("n_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            bool flag3 = value.Controls != null;
            if (flag3) {
                writer.WritePropertyName("c_");
                WritePanels(writer, value.Controls);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Panel writes Description to "n_", Anchor to "shapeId", Caption to "name" and Shapes to
        /// "c_", in that order, leaving out any member that is null.
        /// </summary>
        private static void WritePanel(JsonWriter writer, Panel value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            bool flag2 = value.Description != null;
            if (flag2) {
                writer.WritePropertyName("n_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
            }
            bool flag3 = value.Anchor != null;
            if (flag3) {
                // The "shapeId" key is written before WriteIntegerValue runs, so an Anchor object
                // holding neither a number nor text still produces "shapeId":null instead of
                // dropping the key.
                writer.WritePropertyName("shapeId");
                WriteIntegerValue(writer, value.Anchor);
            }
            bool flag4 = value.Caption != null;
            if (flag4) {
                writer.WritePropertyName("name");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            bool flag5 = value.Shapes != null;
            if (flag5) {
                writer.WritePropertyName("c_");
                WriteShapes(writer, value.Shapes);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Shape2 maps Caption, Value, Format, Style, Font and Color to "n_", "defaultSize",
        /// "autoPict", "print", "locked" and "disabled", each written as a converted string only
        /// when not null, and its Items become the "c_" array of cells.
        /// </summary>
        private static void WriteShape(JsonWriter writer, Shape2 value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            bool flag2 = value.Caption != null;
            if (flag2) {
                writer.WritePropertyName("n_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            bool flag3 = value.Value != null;
            if (flag3) {
                writer.WritePropertyName("defaultSize");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
            }
            bool flag4 = value.Format != null;
            if (flag4) {
                writer.WritePropertyName("autoPict");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Format));
            }
            bool flag5 = value.Style != null;
            if (flag5) {
                writer.WritePropertyName("print");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
            }
            bool flag6 = value.Font != null;
            if (flag6) {
                writer.WritePropertyName("locked");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
            }
            bool flag7 = value.Color != null;
            if (flag7) {
                writer.WritePropertyName("disabled");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
            }
            bool flag8 = value.Items != null;
            if (flag8) {
                writer.WritePropertyName("c_");
                // Shape items descend to the cell level, the same cell writer that WriteAnchor
                // also reaches.
                WriteCells(writer, value.Items);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Cell2 writes Label, Column and Size as "n_", "moveWithCells" and "sizeWithCells", then
        /// its Entries as a frame array. Because it is reached both from shapes and from anchors,
        /// this is where the recursion re-enters.
        /// </summary>
        private static void WriteCell(JsonWriter writer, Cell2 value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            bool flag2 = value.Label != null;
            if (flag2) {
                writer.WritePropertyName("n_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            bool flag3 = value.Column != null;
            if (flag3) {
                writer.WritePropertyName("moveWithCells");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Column));
            }
            bool flag4 = value.Size != null;
            if (flag4) {
                writer.WritePropertyName("sizeWithCells");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Size));
            }
            bool flag5 = value.Entries != null;
            if (flag5) {
                writer.WritePropertyName("c_");
                WriteFrames(writer, value.Entries);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Frame2 uses the same "n_", "shapeId" and "name" layout as Panel, with its Anchor going
        /// through WriteIntegerValue in the same way, and adds Text under the key "r:id".
        /// </summary>
        private static void WriteFrame(JsonWriter writer, Frame2 value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            bool flag2 = value.Tag != null;
            if (flag2) {
                writer.WritePropertyName("n_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
            }
            bool flag3 = value.Anchor != null;
            if (flag3) {
                writer.WritePropertyName("shapeId");
                WriteIntegerValue(writer, value.Anchor);
            }
            bool flag4 = value.Caption != null;
            if (flag4) {
                writer.WritePropertyName("name");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            bool flag5 = value.Text != null;
            if (flag5) {
                // The colon is part of an ordinary JSON key string here; the writer escapes
                // nothing about it.
                writer.WritePropertyName("r:id");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
            }
            bool flag6 = value.Choices != null;
            if (flag6) {
                writer.WritePropertyName("c_");
                WriteChoices(writer, value.Choices);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Choice writes the same six string keys as WriteShape, in the same order, but its "c_"
        /// children are ClientAnchor values rather than cells.
        /// </summary>
        private static void WriteChoice(JsonWriter writer, Choice value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            bool flag2 = value.Name != null;
            if (flag2) {
                writer.WritePropertyName("n_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            bool flag3 = value.Value != null;
            if (flag3) {
                writer.WritePropertyName("defaultSize");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
            }
            bool flag4 = value.Format != null;
            if (flag4) {
                writer.WritePropertyName("autoPict");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Format));
            }
            bool flag5 = value.Style != null;
            if (flag5) {
                writer.WritePropertyName("print");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
            }
            bool flag6 = value.Font != null;
            if (flag6) {
                writer.WritePropertyName("locked");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
            }
            bool flag7 = value.Color != null;
            if (flag7) {
                writer.WritePropertyName("disabled");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
            }
            bool flag8 = value.Anchors != null;
            if (flag8) {
                writer.WritePropertyName("c_");
                WriteAnchors(writer, value.Anchors);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// All seven list writers share one shape: a null list gives null, and otherwise they write
        /// a start array, one element-writer call per item in list order, and an end array.
        /// </summary>
        private static void WriteGroups(JsonWriter writer, IReadOnlyList<ControlGroup> value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ControlGroup group in value) {
                WriteGroup(writer, group);
            }
            writer.WriteEndArray();
        }
        /// <summary>
        /// Produces the "c_" array of a ControlGroup, one Panel object or null per entry.
        /// </summary>
        private static void WritePanels(JsonWriter writer, IReadOnlyList<Panel> value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Panel panel in value) {
                WritePanel(writer, panel);
            }
            writer.WriteEndArray();
        }
        /// <summary>
        /// Produces the "c_" array of a Panel, one Shape2 object or null per entry.
        /// </summary>
        private static void WriteShapes(JsonWriter writer, IReadOnlyList<Shape2> value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Shape2 shape in value) {
                WriteShape(writer, shape);
            }
            writer.WriteEndArray();
        }
        /// <summary>
        /// Produces the "c_" array of a Shape2, one Cell2 object or null per entry.
        /// </summary>
        private static void WriteCells(JsonWriter writer, IReadOnlyList<Cell2> value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Cell2 cell in value) {
                WriteCell(writer, cell);
            }
            writer.WriteEndArray();
        }
        /// <summary>
        /// Produces the "c_" array of a Cell2, one Frame2 object or null per entry.
        /// </summary>
        private static void WriteFrames(JsonWriter writer, IReadOnlyList<Frame2> value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Frame2 frame in value) {
                WriteFrame(writer, frame);
            }
            writer.WriteEndArray();
        }
        /// <summary>
        /// Produces the "c_" array of a Frame2, one Choice object or null per entry.
        /// </summary>
        private static void WriteChoices(JsonWriter writer, IReadOnlyList<Choice> value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Choice choice in value) {
                WriteChoice(writer, choice);
            }
            writer.WriteEndArray();
        }
        /// <summary>
        /// Unlike the other lists, the elements here may come out as objects, numbers or strings
        /// depending on each anchor, so one array can mix types, for example [{"n_":"a"},3,"x"].
        /// </summary>
        private static void WriteAnchors(JsonWriter writer, IReadOnlyList<ClientAnchor> value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ClientAnchor anchor in value) {
                WriteAnchor(writer, anchor);
            }
            writer.WriteEndArray();
        }
        /// <summary>
        /// Writes a scalar, not an object, and LongValue wins over TextValue. With LongValue 5 and
        /// TextValue "7" it writes 5. With LongValue null and TextValue "7" it writes the converted
        /// string "7". With both null it writes null.
        /// </summary>
        private static void WriteIntegerValue(JsonWriter writer, IntegerValue value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            var num = value.LongValue;
            bool flag2 = num.HasValue;
            if (flag2) {
                // num is a nullable long that has a value here, so it comes out as a JSON integer
                // rather than a string.
                writer.WriteValue(num);
                return;
            }
            bool flag3 = value.TextValue != null;
            if (flag3) {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            // Reached when the object exists but carries neither form; it still emits a token so
            // the preceding property name has a value.
            writer.WriteNull();
        }
        /// <summary>
        /// Takes the first form present: Cell, then LongValue, then TextValue, then null. A Cell is
        /// written as a full cell object and the method returns, so any number or text on the same
        /// anchor is not written.
        /// </summary>
        private static void WriteAnchor(JsonWriter writer, ClientAnchor value) {
            bool flag = value == null;
            if (flag) {
                writer.WriteNull();
                return;
            }
            bool flag2 = value.Cell != null;
            if (flag2) {
                // Goes back to the cell writer, whose Entries lead through frames and choices to
                // anchors again, so the nesting depth is set only by how deep the data goes.
                WriteCell(writer, value.Cell);
                return;
            }
            var num = value.LongValue;
            bool flag3 = num.HasValue;
            if (flag3) {
                writer.WriteValue(num);
                return;
            }
            bool flag4 = value.TextValue != null;
            if (flag4) {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            // As in WriteIntegerValue, every path writes exactly one token, which keeps the anchor
            // array's element count equal to the list's count.
            writer.WriteNull();
        }
    }
}
