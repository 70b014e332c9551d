/*
 * Converts Word style data in both directions between a style collection in memory and Open XML
 * wordprocessing elements: Apply* and Read* methods load parsed elements into the collection, and
 * Create* and Build* methods produce new elements from it. Document defaults for runs and
 * paragraphs, latent style settings and full style definitions each have a reading path and a
 * writing path. Latent styles are kept as a root FormatLayer that holds the defaults, plus one
 * layer for each named exception; on output, an exception lists only the values that differ from
 * the root. A full style is read by ReadStyle, which hands every child element to
 * ApplyStyleElement by local name, and ApplyStyle then clears conflicting built-in entries before
 * registering it; CreateStyle builds the element back from the style's properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Always returns a new rPrDefault element. Its base style is filled only when the
        /// collection reports font formatting, so an empty rPrDefault comes out otherwise, and also
        /// when CreateFontBaseRunStyle returns null.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault CreateDefaultRunProperties(
          GrapeCity.Documents.Word.StyleCollection styles)
        {
            DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault runPropertiesDefault = new DocumentFormat.OpenXml.Wordprocessing.RunPropertiesDefault();
            if (styles.HasFontFormatting)
                runPropertiesDefault.RunPropertiesBaseStyle = this.CreateFontBaseRunStyle(styles.DefaultFont);
            return runPropertiesDefault;
        }

        /// <summary>
        /// Builds rPr content from a font through CreateRunProperties and moves it into a run base
        /// style element. Returns null when CreateRunProperties produces nothing, and the caller
        /// then leaves the slot unset.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle CreateFontBaseRunStyle(
          GrapeCity.Documents.Word.FontBase font)
        {
            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties = this.CreateRunProperties(font);
            if (runProperties == null)
                return (DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle)null;
            // Each child is deep-cloned because the Open XML SDK will not append an element that
            // already has a parent. The copies belong to the new base style, and the temporary
            // RunProperties is left as it was.
            return new DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle(((DocumentFormat.OpenXml.OpenXmlElement)runProperties).ChildElements.Select<DocumentFormat.OpenXml.OpenXmlElement, DocumentFormat.OpenXml.OpenXmlElement>((Func<DocumentFormat.OpenXml.OpenXmlElement, DocumentFormat.OpenXml.OpenXmlElement>)(m => m.CloneNode(true))));
        }

        /// <summary>
        /// Does the same as CreateFontBaseRunStyle, but for a concrete Font, and builds its rPr
        /// through BuildFontRunProperties. It has the same null result when no properties are
        /// produced.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle CreateFontRunStyle(
          GrapeCity.Documents.Word.Font font)
        {
            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties = this.BuildFontRunProperties(font);
            if (runProperties == null)
                return (DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle)null;
            return new DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle(((DocumentFormat.OpenXml.OpenXmlElement)runProperties).ChildElements.Select<DocumentFormat.OpenXml.OpenXmlElement, DocumentFormat.OpenXml.OpenXmlElement>((Func<DocumentFormat.OpenXml.OpenXmlElement, DocumentFormat.OpenXml.OpenXmlElement>)(m => m.CloneNode(true))));
        }

        /// <summary>
        /// Loads a parsed pPrDefault into the collection's default paragraph format. A missing
        /// defaults element or a missing base style leaves that format unchanged.
        /// </summary>
        private void ApplyDefaultParagraphProperties(DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault defaults, GrapeCity.Documents.Word.StyleCollection styles)
        {
            if (defaults == null)
                return;
            DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesBaseStyle paragraphPropertiesBaseStyle = defaults.ParagraphPropertiesBaseStyle;
            if (paragraphPropertiesBaseStyle == null)
                return;
            GrapeCity.Documents.Word.ParagraphFormat paragraphFormat = styles.DefaultParagraphFormat;
            // Every child of the base style goes through the same element importer used elsewhere,
            // with null as its third argument, so each recognised property overwrites the matching
            // setting in the default format.
            foreach (DocumentFormat.OpenXml.OpenXmlElement openXmlElement in ((DocumentFormat.OpenXml.OpenXmlElement)paragraphPropertiesBaseStyle).Elements())
                this.ImportParagraphFormatElement(openXmlElement, paragraphFormat, null);
        }

        /// <summary>
        /// Mirrors CreateDefaultRunProperties for paragraphs: the pPrDefault element is always
        /// returned, and it holds a base style only when the collection has paragraph formatting
        /// and CreateBaseParagraphProperties gives a non-null result.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault CreateDefaultParagraphProperties(GrapeCity.Documents.Word.StyleCollection styles)
        {
            DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault paragraphPropertiesDefault = new DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesDefault();
            if (styles.HasParagraphFormatting)
                paragraphPropertiesDefault.ParagraphPropertiesBaseStyle = this.CreateBaseParagraphProperties(styles.DefaultParagraphFormat);
            return paragraphPropertiesDefault;
        }

        private DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesBaseStyle CreateBaseParagraphProperties(
          GrapeCity.Documents.Word.ParagraphFormat format)
        {
            // ToParagraphProperties may give null, for example when there is nothing to write. The
            // null is passed on so that the base style slot stays empty.
            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties = this.ToParagraphProperties(format);
            if (paragraphProperties == null)
                return (DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesBaseStyle)null;
            return new DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesBaseStyle(((DocumentFormat.OpenXml.OpenXmlElement)paragraphProperties).ChildElements.Select<DocumentFormat.OpenXml.OpenXmlElement, DocumentFormat.OpenXml.OpenXmlElement>((Func<DocumentFormat.OpenXml.OpenXmlElement, DocumentFormat.OpenXml.OpenXmlElement>)(m => m.CloneNode(true))));
        }

        /// <summary>
        /// Reads a latentStyles element into the collection's format layers. An attribute that is
        /// present overwrites the root default. An absent attribute leaves the root's current
        /// value, so defaults that were already set survive a partial element.
        /// </summary>
        private void ApplyLatentStyles(
          DocumentFormat.OpenXml.Wordprocessing.LatentStyles latentStyles,
          GrapeCity.Documents.Word.StyleCollection styles,
          bool merge)
        {
            FormatLayerCollection collection = styles.Formatting;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)latentStyles.DefaultLockedState != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                collection.Root.FlagOne = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)latentStyles.DefaultLockedState).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)latentStyles.DefaultPrimaryStyle != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                collection.Root.FlagTwo = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)latentStyles.DefaultPrimaryStyle).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)latentStyles.DefaultSemiHidden != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                collection.Root.FlagThree = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)latentStyles.DefaultSemiHidden).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)latentStyles.DefaultUnhideWhenUsed != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                collection.Root.FlagFour = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)latentStyles.DefaultUnhideWhenUsed).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)latentStyles.DefaultUiPriority != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)null)
                collection.Root.Priority = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<int>)latentStyles.DefaultUiPriority).Value;
            // Children are cast with as, so any child that is not a latent style exception arrives
            // as null and ApplyLatentStyleException ignores it.
            foreach (DocumentFormat.OpenXml.OpenXmlElement openXmlElement in ((DocumentFormat.OpenXml.OpenXmlElement)latentStyles).Elements())
                this.ApplyLatentStyleException(openXmlElement as DocumentFormat.OpenXml.Wordprocessing.LatentStyleExceptionInfo, collection);
        }

        /// <summary>
        /// Writes the collection's latent style settings. All five root defaults are written every
        /// time, even if they hold the type's default values, so the output states them explicitly.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.LatentStyles CreateLatentStyles(GrapeCity.Documents.Word.StyleCollection styles)
        {
            DocumentFormat.OpenXml.Wordprocessing.LatentStyles latentStyles = new DocumentFormat.OpenXml.Wordprocessing.LatentStyles();
            FormatLayerCollection collection = styles.Formatting;
            FormatLayer root = collection.Root;
            FormatLayer[] layers = collection.OrderedLayers;
            latentStyles.DefaultLockedState = (DocumentFormat.OpenXml.OnOffValue)root.FlagOne;
            latentStyles.DefaultPrimaryStyle = (DocumentFormat.OpenXml.OnOffValue)root.FlagTwo;
            latentStyles.DefaultSemiHidden = (DocumentFormat.OpenXml.OnOffValue)root.FlagThree;
            latentStyles.DefaultUnhideWhenUsed = (DocumentFormat.OpenXml.OnOffValue)root.FlagFour;
            latentStyles.DefaultUiPriority = (DocumentFormat.OpenXml.Int32Value)root.Priority;
            // Count is the number of ordered layers, and each of those layers is written below as
            // one exception element, so Count always matches the number of children appended.
            latentStyles.Count = (DocumentFormat.OpenXml.Int32Value)layers.Length;
            foreach (FormatLayer layer in layers)
                ((DocumentFormat.OpenXml.OpenXmlCompositeElement)latentStyles).AppendChild<DocumentFormat.OpenXml.Wordprocessing.LatentStyleExceptionInfo>(this.CreateLatentStyleException(layer, root));
            return latentStyles;
        }

        /// <summary>
        /// Turns one latent style exception into a FormatLayer that is linked to the root layer and
        /// adds it to the collection. A null element, or an exception with no name, is skipped,
        /// because the name becomes the layer's key.
        /// </summary>
        private void ApplyLatentStyleException(
          DocumentFormat.OpenXml.Wordprocessing.LatentStyleExceptionInfo info,
          FormatLayerCollection layers)
        {
            if (info == null)
                return;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)info.Name == (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null)
                return;
            FormatLayer layer = new FormatLayer((string)info.Name, layers.Root);
            // Only the attributes present in the XML are assigned to the layer, and each nullable
            // value is checked before its .Value is read.
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)info.Locked != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                layer.FlagOne = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)info.Locked).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)info.PrimaryStyle != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                layer.FlagTwo = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)info.PrimaryStyle).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)info.SemiHidden != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                layer.FlagThree = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)info.SemiHidden).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)info.UnhideWhenUsed != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null)
                layer.FlagFour = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)info.UnhideWhenUsed).Value;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)info.UiPriority != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)null)
                layer.Priority = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<int>)info.UiPriority).Value;
            layers.Add(layer);
        }

        /// <summary>
        /// Builds one exception element for a layer. Only the values that differ from the given
        /// defaults are written. For example, with a root Priority of 99, a layer with Priority 99
        /// gets no uiPriority, while a layer with Priority 1 gets uiPriority="1". The name is
        /// always written.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.LatentStyleExceptionInfo CreateLatentStyleException(
          FormatLayer layer,
          FormatLayer defaults)
        {
            DocumentFormat.OpenXml.Wordprocessing.LatentStyleExceptionInfo exceptionInfo = new DocumentFormat.OpenXml.Wordprocessing.LatentStyleExceptionInfo();
            exceptionInfo.Name = (DocumentFormat.OpenXml.StringValue)layer.Key;
            if (layer.FlagOne != defaults.FlagOne)
                exceptionInfo.Locked = (DocumentFormat.OpenXml.OnOffValue)layer.FlagOne;
            if (layer.FlagTwo != defaults.FlagTwo)
                exceptionInfo.PrimaryStyle = (DocumentFormat.OpenXml.OnOffValue)layer.FlagTwo;
            if (layer.FlagThree != defaults.FlagThree)
                exceptionInfo.SemiHidden = (DocumentFormat.OpenXml.OnOffValue)layer.FlagThree;
            if (layer.FlagFour != defaults.FlagFour)
                exceptionInfo.UnhideWhenUsed = (DocumentFormat.OpenXml.OnOffValue)layer.FlagFour;
            if (layer.Priority != defaults.Priority)
                exceptionInfo.UiPriority = (DocumentFormat.OpenXml.Int32Value)layer.Priority;
            return exceptionInfo;
        }

        /// <summary>
        /// Imports one style element into the collection. A style with no styleId, or with no name
        /// value, is skipped entirely, since both the id key and the built-in id lookup depend on
        /// them.
        /// </summary>
        private void ApplyStyle(
          DocumentFormat.OpenXml.Wordprocessing.Style element,
          GrapeCity.Documents.Word.StyleCollection styles,
          bool overwrite)
        {
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)element.StyleId == (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null || (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)element.StyleName?.Val == (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null)
                return;
            GrapeCity.Documents.Word.Style style = this.ReadStyle(element, styles);
            // When the incoming style maps to a built-in id, the collection's current built-in
            // style for that id is removed first, together with its linked style. This lets the
            // imported definition take its place instead of sitting beside it.
            if (style.BuiltIn)
            {
                GrapeCity.Documents.Word.Style builtInStyle = styles.FindBuiltInStyle(style.BuiltInId, style.IsLinkedCharacterStyle);
                if (builtInStyle != null)
                {
                    styles.RemoveStyle(builtInStyle);
                    if (builtInStyle.LinkStyle != null)
                        styles.RemoveStyle(builtInStyle.LinkStyle);
                }
            }
            // If another built-in style still holds the same id key, it is given a unique id, so
            // that Register can claim the key for the imported style without destroying the
            // built-in one.
            GrapeCity.Documents.Word.Style existingStyle = styles.FindStyle(style.StyleIdKey);
            if (existingStyle != null && existingStyle.BuiltIn)
                styles.RenameToUnique(existingStyle);
            styles.Register(style, overwrite);
            // The default attribute is nullable, so it is checked for presence before its value.
            // Only an explicit true makes this style the default for its type.
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)element.Default != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<bool>)null && ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)element.Default).Value)
                styles.SetDefaultStyle(style.Type, style);
        }

        /// <summary>
        /// Builds a new Style from the element's id, type and name, then applies each child element
        /// in document order. A missing type attribute means a paragraph style.
        /// </summary>
        private GrapeCity.Documents.Word.Style ReadStyle(
          DocumentFormat.OpenXml.Wordprocessing.Style element,
          GrapeCity.Documents.Word.StyleCollection styles)
        {
            string styleId = ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)element.StyleId).Value;
            string str = element.StyleName?.Val?.Value;
            // The cast relies on StyleValues and StyleType having matching numeric values for each
            // style kind.
            GrapeCity.Documents.Word.StyleType styleType = (GrapeCity.Documents.Word.StyleType)((object)element.Type != null ? ((DocumentFormat.OpenXml.OpenXmlSimpleValue<DocumentFormat.OpenXml.Wordprocessing.StyleValues>)element.Type).Value : DocumentFormat.OpenXml.Wordprocessing.StyleValues.Paragraph);
            GrapeCity.Documents.Word.StyleCollection styleCollection = styles;
            // The built-in id is looked up from the style's name, not from its id, so the name
            // decides whether the style counts as built-in.
            GrapeCity.Documents.Word.Style style = new GrapeCity.Documents.Word.Style(styleId, styleType, GrapeCity.Documents.Word.StyleCollection.GetBuiltInId(str), styleCollection);
            foreach (DocumentFormat.OpenXml.OpenXmlElement openXmlElement in ((DocumentFormat.OpenXml.OpenXmlElement)element).Elements())
                this.ApplyStyleElement(openXmlElement, style);
            return style;
        }

        /// <summary>
        /// Maps one child of a style element onto the matching style property, chosen by local
        /// name. Names not listed here are ignored. An on/off element with no val counts as on, so
        /// &lt;w:locked/&gt; sets Locked to true; when val is present, OnOffConverter.ParseOnOff
        /// decides.
        /// </summary>
        private void ApplyStyleElement(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.Style style)
        {
            switch (element.LocalName)
            {
                case "aliases":
                    this.ApplyAliases(element as DocumentFormat.OpenXml.Wordprocessing.Aliases, style);
                    break;
                case "autoRedefine":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.AutoRedefine autoRedefine))
                        break;
                    DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues> val8 = ((DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyType)autoRedefine).Val;
                    style.AutomaticallyUpdate = val8 == null || OnOffConverter.ParseOnOff(val8);
                    break;
                case "basedOn":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.BasedOn basedOn) )
                        break;
                    DocumentFormat.OpenXml.StringValue val1 = ((DocumentFormat.OpenXml.Wordprocessing.String253Type)basedOn ).Val;
                    // A basedOn element with no val clears BaseStyleKey to null, and does not keep
                    // an earlier value.
                    style.BaseStyleKey = (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val1 != (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null ? ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val1).Value : (string)null;
                    break;
                case "link":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.LinkedStyle linkedStyle) )
                        break;
                    DocumentFormat.OpenXml.StringValue val2 = ((DocumentFormat.OpenXml.Wordprocessing.String253Type)linkedStyle ).Val;
                    style.LinkStyleKey = (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val2 != (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null ? ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val2).Value : (string)null;
                    break;
                case "locked":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.Locked locked) )
                        break;
                    DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues> val3 = ((DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyType)locked ).Val;
                    style.Locked = val3 == null || OnOffConverter.ParseOnOff(val3);
                    break;
                case "name":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.StyleName styleName) )
                        break;
                    DocumentFormat.OpenXml.StringValue val4 = styleName.Val;
                    style.Name = (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val4 != (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null ? ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val4).Value : (string)null;
                    break;
                case "next":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.NextParagraphStyle nextParagraphStyle) )
                        break;
                    DocumentFormat.OpenXml.StringValue val5 = ((DocumentFormat.OpenXml.Wordprocessing.String253Type)nextParagraphStyle ).Val;
                    style.NextStyleKey = (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val5 != (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null ? ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val5).Value : (string)null;
                    break;
                case "pPr":
                    this.ApplyParagraphProperties(element as DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties, style);
                    break;
                case "qFormat":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.PrimaryStyle primaryStyle) )
                        break;
                    DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues> val6 = ((DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyType)primaryStyle ).Val;
                    style.QuickStyle = val6 == null || OnOffConverter.ParseOnOff(val6);
                    break;
                case "rPr":
                    this.ApplyRunProperties(element as DocumentFormat.OpenXml.Wordprocessing.StyleRunProperties, style);
                    break;
                case "rsid":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.Rsid rsid) )
                        break;
                    // The rsid is parsed as hexadecimal with the invariant culture. For example,
                    // "00A1B2C3" gives 10597059, and "FFFFFFFF" gives -1 because hex parsing of an
                    // int takes the bit pattern. A missing or unparsable value leaves RevisionId
                    // as it was.
                    DocumentFormat.OpenXml.HexBinaryValue val7 = ((DocumentFormat.OpenXml.Wordprocessing.LongHexNumberType)rsid ).Val;
                    int result;
                    if (!((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val7 != (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null) || !int.TryParse(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val7).Value , NumberStyles.HexNumber, (IFormatProvider)CultureInfo.InvariantCulture, out result))
                        break;
                    style.RevisionId = result;
                    break;
                case "tblPr":
                    // The table branches hand their element, which may be null after the as cast,
                    // to the table helpers that write into the style's Table format.
                    this.ApplyTableStyleProperties(element as DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties, style.Table);
                    break;
                case "tblStylePr":
                    this.ApplyConditionalStyleProperties(element as DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties, style.Table);
                    break;
                case "tcPr":
                    this.ApplyCellElements(element as DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties, style.Table.CellFormat);
                    break;
                case "trPr":
                    this.ApplyRowElements(element as DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableRowProperties, ((GrapeCity.Documents.Word.TableStyleBase)style.Table).RowFormatStore);
                    break;
                case "uiPriority":
                    // uiPriority is applied only when its val is present; otherwise Priority keeps
                    // whatever value it had.
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.UIPriority uiPriority) || !((DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)uiPriority.Val != (DocumentFormat.OpenXml.OpenXmlComparableSimpleValue<int>)null))
                        break;
                    style.Priority = ((DocumentFormat.OpenXml.OpenXmlSimpleValue<int>)uiPriority.Val).Value;
                    break;
                case "unhideWhenUsed":
                    if (!(element is DocumentFormat.OpenXml.Wordprocessing.UnhideWhenUsed unhideWhenUsed) )
                        break;
                    DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues> val9 = ((DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyType)unhideWhenUsed ).Val;
                    style.UnhideWhenUsed = val9 == null || OnOffConverter.ParseOnOff(val9);
                    break;
                case "hidden":
                    // Hidden and semiHidden both go through ApplyVisibility, which decides which
                    // of the two wins; see that method.
                    this.ApplyVisibility(element as DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyType, style, GrapeCity.Documents.Word.StyleVisibility.Hidden);
                    break;
                case "semiHidden":
                    this.ApplyVisibility(element as DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyType, style, GrapeCity.Documents.Word.StyleVisibility.SemiHidden);
                    break;
                case "personal":
                    // These three elements are stored as deep clones, which keeps them apart from
                    // the parsed document. CreateStyle clones them again when writing.
                    style.FontLinkValue = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "personalCompose":
                    style.ParagraphLinkValue = new AdjustValueCollection(element.CloneNode(true));
                    break;
                case "personalReply":
                    style.TableLinkValue = new AdjustValueCollection(element.CloneNode(true));
                    break;
            }
        }

        /// <summary>
        /// Builds a style element from a Style. Each optional child or attribute is set only when
        /// the source holds a non-default value, so flags that are false, a RevisionId of zero, and
        /// a Priority of int.MaxValue write nothing.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.Style CreateStyle(
          GrapeCity.Documents.Word.Style source)
        {
            DocumentFormat.OpenXml.Wordprocessing.Style style = new DocumentFormat.OpenXml.Wordprocessing.Style();
            style.StyleId = (DocumentFormat.OpenXml.StringValue)source.StyleIdKey;
            style.Type = (DocumentFormat.OpenXml.Wordprocessing.StyleValues)source.Type;
            // Non-built-in styles and linked character styles are both marked as custom.
            if (!source.BuiltIn || source.IsLinkedCharacterStyle)
                style.CustomStyle = (DocumentFormat.OpenXml.OnOffValue)true;
            // Reference equality with the owner's default for this type decides the default flag,
            // so only the one registered default gets it.
            if (source.Owner.GetDefaultStyle(source.Type) == source)
                style.Default = (DocumentFormat.OpenXml.OnOffValue)true;
            DocumentFormat.OpenXml.Wordprocessing.Style styleElement1 = style;
            DocumentFormat.OpenXml.Wordprocessing.StyleName styleElement2 = new DocumentFormat.OpenXml.Wordprocessing.StyleName();
            styleElement2.Val = (DocumentFormat.OpenXml.StringValue) source.Name;
            styleElement1.StyleName = styleElement2;
            style.Aliases = this.CreateAliases(source);
            this.ApplyStyleVisibility(style, source);
            style.StyleParagraphProperties = this.BuildStyleParagraphProperties(source);
            style.StyleRunProperties = this.BuildStyleRunProperties(source);
            if (source.AutomaticallyUpdate)
                style.AutoRedefine = new DocumentFormat.OpenXml.Wordprocessing.AutoRedefine();
            // basedOn is written when a base key exists. A list style other than NoList that has
            // no base key falls back to the NoList style's id, taken from the owner collection;
            // for example, such a list style gets basedOn set to NoList's StyleIdKey.
            if (source.BaseStyleKey != null || source.Type == GrapeCity.Documents.Word.StyleType.List && source.BuiltInId != GrapeCity.Documents.Word.BuiltInStyleId.NoList)
            {
                DocumentFormat.OpenXml.Wordprocessing.Style styleElement3 = style;
                DocumentFormat.OpenXml.Wordprocessing.BasedOn basedOn1 = new DocumentFormat.OpenXml.Wordprocessing.BasedOn();
                DocumentFormat.OpenXml.Wordprocessing.BasedOn basedOn2 = basedOn1;
                string str = source.BaseStyleKey;
                if (str == null)
                    str = source.Owner[GrapeCity.Documents.Word.BuiltInStyleId.NoList].StyleIdKey;
                ((DocumentFormat.OpenXml.Wordprocessing.String253Type)basedOn2).Val = (DocumentFormat.OpenXml.StringValue)str;
                styleElement3.BasedOn = basedOn1;
            }
            if (source.LinkStyleKey != null)
            {
                DocumentFormat.OpenXml.Wordprocessing.Style styleElement4 = style;
                DocumentFormat.OpenXml.Wordprocessing.LinkedStyle styleElement5 = new DocumentFormat.OpenXml.Wordprocessing.LinkedStyle();
                ((DocumentFormat.OpenXml.Wordprocessing.String253Type) styleElement5).Val = (DocumentFormat.OpenXml.StringValue) source.LinkStyleKey;
                styleElement4.LinkedStyle = styleElement5;
            }
            if (source.Locked)
                style.Locked = new DocumentFormat.OpenXml.Wordprocessing.Locked();
            if (source.QuickStyle)
                style.PrimaryStyle = new DocumentFormat.OpenXml.Wordprocessing.PrimaryStyle();
            if (source.RevisionId != 0)
            {
                DocumentFormat.OpenXml.Wordprocessing.Style styleElement6 = style;
                DocumentFormat.OpenXml.Wordprocessing.Rsid styleElement7 = new DocumentFormat.OpenXml.Wordprocessing.Rsid();
                int num = source.RevisionId;
                DocumentFormat.OpenXml.Wordprocessing.LongHexNumberType longHexNumberType = (DocumentFormat.OpenXml.Wordprocessing.LongHexNumberType) styleElement7;
                // X8 writes the revision id as eight uppercase hex digits using the bit pattern,
                // so 10597059 becomes "00A1B2C3" and -1 becomes "FFFFFFFF", matching what the rsid
                // reader accepts.
                string s = num.ToString("X8", (IFormatProvider) CultureInfo.InvariantCulture);
                longHexNumberType.Val = (DocumentFormat.OpenXml.HexBinaryValue) s;
                styleElement6.Rsid = styleElement7;
            }
            // int.MaxValue marks an unset priority, so no uiPriority element is written for it.
            if (source.Priority != int.MaxValue)
            {
                DocumentFormat.OpenXml.Wordprocessing.Style styleElement8 = style;
                DocumentFormat.OpenXml.Wordprocessing.UIPriority styleElement9 = new DocumentFormat.OpenXml.Wordprocessing.UIPriority();
                styleElement9.Val = (DocumentFormat.OpenXml.Int32Value) source.Priority;
                styleElement8.UIPriority = styleElement9;
            }
            if (source.UnhideWhenUsed)
                style.UnhideWhenUsed = new DocumentFormat.OpenXml.Wordprocessing.UnhideWhenUsed();
            // A next-style link is written only for paragraph styles. A key set on any other type
            // is dropped from the output.
            if (source.Type == GrapeCity.Documents.Word.StyleType.Paragraph && source.NextStyleKey != null)
            {
                DocumentFormat.OpenXml.Wordprocessing.Style styleElement10 = style;
                DocumentFormat.OpenXml.Wordprocessing.NextParagraphStyle styleElement11 = new DocumentFormat.OpenXml.Wordprocessing.NextParagraphStyle();
                ((DocumentFormat.OpenXml.Wordprocessing.String253Type) styleElement11).Val = (DocumentFormat.OpenXml.StringValue) source.NextStyleKey;
                styleElement10.NextParagraphStyle = styleElement11;
            }
            // The stored elements are cloned before they are attached, so the same Style can be
            // written more than once without the SDK rejecting an element that already has a
            // parent.
            if (source.FontLinkValue != null)
                style.Personal = (DocumentFormat.OpenXml.Wordprocessing.Personal) source.FontLinkValue.Clone().Element;
            if (source.ParagraphLinkValue != null)
                style.PersonalCompose = (DocumentFormat.OpenXml.Wordprocessing.PersonalCompose) source.ParagraphLinkValue.Clone().Element;
            if (source.TableLinkValue != null)
                style.PersonalReply = (DocumentFormat.OpenXml.Wordprocessing.PersonalReply) source.TableLinkValue.Clone().Element;
            // tcPr is written when the table style has cell formatting, or when its table format
            // carries direct shading or padding. In that second case it is still built from
            // CellFormat.
            if (source.HasTableFormatting && (source.Table.HasCellFormat || ((GrapeCity.Documents.Word.TableStyleBase) source.Table).HasTableFormat && (source.Table.TableFormat.HasDirectShading || source.Table.TableFormat.HasDirectPadding)))
                style.StyleTableCellProperties = this.BuildTableCellProperties(source.Table.CellFormat);
            if (source.HasTableFormatting)
                style.StyleTableProperties = this.BuildTableStyleProperties(source.Table);
            if (source.HasTableFormatting && ((GrapeCity.Documents.Word.TableStyleBase) source.Table).HasRowFormat)
                style.TableStyleConditionalFormattingTableRowProperties = this.BuildRowProperties<DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableRowProperties>(((GrapeCity.Documents.Word.TableStyleBase) source.Table).RowFormatStore);
            // The typed property setters above place children at their schema positions, while
            // Append adds the conditional table style blocks after everything else.
            if (source.HasTableFormatting && source.Table.HasConditionalFormatting)
                ((DocumentFormat.OpenXml.OpenXmlElement) style).Append(this.BuildConditionalTableStyles(source.Table));
            return style;
        }

        /// <summary>
        /// Splits the comma-separated aliases value and adds each trimmed entry. Empty entries and
        /// an entry equal to the style's current Name are skipped. For example, "Heading A, ,Title"
        /// on a style named "Title" adds only "Heading A".
        /// </summary>
        private void ApplyAliases(DocumentFormat.OpenXml.Wordprocessing.Aliases aliases, GrapeCity.Documents.Word.Style style)
        {
            if (aliases == null)
                return;
            DocumentFormat.OpenXml.StringValue val = aliases.Val;
            if ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val == (DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)null)
                return;
            foreach (string str in ((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)val).Value.Split(','))
            {
                string s = str.Trim();
                // The comparison uses whatever Name the style holds at this point, which the name
                // case sets when the name element comes earlier in the element order.
                if (!(style.Name == s) && !(s == string.Empty))
                    style.Aliases.Add(s);
            }
        }

        /// <summary>
        /// Returns null when the style has no aliases, so the caller leaves the element out.
        /// Otherwise it joins them with a comma and no spaces, so ["A","B"] becomes "A,B".
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.Aliases CreateAliases(GrapeCity.Documents.Word.Style style)
        {
            // HasAliases is checked before Count, so Aliases is read only when HasAliases is true.
            if (!style.HasAliases || style.Aliases.Count == 0)
                return (DocumentFormat.OpenXml.Wordprocessing.Aliases)null;
            List<string> stringList = new List<string>();
            foreach (string alias in style.Aliases)
                stringList.Add(alias);
            DocumentFormat.OpenXml.Wordprocessing.Aliases aliases = new DocumentFormat.OpenXml.Wordprocessing.Aliases();
            ((DocumentFormat.OpenXml.Wordprocessing.String253Type)aliases).Val = (DocumentFormat.OpenXml.StringValue)string.Join(",", (IEnumerable<string>)stringList);
            return aliases;
        }

        /// <summary>
        /// Applies a hidden or semiHidden element to the style's visibility. A null element changes
        /// nothing. semiHidden is ignored once the style is no longer Visible, so Hidden wins
        /// whatever order the two elements come in.
        /// </summary>
        private void ApplyVisibility(
          DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyType element,
          GrapeCity.Documents.Word.Style style,
          GrapeCity.Documents.Word.StyleVisibility visibility)
        {
            if (element == null || visibility == GrapeCity.Documents.Word.StyleVisibility.SemiHidden && style.Visibility != GrapeCity.Documents.Word.StyleVisibility.Visible)
                return;
            GrapeCity.Documents.Word.StyleVisibility? styleVisibility;
            // A missing val means the flag is on, just as for the other on/off elements.
            if (element.Val == null)
            {
                styleVisibility = new GrapeCity.Documents.Word.StyleVisibility?(visibility);
            }
            else
            {
                DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues> val = element.Val;
                styleVisibility = OnOffConverter.ParseOnOff(val) ? new GrapeCity.Documents.Word.StyleVisibility?(visibility) : new GrapeCity.Documents.Word.StyleVisibility?();
            }
            // An off value produces no visibility and returns here, so it never resets a style to
            // Visible; it only skips the assignment.
            if (!styleVisibility.HasValue)
                return;
            style.Visibility = styleVisibility.Value;
        }
    }
}
