/*
 * Builds the settings part of a Word package from a document's Settings model, and reads some
 * settings back in. CreateSettingsPart gathers optional elements into one list: preserved unparsed
 * XML first, then generated elements. It then sorts the list by schema order and appends it to a
 * new Settings root. The currentPart field is shared state: CreateSettingsPart sets it before
 * WriteAttachedTemplate adds an external relationship to it, and ReadAttachedTemplate needs it
 * pointing at the settings part being read. LoadCompatibility resets the options object to
 * defaults and then refills it from the XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;
using W14 = DocumentFormat.OpenXml.Office2010.Word;
using GrapeCity.Documents.Word;
using Docs = GrapeCity.Documents;
using System.Globalization;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region Settings等のドキュメント全体に及ぶ情報の出力

        /// <summary>
        /// Adds the part under root using the stored relationship id, fills it with settings
        /// elements, saves it and returns it. It also leaves currentPart pointing at the new part.
        /// </summary>
        private DocumentSettingsPart CreateSettingsPart(OpenXmlPart root, DocumentBase doc)
        {
            Docs.Word.Settings settings = doc.Settings;
            var part = root.AddNewPart<DocumentSettingsPart>(settings.LocaleNameStore);
            // Must be set before WriteAttachedTemplate runs further down, because that method adds
            // its external relationship to currentPart.
            currentPart = part;

            // When no id was stored, the id the package gave the new part is read back and kept in
            // LocaleNameStore, so later saves reuse the same relationship id.
            if (settings.LocaleNameStore == null)
            {
                settings.LocaleNameStore = root.GetIdOfPart(part);
            }

            part.Settings = new W.Settings();

            #region namespace
            part.Settings.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            part.Settings.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            part.Settings.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            part.Settings.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            part.Settings.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            part.Settings.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            part.Settings.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            part.Settings.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            part.Settings.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            part.Settings.AddNamespaceDeclaration("w16cid", "http://schemas.microsoft.com/office/word/2016/wordml/cid");
            part.Settings.AddNamespaceDeclaration("w16se", "http://schemas.microsoft.com/office/word/2015/wordml/symex");
            part.Settings.AddNamespaceDeclaration("sl", "http://schemas.openxmlformats.org/schemaLibrary/2006/main");

            // Ignorable lists the extension prefixes declared above, so a consumer that does not
            // know those namespaces can skip their elements. A prefix named here must also be
            // declared on the element.
            part.Settings.MCAttributes = new MarkupCompatibilityAttributes()
            {
                Ignorable = "w14 w15 w16se w16cid"
            };
            #endregion

            // The list starts with elements kept from the loaded file. They go through the same
            // schema sort as the generated ones, so their position in this list does not matter.
            var nodes = settings.UnparsedXmlParts.Select(DelegateCache.Instance.GetFirstElement).ToList();

            if (settings.AttachedTemplate != null)
            {
                nodes.Add(WriteAttachedTemplate(settings));
            }

            if (settings.AutomaticallyUpdateSyles)
            {
                nodes.Add(new LinkStyles());
            }

            if (settings.HasMultiPagePrinting)
            {
                nodes.AddRange(CreateMultiPagePrintingElements(settings.MultiPageOptions));
            }

            if (settings.HasFootnotes)
            {
                nodes.Add(CreateFootnoteProperties(settings.FootnoteOptions));
            }

            if (settings.HasEndnotes)
            {
                nodes.Add(CreateEndnoteProperties(settings.EndnoteOptions));
            }

            if (settings.HasVariables)
            {
                nodes.Add(CreateDocumentVariables(settings.Variables));
            }

            if (doc.Styles.HasDefaultTabStop)
            {
                // Convert.ToInt16 throws OverflowException when the twips value is outside the
                // Int16 range, so a very large default tab stop fails the whole save.
                nodes.Add(new DefaultTabStop() { Val = Convert.ToInt16(PointsToTwips(doc.Styles.DefaultTabStop)) });
            }

            // Both border flags are written only in their non-default form. A missing element
            // means borders do surround the header or footer.
            if (!settings.BordersSurroundsHeader)
            {
                nodes.Add(new BordersDoNotSurroundHeader());
            }

            if (!settings.BordersSurroundsFooter)
            {
                nodes.Add(new BordersDoNotSurroundFooter());
            }

            if (settings.PageMargineGutterOnTop)
            {
                nodes.Add(new GutterAtTop());
            }

            if (settings.OddAndEvenPagesHeaderFooter)
            {
                nodes.Add(new EvenAndOddHeaders());
            }

            if (settings.SaveOptions.DoNotAutoCompressImages)
            {
                nodes.Add(new DoNotAutoCompressPictures());
            }

            if (settings.SaveOptions.DiscardImageEditingData)
            {
                nodes.Add(new W14.DiscardImageEditingData());
            }

            if (settings.SaveOptions.HasDirectDefaultImageCompression)
            {
                nodes.Add(new W14.DefaultImageDpi() { Val = settings.SaveOptions.DefaultImageCompression });
            }

            // The system-font and subset flags are ignored unless some embedding mode is on. With
            // FontEmbedMode.None, none of the three elements is written.
            if (settings.SaveOptions.FontEmbedMode != FontEmbedMode.None)
            {
                nodes.Add(new EmbedTrueTypeFonts());
                if (settings.SaveOptions.EmbedSystemFonts)
                {
                    nodes.Add(new EmbedSystemFonts());
                }
                if (settings.SaveOptions.FontEmbedMode == FontEmbedMode.Subset)
                {
                    nodes.Add(new SaveSubsetFonts());
                }
            }

            if (settings.HasAttachedXmlSchemas)
            {
                foreach (var attached in settings.AttachedXmlSchemas)
                {
                    // Blank or whitespace-only schema names are skipped instead of producing an
                    // empty attachedSchema element.
                    if (string.IsNullOrWhiteSpace(attached))
                    {
                        continue;
                    }
                    nodes.Add(new AttachedSchema()
                    {
                        Val = attached
                    });
                }
            }

            // View
            if (settings.HasViewOptions)
            {
                var view = settings.ViewOptions;
                if (view.DisplayBackground)
                {
                    nodes.Add(new DisplayBackgroundShape());
                }
                if (view.DoNotDisplayPageBoundaries)
                {
                    nodes.Add(new DoNotDisplayPageBoundaries());
                }
                if (view.FormsDesign)
                {
                    nodes.Add(new FormsDesign());
                }
                // The cast maps by underlying numeric value, so each ViewType member must share
                // its number with the matching ViewValues member. None writes no view element at
                // all.
                if (view.ViewType != ViewType.None)
                {
                    nodes.Add(new W.View() { Val = (DocumentFormat.OpenXml.Wordprocessing.ViewValues)(view.ViewType) });
                }
                // One zoom element carries the preset type, the percent, or both. For example,
                // Zoom 150 with no preset gives only Percent "150%".
                if (view.HasDirectZoom || view.HasDirectZoomType)
                {
                    Zoom zoomXml = new Zoom();
                    if (view.HasDirectZoomType)
                    {
                        zoomXml.Val = (DocumentFormat.OpenXml.Wordprocessing.PresetZoomValues)(view.ZoomType);
                    }
                    if (view.HasDirectZoom)
                    {
                        zoomXml.Percent = string.Format("{0}%", view.Zoom);
                    }

                    nodes.Add(zoomXml);
                }
            }

            // HyphenationOptions
            if (settings.HasHyphenation)
            {
                var ho = settings.HyphenationOptions;
                if (ho.AutoHyphenation)
                {
                    nodes.Add(new AutoHyphenation());
                }
                // Zero writes no element, so no limit is recorded. Any other value is narrowed to
                // ushort.
                if (ho.ConsecutiveHyphensLimit != 0)
                {
                    nodes.Add(new ConsecutiveHyphenLimit()
                    {
                        Val = (ushort)ho.ConsecutiveHyphensLimit
                    });
                }
                if (!ho.HyphenateCaps)
                {
                    nodes.Add(new DoNotHyphenateCaps());
                }
                // 360 / 20 gives 18 points, the value treated as the default zone, and only other
                // values are written. The comparison is an exact floating-point equality.
                // InvariantCulture keeps the decimal separator a period whatever the thread
                // culture is.
                if (ho.HyphenationZone != 360d / 20)
                {
                    nodes.Add(new HyphenationZone()
                    {
                        Val = PointsToTwips(ho.HyphenationZone).ToString(CultureInfo.InvariantCulture)
                    });
                }
            }

            // EastAsianTypography
            if (settings.HasEastAsianTypography)
            {
                var ea = settings.EastAsianTypography;
                // CharacterSpacingControl is written whenever East Asian typography data exists,
                // using the same numeric-value cast as the view type.
                nodes.Add(new CharacterSpacingControl()
                {
                    Val = (DocumentFormat.OpenXml.Wordprocessing.CharacterSpacingValues)(ea.JustificationMode)
                });
                if (!ea.KerningByAlgorithm)
                {
                    nodes.Add(new NoPunctuationKerning());
                }
                if (ea.StrictFirstAndLastChars)
                {
                    nodes.Add(new StrictFirstAndLastChars());
                }
                // The kinsoku character list is written only when both its text and its language
                // are present. Either alone is dropped.
                if (ea.NoLineBreakAfter != null && ea.NoLineBreakAfterLanguage != null)
                {
                    nodes.Add(new NoLineBreaksAfterKinsoku()
                    {
                        Language = ea.NoLineBreakAfterLanguage,
                        Val = ea.NoLineBreakAfter
                    });
                }
                if (ea.NoLineBreakBefore != null && ea.NoLineBreakBeforeLanguage != null)
                {
                    nodes.Add(new NoLineBreaksBeforeKinsoku()
                    {
                        Language = ea.NoLineBreakBeforeLanguage,
                        Val = ea.NoLineBreakBefore
                    });
                }
            }

            if (settings.HasDocumentProtection)
            {
                // AddProtectionElements appends its elements directly to the shared list, so they
                // are sorted with everything else.
                AddProtectionElements(nodes, settings.DocumentProtection);
            }

            //Compatibilityは常に必須
            nodes.Add(BuildCompatibility(settings.CompatibilityOptions));

            // The color scheme mapping, theme font languages and math properties are added
            // unconditionally, like compatibility.
            nodes.Add(CreateColorSchemeMapping(settings));

            nodes.Add(CreateThemeFontLanguages(settings));

            nodes.Add(CreateMathProperties(settings.OMathOptions));

            // Elements were added in code order, not schema order. Sorting with SchemaOrderRules
            // puts the sequence, including preserved unparsed elements, into the order the
            // settings schema expects before it is appended.
            nodes.Sort(new ElementComparer(new SchemaOrderRules()));
            part.Settings.Append(nodes);
            part.Settings.Save();

            return part;
        }

        /// <summary>
        /// Resolves the attachedTemplate relationship id on currentPart and copies its target into
        /// AttachedTemplate and its id into CachedName. WriteAttachedTemplate can then re-create
        /// the relationship under the same id.
        /// </summary>
        private void ReadAttachedTemplate(AttachedTemplate at, Docs.Word.Settings setting)
        {
            if (at == null)
            {
                return;
            }

            // A template element without an r:id leaves the settings untouched.
            var r_id = at.Id;

            if (r_id == null)
            {
                return;
            }

            try
            {
                var rel = currentPart.GetExternalRelationship(r_id.Value);
                setting.AttachedTemplate = rel.Uri;
                setting.CachedName = rel.Id;
                // Removing the relationship from externalRelationships marks it as handled by this
                // method, so it is not carried over a second time as a generic external link.
                externalRelationships.Remove(rel);
            }
            catch
            {
                // 外部リンクが見つからなかった場合は無視
            }
        }

        /// <summary>
        /// Returns null when there is no template. Otherwise it adds an external attachedTemplate
        /// relationship to currentPart and returns an element that refers to it by id.
        /// </summary>
        private AttachedTemplate WriteAttachedTemplate(Docs.Word.Settings setting)
        {
            if (setting.AttachedTemplate == null)
            {
                return null;
            }

            ExternalRelationship rel = null;
            // Without a cached id, the package chooses a new relationship id. With one, the id
            // read earlier is reused, so an id that already exists on the part would clash.
            if (setting.CachedName == null)
            {
                rel = currentPart.AddExternalRelationship(
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/attachedTemplate", setting.AttachedTemplate);
            }
            else
            {
                rel = currentPart.AddExternalRelationship(
                        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/attachedTemplate", setting.AttachedTemplate, setting.CachedName);
            }

            var at = new AttachedTemplate();
            at.Id = rel.Id;

            return at;
        }

        /// <summary>
        /// Maps the printing type to zero, one or two settings elements. Normal writes nothing,
        /// because that is the default layout.
        /// </summary>
        private OpenXmlElement[] CreateMultiPagePrintingElements(MultiPagePrinting data)
        {
            if (data.Type == Docs.Word.MultiPagePrintingType.Normal)
            {
                return new OpenXmlElement[0];
            }

            if (data.Type == Docs.Word.MultiPagePrintingType.MirrorMargins)
            {
                return new OpenXmlElement[]
                {
                    new MirrorMargins()
                };
            }

            if (data.Type == Docs.Word.MultiPagePrintingType.TwoPagesPerSheet)
            {
                return new OpenXmlElement[]
                {
                    new W.PrintTwoOnOne()
                };
            }

            // Any type not handled above falls into the book-fold branch: BookFoldPrinting gets
            // the forward element, and every other value gets the reverse one.
            var nodes = new List<OpenXmlElement>();
            if (data.Type == Docs.Word.MultiPagePrintingType.BookFoldPrinting)
            {
                nodes.Add(new W.BookFoldPrinting());
            }
            else
            {
                nodes.Add(new W.BookFoldReversePrinting());
            }

            // Zero sheets per booklet writes no sheet count. Otherwise the count is narrowed to
            // short.
            if (data.SheetsPerBooklet != 0)
            {
                nodes.Add(new W.BookFoldPrintingSheets()
                {
                    Val = (short)data.SheetsPerBooklet
                });
            }

            return nodes.ToArray();
        }
        /// <summary>
        /// Options first return to their defaults, so settings missing from the XML, or a null
        /// compatibility element, do not keep values from an earlier load.
        /// </summary>
        private void LoadCompatibility(Compatibility sdkComp, CompatibilityOptions options)
        {
            options.ResetDefaults();

            if (sdkComp == null)
            {
                return;
            }

            // Each child element is handed to ReadCompatibilityElement, which updates options one
            // setting at a time in document order.
            foreach (var setting in sdkComp.Elements())
            {
                ReadCompatibilityElement(setting, options);
            }
        }
        #endregion
    }
}
