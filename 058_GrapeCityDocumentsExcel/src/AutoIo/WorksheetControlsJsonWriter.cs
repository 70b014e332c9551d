using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.WorksheetControls;

using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class WorksheetControlsJsonWriter
    {
        /// <summary>
        /// Entry point for one option group. A null group is written as JSON null, so a caller that
        /// has already written a property name still ends up with valid JSON. Each level writes its
        /// own label under "n_" and its children under "c_", in that fixed order. A reader can rely
        /// on these two keys at every depth.
        /// </summary>
        public static void WriteControlGroup(JsonWriter a, OptionGroup b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            // A member that is null is left out of the object entirely. This differs from a null
            // list, which is written as an explicit null.
            a.WriteStartObject();
            bool flag2 = b.Name != null;
            if (flag2) {
                a.WritePropertyName("n_");
                // Every text value goes through the XmlEntityEscaper's ConvertBack before it is
                // written. The same conversion is applied at every level, so output stays
                // consistent across the tree.
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
            }
            bool flag3 = b.Options != null;
            if (flag3) {
                a.WritePropertyName("c_");
                // The Options list has element type ControlGroup, so each option is written as a
                // group.
                WriteGroups(a, b.Options);
            }
            a.WriteEndObject();
        }
        private static void WriteGroup(JsonWriter a, ControlGroup b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartObject();
            bool flag2 = b.Name != null;
            if (flag2) {
                a.WritePropertyName("n_");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
            }
            bool flag3 = b.Controls != null;
            if (flag3) {
                a.WritePropertyName("c_");
                WritePanels(a, b.Controls);
            }
            a.WriteEndObject();
        }
        private static void WritePanel(JsonWriter a, Panel b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartObject();
            bool flag2 = b.Description != null;
            if (flag2) {
                a.WritePropertyName("n_");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Description));
            }
            // The "shapeId" name is written before WriteIntegerValue is called. That method must
            // therefore always write exactly one value, even null, or the JSON is left with a
            // dangling property name.
            bool flag3 = b.Anchor != null;
            if (flag3) {
                a.WritePropertyName("shapeId");
                WriteIntegerValue(a, b.Anchor);
            }
            bool flag4 = b.Caption != null;
            if (flag4) {
                a.WritePropertyName("name");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Caption));
            }
            bool flag5 = b.Shapes != null;
            if (flag5) {
                a.WritePropertyName("c_");
                WriteShapes(a, b.Shapes);
            }
            a.WriteEndObject();
        }
        private static void WriteShape(JsonWriter a, Shape2 b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartObject();
            bool flag2 = b.Caption != null;
            if (flag2) {
                a.WritePropertyName("n_");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Caption));
            }
            // Shape2 and Choice write the same six keys in the same order. Changing the key
            // mapping in one without the other makes the two node kinds read differently.
            bool flag3 = b.Value != null;
            if (flag3) {
                a.WritePropertyName("defaultSize");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Value));
            }
            bool flag4 = b.Format != null;
            if (flag4) {
                a.WritePropertyName("autoPict");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Format));
            }
            bool flag5 = b.Style != null;
            if (flag5) {
                a.WritePropertyName("print");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Style));
            }
            bool flag6 = b.Font != null;
            if (flag6) {
                a.WritePropertyName("locked");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Font));
            }
            bool flag7 = b.Color != null;
            if (flag7) {
                a.WritePropertyName("disabled");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Color));
            }
            bool flag8 = b.Items != null;
            if (flag8) {
                a.WritePropertyName("c_");
                // Cells reached here are written by WriteCell, the same method that writes cells
                // reached through anchors. This lets the tree recurse: cell, frame, choice,
                // anchor, cell. A cycle in the object graph would not terminate.
                WriteCells(a, b.Items);
            }
            a.WriteEndObject();
        }
        private static void WriteCell(JsonWriter a, Cell2 b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartObject();
            bool flag2 = b.Label != null;
            if (flag2) {
                a.WritePropertyName("n_");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Label));
            }
            bool flag3 = b.Column != null;
            if (flag3) {
                a.WritePropertyName("moveWithCells");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Column));
            }
            bool flag4 = b.Size != null;
            if (flag4) {
                a.WritePropertyName("sizeWithCells");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Size));
            }
            bool flag5 = b.Entries != null;
            if (flag5) {
                a.WritePropertyName("c_");
                WriteFrames(a, b.Entries);
            }
            a.WriteEndObject();
        }
        private static void WriteFrame(JsonWriter a, Frame2 b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartObject();
            bool flag2 = b.Tag != null;
            if (flag2) {
                a.WritePropertyName("n_");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Tag));
            }
            bool flag3 = b.Anchor != null;
            if (flag3) {
                a.WritePropertyName("shapeId");
                WriteIntegerValue(a, b.Anchor);
            }
            bool flag4 = b.Caption != null;
            if (flag4) {
                a.WritePropertyName("name");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Caption));
            }
            bool flag5 = b.Text != null;
            if (flag5) {
                // The key "r:id" contains a colon. It is written as a plain JSON property name.
                a.WritePropertyName("r:id");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Text));
            }
            bool flag6 = b.Choices != null;
            if (flag6) {
                a.WritePropertyName("c_");
                WriteChoices(a, b.Choices);
            }
            a.WriteEndObject();
        }
        private static void WriteChoice(JsonWriter a, Choice b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartObject();
            bool flag2 = b.Name != null;
            if (flag2) {
                a.WritePropertyName("n_");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
            }
            bool flag3 = b.Value != null;
            if (flag3) {
                a.WritePropertyName("defaultSize");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Value));
            }
            bool flag4 = b.Format != null;
            if (flag4) {
                a.WritePropertyName("autoPict");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Format));
            }
            bool flag5 = b.Style != null;
            if (flag5) {
                a.WritePropertyName("print");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Style));
            }
            bool flag6 = b.Font != null;
            if (flag6) {
                a.WritePropertyName("locked");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Font));
            }
            bool flag7 = b.Color != null;
            if (flag7) {
                a.WritePropertyName("disabled");
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Color));
            }
            bool flag8 = b.Anchors != null;
            if (flag8) {
                a.WritePropertyName("c_");
                WriteAnchors(a, b.Anchors);
            }
            a.WriteEndObject();
        }
        /// <summary>
        /// Callers check for null before calling, so the null branch only matters for other
        /// callers. Null elements are written as null rather than skipped, which keeps the array
        /// length and positions equal to the source list.
        /// </summary>
        private static void WriteGroups(JsonWriter a, IReadOnlyList<ControlGroup> b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartArray();
            foreach (ControlGroup group in b) {
                WriteGroup(a, group);
            }
            a.WriteEndArray();
        }
        private static void WritePanels(JsonWriter a, IReadOnlyList<Panel> b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartArray();
            foreach (Panel panel in b) {
                WritePanel(a, panel);
            }
            a.WriteEndArray();
        }
        private static void WriteShapes(JsonWriter a, IReadOnlyList<Shape2> b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartArray();
            foreach (Shape2 shape in b) {
                WriteShape(a, shape);
            }
            a.WriteEndArray();
        }
        private static void WriteCells(JsonWriter a, IReadOnlyList<Cell2> b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartArray();
            foreach (Cell2 cell in b) {
                WriteCell(a, cell);
            }
            a.WriteEndArray();
        }
        private static void WriteFrames(JsonWriter a, IReadOnlyList<Frame2> b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartArray();
            foreach (Frame2 frame in b) {
                WriteFrame(a, frame);
            }
            a.WriteEndArray();
        }
        private static void WriteChoices(JsonWriter a, IReadOnlyList<Choice> b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartArray();
            foreach (Choice choice in b) {
                WriteChoice(a, choice);
            }
            a.WriteEndArray();
        }
        private static void WriteAnchors(JsonWriter a, IReadOnlyList<ClientAnchor> b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            a.WriteStartArray();
            foreach (ClientAnchor anchor in b) {
                WriteAnchor(a, anchor);
            }
            a.WriteEndArray();
        }
        /// <summary>
        /// A number takes precedence over text. If both are set, only LongValue is written. If
        /// neither is set, null is written so that the property already named still gets a value.
        /// </summary>
        private static void WriteIntegerValue(JsonWriter a, IntegerValue b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            var num = b.LongValue;
            bool flag2 = num.HasValue;
            if (flag2) {
                // The nullable long is known to have a value here, so it is written as a JSON
                // number, not null.
                a.WriteValue(num);
                return;
            }
            bool flag3 = b.TextValue != null;
            if (flag3) {
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.TextValue));
                return;
            }
            a.WriteNull();
        }
        /// <summary>
        /// An anchor becomes exactly one JSON value, chosen in this order: a cell object, a number,
        /// a string, then null. Elements of an anchors array can therefore mix objects, numbers and
        /// strings. Readers must check each element's type.
        /// </summary>
        private static void WriteAnchor(JsonWriter a, ClientAnchor b) {
            bool flag = b == null;
            if (flag) {
                a.WriteNull();
                return;
            }
            bool flag2 = b.Cell != null;
            if (flag2) {
                // A cell wins over any number or text on the same anchor. Those other values are
                // not written when Cell is set.
                WriteCell(a, b.Cell);
                return;
            }
            var num = b.LongValue;
            bool flag3 = num.HasValue;
            if (flag3) {
                a.WriteValue(num);
                return;
            }
            bool flag4 = b.TextValue != null;
            if (flag4) {
                a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.TextValue));
                return;
            }
            // Reached only when the anchor has no cell, no number and no text. Writing null keeps
            // the enclosing array's element count unchanged.
            a.WriteNull();
        }
    }
}
