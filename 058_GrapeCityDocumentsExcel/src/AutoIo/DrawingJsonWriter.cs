namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    using System;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
    
    /// <summary>
    ///Helper to write object as JSON.
    ///</summary>
    internal class DrawingJsonWriter

    {
        /// <summary>
        /// Public entry point for one drawing part: writes a single JSON object, or null when the
        /// root is null. Label goes under n_ after ConvertBack, Children becomes the c_ array of
        /// anchor objects, Indexes becomes the r_ array of nullable integers, and Info becomes the
        /// rels object. For example, a root with Label set, two children and no Indexes or Info
        /// yields {"n_":&lt;converted label&gt;,"c_":[{...},{...}]} with no r_ or rels key at all.
        /// The caller must leave the writer at a position where a value is allowed, such as the
        /// start of output or just after WritePropertyName.
        /// </summary>
        public static void WriteDrawingRoot(JsonWriter jsonWriter, DrawingObjectInfo jsonValue) {
            // A null root becomes a JSON null, which is distinct from the {} written for a root
            // whose members are all null.
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            // Keys are written only inside their null checks and each is followed by exactly one
            // value, so a null member leaves no key behind and the object never holds a name
            // without a value.
            jsonWriter.WriteStartObject();
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("n_");
                // Label is not written raw: it passes through ConvertBack on the shared
                // ValueConverter<string, string, XmlEntityEscaper> instance, and the string that
                // call returns is what lands in the JSON; the same call wraps most string members
                // in this class.
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Children != null)) {
                jsonWriter.WritePropertyName("c_");
                // Children is written as an array in list order through WriteAnchorList; a null
                // entry in the list shows up as null inside the array, so positions are kept.
                WriteAnchorList(jsonWriter, jsonValue.Children);
            }
            if ((jsonValue.Indexes != null)) {
                jsonWriter.WritePropertyName("r_");
                // Indexes is written as a flat array of numbers through WriteIntList; an element
                // without a value becomes null in place, so a three-element list with a missing
                // middle value stays three entries long.
                WriteIntList(jsonWriter, jsonValue.Indexes);
            }
            if ((jsonValue.Info != null)) {
                jsonWriter.WritePropertyName("rels");
                // Info becomes one relationships object under rels, holding its own n_, xmlns and
                // a c_ array of relationship entries.
                WriteRelationships(jsonWriter, jsonValue.Info);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one entry of the root's c_ array. ShapeFormat's Fill, Line and Effect members
        /// hold the two-cell, one-cell and absolute anchor forms, and Text holds an
        /// AlternateContent wrapper. Each non-null member becomes its own key, so if more than one
        /// is set they are all written side by side in that order; nothing here picks one form over
        /// another.
        /// </summary>
        private static void WriteAnchor(JsonWriter jsonWriter, ShapeFormat jsonValue) {
            // This writer is called only from WriteAnchorList, so a null value here comes from a
            // null element in the anchor list and is written as a null array entry.
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // Fill feeds twoCellAnchor, Line feeds oneCellAnchor and Effect feeds absoluteAnchor;
            // the member names do not describe the keys, so the key strings are the reference when
            // changing this mapping.
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("twoCellAnchor");
                WriteTwoCellAnchor(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Line != null)) {
                jsonWriter.WritePropertyName("oneCellAnchor");
                WriteOneCellAnchor(jsonWriter, jsonValue.Line);
            }
            if ((jsonValue.Effect != null)) {
                jsonWriter.WritePropertyName("absoluteAnchor");
                WriteAbsoluteAnchor(jsonWriter, jsonValue.Effect);
            }
            // Text feeds AlternateContent, whose Choice branch can hold a further anchor of any of
            // the three kinds.
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("AlternateContent");
                WriteAlternateContent(jsonWriter, jsonValue.Text);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a two-cell anchor: an editAs string, from and to cell markers, clientData, then
        /// whichever content kinds are present (sp, grpSp, graphicFrame, cxnSp, pic) and a nested
        /// AlternateContent. Content kinds are independent keys, so a FillFormat2 with both
        /// Properties and Shadow set yields both sp and pic in one object. The same content block,
        /// with the same member-to-key pairing, appears in WriteOneCellAnchor, WriteAbsoluteAnchor
        /// and WriteChoice, so a new content kind has to be added to all four to be written in
        /// every place.
        /// </summary>
        private static void WriteTwoCellAnchor(JsonWriter jsonWriter, FillFormat2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // editAs comes from Key and is written as a converted string; no check is made against
            // any set of allowed values.
            if ((jsonValue.Key != null)) {
                jsonWriter.WritePropertyName("editAs");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Key));
            }
            if ((jsonValue.Primary != null)) {
                // Primary is written as from and Secondary as to, both through WriteMarker;
                // swapping the members would swap the two corners in the output.
                jsonWriter.WritePropertyName("from");
                WriteMarker(jsonWriter, jsonValue.Primary);
            }
            if ((jsonValue.Secondary != null)) {
                jsonWriter.WritePropertyName("to");
                WriteMarker(jsonWriter, jsonValue.Secondary);
            }
            // clientData comes from Pattern and holds the two sheet-behaviour strings written by
            // WriteClientData.
            if ((jsonValue.Pattern != null)) {
                jsonWriter.WritePropertyName("clientData");
                WriteClientData(jsonWriter, jsonValue.Pattern);
            }
            // From here on the keys name the drawn content; Properties feeds sp, Gradient feeds
            // grpSp, PatternData feeds graphicFrame, Picture feeds cxnSp and Shadow feeds pic, and
            // each present member adds its own key.
            if ((jsonValue.Properties != null)) {
                jsonWriter.WritePropertyName("sp");
                WriteShape(jsonWriter, jsonValue.Properties);
            }
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("grpSp");
                WriteGroupShape(jsonWriter, jsonValue.Gradient);
            }
            if ((jsonValue.PatternData != null)) {
                jsonWriter.WritePropertyName("graphicFrame");
                WriteGraphicFrame(jsonWriter, jsonValue.PatternData);
            }
            if ((jsonValue.Picture != null)) {
                jsonWriter.WritePropertyName("cxnSp");
                WriteConnector(jsonWriter, jsonValue.Picture);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("pic");
                WritePicture(jsonWriter, jsonValue.Shadow);
            }
            // AlternateContent recurses back through WriteAlternateContent and WriteChoice, which
            // can contain another two-cell anchor, so nesting depth follows the input and has no
            // fixed limit.
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("AlternateContent");
                WriteAlternateContent(jsonWriter, jsonValue.Text);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a one-cell anchor: a from marker plus an ext size in place of a to marker, then
        /// clientData and the same content keys as the two-cell form. LineFormat.Primary feeds from
        /// and Stops feeds ext; unlike the two-cell form there is no editAs key, because this
        /// writer reads no member for it.
        /// </summary>
        private static void WriteOneCellAnchor(JsonWriter jsonWriter, LineFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Primary != null)) {
                jsonWriter.WritePropertyName("from");
                WriteMarker(jsonWriter, jsonValue.Primary);
            }
            // Stops feeds ext, which WriteExtent writes as cx and cy, replacing the to marker of
            // the two-cell form.
            if ((jsonValue.Stops != null)) {
                jsonWriter.WritePropertyName("ext");
                WriteExtent(jsonWriter, jsonValue.Stops);
            }
            // The content keys below pair members to keys exactly as in WriteTwoCellAnchor:
            // Properties to sp, Gradient to grpSp, PatternData to graphicFrame, Picture to cxnSp,
            // Shadow to pic and Text to AlternateContent.
            if ((jsonValue.Pattern != null)) {
                jsonWriter.WritePropertyName("clientData");
                WriteClientData(jsonWriter, jsonValue.Pattern);
            }
            if ((jsonValue.Properties != null)) {
                jsonWriter.WritePropertyName("sp");
                WriteShape(jsonWriter, jsonValue.Properties);
            }
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("grpSp");
                WriteGroupShape(jsonWriter, jsonValue.Gradient);
            }
            if ((jsonValue.PatternData != null)) {
                jsonWriter.WritePropertyName("graphicFrame");
                WriteGraphicFrame(jsonWriter, jsonValue.PatternData);
            }
            if ((jsonValue.Picture != null)) {
                jsonWriter.WritePropertyName("cxnSp");
                WriteConnector(jsonWriter, jsonValue.Picture);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("pic");
                WritePicture(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("AlternateContent");
                WriteAlternateContent(jsonWriter, jsonValue.Text);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an absolute anchor: pos and ext replace the cell markers, so no from, to or
        /// editAs keys appear, followed by clientData and the shared content keys.
        /// EffectFormat.Colors feeds pos and Stops feeds ext.
        /// </summary>
        private static void WriteAbsoluteAnchor(JsonWriter jsonWriter, EffectFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // Colors feeds pos as an x/y pair from WritePoint; for example, Start holding 100 and
            // End holding 200 as numbers gives "pos":{"x":100,"y":200}.
            if ((jsonValue.Colors != null)) {
                jsonWriter.WritePropertyName("pos");
                WritePoint(jsonWriter, jsonValue.Colors);
            }
            // Stops feeds ext through WriteExtent, the same size writer used by one-cell anchors
            // and transforms.
            if ((jsonValue.Stops != null)) {
                jsonWriter.WritePropertyName("ext");
                WriteExtent(jsonWriter, jsonValue.Stops);
            }
            if ((jsonValue.Pattern != null)) {
                jsonWriter.WritePropertyName("clientData");
                WriteClientData(jsonWriter, jsonValue.Pattern);
            }
            if ((jsonValue.Properties != null)) {
                jsonWriter.WritePropertyName("sp");
                WriteShape(jsonWriter, jsonValue.Properties);
            }
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("grpSp");
                WriteGroupShape(jsonWriter, jsonValue.Gradient);
            }
            if ((jsonValue.PatternData != null)) {
                jsonWriter.WritePropertyName("graphicFrame");
                WriteGraphicFrame(jsonWriter, jsonValue.PatternData);
            }
            if ((jsonValue.Picture != null)) {
                jsonWriter.WritePropertyName("cxnSp");
                WriteConnector(jsonWriter, jsonValue.Picture);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("pic");
                WritePicture(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("AlternateContent");
                WriteAlternateContent(jsonWriter, jsonValue.Text);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes Fallback as an empty object whenever the TextDefaults value exists. None of its
        /// members are read, so any data it carries is dropped and only its presence survives in
        /// the JSON; a null value gives null instead of {}.
        /// </summary>
        private static void WriteFallback(JsonWriter jsonWriter, TextDefaults jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an AlternateContent wrapper with an optional Choice object from Style and an
        /// optional Fallback object from Defaults. It is reached from all three anchor writers and
        /// from WriteChoice, which makes it mutually recursive with WriteChoice; nothing here
        /// tracks depth or visited nodes, so the input must be finite and acyclic.
        /// </summary>
        private static void WriteAlternateContent(JsonWriter jsonWriter, TextFormat2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // Style feeds Choice; if both Style and Defaults are null the wrapper is written as
            // {}.
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("Choice");
                WriteChoice(jsonWriter, jsonValue.Style);
            }
            if ((jsonValue.Defaults != null)) {
                jsonWriter.WritePropertyName("Fallback");
                WriteFallback(jsonWriter, jsonValue.Defaults);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the Choice branch: a Requires string followed by any anchor forms and content
        /// kinds the TextStyle holds. It combines the keys of WriteAnchor with the content block of
        /// the anchor writers, so a Choice can carry a twoCellAnchor directly or a bare sp, and
        /// each non-null member is written independently of the others.
        /// </summary>
        private static void WriteChoice(JsonWriter jsonWriter, TextStyle jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // Requires, from Content, is the first key of the Choice object and is written as a
            // converted string.
            if ((jsonValue.Content != null)) {
                jsonWriter.WritePropertyName("Requires");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Content));
            }
            // Fill, Line and Effect feed the three anchor kinds exactly as in WriteAnchor.
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("twoCellAnchor");
                WriteTwoCellAnchor(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Line != null)) {
                jsonWriter.WritePropertyName("oneCellAnchor");
                WriteOneCellAnchor(jsonWriter, jsonValue.Line);
            }
            if ((jsonValue.Effect != null)) {
                jsonWriter.WritePropertyName("absoluteAnchor");
                WriteAbsoluteAnchor(jsonWriter, jsonValue.Effect);
            }
            // The content keys follow with the same member-to-key pairing as the anchor writers.
            if ((jsonValue.Properties != null)) {
                jsonWriter.WritePropertyName("sp");
                WriteShape(jsonWriter, jsonValue.Properties);
            }
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("grpSp");
                WriteGroupShape(jsonWriter, jsonValue.Gradient);
            }
            if ((jsonValue.PatternData != null)) {
                jsonWriter.WritePropertyName("graphicFrame");
                WriteGraphicFrame(jsonWriter, jsonValue.PatternData);
            }
            if ((jsonValue.Picture != null)) {
                jsonWriter.WritePropertyName("cxnSp");
                WriteConnector(jsonWriter, jsonValue.Picture);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("pic");
                WritePicture(jsonWriter, jsonValue.Shadow);
            }
            // A Choice may hold another AlternateContent, giving the recursion between this writer
            // and WriteAlternateContent.
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("AlternateContent");
                WriteAlternateContent(jsonWriter, jsonValue.Text);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one sp shape object. Name, Title and Description are strings written under
        /// textlink, fLocksText and fPublished; Geometry, SoftEdge, Reflection and ThreeD feed
        /// nvSpPr, spPr, style and txBody; Scene3D becomes the lossless block. It is reached from
        /// every anchor writer, from WriteChoice and from WriteGroupChild, so any change here
        /// affects shapes at every nesting level.
        /// </summary>
        private static void WriteShape(JsonWriter jsonWriter, ShapeProperties jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // textlink, fLocksText and fPublished are written as converted strings whatever text
            // they hold, so a flag value keeps its string form instead of becoming a JSON boolean.
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("textlink");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("fLocksText");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Title));
            }
            if ((jsonValue.Description != null)) {
                jsonWriter.WritePropertyName("fPublished");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Description));
            }
            // Geometry feeds nvSpPr and SoftEdge feeds spPr; the member names do not describe the
            // keys they produce.
            if ((jsonValue.Geometry != null)) {
                jsonWriter.WritePropertyName("nvSpPr");
                WriteShapeNonVisual(jsonWriter, jsonValue.Geometry);
            }
            if ((jsonValue.SoftEdge != null)) {
                jsonWriter.WritePropertyName("spPr");
                WriteShapeProperties(jsonWriter, jsonValue.SoftEdge);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("style");
                WriteShapeStyle(jsonWriter, jsonValue.Reflection);
            }
            // ThreeD feeds txBody, which carries body properties, list styles and paragraphs
            // through WriteTextBody.
            if ((jsonValue.ThreeD != null)) {
                jsonWriter.WritePropertyName("txBody");
                WriteTextBody(jsonWriter, jsonValue.ThreeD);
            }
            // lossless goes through WriteLossless, the one writer that hands part of its payload
            // to a default JsonSerializer.
            if ((jsonValue.Scene3D != null)) {
                jsonWriter.WritePropertyName("lossless");
                WriteLossless(jsonWriter, jsonValue.Scene3D);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes nvSpPr as two parts: cNvPr from Metadata through the shared
        /// WriteNonVisualProperties, and cNvSpPr from Link. The cNvPr writer is shared with group,
        /// graphic-frame, connector and picture nodes, so its output has the same keys in all of
        /// them.
        /// </summary>
        private static void WriteShapeNonVisual(JsonWriter jsonWriter, ShapeGeometry jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Metadata != null)) {
                jsonWriter.WritePropertyName("cNvPr");
                WriteNonVisualProperties(jsonWriter, jsonValue.Metadata);
            }
            if ((jsonValue.Link != null)) {
                jsonWriter.WritePropertyName("cNvSpPr");
                WriteNonVisualShapeProperties(jsonWriter, jsonValue.Link);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the common cNvPr object: id through WriteInteger, then name, descr, hidden and
        /// title as converted strings from Label, AltText, Tag and Hint, then two hyperlink objects
        /// and an extLst. Offset feeds hlinkClick and Size feeds hlinkHover; both go through
        /// WriteHyperlink, so the two objects have the same key set.
        /// </summary>
        private static void WriteNonVisualProperties(JsonWriter jsonWriter, ShapeMetadata jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // id goes through WriteInteger, so it appears as a number when the IntegerValue holds
            // one, otherwise as its raw text, otherwise as null with the key still present.
            if ((jsonValue.Id != null)) {
                jsonWriter.WritePropertyName("id");
                WriteInteger(jsonWriter, jsonValue.Id);
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("name");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.AltText != null)) {
                jsonWriter.WritePropertyName("descr");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.AltText));
            }
            // hidden is written as the converted string the model holds, not as a JSON boolean.
            if ((jsonValue.Tag != null)) {
                jsonWriter.WritePropertyName("hidden");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Tag));
            }
            if ((jsonValue.Hint != null)) {
                jsonWriter.WritePropertyName("title");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Hint));
            }
            // hlinkClick and hlinkHover are written in that order and are independent; either,
            // both or neither may appear.
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("hlinkClick");
                WriteHyperlink(jsonWriter, jsonValue.Offset);
            }
            if ((jsonValue.Size != null)) {
                jsonWriter.WritePropertyName("hlinkHover");
                WriteHyperlink(jsonWriter, jsonValue.Size);
            }
            // Arrow feeds extLst, which wraps one extension object or an array of them depending
            // on what WriteExtensions finds.
            if ((jsonValue.Arrow != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Arrow);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cNvSpPr: txBox as a converted string from Address, spLocks as a lock-flag object
        /// from Hyperlink, and an extLst from Arrow.
        /// </summary>
        private static void WriteNonVisualShapeProperties(JsonWriter jsonWriter, ShapeLink jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Address != null)) {
                jsonWriter.WritePropertyName("txBox");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Address));
            }
            if ((jsonValue.Hyperlink != null)) {
                jsonWriter.WritePropertyName("spLocks");
                WriteShapeLocks(jsonWriter, jsonValue.Hyperlink);
            }
            if ((jsonValue.Arrow != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Arrow);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes spLocks with eleven possible string flags and an extLst. Target feeds noTextEdit;
        /// First through Tenth feed the remaining ten keys in order, so for example Fourth becomes
        /// noChangeShapeType and Tenth becomes noSelect. Each flag keeps its string form, so
        /// whatever text is stored is written as text rather than as a number or boolean.
        /// </summary>
        private static void WriteShapeLocks(JsonWriter jsonWriter, ShapeHyperlink jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // noTextEdit is the key only shape locks carry; the ten keys after it appear in the
            // same order in connector and picture locks.
            if ((jsonValue.Target != null)) {
                jsonWriter.WritePropertyName("noTextEdit");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Target));
            }
            if ((jsonValue.First != null)) {
                jsonWriter.WritePropertyName("noChangeAspect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.First));
            }
            if ((jsonValue.Second != null)) {
                jsonWriter.WritePropertyName("noAdjustHandles");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Second));
            }
            if ((jsonValue.Third != null)) {
                jsonWriter.WritePropertyName("noChangeArrowheads");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Third));
            }
            if ((jsonValue.Fourth != null)) {
                jsonWriter.WritePropertyName("noChangeShapeType");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Fourth));
            }
            if ((jsonValue.Fifth != null)) {
                jsonWriter.WritePropertyName("noEditPoints");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Fifth));
            }
            if ((jsonValue.Sixth != null)) {
                jsonWriter.WritePropertyName("noGrp");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Sixth));
            }
            if ((jsonValue.Seventh != null)) {
                jsonWriter.WritePropertyName("noMove");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Seventh));
            }
            if ((jsonValue.Eighth != null)) {
                jsonWriter.WritePropertyName("noResize");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Eighth));
            }
            if ((jsonValue.Ninth != null)) {
                jsonWriter.WritePropertyName("noRot");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Ninth));
            }
            if ((jsonValue.Tenth != null)) {
                jsonWriter.WritePropertyName("noSelect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Tenth));
            }
            // extLst is the last key here, after all eleven flags.
            if ((jsonValue.Arrow != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Arrow);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a fill choice as an object with up to six keys: noFill, solidFill, gradFill,
        /// blipFill, pattFill and grpFill, from Shapes, Group, Transform, Drawing, TextBox and
        /// Layout. Nothing restricts the output to one key; each non-null member adds its own. Its
        /// only caller is the fill key of WriteEffect; shape, group, line and run writers write
        /// these keys inline instead.
        /// </summary>
        private static void WriteFillProperties(JsonWriter jsonWriter, ShapeSettings jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // noFill and grpFill carry no data of their own and are written as {} when present.
            if ((jsonValue.Shapes != null)) {
                jsonWriter.WritePropertyName("noFill");
                WriteNoFill(jsonWriter, jsonValue.Shapes);
            }
            if ((jsonValue.Group != null)) {
                jsonWriter.WritePropertyName("solidFill");
                WriteColor(jsonWriter, jsonValue.Group);
            }
            if ((jsonValue.Transform != null)) {
                jsonWriter.WritePropertyName("gradFill");
                WriteGradientFill(jsonWriter, jsonValue.Transform);
            }
            if ((jsonValue.Drawing != null)) {
                jsonWriter.WritePropertyName("blipFill");
                WriteBlipFill(jsonWriter, jsonValue.Drawing);
            }
            if ((jsonValue.TextBox != null)) {
                jsonWriter.WritePropertyName("pattFill");
                WritePatternFill(jsonWriter, jsonValue.TextBox);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("grpFill");
                WriteGroupFill(jsonWriter, jsonValue.Layout);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes spPr for shapes, connectors and pictures. The output order is xfrm, prstGeom, ln
        /// and extLst first, then the six fill keys, then bwMode, scene3d, sp3d, effectLst,
        /// effectDag and custGeom, so extLst sits between ln and the fills. Each member is written
        /// independently, so a ShapeStyleSet with both Font and Hyperlink set yields both prstGeom
        /// and custGeom.
        /// </summary>
        private static void WriteShapeProperties(JsonWriter jsonWriter, ShapeStyleSet jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Fill != null)) {
                // Fill feeds xfrm through the internal WriteTransform and Font feeds prstGeom; the
                // member names say nothing about the keys.
                jsonWriter.WritePropertyName("xfrm");
                WriteTransform(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Font != null)) {
                jsonWriter.WritePropertyName("prstGeom");
                WritePresetGeometry(jsonWriter, jsonValue.Font);
            }
            // Border feeds ln through WriteLine, the same writer run properties use for text
            // outlines.
            if ((jsonValue.Border != null)) {
                jsonWriter.WritePropertyName("ln");
                WriteLine(jsonWriter, jsonValue.Border);
            }
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Gradient);
            }
            // The six fill keys are written inline here rather than through WriteFillProperties,
            // in the order noFill, solidFill, gradFill, blipFill, pattFill, grpFill.
            if ((jsonValue.LineStyle != null)) {
                jsonWriter.WritePropertyName("noFill");
                WriteNoFill(jsonWriter, jsonValue.LineStyle);
            }
            if ((jsonValue.LineDash != null)) {
                jsonWriter.WritePropertyName("solidFill");
                WriteColor(jsonWriter, jsonValue.LineDash);
            }
            if ((jsonValue.TextSpacing != null)) {
                jsonWriter.WritePropertyName("gradFill");
                WriteGradientFill(jsonWriter, jsonValue.TextSpacing);
            }
            if ((jsonValue.TextBody != null)) {
                jsonWriter.WritePropertyName("blipFill");
                WriteBlipFill(jsonWriter, jsonValue.TextBody);
            }
            if ((jsonValue.TextBorder != null)) {
                jsonWriter.WritePropertyName("pattFill");
                WritePatternFill(jsonWriter, jsonValue.TextBorder);
            }
            if ((jsonValue.TextShadow != null)) {
                jsonWriter.WritePropertyName("grpFill");
                WriteGroupFill(jsonWriter, jsonValue.TextShadow);
            }
            // bwMode follows the fills as a converted string from Name.
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("bwMode");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            // CellFormat feeds scene3d and CellBorder feeds sp3d, the camera/light setup and the
            // extrusion/bevel settings.
            if ((jsonValue.CellFormat != null)) {
                jsonWriter.WritePropertyName("scene3d");
                WriteScene3D(jsonWriter, jsonValue.CellFormat);
            }
            if ((jsonValue.CellBorder != null)) {
                jsonWriter.WritePropertyName("sp3d");
                WriteShape3D(jsonWriter, jsonValue.CellBorder);
            }
            // effectLst (from Alignment) and effectDag (from Lock) are independent keys; both are
            // written if both members are set.
            if ((jsonValue.Alignment != null)) {
                jsonWriter.WritePropertyName("effectLst");
                WriteEffectList(jsonWriter, jsonValue.Alignment);
            }
            // effectDag is written as whatever WriteEffectDag chooses: one container object or an
            // array of effect objects.
            if ((jsonValue.Lock != null)) {
                jsonWriter.WritePropertyName("effectDag");
                WriteEffectDag(jsonWriter, jsonValue.Lock);
            }
            // custGeom, from Hyperlink, is the last key and carries the full custom-geometry tree
            // through WriteCustomGeometry.
            if ((jsonValue.Hyperlink != null)) {
                jsonWriter.WritePropertyName("custGeom");
                WriteCustomGeometry(jsonWriter, jsonValue.Hyperlink);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one element of a group's c_ array. A ChartSeries can carry both the group's own
        /// parts (nvGrpSpPr, grpSpPr, n_, c_, lossless) and a child shape (sp, graphicFrame, cxnSp,
        /// pic), all as independent keys. The output order is nvGrpSpPr, grpSpPr, sp, n_, c_,
        /// lossless, graphicFrame, cxnSp, pic, so a shape child's sp key comes before the group
        /// keys while the other child kinds come after them.
        /// </summary>
        private static void WriteGroupChild(JsonWriter jsonWriter, ChartSeries jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // Format and Text feed the group's own nvGrpSpPr and grpSpPr; Layout2 feeds a shape
            // written under sp.
            if ((jsonValue.Format != null)) {
                jsonWriter.WritePropertyName("nvGrpSpPr");
                WriteGroupNonVisual(jsonWriter, jsonValue.Format);
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("grpSpPr");
                WriteGroupShapeProperties(jsonWriter, jsonValue.Text);
            }
            if ((jsonValue.Layout2 != null)) {
                jsonWriter.WritePropertyName("sp");
                WriteShape(jsonWriter, jsonValue.Layout2);
            }
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("n_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            // Shapes recurses through WriteGroupChildren, so a child that is itself a group yields
            // a nested c_ array of the same object kind, to whatever depth the input has.
            if ((jsonValue.Shapes != null)) {
                jsonWriter.WritePropertyName("c_");
                WriteGroupChildren(jsonWriter, jsonValue.Shapes);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("lossless");
                WriteLossless(jsonWriter, jsonValue.Layout);
            }
            // Content, Drawing and Target feed graphicFrame, cxnSp and pic through the same
            // writers the anchors use.
            if ((jsonValue.Content != null)) {
                jsonWriter.WritePropertyName("graphicFrame");
                WriteGraphicFrame(jsonWriter, jsonValue.Content);
            }
            if ((jsonValue.Drawing != null)) {
                jsonWriter.WritePropertyName("cxnSp");
                WriteConnector(jsonWriter, jsonValue.Drawing);
            }
            if ((jsonValue.Target != null)) {
                jsonWriter.WritePropertyName("pic");
                WritePicture(jsonWriter, jsonValue.Target);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a grpSp object with only n_, c_ and lossless from Name, Shapes and Layout. The
        /// group's nvGrpSpPr and grpSpPr keys are not written here; they appear only inside the c_
        /// elements that WriteGroupChild writes. A group with Name set and two shape children gives
        /// {"n_":&lt;converted name&gt;,"c_":[{"sp":{...}},{"sp":{...}}]}.
        /// </summary>
        private static void WriteGroupShape(JsonWriter jsonWriter, SeriesInfo jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("n_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            // Children go through WriteGroupChildren, which keeps list order and writes null for
            // null elements.
            if ((jsonValue.Shapes != null)) {
                jsonWriter.WritePropertyName("c_");
                WriteGroupChildren(jsonWriter, jsonValue.Shapes);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("lossless");
                WriteLossless(jsonWriter, jsonValue.Layout);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes nvGrpSpPr: cNvPr through the shared non-visual writer from Style, and cNvGrpSpPr
        /// from Line.
        /// </summary>
        private static void WriteGroupNonVisual(JsonWriter jsonWriter, ShapeFormat2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("cNvPr");
                WriteNonVisualProperties(jsonWriter, jsonValue.Style);
            }
            if ((jsonValue.Line != null)) {
                jsonWriter.WritePropertyName("cNvGrpSpPr");
                WriteNonVisualGroupProperties(jsonWriter, jsonValue.Line);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cNvGrpSpPr with grpSpLocks from Properties and extLst from Fill; if both are null
        /// it is written as {}.
        /// </summary>
        private static void WriteNonVisualGroupProperties(JsonWriter jsonWriter, ShapeLine jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Properties != null)) {
                jsonWriter.WritePropertyName("grpSpLocks");
                WriteGroupLocks(jsonWriter, jsonValue.Properties);
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Fill);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes grpSpLocks as up to seven string flags and an extLst. The keys are noGrp,
        /// noUngrp, noSelect, noRot, noChangeAspect, noMove and noResize, from FontName, FontStyle,
        /// FontColor, FontSize, Spacing, Kerning and Language, which is a different key order from
        /// the shape, connector and picture lock writers. Shadow feeds the trailing extLst.
        /// </summary>
        private static void WriteGroupLocks(JsonWriter jsonWriter, LineProperties jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.FontName != null)) {
                jsonWriter.WritePropertyName("noGrp");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FontName));
            }
            if ((jsonValue.FontStyle != null)) {
                jsonWriter.WritePropertyName("noUngrp");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FontStyle));
            }
            if ((jsonValue.FontColor != null)) {
                jsonWriter.WritePropertyName("noSelect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FontColor));
            }
            if ((jsonValue.FontSize != null)) {
                jsonWriter.WritePropertyName("noRot");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FontSize));
            }
            if ((jsonValue.Spacing != null)) {
                jsonWriter.WritePropertyName("noChangeAspect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Spacing));
            }
            if ((jsonValue.Kerning != null)) {
                jsonWriter.WritePropertyName("noMove");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Kerning));
            }
            if ((jsonValue.Language != null)) {
                jsonWriter.WritePropertyName("noResize");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Language));
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Shadow);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes grpSpPr: xfrm through WriteGroupTransform, which adds child offset and extent,
        /// then extLst and the six fill keys. There is no prstGeom, ln, bwMode or effect key here,
        /// unlike WriteShapeProperties, because TextFormat3 is read only for these members.
        /// </summary>
        private static void WriteGroupShapeProperties(JsonWriter jsonWriter, TextFormat3 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("xfrm");
                WriteGroupTransform(jsonWriter, jsonValue.Style);
            }
            // extLst, from Gradient, again precedes the fill keys in the output.
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Gradient);
            }
            if ((jsonValue.LineStyle != null)) {
                jsonWriter.WritePropertyName("noFill");
                WriteNoFill(jsonWriter, jsonValue.LineStyle);
            }
            if ((jsonValue.LineDash != null)) {
                jsonWriter.WritePropertyName("solidFill");
                WriteColor(jsonWriter, jsonValue.LineDash);
            }
            if ((jsonValue.TextSpacing != null)) {
                jsonWriter.WritePropertyName("gradFill");
                WriteGradientFill(jsonWriter, jsonValue.TextSpacing);
            }
            if ((jsonValue.TextBody != null)) {
                jsonWriter.WritePropertyName("blipFill");
                WriteBlipFill(jsonWriter, jsonValue.TextBody);
            }
            if ((jsonValue.TextBorder != null)) {
                jsonWriter.WritePropertyName("pattFill");
                WritePatternFill(jsonWriter, jsonValue.TextBorder);
            }
            if ((jsonValue.TextShadow != null)) {
                jsonWriter.WritePropertyName("grpFill");
                WriteGroupFill(jsonWriter, jsonValue.TextShadow);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a group xfrm: rot as an integer, flipH and flipV as strings, off and ext for the
        /// group's own position and size, and chOff and chExt for the child coordinate space. For
        /// example, PrimaryColor with Start 10 and End 20 gives "off":{"x":10,"y":20}, and
        /// SecondaryScheme with Low 100 and High 50 gives "chExt":{"cx":100,"cy":50}.
        /// </summary>
        private static void WriteGroupTransform(JsonWriter jsonWriter, TextStyle2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // rot comes from Coordinate through WriteInteger; flipH and flipV are converted
            // strings from Text and Label.
            if ((jsonValue.Coordinate != null)) {
                jsonWriter.WritePropertyName("rot");
                WriteInteger(jsonWriter, jsonValue.Coordinate);
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("flipH");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("flipV");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.PrimaryColor != null)) {
                jsonWriter.WritePropertyName("off");
                WritePoint(jsonWriter, jsonValue.PrimaryColor);
            }
            if ((jsonValue.PrimaryScheme != null)) {
                jsonWriter.WritePropertyName("ext");
                WriteExtent(jsonWriter, jsonValue.PrimaryScheme);
            }
            // SecondaryColor and SecondaryScheme feed chOff and chExt, the two keys the plain
            // WriteTransform never writes.
            if ((jsonValue.SecondaryColor != null)) {
                jsonWriter.WritePropertyName("chOff");
                WritePoint(jsonWriter, jsonValue.SecondaryColor);
            }
            if ((jsonValue.SecondaryScheme != null)) {
                jsonWriter.WritePropertyName("chExt");
                WriteExtent(jsonWriter, jsonValue.SecondaryScheme);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a graphicFrame: macro and fPublished strings from Name and Label,
        /// nvGraphicFramePr from Geometry, an xfrm from ColorInfo, a graphic object from Effects,
        /// and lossless from Attributes. It is used for frames inside anchors, Choice branches and
        /// group children.
        /// </summary>
        private static void WriteGraphicFrame(JsonWriter jsonWriter, ShapeContent jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("macro");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("fPublished");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Geometry != null)) {
                jsonWriter.WritePropertyName("nvGraphicFramePr");
                WriteGraphicFrameNonVisual(jsonWriter, jsonValue.Geometry);
            }
            // ColorInfo feeds xfrm through the same WriteTransform used by spPr, so a frame's
            // transform has rot, flipH, flipV, off and ext but never chOff or chExt.
            if ((jsonValue.ColorInfo != null)) {
                jsonWriter.WritePropertyName("xfrm");
                WriteTransform(jsonWriter, jsonValue.ColorInfo);
            }
            // Effects feeds graphic, an object whose only possible key is graphicData.
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("graphic");
                WriteGraphic(jsonWriter, jsonValue.Effects);
            }
            if ((jsonValue.Attributes != null)) {
                jsonWriter.WritePropertyName("lossless");
                WriteLossless(jsonWriter, jsonValue.Attributes);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes nvGraphicFramePr: cNvPr from Bounds through the shared non-visual writer, and
        /// cNvGraphicFramePr from Path.
        /// </summary>
        private static void WriteGraphicFrameNonVisual(JsonWriter jsonWriter, ShapeGeometry2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Bounds != null)) {
                jsonWriter.WritePropertyName("cNvPr");
                WriteNonVisualProperties(jsonWriter, jsonValue.Bounds);
            }
            if ((jsonValue.Path != null)) {
                jsonWriter.WritePropertyName("cNvGraphicFramePr");
                WriteNonVisualGraphicFrameProperties(jsonWriter, jsonValue.Path);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cNvGraphicFramePr with graphicFrameLocks from PathData and an extLst from
        /// Gradient.
        /// </summary>
        private static void WriteNonVisualGraphicFrameProperties(JsonWriter jsonWriter, GeometryPath jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.PathData != null)) {
                jsonWriter.WritePropertyName("graphicFrameLocks");
                WriteGraphicFrameLocks(jsonWriter, jsonValue.PathData);
            }
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Gradient);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes graphicFrameLocks as up to six string flags and an extLst: Start, End, Step,
        /// Stop, Offset and Scale feed noGrp, noDrilldown, noSelect, noChangeAspect, noMove and
        /// noResize in that order, and Fill feeds extLst. noDrilldown appears only in this lock
        /// writer.
        /// </summary>
        private static void WriteGraphicFrameLocks(JsonWriter jsonWriter, PathProperties jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Start != null)) {
                jsonWriter.WritePropertyName("noGrp");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Start));
            }
            if ((jsonValue.End != null)) {
                jsonWriter.WritePropertyName("noDrilldown");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.End));
            }
            if ((jsonValue.Step != null)) {
                jsonWriter.WritePropertyName("noSelect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Step));
            }
            if ((jsonValue.Stop != null)) {
                jsonWriter.WritePropertyName("noChangeAspect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Stop));
            }
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("noMove");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Offset));
            }
            if ((jsonValue.Scale != null)) {
                jsonWriter.WritePropertyName("noResize");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Scale));
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Fill);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes graphic as an object with one optional key, graphicData from Settings; with
        /// Settings null the result is {}.
        /// </summary>
        private static void WriteGraphic(JsonWriter jsonWriter, ShapeEffects jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Settings != null)) {
                jsonWriter.WritePropertyName("graphicData");
                WriteGraphicData(jsonWriter, jsonValue.Settings);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a chart reference as an object with the single key r:id from Value. The colon is
        /// part of the property name and is written verbatim; JSON places no restriction on it.
        /// </summary>
        private static void WriteChartReference(JsonWriter jsonWriter, ColorName jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("r:id");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Value));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes graphicData: a uri string from Name, then a chart reference from Value and a
        /// slicer reference from Effect.
        /// </summary>
        private static void WriteGraphicData(JsonWriter jsonWriter, EffectSettings jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("uri");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            // chart and slicer are independent keys; if both Value and Effect are set, both
            // references are written in the same object.
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("chart");
                WriteChartReference(jsonWriter, jsonValue.Value);
            }
            if ((jsonValue.Effect != null)) {
                jsonWriter.WritePropertyName("slicer");
                WriteSlicerReference(jsonWriter, jsonValue.Effect);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a slicer reference as an object holding only name, taken from Text after
        /// ConvertBack.
        /// </summary>
        private static void WriteSlicerReference(JsonWriter jsonWriter, EffectValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("name");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a cxnSp connector: macro and fPublished strings, nvCxnSpPr from Transform, spPr
        /// from Style, style from Effects and lossless from Attributes. Unlike WriteShape there is
        /// no txBody key, because ShapeDrawing is read only for these members.
        /// </summary>
        private static void WriteConnector(JsonWriter jsonWriter, ShapeDrawing jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("macro");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("fPublished");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Transform != null)) {
                jsonWriter.WritePropertyName("nvCxnSpPr");
                WriteConnectorNonVisual(jsonWriter, jsonValue.Transform);
            }
            // Style and Effects feed spPr and style through the writers shared with shapes and
            // pictures, so connector geometry, line and fill keys match theirs.
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("spPr");
                WriteShapeProperties(jsonWriter, jsonValue.Style);
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("style");
                WriteShapeStyle(jsonWriter, jsonValue.Effects);
            }
            if ((jsonValue.Attributes != null)) {
                jsonWriter.WritePropertyName("lossless");
                WriteLossless(jsonWriter, jsonValue.Attributes);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes nvCxnSpPr: cNvPr from Bounds through the shared non-visual writer and cNvCxnSpPr
        /// from Data.
        /// </summary>
        private static void WriteConnectorNonVisual(JsonWriter jsonWriter, ShapeTransform jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Bounds != null)) {
                jsonWriter.WritePropertyName("cNvPr");
                WriteNonVisualProperties(jsonWriter, jsonValue.Bounds);
            }
            if ((jsonValue.Data != null)) {
                jsonWriter.WritePropertyName("cNvCxnSpPr");
                WriteNonVisualConnectorProperties(jsonWriter, jsonValue.Data);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cNvCxnSpPr: cxnSpLocks from Offset, the two connection endpoints and an extLst
        /// from Fill.
        /// </summary>
        private static void WriteNonVisualConnectorProperties(JsonWriter jsonWriter, TransformData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("cxnSpLocks");
                WriteConnectorLocks(jsonWriter, jsonValue.Offset);
            }
            // Size feeds stCxn and Scale feeds endCxn; both use WriteConnection, giving an object
            // with id and idx.
            if ((jsonValue.Size != null)) {
                jsonWriter.WritePropertyName("stCxn");
                WriteConnection(jsonWriter, jsonValue.Size);
            }
            if ((jsonValue.Scale != null)) {
                jsonWriter.WritePropertyName("endCxn");
                WriteConnection(jsonWriter, jsonValue.Scale);
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Fill);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cxnSpLocks with ten string flags and an extLst. The flag keys and their order
        /// match the last ten keys of WriteShapeLocks, from noChangeAspect to noSelect; there is no
        /// noTextEdit key here.
        /// </summary>
        private static void WriteConnectorLocks(JsonWriter jsonWriter, TransformOffset jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // TransformOffset exposes two members named First: the cast to ShapeStrings reaches
            // the base class's string First, written here as noChangeAspect, while the uncast
            // jsonValue.First further down is the derived type's own member, written as an
            // extension list. Without the cast this read would resolve to the derived member
            // instead.
            if ((((ShapeStrings)jsonValue).First != null)) {
                jsonWriter.WritePropertyName("noChangeAspect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(((ShapeStrings)jsonValue).First));
            }
            if ((jsonValue.Second != null)) {
                jsonWriter.WritePropertyName("noAdjustHandles");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Second));
            }
            if ((jsonValue.Third != null)) {
                jsonWriter.WritePropertyName("noChangeArrowheads");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Third));
            }
            if ((jsonValue.Fourth != null)) {
                jsonWriter.WritePropertyName("noChangeShapeType");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Fourth));
            }
            if ((jsonValue.Fifth != null)) {
                jsonWriter.WritePropertyName("noEditPoints");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Fifth));
            }
            if ((jsonValue.Sixth != null)) {
                jsonWriter.WritePropertyName("noGrp");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Sixth));
            }
            if ((jsonValue.Seventh != null)) {
                jsonWriter.WritePropertyName("noMove");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Seventh));
            }
            if ((jsonValue.Eighth != null)) {
                jsonWriter.WritePropertyName("noResize");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Eighth));
            }
            if ((jsonValue.Ninth != null)) {
                jsonWriter.WritePropertyName("noRot");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Ninth));
            }
            if ((jsonValue.Tenth != null)) {
                jsonWriter.WritePropertyName("noSelect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Tenth));
            }
            // This First is the derived type's own member, passed to WriteExtensionList, so extLst
            // is the last key and comes from a different value than noChangeAspect.
            if ((jsonValue.First != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.First);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a connection endpoint as {"id":..., "idx":...}, with Width and Height each going
        /// through WriteInteger; it serves both stCxn and endCxn.
        /// </summary>
        private static void WriteConnection(JsonWriter jsonWriter, TransformSize jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Width != null)) {
                jsonWriter.WritePropertyName("id");
                WriteInteger(jsonWriter, jsonValue.Width);
            }
            if ((jsonValue.Height != null)) {
                jsonWriter.WritePropertyName("idx");
                WriteInteger(jsonWriter, jsonValue.Height);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a pic object: macro and fPublished strings, nvPicPr from Anchor, blipFill from
        /// Position, spPr from Style, style from Effects and lossless from Attributes. The image
        /// content sits in blipFill, written by the same writer used for picture fills in shape
        /// properties.
        /// </summary>
        private static void WritePicture(JsonWriter jsonWriter, ShapeAnchor jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("macro");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("fPublished");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("nvPicPr");
                WritePictureNonVisual(jsonWriter, jsonValue.Anchor);
            }
            // Position feeds blipFill through the shared WriteBlipFill, so the picture's image
            // reference sits inside its blip object with the r:embed and r_ keys.
            if ((jsonValue.Position != null)) {
                jsonWriter.WritePropertyName("blipFill");
                WriteBlipFill(jsonWriter, jsonValue.Position);
            }
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("spPr");
                WriteShapeProperties(jsonWriter, jsonValue.Style);
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("style");
                WriteShapeStyle(jsonWriter, jsonValue.Effects);
            }
            if ((jsonValue.Attributes != null)) {
                jsonWriter.WritePropertyName("lossless");
                WriteLossless(jsonWriter, jsonValue.Attributes);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes nvPicPr: cNvPr from Bounds through the shared non-visual writer and cNvPicPr from
        /// Info.
        /// </summary>
        private static void WritePictureNonVisual(JsonWriter jsonWriter, AnchorInfo jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Bounds != null)) {
                jsonWriter.WritePropertyName("cNvPr");
                WriteNonVisualProperties(jsonWriter, jsonValue.Bounds);
            }
            if ((jsonValue.Info != null)) {
                jsonWriter.WritePropertyName("cNvPicPr");
                WriteNonVisualPictureProperties(jsonWriter, jsonValue.Info);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cNvPicPr: preferRelativeResize as a converted string from Name, picLocks from
        /// Mode and an extLst from Offset.
        /// </summary>
        private static void WriteNonVisualPictureProperties(JsonWriter jsonWriter, AnchorPoint jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("preferRelativeResize");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Mode != null)) {
                jsonWriter.WritePropertyName("picLocks");
                WritePictureLocks(jsonWriter, jsonValue.Mode);
            }
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Offset);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes picLocks: noCrop from First, an extLst from Style, then the ten shared lock flags
        /// from noChangeAspect to noSelect. Both noCrop and noChangeAspect read a member called
        /// First; the second read goes through a cast to ShapeStrings, so when ShapeLabel declares
        /// its own First the two keys carry different values.
        /// </summary>
        private static void WritePictureLocks(JsonWriter jsonWriter, ShapeLabel jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.First != null)) {
                jsonWriter.WritePropertyName("noCrop");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.First));
            }
            // extLst is written second, right after noCrop, so it precedes the ten shared lock
            // flags in the output.
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Style);
            }
            // The cast selects the First member as seen through ShapeStrings; this is the value
            // the connector and shape lock writers also place under noChangeAspect.
            if ((((ShapeStrings)jsonValue).First != null)) {
                jsonWriter.WritePropertyName("noChangeAspect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(((ShapeStrings)jsonValue).First));
            }
            if ((jsonValue.Second != null)) {
                jsonWriter.WritePropertyName("noAdjustHandles");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Second));
            }
            if ((jsonValue.Third != null)) {
                jsonWriter.WritePropertyName("noChangeArrowheads");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Third));
            }
            if ((jsonValue.Fourth != null)) {
                jsonWriter.WritePropertyName("noChangeShapeType");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Fourth));
            }
            if ((jsonValue.Fifth != null)) {
                jsonWriter.WritePropertyName("noEditPoints");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Fifth));
            }
            if ((jsonValue.Sixth != null)) {
                jsonWriter.WritePropertyName("noGrp");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Sixth));
            }
            if ((jsonValue.Seventh != null)) {
                jsonWriter.WritePropertyName("noMove");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Seventh));
            }
            if ((jsonValue.Eighth != null)) {
                jsonWriter.WritePropertyName("noResize");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Eighth));
            }
            if ((jsonValue.Ninth != null)) {
                jsonWriter.WritePropertyName("noRot");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Ninth));
            }
            if ((jsonValue.Tenth != null)) {
                jsonWriter.WritePropertyName("noSelect");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Tenth));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes clientData with two optional string keys, fLocksWithSheet from Name and
        /// fPrintsWithSheet from Value; when both are null the object is {}.
        /// </summary>
        private static void WriteClientData(JsonWriter jsonWriter, NameValuePair jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("fLocksWithSheet");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("fPrintsWithSheet");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Value));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a shape or frame xfrm: rot through WriteInteger from Color, flipH and flipV as
        /// converted strings from Id and Label, off from Fill and ext from Outline. It is internal,
        /// so code elsewhere in the assembly can call it; within this class it serves spPr and
        /// graphicFrame.
        /// </summary>
        internal static void WriteTransform(JsonWriter jsonWriter, ShapeAnchor2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("rot");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Id != null)) {
                jsonWriter.WritePropertyName("flipH");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Id));
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("flipV");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("off");
                WritePoint(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("ext");
                WriteExtent(jsonWriter, jsonValue.Outline);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an x/y pair, each coordinate through WriteInteger from Start and End. It serves
        /// off, chOff and absolute-anchor pos; an IntegerValue holding only text writes that text,
        /// so "x" can be a string as well as a number.
        /// </summary>
        private static void WritePoint(JsonWriter jsonWriter, GradientStops jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Start != null)) {
                jsonWriter.WritePropertyName("x");
                WriteInteger(jsonWriter, jsonValue.Start);
            }
            if ((jsonValue.End != null)) {
                jsonWriter.WritePropertyName("y");
                WriteInteger(jsonWriter, jsonValue.End);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an extent as cx and cy from Low and High through WriteInteger; it serves ext in
        /// anchors and transforms and chExt in group transforms.
        /// </summary>
        private static void WriteExtent(JsonWriter jsonWriter, ColorRange jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Low != null)) {
                jsonWriter.WritePropertyName("cx");
                WriteInteger(jsonWriter, jsonValue.Low);
            }
            if ((jsonValue.High != null)) {
                jsonWriter.WritePropertyName("cy");
                WriteInteger(jsonWriter, jsonValue.High);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes prstGeom: the preset name under prst from Caption and the adjust-value list under
        /// avLst from Items through WriteGuideList.
        /// </summary>
        private static void WritePresetGeometry(JsonWriter jsonWriter, LegendEntry jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Caption != null)) {
                jsonWriter.WritePropertyName("prst");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Caption));
            }
            if ((jsonValue.Items != null)) {
                jsonWriter.WritePropertyName("avLst");
                WriteGuideList(jsonWriter, jsonValue.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one guide as name and fmla strings from TagName and TagValue, both passed through
        /// ConvertBack; it is internal and is called for each element of a guide array.
        /// </summary>
        internal static void WriteGuide(JsonWriter jsonWriter, ValueTag jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.TagName != null)) {
                jsonWriter.WritePropertyName("name");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.TagName));
            }
            if ((jsonValue.TagValue != null)) {
                jsonWriter.WritePropertyName("fmla");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.TagValue));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a guide list as {"gd":[...]}. The wrapper object is written even when Entries is
        /// null, giving {}, so a present but empty list stays distinguishable from a missing one.
        /// It serves avLst in preset geometry and both avLst and gdLst in custom geometry.
        /// </summary>
        internal static void WriteGuideList(JsonWriter jsonWriter, EntryList jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Entries != null)) {
                jsonWriter.WritePropertyName("gd");
                WriteGuideArray(jsonWriter, jsonValue.Entries);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes noFill as {} when present; the EmptyMarker carries no members that are read, so
        /// only its presence matters.
        /// </summary>
        private static void WriteNoFill(JsonWriter jsonWriter, EmptyMarker jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes gradFill: flip and rotWithShape strings from Title and Formula, gsLst from
        /// Values, tileRect from Format, and the shading form under lin from Content or path from
        /// Image.
        /// </summary>
        private static void WriteGradientFill(JsonWriter jsonWriter, SeriesHolder2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("flip");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Title));
            }
            if ((jsonValue.Formula != null)) {
                jsonWriter.WritePropertyName("rotWithShape");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Formula));
            }
            // Values feeds gsLst, which wraps the stop array under a gs key.
            if ((jsonValue.Values != null)) {
                jsonWriter.WritePropertyName("gsLst");
                WriteGradientStopList(jsonWriter, jsonValue.Values);
            }
            if ((jsonValue.Format != null)) {
                jsonWriter.WritePropertyName("tileRect");
                WriteRelativeRect(jsonWriter, jsonValue.Format);
            }
            // lin and path are independent keys; if both Content and Image are set, both shading
            // forms are written.
            if ((jsonValue.Content != null)) {
                jsonWriter.WritePropertyName("lin");
                WriteLinearShade(jsonWriter, jsonValue.Content);
            }
            if ((jsonValue.Image != null)) {
                jsonWriter.WritePropertyName("path");
                WritePathShade(jsonWriter, jsonValue.Image);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a color choice object whose key names the color model: Border, Shadow, Glow,
        /// Reflection, Bevel and ThreeD feed scrgbClr, srgbClr, hslClr, sysClr, schemeClr and
        /// prstClr. Each non-null member adds its key, so the output can hold more than one. It
        /// serves solidFill, bullet colors, pattern colors, 3D extrusion and contour colors,
        /// several effect keys and, through WriteColorArray, duotone lists.
        /// </summary>
        private static void WriteColor(JsonWriter jsonWriter, PartFormats jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Border != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Border);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Reflection);
            }
            if ((jsonValue.Bevel != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Bevel);
            }
            if ((jsonValue.ThreeD != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.ThreeD);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one gradient stop: pos as a percent from Fill, followed by the same six
        /// color-model keys as WriteColor, written inline rather than nested, so a stop looks like
        /// {"pos":...,"srgbClr":{...}}.
        /// </summary>
        private static void WriteGradientStop(JsonWriter jsonWriter, DataPoint jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // pos goes through WritePercent, so a DoubleValue of 50000 is written by Newtonsoft as
            // 50000.0, and a text-only value is written as a string.
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("pos");
                WritePercent(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Border != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Border);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Reflection);
            }
            if ((jsonValue.Bevel != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Bevel);
            }
            if ((jsonValue.ThreeD != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.ThreeD);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes gsLst as {"gs":[...]} with the stops in list order; null stops become null
        /// entries.
        /// </summary>
        private static void WriteGradientStopList(JsonWriter jsonWriter, ValueCollection2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Items != null)) {
                jsonWriter.WritePropertyName("gs");
                WriteGradientStopArray(jsonWriter, jsonValue.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes lin: ang through WriteInteger from Color and scaled as a converted string from
        /// Text. It is internal.
        /// </summary>
        internal static void WriteLinearShade(JsonWriter jsonWriter, ContentBlock jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("ang");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("scaled");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the path shading: the path kind as a converted string from Source under a key
        /// also named path, and fillToRect from Options through WriteRelativeRect. The inner path
        /// key is a string while the outer one in WriteGradientFill holds this object.
        /// </summary>
        private static void WritePathShade(JsonWriter jsonWriter, ImageData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Source != null)) {
                jsonWriter.WritePropertyName("path");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Source));
            }
            if ((jsonValue.Options != null)) {
                jsonWriter.WritePropertyName("fillToRect");
                WriteRelativeRect(jsonWriter, jsonValue.Options);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a relative rectangle with l, t, r and b, each through WritePercent from Body,
        /// Outline, Effects and Background. It serves tileRect, fillToRect, srcRect and fillRect;
        /// the geometry rect of custom shapes uses WriteGeometryRect instead, which writes
        /// integers.
        /// </summary>
        internal static void WriteRelativeRect(JsonWriter jsonWriter, FormatOptions jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Body != null)) {
                jsonWriter.WritePropertyName("l");
                WritePercent(jsonWriter, jsonValue.Body);
            }
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("t");
                WritePercent(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("r");
                WritePercent(jsonWriter, jsonValue.Effects);
            }
            if ((jsonValue.Background != null)) {
                jsonWriter.WritePropertyName("b");
                WritePercent(jsonWriter, jsonValue.Background);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes blipFill: dpi through WriteInteger from Color, rotWithShape as a converted string
        /// from Text, blip from Style, srcRect from Options, tile from Shape and stretch from
        /// Layout. tile and stretch are independent keys and both are written when both are set.
        /// </summary>
        internal static void WriteBlipFill(JsonWriter jsonWriter, ShapeRun jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("dpi");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("rotWithShape");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("blip");
                WriteBlip(jsonWriter, jsonValue.Style);
            }
            if ((jsonValue.Options != null)) {
                jsonWriter.WritePropertyName("srcRect");
                WriteRelativeRect(jsonWriter, jsonValue.Options);
            }
            if ((jsonValue.Shape != null)) {
                jsonWriter.WritePropertyName("tile");
                WriteTile(jsonWriter, jsonValue.Shape);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("stretch");
                WriteStretch(jsonWriter, jsonValue.Layout);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a blip: an r_ integer array, r:embed and cstate strings, then the image effects
        /// biLevel, duotone, grayscl and lum, an extLst, and finally alphaModFix. It is internal
        /// and also serves bullet images through WriteBulletBlip.
        /// </summary>
        internal static void WriteBlip(JsonWriter jsonWriter, FontSettings jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // Sizes is written as the r_ integer array, the same key and writer the root uses for
            // its Indexes.
            if ((jsonValue.Sizes != null)) {
                jsonWriter.WritePropertyName("r_");
                WriteIntList(jsonWriter, jsonValue.Sizes);
            }
            // r:embed, from FamilyName, is written as a converted string under a key containing a
            // colon.
            if ((jsonValue.FamilyName != null)) {
                jsonWriter.WritePropertyName("r:embed");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FamilyName));
            }
            if ((jsonValue.StyleName != null)) {
                jsonWriter.WritePropertyName("cstate");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.StyleName));
            }
            if ((jsonValue.Size != null)) {
                jsonWriter.WritePropertyName("biLevel");
                WriteBiLevel(jsonWriter, jsonValue.Size);
            }
            // duotone goes through WriteDuotone, so it is either an object {"c_":[...]} or a bare
            // array of colors depending on which Spacing member is set.
            if ((jsonValue.Spacing != null)) {
                jsonWriter.WritePropertyName("duotone");
                WriteDuotone(jsonWriter, jsonValue.Spacing);
            }
            if ((jsonValue.Decoration != null)) {
                jsonWriter.WritePropertyName("grayscl");
                WriteGrayscale(jsonWriter, jsonValue.Decoration);
            }
            if ((jsonValue.Emphasis != null)) {
                jsonWriter.WritePropertyName("lum");
                WriteLuminance(jsonWriter, jsonValue.Emphasis);
            }
            if ((jsonValue.Theme != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Theme);
            }
            // alphaModFix is written last, after extLst, from Kerning.
            if ((jsonValue.Kerning != null)) {
                jsonWriter.WritePropertyName("alphaModFix");
                WriteAlphaModFix(jsonWriter, jsonValue.Kerning);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaModFix as {"amt":&lt;percent&gt;} from Value. WriteAlphaModulateFixed
        /// produces the same shape from a different type for the effect container, so changes to
        /// one key set should be mirrored in the other.
        /// </summary>
        private static void WriteAlphaModFix(JsonWriter jsonWriter, KerningInfo jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("amt");
                WritePercent(jsonWriter, jsonValue.Value);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes duotone colors as {"c_":[...]}, the array coming from WriteColorArray; it is the
        /// object alternative chosen by WriteDuotone when TabStops is set.
        /// </summary>
        internal static void WriteDuotoneColors(JsonWriter jsonWriter, TabStopList jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Stops != null)) {
                jsonWriter.WritePropertyName("c_");
                WriteColorArray(jsonWriter, jsonValue.Stops);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes biLevel as {"thresh":&lt;percent&gt;} from Value; it serves both the blip's
        /// biLevel and the effect container's biLevel.
        /// </summary>
        internal static void WriteBiLevel(JsonWriter jsonWriter, FontSize jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("thresh");
                WritePercent(jsonWriter, jsonValue.Value);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes grayscl as {} when present; the DecorationMarker has no members that are read.
        /// </summary>
        private static void WriteGrayscale(JsonWriter jsonWriter, DecorationMarker jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes lum as bright and contrast percents from Bold and Italic; it is internal and
        /// serves both the blip and the effect container.
        /// </summary>
        internal static void WriteLuminance(JsonWriter jsonWriter, EmphasisInfo jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Bold != null)) {
                jsonWriter.WritePropertyName("bright");
                WritePercent(jsonWriter, jsonValue.Bold);
            }
            if ((jsonValue.Italic != null)) {
                jsonWriter.WritePropertyName("contrast");
                WritePercent(jsonWriter, jsonValue.Italic);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes tile: tx and ty as integers from Primary and Secondary, sx and sy as percents
        /// from Fill and Stroke, and flip and algn as converted strings from Name and Description.
        /// </summary>
        internal static void WriteTile(JsonWriter jsonWriter, ShapeProperties2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Primary != null)) {
                jsonWriter.WritePropertyName("tx");
                WriteInteger(jsonWriter, jsonValue.Primary);
            }
            if ((jsonValue.Secondary != null)) {
                jsonWriter.WritePropertyName("ty");
                WriteInteger(jsonWriter, jsonValue.Secondary);
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("sx");
                WritePercent(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Stroke != null)) {
                jsonWriter.WritePropertyName("sy");
                WritePercent(jsonWriter, jsonValue.Stroke);
            }
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("flip");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Description != null)) {
                jsonWriter.WritePropertyName("algn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Description));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes stretch as an object with an optional fillRect rectangle from Options; with
        /// Options null it is {}.
        /// </summary>
        internal static void WriteStretch(JsonWriter jsonWriter, LayoutOptions jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Options != null)) {
                jsonWriter.WritePropertyName("fillRect");
                WriteRelativeRect(jsonWriter, jsonValue.Options);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes pattFill: the preset name under prst from Name, and the foreground and background
        /// colors under fgClr and bgClr from Left and Right, each through WriteColor.
        /// </summary>
        private static void WritePatternFill(JsonWriter jsonWriter, SidePair jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("prst");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Left != null)) {
                jsonWriter.WritePropertyName("fgClr");
                WriteColor(jsonWriter, jsonValue.Left);
            }
            if ((jsonValue.Right != null)) {
                jsonWriter.WritePropertyName("bgClr");
                WriteColor(jsonWriter, jsonValue.Right);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes grpFill as {} when present; the PlaceholderMarker has no members that are read.
        /// </summary>
        private static void WriteGroupFill(JsonWriter jsonWriter, PlaceholderMarker jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an ln outline: w, cap, cmpd and algn, headEnd and tailEnd, an extLst, four fill
        /// keys, preset or custom dash, and the round, bevel and miter join keys. It serves spPr
        /// and run properties; each member is written independently, so two join kinds can both
        /// appear if both are set.
        /// </summary>
        private static void WriteLine(JsonWriter jsonWriter, ShapeProperties3 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // w comes from Color through WriteInteger; cap, cmpd and algn are converted strings
            // from Title, Description and Alias.
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("w");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("cap");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Title));
            }
            if ((jsonValue.Description != null)) {
                jsonWriter.WritePropertyName("cmpd");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Description));
            }
            if ((jsonValue.Alias != null)) {
                jsonWriter.WritePropertyName("algn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Alias));
            }
            // PrimaryText and SecondaryText feed headEnd and tailEnd through the same
            // WriteLineEnd.
            if ((jsonValue.PrimaryText != null)) {
                jsonWriter.WritePropertyName("headEnd");
                WriteLineEnd(jsonWriter, jsonValue.PrimaryText);
            }
            if ((jsonValue.SecondaryText != null)) {
                jsonWriter.WritePropertyName("tailEnd");
                WriteLineEnd(jsonWriter, jsonValue.SecondaryText);
            }
            // extLst, from Nodes, is written before the fill keys here too.
            if ((jsonValue.Nodes != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Nodes);
            }
            // Only four fill keys appear in a line: noFill, solidFill, gradFill and pattFill;
            // there is no blipFill or grpFill key because ShapeProperties3 is read only for these.
            if ((jsonValue.PathStyle != null)) {
                jsonWriter.WritePropertyName("noFill");
                WriteNoFill(jsonWriter, jsonValue.PathStyle);
            }
            if ((jsonValue.FontStyle != null)) {
                jsonWriter.WritePropertyName("solidFill");
                WriteColor(jsonWriter, jsonValue.FontStyle);
            }
            if ((jsonValue.MarkerStyle != null)) {
                jsonWriter.WritePropertyName("gradFill");
                WriteGradientFill(jsonWriter, jsonValue.MarkerStyle);
            }
            if ((jsonValue.TextBody != null)) {
                jsonWriter.WritePropertyName("pattFill");
                WritePatternFill(jsonWriter, jsonValue.TextBody);
            }
            // prstDash, from ShapeName, and custDash, from SeriesList, are independent keys, as
            // are the three join keys that follow.
            if ((jsonValue.ShapeName != null)) {
                jsonWriter.WritePropertyName("prstDash");
                WritePresetDash(jsonWriter, jsonValue.ShapeName);
            }
            if ((jsonValue.SeriesList != null)) {
                jsonWriter.WritePropertyName("custDash");
                WriteCustomDash(jsonWriter, jsonValue.SeriesList);
            }
            // Fill, Line and Effect feed round, bevel and miter; round and bevel are empty objects
            // and miter carries a lim percent.
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("round");
                WriteRoundJoin(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Line != null)) {
                jsonWriter.WritePropertyName("bevel");
                WriteBevelJoin(jsonWriter, jsonValue.Line);
            }
            if ((jsonValue.Effect != null)) {
                jsonWriter.WritePropertyName("miter");
                WriteMiterJoin(jsonWriter, jsonValue.Effect);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes prstDash as {"val":...} with the converted string from Value.
        /// </summary>
        private static void WritePresetDash(JsonWriter jsonWriter, ShapeName jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Value));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one custom dash stop as d and sp percents from Minimum and Maximum. This sp key
        /// holds a number, unlike the sp key elsewhere in this class that holds a shape object. It
        /// is internal.
        /// </summary>
        internal static void WriteDashStop(JsonWriter jsonWriter, DataRange jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Minimum != null)) {
                jsonWriter.WritePropertyName("d");
                WritePercent(jsonWriter, jsonValue.Minimum);
            }
            if ((jsonValue.Maximum != null)) {
                jsonWriter.WritePropertyName("sp");
                WritePercent(jsonWriter, jsonValue.Maximum);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes custDash as {"ds":[...]} with the dash stops in list order.
        /// </summary>
        private static void WriteCustomDash(JsonWriter jsonWriter, SeriesList jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Items != null)) {
                jsonWriter.WritePropertyName("ds");
                WriteDashStopArray(jsonWriter, jsonValue.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the round line join as {} when present; FillData2 has no members that are read.
        /// </summary>
        private static void WriteRoundJoin(JsonWriter jsonWriter, FillData2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the bevel line join as {} when present; LineData2 has no members that are read.
        /// </summary>
        private static void WriteBevelJoin(JsonWriter jsonWriter, LineData2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a shape style: MainTransform, LineTransform and EffectTransform feed lnRef,
        /// fillRef and effectRef through WriteStyleReference, and GroupText feeds fontRef through
        /// WriteFontReference. It serves shapes, connectors and pictures.
        /// </summary>
        private static void WriteShapeStyle(JsonWriter jsonWriter, GroupFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.MainTransform != null)) {
                jsonWriter.WritePropertyName("lnRef");
                WriteStyleReference(jsonWriter, jsonValue.MainTransform);
            }
            if ((jsonValue.LineTransform != null)) {
                jsonWriter.WritePropertyName("fillRef");
                WriteStyleReference(jsonWriter, jsonValue.LineTransform);
            }
            if ((jsonValue.EffectTransform != null)) {
                jsonWriter.WritePropertyName("effectRef");
                WriteStyleReference(jsonWriter, jsonValue.EffectTransform);
            }
            if ((jsonValue.GroupText != null)) {
                jsonWriter.WritePropertyName("fontRef");
                WriteFontReference(jsonWriter, jsonValue.GroupText);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a style reference: idx through WriteInteger from Position, then the six
        /// color-model keys from Rotation, Scale, Skew, Offset, Anchor and Bounds, written inline
        /// in the same order as WriteColor.
        /// </summary>
        private static void WriteStyleReference(JsonWriter jsonWriter, ShapeTransform2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Position != null)) {
                jsonWriter.WritePropertyName("idx");
                WriteInteger(jsonWriter, jsonValue.Position);
            }
            if ((jsonValue.Rotation != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Rotation);
            }
            if ((jsonValue.Scale != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Scale);
            }
            if ((jsonValue.Skew != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Skew);
            }
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Offset);
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Anchor);
            }
            if ((jsonValue.Bounds != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.Bounds);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes fontRef: idx as a converted string from Label, then the same six inline color
        /// keys as WriteStyleReference. Here idx is always a string, whereas the other style
        /// references write idx through WriteInteger as a number or text.
        /// </summary>
        private static void WriteFontReference(JsonWriter jsonWriter, TextTransform jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("idx");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Rotation != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Rotation);
            }
            if ((jsonValue.Scale != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Scale);
            }
            if ((jsonValue.Skew != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Skew);
            }
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Offset);
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Anchor);
            }
            if ((jsonValue.Bounds != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.Bounds);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes scrgbClr: r, g and b as percents from Fill, Line and Effect, followed by the
        /// color transforms tint, shade, inv, gray, alpha, alphaOff, alphaMod, hue, hueOff, hueMod,
        /// sat, satOff, satMod, lum, lumOff and lumMod. For example, Fill holding 100000 as a
        /// double gives "r":100000.0.
        /// </summary>
        private static void WriteScRgbColor(JsonWriter jsonWriter, ShapeStyle jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("r");
                WritePercent(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Line != null)) {
                jsonWriter.WritePropertyName("g");
                WritePercent(jsonWriter, jsonValue.Line);
            }
            if ((jsonValue.Effect != null)) {
                jsonWriter.WritePropertyName("b");
                WritePercent(jsonWriter, jsonValue.Effect);
            }
            // From tint onward come the color transforms; this block, with the same members
            // feeding the same keys in the same order, is repeated in the sRGB and system color
            // writers.
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("tint");
                WritePercentage(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.OutlineAlt != null)) {
                jsonWriter.WritePropertyName("shade");
                WritePercentage(jsonWriter, jsonValue.OutlineAlt);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("inv");
                WriteInverse(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("gray");
                WriteGray(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.OutlineCopy != null)) {
                jsonWriter.WritePropertyName("alpha");
                WritePercentage(jsonWriter, jsonValue.OutlineCopy);
            }
            if ((jsonValue.SoftEdge != null)) {
                jsonWriter.WritePropertyName("alphaOff");
                WriteAlphaOffset(jsonWriter, jsonValue.SoftEdge);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("alphaMod");
                WriteModulation(jsonWriter, jsonValue.Reflection);
            }
            if ((jsonValue.Theme != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteAngleValue(jsonWriter, jsonValue.Theme);
            }
            if ((jsonValue.Scene != null)) {
                jsonWriter.WritePropertyName("hueOff");
                WriteAngleOffset(jsonWriter, jsonValue.Scene);
            }
            if ((jsonValue.ReflectionCopy != null)) {
                jsonWriter.WritePropertyName("hueMod");
                WriteModulation(jsonWriter, jsonValue.ReflectionCopy);
            }
            if ((jsonValue.Shape3D != null)) {
                jsonWriter.WritePropertyName("sat");
                WritePercentageValue(jsonWriter, jsonValue.Shape3D);
            }
            if ((jsonValue.Shape3DAlt != null)) {
                jsonWriter.WritePropertyName("satOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DAlt);
            }
            if ((jsonValue.Shape3DTop != null)) {
                jsonWriter.WritePropertyName("satMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DTop);
            }
            if ((jsonValue.Shape3DBottom != null)) {
                jsonWriter.WritePropertyName("lum");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DBottom);
            }
            if ((jsonValue.Shape3DSide != null)) {
                jsonWriter.WritePropertyName("lumOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DSide);
            }
            if ((jsonValue.Shape3DDepth != null)) {
                jsonWriter.WritePropertyName("lumMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DDepth);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes gray as {} when present; EffectFormat2 has no members that are read.
        /// </summary>
        private static void WriteGray(JsonWriter jsonWriter, EffectFormat2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaOff as {"val":&lt;percent&gt;} from Data.
        /// </summary>
        private static void WriteAlphaOffset(JsonWriter jsonWriter, FillColorValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Data != null)) {
                jsonWriter.WritePropertyName("val");
                WritePercent(jsonWriter, jsonValue.Data);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a modulation as {"val":&lt;percent&gt;} from Data; it serves both alphaMod and
        /// hueMod in the color transform blocks.
        /// </summary>
        private static void WriteModulation(JsonWriter jsonWriter, StrokeColorValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Data != null)) {
                jsonWriter.WritePropertyName("val");
                WritePercent(jsonWriter, jsonValue.Data);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an angle value as {"val":&lt;integer&gt;} from Measure; it serves hue in the
        /// color transforms and the Reference alternative of WriteAngle.
        /// </summary>
        private static void WriteAngleValue(JsonWriter jsonWriter, ScaleMeasure jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Measure != null)) {
                jsonWriter.WritePropertyName("val");
                WriteInteger(jsonWriter, jsonValue.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes hueOff as {"val":&lt;integer&gt;} from Measure, the same shape as WriteAngleValue
        /// but from a different type.
        /// </summary>
        private static void WriteAngleOffset(JsonWriter jsonWriter, MarginMeasure jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Measure != null)) {
                jsonWriter.WritePropertyName("val");
                WriteInteger(jsonWriter, jsonValue.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a percentage value as {"val":&lt;percent&gt;} from Data; it serves sat, satOff,
        /// satMod, lum, lumOff and lumMod, and the Reference alternative of WriteFraction.
        /// </summary>
        private static void WritePercentageValue(JsonWriter jsonWriter, NumericValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Data != null)) {
                jsonWriter.WritePropertyName("val");
                WritePercent(jsonWriter, jsonValue.Data);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one paragraph: pPr from Primary, r from Gradient, br from Pattern, fld from
        /// Texture and endParaRPr from Solid. Each of r, br and fld is a single object rather than
        /// an array, so one paragraph object holds at most one run, one break and one field.
        /// </summary>
        private static void WriteParagraph(JsonWriter jsonWriter, FillSettings jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Primary != null)) {
                jsonWriter.WritePropertyName("pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Primary);
            }
            // Gradient feeds r through WriteRun, giving run properties and the text value.
            if ((jsonValue.Gradient != null)) {
                jsonWriter.WritePropertyName("r");
                WriteRun(jsonWriter, jsonValue.Gradient);
            }
            if ((jsonValue.Pattern != null)) {
                jsonWriter.WritePropertyName("br");
                WriteBreak(jsonWriter, jsonValue.Pattern);
            }
            if ((jsonValue.Texture != null)) {
                jsonWriter.WritePropertyName("fld");
                WriteField(jsonWriter, jsonValue.Texture);
            }
            // Solid feeds endParaRPr through the same WriteRunProperties used for runs.
            if ((jsonValue.Solid != null)) {
                jsonWriter.WritePropertyName("endParaRPr");
                WriteRunProperties(jsonWriter, jsonValue.Solid);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a paragraph group as n_ from Name and a c_ array of paragraphs from Fills.
        /// </summary>
        private static void WriteParagraphGroup(JsonWriter jsonWriter, StyleGroup jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("n_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Fills != null)) {
                jsonWriter.WritePropertyName("c_");
                WriteParagraphArray(jsonWriter, jsonValue.Fills);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes txBody: bodyPr from ShapeProperties, lstStyle from PictureFill and p from Styles.
        /// </summary>
        private static void WriteTextBody(JsonWriter jsonWriter, DocumentStyles jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.ShapeProperties != null)) {
                jsonWriter.WritePropertyName("bodyPr");
                WriteBodyProperties(jsonWriter, jsonValue.ShapeProperties);
            }
            if ((jsonValue.PictureFill != null)) {
                jsonWriter.WritePropertyName("lstStyle");
                WriteListStyle(jsonWriter, jsonValue.PictureFill);
            }
            // p goes through WriteParagraphs, so it is either an array of paragraph groups or one
            // paragraph group object, depending on which member of StyleCollection is set.
            if ((jsonValue.Styles != null)) {
                jsonWriter.WritePropertyName("p");
                WriteParagraphs(jsonWriter, jsonValue.Styles);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes bodyPr: rot through WriteInteger from AnchorMeasure; vertOverflow, horzOverflow,
        /// vert and wrap as converted strings; the four insets lIns, tIns, rIns and bIns through
        /// WriteInteger; then rtlCol, anchor, anchorCtr and upright as converted strings from
        /// Label, Tag, Note and Keywords.
        /// </summary>
        private static void WriteBodyProperties(JsonWriter jsonWriter, ShapeProperties4 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.AnchorMeasure != null)) {
                jsonWriter.WritePropertyName("rot");
                WriteInteger(jsonWriter, jsonValue.AnchorMeasure);
            }
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("vertOverflow");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Title));
            }
            if ((jsonValue.Description != null)) {
                jsonWriter.WritePropertyName("horzOverflow");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Description));
            }
            if ((jsonValue.AltText != null)) {
                jsonWriter.WritePropertyName("vert");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.AltText));
            }
            if ((jsonValue.Caption != null)) {
                jsonWriter.WritePropertyName("wrap");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Caption));
            }
            // WidthMeasure, HeightMeasure, OffsetMeasure and RotationMeasure feed lIns, tIns, rIns
            // and bIns in that order, each as a number or text.
            if ((jsonValue.WidthMeasure != null)) {
                jsonWriter.WritePropertyName("lIns");
                WriteInteger(jsonWriter, jsonValue.WidthMeasure);
            }
            if ((jsonValue.HeightMeasure != null)) {
                jsonWriter.WritePropertyName("tIns");
                WriteInteger(jsonWriter, jsonValue.HeightMeasure);
            }
            if ((jsonValue.OffsetMeasure != null)) {
                jsonWriter.WritePropertyName("rIns");
                WriteInteger(jsonWriter, jsonValue.OffsetMeasure);
            }
            if ((jsonValue.RotationMeasure != null)) {
                jsonWriter.WritePropertyName("bIns");
                WriteInteger(jsonWriter, jsonValue.RotationMeasure);
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("rtlCol");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Tag != null)) {
                jsonWriter.WritePropertyName("anchor");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Tag));
            }
            if ((jsonValue.Note != null)) {
                jsonWriter.WritePropertyName("anchorCtr");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Note));
            }
            if ((jsonValue.Keywords != null)) {
                jsonWriter.WritePropertyName("upright");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Keywords));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buClrTx as {} when present; ArrowHead has no members that are read.
        /// </summary>
        private static void WriteBulletColorText(JsonWriter jsonWriter, ArrowHead jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buSzTx as {} when present; ShadowEffect has no members that are read.
        /// </summary>
        private static void WriteBulletSizeText(JsonWriter jsonWriter, ShadowEffect jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buSzPct as {"val":...} with a converted string from Text, so the percent keeps
        /// its string form rather than going through WritePercent.
        /// </summary>
        private static void WriteBulletSizePercent(JsonWriter jsonWriter, ShadowText jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buSzPts as {"val":...} through WriteInteger from Measure.
        /// </summary>
        private static void WriteBulletSizePoints(JsonWriter jsonWriter, ShadowOffset jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Measure != null)) {
                jsonWriter.WritePropertyName("val");
                WriteInteger(jsonWriter, jsonValue.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buFontTx as {} when present; GlowEffect has no members that are read.
        /// </summary>
        private static void WriteBulletFontText(JsonWriter jsonWriter, GlowEffect jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buNone as {} when present; ReflectionEffect has no members that are read.
        /// </summary>
        private static void WriteBulletNone(JsonWriter jsonWriter, ReflectionEffect jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buAutoNum: the numbering scheme under type as a converted string from Name, and
        /// startAt through WriteInteger from Measure.
        /// </summary>
        private static void WriteBulletAutoNumber(JsonWriter jsonWriter, ReflectionSettings jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Measure != null)) {
                jsonWriter.WritePropertyName("startAt");
                WriteInteger(jsonWriter, jsonValue.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buChar as {"char":...} with the converted string from Address.
        /// </summary>
        private static void WriteBulletChar(JsonWriter jsonWriter, HyperlinkTarget jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Address != null)) {
                jsonWriter.WritePropertyName("char");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Address));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes buBlip as {"blip":...}, the blip written by the full WriteBlip, so a bullet image
        /// carries the same keys as a picture's blip.
        /// </summary>
        private static void WriteBulletBlip(JsonWriter jsonWriter, HyperlinkSettings jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Link != null)) {
                jsonWriter.WritePropertyName("blip");
                WriteBlip(jsonWriter, jsonValue.Link);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a spacing value with spcPct from Dash and spcPts from Join; both are written if
        /// both are set.
        /// </summary>
        private static void WriteSpacing(JsonWriter jsonWriter, LineStyle2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Dash != null)) {
                jsonWriter.WritePropertyName("spcPct");
                WriteSpacingPercent(jsonWriter, jsonValue.Dash);
            }
            if ((jsonValue.Join != null)) {
                jsonWriter.WritePropertyName("spcPts");
                WriteSpacingPoints(jsonWriter, jsonValue.Join);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes spcPct as {"val":...} through WriteInteger, so the percent spacing appears as an
        /// integer or text, not through WritePercent.
        /// </summary>
        private static void WriteSpacingPercent(JsonWriter jsonWriter, DashStyle2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Measure != null)) {
                jsonWriter.WritePropertyName("val");
                WriteInteger(jsonWriter, jsonValue.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes spcPts as {"val":...} through WriteInteger from Measure.
        /// </summary>
        private static void WriteSpacingPoints(JsonWriter jsonWriter, JoinStyle jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Measure != null)) {
                jsonWriter.WritePropertyName("val");
                WriteInteger(jsonWriter, jsonValue.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes pPr: margins, level, indent, alignment and line-break flags, then the bullet
        /// keys, defRPr, and the three spacing keys. It serves paragraphs, fields and every level
        /// of a list style, so one change here affects all of them.
        /// </summary>
        private static void WriteParagraphProperties(JsonWriter jsonWriter, ShapeInfo jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // RefA, RefB, RefC and RefD feed marL, marR, lvl and indent through WriteInteger; RefE
            // feeds defTabSz the same way.
            if ((jsonValue.RefA != null)) {
                jsonWriter.WritePropertyName("marL");
                WriteInteger(jsonWriter, jsonValue.RefA);
            }
            if ((jsonValue.RefB != null)) {
                jsonWriter.WritePropertyName("marR");
                WriteInteger(jsonWriter, jsonValue.RefB);
            }
            if ((jsonValue.RefC != null)) {
                jsonWriter.WritePropertyName("lvl");
                WriteInteger(jsonWriter, jsonValue.RefC);
            }
            if ((jsonValue.RefD != null)) {
                jsonWriter.WritePropertyName("indent");
                WriteInteger(jsonWriter, jsonValue.RefD);
            }
            // NameText feeds algn; IdText, LabelText, NoteText, CodeText and TitleText feed rtl,
            // eaLnBrk, latinLnBrk, hangingPunct and fontAlgn, each as a converted string.
            if ((jsonValue.NameText != null)) {
                jsonWriter.WritePropertyName("algn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.NameText));
            }
            if ((jsonValue.RefE != null)) {
                jsonWriter.WritePropertyName("defTabSz");
                WriteInteger(jsonWriter, jsonValue.RefE);
            }
            if ((jsonValue.IdText != null)) {
                jsonWriter.WritePropertyName("rtl");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.IdText));
            }
            if ((jsonValue.LabelText != null)) {
                jsonWriter.WritePropertyName("eaLnBrk");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.LabelText));
            }
            if ((jsonValue.NoteText != null)) {
                jsonWriter.WritePropertyName("latinLnBrk");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.NoteText));
            }
            if ((jsonValue.CodeText != null)) {
                jsonWriter.WritePropertyName("hangingPunct");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.CodeText));
            }
            if ((jsonValue.TitleText != null)) {
                jsonWriter.WritePropertyName("fontAlgn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.TitleText));
            }
            // Bullet settings follow as separate keys for color (buClrTx, buClr), size (buSzTx,
            // buSzPct, buSzPts), font (buFontTx, buFont) and kind (buNone, buAutoNum, buChar,
            // buBlip); each present member adds its key, so more than one per group can appear.
            if ((jsonValue.Transform != null)) {
                jsonWriter.WritePropertyName("buClrTx");
                WriteBulletColorText(jsonWriter, jsonValue.Transform);
            }
            if ((jsonValue.Format != null)) {
                jsonWriter.WritePropertyName("buClr");
                WriteColor(jsonWriter, jsonValue.Format);
            }
            if ((jsonValue.StyleColor != null)) {
                jsonWriter.WritePropertyName("buSzTx");
                WriteBulletSizeText(jsonWriter, jsonValue.StyleColor);
            }
            if ((jsonValue.StyleLine != null)) {
                jsonWriter.WritePropertyName("buSzPct");
                WriteBulletSizePercent(jsonWriter, jsonValue.StyleLine);
            }
            if ((jsonValue.StyleFill != null)) {
                jsonWriter.WritePropertyName("buSzPts");
                WriteBulletSizePoints(jsonWriter, jsonValue.StyleFill);
            }
            if ((jsonValue.TextBody != null)) {
                jsonWriter.WritePropertyName("buFontTx");
                WriteBulletFontText(jsonWriter, jsonValue.TextBody);
            }
            if ((jsonValue.TextLabel != null)) {
                jsonWriter.WritePropertyName("buFont");
                WriteFont(jsonWriter, jsonValue.TextLabel);
            }
            if ((jsonValue.Geometry != null)) {
                jsonWriter.WritePropertyName("buNone");
                WriteBulletNone(jsonWriter, jsonValue.Geometry);
            }
            if ((jsonValue.Line != null)) {
                jsonWriter.WritePropertyName("buAutoNum");
                WriteBulletAutoNumber(jsonWriter, jsonValue.Line);
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("buChar");
                WriteBulletChar(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("buBlip");
                WriteBulletBlip(jsonWriter, jsonValue.Effects);
            }
            // defRPr reuses WriteRunProperties, so a paragraph's default run properties have the
            // full run key set.
            if ((jsonValue.Detail != null)) {
                jsonWriter.WritePropertyName("defRPr");
                WriteRunProperties(jsonWriter, jsonValue.Detail);
            }
            // lnSpc, spcBef and spcAft all use WriteSpacing and come from ItemA, ItemB and ItemC
            // in that order.
            if ((jsonValue.ItemA != null)) {
                jsonWriter.WritePropertyName("lnSpc");
                WriteSpacing(jsonWriter, jsonValue.ItemA);
            }
            if ((jsonValue.ItemB != null)) {
                jsonWriter.WritePropertyName("spcBef");
                WriteSpacing(jsonWriter, jsonValue.ItemB);
            }
            if ((jsonValue.ItemC != null)) {
                jsonWriter.WritePropertyName("spcAft");
                WriteSpacing(jsonWriter, jsonValue.ItemC);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes rPr: language, size and style flags, baseline, an outline, four font slots, rtl,
        /// an extLst, and the six fill keys. It serves runs, breaks, fields, endParaRPr and defRPr.
        /// </summary>
        private static void WriteRunProperties(JsonWriter jsonWriter, ShapeDetails jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // Title and Code feed lang and altLang as converted strings.
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("lang");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Title));
            }
            if ((jsonValue.Code != null)) {
                jsonWriter.WritePropertyName("altLang");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Code));
            }
            // sz is written through WriteInteger from Anchor; b, i, u and strike are converted
            // strings from Caption, Alias, Tag and Source, not booleans.
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("sz");
                WriteInteger(jsonWriter, jsonValue.Anchor);
            }
            if ((jsonValue.Caption != null)) {
                jsonWriter.WritePropertyName("b");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Caption));
            }
            if ((jsonValue.Alias != null)) {
                jsonWriter.WritePropertyName("i");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Alias));
            }
            if ((jsonValue.Tag != null)) {
                jsonWriter.WritePropertyName("u");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Tag));
            }
            if ((jsonValue.Source != null)) {
                jsonWriter.WritePropertyName("strike");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Source));
            }
            // baseline is a percent from Format, written through WritePercent.
            if ((jsonValue.Format != null)) {
                jsonWriter.WritePropertyName("baseline");
                WritePercent(jsonWriter, jsonValue.Format);
            }
            // Layout feeds ln through the same WriteLine used by shape properties, so text
            // outlines have the full line key set.
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("ln");
                WriteLine(jsonWriter, jsonValue.Layout);
            }
            // Label, Subtitle, Footer and Remark feed latin, ea, cs and sym; all four use
            // WriteFont and differ only in key.
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("latin");
                WriteFont(jsonWriter, jsonValue.Label);
            }
            if ((jsonValue.Subtitle != null)) {
                jsonWriter.WritePropertyName("ea");
                WriteFont(jsonWriter, jsonValue.Subtitle);
            }
            if ((jsonValue.Footer != null)) {
                jsonWriter.WritePropertyName("cs");
                WriteFont(jsonWriter, jsonValue.Footer);
            }
            if ((jsonValue.Remark != null)) {
                jsonWriter.WritePropertyName("sym");
                WriteFont(jsonWriter, jsonValue.Remark);
            }
            // rtl here is an object {"val":...} written by WriteRightToLeft, unlike the plain
            // string rtl key of paragraph properties.
            if ((jsonValue.Reference != null)) {
                jsonWriter.WritePropertyName("rtl");
                WriteRightToLeft(jsonWriter, jsonValue.Reference);
            }
            if ((jsonValue.OptionSet != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.OptionSet);
            }
            // The six fill keys follow inline, from Paragraph, TextFormat, Bullet, Hyperlink,
            // Comment and Revision, in the same order as in shape properties.
            if ((jsonValue.Paragraph != null)) {
                jsonWriter.WritePropertyName("noFill");
                WriteNoFill(jsonWriter, jsonValue.Paragraph);
            }
            if ((jsonValue.TextFormat != null)) {
                jsonWriter.WritePropertyName("solidFill");
                WriteColor(jsonWriter, jsonValue.TextFormat);
            }
            if ((jsonValue.Bullet != null)) {
                jsonWriter.WritePropertyName("gradFill");
                WriteGradientFill(jsonWriter, jsonValue.Bullet);
            }
            if ((jsonValue.Hyperlink != null)) {
                jsonWriter.WritePropertyName("blipFill");
                WriteBlipFill(jsonWriter, jsonValue.Hyperlink);
            }
            if ((jsonValue.Comment != null)) {
                jsonWriter.WritePropertyName("pattFill");
                WritePatternFill(jsonWriter, jsonValue.Comment);
            }
            if ((jsonValue.Revision != null)) {
                jsonWriter.WritePropertyName("grpFill");
                WriteGroupFill(jsonWriter, jsonValue.Revision);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a font slot as {"typeface":...} with the converted string from Text.
        /// </summary>
        private static void WriteFont(JsonWriter jsonWriter, LabelText2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("typeface");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a hyperlink: r:id, invalidUrl, action, tgtFrame, tooltip, history, highlightClick
        /// and endSnd as converted strings from Name, Id, Kind, Key, Value, Label, Description and
        /// Note, then snd from Pair and extLst from Group. It serves both hlinkClick and
        /// hlinkHover.
        /// </summary>
        private static void WriteHyperlink(JsonWriter jsonWriter, NamedItem jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("r:id");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Id != null)) {
                jsonWriter.WritePropertyName("invalidUrl");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Id));
            }
            if ((jsonValue.Kind != null)) {
                jsonWriter.WritePropertyName("action");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Kind));
            }
            if ((jsonValue.Key != null)) {
                jsonWriter.WritePropertyName("tgtFrame");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Key));
            }
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("tooltip");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Value));
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("history");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            if ((jsonValue.Description != null)) {
                jsonWriter.WritePropertyName("highlightClick");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Description));
            }
            if ((jsonValue.Note != null)) {
                jsonWriter.WritePropertyName("endSnd");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Note));
            }
            // Pair feeds snd, an object with r:embed and name written by WriteSound.
            if ((jsonValue.Pair != null)) {
                jsonWriter.WritePropertyName("snd");
                WriteSound(jsonWriter, jsonValue.Pair);
            }
            if ((jsonValue.Group != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Group);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one marker coordinate as {"v_":...}, the value going through WriteInteger from
        /// Anchor; a marker with no numeric or text value gives {"v_":null}.
        /// </summary>
        private static void WriteMarkerValue(JsonWriter jsonWriter, AnchorHolder jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("v_");
                WriteInteger(jsonWriter, jsonValue.Anchor);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a cell marker: col, colOff, row and rowOff from CornerA to CornerD, each wrapped
        /// by WriteMarkerValue. For example, CornerA holding 2 and CornerC holding 5 give
        /// {"col":{"v_":2},"row":{"v_":5}}, with colOff and rowOff left out when null.
        /// </summary>
        private static void WriteMarker(JsonWriter jsonWriter, AnchorQuad jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.CornerA != null)) {
                jsonWriter.WritePropertyName("col");
                WriteMarkerValue(jsonWriter, jsonValue.CornerA);
            }
            if ((jsonValue.CornerB != null)) {
                jsonWriter.WritePropertyName("colOff");
                WriteMarkerValue(jsonWriter, jsonValue.CornerB);
            }
            if ((jsonValue.CornerC != null)) {
                jsonWriter.WritePropertyName("row");
                WriteMarkerValue(jsonWriter, jsonValue.CornerC);
            }
            if ((jsonValue.CornerD != null)) {
                jsonWriter.WritePropertyName("rowOff");
                WriteMarkerValue(jsonWriter, jsonValue.CornerD);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes snd with r:embed from First and name from Second, both converted strings.
        /// </summary>
        private static void WriteSound(JsonWriter jsonWriter, LabelPair jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.First != null)) {
                jsonWriter.WritePropertyName("r:embed");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.First));
            }
            if ((jsonValue.Second != null)) {
                jsonWriter.WritePropertyName("name");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Second));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cameraTool as {"cellRange":...} with the converted string from Text.
        /// </summary>
        private static void WriteCameraTool(JsonWriter jsonWriter, OptionValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("cellRange");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes compatExt as {"spid":...} with the converted string from Text.
        /// </summary>
        private static void WriteCompatExtension(JsonWriter jsonWriter, OptionDetail jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("spid");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one extension entry: uri from Name, then cameraTool from Value and compatExt from
        /// Detail. It is internal and is reached both as a single extension and as an element of an
        /// extension array.
        /// </summary>
        internal static void WriteExtension(JsonWriter jsonWriter, OptionItem jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("uri");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("cameraTool");
                WriteCameraTool(jsonWriter, jsonValue.Value);
            }
            if ((jsonValue.Detail != null)) {
                jsonWriter.WritePropertyName("compatExt");
                WriteCompatExtension(jsonWriter, jsonValue.Detail);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes extLst as {"ext":...}, where ext is one extension object or an array of them,
        /// depending on which member of OptionList is set.
        /// </summary>
        private static void WriteExtensionList(JsonWriter jsonWriter, OptionGroup jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.List != null)) {
                jsonWriter.WritePropertyName("ext");
                WriteExtensions(jsonWriter, jsonValue.List);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one relationship: n_ from Name, then Id, Type, Target and TargetMode from Kind,
        /// Source, Target and Note. These keys start with capitals, unlike the other keys in this
        /// class, and all five values are converted strings.
        /// </summary>
        private static void WriteRelationship(JsonWriter jsonWriter, MetadataItem jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("n_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Kind != null)) {
                jsonWriter.WritePropertyName("Id");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Kind));
            }
            if ((jsonValue.Source != null)) {
                jsonWriter.WritePropertyName("Type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Source));
            }
            if ((jsonValue.Target != null)) {
                jsonWriter.WritePropertyName("Target");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Target));
            }
            if ((jsonValue.Note != null)) {
                jsonWriter.WritePropertyName("TargetMode");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Note));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the rels object: n_ from Title, xmlns from Code and a c_ array of relationships
        /// from Entries.
        /// </summary>
        private static void WriteRelationships(JsonWriter jsonWriter, MetadataGroup jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("n_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Title));
            }
            if ((jsonValue.Code != null)) {
                jsonWriter.WritePropertyName("xmlns");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Code));
            }
            if ((jsonValue.Entries != null)) {
                jsonWriter.WritePropertyName("c_");
                WriteRelationshipArray(jsonWriter, jsonValue.Entries);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the lossless block: allowMove, allowRotate, showHandle and isFloatingObject are
        /// written straight from FlagA, FlagB, FlagC and FlagD; allowResize goes through
        /// WriteFlagSet; formulaItems is handed to a JsonSerializer. None of these values go
        /// through ConvertBack.
        /// </summary>
        private static void WriteLossless(JsonWriter jsonWriter, ExtensionFlags jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.FlagA != null)) {
                jsonWriter.WritePropertyName("allowMove");
                // FlagA is passed directly to WriteValue, so its JSON type follows the member's
                // declared type rather than a converter.
                jsonWriter.WriteValue(jsonValue.FlagA);
            }
            if ((jsonValue.FlagSet != null)) {
                jsonWriter.WritePropertyName("allowResize");
                // allowResize holds whichever of Flag or Count is set, through WriteFlagSet, so
                // the key can carry either kind of value or null.
                WriteFlagSet(jsonWriter, jsonValue.FlagSet);
            }
            if ((jsonValue.FlagB != null)) {
                jsonWriter.WritePropertyName("allowRotate");
                jsonWriter.WriteValue(jsonValue.FlagB);
            }
            if ((jsonValue.FlagC != null)) {
                jsonWriter.WritePropertyName("showHandle");
                jsonWriter.WriteValue(jsonValue.FlagC);
            }
            // Extras is cast to object for the null check, which forces a plain reference
            // comparison whatever operators its type defines.
            if (((object)jsonValue.Extras != null)) {
                jsonWriter.WritePropertyName("formulaItems");
                // A new serializer from JsonSerializer.CreateDefault is made on each call; it
                // applies JsonConvert.DefaultSettings, not the settings of whatever created
                // jsonWriter, and writes Extras as the value of formulaItems.
                JsonSerializer.CreateDefault().Serialize(jsonWriter, (object)jsonValue.Extras);
            }
            if ((jsonValue.FlagD != null)) {
                jsonWriter.WritePropertyName("isFloatingObject");
                jsonWriter.WriteValue(jsonValue.FlagD);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes camera: prst as a converted string from Name, fov through WriteInteger from
        /// Brush, zoom through WritePercent from Pen, and rot from Effects through WriteRotation.
        /// </summary>
        private static void WriteCamera(JsonWriter jsonWriter, StrokeStyle jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("prst");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Brush != null)) {
                jsonWriter.WritePropertyName("fov");
                WriteInteger(jsonWriter, jsonValue.Brush);
            }
            if ((jsonValue.Pen != null)) {
                jsonWriter.WritePropertyName("zoom");
                WritePercent(jsonWriter, jsonValue.Pen);
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("rot");
                WriteRotation(jsonWriter, jsonValue.Effects);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a 3D rotation as lat, lon and rev through WriteInteger from Primary, Secondary
        /// and Tertiary; it serves both camera and light rig.
        /// </summary>
        private static void WriteRotation(JsonWriter jsonWriter, ThreeColorScheme jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Primary != null)) {
                jsonWriter.WritePropertyName("lat");
                WriteInteger(jsonWriter, jsonValue.Primary);
            }
            if ((jsonValue.Secondary != null)) {
                jsonWriter.WritePropertyName("lon");
                WriteInteger(jsonWriter, jsonValue.Secondary);
            }
            if ((jsonValue.Tertiary != null)) {
                jsonWriter.WritePropertyName("rev");
                WriteInteger(jsonWriter, jsonValue.Tertiary);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes lightRig: rig and dir as converted strings from Text and Font, and rot from
        /// Effects through WriteRotation.
        /// </summary>
        private static void WriteLightRig(JsonWriter jsonWriter, TextStyle4 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("rig");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            if ((jsonValue.Font != null)) {
                jsonWriter.WritePropertyName("dir");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Font));
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("rot");
                WriteRotation(jsonWriter, jsonValue.Effects);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes scene3d: camera from Outline, lightRig from TextStyle, backdrop from Shadow and
        /// extLst from Layout.
        /// </summary>
        private static void WriteScene3D(JsonWriter jsonWriter, ElementFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("camera");
                WriteCamera(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.TextStyle != null)) {
                jsonWriter.WritePropertyName("lightRig");
                WriteLightRig(jsonWriter, jsonValue.TextStyle);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("backdrop");
                WriteBackdrop(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Layout);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a 3D point as x, y and z through WriteInteger from Top, Bottom and Side; it
        /// serves the backdrop anchor.
        /// </summary>
        private static void WriteAnchorPoint3D(JsonWriter jsonWriter, CornerRadii jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Top != null)) {
                jsonWriter.WritePropertyName("x");
                WriteInteger(jsonWriter, jsonValue.Top);
            }
            if ((jsonValue.Bottom != null)) {
                jsonWriter.WritePropertyName("y");
                WriteInteger(jsonWriter, jsonValue.Bottom);
            }
            if ((jsonValue.Side != null)) {
                jsonWriter.WritePropertyName("z");
                WriteInteger(jsonWriter, jsonValue.Side);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a 3D vector as dx, dy and dz through WriteInteger from Left, Top and Right; it
        /// serves both norm and up in the backdrop.
        /// </summary>
        private static void WriteVector3D(JsonWriter jsonWriter, Padding jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Left != null)) {
                jsonWriter.WritePropertyName("dx");
                WriteInteger(jsonWriter, jsonValue.Left);
            }
            if ((jsonValue.Top != null)) {
                jsonWriter.WritePropertyName("dy");
                WriteInteger(jsonWriter, jsonValue.Top);
            }
            if ((jsonValue.Right != null)) {
                jsonWriter.WritePropertyName("dz");
                WriteInteger(jsonWriter, jsonValue.Right);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes backdrop: anchor from Corners, norm from Inner, up from Outer and extLst from
        /// Frame.
        /// </summary>
        private static void WriteBackdrop(JsonWriter jsonWriter, ShadowFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Corners != null)) {
                jsonWriter.WritePropertyName("anchor");
                WriteAnchorPoint3D(jsonWriter, jsonValue.Corners);
            }
            if ((jsonValue.Inner != null)) {
                jsonWriter.WritePropertyName("norm");
                WriteVector3D(jsonWriter, jsonValue.Inner);
            }
            if ((jsonValue.Outer != null)) {
                jsonWriter.WritePropertyName("up");
                WriteVector3D(jsonWriter, jsonValue.Outer);
            }
            if ((jsonValue.Frame != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Frame);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a bevel: w and h through WriteInteger from Start and End, and prst as a converted
        /// string from Label; it serves both bevelT and bevelB.
        /// </summary>
        private static void WriteBevel(JsonWriter jsonWriter, Segment jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Start != null)) {
                jsonWriter.WritePropertyName("w");
                WriteInteger(jsonWriter, jsonValue.Start);
            }
            if ((jsonValue.End != null)) {
                jsonWriter.WritePropertyName("h");
                WriteInteger(jsonWriter, jsonValue.End);
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("prst");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Label));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes effectLst: Format, Data, Options, Axis, Grid, Legend, Marker and Title feed blur,
        /// fillOverlay, glow, innerShdw, outerShdw, prstShdw, reflection and softEdge. Each present
        /// member adds its key, and the writers used are the same ones the effect container uses
        /// for those keys.
        /// </summary>
        private static void WriteEffectList(JsonWriter jsonWriter, ChartFormat2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Format != null)) {
                jsonWriter.WritePropertyName("blur");
                WriteBlur(jsonWriter, jsonValue.Format);
            }
            if ((jsonValue.Data != null)) {
                jsonWriter.WritePropertyName("fillOverlay");
                WriteFillOverlay(jsonWriter, jsonValue.Data);
            }
            if ((jsonValue.Options != null)) {
                jsonWriter.WritePropertyName("glow");
                WriteGlow(jsonWriter, jsonValue.Options);
            }
            if ((jsonValue.Axis != null)) {
                jsonWriter.WritePropertyName("innerShdw");
                WriteInnerShadow(jsonWriter, jsonValue.Axis);
            }
            if ((jsonValue.Grid != null)) {
                jsonWriter.WritePropertyName("outerShdw");
                WriteOuterShadow(jsonWriter, jsonValue.Grid);
            }
            if ((jsonValue.Legend != null)) {
                jsonWriter.WritePropertyName("prstShdw");
                WritePresetShadow(jsonWriter, jsonValue.Legend);
            }
            if ((jsonValue.Marker != null)) {
                jsonWriter.WritePropertyName("reflection");
                WriteReflection(jsonWriter, jsonValue.Marker);
            }
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("softEdge");
                WriteSoftEdge(jsonWriter, jsonValue.Title);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes innerShdw: blurRad, dist and dir through WriteInteger from LineColor, FillColor
        /// and ShadowColor, then the six inline color-model keys from Position, Size, Rotation,
        /// Flip, Anchor and Margin.
        /// </summary>
        private static void WriteInnerShadow(JsonWriter jsonWriter, ShapeFormat5 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.LineColor != null)) {
                jsonWriter.WritePropertyName("blurRad");
                WriteInteger(jsonWriter, jsonValue.LineColor);
            }
            if ((jsonValue.FillColor != null)) {
                jsonWriter.WritePropertyName("dist");
                WriteInteger(jsonWriter, jsonValue.FillColor);
            }
            if ((jsonValue.ShadowColor != null)) {
                jsonWriter.WritePropertyName("dir");
                WriteInteger(jsonWriter, jsonValue.ShadowColor);
            }
            if ((jsonValue.Position != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Position);
            }
            if ((jsonValue.Size != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Size);
            }
            if ((jsonValue.Rotation != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Rotation);
            }
            if ((jsonValue.Flip != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Flip);
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Anchor);
            }
            if ((jsonValue.Margin != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.Margin);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an effect container as type and name converted strings from Name and Value; it is
        /// the object alternative chosen by WriteEffectDag when Root is set.
        /// </summary>
        private static void WriteEffectContainer(JsonWriter jsonWriter, KeyValueEntry jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Value != null)) {
                jsonWriter.WritePropertyName("name");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Value));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaMod as {"cont":...}, the content coming from WriteEffectDag, which can lead
        /// back into WriteEffect, so these two writers recurse through each other.
        /// </summary>
        private static void WriteAlphaModulate(JsonWriter jsonWriter, FillWrapper jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("cont");
                WriteEffectDag(jsonWriter, jsonValue.Fill);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one effect object with a key per effect kind, from cont and effect through the
        /// alpha effects, blend, blur, color changes, duotone, fill, glow, hsl, shadows,
        /// reflection, relOff, softEdge, tint and xfrm. Each present member adds its key, so one
        /// object can describe several effects. It is reached only through WriteEffectArray, where
        /// null elements arrive as null.
        /// </summary>
        private static void WriteEffect(JsonWriter jsonWriter, ShapeContainer jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // cont recurses through WriteEffectDag, which can come back here through
            // WriteEffectArray, so effect trees nest to whatever depth the input has.
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("cont");
                WriteEffectDag(jsonWriter, jsonValue.Fill);
            }
            // Title feeds effect, a reference object holding only ref.
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("effect");
                WriteEffectReference(jsonWriter, jsonValue.Title);
            }
            if ((jsonValue.Axis != null)) {
                jsonWriter.WritePropertyName("alphaBiLevel");
                WriteAlphaBiLevel(jsonWriter, jsonValue.Axis);
            }
            if ((jsonValue.Legend != null)) {
                jsonWriter.WritePropertyName("alphaCeiling");
                WriteAlphaCeiling(jsonWriter, jsonValue.Legend);
            }
            if ((jsonValue.Plot != null)) {
                jsonWriter.WritePropertyName("alphaFloor");
                WriteAlphaFloor(jsonWriter, jsonValue.Plot);
            }
            // alphaInv, from Series, and clrRepl further down are written with the general
            // WriteColor, producing a color-choice object.
            if ((jsonValue.Series != null)) {
                jsonWriter.WritePropertyName("alphaInv");
                WriteColor(jsonWriter, jsonValue.Series);
            }
            if ((jsonValue.Format != null)) {
                jsonWriter.WritePropertyName("alphaMod");
                WriteAlphaModulate(jsonWriter, jsonValue.Format);
            }
            // Border feeds alphaModFix through WriteAlphaModulateFixed, which writes the same
            // {"amt":...} shape as the blip's alphaModFix.
            if ((jsonValue.Border != null)) {
                jsonWriter.WritePropertyName("alphaModFix");
                WriteAlphaModulateFixed(jsonWriter, jsonValue.Border);
            }
            if ((jsonValue.Marker != null)) {
                jsonWriter.WritePropertyName("alphaOutset");
                WriteAlphaOutset(jsonWriter, jsonValue.Marker);
            }
            if ((jsonValue.Label != null)) {
                jsonWriter.WritePropertyName("alphaRepl");
                WriteAlphaReplace(jsonWriter, jsonValue.Label);
            }
            if ((jsonValue.Gridlines != null)) {
                jsonWriter.WritePropertyName("biLevel");
                WriteBiLevel(jsonWriter, jsonValue.Gridlines);
            }
            // TextBody feeds blend, which itself holds a nested cont through WriteEffectDag.
            if ((jsonValue.TextBody != null)) {
                jsonWriter.WritePropertyName("blend");
                WriteBlend(jsonWriter, jsonValue.TextBody);
            }
            if ((jsonValue.ErrorBars != null)) {
                jsonWriter.WritePropertyName("blur");
                WriteBlur(jsonWriter, jsonValue.ErrorBars);
            }
            if ((jsonValue.Trendline != null)) {
                jsonWriter.WritePropertyName("clrChange");
                WriteColorChange(jsonWriter, jsonValue.Trendline);
            }
            if ((jsonValue.DataPoint != null)) {
                jsonWriter.WritePropertyName("clrRepl");
                WriteColor(jsonWriter, jsonValue.DataPoint);
            }
            // duotone here is a plain array of colors through WriteColorArray, not the
            // object-or-array choice that WriteBlip writes through WriteDuotone.
            if ((jsonValue.DataPoints != null)) {
                jsonWriter.WritePropertyName("duotone");
                WriteColorArray(jsonWriter, jsonValue.DataPoints);
            }
            // fill is the only place WriteFillProperties is called, giving a nested object of fill
            // keys rather than the inline keys used by shape properties.
            if ((jsonValue.SeriesData != null)) {
                jsonWriter.WritePropertyName("fill");
                WriteFillProperties(jsonWriter, jsonValue.SeriesData);
            }
            if ((jsonValue.Ticks != null)) {
                jsonWriter.WritePropertyName("fillOverlay");
                WriteFillOverlay(jsonWriter, jsonValue.Ticks);
            }
            if ((jsonValue.DataLabels != null)) {
                jsonWriter.WritePropertyName("glow");
                WriteGlow(jsonWriter, jsonValue.DataLabels);
            }
            if ((jsonValue.ChartArea != null)) {
                jsonWriter.WritePropertyName("grayscl");
                WriteGrayscale(jsonWriter, jsonValue.ChartArea);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("hsl");
                WriteHsl(jsonWriter, jsonValue.Layout);
            }
            if ((jsonValue.Shape != null)) {
                jsonWriter.WritePropertyName("innerShdw");
                WriteInnerShadow(jsonWriter, jsonValue.Shape);
            }
            if ((jsonValue.View != null)) {
                jsonWriter.WritePropertyName("lum");
                WriteLuminance(jsonWriter, jsonValue.View);
            }
            if ((jsonValue.Sheet != null)) {
                jsonWriter.WritePropertyName("outerShdw");
                WriteOuterShadow(jsonWriter, jsonValue.Sheet);
            }
            if ((jsonValue.Workbook != null)) {
                jsonWriter.WritePropertyName("prstShdw");
                WritePresetShadow(jsonWriter, jsonValue.Workbook);
            }
            if ((jsonValue.Comment != null)) {
                jsonWriter.WritePropertyName("reflection");
                WriteReflection(jsonWriter, jsonValue.Comment);
            }
            if ((jsonValue.Hyperlink != null)) {
                jsonWriter.WritePropertyName("relOff");
                WriteRelativeOffset(jsonWriter, jsonValue.Hyperlink);
            }
            if ((jsonValue.Image != null)) {
                jsonWriter.WritePropertyName("softEdge");
                WriteSoftEdge(jsonWriter, jsonValue.Image);
            }
            if ((jsonValue.Connector != null)) {
                jsonWriter.WritePropertyName("tint");
                WriteTint(jsonWriter, jsonValue.Connector);
            }
            // Group feeds xfrm through WriteTransformEffect, which writes scale, skew and
            // translate values, unlike the shape xfrm written by WriteTransform.
            if ((jsonValue.Group != null)) {
                jsonWriter.WritePropertyName("xfrm");
                WriteTransformEffect(jsonWriter, jsonValue.Group);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaBiLevel as {"thresh":&lt;percent&gt;} from Style.
        /// </summary>
        private static void WriteAlphaBiLevel(JsonWriter jsonWriter, AxisFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("thresh");
                WritePercent(jsonWriter, jsonValue.Style);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaCeiling as {} when present; LegendFormat has no members that are read.
        /// </summary>
        private static void WriteAlphaCeiling(JsonWriter jsonWriter, LegendFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaFloor as {} when present; PlotFormat has no members that are read.
        /// </summary>
        private static void WriteAlphaFloor(JsonWriter jsonWriter, PlotFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the effect container's alphaModFix as {"amt":&lt;percent&gt;} from Stroke.
        /// </summary>
        private static void WriteAlphaModulateFixed(JsonWriter jsonWriter, BorderFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Stroke != null)) {
                jsonWriter.WritePropertyName("amt");
                WritePercent(jsonWriter, jsonValue.Stroke);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaOutset as {"rad":...} through WriteInteger from Fill.
        /// </summary>
        private static void WriteAlphaOutset(JsonWriter jsonWriter, MarkerFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("rad");
                WriteInteger(jsonWriter, jsonValue.Fill);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes alphaRepl as {"a":&lt;percent&gt;} from Font.
        /// </summary>
        private static void WriteAlphaReplace(JsonWriter jsonWriter, LabelFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Font != null)) {
                jsonWriter.WritePropertyName("a");
                WritePercent(jsonWriter, jsonValue.Font);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes blur: rad through WriteInteger from Color and grow as a converted string from
        /// Caption; it serves both effectLst and the effect container.
        /// </summary>
        private static void WriteBlur(JsonWriter jsonWriter, ErrorBarFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("rad");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Caption != null)) {
                jsonWriter.WritePropertyName("grow");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Caption));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes clrChange: useA as a converted string from Name, and clrFrom and clrTo through
        /// WriteColor from Start and End.
        /// </summary>
        private static void WriteColorChange(JsonWriter jsonWriter, TrendlineFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("useA");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Start != null)) {
                jsonWriter.WritePropertyName("clrFrom");
                WriteColor(jsonWriter, jsonValue.Start);
            }
            if ((jsonValue.End != null)) {
                jsonWriter.WritePropertyName("clrTo");
                WriteColor(jsonWriter, jsonValue.End);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes glow: rad through WriteInteger from Fill, then the six inline color-model keys
        /// from Position, Format, Alignment, Offset, Spacing and Visibility.
        /// </summary>
        private static void WriteGlow(JsonWriter jsonWriter, DataLabelsFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("rad");
                WriteInteger(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Position != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Position);
            }
            if ((jsonValue.Format != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Format);
            }
            if ((jsonValue.Alignment != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Alignment);
            }
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Offset);
            }
            if ((jsonValue.Spacing != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Spacing);
            }
            if ((jsonValue.Visibility != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.Visibility);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes hsl: hue through WriteInteger from Area, and sat and lum through WritePercent
        /// from Width and Height.
        /// </summary>
        private static void WriteHsl(JsonWriter jsonWriter, LayoutFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Area != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteInteger(jsonWriter, jsonValue.Area);
            }
            if ((jsonValue.Width != null)) {
                jsonWriter.WritePropertyName("sat");
                WritePercent(jsonWriter, jsonValue.Width);
            }
            if ((jsonValue.Height != null)) {
                jsonWriter.WritePropertyName("lum");
                WritePercent(jsonWriter, jsonValue.Height);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an effect reference as {"ref":...} with the converted string from Text.
        /// </summary>
        private static void WriteEffectReference(JsonWriter jsonWriter, TitleText jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("ref");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes tint: hue through WriteInteger from Start and amt through WritePercent from End.
        /// </summary>
        private static void WriteTint(JsonWriter jsonWriter, ConnectorFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Start != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteInteger(jsonWriter, jsonValue.Start);
            }
            if ((jsonValue.End != null)) {
                jsonWriter.WritePropertyName("amt");
                WritePercent(jsonWriter, jsonValue.End);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the effect xfrm: sx and sy as percents from Fill and Line, then kx, ky, tx and ty
        /// through WriteInteger from Shadow, Glow, Outline and Effects.
        /// </summary>
        private static void WriteTransformEffect(JsonWriter jsonWriter, GroupFormat2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("sx");
                WritePercent(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Line != null)) {
                jsonWriter.WritePropertyName("sy");
                WritePercent(jsonWriter, jsonValue.Line);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("kx");
                WriteInteger(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("ky");
                WriteInteger(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("tx");
                WriteInteger(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("ty");
                WriteInteger(jsonWriter, jsonValue.Effects);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes relOff: tx and ty as percents from Address and Target; the same key names are
        /// integers in WriteTransformEffect and WriteTile.
        /// </summary>
        private static void WriteRelativeOffset(JsonWriter jsonWriter, HyperlinkFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Address != null)) {
                jsonWriter.WritePropertyName("tx");
                WritePercent(jsonWriter, jsonValue.Address);
            }
            if ((jsonValue.Target != null)) {
                jsonWriter.WritePropertyName("ty");
                WritePercent(jsonWriter, jsonValue.Target);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes blend: the blend mode as a converted string from Content under a key also named
        /// blend, and cont from Properties through WriteEffectDag.
        /// </summary>
        private static void WriteBlend(JsonWriter jsonWriter, TextBodyFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Content != null)) {
                jsonWriter.WritePropertyName("blend");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Content));
            }
            if ((jsonValue.Properties != null)) {
                jsonWriter.WritePropertyName("cont");
                WriteEffectDag(jsonWriter, jsonValue.Properties);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes fillOverlay: blend as a converted string from Name, then the fill keys in the
        /// order noFill, solidFill, pattFill, gradFill, blipFill, grpFill. Here pattFill comes
        /// before gradFill, unlike the order used in shape, group and run properties.
        /// </summary>
        private static void WriteFillOverlay(JsonWriter jsonWriter, ValueAxisFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("blend");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Data != null)) {
                jsonWriter.WritePropertyName("noFill");
                WriteNoFill(jsonWriter, jsonValue.Data);
            }
            if ((jsonValue.Categories != null)) {
                jsonWriter.WritePropertyName("solidFill");
                WriteColor(jsonWriter, jsonValue.Categories);
            }
            if ((jsonValue.Markers != null)) {
                jsonWriter.WritePropertyName("pattFill");
                WritePatternFill(jsonWriter, jsonValue.Markers);
            }
            if ((jsonValue.Interval != null)) {
                jsonWriter.WritePropertyName("gradFill");
                WriteGradientFill(jsonWriter, jsonValue.Interval);
            }
            if ((jsonValue.Offset != null)) {
                jsonWriter.WritePropertyName("blipFill");
                WriteBlipFill(jsonWriter, jsonValue.Offset);
            }
            if ((jsonValue.Orientation != null)) {
                jsonWriter.WritePropertyName("grpFill");
                WriteGroupFill(jsonWriter, jsonValue.Orientation);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes softEdge as {"rad":...} through WriteInteger from Source; it serves both
        /// effectLst and the effect container.
        /// </summary>
        private static void WriteSoftEdge(JsonWriter jsonWriter, ImageFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Source != null)) {
                jsonWriter.WritePropertyName("rad");
                WriteInteger(jsonWriter, jsonValue.Source);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes reflection: blurRad, dist, dir, fadeDir, kx and ky through WriteInteger; stA,
        /// stPos, endA, endPos, sx and sy through WritePercent; and algn and rotWithShape as
        /// converted strings. The members feed keys in listed order, for example Fill to blurRad,
        /// Outline to stA and Scene to fadeDir.
        /// </summary>
        private static void WriteReflection(JsonWriter jsonWriter, ShapeAppearance jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("blurRad");
                WriteInteger(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("stA");
                WritePercent(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("stPos");
                WritePercent(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("endA");
                WritePercent(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.SoftEdge != null)) {
                jsonWriter.WritePropertyName("endPos");
                WritePercent(jsonWriter, jsonValue.SoftEdge);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("dist");
                WriteInteger(jsonWriter, jsonValue.Reflection);
            }
            if ((jsonValue.Bevel != null)) {
                jsonWriter.WritePropertyName("dir");
                WriteInteger(jsonWriter, jsonValue.Bevel);
            }
            if ((jsonValue.Scene != null)) {
                jsonWriter.WritePropertyName("fadeDir");
                WriteInteger(jsonWriter, jsonValue.Scene);
            }
            if ((jsonValue.Texture != null)) {
                jsonWriter.WritePropertyName("sx");
                WritePercent(jsonWriter, jsonValue.Texture);
            }
            if ((jsonValue.Pattern != null)) {
                jsonWriter.WritePropertyName("sy");
                WritePercent(jsonWriter, jsonValue.Pattern);
            }
            if ((jsonValue.Effect != null)) {
                jsonWriter.WritePropertyName("kx");
                WriteInteger(jsonWriter, jsonValue.Effect);
            }
            if ((jsonValue.Highlight != null)) {
                jsonWriter.WritePropertyName("ky");
                WriteInteger(jsonWriter, jsonValue.Highlight);
            }
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("algn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Title));
            }
            if ((jsonValue.Description != null)) {
                jsonWriter.WritePropertyName("rotWithShape");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Description));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes outerShdw: blurRad, dist and dir as integers, sx and sy as percents, kx and ky as
        /// integers, algn and rotWithShape as converted strings, then the six inline color-model
        /// keys from Layout, Transform, Connector, Anchor, Guide and Hyperlink.
        /// </summary>
        private static void WriteOuterShadow(JsonWriter jsonWriter, ShapeAppearanceWrapper jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.PrimaryFill != null)) {
                jsonWriter.WritePropertyName("blurRad");
                WriteInteger(jsonWriter, jsonValue.PrimaryFill);
            }
            if ((jsonValue.SecondaryFill != null)) {
                jsonWriter.WritePropertyName("dist");
                WriteInteger(jsonWriter, jsonValue.SecondaryFill);
            }
            if ((jsonValue.TertiaryFill != null)) {
                jsonWriter.WritePropertyName("dir");
                WriteInteger(jsonWriter, jsonValue.TertiaryFill);
            }
            if ((jsonValue.LineStyle != null)) {
                jsonWriter.WritePropertyName("sx");
                WritePercent(jsonWriter, jsonValue.LineStyle);
            }
            if ((jsonValue.DashStyle != null)) {
                jsonWriter.WritePropertyName("sy");
                WritePercent(jsonWriter, jsonValue.DashStyle);
            }
            if ((jsonValue.ShadowColor != null)) {
                jsonWriter.WritePropertyName("kx");
                WriteInteger(jsonWriter, jsonValue.ShadowColor);
            }
            if ((jsonValue.GlowColor != null)) {
                jsonWriter.WritePropertyName("ky");
                WriteInteger(jsonWriter, jsonValue.GlowColor);
            }
            if ((jsonValue.AltTitle != null)) {
                jsonWriter.WritePropertyName("algn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.AltTitle));
            }
            if ((jsonValue.AltDescription != null)) {
                jsonWriter.WritePropertyName("rotWithShape");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.AltDescription));
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Layout);
            }
            if ((jsonValue.Transform != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Transform);
            }
            if ((jsonValue.Connector != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Connector);
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Anchor);
            }
            if ((jsonValue.Guide != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Guide);
            }
            if ((jsonValue.Hyperlink != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.Hyperlink);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes prstShdw: prst as a converted string from Caption, dist and dir through
        /// WriteInteger from Padding and Spacing, and the same six inline color keys, fed by the
        /// same member names as in WriteOuterShadow.
        /// </summary>
        private static void WritePresetShadow(JsonWriter jsonWriter, TextBodyWrapper2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Caption != null)) {
                jsonWriter.WritePropertyName("prst");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Caption));
            }
            if ((jsonValue.Padding != null)) {
                jsonWriter.WritePropertyName("dist");
                WriteInteger(jsonWriter, jsonValue.Padding);
            }
            if ((jsonValue.Spacing != null)) {
                jsonWriter.WritePropertyName("dir");
                WriteInteger(jsonWriter, jsonValue.Spacing);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("scrgbClr");
                WriteScRgbColor(jsonWriter, jsonValue.Layout);
            }
            if ((jsonValue.Transform != null)) {
                jsonWriter.WritePropertyName("srgbClr");
                WriteSrgbColor(jsonWriter, jsonValue.Transform);
            }
            if ((jsonValue.Connector != null)) {
                jsonWriter.WritePropertyName("hslClr");
                WriteHslColor(jsonWriter, jsonValue.Connector);
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("sysClr");
                WriteSystemColor(jsonWriter, jsonValue.Anchor);
            }
            if ((jsonValue.Guide != null)) {
                jsonWriter.WritePropertyName("schemeClr");
                WriteSchemeColor(jsonWriter, jsonValue.Guide);
            }
            if ((jsonValue.Hyperlink != null)) {
                jsonWriter.WritePropertyName("prstClr");
                WritePresetColor(jsonWriter, jsonValue.Hyperlink);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes custGeom: avLst and gdLst from PrimaryAxis and SecondaryAxis (both through
        /// WriteGuideList), ahLst from Effects, cxnLst from DataLabels, rect from LabelStyle and
        /// pathLst from SeriesList.
        /// </summary>
        private static void WriteCustomGeometry(JsonWriter jsonWriter, ChartElementData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.PrimaryAxis != null)) {
                jsonWriter.WritePropertyName("avLst");
                WriteGuideList(jsonWriter, jsonValue.PrimaryAxis);
            }
            if ((jsonValue.SecondaryAxis != null)) {
                jsonWriter.WritePropertyName("gdLst");
                WriteGuideList(jsonWriter, jsonValue.SecondaryAxis);
            }
            if ((jsonValue.Effects != null)) {
                jsonWriter.WritePropertyName("ahLst");
                WriteAdjustHandleList(jsonWriter, jsonValue.Effects);
            }
            if ((jsonValue.DataLabels != null)) {
                jsonWriter.WritePropertyName("cxnLst");
                WriteConnectionSiteList(jsonWriter, jsonValue.DataLabels);
            }
            if ((jsonValue.LabelStyle != null)) {
                jsonWriter.WritePropertyName("rect");
                WriteGeometryRect(jsonWriter, jsonValue.LabelStyle);
            }
            if ((jsonValue.SeriesList != null)) {
                jsonWriter.WritePropertyName("pathLst");
                WritePathList(jsonWriter, jsonValue.SeriesList);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes pathLst as {"path":[...]} with each path written in list order by WritePath.
        /// </summary>
        private static void WritePathList(JsonWriter jsonWriter, ChartSeriesList jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Series != null)) {
                jsonWriter.WritePropertyName("path");
                WritePathArray(jsonWriter, jsonValue.Series);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one geometry path: w and h through WriteInteger from Color and Background, fill,
        /// stroke and extrusionOk as converted strings, then one key per drawing command kind.
        /// </summary>
        private static void WritePath(JsonWriter jsonWriter, ChartSeriesEntry jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("w");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Background != null)) {
                jsonWriter.WritePropertyName("h");
                WriteInteger(jsonWriter, jsonValue.Background);
            }
            if ((jsonValue.Font != null)) {
                jsonWriter.WritePropertyName("fill");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Font));
            }
            if ((jsonValue.Language != null)) {
                jsonWriter.WritePropertyName("stroke");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Language));
            }
            if ((jsonValue.Alignment != null)) {
                jsonWriter.WritePropertyName("extrusionOk");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Alignment));
            }
            // Each command kind is a single named key, so one path object holds at most one close,
            // moveTo, lnTo and arcTo, and the relative order of commands in the input is not
            // carried by the output; the Bezier keys carry their points as a pt array instead.
            if ((jsonValue.Axis != null)) {
                jsonWriter.WritePropertyName("close");
                WriteClosePath(jsonWriter, jsonValue.Axis);
            }
            if ((jsonValue.Legend != null)) {
                jsonWriter.WritePropertyName("moveTo");
                WriteMoveTo(jsonWriter, jsonValue.Legend);
            }
            if ((jsonValue.Title != null)) {
                jsonWriter.WritePropertyName("lnTo");
                WriteLineTo(jsonWriter, jsonValue.Title);
            }
            if ((jsonValue.Marker != null)) {
                jsonWriter.WritePropertyName("arcTo");
                WriteArcTo(jsonWriter, jsonValue.Marker);
            }
            if ((jsonValue.ErrorBar != null)) {
                jsonWriter.WritePropertyName("quadBezTo");
                WriteQuadBezier(jsonWriter, jsonValue.ErrorBar);
            }
            if ((jsonValue.Trendline != null)) {
                jsonWriter.WritePropertyName("cubicBezTo");
                WriteCubicBezier(jsonWriter, jsonValue.Trendline);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes close as {} when present; AxisData has no members that are read.
        /// </summary>
        private static void WriteClosePath(JsonWriter jsonWriter, AxisData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes quadBezTo as {"pt":[...]}, the control and end points coming from WritePointArray
        /// in list order.
        /// </summary>
        private static void WriteQuadBezier(JsonWriter jsonWriter, ErrorBarData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Points != null)) {
                jsonWriter.WritePropertyName("pt");
                WritePointArray(jsonWriter, jsonValue.Points);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes an adjustable point as x and y through WriteInteger from XValue and YValue, so
        /// each coordinate can be a number, a guide name as text, or null.
        /// </summary>
        private static void WriteAdjustPoint(JsonWriter jsonWriter, DataPoint2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.XValue != null)) {
                jsonWriter.WritePropertyName("x");
                WriteInteger(jsonWriter, jsonValue.XValue);
            }
            if ((jsonValue.YValue != null)) {
                jsonWriter.WritePropertyName("y");
                WriteInteger(jsonWriter, jsonValue.YValue);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cubicBezTo as {"pt":[...]}, with the same point writer as the quadratic form.
        /// </summary>
        private static void WriteCubicBezier(JsonWriter jsonWriter, TrendlineData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Points != null)) {
                jsonWriter.WritePropertyName("pt");
                WritePointArray(jsonWriter, jsonValue.Points);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes moveTo as {"pt":{...}}, a single point object rather than an array.
        /// </summary>
        private static void WriteMoveTo(JsonWriter jsonWriter, LegendData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("pt");
                WriteAdjustPoint(jsonWriter, jsonValue.Anchor);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes lnTo as {"pt":{...}}, a single point object like moveTo.
        /// </summary>
        private static void WriteLineTo(JsonWriter jsonWriter, TitleData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("pt");
                WriteAdjustPoint(jsonWriter, jsonValue.Anchor);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes arcTo: wR, hR, stAng and swAng through WriteInteger from Symbol, Size, FillColor
        /// and BorderColor.
        /// </summary>
        private static void WriteArcTo(JsonWriter jsonWriter, MarkerData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Symbol != null)) {
                jsonWriter.WritePropertyName("wR");
                WriteInteger(jsonWriter, jsonValue.Symbol);
            }
            if ((jsonValue.Size != null)) {
                jsonWriter.WritePropertyName("hR");
                WriteInteger(jsonWriter, jsonValue.Size);
            }
            if ((jsonValue.FillColor != null)) {
                jsonWriter.WritePropertyName("stAng");
                WriteInteger(jsonWriter, jsonValue.FillColor);
            }
            if ((jsonValue.BorderColor != null)) {
                jsonWriter.WritePropertyName("swAng");
                WriteInteger(jsonWriter, jsonValue.BorderColor);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the geometry rect: l, t, r and b through WriteInteger from Font, Background,
        /// Border and Padding; these are integers or text, unlike the percents of
        /// WriteRelativeRect.
        /// </summary>
        private static void WriteGeometryRect(JsonWriter jsonWriter, LabelData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Font != null)) {
                jsonWriter.WritePropertyName("l");
                WriteInteger(jsonWriter, jsonValue.Font);
            }
            if ((jsonValue.Background != null)) {
                jsonWriter.WritePropertyName("t");
                WriteInteger(jsonWriter, jsonValue.Background);
            }
            if ((jsonValue.Border != null)) {
                jsonWriter.WritePropertyName("r");
                WriteInteger(jsonWriter, jsonValue.Border);
            }
            if ((jsonValue.Padding != null)) {
                jsonWriter.WritePropertyName("b");
                WriteInteger(jsonWriter, jsonValue.Padding);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes cxnLst as {"cxn":[...]} with the connection sites in list order.
        /// </summary>
        private static void WriteConnectionSiteList(JsonWriter jsonWriter, DataLabelList jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Labels != null)) {
                jsonWriter.WritePropertyName("cxn");
                WriteConnectionSiteArray(jsonWriter, jsonValue.Labels);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one connection site: ang through WriteInteger from Text and pos from Point
        /// through WriteAdjustPoint.
        /// </summary>
        private static void WriteConnectionSite(JsonWriter jsonWriter, DataLabel jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("ang");
                WriteInteger(jsonWriter, jsonValue.Text);
            }
            if ((jsonValue.Point != null)) {
                jsonWriter.WritePropertyName("pos");
                WriteAdjustPoint(jsonWriter, jsonValue.Point);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes ahLst: ahXY from Shadow and ahPolar from Glow. Each is a single object, so this
        /// writer emits at most one handle of each kind.
        /// </summary>
        private static void WriteAdjustHandleList(JsonWriter jsonWriter, EffectWrapper jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("ahXY");
                WriteXYAdjustHandle(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("ahPolar");
                WritePolarAdjustHandle(jsonWriter, jsonValue.Glow);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes ahPolar: gdRefR and gdRefAng as converted strings from Name and Style, minR,
        /// maxR, minAng and maxAng through WriteInteger from Color, Size, Fill and Opacity, and pos
        /// from Anchor.
        /// </summary>
        private static void WritePolarAdjustHandle(JsonWriter jsonWriter, GlowData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("gdRefR");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("minR");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Size != null)) {
                jsonWriter.WritePropertyName("maxR");
                WriteInteger(jsonWriter, jsonValue.Size);
            }
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("gdRefAng");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Style));
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("minAng");
                WriteInteger(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Opacity != null)) {
                jsonWriter.WritePropertyName("maxAng");
                WriteInteger(jsonWriter, jsonValue.Opacity);
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("pos");
                WriteAdjustPoint(jsonWriter, jsonValue.Anchor);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes ahXY with the same member-to-slot layout as the polar handle: gdRefX and gdRefY
        /// from Name and Style, minX, maxX, minY and maxY from Color, Size, Fill and Opacity, and
        /// pos from Anchor.
        /// </summary>
        private static void WriteXYAdjustHandle(JsonWriter jsonWriter, ShadowData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("gdRefX");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("minX");
                WriteInteger(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Size != null)) {
                jsonWriter.WritePropertyName("maxX");
                WriteInteger(jsonWriter, jsonValue.Size);
            }
            if ((jsonValue.Style != null)) {
                jsonWriter.WritePropertyName("gdRefY");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Style));
            }
            if ((jsonValue.Fill != null)) {
                jsonWriter.WritePropertyName("minY");
                WriteInteger(jsonWriter, jsonValue.Fill);
            }
            if ((jsonValue.Opacity != null)) {
                jsonWriter.WritePropertyName("maxY");
                WriteInteger(jsonWriter, jsonValue.Opacity);
            }
            if ((jsonValue.Anchor != null)) {
                jsonWriter.WritePropertyName("pos");
                WriteAdjustPoint(jsonWriter, jsonValue.Anchor);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes sp3d: z, extrusionH and contourW through WriteInteger from Top, Bottom and Right;
        /// prstMaterial as a converted string from Name; bevelT and bevelB from Series and
        /// Secondary; extrusionClr and contourClr through WriteColor from Primary and Labels; and
        /// extLst from Layout.
        /// </summary>
        private static void WriteShape3D(JsonWriter jsonWriter, PlotArea jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Top != null)) {
                jsonWriter.WritePropertyName("z");
                WriteInteger(jsonWriter, jsonValue.Top);
            }
            if ((jsonValue.Bottom != null)) {
                jsonWriter.WritePropertyName("extrusionH");
                WriteInteger(jsonWriter, jsonValue.Bottom);
            }
            if ((jsonValue.Right != null)) {
                jsonWriter.WritePropertyName("contourW");
                WriteInteger(jsonWriter, jsonValue.Right);
            }
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("prstMaterial");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Series != null)) {
                jsonWriter.WritePropertyName("bevelT");
                WriteBevel(jsonWriter, jsonValue.Series);
            }
            if ((jsonValue.Secondary != null)) {
                jsonWriter.WritePropertyName("bevelB");
                WriteBevel(jsonWriter, jsonValue.Secondary);
            }
            if ((jsonValue.Primary != null)) {
                jsonWriter.WritePropertyName("extrusionClr");
                WriteColor(jsonWriter, jsonValue.Primary);
            }
            if ((jsonValue.Labels != null)) {
                jsonWriter.WritePropertyName("contourClr");
                WriteColor(jsonWriter, jsonValue.Labels);
            }
            if ((jsonValue.Layout != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.Layout);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the miter join as {"lim":&lt;percent&gt;} from Color.
        /// </summary>
        private static void WriteMiterJoin(JsonWriter jsonWriter, EffectData jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("lim");
                WritePercent(jsonWriter, jsonValue.Color);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes headEnd or tailEnd: type, w and len as converted strings from FontName, FontSize
        /// and FontColor. Here w is a string, while the line's own w key goes through WriteInteger.
        /// </summary>
        private static void WriteLineEnd(JsonWriter jsonWriter, TextStyle3 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.FontName != null)) {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FontName));
            }
            if ((jsonValue.FontSize != null)) {
                jsonWriter.WritePropertyName("w");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FontSize));
            }
            if ((jsonValue.FontColor != null)) {
                jsonWriter.WritePropertyName("len");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.FontColor));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the run-level rtl as {"val":...} with the converted string from Text.
        /// </summary>
        private static void WriteRightToLeft(JsonWriter jsonWriter, RefText jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one run: rPr from Color through WriteRunProperties and t from Stops through
        /// WriteText, where t is either an object with v_ or a bare string.
        /// </summary>
        private static void WriteRun(JsonWriter jsonWriter, GradientFill jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("rPr");
                WriteRunProperties(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Stops != null)) {
                jsonWriter.WritePropertyName("t");
                WriteText(jsonWriter, jsonValue.Stops);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes br as an object holding only rPr from Color; a break with no properties is {}.
        /// </summary>
        private static void WriteBreak(JsonWriter jsonWriter, PatternFill jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("rPr");
                WriteRunProperties(jsonWriter, jsonValue.Color);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes fld: id and type as converted strings from Name and Path, rPr from Color, pPr
        /// from Paint and t from Stop through WriteText.
        /// </summary>
        private static void WriteField(JsonWriter jsonWriter, TextureFill jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("id");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.Path != null)) {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Path));
            }
            if ((jsonValue.Color != null)) {
                jsonWriter.WritePropertyName("rPr");
                WriteRunProperties(jsonWriter, jsonValue.Color);
            }
            if ((jsonValue.Paint != null)) {
                jsonWriter.WritePropertyName("pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Paint);
            }
            if ((jsonValue.Stop != null)) {
                jsonWriter.WritePropertyName("t");
                WriteText(jsonWriter, jsonValue.Stop);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes lstStyle: defPPr and nine level keys, each through WriteParagraphProperties, then
        /// an extLst from ImageData.
        /// </summary>
        private static void WriteListStyle(JsonWriter jsonWriter, PictureFill jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            // The layers are shifted by one against the keys: Layer1 feeds defPPr, Layer2 feeds
            // lvl1pPr, and so on, so Layer4 feeds lvl3pPr and Layer10 feeds lvl9pPr.
            if ((jsonValue.Layer1 != null)) {
                jsonWriter.WritePropertyName("defPPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer1);
            }
            if ((jsonValue.Layer2 != null)) {
                jsonWriter.WritePropertyName("lvl1pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer2);
            }
            if ((jsonValue.Layer3 != null)) {
                jsonWriter.WritePropertyName("lvl2pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer3);
            }
            if ((jsonValue.Layer4 != null)) {
                jsonWriter.WritePropertyName("lvl3pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer4);
            }
            if ((jsonValue.Layer5 != null)) {
                jsonWriter.WritePropertyName("lvl4pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer5);
            }
            if ((jsonValue.Layer6 != null)) {
                jsonWriter.WritePropertyName("lvl5pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer6);
            }
            if ((jsonValue.Layer7 != null)) {
                jsonWriter.WritePropertyName("lvl6pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer7);
            }
            if ((jsonValue.Layer8 != null)) {
                jsonWriter.WritePropertyName("lvl7pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer8);
            }
            if ((jsonValue.Layer9 != null)) {
                jsonWriter.WritePropertyName("lvl8pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer9);
            }
            if ((jsonValue.Layer10 != null)) {
                jsonWriter.WritePropertyName("lvl9pPr");
                WriteParagraphProperties(jsonWriter, jsonValue.Layer10);
            }
            if ((jsonValue.ImageData != null)) {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionList(jsonWriter, jsonValue.ImageData);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a transform percentage as {"val":&lt;percent&gt;} from Data; it serves tint,
        /// shade and alpha in every color writer.
        /// </summary>
        private static void WritePercentage(JsonWriter jsonWriter, ColorValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Data != null)) {
                jsonWriter.WritePropertyName("val");
                WritePercent(jsonWriter, jsonValue.Data);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes inv as {} when present; FillFormat3 has no members that are read.
        /// </summary>
        private static void WriteInverse(JsonWriter jsonWriter, FillFormat3 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a text value as {"v_":...} with the converted string from Text. The parameter
        /// type resolves through the alias at the top to the Drawing namespace's TextRun2.
        /// </summary>
        private static void WriteTextValue(JsonWriter jsonWriter, TextRun2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("v_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes hslClr: the transform keys tint through lumMod, then hue, sat and lum last. Here
        /// the Shape3D to Shape3DBottom members feed satOff, satMod, lumOff and lumMod, whereas in
        /// the RGB and system color writers the same member names feed sat, satOff, satMod and lum;
        /// the keys, not the member names, must be checked when editing.
        /// </summary>
        private static void WriteHslColor(JsonWriter jsonWriter, ChartFormat jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("tint");
                WritePercentage(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.OutlineAlt != null)) {
                jsonWriter.WritePropertyName("shade");
                WritePercentage(jsonWriter, jsonValue.OutlineAlt);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("inv");
                WriteInverse(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("gray");
                WriteGray(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.OutlineCopy != null)) {
                jsonWriter.WritePropertyName("alpha");
                WritePercentage(jsonWriter, jsonValue.OutlineCopy);
            }
            if ((jsonValue.SoftEdge != null)) {
                jsonWriter.WritePropertyName("alphaOff");
                WriteAlphaOffset(jsonWriter, jsonValue.SoftEdge);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("alphaMod");
                WriteModulation(jsonWriter, jsonValue.Reflection);
            }
            if ((jsonValue.Scene != null)) {
                jsonWriter.WritePropertyName("hueOff");
                WriteAngleOffset(jsonWriter, jsonValue.Scene);
            }
            if ((jsonValue.ReflectionCopy != null)) {
                jsonWriter.WritePropertyName("hueMod");
                WriteModulation(jsonWriter, jsonValue.ReflectionCopy);
            }
            if ((jsonValue.Shape3D != null)) {
                jsonWriter.WritePropertyName("satOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3D);
            }
            if ((jsonValue.Shape3DAlt != null)) {
                jsonWriter.WritePropertyName("satMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DAlt);
            }
            if ((jsonValue.Shape3DTop != null)) {
                jsonWriter.WritePropertyName("lumOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DTop);
            }
            if ((jsonValue.Shape3DBottom != null)) {
                jsonWriter.WritePropertyName("lumMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DBottom);
            }
            // hue, sat and lum come from TextBody, Nodes and EffectNodes through WriteAngle and
            // WriteFraction, so each can be a bare number, a bare string or a {"val":...} object,
            // and they are written after all the other transforms.
            if ((jsonValue.TextBody != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteAngle(jsonWriter, jsonValue.TextBody);
            }
            if ((jsonValue.Nodes != null)) {
                jsonWriter.WritePropertyName("sat");
                WriteFraction(jsonWriter, jsonValue.Nodes);
            }
            if ((jsonValue.EffectNodes != null)) {
                jsonWriter.WritePropertyName("lum");
                WriteFraction(jsonWriter, jsonValue.EffectNodes);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes sysClr: val and lastClr as converted strings from Name and AltText, followed by
        /// the full transform block with the same member-to-key pairing as the scRGB writer.
        /// </summary>
        private static void WriteSystemColor(JsonWriter jsonWriter, ChartStyle jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Name != null)) {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Name));
            }
            if ((jsonValue.AltText != null)) {
                jsonWriter.WritePropertyName("lastClr");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.AltText));
            }
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("tint");
                WritePercentage(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.OutlineAlt != null)) {
                jsonWriter.WritePropertyName("shade");
                WritePercentage(jsonWriter, jsonValue.OutlineAlt);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("inv");
                WriteInverse(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("gray");
                WriteGray(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.OutlineCopy != null)) {
                jsonWriter.WritePropertyName("alpha");
                WritePercentage(jsonWriter, jsonValue.OutlineCopy);
            }
            if ((jsonValue.SoftEdge != null)) {
                jsonWriter.WritePropertyName("alphaOff");
                WriteAlphaOffset(jsonWriter, jsonValue.SoftEdge);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("alphaMod");
                WriteModulation(jsonWriter, jsonValue.Reflection);
            }
            if ((jsonValue.Theme != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteAngleValue(jsonWriter, jsonValue.Theme);
            }
            if ((jsonValue.Scene != null)) {
                jsonWriter.WritePropertyName("hueOff");
                WriteAngleOffset(jsonWriter, jsonValue.Scene);
            }
            if ((jsonValue.ReflectionCopy != null)) {
                jsonWriter.WritePropertyName("hueMod");
                WriteModulation(jsonWriter, jsonValue.ReflectionCopy);
            }
            if ((jsonValue.Shape3D != null)) {
                jsonWriter.WritePropertyName("sat");
                WritePercentageValue(jsonWriter, jsonValue.Shape3D);
            }
            if ((jsonValue.Shape3DAlt != null)) {
                jsonWriter.WritePropertyName("satOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DAlt);
            }
            if ((jsonValue.Shape3DTop != null)) {
                jsonWriter.WritePropertyName("satMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DTop);
            }
            if ((jsonValue.Shape3DBottom != null)) {
                jsonWriter.WritePropertyName("lum");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DBottom);
            }
            if ((jsonValue.Shape3DSide != null)) {
                jsonWriter.WritePropertyName("lumOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DSide);
            }
            if ((jsonValue.Shape3DDepth != null)) {
                jsonWriter.WritePropertyName("lumMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DDepth);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes prstClr: val as a converted string from Text, then the transform keys fed by
        /// BackgroundColor, ForegroundColor, FillStyle, EffectStyle, TextColor, FillColor,
        /// OutlineColor, ScaleValue, MarginValue, ShadowColor, Width, Height, OffsetX, OffsetY,
        /// ScaleX and ScaleY in order, for example Width to sat and ScaleY to lumMod.
        /// </summary>
        private static void WritePresetColor(JsonWriter jsonWriter, ShapeFormatWithText jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            if ((jsonValue.BackgroundColor != null)) {
                jsonWriter.WritePropertyName("tint");
                WritePercentage(jsonWriter, jsonValue.BackgroundColor);
            }
            if ((jsonValue.ForegroundColor != null)) {
                jsonWriter.WritePropertyName("shade");
                WritePercentage(jsonWriter, jsonValue.ForegroundColor);
            }
            if ((jsonValue.FillStyle != null)) {
                jsonWriter.WritePropertyName("inv");
                WriteInverse(jsonWriter, jsonValue.FillStyle);
            }
            if ((jsonValue.EffectStyle != null)) {
                jsonWriter.WritePropertyName("gray");
                WriteGray(jsonWriter, jsonValue.EffectStyle);
            }
            if ((jsonValue.TextColor != null)) {
                jsonWriter.WritePropertyName("alpha");
                WritePercentage(jsonWriter, jsonValue.TextColor);
            }
            if ((jsonValue.FillColor != null)) {
                jsonWriter.WritePropertyName("alphaOff");
                WriteAlphaOffset(jsonWriter, jsonValue.FillColor);
            }
            if ((jsonValue.OutlineColor != null)) {
                jsonWriter.WritePropertyName("alphaMod");
                WriteModulation(jsonWriter, jsonValue.OutlineColor);
            }
            if ((jsonValue.ScaleValue != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteAngleValue(jsonWriter, jsonValue.ScaleValue);
            }
            if ((jsonValue.MarginValue != null)) {
                jsonWriter.WritePropertyName("hueOff");
                WriteAngleOffset(jsonWriter, jsonValue.MarginValue);
            }
            if ((jsonValue.ShadowColor != null)) {
                jsonWriter.WritePropertyName("hueMod");
                WriteModulation(jsonWriter, jsonValue.ShadowColor);
            }
            if ((jsonValue.Width != null)) {
                jsonWriter.WritePropertyName("sat");
                WritePercentageValue(jsonWriter, jsonValue.Width);
            }
            if ((jsonValue.Height != null)) {
                jsonWriter.WritePropertyName("satOff");
                WritePercentageValue(jsonWriter, jsonValue.Height);
            }
            if ((jsonValue.OffsetX != null)) {
                jsonWriter.WritePropertyName("satMod");
                WritePercentageValue(jsonWriter, jsonValue.OffsetX);
            }
            if ((jsonValue.OffsetY != null)) {
                jsonWriter.WritePropertyName("lum");
                WritePercentageValue(jsonWriter, jsonValue.OffsetY);
            }
            if ((jsonValue.ScaleX != null)) {
                jsonWriter.WritePropertyName("lumOff");
                WritePercentageValue(jsonWriter, jsonValue.ScaleX);
            }
            if ((jsonValue.ScaleY != null)) {
                jsonWriter.WritePropertyName("lumMod");
                WritePercentageValue(jsonWriter, jsonValue.ScaleY);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes schemeClr with the same members, keys and order as WritePresetColor, from a
        /// different type; a change to one key set should be mirrored in the other.
        /// </summary>
        private static void WriteSchemeColor(JsonWriter jsonWriter, ShapeFormat4 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Text != null)) {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
            }
            if ((jsonValue.BackgroundColor != null)) {
                jsonWriter.WritePropertyName("tint");
                WritePercentage(jsonWriter, jsonValue.BackgroundColor);
            }
            if ((jsonValue.ForegroundColor != null)) {
                jsonWriter.WritePropertyName("shade");
                WritePercentage(jsonWriter, jsonValue.ForegroundColor);
            }
            if ((jsonValue.FillStyle != null)) {
                jsonWriter.WritePropertyName("inv");
                WriteInverse(jsonWriter, jsonValue.FillStyle);
            }
            if ((jsonValue.EffectStyle != null)) {
                jsonWriter.WritePropertyName("gray");
                WriteGray(jsonWriter, jsonValue.EffectStyle);
            }
            if ((jsonValue.TextColor != null)) {
                jsonWriter.WritePropertyName("alpha");
                WritePercentage(jsonWriter, jsonValue.TextColor);
            }
            if ((jsonValue.FillColor != null)) {
                jsonWriter.WritePropertyName("alphaOff");
                WriteAlphaOffset(jsonWriter, jsonValue.FillColor);
            }
            if ((jsonValue.OutlineColor != null)) {
                jsonWriter.WritePropertyName("alphaMod");
                WriteModulation(jsonWriter, jsonValue.OutlineColor);
            }
            if ((jsonValue.ScaleValue != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteAngleValue(jsonWriter, jsonValue.ScaleValue);
            }
            if ((jsonValue.MarginValue != null)) {
                jsonWriter.WritePropertyName("hueOff");
                WriteAngleOffset(jsonWriter, jsonValue.MarginValue);
            }
            if ((jsonValue.ShadowColor != null)) {
                jsonWriter.WritePropertyName("hueMod");
                WriteModulation(jsonWriter, jsonValue.ShadowColor);
            }
            if ((jsonValue.Width != null)) {
                jsonWriter.WritePropertyName("sat");
                WritePercentageValue(jsonWriter, jsonValue.Width);
            }
            if ((jsonValue.Height != null)) {
                jsonWriter.WritePropertyName("satOff");
                WritePercentageValue(jsonWriter, jsonValue.Height);
            }
            if ((jsonValue.OffsetX != null)) {
                jsonWriter.WritePropertyName("satMod");
                WritePercentageValue(jsonWriter, jsonValue.OffsetX);
            }
            if ((jsonValue.OffsetY != null)) {
                jsonWriter.WritePropertyName("lum");
                WritePercentageValue(jsonWriter, jsonValue.OffsetY);
            }
            if ((jsonValue.ScaleX != null)) {
                jsonWriter.WritePropertyName("lumOff");
                WritePercentageValue(jsonWriter, jsonValue.ScaleX);
            }
            if ((jsonValue.ScaleY != null)) {
                jsonWriter.WritePropertyName("lumMod");
                WritePercentageValue(jsonWriter, jsonValue.ScaleY);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes srgbClr: val as a converted string from Caption, followed by the transform block
        /// with the same member-to-key pairing as the scRGB writer.
        /// </summary>
        private static void WriteSrgbColor(JsonWriter jsonWriter, TextStyleSet jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if ((jsonValue.Caption != null)) {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Caption));
            }
            if ((jsonValue.Outline != null)) {
                jsonWriter.WritePropertyName("tint");
                WritePercentage(jsonWriter, jsonValue.Outline);
            }
            if ((jsonValue.OutlineAlt != null)) {
                jsonWriter.WritePropertyName("shade");
                WritePercentage(jsonWriter, jsonValue.OutlineAlt);
            }
            if ((jsonValue.Shadow != null)) {
                jsonWriter.WritePropertyName("inv");
                WriteInverse(jsonWriter, jsonValue.Shadow);
            }
            if ((jsonValue.Glow != null)) {
                jsonWriter.WritePropertyName("gray");
                WriteGray(jsonWriter, jsonValue.Glow);
            }
            if ((jsonValue.OutlineCopy != null)) {
                jsonWriter.WritePropertyName("alpha");
                WritePercentage(jsonWriter, jsonValue.OutlineCopy);
            }
            if ((jsonValue.SoftEdge != null)) {
                jsonWriter.WritePropertyName("alphaOff");
                WriteAlphaOffset(jsonWriter, jsonValue.SoftEdge);
            }
            if ((jsonValue.Reflection != null)) {
                jsonWriter.WritePropertyName("alphaMod");
                WriteModulation(jsonWriter, jsonValue.Reflection);
            }
            if ((jsonValue.Theme != null)) {
                jsonWriter.WritePropertyName("hue");
                WriteAngleValue(jsonWriter, jsonValue.Theme);
            }
            if ((jsonValue.Scene != null)) {
                jsonWriter.WritePropertyName("hueOff");
                WriteAngleOffset(jsonWriter, jsonValue.Scene);
            }
            if ((jsonValue.ReflectionCopy != null)) {
                jsonWriter.WritePropertyName("hueMod");
                WriteModulation(jsonWriter, jsonValue.ReflectionCopy);
            }
            if ((jsonValue.Shape3D != null)) {
                jsonWriter.WritePropertyName("sat");
                WritePercentageValue(jsonWriter, jsonValue.Shape3D);
            }
            if ((jsonValue.Shape3DAlt != null)) {
                jsonWriter.WritePropertyName("satOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DAlt);
            }
            if ((jsonValue.Shape3DTop != null)) {
                jsonWriter.WritePropertyName("satMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DTop);
            }
            if ((jsonValue.Shape3DBottom != null)) {
                jsonWriter.WritePropertyName("lum");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DBottom);
            }
            if ((jsonValue.Shape3DSide != null)) {
                jsonWriter.WritePropertyName("lumOff");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DSide);
            }
            if ((jsonValue.Shape3DDepth != null)) {
                jsonWriter.WritePropertyName("lumMod");
                WritePercentageValue(jsonWriter, jsonValue.Shape3DDepth);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes the root's anchor list as a JSON array, calling WriteAnchor for each element; an
        /// empty list gives [] and a null list gives null.
        /// </summary>
        private static void WriteAnchorList(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<ShapeFormat> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            // Elements are read by index up to Count, so list order is the array order and a null
            // element is written as null by WriteAnchor rather than skipped.
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteAnchor(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes a list of nullable integers as a JSON array of numbers; it serves the root's r_
        /// and the blip's r_.
        /// </summary>
        private static void WriteIntList(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<Nullable<int>> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                // WriteValue with a nullable int writes the number, or null for an element without
                // a value, so a list holding 3 and a missing value becomes [3,null].
                jsonWriter.WriteValue(jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes an array of effect objects in list order through WriteEffect; it is the array
        /// alternative chosen by WriteEffectDag.
        /// </summary>
        private static void WriteEffectArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<ShapeContainer> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteEffect(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes a group's c_ array, calling WriteGroupChild for each element; together with
        /// WriteGroupChild and WriteGroupShape this forms the recursion for nested groups.
        /// </summary>
        private static void WriteGroupChildren(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<ChartSeries> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteGroupChild(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the gd array of a guide list, one WriteGuide object per element in list order.
        /// </summary>
        private static void WriteGuideArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<ValueTag> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteGuide(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the gs array of gradient stops in list order; stop order in the output is exactly
        /// the list order, with no sorting by position.
        /// </summary>
        private static void WriteGradientStopArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<DataPoint> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteGradientStop(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes an array of color-choice objects through WriteColor; it serves duotone in both
        /// the blip and the effect container.
        /// </summary>
        private static void WriteColorArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<PartFormats> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteColor(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the ds array of custom dash stops in list order.
        /// </summary>
        private static void WriteDashStopArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<DataRange> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteDashStop(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the c_ array of paragraphs inside a paragraph group.
        /// </summary>
        private static void WriteParagraphArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<FillSettings> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteParagraph(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes an array of paragraph groups; it is the array alternative chosen by
        /// WriteParagraphs.
        /// </summary>
        private static void WriteParagraphGroupArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<StyleGroup> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteParagraphGroup(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes an array of extension entries; it is the array alternative chosen by
        /// WriteExtensions.
        /// </summary>
        private static void WriteExtensionArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<OptionItem> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteExtension(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the c_ array of relationship entries inside the rels object.
        /// </summary>
        private static void WriteRelationshipArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<MetadataItem> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteRelationship(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the array of geometry paths inside pathLst.
        /// </summary>
        private static void WritePathArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<ChartSeriesEntry> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WritePath(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the pt array of Bezier points through WriteAdjustPoint in list order.
        /// </summary>
        private static void WritePointArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<DataPoint2> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteAdjustPoint(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes the cxn array of connection sites in list order.
        /// </summary>
        private static void WriteConnectionSiteArray(JsonWriter jsonWriter, System.Collections.Generic.IReadOnlyList<DataLabel> jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartArray();
            for (int i1 = 0; (i1 < jsonValue.Count); i1 = (i1 + 1)) {
                WriteConnectionSite(jsonWriter, jsonValue[i1]);
            }
            jsonWriter.WriteEndArray();
        }
        
        /// <summary>
        /// Writes a bare integer leaf rather than an object: the number when LongValue has a value,
        /// otherwise TextValue as a string, otherwise null. For example, LongValue 914400 gives
        /// 914400, and a value holding only text gives that text in quotes.
        /// </summary>
        private static void WriteInteger(JsonWriter jsonWriter, IntegerValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            // The numeric form wins when both are set, so TextValue is ignored whenever LongValue
            // has a value.
            if (jsonValue.LongValue.HasValue) {
                jsonWriter.WriteValue(jsonValue.LongValue);
                return;
            }
            // TextValue is written as it stands, without the ConvertBack call that other string
            // members go through.
            if ((jsonValue.TextValue != null)) {
                jsonWriter.WriteValue(jsonValue.TextValue);
                return;
            }
            // An IntegerValue with neither form still produces null here; since callers check only
            // the IntegerValue reference, its key stays in the output with a null value.
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes an effect DAG as one of two shapes: the container object from Root, or an array
        /// of effect objects from Children. Root is checked first, so when both are set only the
        /// container is written; with neither set the result is null under the caller's key.
        /// </summary>
        private static void WriteEffectDag(JsonWriter jsonWriter, ShapeGroup jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if ((jsonValue.Root != null)) {
                WriteEffectContainer(jsonWriter, jsonValue.Root);
                return;
            }
            if ((jsonValue.Children != null)) {
                WriteEffectArray(jsonWriter, jsonValue.Children);
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes a bare percent leaf: DoubleValue as a number when it has a value, else TextValue
        /// as a string, else null. Newtonsoft writes whole doubles with a decimal point, so a
        /// DoubleValue of 100000 appears as 100000.0; TextValue is written without ConvertBack.
        /// </summary>
        private static void WritePercent(JsonWriter jsonWriter, PercentValue jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            // The numeric form wins when both are present, so TextValue is only written when
            // DoubleValue has no value.
            if (jsonValue.DoubleValue.HasValue) {
                jsonWriter.WriteValue(jsonValue.DoubleValue);
                return;
            }
            if ((jsonValue.TextValue != null)) {
                jsonWriter.WriteValue(jsonValue.TextValue);
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes duotone as either an object {"c_":[...]} from TabStops or a bare color array from
        /// Paragraphs. TabStops is checked first, so the object form wins when both are set; with
        /// neither set the key holds null.
        /// </summary>
        private static void WriteDuotone(JsonWriter jsonWriter, SpacingInfo jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if ((jsonValue.TabStops != null)) {
                WriteDuotoneColors(jsonWriter, jsonValue.TabStops);
                return;
            }
            if ((jsonValue.Paragraphs != null)) {
                WriteColorArray(jsonWriter, jsonValue.Paragraphs);
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes p as either an array of paragraph groups from ItemList or a single group object
        /// from SingleItem. The list form is checked first, the opposite priority to
        /// WriteExtensions; with neither set the key holds null.
        /// </summary>
        private static void WriteParagraphs(JsonWriter jsonWriter, StyleCollection jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if ((jsonValue.ItemList != null)) {
                WriteParagraphGroupArray(jsonWriter, jsonValue.ItemList);
                return;
            }
            if ((jsonValue.SingleItem != null)) {
                WriteParagraphGroup(jsonWriter, jsonValue.SingleItem);
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes ext as either a single extension object from Current or an array from Items. The
        /// single form is checked first here, so when both are set the array is not written.
        /// </summary>
        private static void WriteExtensions(JsonWriter jsonWriter, OptionList jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if ((jsonValue.Current != null)) {
                WriteExtension(jsonWriter, jsonValue.Current);
                return;
            }
            if ((jsonValue.Items != null)) {
                WriteExtensionArray(jsonWriter, jsonValue.Items);
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes allowResize as a bare value: Flag when it has a value, else Count, else null.
        /// Flag takes priority, so a FlagSet holding both writes only Flag.
        /// </summary>
        private static void WriteFlagSet(JsonWriter jsonWriter, FlagSet jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if (jsonValue.Flag.HasValue) {
                jsonWriter.WriteValue(jsonValue.Flag);
                return;
            }
            if (jsonValue.Count.HasValue) {
                jsonWriter.WriteValue(jsonValue.Count);
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes t as either an object {"v_":...} from Run or a bare converted string from
        /// Position. Run is checked first; with neither set the key holds null. Readers must accept
        /// both shapes for the same key.
        /// </summary>
        private static void WriteText(JsonWriter jsonWriter, GradientStop2 jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if ((jsonValue.Run != null)) {
                WriteTextValue(jsonWriter, jsonValue.Run);
                return;
            }
            if ((jsonValue.Position != null)) {
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Position));
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes the hue of an HSL color as a number from Value, a converted string from Text, or
        /// a {"val":...} object from Reference, checked in that order. With none set the result is
        /// null, so the key stays with a null value.
        /// </summary>
        private static void WriteAngle(JsonWriter jsonWriter, IntValueSource jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if (jsonValue.Value.HasValue) {
                jsonWriter.WriteValue(jsonValue.Value);
                return;
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
                return;
            }
            if ((jsonValue.Reference != null)) {
                WriteAngleValue(jsonWriter, jsonValue.Reference);
                return;
            }
            jsonWriter.WriteNull();
        }
        
        /// <summary>
        /// Writes sat or lum of an HSL color as a number from Value, a converted string from Text,
        /// or a {"val":&lt;percent&gt;} object from Reference, in that order. A Value of 0.5 is
        /// written as 0.5, while a Reference produces an object, so the same key can hold a scalar
        /// or an object.
        /// </summary>
        private static void WriteFraction(JsonWriter jsonWriter, DoubleValueSource jsonValue) {
            if ((jsonValue == null)) {
                jsonWriter.WriteNull();
                return;
            }
            if (jsonValue.Value.HasValue) {
                jsonWriter.WriteValue(jsonValue.Value);
                return;
            }
            if ((jsonValue.Text != null)) {
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(jsonValue.Text));
                return;
            }
            if ((jsonValue.Reference != null)) {
                WritePercentageValue(jsonWriter, jsonValue.Reference);
                return;
            }
            jsonWriter.WriteNull();
        }
    }
}
