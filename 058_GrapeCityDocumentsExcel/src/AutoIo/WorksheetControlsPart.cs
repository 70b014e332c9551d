/*
 * Converts a worksheet's alternate-content controls tree between JSON streams and an in-memory
 * OptionGroup model. Write parses a stream into the content field, and Read serializes that same
 * field back out, so Read relies on an earlier Write having filled it. ApplyConfiguration declares
 * a mapping for each entity type: "n_" holds one name-like property, "c_" holds its child list,
 * and the remaining properties map to attributes such as shapeId, name, r:id and the "1"/"0"
 * flags. ConfigureSteps appends a StringPropertyRewriter to the definitions after the base steps
 * have run.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.WorksheetControls;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using CellValue2 = GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2; // the outer namespace holds this name too: the one this file means
    internal class WorksheetControlsPart : SourceGenerator
    {
        /// <summary>
        /// Set only by Write, where each call replaces the previous tree; until then it is null,
        /// and Read passes whatever it holds straight to the JSON writer.
        /// </summary>
        private OptionGroup content;

        public override string FolderName => "WorksheetControls";

        // As the other parts (CommentsPart, VmlDrawingPart): Write loads the JSON, Read writes it.
        public override void Write(Stream stream)
        {
            // Json.NET closes the wrapped reader, and so the caller's stream, when the
            // JsonTextReader is disposed, because CloseInput defaults to true.
            using (var reader = new JsonTextReader(new StreamReader(stream)))
            {
                // Keeps date-looking strings as plain strings instead of turning them into
                // DateTime values, so their text comes back unchanged when Read writes it out.
                reader.DateParseHandling = DateParseHandling.None;
                // The UnknownValueHandler receives whatever the reader does not map onto the
                // model.
                content = WorksheetControlsReader.ReadAlternateContent(reader, new UnknownValueHandler());
            }
        }

        public override void Read(Stream stream)
        {
            // Disposing the JsonTextWriter flushes the StreamWriter and closes the caller's
            // stream, because CloseOutput defaults to true.
            using (var writer = new JsonTextWriter(new StreamWriter(stream)))
            {
                WorksheetControlsJsonWriter.WriteControlGroup(writer, content);
            }
        }

        protected override void ConfigureSteps(MetadataBuilder a)
        {
            // The base steps run first, so the rewriter is added after any definitions the base
            // class registers.
            base.ConfigureSteps(a);
            a.Definitions.Add(new StringPropertyRewriter());
        }

        protected override void ApplyConfiguration(ModelBuilder a)
        {
            // Each AddEntity call binds a model type to a schema name through Named and lists its
            // properties in order: Required and Optional map single values, and Many maps the "c_"
            // children.
            a.AddEntity<OptionGroup>(m =>
            {
                m.Named("CT_Worksheet_AlternateContent");
                m.Required(e => e.Name).Name("n_");
                m.Many(e => e.Options).Name("c_");
            });

            a.AddEntity<ControlGroup>(m =>
            {
                m.Named("CT_Worksheet_AlternateContent_Choice");
                m.Required(e => e.Name).Name("n_");
                m.Many(e => e.Controls).Name("c_");
            });

            a.AddEntity<ControlSet>(m =>
            {
                m.Named("CT_Controls");
                m.Required(e => e.Label).Name("n_");
                m.Many(e => e.Entries).Name("c_");
            });


            a.AddEntity<Placement2>(m =>
            {
                m.Named("CT_Control");
                m.Required(e => e.Id).Name("n_");
                // shapeId is optional and accepts two token kinds: an integer fills LongValue and
                // a string fills TextValue, so "shapeId": 1025 sets LongValue and "shapeId":
                // "1025" sets TextValue.
                m.Optional(e => e.Anchor).Name("shapeId").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                    t.AddToken(JTokenType.String).Required(e => e.TextValue);
                });
                m.Required(e => e.Caption).Name("name");
                // Placement2 stores r:id in Tag, while Frame2 further down stores the same
                // attribute in Text.
                m.Required(e => e.Tag).Name("r:id");
                m.Many(e => e.Children).Name("c_");
            });


            a.AddEntity<Appearance>(m =>
            {
                m.Named("CT_ControlPr");
                m.Required(e => e.Key).Name("n_");
                // Each flag attribute is declared with the two string values "1" and "0", so the
                // JSON carries these strings rather than true or false.
                m.Required(e => e.Value).Name("defaultSize").EnumType("1","0");
                m.Required(e => e.Format).Name("autoPict").EnumType("1","0");
                m.Required(e => e.Style).Name("print").EnumType("1","0");
                m.Required(e => e.Font).Name("locked").EnumType("1","0");
                m.Required(e => e.Color).Name("disabled").EnumType("1","0");
                m.Many(e => e.Parts).Name("c_");
            });


            a.AddEntity<GridRegion>(m =>
            {
                m.Named("CT_ObjectAnchor");
                m.Required(e => e.Row).Name("n_");
                m.Required(e => e.Column).Name("moveWithCells").EnumType("1","0");
                m.Required(e => e.Size).Name("sizeWithCells").EnumType("1", "0");
                m.Many(e => e.Cells).Name("c_");
            });

            a.AddEntity<GridCell>(m =>
            {
                m.Named("CT_Marker");
                m.Required(e => e.Text).Name("n_");
                m.Many(e => e.Values).Name("c_");
            });

            // This entity and the ones after it are added without a Named schema name, unlike the
            // entities above.
            a.AddEntity<CellValue2>(m =>
            {
                m.Required(e => e.Content).Name("n_");
                // Each entry of the "c_" list may be an integer, bound to LongValue, or a string,
                // bound to TextValue.
                m.Many(e => e.Anchors).Name("c_").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                    t.AddToken(JTokenType.String).Required(e => e.TextValue);
                });
            });


            a.AddEntity<Panel>(m =>
            {
                m.Required(e => e.Description).Name("n_");
                m.Optional(e => e.Anchor).Name("shapeId").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                    t.AddToken(JTokenType.String).Required(e => e.TextValue);
                });
                m.Required(e => e.Caption).Name("name");
                m.Many(e => e.Shapes).Name("c_");
            });

            a.AddEntity<Shape2>(m =>
            {
                m.Required(e => e.Caption).Name("n_");
                m.Required(e => e.Value).Name("defaultSize").EnumType("1", "0");
                m.Required(e => e.Format).Name("autoPict").EnumType("1", "0");
                m.Required(e => e.Style).Name("print").EnumType("1", "0");
                m.Required(e => e.Font).Name("locked").EnumType("1", "0");
                m.Required(e => e.Color).Name("disabled").EnumType("1", "0");
                m.Many(e => e.Items).Name("c_");
            });


            a.AddEntity<Cell2>(m =>
            {
                m.Required(e => e.Label).Name("n_");
                // Uses the same moveWithCells/sizeWithCells pair as GridRegion, but here the name
                // property is Label rather than Row.
                m.Required(e => e.Column).Name("moveWithCells").EnumType("1", "0");
                m.Required(e => e.Size).Name("sizeWithCells").EnumType("1", "0");
                m.Many(e => e.Entries).Name("c_");
            });

            a.AddEntity<Frame2>(m =>
            {
                m.Required(e => e.Tag).Name("n_");
                // Same integer-or-string rule for shapeId as on Placement2 and Panel.
                m.Optional(e => e.Anchor).Name("shapeId").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                    t.AddToken(JTokenType.String).Required(e => e.TextValue);
                });
                m.Required(e => e.Caption).Name("name");
                m.Required(e => e.Text).Name("r:id");
                m.Many(e => e.Choices).Name("c_");
            });

            a.AddEntity<Choice>(m =>
            {
                m.Required(e => e.Name).Name("n_");
                m.Required(e => e.Value).Name("defaultSize").EnumType("1", "0");
                m.Required(e => e.Format).Name("autoPict").EnumType("1", "0");
                m.Required(e => e.Style).Name("print").EnumType("1", "0");
                m.Required(e => e.Font).Name("locked").EnumType("1", "0");
                m.Required(e => e.Color).Name("disabled").EnumType("1", "0");
                m.Many(e => e.Anchors).Name("c_").Configure(t =>
                {
                    // Unlike the other child lists, Choice's children may also be JSON objects,
                    // which bind to the optional Cell, in addition to integer and string tokens.
                    t.AddToken(JTokenType.Object).Optional(e => e.Cell);
                    t.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                    t.AddToken(JTokenType.String).Required(e => e.TextValue);
                });
            });
        }
    }
}
