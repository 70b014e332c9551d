/*
 * Translates theme pieces between Open XML drawing elements and the library's theme model in both
 * directions: font collections and their text fonts, color schemes, and format schemes with their
 * fill, line and effect styles. It also reads and writes the glossary document part that holds
 * building blocks. Read methods take an existing Open XML element and fill a model object that
 * already exists. Create and Write methods build new Open XML elements from the model. The
 * glossary code sets the shared currentPart field before calling helpers that work against the
 * glossary part. When writing a building block body, it also resets the currentSection and
 * lastSection fields.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Word;
using A = DocumentFormat.OpenXml.Drawing;
using V = DocumentFormat.OpenXml.Vml;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using Wp14 = DocumentFormat.OpenXml.Office2010.Word.Drawing;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        // ------------- Theme

        private something CreateFontCollection<something>(GrapeCity.Documents.Word.ThemeFontCollection gcFonts)
            where something : A.FontCollectionType, new()
        {
            // The generic parameter lets one method build any FontCollectionType subclass, such as
            // MajorFont or MinorFont. The Latin, East Asian and complex script fonts are always
            // set first through CreateTextFont.
            A.FontCollectionType a = new something
            {
                LatinFont = CreateTextFont<LatinFont>(gcFonts.Latin),
                EastAsianFont = CreateTextFont<EastAsianFont>(gcFonts.EastAsian),
                ComplexScriptFont = CreateTextFont<ComplexScriptFont>(gcFonts.ComplexScript),
            };
            // Each supplemental entry becomes one SupplementalFont child: the key goes to Script
            // and the value to Typeface. They are appended in the dictionary's enumeration order,
            // after the three fixed fonts.
            if (gcFonts.Supplemental.Count > 0)
            {
                a = a ?? new something();
                foreach (var item in gcFonts.Supplemental)
                {
                    a.AppendChild(new SupplementalFont { Script = item.Key, Typeface = item.Value });
                }
            }

            if (gcFonts.Extras != null)
            {
                a = a ?? new something();
                // The stored extension list is appended last, after any supplemental fonts.
                a.AppendChild((A.ExtensionList)gcFonts.Extras.Clone().Element);
            }

            return (something)a;
        }

        private void ReadTextFont(TextFontType other, GrapeCity.Documents.Word.ThemeFont gcFont)
        {
            // Typeface.Value is read without a null check, so the element is expected to carry a
            // typeface. Panose may be absent, in which case null is passed to ReadPanose.
            gcFont.SetName(other.Typeface.Value);
            ReadPanose(other.Panose?.Value, gcFont.Panose);
            // The signed attribute is cast to byte, so a stored -128 becomes character set code
            // 128. CreateTextFont applies the reverse cast.
            if (other.CharacterSet?.Value is {})
                gcFont.CharSetCode = (byte)other.CharacterSet.Value;
            if (other.PitchFamily?.Value is {})
                ReadPitchFamily(other.PitchFamily.Value, gcFont);
        }

        private something CreateTextFont<something>(GrapeCity.Documents.Word.ThemeFont gcFont)
            where something : A.TextFontType, new()
        {
            // Typeface falls back to an empty string when the model font has no name, so the
            // attribute is always written.
            A.TextFontType a = new something
            {
                Typeface = gcFont.HasName ? gcFont.Name : string.Empty,
            };
            // Panose is written only when IsPanoseFixed is set. Otherwise the attribute is left
            // out.
            if (gcFont.IsPanoseFixed)
            {
                a.Panose = ToHexString(gcFont.Panose);
            }
            if (gcFont.HasCharSetCode)
            {
                // The byte is cast back to sbyte, reversing ReadTextFont: code 128 is written as
                // -128.
                a.CharacterSet = (sbyte)gcFont.CharSetCode;
            }
            // The pitch-family byte is written when either half is set. The half that is not set
            // falls back to whatever its enum currently maps to in BuildPitchFamily, or 0 if there
            // is no match.
            if (gcFont.HasPitch || gcFont.HasFamily)
            {
                a.PitchFamily = BuildPitchFamily(gcFont);
            }
            return (something)a;
        }

        private void ReadPitchFamily(sbyte byte2, GrapeCity.Documents.Word.ThemeFont gcFont)
        {
            // The value is cast to byte before shifting so that a negative sbyte is not
            // sign-extended. For example, -128 becomes 128 (0x80), and 128 >> 4 gives 8.
            byte b = (byte)byte2;
            // The low nibble holds the pitch and the high nibble holds the family. For example,
            // 0x22 (34) gives low nibble 2, which is Variable, and high nibble 2, which is Swiss.
            byte by0 = (byte)(b & 0xF);
            byte by1 = (byte)(b >> 4);

            // A nibble value with no case leaves the existing Pitch or Family unchanged. For
            // example, a family nibble of 8 changes nothing.
            switch (by0)
            {
                case 0:
                    gcFont.Pitch = GrapeCity.Documents.Word.FontPitch.Default;
                    break;
                case 1:
                    gcFont.Pitch = GrapeCity.Documents.Word.FontPitch.Fixed;
                    break;
                case 2:
                    gcFont.Pitch = GrapeCity.Documents.Word.FontPitch.Variable;
                    break;
            }

            switch (by1)
            {
                case 0:
                    gcFont.Family = GrapeCity.Documents.Word.FontFamily.Auto;
                    break;
                case 1:
                    gcFont.Family = GrapeCity.Documents.Word.FontFamily.Roman;
                    break;
                case 2:
                    gcFont.Family = GrapeCity.Documents.Word.FontFamily.Swiss;
                    break;
                case 3:
                    gcFont.Family = GrapeCity.Documents.Word.FontFamily.Modern;
                    break;
                case 4:
                    gcFont.Family = GrapeCity.Documents.Word.FontFamily.Script;
                    break;
                case 5:
                    gcFont.Family = GrapeCity.Documents.Word.FontFamily.Decorative;
                    break;
            }
        }

        private sbyte BuildPitchFamily(GrapeCity.Documents.Word.ThemeFont gcFont)
        {
            // Both nibbles start at 0, so a Pitch or Family value missing from the switches is
            // written as Default or Auto.
            byte by0 = 0, by1 = 0;
            switch (gcFont.Pitch)
            {
                case GrapeCity.Documents.Word.FontPitch.Default: by0 = 0; break;
                case GrapeCity.Documents.Word.FontPitch.Fixed: by0 = 1; break;
                case GrapeCity.Documents.Word.FontPitch.Variable: by0 = 2; break;
            }
            switch (gcFont.Family)
            {
                case GrapeCity.Documents.Word.FontFamily.Auto: by1 = 0; break;
                case GrapeCity.Documents.Word.FontFamily.Roman: by1 = 1; break;
                case GrapeCity.Documents.Word.FontFamily.Swiss: by1 = 2; break;
                case GrapeCity.Documents.Word.FontFamily.Modern: by1 = 3; break;
                case GrapeCity.Documents.Word.FontFamily.Script: by1 = 4; break;
                case GrapeCity.Documents.Word.FontFamily.Decorative: by1 = 5; break;
            }
            // The family is shifted into the high nibble and combined with the pitch. For example,
            // Modern (3) with Fixed (1) gives (3 << 4) | 1 = 0x31 = 49. The largest family code,
            // 5, gives at most 0x52 = 82, which fits in sbyte.
            return (sbyte)(((by1 << 4) | (by0 & 0xF)));
        }

        private void ReadColorScheme(A.ColorScheme other, GrapeCity.Documents.Word.ColorScheme gcColorScheme)
        {
            // The scheme name is optional and is copied only when the attribute is present.
            var v = other.Name;
            if (v != null)
                gcColorScheme.Name = v.Value;

            // Every child is passed on by local name. Children that no case recognizes are
            // ignored.
            foreach (OpenXmlElement element in other.Elements())
            {
                ReadColorSchemeElement(element, gcColorScheme);
            }
        }

        private A.ColorScheme CreateColorScheme(GrapeCity.Documents.Word.ColorScheme gcColorScheme)
        {
            var a = new A.ColorScheme
            {
                Name = gcColorScheme.Name,
            };
            // Enum.GetValues returns the ids in ascending order of their underlying values, and
            // that order becomes the child order. The schema expects a fixed sequence (dk1, lt1,
            // dk2, lt2, accent1–6, hlink, folHlink), so the enum values must stay in that order.
            foreach (var id in (ThemeColorSchemeId[])Enum.GetValues(typeof(ThemeColorSchemeId)))
            {
                a.AppendChild(CreateThemeColor(gcColorScheme[id]));
            }
            if (gcColorScheme.Extensions != null)
                a.ExtensionList = (A.ExtensionList)gcColorScheme.Extensions.Clone().Element;
            return a;
        }

        private void ReadColorSchemeElement(OpenXmlElement other, GrapeCity.Documents.Word.ColorScheme gcColorScheme)
        {
            // The switch matches on the local name rather than the element type. The cast to the
            // matching class then gives ReadThemeColor a Color2Type.
            switch (other.LocalName)
            {
                case "dk1":
                    ReadThemeColor(other as Dark1Color, gcColorScheme[ThemeColorSchemeId.Dark1]);
                    break;
                case "lt1":
                    ReadThemeColor(other as Light1Color, gcColorScheme[ThemeColorSchemeId.Light1]);
                    break;
                case "dk2":
                    ReadThemeColor(other as Dark2Color, gcColorScheme[ThemeColorSchemeId.Dark2]);
                    break;
                case "lt2":
                    ReadThemeColor(other as Light2Color, gcColorScheme[ThemeColorSchemeId.Light2]);
                    break;
                case "accent1":
                    ReadThemeColor(other as Accent1Color, gcColorScheme[ThemeColorSchemeId.Accent1]);
                    break;
                case "accent2":
                    ReadThemeColor(other as Accent2Color, gcColorScheme[ThemeColorSchemeId.Accent2]);
                    break;
                case "accent3":
                    ReadThemeColor(other as Accent3Color, gcColorScheme[ThemeColorSchemeId.Accent3]);
                    break;
                case "accent4":
                    ReadThemeColor(other as Accent4Color, gcColorScheme[ThemeColorSchemeId.Accent4]);
                    break;
                case "accent5":
                    ReadThemeColor(other as Accent5Color, gcColorScheme[ThemeColorSchemeId.Accent5]);
                    break;
                case "accent6":
                    ReadThemeColor(other as Accent6Color, gcColorScheme[ThemeColorSchemeId.Accent6]);
                    break;
                case "hlink":
                    ReadThemeColor(other as A.Hyperlink, gcColorScheme[ThemeColorSchemeId.Hyperlink]);
                    break;
                case "folHlink":
                    ReadThemeColor(other as FollowedHyperlinkColor, gcColorScheme[ThemeColorSchemeId.FollowedHyperlink]);
                    break;
                case "extLst":
                    // The extension list is kept as a deep clone wrapped in AdjustValueCollection.
                    // CreateColorScheme writes it back as the scheme's ExtensionList.
                    gcColorScheme.Extensions = new AdjustValueCollection(other.CloneNode(true));
                    break;
            }
        }

        private void ReadThemeColor(Color2Type other, GrapeCity.Documents.Word.ThemeColor gcThemeColor)
        {
            // The target is reset before ReadColorChildren fills it from this element's child
            // color nodes.
            gcThemeColor.Reset();
            this.ReadColorChildren(other, gcThemeColor);
        }

        private A.Color2Type CreateThemeColor(GrapeCity.Documents.Word.ThemeColor gcThemeColor)
        {
            A.Color2Type a = null;
            // The element class is chosen from the model color's Id. An Id with no case produces
            // null and no color content.
            switch (gcThemeColor.Id)
            {
                case ThemeColorSchemeId.Dark1: a = new Dark1Color(); break;
                case ThemeColorSchemeId.Light1: a = new Light1Color(); break;
                case ThemeColorSchemeId.Dark2: a = new Dark2Color(); break;
                case ThemeColorSchemeId.Light2: a = new Light2Color(); break;
                case ThemeColorSchemeId.Accent1: a = new Accent1Color(); break;
                case ThemeColorSchemeId.Accent2: a = new Accent2Color(); break;
                case ThemeColorSchemeId.Accent3: a = new Accent3Color(); break;
                case ThemeColorSchemeId.Accent4: a = new Accent4Color(); break;
                case ThemeColorSchemeId.Accent5: a = new Accent5Color(); break;
                case ThemeColorSchemeId.Accent6: a = new Accent6Color(); break;
                case ThemeColorSchemeId.Hyperlink: a = new A.Hyperlink(); break;
                case ThemeColorSchemeId.FollowedHyperlink: a = new FollowedHyperlinkColor(); break;
            }
            if (a == null)
                return null;
            this.AppendColorElement(a, gcThemeColor);
            return a;
        }
        private void ReadFormatScheme(A.FormatScheme other, GrapeCity.Documents.Word.FormatScheme gcFormatScheme)
        {
            // The scheme's formatting is cleared first, then rebuilt from the element's lists.
            gcFormatScheme.ClearFormatting();
            // The name is copied only when the attribute is present.
            if (other.Name != null)
                gcFormatScheme.Name = other.Name.Value;
            // Each child of a style list adds one new entry through AddNew, in document order. The
            // entry is then filled by TryReadFill, ReadLineProperties or ReadEffectStyle.
            foreach (OpenXmlElement a in other.FillStyleList.Elements())
            {
                this.TryReadFill(a, gcFormatScheme.Fills.AddNew());
            }
            foreach (OpenXmlElement a in other.BackgroundFillStyleList.Elements())
            {
                this.TryReadFill(a, gcFormatScheme.BackgroundFills.AddNew());
            }

            // The foreach casts every child of the line style list to A.Outline, so each child is
            // expected to be an outline.
            foreach (A.Outline e in other.LineStyleList.Elements())
            {
                this.ReadLineProperties(e, gcFormatScheme.Lines.AddNew());
            }

            foreach (A.EffectStyle f in other.EffectStyleList.Elements())
            {
                ReadEffectStyle(f, gcFormatScheme.Effects.AddNew());
            }
        }

        private A.FormatScheme CreateFormatScheme(GrapeCity.Documents.Word.FormatScheme gcFormatScheme)
        {
            var fs = new A.FormatScheme();
            // The name attribute is left out when the model has none.
            if (gcFormatScheme.Name != null)
                fs.Name = gcFormatScheme.Name;

            // All four style lists are always created, even if their collection is empty. They are
            // assigned in the schema's order: fills, lines, effects, then background fills.
            var fillStyleList = fs.FillStyleList = new A.FillStyleList();
            foreach (GrapeCity.Documents.Word.FillFormat item in gcFormatScheme.Fills)
            {
                fillStyleList.AppendChild(CreateFillElement(item));
            }

            var lineStyleList = fs.LineStyleList = new A.LineStyleList();
            foreach (GrapeCity.Documents.Word.LineFormat item in gcFormatScheme.Lines)
            {
                // Lines use the same builder as shape outlines, with A.Outline as the element
                // type.
                lineStyleList.AppendChild(BuildLineProperties<A.Outline>(item));
            }

            var effectStyleList = fs.EffectStyleList = new A.EffectStyleList();
            foreach (GrapeCity.Documents.Word.ShapeEffects item in gcFormatScheme.Effects)
            {
                effectStyleList.AppendChild(CreateEffectStyle(item));
            }

            var backgroundFillStyleList = fs.BackgroundFillStyleList = new A.BackgroundFillStyleList();
            foreach (GrapeCity.Documents.Word.FillFormat item in gcFormatScheme.BackgroundFills)
            {
                backgroundFillStyleList.AppendChild(CreateFillElement(item));
            }

            return fs;
        }

        private void ReadEffectStyle(A.EffectStyle other, GrapeCity.Documents.Word.ShapeEffects effects)
        {
            // Every child of the effect style is passed to ReadEffect, which adds it to the same
            // ShapeEffects object.
            foreach (var a in other.Elements())
            {
                this.ReadEffect(a, effects);
            }
        }

        private A.EffectStyle CreateEffectStyle(GrapeCity.Documents.Word.ShapeEffects effects)
        {
            var es = new A.EffectStyle();
            // WriteEffects fills the new element as the reverse of ReadEffectStyle.
            this.WriteEffects(es, effects);
            return es;
        }

        // ------------- Building Blocks

        private void ReadGlossaryDocument(MainDocumentPart mainDocumentPart, BrabeVelDocument dom)
        {
            // If the main part has no glossary part, nothing is read and the model's glossary is
            // left as it is.
            var bbPart = mainDocumentPart.GlossaryDocumentPart;
            if (bbPart == null)
                return;

            // The glossary part becomes the current part before the settings, styles and numbering
            // helpers run.
            this.currentPart = bbPart;

            var ourBB = dom.GlossaryDocument;
            // The glossary's Name is the relationship id of the glossary part inside the main
            // part. WriteGlossaryDocument passes it back to AddNewPart.
            ourBB.Name = mainDocumentPart.GetIdOfPart(mainDocumentPart.GlossaryDocumentPart);

            this.CollectGlossaryNumberingParts(bbPart, ourBB, false);

            WriteGlossarySettings(bbPart, ourBB);
            WriteGlossaryStyles(bbPart, ourBB);
            WriteGlossaryNumbering(bbPart, ourBB);

            // currentPart is set again before reading content. This way the content reader works
            // against the glossary part no matter what the helpers above left in the field.
            this.currentPart = bbPart;
            ReadGlossaryContent(bbPart.GlossaryDocument, ourBB);

            this.ReadGlossaryComments(bbPart, ourBB);
            this.ImportGlossaryFootnotes(bbPart, ourBB);

            ReadGlossaryDocumentEndnotes(bbPart, ourBB);
            ReadGlossaryFontTable(bbPart, ourBB);
            // The glossary part is removed from pendingParts only after all of its content, notes
            // and font table have been read.
            this.pendingParts.Remove(bbPart);
        }

        private void WriteGlossaryDocument(MainDocumentPart mainDocumentPart, BrabeVelDocument dom)
        {
            // A glossary part is created only when the document has building blocks.
            if (!dom.HasBuildingBlocks)
                return;

            var bbPart = mainDocumentPart.AddNewPart<GlossaryDocumentPart>(dom.GlossaryDocument.Name);
            this.currentPart = bbPart;

            var ourGlossary = dom.GlossaryDocument;
            // If the model had no name, the id the package gave the new part is stored. A later
            // read and write then use the same id.
            if (ourGlossary.Name == null)
                ourGlossary.Name = mainDocumentPart.GetIdOfPart(bbPart);

            // Settings, styles and numbering are written before the content. Comments, footnotes
            // and endnotes are written after it.
            if (ourGlossary.HasSettings)
            {
                this.CreateSettingsPart(bbPart, ourGlossary);
            }
            if (ourGlossary.HasStyles)
            {
                this.CreateStyleDefinitionsPart(bbPart, ourGlossary);
            }
            if (ourGlossary.HasListTemplates)
            {
                this.EnsureNumberingPart(bbPart, ourGlossary);
            }

            WriteGlossaryContent(bbPart, ourGlossary);

            if (ourGlossary.HasCommentStore)
            {
                this.WriteCommentsPart(bbPart, ourGlossary);
            }
            if (ourGlossary.HasFootnoteStore)
            {
                this.WriteFootnotes(bbPart, ourGlossary);
            }
            if (ourGlossary.HasEndnoteStore)
            {
                this.WriteEndnotes(bbPart, ourGlossary);
            }
        }
        private void ReadGlossaryContent(W.GlossaryDocument other, GrapeCity.Documents.Word.GlossaryDocument gcBB)
        {
            if (other == null)
                return;

            // Images from the current part are collected before any doc part body is read.
            this.CollectPartImages(this.currentPart, gcBB.StyleMap, gcBB.TextMap, false);

            // The document background is not interpreted. It is kept as a deep clone in
            // ExtensionList, and WriteGlossaryContent writes it back unchanged.
            if (other.DocumentBackground != null)
                gcBB.ExtensionList = new AdjustValueCollection(other.DocumentBackground.CloneNode(true));
            if (other.DocParts != null)
                this.ReadDocParts(other.DocParts, gcBB.BuildingBlocks);
        }
        private W.GlossaryDocument WriteGlossaryContent(GlossaryDocumentPart part, GrapeCity.Documents.Word.GlossaryDocument gcBB)
        {
            // The part is made current so the image and body writers below attach their output to
            // the glossary part.
            this.currentPart = part;
            var gc = part.GlossaryDocument = new W.GlossaryDocument();
            this.AddRootNamespaces(gc);

            // Image parts are written before the doc parts that may refer to them.
            this.WriteImageParts(this.currentPart, gcBB.StyleMap);

            if (gcBB.ExtensionList != null)
                gc.DocumentBackground = (W.DocumentBackground)gcBB.ExtensionList.Clone().Element;
            gc.DocParts = CreateDocParts(gcBB.BuildingBlocks);
            // Save persists the new root element into the glossary part's stream.
            gc.Save();
            return gc;
        }

        private void ReadDocParts(W.DocParts parts, GrapeCity.Documents.Word.BuildingBlockCollection dom)
        {
            foreach (OpenXmlElement other in parts.Elements())
            {
                // Only docPart children are read. Any other child of docParts is skipped.
                if (other.LocalName == "docPart")
                    this.ReadDocPart(other as W.DocPart, dom);
            }
        }

        private W.DocParts CreateDocParts(GrapeCity.Documents.Word.BuildingBlockCollection gcBBs)
        {
            var parts = new W.DocParts();
            foreach (GrapeCity.Documents.Word.BuildingBlock gcBB in gcBBs)
            {
                parts.AppendChild(CreateDocPart(gcBB));
            }
            return parts;
        }

        private void ReadDocPart(W.DocPart other, GrapeCity.Documents.Word.BuildingBlockCollection dom)
        {
            // Properties are read before the body. The block is added to the collection only after
            // both are read.
            var gcBB = new GrapeCity.Documents.Word.BuildingBlock(dom.Document);
            this.ReadDocPartProperties(other.DocPartProperties, gcBB);
            this.ReadBodyElements(other.DocPartBody, gcBB.Body);
            // SaveOnlySection copies IsPendingInsert at read time. WriteDocPartBody later uses it
            // to decide whether to write a section properties element.
            gcBB.SaveOnlySection = this.IsPendingInsert;
            dom.AddItem(gcBB);
        }
        private W.DocPart CreateDocPart(GrapeCity.Documents.Word.BuildingBlock gcBB)
        {
            var part = new W.DocPart();
            part.DocPartProperties = CreateDocPartProperties(gcBB);
            part.DocPartBody = new W.DocPartBody();
            this.WriteDocPartBody(part.DocPartBody, gcBB);
            return part;
        }

        private void WriteDocPartBody(OpenXmlCompositeElement docPartBody, GrapeCity.Documents.Word.BuildingBlock gcBB)
        {
            var body = gcBB.Body;
            // The section state is reset, and lastSection points at this body's last section. This
            // keeps WriteBodyContent from carrying sections over from the main document or from an
            // earlier block.
            this.currentSection = null;
            this.lastSection = body.Sections.Last;

            this.WriteBodyContent(docPartBody, body, int.MaxValue);

            // Section properties are appended after the content when the block is flagged
            // SaveOnlySection, or when its first and last sections differ (more than one section).
            // A single-section block without the flag gets none.
            if (gcBB.SaveOnlySection || body.Sections.First != this.lastSection)
                docPartBody.AppendChild(this.CreateSectionProperties(this.currentSection));
        }

        private void ReadDocPartProperties(W.DocPartProperties other, GrapeCity.Documents.Word.BuildingBlock gcBB)
        {
            foreach (OpenXmlElement element in other.Elements())
            {
                string localName = element.LocalName;
                // Children are dispatched by local name. Unknown names, and values that are
                // missing or fail to parse, leave the block's current values in place.
                switch (localName)
                {
                    case "guid":
                        // The guid is stored only if it parses. A malformed value keeps the
                        // block's existing ID.
                        if ((element as W.DocPartId) is W.DocPartId partId && partId.Val != null && Guid.TryParse(partId.Val.Value, out var guid))
                        {
                            gcBB.ID = guid;
                        }
                        break;

                    case "description":
                        if ((element as W.Description) is W.Description description && description.Val != null)
                        {
                            gcBB.Description = description.Val.Value;
                        }
                        break;

                    case "style":
                        if ((element as W.StyleId) is W.StyleId styleId && styleId.Val != null)
                        {
                            gcBB.StyleName = styleId.Val.Value;
                        }
                        break;

                    case "name":
                        this.ReadDocPartName(element as W.DocPartName, gcBB);
                        break;

                    case "types":
                        this.ReadDocPartTypes(element as W.DocPartTypes, gcBB);
                        break;

                    case "behaviors":
                        this.ReadBehaviors(element as W.Behaviors, gcBB);
                        break;

                    case "category":
                        this.ReadCategory(element as W.Category, gcBB.Category);
                        break;
                }
            }
        }
        private W.DocPartProperties CreateDocPartProperties(GrapeCity.Documents.Word.BuildingBlock gcBB)
        {
            var props = new W.DocPartProperties();
            // A name element is always written, even when the name is null. Category, types and
            // behaviors are always assigned from their builders.
            props.DocPartName = this.CreateDocPartName(gcBB);
            // Style and description are left out when they are null or empty.
            if (!string.IsNullOrEmpty(gcBB.StyleName))
                props.StyleId = new W.StyleId() { Val = gcBB.StyleName };

            props.Category = this.CreateCategory(gcBB.Category);
            props.DocPartTypes = CreateDocPartTypes(gcBB);
            props.Behaviors = CreateBehaviors(gcBB);

            if (!string.IsNullOrEmpty(gcBB.Description))
                props.Description = new W.Description() { Val = gcBB.Description };

            // An empty Guid means no ID, so no guid element is written. Otherwise it is written in
            // braced "B" format and upper-cased with the invariant culture, for example
            // "{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}".
            if (gcBB.ID != Guid.Empty)
                props.DocPartId = new W.DocPartId { Val = gcBB.ID.ToString("B", System.Globalization.CultureInfo.InvariantCulture).ToUpper(System.Globalization.CultureInfo.InvariantCulture) };

            return props;
        }

        private void ReadDocPartName(W.DocPartName other, GrapeCity.Documents.Word.BuildingBlock gcBB)
        {
            // A missing name element leaves Name and BuiltIn unchanged.
            if (other == null)
                return;
            if (other.Val != null)
                gcBB.Name = other.Val.Value;
            // The decorated flag is read into BuiltIn.
            if (other.Decorated != null)
                gcBB.BuiltIn = other.Decorated.Value;
        }

        private W.DocPartName CreateDocPartName(GrapeCity.Documents.Word.BuildingBlock gcBB)
        {
            // Decorated is written only as true. A BuiltIn value of false leaves the attribute out
            // rather than writing false, and a null name becomes an empty string.
            return new W.DocPartName() { Val = gcBB.Name ?? string.Empty, Decorated = gcBB.BuiltIn ? (OnOffValue)true : null };
        }

        private void ReadDocPartTypes(W.DocPartTypes other, GrapeCity.Documents.Word.BuildingBlock gcBB)
        {
            if (other == null)
                return;
            // When the All attribute is true, Type becomes All and the individual type children
            // are not read.
            if (other.All != null && other.All.Value)
            {
                gcBB.Type = GrapeCity.Documents.Word.BuildingBlockType.All;
                return;
            }

            // Each recognized type value is OR-ed into whatever Type already holds, so several
            // children combine. For example, normal plus autoExp gives Normal | AutoExp. Children
            // other than type, and values with no case, are skipped.
            foreach (OpenXmlElement other2 in other.Elements())
            {
                if (other2.LocalName != "type")
                    continue;

                if (other2 is W.DocPartType type && type.Val != null)
                {
                    switch (type.Val.Value)
                    {
                        case W.DocPartValues.AutoExp:
                            gcBB.Type |= GrapeCity.Documents.Word.BuildingBlockType.AutoExp;
                            break;

                        case W.DocPartValues.FormField:
                            gcBB.Type |= GrapeCity.Documents.Word.BuildingBlockType.FormField;
                            break;

                        case W.DocPartValues.Normal:
                            gcBB.Type |= GrapeCity.Documents.Word.BuildingBlockType.Normal;
                            break;

                        case W.DocPartValues.SdtPlaceholder:
                            // The schema's sdtPlaceholder value maps to the model's
                            // ContentControlPlaceholder flag.
                            gcBB.Type |= GrapeCity.Documents.Word.BuildingBlockType.ContentControlPlaceholder;
                            break;

                        case W.DocPartValues.Speller:
                            gcBB.Type |= GrapeCity.Documents.Word.BuildingBlockType.Speller;
                            break;

                        case W.DocPartValues.Toolbar:
                            gcBB.Type |= GrapeCity.Documents.Word.BuildingBlockType.Toolbar;
                            break;
                    }
                }
            }
        }
    }
}
