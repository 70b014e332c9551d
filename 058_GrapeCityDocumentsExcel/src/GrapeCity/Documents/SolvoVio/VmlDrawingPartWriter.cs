/*
 * Turns an in-memory VML drawing into the object tree that the AutoIo VML layer writes, along with
 * the image relationships its pictures need. The constructor gathers blip references once and
 * appends them to the shared WriteContext. WriteTo then builds a relationships header from those
 * references and a flat list of shape elements. Each shape's attributes depend on its drawing
 * kind, and its children come from small per-element builders (fill, stroke, shadow, path, lock,
 * textbox, imagedata, client data), any of which may yield null. Two counters carry state across
 * calls: the relationship id counter and the number used to name unnamed graphic shapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.VmlDrawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.SolvoVio
{
    internal class VmlDrawingPartWriter : XmlPart
    {
        /// <summary>
        /// Drawing whose ShapeGroups are walked by BuildShapes.
        /// </summary>
        private readonly VmlDrawing2 drawing;
        private readonly WriteContext context;
        /// <summary>
        /// Blip references collected in the constructor. Their elements are also appended to
        /// context.ChartEntries2, and BuildRelationships reads this list to register images.
        /// </summary>
        private readonly List<DrawingRelation> relations;
        /// <summary>
        /// Next number for "rId" keys. It starts at 1 and is post-incremented once per registered
        /// image, so keys run rId1, rId2 and so on. Nothing in this class resets it, so a second
        /// WriteTo continues numbering where the first stopped.
        /// </summary>
        private int relationIdCounter = 1;
        /// <summary>
        /// Suffix for generated "_x0000_s" names of unnamed graphic shapes. It starts at 2049 and
        /// advances once for each graphic or control shape built, whether or not that shape has a
        /// name.
        /// </summary>
        private int nextShapeNumber = 2049;

        /// <summary>
        /// Lets callers seed or read back the next relationship id; a value set here changes the
        /// keys BuildRelationships hands out next.
        /// </summary>
        public int RelationIdCounter
        {
            get
            {
                return this.relationIdCounter;
            }
            set
            {
                this.relationIdCounter = value;
            }
        }

        public override bool HasRelationships
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Blip references are gathered here and added to the context at once, so ChartEntries2
        /// holds them even before WriteTo runs.
        /// </summary>
        public VmlDrawingPartWriter(VmlDrawing2 drawing, WriteContext context) : base("xml")
        {
            this.drawing = drawing;
            this.context = context;
            this.relations = VmlDrawingWriter.CollectBlipReferences(this.drawing);
            this.context.ChartEntries2.AddRange(this.relations);
        }
        public override bool IsBinary
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Assembles the part root from a header titled "Relationships" with its image records and
        /// from the shape list, then hands the root and the stream to an AutoIo VmlDrawingPart.
        /// Relationships are built before shapes. Each call advances RelationIdCounter and calls
        /// MediaStore2.AddImage again for every image.
        /// </summary>
        public override void WriteTo(Stream stream)
        {
            var part = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart();
            part.Name = "xml";
            var header = new VmlHeader();
            header.Title = "Relationships";
            header.Rectangles = this.BuildRelationships();
            part.Header = header;
            // Null when the drawing has no shapes at all.
            part.Shapes = this.BuildShapes();
            var writer = new GrapeCity.Documents.Excel.AutoIo.VmlDrawingPart();
            writer.Root = part;
            writer.Read(stream);
        }
        /// <summary>
        /// Yields one relationship record per blip whose image bytes are present, or an empty array
        /// when there are no relations.
        /// </summary>
        private IReadOnlyList<VmlBounds> BuildRelationships()
        {
            if (!this.HasRelationships)
            {
                return Array.Empty<VmlBounds>();
            }
            if (this.relations == null || this.relations.Count == 0)
            {
                return Array.Empty<VmlBounds>();
            }
            // list holds (media name, rId) pairs for ShapeOptions geometry images and list2 holds
            // pairs for ShapeImageData pictures. Ids follow relation order across both kinds, but
            // all of list is emitted before list2. For relations [picture A, image data B, picture
            // C], A gets rId1, B rId2 and C rId3, and the records come out as rId1, rId3, rId2.
            var list = new List<Tuple<string, string>>();
            var list2 = new List<Tuple<string, string>>();
            foreach (var drawingPart in this.relations)
            {
                // Only Blip relations are considered. An item with null geometry, picture or bytes
                // is skipped and uses no id.
                if (drawingPart.Kind == ChartPartKind.Blip)
                {
                    var drawingPicture = drawingPart.Item as Excel.Drawing.ShapeOptions;
                    if (drawingPicture != null && drawingPicture.Geometry != null && drawingPicture.Geometry.Bytes != null)
                    {
                        // The name returned by AddImage becomes the relationship target below,
                        // prefixed with "../".
                        var partNumber = this.context.MediaStore2.AddImage(drawingPicture.Geometry);
                        var key = "rId" + this.RelationIdCounter++;
                        list.Add(new Tuple<string, string>(partNumber, key));
                    }
                    var drawingImage = drawingPart.Item as ShapeImageData;
                    if (drawingImage != null && drawingImage.picture != null && drawingImage.picture.Bytes != null)
                    {
                        var partNumber = this.context.MediaStore2.AddImage(drawingImage.picture);
                        var key = "rId" + this.RelationIdCounter++;
                        list2.Add(new Tuple<string, string>(partNumber, key));
                    }
                }
            }
            var list3 = new List<VmlBounds>();
            foreach (var tuple in list)
            {
                // Left carries the literal "Relationship", Right the image relationship type URI,
                // Top the rId key and Bottom the target path.
                list3.Add(
                    new VmlBounds
                        { Left = "Relationship", Right = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", Top = tuple.Item2, Bottom = "../" + tuple.Item1 }
                    );
            }
            foreach (var tuple2 in list2)
            {
                list3.Add(
                    new VmlBounds
                        { Left = "Relationship", Right = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", Top = tuple2.Item2, Bottom = "../" + tuple2.Item1 }
                    );
            }
            return list3;
        }

        /// <summary>
        /// Flattens the shapes of every group into one list in group order. Returns null rather
        /// than an empty list when no group has shapes.
        /// </summary>
        private IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions> BuildShapes()
        {
            var list = new List<GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions>();
            foreach (VmlDrawing3 drawingPart in this.drawing.ShapeGroups)
            {
                if (drawingPart.Shapes.Count > 0)
                {
                    foreach (VmlShape shape in drawingPart.Shapes)
                    {
                        list.Add(this.BuildShape(shape));
                    }
                }
            }
            if (list.Count == 0)
            {
                return null;
            }
            return list;
        }

        /// <summary>
        /// Builds the "path" child. Vertical is omitted only when WrapMode is exactly "none"; any
        /// other value, null included, is copied.
        /// </summary>
        private ShapeDefinition BuildPath(TextBoxOptions options)
        {
            if (options == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "path"
            };
            if (options.WrapMode != "none")
            {
                vmlGeometryElement.Vertical = options.WrapMode;
            }
            return vmlGeometryElement;
        }

        /// <summary>
        /// Builds the "fill" child. Each option is copied to its attribute only when it differs
        /// from its default, null, zero or false, so an all-default options object yields an
        /// element with just its Note.
        /// </summary>
        private ShapeDefinition BuildFill(Excel.Drawing.ShapeOptions options)
        {
            if (options == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "fill"
            };
            if (options.Anchor != default)
            {
                vmlGeometryElement.Shade = options.Anchor.ToString();
            }
            if (options.AltText != null)
            {
                vmlGeometryElement.Text = options.AltText;
            }
            if (options.ZOrder > 0)
            {
                // A ZOrder of 3 is written as "3f". Zero or negative values leave Caption unset.
                vmlGeometryElement.Caption = options.ZOrder.ToString() + "f";
            }
            if (options.Name != null)
            {
                vmlGeometryElement.Opacity = options.Name;
            }
            if (options.Formula != null)
            {
                vmlGeometryElement.Size = options.Formula;
            }
            if (options.Rotation != 0.0)
            {
                // Rotation is formatted with InvariantFormats.e, the same provider used for shape
                // styles and sizes.
                vmlGeometryElement.Angle = options.Rotation.ToString(InvariantFormats.e);
            }
            if (options.Fill != null)
            {
                vmlGeometryElement.Tint = options.Fill;
            }
            if (options.Shadow != null)
            {
                vmlGeometryElement.Skew = options.Shadow;
            }
            if (options.TextFrame != default)
            {
                vmlGeometryElement.Scale = options.TextFrame.ToString();
            }
            if (options.Style != null)
            {
                vmlGeometryElement.Help = options.Style;
            }
            if (options.Theme != null)
            {
                vmlGeometryElement.Spread = options.Theme;
            }
            // Both flags are written as "t" only when true; false leaves the attribute unset, not
            // "f".
            if (options.IsLocked)
            {
                vmlGeometryElement.Radius = "t";
            }
            if (options.IsPrintable)
            {
                vmlGeometryElement.Distance = "t";
            }
            if (options.Comment != null)
            {
                vmlGeometryElement.Tooltip = options.Comment;
            }
            return vmlGeometryElement;
        }

        /// <summary>
        /// Builds the "stroke" child from shape.Hyperlink, which is dereferenced without a check
        /// and so must be non-null for any non-null shape.
        /// </summary>
        private ShapeDefinition BuildStroke(VmlShape shape)
        {
            if (shape == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "stroke"
            };
            // With no dash style, no compound style and a weight of zero or less, the element
            // created above is dropped and null is returned.
            if (shape.Hyperlink.DashStyle == default && shape.Hyperlink.CompoundStyle == default && shape.Hyperlink.Weight <= 0)
            {
                return null;
            }
            if (shape.Hyperlink.Weight > 0)
            {
                // A weight of 2 is written as "2f".
                vmlGeometryElement.Caption = shape.Hyperlink.Weight.ToString() + "f";
            }
            if (shape.Hyperlink.DashStyle != default)
            {
                // squareDot and roundDot both map to DefaultStyleValues.DashPattern; every other
                // style writes its enum name.
                if (shape.Hyperlink.DashStyle == LineDashStyle2.squareDot)
                {
                    vmlGeometryElement.Margin = DefaultStyleValues.DashPattern;
                }
                else if (shape.Hyperlink.DashStyle == LineDashStyle2.roundDot)
                {
                    vmlGeometryElement.Margin = DefaultStyleValues.DashPattern;
                }
                else
                {
                    vmlGeometryElement.Margin = shape.Hyperlink.DashStyle.ToString();
                }
            }
            if (shape.Hyperlink.CompoundStyle != default)
            {
                vmlGeometryElement.Alignment = shape.Hyperlink.CompoundStyle.ToString();
            }
            return vmlGeometryElement;
        }

        /// <summary>
        /// Builds the "shadow" child. Color and Mode are copied unconditionally, so either may be
        /// null.
        /// </summary>
        private ShapeDefinition BuildShadow(TextFormat2 format)
        {
            if (format == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "shadow"
            };
            vmlGeometryElement.Text = format.Color;
            vmlGeometryElement.Padding = format.Mode;
            return vmlGeometryElement;
        }

        /// <summary>
        /// Builds the "lock" child. Border is always written as "t" or "f" from AllowMove. Info
        /// appears only with an editMode, and BorderRadius is set to "t" only when ShowFormulas is
        /// true.
        /// </summary>
        private ShapeDefinition BuildLock(DisplayOptions options)
        {
            if (options == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "lock"
            };
            if (options.editMode != null)
            {
                vmlGeometryElement.Info = options.editMode;
            }
            vmlGeometryElement.Border = (options.AllowMove ? "t" : "f");
            if (options.ShowFormulas)
            {
                vmlGeometryElement.BorderRadius = "t";
            }
            return vmlGeometryElement;
        }

        /// <summary>
        /// Returns a single "div" entry whose Saturation holds link.SubAddress. link must be
        /// non-null, which BuildTextBox checks before calling.
        /// </summary>
        private IReadOnlyList<ShapeEntry> BuildTextBoxContent(LinkInfo link)
        {
            var list = new List<ShapeEntry>();
            var item = new ShapeEntry
            {
                Label = "div",
                Saturation = link.SubAddress
            };
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Builds the "textbox" child. Address and the four-part Dash value are optional, while the
        /// div content entry is always attached.
        /// </summary>
        private ShapeDefinition BuildTextBox(LinkInfo link)
        {
            if (link == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "textbox"
            };
            if (link.Address != null)
            {
                vmlGeometryElement.Weight = link.Address;
            }
            // All four values must be non-null, otherwise Dash is omitted. For example, "a", "b",
            // "c" and "d" become "a,b,c,d".
            if (link.ScreenTip != null && link.TargetFrame != null && link.Text != null && link.Label != null)
            {
                var inset = link.ScreenTip + "," + link.TargetFrame + "," + link.Text + "," + link.Label;
                vmlGeometryElement.Dash = inset;
            }
            vmlGeometryElement.ShapeEntries = this.BuildTextBoxContent(link);
            return vmlGeometryElement;
        }

        /// <summary>
        /// Builds the "imagedata" child. Tooltip always takes the encoding, even when it is null,
        /// and Help is set only when a file name exists.
        /// </summary>
        private ShapeDefinition BuildImageData(ShapeImageData image)
        {
            if (image == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "imagedata",
                Tooltip = image.encoding
            };
            if (image.fileName != null)
            {
                vmlGeometryElement.Help = image.fileName;
            }
            return vmlGeometryElement;
        }

        /// <summary>
        /// Builds the "ClientData" child. Caps takes clientInfo.Text, and entries are appended in
        /// the fixed order below, which is the order they are emitted. Several entries are added
        /// when a boolean property is false rather than true.
        /// </summary>
        private ShapeDefinition BuildClientData(NoteFormat clientInfo)
        {
            if (clientInfo == null)
            {
                return null;
            }
            var vmlGeometryElement = new ShapeDefinition
            {
                Note = "ClientData",
                Caps = clientInfo.Text
            };
            var list = new List<ShapeEntry>();
            // A false Resizable adds the MoveWithCells flag. A false Movable adds SizeWithCells.
            if (!clientInfo.Resizable)
            {
                list.Add(this.CreateFlag("MoveWithCells"));
            }
            if (!clientInfo.Movable)
            {
                list.Add(this.CreateFlag("SizeWithCells"));
            }
            if (!clientInfo.HasFrame)
            {
                // Reached only when HasFrame is false, so PrintObject always carries "0". AutoLine
                // below likewise always gets "0".
                list.Add(this.CreateBoolean("PrintObject", clientInfo.HasFrame));
            }
            if (!clientInfo.IsReadOnly)
            {
                list.Add(this.CreateBoolean("AutoLine", clientInfo.IsReadOnly));
            }
            if (clientInfo.Border != null)
            {
                list.Add(this.CreateText("Anchor", clientInfo.Border.Serialize()));
            }
            if (!string.IsNullOrEmpty(clientInfo.Title))
            {
                list.Add(this.CreateText("FmlaPict", clientInfo.Title));
            }
            if (!clientInfo.Visible)
            {
                // Goes through CreateBoolean's "Locked" case, so the text is "false" rather than
                // "0".
                list.Add(this.CreateBoolean("Locked", false));
            }
            if (clientInfo.AutoSize != null)
            {
                // AutoSize is nullable. When present, AutoFill carries "1" or "0".
                list.Add(this.CreateBoolean("AutoFill", clientInfo.AutoSize.Value));
            }
            if (!clientInfo.IsEnabled)
            {
                list.Add(this.CreateBoolean("LockText", false));
            }
            if (clientInfo.HorizontalAlign != default)
            {
                list.Add(this.CreateText("TextHAlign", clientInfo.HorizontalAlign.ToString()));
            }
            if (clientInfo.VerticalAlign != default)
            {
                list.Add(this.CreateText("TextVAlign", clientInfo.VerticalAlign.ToString()));
            }
            if (clientInfo.Tag != null)
            {
                list.Add(this.CreateText("FmlaMacro", clientInfo.Tag));
            }
            if (clientInfo.Width != null)
            {
                // The width is cast to long, so any fractional part is dropped.
                list.Add(this.CreateNumber("DropLines", clientInfo.Width == null ? (long?)null : new long?((long)clientInfo.Width.Value)));
            }
            if (clientInfo.FontName != null)
            {
                list.Add(this.CreateText("DropStyle", clientInfo.FontName));
            }
            if (clientInfo.FontColor != null)
            {
                list.Add(this.CreateText("LCT", clientInfo.FontColor));
            }
            if (clientInfo.Format != null)
            {
                list.Add(this.CreateText("FmlaLink", clientInfo.Format));
            }
            if (clientInfo.Suffix != null)
            {
                list.Add(this.CreateText("FmlaRange", clientInfo.Suffix));
            }
            // Single, Multi and Extended map to "Single", "Multi" and "Extend". Any other
            // non-default value keeps the initial "Single".
            if (clientInfo.Font != default)
            {
                var value = "Single";
                switch (clientInfo.Font)
                {
                    case ListSelectionMode.Single:
                        value = "Single";
                        break;
                    case ListSelectionMode.Multi:
                        value = "Multi";
                        break;
                    case ListSelectionMode.Extended:
                        value = "Extend";
                        break;
                }
                list.Add(this.CreateText("SelType", value));
            }
            // A false ShowBorder adds NoThreeD2, while a true Wrap adds NoThreeD.
            if (!clientInfo.ShowBorder)
            {
                list.Add(this.CreateFlag("NoThreeD2"));
            }
            if (clientInfo.Wrap)
            {
                list.Add(this.CreateFlag("NoThreeD"));
            }
            if (clientInfo.Italic)
            {
                list.Add(this.CreateFlag("FirstButton"));
            }
            if (clientInfo.Underline)
            {
                list.Add(this.CreateFlag("Horiz"));
            }
            // Each nullable number becomes a numeric entry only when it has a value. A Row of 4,
            // for example, yields a "Sel" entry with LongValue 4.
            if (clientInfo.Row.HasValue)
            {
                list.Add(this.CreateNumber("Sel", clientInfo.Row.HasValue ? (long?)clientInfo.Row.Value : null));
            }
            if (clientInfo.Column.HasValue)
            {
                list.Add(this.CreateNumber("Dx", clientInfo.Column.HasValue ? (long?)clientInfo.Column.Value : null));
            }
            if (clientInfo.RowSpan.HasValue)
            {
                list.Add(this.CreateNumber("Page", clientInfo.RowSpan.HasValue ? (long?)clientInfo.RowSpan.Value : null));
            }
            if (clientInfo.ColumnSpan.HasValue)
            {
                list.Add(this.CreateNumber("Inc", clientInfo.ColumnSpan.HasValue ? (long?)clientInfo.ColumnSpan.Value : null));
            }
            if (clientInfo.MarginLeft.HasValue)
            {
                list.Add(this.CreateNumber("Val", clientInfo.MarginLeft.HasValue ? (long?)clientInfo.MarginLeft.Value : null));
            }
            if (clientInfo.MarginTop.HasValue)
            {
                list.Add(this.CreateNumber("Min", clientInfo.MarginTop.HasValue ? (long?)clientInfo.MarginTop.Value : null));
            }
            if (clientInfo.MarginRight.HasValue)
            {
                list.Add(this.CreateNumber("Max", clientInfo.MarginRight.HasValue ? (long?)clientInfo.MarginRight.Value : null));
            }
            // A non-zero Opacity is cast to long and written as "Checked".
            if (clientInfo.Opacity != 0)
            {
                list.Add(this.CreateNumber("Checked", new long?((long)clientInfo.Opacity)));
            }
            if (clientInfo.Hint != null)
            {
                list.Add(this.CreateText("CF", clientInfo.Hint));
            }
            if (clientInfo.Rotated)
            {
                list.Add(this.CreateFlag("AutoPict"));
            }
            if (clientInfo.Selected)
            {
                list.Add(this.CreateFlag("DDE"));
            }
            if (clientInfo.Focused)
            {
                list.Add(this.CreateFlag("Camera"));
            }
            // Left is written under "Row" and Top under "Column".
            if (clientInfo.Left.HasValue)
            {
                list.Add(this.CreateNumber("Row", clientInfo.Left.HasValue ? (long?)clientInfo.Left.Value : null));
            }
            if (clientInfo.Top.HasValue)
            {
                list.Add(this.CreateNumber("Column", clientInfo.Top.HasValue ? (long?)clientInfo.Top.Value : null));
            }
            if (clientInfo.Bold)
            {
                list.Add(this.CreateFlag("Visible"));
            }
            if (clientInfo.Active)
            {
                list.Add(this.CreateFlag("Disabled"));
            }
            if (clientInfo.ShowHeader)
            {
                list.Add(this.CreateFlag("Cancel"));
            }
            if (clientInfo.ShowFooter)
            {
                list.Add(this.CreateFlag("Default"));
            }
            if (clientInfo.Snap)
            {
                list.Add(this.CreateFlag("Dismiss"));
            }
            if (clientInfo.Grouped)
            {
                list.Add(this.CreateFlag("Help"));
            }
            // Indexes must be non-null since Count is read directly. The indexes [0, 2, 5] give
            // "0,2,5".
            if (clientInfo.Indexes.Count > 0)
            {
                list.Add(
                    this.CreateText(
                        "MultiSel",
                        string.Join(",", clientInfo.Indexes)
                    )
                );
            }
            // One item per line, wrapped in a "ListItem" entry that is added only when at least
            // one line exists. Lines must be non-null.
            var list2 = new List<JsonShapeItem>();
            foreach (string text in clientInfo.Lines)
            {
                list2.Add(
                    new JsonShapeItem { TextValue = text }
                );
            }
            if (list2.Count > 0)
            {
                list.Add(
                    new ShapeEntry { Label = "ListItem", Shapes = list2 }
                );
            }
            vmlGeometryElement.ShapeEntries = list;
            return vmlGeometryElement;
        }

        /// <summary>
        /// Maps one VmlShape to a shape element. Id, name, shape type and style are common to all
        /// kinds; the remaining attributes and the child list depend on ShapeKind.
        /// </summary>
        private GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions BuildShape(VmlShape shape)
        {
            if (shape == null)
            {
                return null;
            }
            var vmlGeometryElement = new GrapeCity.Documents.Excel.AutoIo.VmlDrawing.ShapeOptions
            {
                Description = "shape",
                Alias = shape.Id
            };
            // An explicit Name always wins. Unnamed graphic shapes get a generated name, and
            // unnamed shapes of other kinds leave Created unset.
            if (shape.Name != null)
            {
                vmlGeometryElement.Created = shape.Name;
            }
            else if (shape.Name == null && shape.ShapeKind == VmlDrawingKind.GraphicVmlDrawing)
            {
                // With no graphic or control shape built before it, the first unnamed graphic
                // shape gets "_x0000_s2049".
                vmlGeometryElement.Created = "_x0000_s" + this.nextShapeNumber;
            }
            vmlGeometryElement.Title = GetShapeType(shape.ShapeKind);
            // Style must be non-null. A null style string leaves Subtitle unset.
            var text = shape.Style.ToStyleString(InvariantFormats.e);
            if (text != null)
            {
                vmlGeometryElement.Subtitle = text;
            }
            // AutoShapeVmlDrawing has no case here, so such shapes get only the common attributes
            // and no children.
            switch (shape.ShapeKind)
            {
                case VmlDrawingKind.CommentsVmlDrawing:
                    vmlGeometryElement.Author = shape.FillColor;
                    if (shape.StrokeColor != null)
                    {
                        vmlGeometryElement.Keywords = shape.StrokeColor;
                    }
                    if (shape.Size != null && shape.Size.Value != 0.0)
                    {
                        vmlGeometryElement.Category = shape.Size.Format(InvariantFormats.e);
                    }
                    if (shape.PositioningMode != null)
                    {
                        vmlGeometryElement.Manager = shape.PositioningMode;
                    }
                    vmlGeometryElement.ShapeDefinitions = this.BuildCommentChildren(shape);
                    break;
                case VmlDrawingKind.GraphicVmlDrawing:
                    // Graphic shapes always write both flags as "t" or "f". Control shapes below
                    // write them only when they are false.
                    vmlGeometryElement.Comments = (shape.IsVisible ? "t" : "f");
                    vmlGeometryElement.Company = (shape.IsEnabled ? "t" : "f");
                    vmlGeometryElement.ShapeDefinitions = this.BuildGraphicChildren(shape);
                    // The counter advances after every graphic shape, named ones included. A named
                    // graphic followed by an unnamed one gives the second "_x0000_s2050".
                    this.nextShapeNumber++;
                    break;
                case VmlDrawingKind.ControlVmlDrawing:
                    vmlGeometryElement.Author = shape.FillColor;
                    if (shape.StrokeColor != null)
                    {
                        vmlGeometryElement.Keywords = shape.StrokeColor;
                    }
                    if (shape.Size != null && shape.Size.Value != 0.0)
                    {
                        vmlGeometryElement.Category = shape.Size.Format(InvariantFormats.e);
                    }
                    if (shape.PositioningMode != null)
                    {
                        vmlGeometryElement.Manager = shape.PositioningMode;
                    }
                    if (!shape.IsVisible)
                    {
                        vmlGeometryElement.Comments = "f";
                    }
                    if (!shape.IsEnabled)
                    {
                        vmlGeometryElement.Company = "f";
                    }
                    vmlGeometryElement.ShapeDefinitions = this.BuildControlChildren(shape);
                    this.nextShapeNumber++;
                    break;
                case VmlDrawingKind.LinkedPictureVmlDrawing:
                    vmlGeometryElement.ShapeDefinitions = this.BuildLinkedPictureChildren(shape);
                    break;
            }
            return vmlGeometryElement;
        }

        /// <summary>
        /// Comment children come in a fixed order: fill, stroke, shadow, path, lock, textbox,
        /// client data. A builder that returns null still leaves a null entry in the list.
        /// </summary>
        private IReadOnlyList<ShapeDefinition> BuildCommentChildren(VmlShape shape)
        {
            if (shape == null)
            {
                return null;
            }
            return new List<ShapeDefinition>
            {
                this.BuildFill(shape.Protection),
                this.BuildStroke(shape),
                this.BuildShadow(shape.TextSettings),
                this.BuildPath(shape.TextBox),
                this.BuildLock(shape.Anchor),
                this.BuildTextBox(shape.TextStyle),
                this.BuildClientData(shape.ClientInfo)
            };
        }

        /// <summary>
        /// Graphic children are fill, imagedata and lock, each added even when null. Client data is
        /// added only when present.
        /// </summary>
        private IReadOnlyList<ShapeDefinition> BuildGraphicChildren(VmlShape shape)
        {
            if (shape == null)
            {
                return null;
            }
            var list = new List<ShapeDefinition>();
            list.Add(
                this.BuildFill(shape.Protection)
            );
            list.Add(
                this.BuildImageData(shape.ImageData)
            );
            list.Add(
                this.BuildLock(shape.Anchor)
            );
            if (shape.ClientInfo != null)
            {
                list.Add(
                    this.BuildClientData(shape.ClientInfo)
                );
            }
            return list;
        }

        /// <summary>
        /// Control children start with imagedata when present, followed by shadow, lock, textbox,
        /// fill, stroke, path and client data. These are added unconditionally, so nulls may
        /// appear.
        /// </summary>
        private IReadOnlyList<ShapeDefinition> BuildControlChildren(VmlShape shape)
        {
            if (shape == null)
            {
                return null;
            }
            var list = new List<ShapeDefinition>();
            if (shape.ImageData != null)
            {
                list.Add(
                    this.BuildImageData(shape.ImageData)
                );
            }
            list.Add(
                this.BuildShadow(shape.TextSettings)
            );
            list.Add(
                this.BuildLock(shape.Anchor)
            );
            list.Add(
                this.BuildTextBox(shape.TextStyle)
            );
            list.Add(
                this.BuildFill(shape.Protection)
            );
            list.Add(
                this.BuildStroke(shape)
            );
            list.Add(
                this.BuildPath(shape.TextBox)
            );
            list.Add(
                this.BuildClientData(shape.ClientInfo)
            );
            return list;
        }

        /// <summary>
        /// Linked pictures get only imagedata and client data; either may be null.
        /// </summary>
        private IReadOnlyList<ShapeDefinition> BuildLinkedPictureChildren(VmlShape shape)
        {
            if (shape == null)
            {
                return null;
            }
            return new List<ShapeDefinition>
            {
                this.BuildImageData(shape.ImageData),
                this.BuildClientData(shape.ClientInfo)
            };
        }
        /// <summary>
        /// Maps each drawing kind to its shape type reference. Graphic and linked picture share one
        /// value, and any unlisted kind yields an empty string.
        /// </summary>
        private static string GetShapeType(VmlDrawingKind kind)
        {
            switch (kind)
            {
                case VmlDrawingKind.CommentsVmlDrawing:
                    return "#_x0000_t202";
                case VmlDrawingKind.GraphicVmlDrawing:
                case VmlDrawingKind.LinkedPictureVmlDrawing:
                    return "#_x0000_t75";
                case VmlDrawingKind.ControlVmlDrawing:
                    return "#_x0000_t201";
                case VmlDrawingKind.AutoShapeVmlDrawing:
                    return "#_x0000_t59";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A flag entry carries only its label and no Shapes.
        /// </summary>
        private ShapeEntry CreateFlag(string name)
        {
            return new ShapeEntry { Label = name };
        }

        /// <summary>
        /// Numeric entries carry their value in LongValue, while text and boolean entries use TextValue.
        /// </summary>
        private ShapeEntry CreateNumber(string name, long? number)
        {
            var entry = new ShapeEntry();
            entry.Label = name;
            var item = new JsonShapeItem();
            item.LongValue = number;
            entry.Shapes = new JsonShapeItem[]
            {
                item
            };
            return entry;
        }

        /// <summary>
        /// "Locked" is written as "true" or "false", and every other boolean as "1" or "0".
        /// </summary>
        private ShapeEntry CreateBoolean(string name, bool flag)
        {
            string text;
            if (name == "Locked")
            {
                text = (flag ? "true" : "false");
            }
            else
            {
                text = (flag ? "1" : "0");
            }
            var entry = new ShapeEntry();
            entry.Label = name;
            var item = new JsonShapeItem();
            item.TextValue = text;
            entry.Shapes = new JsonShapeItem[]
            {
                item
            };
            return entry;
        }

        /// <summary>
        /// Wraps the text in a single item. The text may be null; callers check for null before
        /// calling when they need to.
        /// </summary>
        private ShapeEntry CreateText(string name, string text)
        {
            var entry = new ShapeEntry();
            entry.Label = name;
            var item = new JsonShapeItem();
            item.TextValue = text;
            entry.Shapes = new JsonShapeItem[]
            {
                item
            };
            return entry;
        }
    }
}
