/*
 * Turns a sequence of rendered report pages into a PDF document and writes it to a stream or a
 * file, signing it when a certificate is configured. The public Export overloads create one shared
 * resource dictionary and call the private Export to build the document in memory. They then
 * either save the document or pass it to Sign, and they dispose every collected resource in a
 * finally block. The private Export configures the document from the settings and creates one PDF
 * page per input page. It draws each page through a canvas renderer whose callbacks build the
 * tagged structure tree, add link annotations and defer input fields; afterwards it adds outlines,
 * named destinations and font embedding choices. The remaining helpers map settings enums to
 * library values and draw watermarks and signature stamps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Threading;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Export.Pdf.Section.Forms;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.MarkedContent;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Text;
using ImageFormat = GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Drawing.Core;
using DocumentPage = GrapeCity.QuaveRen.Document.Section.Page;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using TextAlignment = GrapeCity.Documents.Text.TextAlignment;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Section
{
    using Page = GrapeCity.Documents.Pdf.Page;

    /// <summary>
    /// Pdf export.
    /// </summary>
    public sealed class PdfExport
    {
        /// <summary>
        /// Key passed to the document constructor in CreatePdfDocument and applied to every bitmap
        /// loaded in ToGcImage.
        /// </summary>
        internal const string LicenseKey = "<license-key>";
        /// <summary>
        /// Title used for PDF/UA output when the settings give neither a title nor an application
        /// name.
        /// </summary>
        private const string DefaultUaTitle = "QuaveRen Pdf Export";

        /// <summary>
        /// Line-breaking choice read from ExportSettings by the two-argument constructor and handed
        /// to every page renderer. The parameterless constructor never assigns it, so it keeps its
        /// default value there.
        /// </summary>
        private readonly LineBreakingAlgorithm _lineBreaking;

        /// <summary>
        /// ExportSettings.
        /// </summary>
        public struct ExportSettings
        {
            /// <summary>
            /// Settings for line breaking.
            /// </summary>
            public LineBreakingAlgorithm LineBreaking;
        }

        /// <summary>
        /// Creates pdf export.
        /// </summary>
        [Obsolete("Please don't forget to specify word breaking")]
        public PdfExport()
        {
        }

        /// <summary>
        /// Creates pdf export.
        /// </summary>
        /// <param name="fonts">Fonts factory.</param>
        /// <param name="settings">Export settings.</param>
        public PdfExport(IDocumentFontsFactory fonts, ExportSettings settings)
        {
            Fonts = fonts;
            _lineBreaking = settings.LineBreaking;
        }

        /// <summary>
        /// Fonts factory.
        /// </summary>
        public IDocumentFontsFactory Fonts { get; set; }

        /// <summary>
        /// Exports pdf with default fonts providing.
        /// </summary>
        /// <param name="pages">Pages to export.</param>
        /// <param name="bookmarks">Document level.</param>
        /// <param name="pagesMap">The pagesMap.</param>
        /// <param name="stream">Target stream.</param>
        /// <param name="settings">Pdf settings.</param>
        public void Export(IEnumerable<DocumentPage> pages, BookmarksCollection bookmarks, IDictionary<int, int> pagesMap, Stream stream, PdfSettings settings = null)
        {
            // Collects the disposable objects that renderers create, keyed by an int, across all
            // pages. Disposal waits for the finally block, after Save or Sign has run, so these
            // objects stay alive while the document is written.
            var resources = new Dictionary<int, IDisposable>();

            try
            {
                // A null settings argument becomes a default PdfSettings, so the rest of the
                // export never sees null settings.
                settings = settings ?? new PdfSettings();
                var pdf = Export(pages, bookmarks, pagesMap, resources, settings);
                // A configured certificate switches output to signing. Sign writes the signed
                // document to the stream itself, so Save is not called in that branch.
                if (settings.Signature.Certificate != null)
                {
                    Sign(pdf, settings, stream);
                }
                else
                {
                    pdf.Save(stream);
                }
            }
            finally
            {
                // Runs whether building, saving or signing succeeded or threw, so renderer
                // resources are released on every path.
                foreach (var disposable in resources.Values)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Exports pdf with default fonts providing.
        /// </summary>
        /// <param name="pages">Pages to export.</param>
        /// <param name="bookmarks">Document level.</param>
        /// <param name="pagesMap">The pagesMap.</param>
        /// <param name="path">Target path.</param>
        /// <param name="settings">Pdf settings.</param>
        public void Export(IEnumerable<DocumentPage> pages, BookmarksCollection bookmarks, IDictionary<int, int> pagesMap, string path, PdfSettings settings = null)
        {
            // Same flow as the stream overload; only the output target differs.
            var resources = new Dictionary<int, IDisposable>();

            try
            {
                settings = settings ?? new PdfSettings();
                var pdf = Export(pages, bookmarks, pagesMap, resources, settings);
                if (settings.Signature.Certificate != null)
                {
                    // Signing writes through a stream, so the file is opened here, created or
                    // overwritten, with FileShare.Read letting other processes read it meanwhile.
                    using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        Sign(pdf, settings, stream);
                    }
                }
                else
                {
                    pdf.Save(path);
                }
            }
            finally
            {
                foreach (var disposable in resources.Values)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a signature field from the stamp settings, adds it to the document's AcroForm and
        /// signs the document into the output stream. The field has to be attached to the
        /// properties before doc.Sign runs. For PDF/A-1 versions the stamp image is made opaque.
        /// </summary>
        private void Sign(EldeRaDocument doc, PdfSettings settings, Stream output)
        {
            var signatureField = CreateSignatureField(doc, settings.Signature.Stamp,
                settings.Version == PdfVersion.PDFA1a || settings.Version == PdfVersion.PDFA1b);
            doc.AcroForm.Fields.Add(signatureField);
            var properties = CreateSignatureProperties(settings.Signature);
            properties.SignatureField = signatureField;
            doc.Sign(properties, output);
        }

        /// <summary>
        /// Builds the whole document in memory: it configures the document, renders each input page
        /// in order, then writes outlines and named destinations once every page exists, because
        /// destinations index into doc.Pages. Renderer resources go into the caller's dictionary,
        /// and the caller disposes them.
        /// </summary>
        private EldeRaDocument Export(IEnumerable<DocumentPage> pages, BookmarksCollection bookmarks, IDictionary<int, int> pagesMap, IDictionary<int, IDisposable> resources, PdfSettings settings)
        {
            var version = settings.Version;
            // Tagged output is used for PDF/A-1a, 2a, 2u, 3a, 3u and PDF/UA-1. PDF/A-1b, 2b, 3b
            // and the plain PDF versions are exported untagged.
            bool isTagged = version == PdfVersion.PDFA1a || version == PdfVersion.PDFA2a ||
                            version == PdfVersion.PDFA2u ||
                            version == PdfVersion.PDFA3a || version == PdfVersion.PDFA3u ||
                            version == PdfVersion.PDFUA1;
            var doc = CreatePdfDocument(settings, isTagged);
            var pdfA1 = version == PdfVersion.PDFA1a || version == PdfVersion.PDFA1b;
            // Compares by the numeric order of PdfVersion members, so every member declared at or
            // after PDFA2a qualifies, minus PDF/A-1. It only matters for tagged pages, where it
            // switches tab order to structure order.
            bool applyInputFieldsWorkaround = version >= PdfVersion.PDFA2a && !pdfA1;
            bool pdf20 = version == PdfVersion.Pdf20;

            StructElement documentStruct = null;
            if (isTagged)
            {
                // Root of the structure tree. Each page gets a child element under it, and
                // sections and controls nest beneath their page.
                documentStruct = new StructElement("Document") { Title = "Document" };
                doc.StructTreeRoot.Children.Add(documentStruct);
                // Custom structure types used later are role-mapped to standard ones, e.g. a Label
                // control becomes Caption, a Shape becomes Art, and Textbox and Checkbox become P.
                doc.StructTreeRoot.RoleMap.Add("Page", "Part");
                doc.StructTreeRoot.RoleMap.Add("Section", "Sect");
                doc.StructTreeRoot.RoleMap.Add(ControlType.Label.ToString(), "Caption");
                doc.StructTreeRoot.RoleMap.Add(ControlType.Shape.ToString(), "Art");
                doc.StructTreeRoot.RoleMap.Add(ControlType.Textbox.ToString(), "P");
                doc.StructTreeRoot.RoleMap.Add(ControlType.Checkbox.ToString(), "P");
            }

            // Evaluated once for the whole document. It only decides whether the evaluation
            // watermark is drawn on unlicensed runs.
            var hasWatermark = HasWatermark(settings);

            #region Bookmarks

            // Bookmark-to-key and key-to-bookmark maps shared by link handling and
            // ExportBookmarks. A bookmark reached both by a toc link and through the outline
            // therefore gets exactly one named destination.
            var bmKeys = new Dictionary<Bookmark, string>();
            var bmDestinations = new Dictionary<string, Bookmark>();

            #endregion

            // Incremented only in tagged mode. It numbers page structure elements and watermark
            // element names.
            var pageIndex = 0;
            // A single field exporter serves all pages, so deferred input fields from every page
            // go through the same instance.
            var inputProc = new InputFieldExporter(doc, Fonts);

            // Maps SVG markup to a synthetic key. The map lives outside the page loop, so
            // identical SVG content gets the same InnerKey on every page.
            var svgData = new Dictionary<string, int>();
            foreach (var page in pages)
            {
                // Marked-content ids restart at zero for each page, since an MCID is scoped to the
                // page whose content stream uses it.
                var mcid = 0;
                var pdfPage = doc.NewPage();
                // PDF 2.0 pages tab through annotations in widget order.
                if (pdf20)
                {
                    pdfPage.AnnotationsTabsOrder = AnnotationsTabsOrder.WidgetOrder;
                }

                pdfPage.Landscape = page.Orientation == PageOrientation.Landscape;
                // Page sizes arrive in inches; multiplying by 72 gives points, e.g. 8.5 x 11
                // inches becomes 612 x 792 points.
                pdfPage.Size = new SizeF(page.Size.Width * 72f, page.Size.Height * 72f);
                // Called before any content is rendered, so the settings watermark annotation
                // comes first in the page's annotation list.
                AddWatermark(settings, pdfPage);

                StructElement pageStruct = null;
                if (isTagged)
                {
                    // Page element names are 1-based, e.g. the first page is named Page1.
                    var name = "Page" + (pageIndex + 1);
                    pageIndex++;
                    pageStruct = CreateStructElement(pdfPage, "Page", name, new RectangleF(PointF.Empty, pdfPage.Size), name);
                    documentStruct.Children.Add(pageStruct);
                    if (applyInputFieldsWorkaround)
                    {
                        pdfPage.AnnotationsTabsOrder = AnnotationsTabsOrder.StructureOrder;
                    }
                }

                // Structure element that new content attaches to. Sections and controls push and
                // pop it as the renderer reports their start and end markers.
                StructElement currentParent = pageStruct;
                using (var gr = pdfPage.Graphics)
                {
                    void OnLink(string link, RectangleF bounds)
                    {
                        // Adds the annotation to the page. In tagged mode it also wraps the
                        // annotation in a Link element and attaches that element to the parent of
                        // the current structure element, so the link sits beside the content being
                        // drawn.
                        void AddAndCopyLink(LinkAnnotation annotation, string name1, string destination)
                        {
                            pdfPage.Annotations.Add(annotation);
                            if (isTagged)
                            {
                                var linkContent = CreateStructElement(pdfPage, "Link", name1, bounds, link);
                                linkContent.ContentItems.Add(new ObjrContentItemLink(annotation));
                                currentParent.Parent.Children.Add(linkContent);
                            }
                        }

                        // Case-insensitive prefix test; anything without the prefix, including
                        // relative paths, is treated as a URI.
                        if (!link.StartsWith("toc://", StringComparison.InvariantCultureIgnoreCase))
                        {
                            Action<LinkAnnotation, string, string> addFunc = AddAndCopyLink;
                            link = EncodeUrl(link);
                            // PDF 1.1 annotations get no flags; every later version marks them
                            // printable.
                            addFunc.Invoke(new LinkAnnotation(bounds, new ActionURI(link))
                            {
                                Flags = settings.Version == PdfVersion.Pdf11
                                    ? AnnotationFlags.None
                                    : AnnotationFlags.Print
                            }, link, null);
                            return;
                        }

                        if (bookmarks == null)
                            return;


                        var strBookmark = link.Remove(0, "toc://".Length);
                        var bookmark = bookmarks
                            .Cast<Bookmark>()
                            .FirstOrDefault(bm => bm?.Label == strBookmark);
                        if (bookmark == null)
                            return;

                        //search destination
                        if (!bmKeys.TryGetValue(bookmark, out var namedDestination))
                        {
                            // On the first reference the key is allocated and the bookmark
                            // recorded, so its destination is written after all pages exist.
                            namedDestination = BuildBookmarkKey(bmDestinations, bookmark);
                            bmKeys[bookmark] = namedDestination;
                        }

                        Action<LinkAnnotation, string, string> addRefFunc = AddAndCopyLink;
                        addRefFunc.Invoke(new LinkAnnotation(bounds, new DestinationRef(namedDestination))
                        {
                            Flags = settings.Version == PdfVersion.Pdf11
                                ? AnnotationFlags.None
                                : AnnotationFlags.Print
                        }, strBookmark, namedDestination);
                    }

                    // A new renderer per page, drawing onto this page's graphics. The resources it
                    // creates go into the shared dictionary that the public Export disposes.
                    var renderer = new GcCanvasItemRenderer(gr, Fonts, new GcCanvasItemRenderer.RendererSettings()
                    {
                        Resources = resources,
                        OnLink = OnLink,
                        LineBreaking = _lineBreaking
                    })
                    {
                        // Font style emulation, ideographic variation sequences and
                        // end-user-defined characters are enabled only when licensed.
                        UseHyperLinkSettings = false,
                        FontStyleEmulation = LicenseChecker.IsLicensed,
                        AllowIvs = LicenseChecker.IsLicensed,
                        WithEudc = LicenseChecker.IsLicensed
                    };
                    // PDF/A-1 forbids transparency, so images are flattened to opaque for those
                    // two versions.
                    renderer.ConvertToOpaque = settings.Version == PdfVersion.PDFA1a || settings.Version == PdfVersion.PDFA1b;

                    // True between a ControlInfo and its ControlInfoEnd. Inside a control,
                    // everything drawn shares the single marked-content sequence opened when the
                    // control starts.
                    var insideControl = false;
                    // Created on the first input field. It is keyed by tab index so that fields
                    // can be added to the page in tab order after rendering.
                    IDictionary<int, List<KeyValuePair<InputFieldItem, RenderState>>> inputFields = null;
                    int currentTabIndex = 0;
                    // Runs before each canvas item. It returns true for items this callback
                    // handles completely, namely tab-index markers and input fields, which are
                    // added after rendering. All other items return false, including the
                    // structural markers, which only move the current structure element.
                    renderer.BeforeItemStart = (item, state) =>
                    {
                        if (isTagged)
                        {
                            // Falls back to the page element if an earlier pop left no current
                            // parent.
                            if (currentParent == null)
                            {
                                currentParent = pageStruct;
                            }

                            if (item is SectionInfo sectionInfo)
                            {
                                // A named section uses its own name; an unnamed one falls back to
                                // the name of its section type.
                                var structElementName = !string.IsNullOrEmpty(sectionInfo.Name) ?
                                    sectionInfo.Name : sectionInfo.SectionType.ToString();

                                var structElement = CreateStructElement(pdfPage, "Section", structElementName, RectangleF.Empty, structElementName);
                                currentParent.Children.Add(structElement);
                                currentParent = structElement;
                                return false;
                            }

                            if (item is SectionInfoEnd)
                            {
                                // Pops back to the element that was current before the matching
                                // section started.
                                currentParent = currentParent.Parent;
                                return false;
                            }

                            if (item is ControlInfo controlInfo)
                            {
                                // The control opens a marked-content sequence inside
                                // CreateControlElement that stays open until ControlInfoEnd, so
                                // every item drawn for the control shares the current mcid.
                                insideControl = true;
                                var structElement = CreateControlElement(pdfPage, renderer, controlInfo, mcid);
                                currentParent.Children.Add(structElement);
                                currentParent = structElement;
                                return false;
                            }

                            if (item is ControlInfoEnd)
                            {
                                insideControl = false;
                                // Closes the control's sequence, links its mcid to the control
                                // element, then advances the id and pops back to the parent.
                                pdfPage.Graphics.EndMarkedContent();
                                currentParent.ContentItems.Add(new McidContentItemLink(mcid));
                                mcid++;
                                currentParent = currentParent.Parent;
                                return false;
                            }

                            if (!insideControl)
                            {
                                // Outside controls each item gets its own Figure sequence.
                                // OnItemEnd closes it, links it to the current parent and advances
                                // the mcid.
                                pdfPage.Graphics.BeginMarkedContent(new TagMcid("Figure", mcid));
                            }
                        }

                        if (LicenseChecker.IsLicensed)
                        {
                            if (item is InputFieldTabIndexItem inputFieldTabIndexItem)
                            {
                                // A tab-index marker sets the index that groups the input fields
                                // following it.
                                currentTabIndex = inputFieldTabIndexItem.TabIndex;
                                return true;
                            }

                            if (item is InputFieldItem inputFieldItem)
                            {
                                if (inputFields == null)
                                {
                                    inputFields = new Dictionary<int, List<KeyValuePair<InputFieldItem, RenderState>>>();
                                }

                                List<KeyValuePair<InputFieldItem, RenderState>> inputFieldItemsList = null;
                                if (!inputFields.ContainsKey(currentTabIndex))
                                {
                                    inputFields[currentTabIndex] = inputFieldItemsList = new List<KeyValuePair<InputFieldItem, RenderState>>();
                                }
                                else
                                {
                                    inputFieldItemsList = inputFields[currentTabIndex];
                                }

                                // The state is cloned so that the deferred field keeps the values
                                // it had at this item, unaffected by later changes to the
                                // renderer's state object.
                                inputFieldItemsList.Add(new KeyValuePair<InputFieldItem, RenderState>(inputFieldItem, state.Clone()));
                                return true;
                            }
                        }

                        if (item is SVG svg)
                        {
                            if (!svgData.TryGetValue(svg.SvgData, out var id))
                            {
                                // Each distinct piece of SVG markup gets a key counting down from
                                // int.MaxValue, e.g. the first distinct SVG gets 2147483647 and
                                // the second 2147483646.
                                svgData[svg.SvgData] = id = int.MaxValue - svgData.Count;
                            }

                            svg.InnerKey = id;
                        }

                        return false;
                    };

                    if (isTagged)
                    {
                        // Installed only for tagged output, because it closes marked content that
                        // BeforeItemStart opens only in that mode.
                        renderer.OnItemEnd = item =>
                        {
                            // Structural markers open or close their own sequences in
                            // BeforeItemStart, so nothing is closed here for them.
                            if (item is SectionInfo || item is SectionInfoEnd
                                || item is ControlInfo || item is ControlInfoEnd)
                            {
                                return;
                            }
                            if (!insideControl)
                            {
                                pdfPage.Graphics.EndMarkedContent();
                                if (currentParent == null)
                                {
                                    currentParent = pageStruct;
                                }

                                currentParent.ContentItems.Add(new McidContentItemLink(mcid));
                                mcid++;
                            }
                        };
                    }

                    // Drives both callbacks. When it returns, the page's structure elements and
                    // deferred input fields are complete.
                    page.Render(renderer);
                    // Resets the insertion point so that the evaluation watermark element attaches
                    // to the page element.
                    currentParent = pageStruct;

                    if (inputFields != null)
                    {
                        // Sorting the keys adds fields in ascending tab index; within one index,
                        // fields keep the order in which they were rendered.
                        var keys = new List<int>(inputFields.Keys);
                        keys.Sort();
                        foreach (var key in keys)
                           foreach (var field in inputFields[key])
                               inputProc.AddInputToPage(field.Key, field.Value, pdfPage);
                    }

                    // The evaluation watermark appears only on unlicensed runs whose settings use
                    // a feature that HasWatermark reports.
                    if (hasWatermark && !LicenseChecker.IsLicensed)
                    {
                        RenderWatermark(pdfPage, pageStruct, isTagged, pageIndex, mcid);
                    }
                }
            }

            // Outlines are built after all pages, so every key they create is in bmDestinations
            // before the destinations are written.
            if (bookmarks != null)
            {
                ExportBookmarks(bookmarks, doc, bmKeys, bmDestinations);
            }

            // Each named key becomes a destination on its bookmark's page, and pageIndex is reused
            // as the target index. When pagesMap has an entry for the page number, that entry is
            // the 0-based index; otherwise the number is treated as 1-based, e.g. page 3 becomes
            // index 2.
            foreach (var kvp in bmDestinations)
            {
                var bm = kvp.Value;
                if (pagesMap == null || !pagesMap.TryGetValue(bm.PageNumber, out pageIndex))
                {
                    pageIndex = bm.PageNumber - 1;
                }

                // XYZ destinations measure from the bottom of the page, so the offset in inches is
                // converted to points and subtracted from the page height, e.g. a 792 pt page with
                // a 1 inch offset gives 720.
                doc.NamedDestinations.Add(kvp.Key,
                    new DestinationXYZ(pageIndex, doc.Pages[pageIndex].Size.Height - bm.Offset * 72f));
            }

            // Font exclusions apply only to licensed output that is neither PDF/A nor PDF/UA,
            // since those standards require embedded fonts.
            if (!IsPdfAorUA(settings.Version) && LicenseChecker.IsLicensed)
            {
                ApplyFontsEmbedding(doc, settings);
            }

            return doc;
        }

        /// <summary>
        /// Adds the text watermark from the settings as a locked annotation covering the whole
        /// page. Its own appearance stream draws the text rotated about the page center. It returns
        /// early when no watermark text is set.
        /// </summary>
        private void AddWatermark(PdfSettings settings, Page page)
        {
            if (string.IsNullOrEmpty(settings?.Watermark.Text))
                return;

            var rectangleWatermark = new RectangleF(PointF.Empty, page.Size);
            var format = new TextFormat
            {
                ForeColor = settings.Watermark.Color,
                FontSize = settings.Watermark.FontSize,
                FontBold = settings.Watermark.FontStyle.HasFlag(FontStyle.Bold),
                Underline = settings.Watermark.FontStyle.HasFlag(FontStyle.Underline),
                Strikethrough = settings.Watermark.FontStyle.HasFlag(FontStyle.Strikeout),
                FontItalic = settings.Watermark.FontStyle.HasFlag(FontStyle.Italic)
            };
            // The first font the factory resolves is used. If none resolves, only the font name is
            // set and the layout below keeps default font fallback.
            var fontsCandidate = Fonts.GetFonts(new Font(settings.Watermark.FontName, settings.Watermark.FontSize, settings.Watermark.FontStyle));
            if (fontsCandidate.Count > 0)
            {
                format.Font = fontsCandidate[0];
            }
            else
            {
                format.FontName = settings.Watermark.FontName;
            }

            var watermark = new WatermarkAnnotation
            {
                Name = "Watermark",
                Contents = settings.Watermark.Text,
                Text = settings.Watermark.Text,
                TextFormat = format,
                Rect = rectangleWatermark,
                LockedContents = true,
                Locked = true
            };

            if (settings.Watermark.PrintOnly)
            {
                // Print plus NoView makes the watermark appear on paper only, not on screen.
                watermark.Flags = AnnotationFlags.Print | AnnotationFlags.NoView;
            }

            page.Annotations.Add(watermark);

            // Rotation angle is 2π minus the angle in radians, e.g. 45 degrees gives 2π − π/4, the
            // same turn as −45 degrees, around the page center.
            var matrix = Matrix3x2.CreateRotation((float)(2 * Math.PI - settings.Watermark.Angle * Math.PI / 180),
                new System.Numerics.Vector2(page.Size.Width / 2, page.Size.Height / 2));
            var formXObject = watermark.CreateAppearanceContentStream();
            var gr = formXObject.Graphics;
            var layout = new TextLayout(formXObject.Graphics.Resolution)
            {
                FontCollection = fontsCandidate,
                ParagraphAlignment = ParagraphAlignment.Center,
                TextAlignment = TextAlignment.Center,
                MaxWidth = rectangleWatermark.Width,
                MaxHeight = rectangleWatermark.Height,
                FontFallbackScope = fontsCandidate.Count > 0 ? FontFallbackScope.FontCollectionOnly : FontFallbackScope.Default
            };
            layout.Append(watermark.Text, watermark.TextFormat);
            layout.PerformLayout(false);
            // The previous transform is restored after drawing, so only the watermark text is
            // rotated.
            var transformOld = gr.Transform;
            gr.Transform = matrix;
            gr.DrawTextLayout(layout, PointF.Empty);
            gr.Transform = transformOld;

            // Makes the rotated drawing the annotation's normal appearance.
            watermark.AppearanceStreams.Normal.Default = formXObject;
        }

        /// <summary>
        /// True for every PDF/A level listed and for PDF/UA-1.
        /// </summary>
        private static bool IsPdfAorUA(PdfVersion version)
        {
            return version is
                PdfVersion.PDFA1a or 
                PdfVersion.PDFA1b or 
                PdfVersion.PDFA2a or 
                PdfVersion.PDFA2u or 
                PdfVersion.PDFA2b or 
                PdfVersion.PDFA3a or 
                PdfVersion.PDFA3u or 
                PdfVersion.PDFA3b or 
                PdfVersion.PDFUA1;
        }

        /// <summary>
        /// Returns the link unchanged when Uri cannot parse it as absolute or relative. Otherwise
        /// it takes the Uri's string form and escapes it unless the Uri reports the input as
        /// already escaped by the user.
        /// </summary>
        private static string EncodeUrl(string link)
        {
            if (!Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out var uri))
            {
                return link;
            }
            var encodedLink = uri.ToString();
            if (!uri.UserEscaped)
            {
                encodedLink = Uri.EscapeUriString(encodedLink);
            }
            return encodedLink;
        }

        /// <summary>
        /// Builds the outline tree from backslash-separated labels. Each segment before the last
        /// finds or creates an intermediate node, and the last segment becomes a leaf pointing at
        /// the bookmark's named destination. E.g. A\B\C creates A and B if missing and adds C under
        /// B. If the last segment matches an existing node at that level, no leaf is added for that
        /// bookmark.
        /// </summary>
        private static void ExportBookmarks(BookmarksCollection bookmarks, EldeRaDocument pdf, Dictionary<Bookmark, string> bmKeys, Dictionary<string, Bookmark> bmDestinations)
        {
            foreach (var bookmark in bookmarks.Cast<Bookmark>())
            {
                OutlineNodeCollection collection = pdf.Outlines;
                var names = bookmark.Label.Split('\\');
                for (var i = 0; i < names.Length; i++)
                {
                    var name = names[i];
                    // Titles match exactly, and only within the current level.
                    var node = collection.Cast<OutlineNode>().FirstOrDefault(n => n.Title == name);
                    if (node != null)
                    {
                        collection = node.Children;
                    }
                    else
                    if (i < names.Length - 1)
                    {
                        node = new OutlineNode(name);
                        collection.Add(node);
                        collection = node.Children;
                    }
                    else
                    {
                        if (!bmKeys.TryGetValue(bookmark, out var bmKey))
                        {
                            bmKey = BuildBookmarkKey(bmDestinations, bookmark);
                            bmKeys[bookmark] = bmKey;
                        }

                        node = new OutlineNode(name, new DestinationRef(bmKey), false);
                        collection.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first unused key of the form bookmark_N, starting at N = 1, registers the
        /// bookmark under it and returns it. E.g. with bookmark_1 and bookmark_2 already taken it
        /// returns bookmark_3.
        /// </summary>
        private static string BuildBookmarkKey(Dictionary<string, Bookmark> bookmarks, Bookmark bookmark)
        {
            string key;
            var baseKey = "bookmark";
            var i = 1;
            do
            {
                key = baseKey + "_" + i++;
            } while (bookmarks.ContainsKey(key));
            bookmarks[key] = bookmark;
            return key;
        }

        /// <summary>
        /// Turns embedding off for fonts listed in NeverEmbedFonts, split on commas and semicolons,
        /// and an asterisk entry disables embedding for every font. Entries are not trimmed, so
        /// names must equal a family name exactly, e.g. "Arial, Tahoma" yields "Arial" and "
        /// Tahoma".
        /// </summary>
        private void ApplyFontsEmbedding(EldeRaDocument pdf, PdfSettings settings)
        {
            var fontsNames = settings.NeverEmbedFonts.Split(',', ';').ToArray();
            if (fontsNames.Length > 0)
            {
                if (fontsNames.Contains("*"))
                {
                    foreach (var fh in pdf.FontHandlers)
                    {
                        fh.EmbedMode = FontEmbedMode.NotEmbed;
                    }
                }
                else
                {
                    foreach (var fh in pdf.FontHandlers)
                    {
                        if (fontsNames.Contains(fh.Font.FontFamilyName))
                        {
                            fh.EmbedMode = FontEmbedMode.NotEmbed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the evaluation message into the page content, rotated about the page center. In
        /// tagged mode it wraps the drawing in its own Textbox element and marked-content sequence,
        /// using the next free mcid for the page.
        /// </summary>
        private void RenderWatermark(Page pdfPage, StructElement pageStruct, bool isTagged, int pageIndex, int mcid)
        {
            StructElement watermark = null;
            if (isTagged)
            {
                watermark = CreateStructElement(pdfPage, ControlType.Textbox.ToString(), "Watermark" + pageIndex, new RectangleF(PointF.Empty, pdfPage.Size), "Watermark");
                pageStruct.Children.Add(watermark);
                pdfPage.Graphics.BeginMarkedContent(new TagMcid(ControlType.Textbox.ToString(), mcid));
            }

            // Rotation by −π/4 radians, i.e. −45 degrees, around the page center.
            pdfPage.Graphics.Transform = Matrix3x2.CreateRotation(-(float)Math.PI / 4, new System.Numerics.Vector2(pdfPage.Size.Width / 2, pdfPage.Size.Height / 2));

            var wmFormat = new TextFormat
            {
                FontSize = 20f,
                FontSizeInGraphicUnits = false,
                ForeColor = Color.Black
            };

            // Fonts can be null after the parameterless constructor, so the lookup is null-guarded
            // and the evaluation family name serves as fallback.
            FontCollection fontsCandidate = Fonts?.GetFonts(new Font(LicenseChecker.EvaluationFontFamily, 20f));

            if (fontsCandidate != null && fontsCandidate.Count > 0)
            {
                wmFormat.Font = fontsCandidate[0];
            }
            else
            {
                wmFormat.FontName = LicenseChecker.EvaluationFontFamily;
            }

            var wmLayout = new TextLayout(pdfPage.Graphics.Resolution)
            {
                FontCollection = fontsCandidate,
                ParagraphAlignment = ParagraphAlignment.Center,
                TextAlignment = TextAlignment.Center,
                WrapMode = WrapMode.NoWrap,
                MaxWidth = pdfPage.Size.Width,
                MaxHeight = pdfPage.Size.Height,
            };

            if (Fonts != null)
            {
                wmLayout.FontFallbackScope = Fonts.Scope;
            }

            wmLayout.Append(LicenseChecker.EvaluationMessage, wmFormat);
            pdfPage.Graphics.DrawTextLayout(wmLayout, PointF.Empty);

            if (isTagged)
            {
                pdfPage.Graphics.EndMarkedContent();
                watermark.ContentItems.Add(new McidContentItemLink(mcid));
            }
        }

        #region Document struct & Annotations

        /// <summary>
        /// Opens a marked-content sequence tagged with the control's type and returns that
        /// control's structure element; the caller closes the sequence at ControlInfoEnd. Table
        /// controls are tagged as Div, and other unmapped types are role-mapped to Figure the first
        /// time they appear. Bounds are converted from inches to points.
        /// </summary>
        private static StructElement CreateControlElement(Page pdfPage, GcCanvasItemRenderer renderer, ControlInfo control, int mcid)
        {
            var rate = 72f;
            var type = control.ControlType.ToString();
            if (type == "Table")
                type = "Div";
            else if (!pdfPage.Doc.StructTreeRoot.RoleMap.ContainsKey(type))
                pdfPage.Doc.StructTreeRoot.RoleMap.Add(type, "Figure");
            pdfPage.Graphics.BeginMarkedContent(new TagMcid(type, mcid));
            var bounds = control.Bounds;
            GetTitle(control, renderer, out var name, out var alt);
            // Alternate text joins name and description, e.g. name Logo and description Picture
            // give "Logo (Picture)".
            return CreateStructElement(pdfPage, type, name,
                new RectangleF(bounds.X * rate, bounds.Y * rate, bounds.Width * rate, bounds.Height * rate), name + " (" + alt + ")");
        }

        /// <summary>
        /// Defaults to the control's name and its type name. For pictures it scans the page's items
        /// from this control up to the first ControlInfoEnd. The first resourced item found
        /// supplies the title and description, and blank values keep the defaults.
        /// </summary>
        private static void GetTitle(ControlInfo control, GcCanvasItemRenderer renderer, out string title, out string description)
        {
            title = control.Name;
            description = control.ControlType.ToString();
            if (control.ControlType == ControlType.Picture)
            {
                foreach (var controlItem in control.Page.CanvasItemsInternal.SkipWhile(i => i != control).TakeWhile(i => !(i is ControlInfoEnd)))
                {
                    if (controlItem is ResourcedCanvasItem item)
                    {
                        title = string.IsNullOrWhiteSpace(item.Title) ? title : item.Title;
                        description = string.IsNullOrWhiteSpace(item.Desc) ? description : item.Desc;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the settings use a feature that triggers the evaluation watermark: PDF/A
        /// or UA output, signing, print presets for PDF 1.6, or for PDF 1.7 and members at or after
        /// PDFA2a, attachments, or additional metadata. The checks run in order and the first match
        /// returns true.
        /// </summary>
        private static bool HasWatermark(PdfSettings settings)
        {
            if (IsPdfAorUA(settings.Version))
            {
                return true;
            }

            if (settings.Signature.Certificate != null)
            {
                return true;
            }

            if (settings.Version == PdfVersion.Pdf16 &&
                settings.PrintPresets.PageScaling != PageScaling.None)
            {
                return true;
            }

            // Same enum-order comparison as elsewhere: PDF 1.7, or any member declared at or after
            // PDFA2a.
            if ((settings.Version == PdfVersion.Pdf17 ||
                 settings.Version >= PdfVersion.PDFA2a) &&
                (settings.PrintPresets.PageScaling != PageScaling.None ||
                 settings.PrintPresets.DuplexMode != DuplexMode.Undefined ||
                 settings.PrintPresets.NumberOfCopies != NumberOfCopies.Default ||
                 settings.PrintPresets.PaperSourceByPageSize ||
                 !string.IsNullOrEmpty(settings.PrintPresets.PrintPageRange)))
            {
                return true;
            }

            if (settings.Attachments.Count > 0)
            {
                return true;
            }

            return settings.AdditionalMetadata.Count > 0;
        }

        /// <summary>
        /// Creates a structure element bound to a page, with an attribute dictionary giving block
        /// placement and the bounding box. Alternate text is set only when non-empty.
        /// </summary>
        private static StructElement CreateStructElement(Page page, string type, string name, RectangleF rect, string alt)
        {
            var structElement = new StructElement(type)
            {
                Title = name,
                DefaultPage = page
            };
            var attr = structElement.Attrs.Add();
            attr.Attr.Set(new PdfName("0"), new PdfString("Layout"));
            attr.Attr.Set(new PdfName("Placement"), new PdfString("Block"));
            attr.Attr.Set(new PdfName("BBox"), new PdfArray(rect));
            if (!string.IsNullOrEmpty(alt))
            {
                structElement.AlternateDescription = alt;
            }
            return structElement;
        }

        #endregion

        #region PDF settings converter

        /// <summary>
        /// Creates the document and copies the settings into it: version and conformance level,
        /// titles and metadata, viewer preferences, print presets, encryption, extra metadata and
        /// attachments. PDF/UA also gets marked content, the UA flag, a displayed title and a
        /// document language; other versions mark content only when tagged.
        /// </summary>
        private static EldeRaDocument CreatePdfDocument(PdfSettings settings, bool isTagged)
        {
            var doc = new EldeRaDocument(LicenseKey)
            {
                CompressionLevel = CompressionLevel.Optimal,
                ImageOptions = {JpegQuality = settings.ImageQuality},
                FontEmbedMode = FontEmbedMode.EmbedSubset,
                PdfVersion = GetPdfVersion(settings.Version),
                ConformanceLevel = GetConformanceLevel(settings.Version)
            };

            string title;
            if (settings.Version == PdfVersion.PDFUA1)
            {
                doc.MarkInfo.Marked = true;
                doc.Metadata.PdfUa = 1;
                title = settings.Options.Title;
                // PDF/UA needs a title, so an empty title falls back to the application name and
                // then to DefaultUaTitle.
                if (string.IsNullOrEmpty(title))
                {
                    title = string.IsNullOrEmpty(settings.Options.Application) ? DefaultUaTitle : settings.Options.Application;
                }

                doc.Metadata.Title = title;
                doc.DocumentInfo.Title = title;
                doc.ViewerPreferences.DisplayDocTitle = true;

                // Language comes from the current thread culture's name, with en-US used only when
                // the culture is null.
                doc.Lang = Thread.CurrentThread.CurrentCulture?.Name ?? "en-US";
            }
            else
            {
                doc.MarkInfo.Marked = isTagged;
                doc.DocumentInfo.Title = settings.Options.Title ?? string.Empty;
                doc.ViewerPreferences.DisplayDocTitle = settings.Options.DisplayTitle;
            }

            // Printing on open is skipped for PDF/A and UA output.
            if (settings.PrintOnOpen && !IsPdfAorUA(settings.Version))
            {
                doc.OpenAction = new ActionNamed("Print");
            }

            // The chained assignment sets DocumentInfo.Author and adds the same value, empty when
            // unset, to the metadata creators.
            doc.Metadata.Creators.Add(doc.DocumentInfo.Author = settings.Options.Author ?? string.Empty);

            foreach (var keyword in ParseKeywords(settings.Options.Keywords))
            {
                doc.Metadata.Keywords.Add(keyword);
            }

            var creator = settings.Options.Application ?? string.Empty;
            // One application string fills the metadata creator tool and producer and both
            // document info fields.
            doc.Metadata.CreatorTool = doc.Metadata.Producer = doc.DocumentInfo.Creator = doc.DocumentInfo.Producer = creator;

            doc.DocumentInfo.Subject = settings.Options.Subject ?? string.Empty;

            doc.ViewerPreferences.CenterWindow = settings.Options.CenterWindow;
            doc.ViewerPreferences.FitWindow = settings.Options.FitWindow;
            doc.ViewerPreferences.HideMenubar = settings.Options.HideMenubar;
            doc.ViewerPreferences.HideToolbar = settings.Options.HideToolbar;
            doc.ViewerPreferences.HideWindowUI = settings.Options.HideWindowUI;
            doc.ViewerPreferences.PageMode = GetPageMode(settings.Options.DisplayMode);

            // PDF 1.6 gets only print scaling. PDF 1.7, 2.0 and members at or after PDFA2a also
            // get duplex, copy count, tray selection and page range. Every other version gets no
            // print presets.
            if (settings.Version == PdfVersion.Pdf16)
            {
                doc.ViewerPreferences.PrintScaling = settings.PrintPresets.PageScaling == PageScaling.None
                    ? PrintScaling.None
                    : PrintScaling.AppDefault;
            }
            else if (settings.Version >= PdfVersion.PDFA2a ||
                     settings.Version == PdfVersion.Pdf17 ||
                     settings.Version == PdfVersion.Pdf20)
            {
                // Undefined duplex leaves the preference unset; long edge maps to long edge, and
                // any other value maps to short edge.
                doc.ViewerPreferences.Duplex = settings.PrintPresets.DuplexMode == DuplexMode.Undefined
                    ? (Duplex?)null
                    : (settings.PrintPresets.DuplexMode == DuplexMode.DuplexFlipLongEdge ? Duplex.DuplexFlipLongEdge : Duplex.DuplexFlipShortEdge);
                // The enum's numeric value is used directly as the copy count.
                doc.ViewerPreferences.NumCopies = (int)settings.PrintPresets.NumberOfCopies;
                doc.ViewerPreferences.PrintScaling = settings.PrintPresets.PageScaling == PageScaling.None
                    ? PrintScaling.None
                    : PrintScaling.AppDefault;
                doc.ViewerPreferences.PickTrayByPDFSize = settings.PrintPresets.PaperSourceByPageSize;

                if (!string.IsNullOrWhiteSpace(settings.PrintPresets.PrintPageRange))
                {
                    doc.ViewerPreferences.PrintPageRange = new GrapeCity.Documents.Common.OutputRange(
                        settings.PrintPresets.PrintPageRange);
                }
            }

            if (settings.Security.Encrypt)
            {
                // All three encrypt flags copy the same setting, which is true in this branch, so
                // metadata, streams and strings are all encrypted with AES. Missing passwords
                // become empty strings.
                doc.Security.EncryptHandler = new StandardSecurityHandlerRev6
                {
                    EncryptMetadata = settings.Security.Encrypt,
                    EncryptStreams = settings.Security.Encrypt,
                    EncryptStrings = settings.Security.Encrypt,
                    EncryptionAlgorithm = EncryptionAlgorithm.AES,
                    OwnerPassword = settings.Security.OwnerPassword ?? string.Empty,
                    UserPassword = settings.Security.UserPassword ?? string.Empty,
                    PrintingPermissions = GetPrintingPermissions(settings.Security.Permissions),
                    EditingPermissions = GetEditingPermissions(settings.Security.Permissions),
                    CopyContentPermissions = GetCopyContentPermissions(settings.Security.Permissions)
                };
            }

            if (settings.AdditionalMetadata.Count > 0)
            {
                foreach (var metadata in settings.AdditionalMetadata)
                {
                    // Each entry is added under the namespace URI mapped from its enum; an
                    // unmapped enum value throws.
                    doc.Metadata.AddProperty(GetAdditionalMetadataNamespace(metadata.Namespace), metadata.Key, metadata.Value);
                }
            }

            if (settings.Attachments.Count > 0)
            {
                foreach (var attachment in settings.Attachments)
                {
                    // Each attachment is embedded from its bytes and registered in the embedded
                    // files under its name.
                    var fileContent = FileSpecification.FromEmbeddedFile(
                        EmbeddedFileStream.FromBytes(doc, attachment.Content),
                        attachment.Description);
                    fileContent.File.FileName = attachment.Name;
                    doc.EmbeddedFiles.Add(attachment.Name, fileContent);
                }
            }

            return doc;
        }

        /// <summary>
        /// Maps the namespace choice to its XMP namespace URI. Any other value throws, with its
        /// numeric value as the message.
        /// </summary>
        private static string GetAdditionalMetadataNamespace(AdditionalMetadataNamespace value)
        {
            switch (value)
            {
                case AdditionalMetadataNamespace.PurlOrg:
                    return "http://purl.org/dc/elements/1.1/";
                case AdditionalMetadataNamespace.NsAdobeComXap:
                    return "http://ns.adobe.com/xap/1.0/";
                case AdditionalMetadataNamespace.NsAdobeComPdf:
                    return "http://ns.adobe.com/pdf/1.3/";
                default:
                    throw new ArgumentException(((int)value).ToString());
            }
        }

        /// <summary>
        /// Picks the first set flag in the order full screen, outlines, thumbnails, e.g. Outlines |
        /// Thumbs gives UseOutlines. Masking with None always yields None, so any other value
        /// returns Automatic.
        /// </summary>
        private static PageMode GetPageMode(DisplayMode displayMode)
        {
            if ((displayMode & DisplayMode.FullScreen) != DisplayMode.None)
                return PageMode.FullScreen;
            if ((displayMode & DisplayMode.Outlines) != DisplayMode.None)
                return PageMode.UseOutlines;
            if ((displayMode & DisplayMode.Thumbs) != DisplayMode.None)
                return PageMode.UseThumbs;
            return (displayMode & DisplayMode.None) != DisplayMode.None ? PageMode.UseNone : PageMode.Automatic;
        }

        /// <summary>
        /// PDF/A-1 maps to 1.4, while PDF/A-2, PDF/A-3 and PDF/UA-1 map to 1.7. Unlisted values
        /// default to 1.4.
        /// </summary>
        private static string GetPdfVersion(PdfVersion pdfVersion)
        {
            string version;
            switch (pdfVersion)
            {
                case PdfVersion.Pdf11:
                    version = "1.1";
                    break;
                case PdfVersion.Pdf12:
                    version = "1.2";
                    break;
                case PdfVersion.Pdf13:
                    version = "1.3";
                    break;
                case PdfVersion.Pdf14:
                case PdfVersion.PDFA1b:
                case PdfVersion.PDFA1a:
                    version = "1.4";
                    break;
                case PdfVersion.Pdf15:
                    version = "1.5";
                    break;
                case PdfVersion.Pdf16:
                    version = "1.6";
                    break;
                case PdfVersion.Pdf17:
                case PdfVersion.PDFA2b:
                case PdfVersion.PDFA2u:
                case PdfVersion.PDFA2a:
                case PdfVersion.PDFA3b:
                case PdfVersion.PDFA3u:
                case PdfVersion.PDFA3a:
                case PdfVersion.PDFUA1:
                    version = "1.7";
                    break;
                case PdfVersion.Pdf20:
                    version = "2.0";
                    break;
                default:
                    version = "1.4";
                    break;
            }
            return version;
        }

        /// <summary>
        /// PDF/UA and the plain versions get no PDF/A conformance level.
        /// </summary>
        private static PdfAConformanceLevel GetConformanceLevel(PdfVersion pdfVersion)
        {
            PdfAConformanceLevel level;
            switch (pdfVersion)
            {
                case PdfVersion.PDFA1a:
                    level = PdfAConformanceLevel.PdfA1a;
                    break;
                case PdfVersion.PDFA1b:
                    level = PdfAConformanceLevel.PdfA1b;
                    break;
                case PdfVersion.PDFA2a:
                    level = PdfAConformanceLevel.PdfA2a;
                    break;
                case PdfVersion.PDFA2b:
                    level = PdfAConformanceLevel.PdfA2b;
                    break;
                case PdfVersion.PDFA2u:
                    level = PdfAConformanceLevel.PdfA2u;
                    break;
                case PdfVersion.PDFA3a:
                    level = PdfAConformanceLevel.PdfA3a;
                    break;
                case PdfVersion.PDFA3b:
                    level = PdfAConformanceLevel.PdfA3b;
                    break;
                case PdfVersion.PDFA3u:
                    level = PdfAConformanceLevel.PdfA3u;
                    break;
                default:
                    level = PdfAConformanceLevel.None;
                    break;
            }
            return level;
        }

        /// <summary>
        /// Copying stays enabled when either the copy or the accessible-reader permission is set.
        /// It is disabled only when both are absent.
        /// </summary>
        private static CopyContentPermissions GetCopyContentPermissions(PdfPermissions permissions)
        {
            return (permissions & PdfPermissions.AllowCopy) == PdfPermissions.None
                   && (permissions & PdfPermissions.AllowAccessibleReaders) == PdfPermissions.None ?
                CopyContentPermissions.Disabled : CopyContentPermissions.Enabled;
        }

        /// <summary>
        /// Starts disabled and ORs in one editing right per permission flag present, e.g.
        /// AllowAssembly plus AllowFillIn gives AssembleDocument | FillFieldValues.
        /// </summary>
        private static EditingPermissions GetEditingPermissions(PdfPermissions permissions)
        {
            EditingPermissions edit = EditingPermissions.Disabled;
            if ((permissions & PdfPermissions.AllowAssembly) != PdfPermissions.None)
                edit |= EditingPermissions.AssembleDocument;
            if ((permissions & PdfPermissions.AllowFillIn) != PdfPermissions.None)
                edit |= EditingPermissions.FillFieldValues;
            if ((permissions & PdfPermissions.AllowModifyAnnotations) != PdfPermissions.None)
                edit |= EditingPermissions.CreateModifyAnnotationsFillFieldValues;
            if ((permissions & PdfPermissions.AllowModifyContents) != PdfPermissions.None)
                edit |= EditingPermissions.CreateModifyFormFields;
            return edit;
        }

        private static PrintingPermissions GetPrintingPermissions(PdfPermissions permissions)
        {
            // Printing is all or nothing, driven by AllowPrint alone.
            return (permissions & PdfPermissions.AllowPrint) == PdfPermissions.None ?
                PrintingPermissions.Disabled : PrintingPermissions.Enabled;
        }

        /// <summary>
        /// Splits a keyword string on commas and semicolons, keeps quoted segments together and
        /// strips one pair of surrounding quotes. E.g. a, "b; c" gives a and b; c. Blank input
        /// gives no keywords. Input the pattern cannot match is trimmed of spaces and separators
        /// and returned as a single keyword.
        /// </summary>
        private static IEnumerable<string> ParseKeywords(string keywords)
        {
            if (string.IsNullOrWhiteSpace(keywords))
            {
                return Enumerable.Empty<string>();
            }
            var reKeywords =
                @"(?:^|[,;]\s*)(?<keyword>(?:[""][^""]+[""])+|(?:[^,;])+)|(?:[^,;])(?:[,;]|$)";
            var check = new Regex(reKeywords, RegexOptions.Compiled);
            if (!check.IsMatch(keywords))
            {
                var result = keywords.Trim(new[] { ' ', ',', ';' });
                var matches = !string.IsNullOrWhiteSpace(result) ? new[] { result } : Enumerable.Empty<string>();
                return matches;
            }
            return check.Matches(keywords).Cast<Match>()
                .Select(k => k.Groups["keyword"].Value)
                .Select(k => k.Trim())
                .Select(k => k.IndexOf('"') == 0 && k.LastIndexOf('"') == k.Length - 1 ? k.Substring(1, k.Length - 2) : k);
        }

        #endregion

        #region Signature

        /// <summary>
        /// Builds the signature widget on the stamp's page. PageIndex is 1-based and clamped:
        /// values below 1 use the first page and values past the end use the last, e.g. 7 in a
        /// 5-page document gives index 4. An invisible stamp gets an empty rectangle and no
        /// appearance. Otherwise an appearance stream of the stamp's size receives the image, the
        /// text or both, according to VisibilityType.
        /// </summary>
        private SignatureField CreateSignatureField(EldeRaDocument doc, SignatureStamp stamp, bool convertToOpaque)
        {
            var signatureField = new SignatureField();

            var index = stamp.PageIndex >= 1 ? stamp.PageIndex - 1 : 0;
            index = index > doc.Pages.Count - 1 ? doc.Pages.Count - 1 : index;

            signatureField.Widget.Page = doc.Pages[index];
            if (stamp.VisibilityType == VisibilityType.NotVisible)
            {
                signatureField.Widget.Rect = new RectangleF(0.0f, 0.0f, 0.0f, 0.0f);
            }
            else
            {
                // Stamp bounds are in inches and are converted to points; the appearance stream
                // below uses the widget's size with its origin at zero.
                signatureField.Widget.Rect = new RectangleF(stamp.Bounds.X * 72f, stamp.Bounds.Y * 72f, stamp.Bounds.Width * 72f, stamp.Bounds.Height * 72f);

                var bounds = new RectangleF(0, 0, signatureField.Widget.Rect.Width, signatureField.Widget.Rect.Height);

                var field = new FormXObject(doc, bounds);

                if (stamp.VisibilityType == VisibilityType.ImageText || stamp.VisibilityType == VisibilityType.Image)
                {
                    // An image stamp with no image bytes leaves the appearance empty of an image.
                    if (stamp.ImageBytes?.Length > 0)
                    {
                        var rect = new RectangleF(stamp.ImageRectangle.X * 72, stamp.ImageRectangle.Y * 72,
                            stamp.ImageRectangle.Width * 72, stamp.ImageRectangle.Height * 72);
                        field.Graphics.DrawImage(ToGcImage(stamp.ImageBytes, convertToOpaque), rect, rect, new ImageAlign()
                        {
                            AlignHorz = ConvertImageAlignment(stamp.ImageAlignment),
                            AlignVert = ImageAlignVert.Center,
                            StretchHorz = true,
                            StretchVert = true,
                            KeepAspectRatio = true,
                        });
                    }
                }
                // The appearance is assigned before the text is drawn, and the text drawing still
                // goes into the same form object.
                signatureField.Widget.AppearanceStreams.Normal.Default = field;

                if (stamp.VisibilityType == VisibilityType.ImageText || stamp.VisibilityType == VisibilityType.Text)
                {
                    var rect = new RectangleF(stamp.TextRectangle.X * 72, stamp.TextRectangle.Y * 72,
                        stamp.TextRectangle.Width * 72, stamp.TextRectangle.Height * 72);

                    var format = new TextFormat
                    {
                        ForeColor = stamp.TextColor,
                        FontSize = stamp.Font.Size,
                        FontBold = stamp.Font.Bold,
                        Underline = stamp.Font.Underline,
                        Strikethrough = stamp.Font.Strikeout,
                        FontItalic = stamp.Font.Italic
                    };

                    // Fonts can be null, so when no font resolves, the stamp's original font name
                    // is used, or its plain name when the original is empty.
                    var fonts = Fonts?.GetFonts(stamp.Font);
                    if (fonts != null && fonts.Count > 0)
                    {
                        format.Font = fonts[0];
                    }
                    else
                    {
                        format.FontName = string.IsNullOrEmpty(stamp.Font.OriginalFontName) ? stamp.Font.Name : stamp.Font.OriginalFontName;
                    }

                    // The text sits at the far vertical edge of its rectangle, aligned
                    // horizontally as the stamp requests.
                    var layout = new TextLayout(field.Graphics.Resolution)
                    {
                        FontCollection = fonts,
                        ParagraphAlignment = ParagraphAlignment.Far,
                        TextAlignment = ConvertTextAlignment(stamp.TextAlignment),
                        MaxWidth = rect.Width,
                        MaxHeight = rect.Height,
                    };

                    if (Fonts != null)
                    {
                        layout.FontFallbackScope = Fonts.Scope;
                    }

                    layout.Append(stamp.Text, format);
                    field.Graphics.DrawTextLayout(layout, rect.Location);
                }
            }

            return signatureField;
        }

        /// <summary>
        /// Passes the stamp bytes through the converter, which targets one of the listed formats,
        /// then loads the result into a bitmap. For PDF/A-1 the transparency is flattened onto
        /// white.
        /// </summary>
        private static IImage ToGcImage(byte[] imageBytes, bool convertToOpaque)
        {
            var converter = new GcImageConverterService(null);
            var imageData = converter.Convert(new MemoryStream(imageBytes), new[]
            {
                ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Jpeg
            }, true);
            imageData.MemoryStream.Position = 0;
            var bitmap = new GcBitmap();
            bitmap.ApplyLicenseKey(LicenseKey);
            bitmap.Load(imageData.MemoryStream);
            if (convertToOpaque)
            {
                bitmap.ConvertToOpaque(Color.White);
            }
            return bitmap;
        }

        /// <summary>
        /// Right and any unlisted alignment map to right.
        /// </summary>
        private static ImageAlignHorz ConvertImageAlignment(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Center:
                    return ImageAlignHorz.Center;
                case Alignment.Left:
                    return ImageAlignHorz.Left;
                case Alignment.Right:
                default:
                    return ImageAlignHorz.Right;
            }
        }

        /// <summary>
        /// Left maps to leading, right and any unlisted value to trailing.
        /// </summary>
        private static GrapeCity.Documents.Text.TextAlignment ConvertTextAlignment(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Center:
                    return GrapeCity.Documents.Text.TextAlignment.Center;
                case Alignment.Left:
                    return GrapeCity.Documents.Text.TextAlignment.Leading;
                case Alignment.Right:
                default:
                    return GrapeCity.Documents.Text.TextAlignment.Trailing;
            }
        }

        /// <summary>
        /// SHA-1 is the default digest; SHA-256, 384 or 512 replace it when chosen. A time stamp is
        /// requested only when a server URL is set, and missing credentials become empty strings.
        /// Signer name and signing time override the defaults only when given. The time must parse
        /// with the invariant culture, and a value without a zone is read as local time.
        /// </summary>
        private static SignatureProperties CreateSignatureProperties(PdfSignature signingInfo)
        {
            var hashAlgorithm = GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA1;
            if (signingInfo.SignatureDigestAlgorithm == SignatureDigestAlgorithm.SHA256)
            {
                hashAlgorithm = GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA256;
            }
            else if (signingInfo.SignatureDigestAlgorithm == SignatureDigestAlgorithm.SHA384)
            {
                hashAlgorithm = GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA384;
            }
            else if (signingInfo.SignatureDigestAlgorithm == SignatureDigestAlgorithm.SHA512)
            {
                hashAlgorithm = GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA512;
            }

            var pkcs7 = new Pkcs7SignatureBuilder(signingInfo.Certificate, Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_detached, null)
            {
                Format = signingInfo.SignatureFormat,
                HashAlgorithm = hashAlgorithm
            };

            var properties = new SignatureProperties()
            {
                ContactInfo = signingInfo.ContactInfo ?? string.Empty,
                Location = signingInfo.Location ?? string.Empty,
                Reason = signingInfo.Reason ?? string.Empty,
                TimeStamp = signingInfo.TimeStamp.ServerUrl == null ?
                    null :
                    new TimeStamp(signingInfo.TimeStamp.ServerUrl.ToString(), signingInfo.TimeStamp.UserName ?? string.Empty, signingInfo.TimeStamp.Password ?? string.Empty, (GrapeCity.Documents.Pdf.Security.OID)null),
                DocumentAccessPermissions = ConvertCertificationLevel(signingInfo.SignatureCertificationLevel),
                SignatureBuilder = pkcs7,
                SignatureAppearance = null
            };
            if (!string.IsNullOrEmpty(signingInfo.SignerName))
            {
                properties.SignerName = signingInfo.SignerName;
            }

            if (!string.IsNullOrEmpty(signingInfo.SigningDateTime) &&
                DateTime.TryParse(signingInfo.SigningDateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var signingDateTime))
            {
                properties.SigningDateTime = signingDateTime;
            }

            return properties;
        }

        /// <summary>
        /// Maps the certification level to document access permissions. Null or an unlisted level
        /// gives null.
        /// </summary>
        private static GrapeCity.Documents.Pdf.Security.AccessPermissions? ConvertCertificationLevel(CertificationLevel? permissions)
        {
            if (permissions.HasValue)
            {
                switch (permissions.GetValueOrDefault())
                {
                    case CertificationLevel.FormFilling:
                        return GrapeCity.Documents.Pdf.Security.AccessPermissions.FormFilling;
                    case CertificationLevel.FormFillingAnnotations:
                        return GrapeCity.Documents.Pdf.Security.AccessPermissions.FormFillingAndAnnotations;
                    case CertificationLevel.NoChangesAllowed:
                        return GrapeCity.Documents.Pdf.Security.AccessPermissions.NoChanges;
                }
            }

            return null;
        }

        #endregion
    }
}
