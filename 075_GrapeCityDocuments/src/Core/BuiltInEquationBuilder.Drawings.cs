/*
 * Converts between Open XML WordprocessingML elements and the library's own model for footnote
 * settings, document variables, theme color mapping, theme font languages and drawings. Read
 * methods copy only the attributes that are present into Settings, a VariableCollection or a
 * ShapeBase, while Create and Write methods build new Open XML elements, some returning null when
 * every value is at its default. For drawings, CreateShapeFromDrawing picks a shape class from the
 * graphic data URI, inserts it, keeps any markup-compatibility fallback, and then reads the inline
 * or anchor children. WriteDrawing goes the other way: it wraps the drawing in AlternateContent
 * when a fallback was kept, and writes inline or anchor layout depending on the wrap type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using GrapeCity.Documents.Word;
using DOXml = DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using DrawingML = DocumentFormat.OpenXml.Drawing;
using DrawingLayout = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region DocumentFormat.OpenXml 

        #region Footnotes and Endnotes

        /// <summary>
        /// Builds the element lazily. fp stays null unless an option differs from its default or
        /// the footnote store holds a special note. Defaults are bottom-of-page location, decimal
        /// numbering with no custom format, start at 1 and continuous numbering. When nothing
        /// applies, callers get null rather than an empty element. For example, if only
        /// StartingNumber is 5, the result holds just NumberingStart with value 5.
        /// </summary>
        W.FootnoteProperties CreateFootnoteProperties(FootnoteOptions options)
        {
            W.FootnoteProperties fp = null;
            if (options.Location != FootnoteLocation.BottomOfPage)
            {
                if (fp == null)
                    fp = new W.FootnoteProperties();
                fp.FootnotePosition = new W.FootnotePosition();
                fp.FootnotePosition.Val = (W.FootnotePositionValues)options.Location;
            }
            // A custom number style alone is enough to emit NumberingFormat, even when NumberStyle
            // is still Decimal.
            if (options.NumberStyle != NumberStyle.Decimal || !string.IsNullOrEmpty(options.CustomNumberStyle))
            {
                if (fp == null)
                    fp = new W.FootnoteProperties();
                fp.NumberingFormat = new W.NumberingFormat();
                fp.NumberingFormat.Val = (W.NumberFormatValues)options.NumberStyle;
                // The custom string goes into the Format attribute next to the cast numeric style;
                // it does not replace that style.
                if (!string.IsNullOrEmpty(options.CustomNumberStyle))
                    fp.NumberingFormat.Format = options.CustomNumberStyle;
            }
            // Specifies the starting number when footnotes or endnotes are automatically numbered.
            if (options.StartingNumber != 1)
            {
                if (fp == null)
                    fp = new W.FootnoteProperties();
                fp.NumberingStart = new W.NumberingStart();
                // The value is written as a 16-bit unsigned number, so only starting numbers from
                // 0 to 65535 round-trip.
                fp.NumberingStart.Val = (ushort)options.StartingNumber;
            }
            if (options.NumberingRule != FootnoteNumberingRule.Continuous)
            {
                if (fp == null)
                    fp = new W.FootnoteProperties();
                fp.NumberingRestart = new W.NumberingRestart();
                fp.NumberingRestart.Val = (W.RestartNumberValues)options.NumberingRule;
            }

            // special references
            if (options.Document.FootnoteStore.Separator != null)
            {
                if (fp == null)
                    fp = new W.FootnoteProperties();
                // Special references are appended as children in a fixed order: separator, then
                // continuation separator, then continuation notice. Each one points at the stored
                // note through its ID.
                fp.AppendChild(new W.FootnoteSpecialReference() { Id = options.Document.FootnoteStore.Separator.ID });
            }

            if (options.Document.FootnoteStore.ContinuationSeparator != null)
            {
                if (fp == null)
                    fp = new W.FootnoteProperties();
                fp.AppendChild(new W.FootnoteSpecialReference() { Id = options.Document.FootnoteStore.ContinuationSeparator.ID });
            }

            if (options.Document.FootnoteStore.ContinuationNotice != null)
            {
                if (fp == null)
                    fp = new W.FootnoteProperties();
                fp.AppendChild(new W.FootnoteSpecialReference() { Id = options.Document.FootnoteStore.ContinuationNotice.ID });
            }

            return fp;
        }
        #endregion

        #region Variables

        /// <summary>
        /// A null element is a no-op. Entries lacking either a name or a value are skipped; every
        /// other entry is added in document order.
        /// </summary>
        void ReadDocumentVariables(W.DocumentVariables dv, VariableCollection doc)
        {
            if (dv == null)
                return;
            foreach (W.DocumentVariable item in dv.Elements<W.DocumentVariable>())
            {
                if (item.Name != null && item.Val != null)
                {
                    doc.Add(item.Name.Value, item.Val.Value);
                }
            }
        }
        /// <summary>
        /// Always returns an element, which is empty when the collection is empty. It holds one
        /// DocumentVariable for each variable, in enumeration order.
        /// </summary>
        W.DocumentVariables CreateDocumentVariables(VariableCollection vc)
        {
            W.DocumentVariables doc = new W.DocumentVariables();

            // The explicit cast makes the loop use the collection's IEnumerable<Variable>
            // enumeration.
            foreach (var item in (IEnumerable<Variable>)vc)
            {
                doc.AppendChild(new W.DocumentVariable()
                {
                    Name = item.Name,
                    Val = item.Value
                });
            }
            return doc;
        }

        #endregion

        #region Theme

        /// <summary>
        /// Only attributes present on the element are applied. Missing ones leave the existing
        /// mapping in Settings as it was. Each value is cast straight to ThemeColorSchemeId.
        /// </summary>
        void ReadColorSchemeMapping(W.ColorSchemeMapping d, Settings s)
        {
            if (d == null)
                return;
            if (d.Accent1 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Accent1, (ThemeColorSchemeId)d.Accent1.Value);
            }
            if (d.Accent2 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Accent2, (ThemeColorSchemeId)d.Accent2.Value);
            }
            if (d.Accent3 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Accent3, (ThemeColorSchemeId)d.Accent3.Value);
            }
            if (d.Accent4 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Accent4, (ThemeColorSchemeId)d.Accent4.Value);
            }
            if (d.Accent5 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Accent5, (ThemeColorSchemeId)d.Accent5.Value);
            }
            if (d.Accent6 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Accent6, (ThemeColorSchemeId)d.Accent6.Value);
            }
            if (d.Background1 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Background1, (ThemeColorSchemeId)d.Background1.Value);
            }
            if (d.Background2 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Background2, (ThemeColorSchemeId)d.Background2.Value);
            }
            if (d.FollowedHyperlink != null)
            {
                s.SetThemeColorMapping(ThemeColorId.FollowedHyperlink, (ThemeColorSchemeId)d.FollowedHyperlink.Value);
            }
            if (d.Hyperlink != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Hyperlink, (ThemeColorSchemeId)d.Hyperlink.Value);
            }
            if (d.Text1 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Text1, (ThemeColorSchemeId)d.Text1.Value);
            }
            if (d.Text2 != null)
            {
                s.SetThemeColorMapping(ThemeColorId.Text2, (ThemeColorSchemeId)d.Text2.Value);
            }
        }
        /// <summary>
        /// Unlike the reader, this writes all twelve mapping entries unconditionally, so it always
        /// returns a fully populated element taken from the current Settings mapping.
        /// </summary>
        W.ColorSchemeMapping CreateColorSchemeMapping(Settings s)
        {
            var scheme = s.ThemeColorMapping;
            var doc = new W.ColorSchemeMapping();
            doc.Background1 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Background1];
            doc.Text1 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Text1];
            doc.Background2 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Background2];
            doc.Text2 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Text2];
            doc.Accent1 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Accent1];
            doc.Accent2 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Accent2];
            doc.Accent3 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Accent3];
            doc.Accent4 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Accent4];
            doc.Accent5 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Accent5];
            doc.Accent6 = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Accent6];
            doc.Hyperlink = (W.ColorSchemeIndexValues)scheme[ThemeColorId.Hyperlink];
            doc.FollowedHyperlink = (W.ColorSchemeIndexValues)scheme[ThemeColorId.FollowedHyperlink];
            return doc;
        }

        /// <summary>
        /// Each of the three locale names is set only when its attribute exists; a null element
        /// changes nothing.
        /// </summary>
        void ReadThemeFontLanguages(W.ThemeFontLanguages d, Settings s)
        {
            if (d == null)
                return;
            if (d.Val != null)
            {
                s.SetLocaleName(d.Val.Value);
            }

            if (d.EastAsia != null)
            {
                s.SetLocaleNameFarEast(d.EastAsia.Value);
            }

            if (d.Bidi != null)
            {
                s.SetLocaleNameBi(d.Bidi.Value);
            }
        }
        /// <summary>
        /// Returns null when all three locale names are null, empty or whitespace. The `doc ?? new`
        /// pattern creates the element the first time a locale needs it. For example, only
        /// LocaleNameFarEast set to "ja-JP" gives an element with just EastAsia.
        /// </summary>
        W.ThemeFontLanguages CreateThemeFontLanguages(Settings s)
        {
            W.ThemeFontLanguages doc = null;
            if (!string.IsNullOrWhiteSpace(s.LocaleName))
            {
                doc = doc ?? new W.ThemeFontLanguages();
                doc.Val = s.LocaleName;
            }

            if (!string.IsNullOrWhiteSpace(s.LocaleNameFarEast))
            {
                doc = doc ?? new W.ThemeFontLanguages();
                doc.EastAsia = s.LocaleNameFarEast;
            }

            if (!string.IsNullOrWhiteSpace(s.LocaleNameBi))
            {
                doc = doc ?? new W.ThemeFontLanguages();
                doc.Bidi = s.LocaleNameBi;
            }

            return doc;
        }
        #endregion

        #region Images
        /// <summary>
        /// Loads the preset XML from an embedded resource on every call. It picks the preset's
        /// shape-properties block by position, parses that block into a ShapeProperties element and
        /// applies it to the picture through ApplyShapeProperties.
        /// </summary>
        internal void ApplyPicturePreset(PicturePreset preset, Picture pictureObj)
        {
            var doc = new System.Xml.XmlDocument();
            using (var st = typeof(BuiltInEquationBuilder).Assembly.GetManifestResourceStream("GrapeCity.Documents.Word.Converters.OpenXml.Resources.PicturePresets.xml"))
            { doc.Load(st); }
            var nsManager = new System.Xml.XmlNamespaceManager(doc.NameTable);
            // XPath needs the pic prefix registered. Its URI is read from the root's xmlns:pic
            // declaration, so the query uses whatever namespace the resource itself declares.
            nsManager.AddNamespace("pic", doc.DocumentElement.GetAttribute("xmlns:pic"));
            // XPath positions are 1-based, hence the +1. A preset whose enum value is 0 selects
            // the block at position 1.
            var prop = new PIC.ShapeProperties(
                doc.SelectSingleNode($"//pic:spPr[{(int)preset + 1}]", nsManager).OuterXml);
            ApplyShapeProperties(prop, pictureObj);
        }

        #region from openxml

        /// <summary>
        /// The order is fixed: create the shape from the graphic URI, set Copying, insert it into
        /// parent at mode, read the AlternateContent fallback, then read the drawing's children.
        /// All property reads therefore happen after insertion, while Copying is true, and Copying
        /// is cleared before the shape is returned.
        /// </summary>
        private ShapeBase CreateShapeFromDrawing(W.Drawing drawing, ContentObject parent, Body body,
            InsertLocation? mode = null)
        {
            var shape = CreateShapeForGraphicData(drawing, body);
            shape.Copying = true;
            shape.Insert(parent, mode);
            ReadAlternateContent(drawing, shape);

            foreach (var e in drawing.Elements())
                ReadDrawingChild(e, shape);

            shape.Copying = false;
            return shape;
        }

        /// <summary>
        /// Looks at the drawing's first child, expected to be inline or anchor, then at its Graphic
        /// child and the GraphicData URI. The five known URIs map to Picture, Shape, GroupShape,
        /// CanvasShape and InkShape by exact, case-sensitive string match. A missing graphic, a
        /// missing URI or an unknown URI yields a plain ShapeBase.
        /// </summary>
        private ShapeBase CreateShapeForGraphicData(W.Drawing drawing, Body body)
        {
            var graphic = drawing.FirstChild;

            if (graphic != null)
            {
                var child = graphic.GetFirstChild<DrawingML.Graphic>();
                if (child != null)
                {
                    var graphicData = child.GraphicData;

                    if (graphicData != null && graphicData.Uri?.HasValue == true)
                    {
                        switch (graphicData.Uri.Value)
                        {
                            case "http://schemas.openxmlformats.org/drawingml/2006/picture":
                                return new Picture(body);
                            case "http://schemas.microsoft.com/office/word/2010/wordprocessingShape":
                                return new Shape(body);
                            case "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup":
                                return new GroupShape(body);
                            case "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas":
                                return new CanvasShape(body);
                            case "http://schemas.microsoft.com/office/word/2010/wordprocessingInk":
                                return new InkShape(body);
                        }
                    }
                }

            }
            return new ShapeBase(body);
        }

        /// <summary>
        /// Acts only when the drawing sits directly in an mc:Choice whose parent is
        /// mc:AlternateContent. In that case it keeps a deep clone of the AlternateContent's last
        /// child, provided that child is the Fallback. The Choice's Requires value is recorded only
        /// when such a fallback was found.
        /// </summary>
        void ReadAlternateContent(W.Drawing drawing, ShapeBase shape)
        {
            if (drawing == null)
                return;
            var mcChoice = drawing.Parent as DOXml.AlternateContentChoice;
            if (mcChoice != null)
            {
                var mcFallback = mcChoice.Parent as DOXml.AlternateContent;
                if (mcFallback != null)
                {
                    var fallback = mcFallback.LastChild as DOXml.AlternateContentFallback;
                    if (fallback != null)
                    {
                        shape.Fallback = new AdjustValueCollection(fallback.CloneNode(true));

                        if (mcChoice.Requires != null)
                        {
                            shape.Requires = mcChoice.Requires.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a fallback is stored, container is swapped for the new Choice element, so the
        /// drawing is nested inside AlternateContent instead of sitting in the original container.
        /// Inline wrap produces an Inline layout; every other wrap type produces an Anchor.
        /// </summary>
        W.Drawing WriteDrawing(DOXml.OpenXmlElement container, ShapeBase shape)
        {
            if (shape.Fallback != null)
            {
                container = WriteAlternateContent(container, shape);
            }

            var drawing = container.AppendChild(new W.Drawing());
            if (shape.WrapFormat.Type == GrapeCity.Documents.Word.WrapType.Inline)
            {
                drawing.Inline = new DrawingLayout.Inline();
                WriteInline(drawing.Inline, shape);
            }
            else
            {
                drawing.Anchor = new DrawingLayout.Anchor();
                ExportAnchor(drawing.Anchor, shape);
            }
            return drawing;
        }

        /// <summary>
        /// Appends the Choice before the Fallback inside the new AlternateContent. The stored
        /// fallback is cloned so that the kept copy stays unchanged for later writes. Returns the
        /// Choice, which becomes the parent of the drawing.
        /// </summary>
        DOXml.AlternateContentChoice WriteAlternateContent(DOXml.OpenXmlElement container, ShapeBase shape)
        {
            var mc = container.AppendChild(new DOXml.AlternateContent());
            var mcChoice = mc.AppendChild(new DOXml.AlternateContentChoice());
            if (shape.Requires != null)
            {
                mcChoice.Requires = shape.Requires;
            }

            var mcFallback = mc.AppendChild((DOXml.AlternateContentFallback)shape.Fallback.Clone().Element);

            // For a Shape with a text frame, the first TextBoxContent in the fallback is emptied
            // and refilled from the shape's current text frame children. This keeps the fallback
            // text in step with edits made since reading; other TextBoxContent elements are left
            // as cloned.
            if (shape is Shape && (shape as Shape).TextFrame != null)
            {
                var textBoxContent = mcFallback.Descendants<W.TextBoxContent>().FirstOrDefault();

                if (textBoxContent != null)
                {
                    textBoxContent.RemoveAllChildren();

                    foreach (ContentObject obj in (shape as Shape).TextFrame.Children)
                    {
                        ConvertContent(textBoxContent, obj);
                    }
                }
            }
            return mcChoice;
        }

        /// <summary>
        /// Dispatches on local name only. Children other than inline and anchor are ignored; a
        /// child whose type does not match gives null, which ReadInline treats as a no-op.
        /// </summary>
        void ReadDrawingChild(DOXml.OpenXmlElement child, ShapeBase shape)
        {
            switch (child.LocalName)
            {
                case "inline":
                    ReadInline(child as DrawingLayout.Inline, shape);
                    break;
                case "anchor":
                    ImportAnchor(child as DrawingLayout.Anchor, shape);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Distances are stored as EMU and converted to points. AnchorId and EditId are parsed as
        /// hexadecimal; a value that fails to parse leaves the shape's id as it was. After the
        /// attributes, each child element is read through ReadInlineChild.
        /// </summary>
        void ReadInline(DrawingLayout.Inline inline, ShapeBase shape)
        {
            if (inline == null)
                return;
            if (inline.DistanceFromBottom != null)
            {
                shape.WrapFormat.DistanceBottom = EmuToPoints((float)inline.DistanceFromBottom.Value);
            }
            if (inline.DistanceFromLeft != null)
            {
                shape.WrapFormat.DistanceLeft = EmuToPoints((float)inline.DistanceFromLeft.Value);
            }
            if (inline.DistanceFromRight != null)
            {
                shape.WrapFormat.DistanceRight = EmuToPoints((float)inline.DistanceFromRight.Value);
            }
            if (inline.DistanceFromTop != null)
            {
                shape.WrapFormat.DistanceTop = EmuToPoints((float)inline.DistanceFromTop.Value);
            }
            int anchorid;
            if (inline.AnchorId != null)
            {
                // HexNumber parsing reads the digits as a bit pattern. "1A2B3C4D" gives 439041101,
                // and an 8-digit value with the high bit set becomes a negative int. WriteInline's
                // X8 format turns it back into the same eight digits.
                if (Int32.TryParse(inline.AnchorId.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out anchorid))
                {
                    shape.AnchorId = anchorid;
                }

            }
            int editid;
            if (inline.EditId != null)
            {
                if (Int32.TryParse(inline.EditId.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out editid))
                {
                    shape.EditId = editid;
                }
            }
            foreach (var child in inline.Elements())
            {
                ReadInlineChild(child, shape);
            }

        }

        /// <summary>
        /// Distances in points are converted to EMU and cast to uint. The extent and the doc
        /// properties are always written, the effect extent only when HasEdgeExtent is set, and the
        /// kept cNvGraphicFramePr only when one was read. The graphic is rebuilt from the shape.
        /// </summary>
        void WriteInline(DrawingLayout.Inline inline, ShapeBase shape)
        {
            inline.DistanceFromBottom = (uint)PointsToEmu(shape.WrapFormat.DistanceBottom);
            inline.DistanceFromLeft = (uint)PointsToEmu(shape.WrapFormat.DistanceLeft);
            inline.DistanceFromRight = (uint)PointsToEmu(shape.WrapFormat.DistanceRight);
            inline.DistanceFromTop = (uint)PointsToEmu(shape.WrapFormat.DistanceTop);
            // Zero is treated as "no id", so the attribute is omitted. Non-zero ids are written as
            // eight uppercase hex digits, zero-padded: for example 255 becomes "000000FF".
            if (shape.AnchorId != 0)
            {
                inline.AnchorId = shape.AnchorId.ToString("X8", CultureInfo.InvariantCulture);
            }
            if (shape.EditId != 0)
            {
                inline.EditId = shape.EditId.ToString("X8", CultureInfo.InvariantCulture);
            }
            inline.Extent = CreateExtent(shape.Size);
            if (shape.Size.HasEdgeExtent)
            {
                inline.EffectExtent = CreateEffectExtent(shape.Size.EffectExtent);
            }
            inline.DocProperties = ExportDocProperties(shape);
            if (shape.NonVisualGraphicFrameDrawingProperties != null)
            {
                // A clone is written so that the element kept on the shape is never attached to
                // this output tree.
                inline.NonVisualGraphicFrameDrawingProperties = (DrawingLayout.NonVisualGraphicFrameDrawingProperties)(shape.NonVisualGraphicFrameDrawingProperties.Clone().Element);
            }
            inline.Graphic = BuildGraphic(shape);

        }

        /// <summary>
        /// Maps each inline child to the shape's size, doc properties or graphic. cNvGraphicFramePr
        /// is not interpreted: it is kept as a deep clone so WriteInline can emit it unchanged.
        /// Unknown children are ignored.
        /// </summary>
        void ReadInlineChild(DOXml.OpenXmlElement child, ShapeBase shape)
        {
            switch (child.LocalName)
            {
                case "docPr":
                    ImportDocProperties(child as DrawingLayout.DocProperties, shape);
                    break;
                case "effectExtent":
                    ApplyEffectExtent(child as DrawingLayout.EffectExtent, shape.Size);
                    break;
                case "extent":
                    ApplyExtent(child as DrawingLayout.Extent, shape.Size);
                    break;
                case "graphic":
                    ReadGraphicIntoShape(child as DrawingML.Graphic, shape);
                    break;
                case "cNvGraphicFramePr":
                    shape.NonVisualGraphicFrameDrawingProperties = new AdjustValueCollection(child.CloneNode(true));
                    break;
                default:
                    break;
            }
        }


        #endregion

        #endregion
        #endregion
    }
}
