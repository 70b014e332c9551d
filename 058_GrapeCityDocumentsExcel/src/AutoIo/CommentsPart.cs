/*
 * Maps a workbook's comments part to and from JSON. Write parses JSON text from a stream into the
 * Comments property, and Read serializes that property back to a stream. ConfigureSteps adds a
 * string rewriter ahead of the base steps. ApplyConfiguration registers each comment model type
 * with a schema name and the JSON keys of its members. Read uses whatever Write or the setter last
 * stored.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
    // Inside the namespace, so this part's models win over the Excel types of the same names.
    using GrapeCity.Documents.Excel.AutoIo.Comments;

    using CommentOptions = GrapeCity.Documents.Excel.AutoIo.Comments.CommentOptions; // the outer namespace holds this name too: the one this file means
    /// <summary>
    /// Derives from SourceGenerator and overrides its stream hooks and two configuration hooks; the
    /// only state is the one CommentSheet held in the field below.
    /// </summary>
    internal class CommentsPart : SourceGenerator
    {
        /// <summary>
        /// Set by Write or by the property setter, and read by Read; it stays null until one of
        /// these runs.
        /// </summary>
        private CommentSheet comments;

        /// <summary>
        /// Plain pass-through to the field, with no validation or copying, so callers share the
        /// same CommentSheet instance with this part.
        /// </summary>
        public CommentSheet Comments
        {
            get
            {
                return comments;
            }
            set
            {
                comments = value;
            }
        }

        /// <summary>
        /// Folder name this part reports to its base class.
        /// </summary>
        public override string FolderName => "Comments";

        /// <summary>
        /// Despite its name, this deserializes: it reads JSON from the stream and replaces Comments
        /// with the result.
        /// </summary>
        public override void Write(Stream a)
        {
            // Disposing the JsonTextReader also closes the StreamReader and the stream passed in,
            // because Json.NET's CloseInput defaults to true, so the caller cannot reuse the
            // stream afterwards.
            using (var reader = new JsonTextReader(new StreamReader(a)))
            {
                // Keeps date-like strings such as "2020-01-01T00:00:00" as plain strings instead
                // of turning them into DateTime tokens, so the text reaches the loader unchanged.
                reader.DateParseHandling = DateParseHandling.None;
                // A new UnknownValueHandler is created on every call, so no handler state carries
                // over between loads.
                Comments = CommentsJsonLoader.ReadCommentsPart(reader, new UnknownValueHandler());
            }
        }

        /// <summary>
        /// Despite its name, this serializes: it writes the current Comments as JSON to the stream;
        /// if nothing has been stored yet, the serializer receives null.
        /// </summary>
        public override void Read(Stream a)
        {
            // Disposing the writer flushes the buffered JSON and, since CloseOutput defaults to
            // true, also closes the stream passed in.
            using (var writer = new JsonTextWriter(new StreamWriter(a)))
            {
                CommentJsonSerializer.WriteCommentThread(writer, Comments);
            }
        }

        /// <summary>
        /// Adds the rewriter before calling the base method, so it sits in Definitions ahead of
        /// anything the base adds there.
        /// </summary>
        protected override void ConfigureSteps(MetadataBuilder a)
        {
            a.Definitions.Add(new StringPropertyRewriter());
            base.ConfigureSteps(a);
        }

        /// <summary>
        /// Each AddEntity call pairs a model type with a schema type name through Named, and each
        /// member with its JSON key through Name. Required and Optional map single values, while
        /// Many and RequiredMany map lists. The key "n_" carries a name string and "c_" carries
        /// child items.
        /// </summary>
        protected override void ApplyConfiguration(ModelBuilder a)
        {
            // Root entity: the Comments property of this part holds a CommentSheet, whose "c_"
            // list holds CommentEntry items.
            a.AddEntity<CommentSheet>(m =>
            {
                m.Named("CT_Comments");
                m.Required<string>(e => e.Author).Name("n_");
                m.Many<CommentEntry>(e => e.Comments).Name("c_");
            });
            a.AddEntity<CommentAuthorGroup>(m =>
            {
                m.Named("CT_Authors");
                m.Required<string>(e => e.Author).Name("n_");
                m.Many<CommentBody>(e => e.Comments).Name("c_");
            });
            a.AddEntity<CommentBody>(m =>
            {
                m.Named("CT_Author");
                m.Required<string>(e => e.Text).Name("n_");
                m.RequiredMany<string>(e => e.Lines).Name("c_");
            });
            a.AddEntity<CommentGroup>(m =>
            {
                m.Named("CT_CommentList");
                m.Required<string>(e => e.Name).Name("n_");
                m.Many<CommentItem>(e => e.Items).Name("c_");
            });
            a.AddEntity<CommentItem>(m =>
            {
                m.Named("CT_Comment");
                m.Required<string>(e => e.Id).Name("n_");
                m.Required<string>(e => e.Author).Name("ref");
                // Each Configure block lists the JSON token kinds the member accepts, mapping each
                // kind to a member of the value type. Here an integer token fills LongValue and a
                // string token fills TextValue, so both 5 and "5" are accepted.
                m.Optional<IntegerValue>(e => e.Created).Name("authorId").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                // The pattern takes only uppercase hex digits inside braces, e.g.
                // "{0A1B2C3D-0000-4E5F-8A9B-0123456789AB}"; the same value in lowercase or without
                // braces does not match.
                m.Required<string>(e => e.Text).Name("guid").Pattern("\\{[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}\\}");
                m.Optional<IntegerValue>(e => e.Modified).Name("shapeId").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                m.Many<CommentReply>(e => e.Replies).Name("c_");
                // The "lossless" key points to the CommentOptions entity configured further down.
                m.Optional<CommentOptions>(e => e.Options).Name("lossless");
            });
            a.AddEntity<CommentReply>(m =>
            {
                // Named is given an empty string here and again for CommentTags, unlike the other
                // entities, which get a "CT_" name.
                m.Named("");
                m.Required<string>(e => e.Author).Name("n_");
                m.Many<ReplyPart>(e => e.Parts).Name("c_");
            });
            a.AddEntity<CommentTags>(m =>
            {
                m.Named("");
                m.Required<string>(e => e.Label).Name("n_");
                m.RequiredMany<string>(e => e.Values).Name("c_");
            });
            a.AddEntity<CommentSection>(m =>
            {
                m.Named("CT_RElt");
                m.Required<string>(e => e.Title).Name("n_");
                m.Many<CommentBlock>(e => e.Blocks).Name("c_");
            });
            a.AddEntity<CommentNoteList>(m =>
            {
                m.Named("CT_RPrElt");
                m.Required<string>(e => e.Title).Name("n_");
                m.Many<CommentNoteInfo>(e => e.Notes).Name("c_");
            });
            a.AddEntity<NoteAuthor>(m =>
            {
                m.Named("CT_FontName");
                m.Required<string>(e => e.Name).Name("n_");
                m.Required<string>(e => e.Value).Name("val");
            });
            a.AddEntity<NoteColorInfo>(m =>
            {
                m.Named("CT_IntProperty");
                m.Required<string>(e => e.Label).Name("n_");
                m.Optional<IntegerValue>(e => e.Color).Name("val").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
            });
            a.AddEntity<NoteInitials>(m =>
            {
                m.Named("CT_BooleanProperty");
                m.Required<string>(e => e.Initials).Name("n_");
                // EnumType limits "val" to the strings "1" or "0", and Default supplies "1".
                m.Required<string>(e => e.Marker).Name("val").EnumType(new object[] { "1", "0" }).Default("1");
            });
            a.AddEntity<NoteStyle>(m =>
            {
                m.Named("CT_Color");
                m.Required<string>(e => e.Caption).Name("n_");
                // Here "auto" has the same "1"/"0" list but no Default, unlike NoteInitials above.
                m.Required<string>(e => e.Label).Name("auto").EnumType(new object[] { "1", "0" });
                m.Optional<IntegerValue>(e => e.Color).Name("indexed").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                // The pattern accepts hex digits in either case, e.g. "FF00aa", but no other
                // characters, so "#FF00AA" fails because of the '#'.
                m.Required<string>(e => e.Size).Name("rgb").Pattern("^[0-9a-fA-F]*$");
                m.Optional<IntegerValue>(e => e.Border).Name("theme").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                // "tint" accepts a float token as DoubleValue or a string as TextValue, and falls
                // back to the text "0.0" when absent.
                m.Optional<DoubleOrTextValue>(e => e.Fill).Name("tint").Configure(t =>
                {
                    t.AddToken(JTokenType.Float).Required<double?>(v => v.DoubleValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                }).Default("0.0");
            });
            a.AddEntity<NoteFlags>(m =>
            {
                m.Named("CT_FontSize");
                m.Required<string>(e => e.Label).Name("n_");
                m.Optional<DoubleOrTextValue>(e => e.Flags).Name("val").Configure(t =>
                {
                    t.AddToken(JTokenType.Float).Required<double?>(v => v.DoubleValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
            });
            a.AddEntity<NoteRange>(m =>
            {
                m.Named("CT_UnderlineProperty");
                m.Required<string>(e => e.Start).Name("n_");
                // Five allowed strings, with "single" as the default.
                m.Required<string>(e => e.End).Name("val").EnumType(new object[] { "single", "double", "singleAccounting", "doubleAccounting", "none" }).Default("single");
            });
            a.AddEntity<NoteExtent>(m =>
            {
                m.Named("CT_VerticalAlignFontProperty");
                m.Required<string>(e => e.Kind).Name("n_");
                m.Required<string>(e => e.Value).Name("val").EnumType(new object[] { "baseline", "superscript", "subscript" });
            });
            // No Named call, unlike most entities above; the member set matches NoteStyle's and
            // then adds "n_" and a "val" timing value.
            a.AddEntity<CommentNoteInfo>(m =>
            {
                m.Required<string>(e => e.Label).Name("auto").EnumType(new object[] { "1", "0" });
                m.Optional<IntegerValue>(e => e.Color).Name("indexed").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                m.Required<string>(e => e.Size).Name("rgb").Pattern("^[0-9a-fA-F]*$");
                m.Optional<IntegerValue>(e => e.Border).Name("theme").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                m.Optional<DoubleOrTextValue>(e => e.Fill).Name("tint").Configure(t =>
                {
                    t.AddToken(JTokenType.Float).Required<double?>(v => v.DoubleValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                }).Default("0.0");
                m.Required<string>(e => e.Text).Name("n_");
                // "val" accepts three token kinds here: a string goes to Origin, a float to Scale,
                // and an integer to Duration.
                m.Optional<CommentTiming>(e => e.Timing).Name("val").Configure(t =>
                {
                    t.AddToken(JTokenType.String).Required<string>(v => v.Origin);
                    t.AddToken(JTokenType.Float).Required<double?>(v => v.Scale);
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.Duration);
                });
            });
            // Each "c_" item may be a JSON object, read as a CommentBody2 into Body, or a string,
            // read into Text; CommentThread below uses the same rule for its entries.
            a.AddEntity<CommentBlock>(m =>
            {
                m.Many<CommentEntry2>(e => e.Segments).Name("c_").Configure(t =>
                {
                    t.AddToken(JTokenType.Object).Optional<CommentBody2>(v => v.Body);
                    t.AddToken(JTokenType.String).Required<string>(v => v.Text);
                });
                m.Required<string>(e => e.Marker).Name("n_");
            });
            a.AddEntity<ReplyPart>(m =>
            {
                // Here a string fills Name and an object becomes a nested CommentThread, so reply
                // parts can contain further threads.
                m.Many<CommentSet>(e => e.Runs).Name("c_").Configure(t =>
                {
                    t.AddToken(JTokenType.String).Required<string>(v => v.Name);
                    t.AddToken(JTokenType.Object).Optional<CommentThread>(v => v.Thread);
                });
                m.Required<string>(e => e.Kind).Name("n_");
            });
            // Each "c_" item is a CommentAnchor, configured at the end of this method.
            a.AddEntity<CommentEntry>(m =>
            {
                m.Many<CommentAnchor>(e => e.Runs).Name("c_");
                m.Required<string>(e => e.Text).Name("n_");
            });
            a.AddEntity<CommentOptions>(m =>
            {
                m.Named("CT_Lossless_Comment");
                // showShadow is Required but has a Default of false; the other four options have
                // no default.
                m.Required<bool?>(e => e.Visible).Name("showShadow").Default(false);
                m.Required<double?>(e => e.Opacity).Name("indicatorSize");
                m.Required<string>(e => e.Placement).Name("indicatorColor");
                m.Required<bool?>(e => e.Locked).Name("ignoreDefaultLocation");
                m.Required<int?>(e => e.ZOrder).Name("commentState");
                // Called after all five properties are mapped, through the static helper rather
                // than as an extension call.
                TypeExclusionExtensions.ExcludeTypeOf<CommentOptions>(m);
            });
            // Same member layout as CommentNoteInfo, but for the members Title, TitleColor,
            // Caption, CaptionColor, Emphasis, Note and Visual.
            a.AddEntity<CommentBody2>(m =>
            {
                m.Required<string>(e => e.Title).Name("auto").EnumType(new object[] { "1", "0" });
                m.Optional<IntegerValue>(e => e.TitleColor).Name("indexed").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                m.Required<string>(e => e.Caption).Name("rgb").Pattern("^[0-9a-fA-F]*$");
                m.Optional<IntegerValue>(e => e.CaptionColor).Name("theme").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                m.Optional<DoubleOrTextValue>(e => e.Emphasis).Name("tint").Configure(t =>
                {
                    t.AddToken(JTokenType.Float).Required<double?>(v => v.DoubleValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                }).Default("0.0");
                m.Required<string>(e => e.Note).Name("n_");
                m.Optional<CommentTiming>(e => e.Visual).Name("val").Configure(t =>
                {
                    t.AddToken(JTokenType.String).Required<string>(v => v.Origin);
                    t.AddToken(JTokenType.Float).Required<double?>(v => v.Scale);
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.Duration);
                });
            });
            // Entries share the object-or-string token rule used by CommentBlock.Segments.
            a.AddEntity<CommentThread>(m =>
            {
                m.Many<CommentEntry2>(e => e.Entries).Name("c_").Configure(t =>
                {
                    t.AddToken(JTokenType.Object).Optional<CommentBody2>(v => v.Body);
                    t.AddToken(JTokenType.String).Required<string>(v => v.Text);
                });
                m.Required<string>(e => e.ThreadId).Name("n_");
            });
            // Uses the same keys and GUID pattern as CommentItem ("ref", "authorId", "guid",
            // "shapeId", "lossless"), but maps them onto differently named members.
            a.AddEntity<CommentAnchor>(m =>
            {
                m.Required<string>(e => e.FontName).Name("ref");
                m.Optional<IntegerValue>(e => e.FontColor).Name("authorId").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                m.Required<string>(e => e.Alignment).Name("guid").Pattern("\\{[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}\\}");
                m.Optional<IntegerValue>(e => e.BackColor).Name("shapeId").Configure(t =>
                {
                    t.AddToken(JTokenType.Integer).Required<long?>(v => v.LongValue);
                    t.AddToken(JTokenType.String).Required<string>(v => v.TextValue);
                });
                m.Optional<CommentOptions>(e => e.Size).Name("lossless");
                // A string item fills Text and an object item becomes a CommentReply in Author, so
                // a note list can mix plain strings and reply objects.
                m.Many<CommentNote>(e => e.Notes).Name("c_").Configure(t =>
                {
                    t.AddToken(JTokenType.String).Required<string>(v => v.Text);
                    t.AddToken(JTokenType.Object).Optional<CommentReply>(v => v.Author);
                });
                m.Required<string>(e => e.AnchorId).Name("n_");
            });
        }
    }
}
