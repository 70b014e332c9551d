/*
 * Converts a VML drawing object model to and from JSON and declares how each VML type maps onto
 * JSON keys. Write parses a JSON stream into the shared _document field through VmlJsonReader.
 * Read serializes that same field back out through VmlDrawingJsonWriter. Root exposes the field
 * directly, so the model must be loaded by Write or assigned through Root before Read runs.
 * ConfigureSteps adds a StringPropertyRewriter to the builder before deferring to the base class.
 * ApplyConfiguration holds most of the code: one AddEntity registration per VmlDrawing type,
 * binding each property to a named key and, for some lists, to several accepted JSON token kinds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace GrapeCity.Documents.Excel.AutoIo
{
        /// <summary>
        /// Overrides FolderName, Write, Read, ConfigureSteps and ApplyConfiguration from
        /// SourceGenerator, and keeps one drawing model at a time in _document.
        /// </summary>
        internal class VmlDrawingPart : SourceGenerator
        {
            
            /// <summary>
            /// Starts as null and is replaced as a whole by each Write call rather than merged, so
            /// a model held earlier through Root stops being the one Read serializes.
            /// </summary>
            private VmlDrawing.VmlDrawingPart _document;
            /// <summary>
            /// Get and set pass the reference straight through with no copy or check. Changes made
            /// on the returned object therefore show up in the next Read, and assigning null here
            /// leaves Read with nothing loaded.
            /// </summary>
            public VmlDrawing.VmlDrawingPart Root
            {
                get => _document;
                set => _document = value;
            }

            /// <summary>
            /// Constant key for this generator; it returns the same value on every call and does
            /// not depend on _document.
            /// </summary>
            public override string FolderName => "VmlDrawing";

            /// <summary>
            /// Loads rather than emits: it parses JSON from the given stream and stores the result
            /// in _document, discarding whatever model was there before. With the JsonTextReader
            /// default CloseInput, disposing the reader also closes the StreamReader and with it
            /// the caller's stream, so the stream can't be read again after this returns.
            /// </summary>
            public override void Write(Stream stream)
            {
                // DateParseHandling.None keeps date-like strings as plain strings. Without it,
                // Json.NET would turn text such as an ISO timestamp into a DateTime token, and the
                // value written back by Read could differ from the input. A new
                // UnknownValueHandler is created per call, so nothing held in it carries over
                // between parses.
                using (var reader = new JsonTextReader(new StreamReader(stream))) { reader.DateParseHandling = DateParseHandling.None; _document = VmlJsonReader.ReadVmlDrawing(reader, new UnknownValueHandler()); }
            }

            /// <summary>
            /// Emits rather than loads: it writes the model currently in _document to the stream as
            /// JSON. Call Write or set Root first; otherwise the field still holds its initial
            /// null.
            /// </summary>
            public override void Read(Stream stream)
            {
                // Disposing the JsonTextWriter flushes its buffer through the StreamWriter, so the
                // output is complete once the block ends. With the default CloseOutput, it also
                // closes the caller's stream, so no further writes to that stream are possible.
                using (var writer = new JsonTextWriter(new StreamWriter(stream)))
                {
                    VmlDrawingJsonWriter.WriteVmlDocument(writer, _document); 
                }
            }

            /// <summary>
            /// The StringPropertyRewriter is added before the base call runs, so it is already in
            /// Definitions when the base configuration executes.
            /// </summary>
            protected override void ConfigureSteps(MetadataBuilder ctx)
            {
                ctx.Definitions.Add(new StringPropertyRewriter());
                base.ConfigureSteps(ctx);
            }

            /// <summary>
            /// Builds the mapping table with one AddEntity call per type. In each block, Named
            /// gives the type's schema name. Each Required, Optional, Many or RequiredMany call
            /// picks a property, and its Name call sets the JSON key that property uses. Keys are
            /// plain string literals, so prefixes like o: and v: and punctuation like # are part of
            /// the key itself. Renaming one changes the JSON that is read and written.
            /// </summary>
            protected override void ApplyConfiguration(ModelBuilder msl)
            {
                // The root type binds Name and the Shapes list to n_ and c_, the same pair of keys
                // used throughout the entities below. Header is Optional under rels, so a drawing
                // can map without that entry.
                msl.AddEntity<VmlDrawing.VmlDrawingPart>(tx => {
                    tx.Named("CT_VML_Drawing");
                    tx.Required(t => t.Name).Name("n_");
                    tx.Many(t => t.Shapes).Name("c_");
                    tx.Optional(t => t.Header).Name("rels");
                });

                // Like the root, this entity has a name plus a c_ child list, with an added
                // Required member under v:ext. VmlProperty and VmlCellReference reuse the same
                // v:ext key for different members.
                msl.AddEntity<VmlDrawing.VmlPropertyGroup>(tx => {
                    tx.Named("CT_ShapeLayout");
                    tx.Required(t => t.Name).Name("n_");
                    tx.Required(t => t.Value).Name("v:ext");
                    tx.Many(t => t.Properties).Name("c_");
                });

                // A leaf entity with three Required scalars and no child list. Unit is the member
                // bound to data, a key that ShapeDefinition also uses for its Offset.
                msl.AddEntity<VmlDrawing.VmlProperty>(tx => {
                    tx.Named("CT_IdMap");
                    tx.Required(t => t.Key).Name("n_");
                    tx.Required(t => t.Value).Name("v:ext");
                    tx.Required(t => t.Unit).Name("data");
                });


                // Mixes Required scalars with a Stops list under c_. Weight's key is the single
                // character #, taken literally like every other key string.
                msl.AddEntity<VmlDrawing.VmlFill>(tx =>
                {
                    tx.Named("CT_ShapeType");
                    tx.Required(t => t.Color).Name("n_");
                    tx.Required(t => t.Opacity).Name("id");
                    tx.Required(t => t.Style).Name("coordsize");
                    tx.Required(t => t.Weight).Name("#");
                    tx.Required(t => t.Dash).Name("path");
                    tx.Many(t => t.Stops).Name("c_");
                });

                // Three Required scalars and no list. The keys gradientshapeok and o:connecttype
                // come back in ShapeProperties and ShapeDefinition bound to different members, and
                // each Name call applies only to the entity block it sits in.
                msl.AddEntity<VmlDrawing.VmlLock>(tx =>
                {
                    tx.Named("CT_Path");
                    tx.Required(t => t.Target).Name("n_");
                    tx.Required(t => t.Enabled).Name("gradientshapeok");
                    tx.Required(t => t.Mode).Name("o:connecttype");
                });

                msl.AddEntity<VmlDrawing.VmlPath>(tx =>
                {
                    tx.Named("CT_Formulas");
                    tx.Required(t => t.Title).Name("n_");
                    tx.Many(t => t.Segments).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlPathSegment>(tx =>
                {
                    tx.Named("CT_F");
                    tx.Required(t => t.Command).Name("n_");
                    tx.Required(t => t.Data).Name("eqn");                    
                });

                // Fifteen Required scalars, each under its own key, and no list; none of the
                // members here is Optional.
                msl.AddEntity<VmlDrawing.VmlShapeProperties>(tx =>
                {
                    tx.Named("CT_Fill");
                    tx.Required(t => t.Id).Name("n_");
                    tx.Required(t => t.Name).Name("color");
                    tx.Required(t => t.Style).Name("opacity");
                    tx.Required(t => t.Position).Name("color2");
                    tx.Required(t => t.Left).Name("o:opacity2");
                    tx.Required(t => t.Top).Name("recolor");
                    tx.Required(t => t.Width).Name("rotate");
                    tx.Required(t => t.Height).Name("angle");
                    tx.Required(t => t.Rotation).Name("colors");
                    tx.Required(t => t.Flip).Name("method");
                    tx.Required(t => t.Visibility).Name("focusposition");
                    tx.Required(t => t.Margin).Name("focus");
                    tx.Required(t => t.Padding).Name("type");
                    tx.Required(t => t.Border).Name("o:relid");
                    tx.Required(t => t.Shadow).Name("o:title");
                });

                // Seven Required scalars and no list. The keys weight, linestyle, joinstyle and
                // dashstyle reappear in ShapeProperties, bound there to other members.
                msl.AddEntity<VmlDrawing.VmlShapeInfo>(tx =>
                {
                    tx.Named("CT_Stroke");
                    tx.Required(t => t.ShapeId).Name("n_");
                    tx.Required(t => t.ShapeType).Name("weight");
                    tx.Required(t => t.Style).Name("color");
                    tx.Required(t => t.Fill).Name("opacity");
                    tx.Required(t => t.Stroke).Name("linestyle");
                    tx.Required(t => t.Path).Name("joinstyle");
                    tx.Required(t => t.Text).Name("dashstyle");
                });

                msl.AddEntity<VmlDrawing.VmlAnchorInfo>(tx =>
                {
                    tx.Named("CT_Shadow");
                    tx.Required(t => t.Anchor).Name("n_");
                    tx.Required(t => t.Offset).Name("color");
                    tx.Required(t => t.Margin).Name("obscured");
                });

                msl.AddEntity<VmlDrawing.VmlCellReference>(tx =>
                {
                    tx.Named("CT_Lock");
                    tx.Required(t => t.Sheet).Name("n_");
                    tx.Required(t => t.Row).Name("v:ext");
                    tx.Required(t => t.Column).Name("rotation");
                    tx.Required(t => t.Address).Name("text");
                });

                msl.AddEntity<VmlDrawing.VmlRowGroup>(tx =>
                {
                    tx.Named("CT_TextBox");
                    tx.Required(t => t.Name).Name("n_");
                    tx.Required(t => t.Title).Name("style");
                    tx.Required(t => t.Description).Name("inset");
                    tx.Many(t => t.Items).Name("c_");
                });

                // Registered without a Named call, like the paired entities further down, so no
                // schema type name is attached. It binds only the n_ and style keys.
                msl.AddEntity<VmlDrawing.VmlItemEntry>(tx =>
                {
                    tx.Required(t => t.Key).Name("n_");
                    tx.Required(t => t.Value).Name("style");
                });

                // Body and Date use o:relid and o:title, the same two keys that CT_Fill binds to
                // Border and Shadow.
                msl.AddEntity<VmlDrawing.VmlCommentInfo>(tx =>
                {
                    tx.Named("CT_ImageData");
                    tx.Required(t => t.Author).Name("n_");
                    tx.Required(t => t.Body).Name("o:relid");
                    tx.Required(t => t.Date).Name("o:title");
                });

                msl.AddEntity<VmlDrawing.VmlGroupInfo>(tx =>
                {
                    tx.Named("CT_ClientData");
                    tx.Required(t => t.Name).Name("n_");
                    // Caption is given an EnumType list of twelve names. ShapeProperties and
                    // ShapeDefinition repeat the identical list, so a name added or removed must
                    // be changed in all three places to keep them matching.
                    tx.Required(t => t.Caption).Name("ObjectType").EnumType(new object[] { "Button", "Checkbox", "Drop", "GBox", "Label", "List", "Note", "Pict", "Radio", "Scroll", "Spin", "Group" });
                    tx.Many(t => t.Children).Name("c_");
                });

                // From here on most entities share one shape with no Named call: a Required n_
                // scalar and a c_ list. Those using RequiredMany, like this one, mark the list
                // itself as required. Those using Many with Configure instead accept items of more
                // than one JSON token kind.
                msl.AddEntity<VmlDrawing.VmlCellValues>(tx =>
                {
                    tx.Required(t => t.Label).Name("n_");
                    tx.RequiredMany(t => t.Values).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlCategoryKeywords>(tx =>
                {
                    tx.Required(t => t.Category).Name("n_");
                    tx.RequiredMany(t => t.Keywords).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlHeaderColumns>(tx =>
                {
                    tx.Required(t => t.Header).Name("n_");
                    tx.RequiredMany(t => t.Columns).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlFooterRows>(tx =>
                {
                    tx.Required(t => t.Footer).Name("n_");
                    tx.RequiredMany(t => t.Rows).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlPrefixSuffixes>(tx =>
                {
                    tx.Required(t => t.Prefix).Name("n_");
                    tx.RequiredMany(t => t.Suffixes).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlFormulaArguments>(tx =>
                {
                    tx.Required(t => t.Formula).Name("n_");
                    tx.RequiredMany(t => t.Arguments).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlCommentTags>(tx =>
                {
                    tx.Required(t => t.Comment).Name("n_");
                    tx.RequiredMany(t => t.Tags).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlSchemaAttributes>(tx =>
                {
                    tx.Required(t => t.Schema).Name("n_");
                    tx.RequiredMany(t => t.Attributes).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlLocaleLanguages>(tx =>
                {
                    tx.Required(t => t.Locale).Name("n_");
                    tx.RequiredMany(t => t.Languages).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlThemePalette>(tx =>
                {
                    tx.Required(t => t.Theme).Name("n_");
                    tx.RequiredMany(t => t.Palette).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlPatternMatches>(tx =>
                {
                    tx.Required(t => t.Pattern).Name("n_");
                    tx.RequiredMany(t => t.Matches).Name("c_");
                });

                // First of the Many plus Configure lists. VmlSourceTargets, VmlIdentifierElements,
                // VmlLocationPoints, VmlDirectionSteps, VmlRangeCells, VmlSequenceFrames,
                // VmlOptionChoices, VmlKindGroups, ShapeGroup and ShapeCollection repeat the same
                // two-alternative setup.
                msl.AddEntity<VmlDrawing.VmlLabelEntries>(tx =>
                {
                    tx.Required(t => t.Label).Name("n_");
                    // Each AddToken adds one alternative keyed by JSON token type: an Integer
                    // token fills LongValue and a String token fills TextValue. For a c_ array
                    // such as [3, "A1"], the first item would take the Integer branch and the
                    // second the String branch. A token of another kind, such as an object,
                    // matches neither alternative registered here.
                    tx.Many(t => t.Entries).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.VmlSourceTargets>(tx =>
                {
                    tx.Required(t => t.Source).Name("n_");
                    tx.Many(t => t.Targets).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.VmlPathSegments>(tx =>
                {
                    tx.Required(t => t.Path).Name("n_");
                    tx.RequiredMany(t => t.Segments).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlTitleNotes>(tx =>
                {
                    tx.Required(t => t.Title).Name("n_");
                    tx.RequiredMany(t => t.Notes).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlVersionRevisions>(tx =>
                {
                    tx.Required(t => t.Version).Name("n_");
                    tx.RequiredMany(t => t.Revisions).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlReferenceAliases>(tx =>
                {
                    tx.Required(t => t.Reference).Name("n_");
                    tx.RequiredMany(t => t.Aliases).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlIdentifierElements>(tx =>
                {
                    tx.Required(t => t.Identifier).Name("n_");
                    tx.Many(t => t.Elements).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                // Unlike the typed lists around it, Data here is Optional and marked Raw under c_,
                // so this entity has no per-item token alternatives. VmlEncodingPayload below is
                // set up the same way.
                msl.AddEntity<VmlDrawing.VmlFormatData>(tx =>
                {
                    tx.Required(t => t.Format).Name("n_");
                    tx.Optional(t => t.Data).Name("c_").Raw();
                });

                msl.AddEntity<VmlDrawing.VmlColorShades>(tx =>
                {
                    tx.Required(t => t.Color).Name("n_");
                    tx.RequiredMany(t => t.Shades).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlFontFaces>(tx =>
                {
                    tx.Required(t => t.Font).Name("n_");
                    tx.RequiredMany(t => t.Faces).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlBorderSides>(tx =>
                {
                    tx.Required(t => t.Border).Name("n_");
                    tx.RequiredMany(t => t.Sides).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlBrushStops>(tx =>
                {
                    tx.Required(t => t.Brush).Name("n_");
                    tx.RequiredMany(t => t.Stops).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlLocationPoints>(tx =>
                {
                    tx.Required(t => t.Location).Name("n_");
                    tx.Many(t => t.Points).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.VmlDirectionSteps>(tx =>
                {
                    tx.Required(t => t.Direction).Name("n_");
                    tx.Many(t => t.Steps).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.VmlWeightFactors>(tx =>
                {
                    tx.Required(t => t.Weight).Name("n_");
                    tx.RequiredMany(t => t.Factors).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlEncodingPayload>(tx =>
                {
                    tx.Required(t => t.Encoding).Name("n_");
                    tx.Optional(t => t.Payload).Name("c_").Raw();
                });

                msl.AddEntity<VmlDrawing.VmlModeFlags>(tx =>
                {
                    tx.Required(t => t.Mode).Name("n_");
                    tx.RequiredMany(t => t.Flags).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlRangeCells>(tx =>
                {
                    tx.Required(t => t.Range).Name("n_");
                    tx.Many(t => t.Cells).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.VmlSequenceFrames>(tx =>
                {
                    tx.Required(t => t.Sequence).Name("n_");
                    tx.Many(t => t.Frames).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.VmlOptionChoices>(tx =>
                {
                    tx.Required(t => t.Option).Name("n_");
                    tx.Many(t => t.Choices).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.VmlKindGroups>(tx =>
                {
                    tx.Required(t => t.Kind).Name("n_");
                    tx.Many(t => t.Groups).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                // ShapeGroup and StringGroup come as a pair, and so do ShapeCollection and
                // StringCollection. In each pair, the Shape form takes mixed Integer or String
                // items and the String form uses a RequiredMany list.
                msl.AddEntity<VmlDrawing.ShapeGroup>(tx =>
                {
                    tx.Required(t => t.Name).Name("n_");
                    tx.Many(t => t.Shapes).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.StringGroup>(tx =>
                {
                    tx.Required(t => t.Name).Name("n_");
                    tx.RequiredMany(t => t.Values).Name("c_");
                });

                msl.AddEntity<VmlDrawing.ShapeCollection>(tx =>
                {
                    tx.Required(t => t.Name).Name("n_");
                    tx.Many(t => t.Shapes).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                    });
                });

                msl.AddEntity<VmlDrawing.StringCollection>(tx =>
                {
                    tx.Required(t => t.Name).Name("n_");
                    tx.RequiredMany(t => t.Values).Name("c_");
                });

                msl.AddEntity<VmlDrawing.VmlDrawingPart2>(tx =>
                {
                    // Four alternatives instead of two. String and Integer fill TextValue and
                    // LongValue, while Object and Array tokens both go to the same Optional Data
                    // member marked Raw. For ["a", 1, {"x": 2}, [3]], each item takes a different
                    // branch, and the last two both end in Data.
                    tx.Many(t => t.ShapeItems).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.Object).Optional(e => e.Data).Raw();
                        v.AddToken(JTokenType.Array).Optional(e => e.Data).Raw();
                    });
                    tx.Required(t => t.Identifier).Name("n_");
                });

                // Every scalar here is Required, and Items under c_ is the only list. Many keys
                // repeat ones bound to other members in CT_Fill, CT_Stroke, CT_Shadow, CT_Lock and
                // CT_TextBox, with each call applying only within this block.
                msl.AddEntity<VmlDrawing.ShapeProperties>(tx =>
                {
                    tx.Named("EG_ShapeElements");
                    tx.Required(t => t.FontName).Name("gradientshapeok");
                    tx.Required(t => t.FontStyle).Name("o:connecttype");
                    tx.Required(t => t.Left).Name("color2");
                    tx.Required(t => t.Top).Name("o:opacity2");
                    tx.Required(t => t.Width).Name("recolor");
                    tx.Required(t => t.Height).Name("rotate");
                    tx.Required(t => t.Rotation).Name("angle");
                    tx.Required(t => t.Visible).Name("colors");
                    tx.Required(t => t.Locked).Name("method");
                    tx.Required(t => t.Printable).Name("focusposition");
                    tx.Required(t => t.ZIndex).Name("focus");
                    tx.Required(t => t.AltText).Name("type");
                    tx.Required(t => t.Fill).Name("weight");
                    tx.Required(t => t.Stroke).Name("linestyle");
                    tx.Required(t => t.Shadow).Name("joinstyle");
                    tx.Required(t => t.Glow).Name("dashstyle");
                    tx.Required(t => t.Anchor).Name("obscured");
                    tx.Required(t => t.Crop).Name("v:ext");
                    tx.Required(t => t.Wrap).Name("rotation");
                    tx.Required(t => t.Scroll).Name("text");
                    tx.Required(t => t.Spin).Name("style");
                    tx.Required(t => t.Dropdown).Name("inset");
                    // Placement reuses the twelve-name ObjectType list from CT_ClientData, so the
                    // two lists have to be changed together.
                    tx.Required(t => t.Placement).Name("ObjectType").EnumType(new object[] { "Button", "Checkbox", "Drop", "GBox", "Label", "List", "Note", "Pict", "Radio", "Scroll", "Spin", "Group" });
                    tx.Required(t => t.Text).Name("color");
                    tx.Many(t => t.Items).Name("c_");
                    tx.Required(t => t.Color).Name("opacity");
                    tx.Required(t => t.Mode).Name("o:relid");
                    tx.Required(t => t.Source).Name("o:title");
                    tx.Required(t => t.Tag).Name("n_");
                });

                // Twelve members: eleven Required scalars spread over keys such as fillcolor,
                // strokeweight and o:spid, plus the Pages list under c_.
                msl.AddEntity<VmlDrawing.DocumentInfo>(tx =>
                {
                    tx.Named("CT_Shape");
                    tx.Required(t => t.Title).Name("n_");
                    tx.Required(t => t.Subtitle).Name("id");
                    tx.Required(t => t.Author).Name("type");
                    tx.Required(t => t.Comments).Name("style");
                    tx.Required(t => t.Keywords).Name("fillcolor");
                    tx.Required(t => t.Category).Name("filled");
                    tx.Required(t => t.Company).Name("strokecolor");
                    tx.Required(t => t.Manager).Name("strokeweight");
                    tx.Required(t => t.Created).Name("stroked");
                    tx.Required(t => t.Modified).Name("o:insetmode");
                    tx.Required(t => t.Revision).Name("o:spid");
                    tx.Many(t => t.Pages).Name("c_");
                });

                // Like ShapeEntry and ShapeDefinition, this entity has no Named call. Its one
                // list, ShapeDefinitions under c_, sits among Required scalars, and several keys
                // it binds are also used by CT_Shape for other members.
                msl.AddEntity<VmlDrawing.ShapeOptions>(tx =>
                {
                    tx.Required(t => t.FillColor).Name("v:ext");
                    tx.Required(t => t.LineWeight).Name("coordsize");
                    tx.Required(t => t.LineColor).Name("");
                    tx.Required(t => t.LineStyle).Name("path");
                    tx.Required(t => t.Title).Name("type");
                    tx.Required(t => t.Subtitle).Name("style");
                    tx.Required(t => t.Author).Name("fillcolor");
                    tx.Required(t => t.Comments).Name("filled");
                    tx.Required(t => t.Keywords).Name("strokecolor");
                    tx.Required(t => t.Category).Name("strokeweight");
                    tx.Required(t => t.Company).Name("stroked");
                    tx.Required(t => t.Manager).Name("o:insetmode");
                    tx.Required(t => t.Created).Name("o:spid");
                    tx.Many(t => t.ShapeDefinitions).Name("c_");
                    tx.Required(t => t.Alias).Name("id");
                    tx.Required(t => t.Description).Name("n_");
                });

                // Uses the same four-alternative item setup as VmlDrawingPart2, with Hue and
                // Saturation bound to eqn and style alongside the Label under n_.
                msl.AddEntity<VmlDrawing.ShapeEntry>(tx =>
                {
                    tx.Required(t => t.Hue).Name("eqn");
                    tx.Required(t => t.Saturation).Name("style");
                    tx.Many(t => t.Shapes).Name("c_").Configure(v =>
                    {
                        v.AddToken(JTokenType.String).Required(e => e.TextValue);
                        v.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                        v.AddToken(JTokenType.Object).Optional(e => e.Data).Raw();
                        v.AddToken(JTokenType.Array).Optional(e => e.Data).Raw();
                    });
                    tx.Required(t => t.Label).Name("n_");
                });

                // Thirty calls in all: twenty-nine Required scalars plus the ShapeEntries list
                // under c_, with no Named call.
                msl.AddEntity<VmlDrawing.ShapeDefinition>(tx =>
                {
                    tx.Required(t => t.Offset).Name("data");
                    tx.Required(t => t.Horizontal).Name("gradientshapeok");
                    tx.Required(t => t.Vertical).Name("o:connecttype");
                    tx.Required(t => t.Opacity).Name("color2");
                    tx.Required(t => t.Spread).Name("o:opacity2");
                    tx.Required(t => t.Radius).Name("recolor");
                    tx.Required(t => t.Distance).Name("rotate");
                    tx.Required(t => t.Angle).Name("angle");
                    tx.Required(t => t.Size).Name("colors");
                    tx.Required(t => t.Scale).Name("method");
                    tx.Required(t => t.Skew).Name("focusposition");
                    tx.Required(t => t.Tint).Name("focus");
                    tx.Required(t => t.Shade).Name("type");
                    tx.Required(t => t.Rotation).Name("weight");
                    tx.Required(t => t.Alignment).Name("linestyle");
                    tx.Required(t => t.Inset).Name("joinstyle");
                    tx.Required(t => t.Margin).Name("dashStyle");
                    tx.Required(t => t.Padding).Name("obscured");
                    tx.Required(t => t.Border).Name("rotation");
                    tx.Required(t => t.BorderRadius).Name("text");
                    tx.Required(t => t.Weight).Name("style");
                    tx.Required(t => t.Dash).Name("inset");
                    // Caps carries the same twelve-name EnumType list as Caption in CT_ClientData
                    // and Placement in ShapeProperties.
                    tx.Required(t => t.Caps).Name("ObjectType").EnumType(new object[] { "Button", "Checkbox", "Drop", "GBox", "Label", "List", "Note", "Pict", "Radio", "Scroll", "Spin", "Group" });
                    tx.Required(t => t.Text).Name("color");
                    tx.Many(t => t.ShapeEntries).Name("c_");
                    tx.Required(t => t.Caption).Name("opacity");
                    tx.Required(t => t.Tooltip).Name("o:relid");
                    tx.Required(t => t.Help).Name("o:title");
                    tx.Required(t => t.Note).Name("n_");
                    tx.Required(t => t.Info).Name("v:ext");
                });

                // A flat entity of four Required scalars with no c_ list. Its keys Id, Type and
                // Target are used by no other entity in this method.
                msl.AddEntity<VmlDrawing.VmlBounds>(tx =>
                {
                    tx.Named("CT_Relationship");
                    tx.Required(t => t.Left).Name("n_");
                    tx.Required(t => t.Top).Name("Id");
                    tx.Required(t => t.Right).Name("Type");
                    tx.Required(t => t.Bottom).Name("Target");
                });

                // Final registration, pairing a Title scalar under n_ with the Rectangles list
                // under c_. The two relationship-named entities sit together at the end of the
                // table.
                msl.AddEntity<VmlDrawing.VmlHeader>(tx =>
                {
                    tx.Named("CT_Relationships");
                    tx.Required(t => t.Title).Name("n_");
                    tx.Required(t => t.Description).Name("");
                    tx.Many(t => t.Rectangles).Name("c_");
                });

            }
        }
}
