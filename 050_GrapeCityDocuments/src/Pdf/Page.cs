/*
 * Wraps one PDF page dictionary and gives it page behaviour: building pages from a size or paper
 * kind, parsing them from a loaded document, cloning them for document merges, drawing, extracting
 * text, tables and images, and editing content. The page attributes MediaBox, CropBox, Rotate and
 * Resources are looked up on the page first and then up the Parent chain of page tree nodes
 * starting at ParentDict. The content streams are joined by GetStream into one stream. Renderers,
 * scanners and extractors parse that stream with ResourceDictionary, while GetRenderSize and
 * GetUserToDeviceMatrix supply the matching device size and transform. Many members reach the
 * document through Owner, so a page must sit in a PageCollection with a document before they are
 * used.
 */
#pragma warning disable 1591 // Missing XML Comment for exposed Member
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.Pdf.Recognition.Model;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GroupKind = GrapeCity.Documents.Core.GroupKind;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// PDF基礎構造のPageクラスをラップし、PDFページとしての動作を表します。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Always)]
    public partial class Page : PdfDictWrapper, IContentItem
    {
        #region Properties and fields

        // 寸法。ポイント単位。
        internal const float DefaultWidth = 612f;
        /// <summary>
        /// With DefaultWidth this is 8.5 × 11 inches at 72 points per inch; the MediaBox getter,
        /// GetRenderSize and GetUserToDeviceMatrix fall back to it when a box is missing or has a
        /// non-positive width or height.
        /// </summary>
        internal const float DefaultHeight = 792f;

        // 継承属性
        internal IPdfDict ParentDict;

        /// <summary>
        /// Document identifier that SetDocID stores and passes down to annotations and content
        /// streams; DocID returns it.
        /// </summary>
        private protected int m_DocID;

        /// <summary>
        /// Collection that holds this page; Doc is read through it, so a page with no owner has a
        /// null Doc.
        /// </summary>
        private PageCollection m_Owner;

        /// <summary>
        /// Annotation collection; Initialize and ParsePage put this same instance in the
        /// dictionary's Annots entry, so changes made through Annotations reach the written page.
        /// </summary>
        internal AnnotationCollection AnnotationList;

        /// <summary>
        /// Content streams in drawing order; GetStream joins them, and the Graphics property always
        /// draws into the last one.
        /// </summary>
        private PageContentStreamCollection m_ContentStreams;

        /// <summary>
        /// Article bead collection, kept in the dictionary under the B key.
        /// </summary>
        private PageArticleBeadCollection m_ArticleBeads;

        /// <summary>
        /// Caller data exposed through Tag; nothing in this class writes it to the PDF or copies it
        /// in a merge.
        /// </summary>
        private object m_Tag;

        /// <summary>
        /// Paper kind and orientation are kept beside the MediaBox and are not read from the
        /// dictionary, so ParsePage leaves them at their defaults; the Create* methods, the
        /// MediaBox setter and merge cloning fill them in.
        /// </summary>
        private PaperKind m_PaperKind;
        private bool m_Landscape;

        #endregion

        #region Constructor and Initializer

        /// <summary>
        /// Wraps an existing dictionary without creating collections; ParsePage and CreateWrapper
        /// use it and then supply the collections themselves.
        /// </summary>
        private Page(IPdfDict pdfDict) : base(pdfDict)
        {
        }

        /// <summary>
        /// 新しいオブジェクトを初期化します。
        /// </summary>
        internal Page() : this(new PdfDictObject())
        {
            // Marks the fresh dictionary as /Type /Page before Initialize attaches empty
            // collections to it.
            this.m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Page);
            Initialize();
        }

        /// <summary>
        /// Creates empty annotation, content-stream and article-bead collections owned by this page
        /// and stores each one in the dictionary under Annots, Contents and B through SetSilent, so
        /// each field and its dictionary entry are one instance. CopyFromForMerge also calls it,
        /// and there it must run after m_PdfObject has been replaced, or the collections would land
        /// in the discarded dictionary.
        /// </summary>
        private void Initialize()
        {
            AnnotationList = new AnnotationCollection
            {
                Owner = this,
            };
            m_PdfObject.SetSilent(PdfName.Std.Annots, AnnotationList);

            m_ContentStreams = new PageContentStreamCollection
            {
                Owner = this,
            };
            m_PdfObject.SetSilent(PdfName.Std.Contents, m_ContentStreams);

            m_ArticleBeads = new PageArticleBeadCollection()
            {
                Owner = this,
            };
            m_PdfObject.SetSilent(PdfName.Std.B, m_ArticleBeads);
        }

        /// <summary>
        /// Resolves a raw annotation dictionary to its wrapper and reuses any object the document
        /// already knows by that ID. An unknown dictionary with an FT key is parsed as a field that
        /// is also its own widget; the field is registered in AcroForm and its first widget is
        /// returned. An unknown dictionary with a Parent is either a popup, created directly, or
        /// the kid of a field, in which case the parent field is parsed and registered and the
        /// widget with the same object ID is returned. Any other dictionary becomes a plain
        /// annotation.
        /// </summary>
        internal static AnnotationBase FindAnnotation(EldeRaDocument doc, IPdfDict d)
        {
            var objID = d.ObjID;
            var obj = doc.FindObject(objID);
            if (obj == null)
            {
                if (d.ContainsKey(PdfName.Std.FT))
                {
                    var field = Field.ParseField(doc, d, null);
                    if (field != null)
                    {
                        doc.AcroForm.Fields.AddWithoutNameCheck(field);
                        if (field.Widgets.Count > 0)
                            return field.Widgets[0];
                    }
                    // The FT branch returns null when parsing fails or the field has no widgets.
                    return null;
                }
                if (d.TryGet(PdfName.Std.Parent, out IPdfDict parent, true))
                {
                    if (d.TryGet(PdfName.Std.Subtype, out PdfName subtype, true) && subtype == PdfName.Std.Popup)
                        return AnnotationBase.Create(doc, d);
                    else
                    {
                        var field = Field.ParseField(doc, parent, null);
                        if (field != null)
                        {
                            doc.AcroForm.Fields.AddWithoutNameCheck(field);
                            return field.Widgets.FirstOrDefault(a => a.ObjID.ID == objID.ID);
                        }
                    }
                    return null;
                }
                else
                    return AnnotationBase.Create(doc, d);
            }
            else
            {
                // A known object can be the field that owns the widget rather than the widget, so
                // the widget is picked by matching object ID; any other object is returned only if
                // it is an annotation, otherwise null.
                var field = obj as Field;
                if (field != null)
                    return field.Widgets.FirstOrDefault(a => a.ObjID.ID == objID.ID);
                else
                    return obj as AnnotationBase;
            }

        }

        /// <summary>
        /// Builds a page over a parsed dictionary by reading content streams, annotations and
        /// article beads from Contents, Annots and B. The Begin and End calls bracket the work in
        /// the parser log when one is set. PaperKind, Landscape and ParentDict are not set here.
        /// </summary>
        internal static Page ParsePage(EldeRaDocument doc, IPdfDict d)
        {
            EldeRaDocument.ParserLog?.BeginParseValue(typeof(Page), d);
            var page = new Page(d);
            page.m_ContentStreams = PageContentStreamCollection.ReadContentStreamCollection(doc, d, PdfName.Std.Contents, page, true);
            page.AnnotationList = AnnotationCollection.LoadAnnotationsByName(doc, d, PdfName.Std.Annots, page, false);
            // Adds this page to each annotation's own page list, so an annotation referenced from
            // several pages collects all of them; the list must be loaded before this loop.
            foreach (AnnotationBase annotation in page.AnnotationList)
                annotation.pageList.AddInternal(page);
            page.m_ArticleBeads = PageArticleBeadCollection.ReadArticleBeads(doc, d, PdfName.Std.B, page, false);
            EldeRaDocument.ParserLog?.EndOperation();
            return page;
        }

        #region deep cloning

        /// <summary>
        /// Returns an empty shell for merge cloning; CopyFromForMerge then gives it a dictionary of
        /// its own.
        /// </summary>
        private protected override PdfWrapperBase CreateWrapper(MergeDocumentsData data)
        {
            return new Page(null);
        }

        private protected override void CopyFromForMerge(PdfWrapperBase source, MergeDocumentsData data)
        {
            Page sourcePage = (Page)source;

            // Copies every entry except StructParents, Annots, Contents, B and Parent; the three
            // collections are rebuilt below from the source, and Parent belongs to the source page
            // tree.
            m_PdfObject = sourcePage.m_PdfObject.CopyForMerge(data, (name, value) =>
                name != PdfName.Std.StructParents
                && name != PdfName.Std.Annots
                && name != PdfName.Std.Contents
                && name != PdfName.Std.B
                && name != PdfName.Std.Parent);
            // Fresh empty collections go into the copied dictionary here, which is why this must
            // follow the copy above.
            Initialize();

            // Each source content stream is cloned through the merge data; a null clone is
            // skipped, so the new page can end up with fewer streams than the source.
            foreach (var stream in sourcePage.m_ContentStreams)
            {
                var newStream = data.CloneMergedObject<PageContentStream>(stream);
                if (newStream != null)
                    m_ContentStreams.Add(newStream);
            }

            // A page merged into another document, or one whose source parent is not the root
            // Pages dictionary, will not keep its old ancestors. Its inherited MediaBox, CropBox,
            // Rotate and Resources are therefore copied onto the page itself. Only a page merged
            // within the same document directly under the root skips this.
            if (sourcePage.ParentDict != null)
            {
                if (data.Doc != data.SourceDoc || sourcePage.ParentDict != data.SourceDoc.Core.Pages)
                {
                    CopyInheritedValue(PdfName.Std.MediaBox);
                    CopyInheritedValue(PdfName.Std.CropBox);
                    CopyInheritedValue(PdfName.Std.Rotate);
                    CopyInheritedValue(PdfName.Std.Resources);
                }
            }

            // Paper kind and orientation live outside the dictionary, so they are carried over by
            // hand.
            m_PaperKind = sourcePage.m_PaperKind;
            m_Landscape = sourcePage.m_Landscape;

            // Resources are resolved through inheritance and cloned with the source page's
            // WithContentStream passed to the builder. The clone is then set directly on the new
            // page and replaces any Resources entry written earlier.
            var resources = sourcePage.ResourceDictionary;
            if (resources != null)
                ResourceDictionary = data.CloneWithBuilder(resources, sourcePage.WithContentStream);

            // Keeps a value the page already defines; otherwise it clones the value from the
            // nearest ancestor into this page's dictionary, and sets nothing if no ancestor has
            // one. GetInheritedObject skips the page itself, which is why the page is checked
            // first.
            void CopyInheritedValue(PdfName name)
            {
                if (m_PdfObject.ContainsKey(name))
                    return;
                // the value is taken from the nearest parent that defines it
                var o = sourcePage.GetInheritedObject(name);
                if (o != null)
                {
                    var newValue = o.CloneForMerge(data);
                    m_PdfObject.Set(name, newValue);
                }
            }
        }
        #endregion

        /// <summary>
        /// Stores the document ID and passes it to every annotation and to each content stream that
        /// is not empty.
        /// </summary>
        internal void SetDocID(int docID)
        {
            m_DocID = docID;
            foreach (AnnotationBase annotation in AnnotationList)
            {
                annotation.SetDocID(docID);
            }
            foreach (var content in m_ContentStreams)
            {
                if (!content.Empty)
                    content.SetDocID(docID);
            }
        }

        internal override int DocID => m_DocID;

        #endregion

        /// <summary>
        /// Reports progress to the document after each page is written.
        /// </summary>
        internal override void Write(PdfStreamWriterBase writer)
        {
            base.Write(writer);
            Doc.ReportProgress();
        }

        internal override void WriteIndirectObject(PdfDocStreamWriter writer)
        {
            base.WriteIndirectObject(writer);
        }

        /// <summary>
        /// Encoder that writes a rendered bitmap to a stream in one format; each SaveAs* stream
        /// overload supplies its own.
        /// </summary>
        private delegate void BitmapSaveDelegate(GcBitmap bmp, System.IO.Stream stream);

        /// <summary>
        /// Shared raster path: null options become SaveAsImageOptions.Default, and RenderBitmap
        /// draws the page with all option values. The graphics object is disposed before saveAction
        /// encodes the bitmap, and the bitmap is disposed after encoding.
        /// </summary>
        private void Save(System.IO.Stream stream, ViewState viewState, SaveAsImageOptions options, BitmapSaveDelegate saveAction)
        {
            if (options == null)
                options = SaveAsImageOptions.Default;
            RenderBitmap(viewState, options.Zoom, options.BackColor, options.Resolution, options.DrawAnnotations, options.DrawFormFields, options.UseRenderingCache, options.UseGlyphBitmapCache, options.EnableFontHinting, options.AllowFontSbits, options.IgnoreErrors, options.InterpolationMode, out GcBitmap bmp, out GcBitmapGraphics gr, out var renderSize);
            gr.Dispose();
            saveAction(bmp, stream);
            bmp.Dispose();
        }

        /// <summary>
        /// Hands the joined content stream to callback and disposes it afterwards; callback is not
        /// called when the page has no content, and its return value is ignored.
        /// </summary>
        internal void WithContentStream(Func<System.IO.Stream, bool> callback)
        {
            using (var strm = GetStream())
            {
                if (strm != null)
                    callback(strm);

            }
        }

        /// <summary>
        /// Walks resources in this order: the page's resources, which may be inherited, then their
        /// nested resources, then each annotation's resources. A callback returning false ends the
        /// walk at once and makes the result false.
        /// </summary>
        internal bool VisitResources(Func<PageResources, bool> callback)
        {
            var r = ResourceDictionary;
            if (r != null)
            {
                if (!callback(r))
                    return false;
                if (!r.VisitNested(callback))
                    return false;
            }

            foreach (var a in AnnotationList)
            {
                if (!a.VisitResources(callback))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the glyph-cache, hinting and sbit flags to the graphics, always turns on slow
        /// antialiasing and multithreaded rendering, and falls back to NearestNeighbor when the
        /// requested interpolation mode is not supported.
        /// </summary>
        internal static void ApplyRenderSettings(GcBitmapGraphics gr, bool useGlyphBitmapCache, bool enableFontHinting, bool allowFontSbits, GrapeCity.Documents.Drawing.InterpolationMode interpolationMode)
        {
            gr.UseBitmapCache = useGlyphBitmapCache;
            gr.EnableFontHinting = enableFontHinting;
            gr.AllowFontSbits = allowFontSbits;
            gr.Renderer.SlowAntialiasing = true;
            gr.Renderer.Multithreaded = true;

            if (gr.IsInterpolationModeSupported(interpolationMode))
            {
                gr.InterpolationMode = interpolationMode;
            }
            else
            {
                gr.InterpolationMode = GrapeCity.Documents.Drawing.InterpolationMode.NearestNeighbor;
            }
        }

        internal void RenderBitmap(ViewState viewState, float zoomFactor, System.Drawing.Color backColor, float resolution, bool drawAnnotations, bool drawFormFields, bool useCache, bool useGlyphCache, bool enableFontHinting, bool allowFontSbits, bool ignoreErrors, GrapeCity.Documents.Drawing.InterpolationMode interpolationMode, out GcBitmap bmp, out GcBitmapGraphics gr, out SizeF renderSize)
        {
            // Cache choice: with useCache off, no cache is used and the glyph bitmap cache and
            // sbits are both passed as false. With useCache on and useGlyphCache off, a glyph path
            // cache is attached to the bitmap. With both on, the antialiasing glyph bitmap cache
            // is used and sbits follow allowFontSbits.
            var usePathCache = false;
            var useAntialiasingGlyphBitmapCache = false;
            var aliasGlyphCache = false;
            if (useCache)
            {
                if (!useGlyphCache)
                    usePathCache = true;
                else
                {
                    useAntialiasingGlyphBitmapCache = true;
                    aliasGlyphCache = allowFontSbits;
                }
            }
            // The drawing bounds are the page size at 96 DPI times zoom, and the pixel size
            // rescales that to resolution and rounds. Example: a 612 × 792 pt page at zoom 1 and
            // resolution 192 gives renderSize 816 × 1056 and a bitmap of (816·192/96 + 0.5) ×
            // (1056·192/96 + 0.5), truncated to 1632 × 2112.
            renderSize = GetRenderSize(96, 96);
            renderSize.Width *= zoomFactor;
            renderSize.Height *= zoomFactor;
            int width = (int)(renderSize.Width * resolution / 96 + 0.5f);
            int height = (int)(renderSize.Height * resolution / 96 + 0.5f);
            bmp = DocumentUtilities.CreateGcBitmap();
            // Both caches live only while Draw runs; bmp and gr leave through out parameters, and
            // the caller disposes them, as Save does.
            using (RenderingCache renderingCache = useCache ? new RenderingCache(200) : null)
            {
                using (GlyphPathCache glyphPathCache = usePathCache ? new GlyphPathCache() : null)
                {
                    bmp.GlyphPathCache = glyphPathCache;
                    bmp.CreateImage(width, height, false, resolution, resolution);
                    gr = bmp.CreateGraphics(backColor);
                    ApplyRenderSettings(gr, useAntialiasingGlyphBitmapCache, enableFontHinting, aliasGlyphCache, interpolationMode);
                    Draw(gr, new RectangleF(0f, 0f, renderSize.Width, renderSize.Height), viewState, drawAnnotations, drawFormFields, renderingCache, ignoreErrors);
                }
            }
        }

        /// <summary>
        /// While the document writes in StartEndDoc mode, only the last page of the owner may still
        /// change and any other page throws. A page with no document passes the check.
        /// </summary>
        internal void CheckModifiable()
        {
            var d = Doc;
            if (d != null && d.CurrentWriteState == DocumentMode.StartEndDoc && this != m_Owner.Last)
                throw new InvalidOperationException(Strings.PageCanNotBeChangedInStartEndDocMode);
        }

        internal void WriteContent(PdfDocStreamWriter writer)
        {
            // When the license is not valid and ResolveLicenseKey returns text, that text is drawn
            // as a watermark: on every page when addBefore is false, and only on the page at index
            // 0 when it is true.
            if (!Doc.License.IsValid)
            {
                var extendText = Doc.License.ResolveLicenseKey(out bool addBefore);
                if (!string.IsNullOrEmpty(extendText))
                {
                    if (!addBefore || Index == 0)
                        Doc.DrawWatermark(this.Graphics, extendText);
                }
            }

            // Only the last content stream is written here.
            var last = ContentStreams.Last;
            if (last != null)
                last.WriteStream(writer);
        }

        /// <summary>
        /// Marks every content stream dirty.
        /// </summary>
        internal void FlushContentStreams()
        {
            foreach (var c in m_ContentStreams)
            {
                c.MarkDirty();
            }
        }

        /// <summary>
        /// Runs text layout analysis over the whole page; ignoreErrors selects ErrorMode.Ignore or
        /// ErrorMode.Throw, and settings passes through as analysis options.
        /// </summary>
        internal TextLayoutAnalyzer CreateRenderContext(ViewState viewState, bool includeTextPosition, float dpiX = 72f, float dpiY = 72f, bool ignoreErrors = true, IAnalysisOptions settings = null)
        {
            return TextLayoutAnalyzer.AnalyzePage(this, viewState, dpiX, dpiY, ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, includeTextPosition, settings, null);
        }

        /// <summary>
        /// Searches ancestors only: it starts at ParentDict and follows each node's Parent until a
        /// node defines name. The page's own dictionary is not consulted, and null comes back when
        /// no ancestor has the entry.
        /// </summary>
        internal IPdfObject GetInheritedObject(PdfName name)
        {
            var dict = ParentDict;
            while (dict != null)
            {
                var value = dict.Get<IPdfObject>(name, true);
                if (value != null)
                    return value;
                dict = dict.Get<IPdfDict>(PdfName.Std.Parent, true);
            }
            return null;
        }

        /// <summary>
        /// The page's own value wins; otherwise the first ancestor that defines key supplies it and
        /// is returned in pageTreeNode. pageTreeNode stays null when the value is on the page
        /// itself or nowhere.
        /// </summary>
        internal RectangleF? GetInheritedRect(PdfName key, out IPdfDict pageTreeNode)
        {
            pageTreeNode = null;
            RectangleF? rect = m_PdfObject.GetRect(key, null);
            if (rect != null)
                return rect;

            var dict = ParentDict;
            while (dict != null)
            {
                rect = dict.GetRect(key, null);
                if (rect != null)
                {
                    pageTreeNode = dict;
                    return rect;
                }
                dict = dict.Get<IPdfDict>(PdfName.Std.Parent, true);
            }
            return null;
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal RectangleF? GetMediaBoxRect(out IPdfDict pageTreeNode) => GetInheritedRect(PdfName.Std.MediaBox, out pageTreeNode);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal RectangleF? GetCropBoxRect(out IPdfDict pageTreeNode) => GetInheritedRect(PdfName.Std.CropBox, out pageTreeNode);

        /// <summary>
        /// Same search order as GetInheritedRect, applied to the integer Rotate entry.
        /// </summary>
        internal int? GetInheritedRotate(out IPdfDict pageTreeNode)
        {
            pageTreeNode = null;
            int? rotate = m_PdfObject.GetInt(PdfName.Std.Rotate, null);
            if (rotate != null)
                return rotate;

            var dict = ParentDict;
            while (dict != null)
            {
                rotate = dict.GetInt(PdfName.Std.Rotate, null);
                if (rotate != null)
                {
                    pageTreeNode = dict;
                    return rotate;
                }
                dict = dict.Get<IPdfDict>(PdfName.Std.Parent, true);
            }
            return null;
        }

        /// <summary>
        /// Same search order again, with Resources wrapped as PageResources; pageTreeNode names the
        /// ancestor that supplied them, if any.
        /// </summary>
        internal PageResources GetInheritedResources(out IPdfDict pageTreeNode)
        {
            pageTreeNode = null;
            var resourceDict = GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<PageResources, IPdfDict>(m_PdfObject, PdfName.Std.Resources, Doc, PageResources.FromDict);
            if (resourceDict != null)
                return resourceDict;
            var dict = ParentDict;
            while (dict != null)
            {
                resourceDict = GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<PageResources, IPdfDict>(dict, PdfName.Std.Resources, Doc, PageResources.FromDict);
                if (resourceDict != null)
                {
                    pageTreeNode = dict;
                    return resourceDict;
                }
                dict = dict.Get<IPdfDict>(PdfName.Std.Parent, true);
            }
            return null;
        }

        /// <summary>
        /// Reading resolves inherited resources, while writing always stores on the page's own
        /// dictionary, which then shadows any ancestor value.
        /// </summary>
        internal PageResources ResourceDictionary
        {
            get => GetInheritedResources(out _);
            set => m_PdfObject.Set(PdfName.Std.Resources, value);
        }

        /// <summary>
        /// Setting a value equal to the current one leaves the dictionary untouched.
        /// </summary>
        internal int? StructParentsValue
        {
            get => m_PdfObject.GetInt(PdfName.Std.StructParents, null);
            set
            {
                if (value == StructParentsValue)
                    return;
                m_PdfObject.SetInt(PdfName.Std.StructParents, value, null);
            }
        }

        /// <summary>
        /// Stores the given paper kind and orientation without checking them against size.
        /// Assigning MediaBox then re-runs ResolvePaperKind on the size with that landscape flag,
        /// so the stored kind becomes whatever the lookup yields.
        /// </summary>
        internal static Page CreateCustom(SizeF size, PaperKind paperKind, bool landscape)
        {
            var page = new Page();
            page.m_PaperKind = paperKind;
            page.m_Landscape = landscape;
            page.MediaBox = new RectangleF(0, 0, size.Width, size.Height);
            page.ResourceDictionary = PageResources.Create();
            return page;
        }

        /// <summary>
        /// The kind is resolved from the size before MediaBox is set; Landscape is still false, so
        /// the lookup uses portrait entries.
        /// </summary>
        internal static Page CreateFromSize(SizeF size)
        {
            var page = new Page();
            ResolvePaperKind(size, ref page.m_PaperKind, ref page.m_Landscape);
            page.MediaBox = new RectangleF(0, 0, size.Width, size.Height);
            page.ResourceDictionary = PageResources.Create();
            return page;
        }

        /// <summary>
        /// size starts empty and is filled only when PaperSizes has an entry for the kind;
        /// otherwise the MediaBox is 0 × 0, which GetRenderSize and GetUserToDeviceMatrix replace
        /// with 612 × 792.
        /// </summary>
        internal static Page CreateFromPaperKind(PaperKind paperKind)
        {
            var page = new Page();
            SizeF size = SizeF.Empty;
            ApplyPaperKind(paperKind, ref page.m_PaperKind, ref page.m_Landscape, ref size);
            page.MediaBox = new RectangleF(0, 0, size.Width, size.Height);
            page.ResourceDictionary = PageResources.Create();
            return page;
        }

        /// <summary>
        /// Looks up the size, in points and with the current landscape flag, in the paper table. A
        /// match whose name maps to a PaperKind sets paperKind, and anything else gives Custom;
        /// landscape is only read.
        /// </summary>
        internal static void ResolvePaperKind(SizeF renderBox, ref PaperKind paperKind, ref bool landscape)
        {
            var dimensions = new GrapeCity.Documents.Common.Unit(renderBox.Width, UnitTypeEnum.Point);
            var height = new GrapeCity.Documents.Common.Unit(renderBox.Height, UnitTypeEnum.Point);
            var pp = PaperSizes.FindEntry(landscape, dimensions, height);
            if (pp != null && PaperSizes.TryGetPaperKind(pp.Name, ref paperKind))
                return;
            paperKind = PaperKind.Custom;
        }

        /// <summary>
        /// Swaps width and height on every call; the Landscape setter calls it only when the flag
        /// really changes, so the swap follows the flip.
        /// </summary>
        internal static void ApplyLandscape(bool landscape, ref bool isLandscape, ref SizeF size)
        {
            isLandscape = landscape;
            size = new SizeF(size.Height, size.Width);
        }

        /// <summary>
        /// kind is always set, but size changes only when the table has an entry; it is converted
        /// to points and swapped when landscape is true. Example: an entry of 8.5 × 11 inches gives
        /// 612 × 792, or 792 × 612 in landscape.
        /// </summary>
        internal static void ApplyPaperKind(PaperKind paperKind, ref PaperKind kind, ref bool landscape, ref SizeF size)
        {
            kind = paperKind;
            var result = PaperSizes.GetEntry(kind);
            if (result != null)
            {
                const UnitTypeEnum a = UnitTypeEnum.Point;
                float width = result.Width.Convert(a);
                float height = result.Height.Convert(a);

                if (landscape)
                    OpenType.BitFlags.Swap(ref width, ref height);

                size = new SizeF(width, height);
            }
        }

        /// <summary>
        /// Every SaveAs* stream overload renders through Save with its own encoder, and the
        /// file-path overloads open the file and delegate. Overloads without a ViewState pass null,
        /// which Draw replaces with a default view state.
        /// </summary>
        public void SaveAsPng(System.IO.Stream stream, ViewState viewState, SaveAsImageOptions options = null)
        {
            Save(stream, viewState, options, (bmp, output) => bmp.SaveAsPng(output));
        }

        public void SaveAsPng(System.IO.Stream stream, SaveAsImageOptions options = null)
        {
            SaveAsPng(stream, null, options);
        }

        public void SaveAsPng(string filePath, ViewState viewState, SaveAsImageOptions options = null)
        {
            // FileMode.Create replaces any existing file of that name.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                SaveAsPng(stream, viewState, options);
            }
        }

        public void SaveAsPng(string filePath, SaveAsImageOptions options = null)
        {
            SaveAsPng(filePath, null, options);
        }

        public void SaveAsBmp(System.IO.Stream stream, ViewState viewState, SaveAsImageOptions options = null)
        {
            Save(stream, viewState, options, (bmp, output) => bmp.SaveAsBmp(output));
        }

        public void SaveAsBmp(System.IO.Stream stream, SaveAsImageOptions options = null)
        {
            SaveAsBmp(stream, null, options);
        }

        public void SaveAsBmp(string filePath, ViewState viewState, SaveAsImageOptions options = null)
        {
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                SaveAsBmp(stream, viewState, options);
            }
        }

        public void SaveAsBmp(string filePath, SaveAsImageOptions options = null)
        {
            SaveAsBmp(filePath, null, options);
        }

        public void SaveAsGif(System.IO.Stream stream, ViewState viewState, SaveAsImageOptions options = null)
        {
            Save(stream, viewState, options, (bmp, output) => bmp.SaveAsGif(output));
        }

        public void SaveAsGif(System.IO.Stream stream, SaveAsImageOptions options = null)
        {
            SaveAsGif(stream, null, options);
        }

        public void SaveAsGif(string filePath, ViewState viewState, SaveAsImageOptions options = null)
        {
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                SaveAsGif(stream, viewState, options);
            }
        }

        public void SaveAsGif(string filePath, SaveAsImageOptions options = null)
        {
            SaveAsGif(filePath, null, options);
        }

        public void SaveAsJpeg(System.IO.Stream stream, ViewState viewState, SaveAsImageOptions options = null)
        {
            Save(stream, viewState, options, (bmp, output) => bmp.SaveAsJpeg(output, null, 95));
        }

        public void SaveAsJpeg(System.IO.Stream stream, SaveAsImageOptions options = null)
        {
            SaveAsJpeg(stream, null, options);
        }

        public void SaveAsJpeg(string filePath, ViewState viewState, SaveAsImageOptions options = null)
        {
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                SaveAsJpeg(stream, viewState, options);
            }
        }

        public void SaveAsJpeg(string filePath, SaveAsImageOptions options = null)
        {
            SaveAsJpeg(filePath, null, options);
        }

        public void SaveAsTiff(System.IO.Stream stream, ViewState viewState, SaveAsImageOptions options = null, TiffFrameSettings frameSettings = null)
        {
            void SaveTiff(GcBitmap bmp, System.IO.Stream output)
            {
                // Without frame settings, Rle is assumed, which takes the ordinary TIFF path.
                var compression = frameSettings?.Compression ?? TiffCompression.Rle;
                // The three CCITT fax compressions need a one-bit image; any other compression is
                // written straight from the colour bitmap.
                if (compression != TiffCompression.CcittG3Fax1D
                    && compression != TiffCompression.CcittG3Fax2D
                    && compression != TiffCompression.CcittG4Fax)
                {
                    bmp.SaveAsTiff(output, frameSettings: frameSettings);
                    return;
                }
                bmp.ApplyEffect(GrayscaleEffect.Get(), null);	//black and white
                bmp.ApplyEffect(DitheringEffect.Get(), null);	//dithering
                // The grayscale, dithered bitmap is reduced to one bit per pixel and written as a
                // single frame; the third argument is true only for G4 compression.
                using (var dstBmp = bmp.ToBilevelBitmap(ColorChannel.Unspecified, false, compression == TiffCompression.CcittG4Fax))
                {
                    using (var writer = new GcTiffWriter(output, false, true))
                        writer.AppendFrame(dstBmp, frameSettings);
                }
            }

            Save(stream, viewState, options, SaveTiff);
        }

        public void SaveAsTiff(System.IO.Stream stream, SaveAsImageOptions options = null, TiffFrameSettings frameSettings = null)
        {
            SaveAsTiff(stream, null, options, frameSettings);
        }

        public void SaveAsTiff(string filePath, ViewState viewState, SaveAsImageOptions options = null, TiffFrameSettings frameSettings = null)
        {
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                SaveAsTiff(stream, viewState, options, frameSettings);
            }
        }

        public void SaveAsTiff(string filePath, SaveAsImageOptions options = null, TiffFrameSettings frameSettings = null)
        {
            SaveAsTiff(filePath, null, options, frameSettings);
        }

        /// <summary>
        /// Vector path: the size is taken at 96 DPI times zoom with no resolution factor, and the
        /// page is drawn into SVG graphics with the text and font options. The background rectangle
        /// is added to the finished SVG document before it is saved. The file-path overload and
        /// ToSvgz repeat these steps with a different output.
        /// </summary>
        public void SaveAsSvg(System.IO.Stream stream, ViewState viewState, SaveAsImageOptions options = null, XmlWriterSettings xmlSettings = null)
        {
            if (options == null)
                options = SaveAsImageOptions.Default;
            SizeF s = GetRenderSize(96f, 96f);
            float width = s.Width * options.Zoom;
            float height = s.Height * options.Zoom;
            using (GcSvgGraphics gc = DocumentUtilities.CreateSvgGraphics(width, height))
            {
                using (RenderingCache renderingCache = new RenderingCache(2000))
                {
                    gc.DrawTextAsPath = options.DrawSvgTextAsPath;
                    gc.PreciseCharPositions = options.PreciseCharPositions;
                    gc.EmbedFonts = options.EmbedSvgFonts;
                    // Unsupported interpolation modes fall back to NearestNeighbor, as in
                    // ApplyRenderSettings.
                    if (gc.IsInterpolationModeSupported(options.InterpolationMode))
                    {
                        gc.InterpolationMode = options.InterpolationMode;
                    }
                    else
                    {
                        gc.InterpolationMode = GrapeCity.Documents.Drawing.InterpolationMode.NearestNeighbor;
                    }
                    Draw(gc, new RectangleF(0f, 0f, width, height), viewState, options.DrawAnnotations, options.DrawFormFields, renderingCache, options.IgnoreErrors);
                    using (GcSvgDocument doc = gc.ToSvgDocument())
                    {
                        AddSvgBackColor(doc, options.BackColor, width, height);
                        doc.Save(stream, xmlSettings);
                    }
                }
            }
        }

        public void SaveAsSvg(System.IO.Stream stream, SaveAsImageOptions options = null, XmlWriterSettings xmlSettings = null)
        {
            SaveAsSvg(stream, null, options, xmlSettings);
        }

        /// <summary>
        /// Same steps as the stream overload, saving to filePath.
        /// </summary>
        public void SaveAsSvg(string filePath, ViewState viewState, SaveAsImageOptions options = null, XmlWriterSettings xmlSettings = null)
        {
            if (options == null)
                options = SaveAsImageOptions.Default;
            SizeF s = GetRenderSize(96f, 96f);
            float width = s.Width * options.Zoom;
            float height = s.Height * options.Zoom;
            using (GcSvgGraphics gc = DocumentUtilities.CreateSvgGraphics(width, height))
            {
                using (RenderingCache renderingCache = new RenderingCache(2000))
                {
                    gc.DrawTextAsPath = options.DrawSvgTextAsPath;
                    gc.PreciseCharPositions = options.PreciseCharPositions;
                    gc.EmbedFonts = options.EmbedSvgFonts;
                    if (gc.IsInterpolationModeSupported(options.InterpolationMode))
                    {
                        gc.InterpolationMode = options.InterpolationMode;
                    }
                    else
                    {
                        gc.InterpolationMode = GrapeCity.Documents.Drawing.InterpolationMode.NearestNeighbor;
                    }
                    Draw(gc, new RectangleF(0f, 0f, width, height), viewState, options.DrawAnnotations, options.DrawFormFields, renderingCache, options.IgnoreErrors);
                    using (GcSvgDocument doc = gc.ToSvgDocument())
                    {
                        AddSvgBackColor(doc, options.BackColor, width, height);
                        doc.Save(filePath, xmlSettings);
                    }
                }
            }
        }

        public void SaveAsSvg(string filePath, SaveAsImageOptions options = null, XmlWriterSettings xmlSettings = null)
        {
            SaveAsSvg(filePath, null, options, xmlSettings);
        }

        /// <summary>
        /// Same rendering as SaveAsSvg; returns the compressed SVG bytes.
        /// </summary>
        public byte[] ToSvgz(ViewState viewState, SaveAsImageOptions options = null)
        {
            if (options == null)
                options = SaveAsImageOptions.Default;
            SizeF s = GetRenderSize(96f, 96f);
            float width = s.Width * options.Zoom;
            float height = s.Height * options.Zoom;
            byte[] result;
            using (GcSvgGraphics gc = DocumentUtilities.CreateSvgGraphics(width, height))
            {
                using (RenderingCache renderingCache = new RenderingCache(2000))
                {
                    gc.DrawTextAsPath = options.DrawSvgTextAsPath;
                    gc.PreciseCharPositions = options.PreciseCharPositions;
                    gc.EmbedFonts = options.EmbedSvgFonts;
                    if (gc.IsInterpolationModeSupported(options.InterpolationMode))
                    {
                        gc.InterpolationMode = options.InterpolationMode;
                    }
                    else
                    {
                        gc.InterpolationMode = GrapeCity.Documents.Drawing.InterpolationMode.NearestNeighbor;
                    }
                    Draw(gc, new RectangleF(0f, 0f, width, height), viewState, options.DrawAnnotations, options.DrawFormFields, renderingCache, options.IgnoreErrors);
                    using (GcSvgDocument doc = gc.ToSvgDocument())
                    {
                        AddSvgBackColor(doc, options.BackColor, width, height);
                        result = doc.ToSvgz();
                    }
                }
            }

            return result;
        }

        public byte[] ToSvgz(SaveAsImageOptions options = null)
        {
            return ToSvgz(null, options);
        }

        /// <summary>
        /// A fully transparent colour adds nothing. Otherwise a width × height rectangle filled
        /// with backColor is inserted after any leading clipPath, style and script children, which
        /// makes it the first painted element, beneath the page content.
        /// </summary>
        internal static void AddSvgBackColor(GcSvgDocument doc, Color backColor, float width, float height)
        {
            if (backColor.A > 0)
            {
                var children = doc.RootSvg.Children;
                int index;
                for (index = 0; index < children.Count; index++)
                {
                    var type = children[index].ElementType;
                    if (type != SvgElementType.ClipPath && type != SvgElementType.Style && type != SvgElementType.Script)
                        break;
                }
                children.Insert(index, new SvgRectElement { Width = new SvgLength(width, SvgLengthUnits.UserUnits), Height = new SvgLength(height, SvgLengthUnits.UserUnits), Fill = new SvgPaint(backColor) });
            }
        }

        /// <summary>
        /// Removes the content of the given layers from the page content and the annotations tied
        /// to them. The content is rewritten into one stream only if some layer block was actually
        /// removed.
        /// </summary>
        public void RemoveLayersContent(params OptionalContentGroup[] layers)
        {
            var operators = OperatorList.Build(this, 72f, 72f, true);
            int i = 0;
            bool modified = false;
            while (i < operators.Count)
            {
                // A BeginLayer matches when its layer is one of the given groups, or when it is a
                // membership dictionary all of whose groups are listed; a membership with no
                // groups never matches.
                var beginLayer = operators[i] as BeginLayer;
                if (beginLayer != null)
                {
                    bool removeContent = false;
                    if (beginLayer.Layer is OptionalContentGroup group)
                    {
                        removeContent = layers.Contains(group);
                    }
                    else if (beginLayer.Layer is OptionalContentMembership membership && membership.HasGroups)
                    {
                        var l = membership.Groups;
                        removeContent = true;
                        foreach (var lg in l)
                        {
                            if (!layers.Contains(lg))
                            {
                                removeContent = false;
                                break;
                            }
                        }
                    }
                    if (removeContent)
                    {
                        modified = true;

                        // Removes the begin marker and then the entry just past the layer's own
                        // operators, leaving the layer body between i and k.
                        operators.RemoveAt(i);
                        operators.RemoveAt(i + beginLayer.Operators.Count);

                        int k = i + beginLayer.Operators.Count;
                        while (i < k)
                        {
                            var op = operators[i];

                            // Removed text must still move the text position. ' becomes T*, and "
                            // becomes Tw and Tc with its spacings followed by T*. A null slot is
                            // inserted for the shown text, and that slot then gets a
                            // MoveToNextLine by the measured advance d1, d2, so text after the
                            // layer keeps its place; k grows with each insertion.
                            var showText = op as ShowTextBase;
                            if (showText != null)
                            {
                                float d1, d2;
                                if (op is ShowText1)
                                {
                                    operators[i] = MoveToStartNextLine.Instance;    // ' = T*
                                    i++;
                                    operators.Insert(i, null);
                                    k++;
                                }
                                else if (op is ShowText2 st2)
                                {
                                    operators[i] = new SetWordSpacing(st2.WordSpacing);     //" = Tw
                                    i++;
                                    operators.Insert(i, new SetCharacterSpacing(st2.CharacterSpacing));  //=Tc
                                    i++;
                                    operators.Insert(i, MoveToStartNextLine.Instance);      //  T*
                                    i++;
                                    operators.Insert(i, null);  // show text
                                    k += 3;
                                }
                                // TJ or Tj
                                showText.MeasureText(0, showText.Font.Count, out d1, out d2);
                                operators[i] = new MoveToNextLine(d1, d2);
                            }
                            else
                            {
                                // Painted paths are replaced by a ClosePath built from the same
                                // operators, bounds calculator and paint state; image draws are
                                // dropped, with k shrinking and i staying on the next operator.
                                var vp = op as VisualPathOperator;
                                if (vp != null)
                                {
                                    operators[i] = new ClosePath(vp.Operators, vp.BoundsCalculator, vp.PaintState);
                                }
                                else if (op is DoImage || op is DoImageWrapper)
                                {
                                    operators.RemoveAt(i);
                                    k--;
                                    continue;
                                }
                            }

                            i++;
                        }
                        // i now equals k, just past the rewritten range, so the outer loop resumes
                        // without its own increment.
                        continue;
                    }
                }
                i++;
            }

            //remove annotations
            for (i = Annotations.Count - 1; i >= 0; i--)
            {
                // Annotations whose Layer is one of the given groups are removed, walking
                // backwards so RemoveAt does not shift items not yet visited; annotations tied to
                // a membership dictionary are kept.
                var a = Annotations[i];
                if (a.Layer is OptionalContentGroup g && layers.Contains(g))
                {
                    Annotations.RemoveAt(i);
                }
            }

            // Only when content changed: the extra content streams are dropped and the serialized
            // operator list becomes the content of the single remaining stream.
            if (modified)
            {
                while (ContentStreams.Count > 1)
                    ContentStreams.RemoveAt(1);
                var strm = new MemoryStream();
                OperatorList.WriteOperators(operators, strm, Doc);
                ContentStreams[0].SetContent(strm, false);
            }
        }

        /// <summary>
        /// 取得此ページが使用している透過処理の機能を返します。
        /// </summary>
        /// <param name="checkAnnotations">指定したとき、注釈も含め評価を行います。存在しない場合はオブジェクトなしを表す既定値を返します。</param>
        /// <param name="ignoreErrors">指定したとき、PDF文書の解析時のエラーを無視します。存在しない場合は既定値として<c>true</c> が設定されます。</param>
        /// <returns>このページが使用している透過処理の機能</returns>
        /// <remarks>
        /// <list type="bullet">
        /// <item><see cref="TransparencyFeatures.Alpha"/>が返すのは、ページが不透明度 100% 未満のオブジェクトを使用していることを表します。</item>
        /// <item><see cref="TransparencyFeatures.Isolation"/>が返すのは、ページが透過グループ（<see cref="Group"/>クラスを参照）の<see cref="Group.IsIsolated"/>に <c>true</c> を設定したオブジェクトを使用していることを表します。</item>
        /// <item><see cref="TransparencyFeatures.Knockout"/>が返すのは、ページが透過グループ（<see cref="Group"/>クラスを参照）の<see cref="Group.IsKnockout"/>に<c>true</c> を設定したオブジェクトを使用していることを表します。</item>
        /// <item><see cref="TransparencyFeatures.BlendMode"/>が返すのは、ページが<c>Normal</c> 以外の<see cref="PdfBlendMode"/>で指定されたオブジェクトを使用していることを表します。</item>
        /// <item><see cref="TransparencyFeatures.SoftMask"/>が返すのは、ページがマスク領域の形状にかかわらない値（不透明度）を持たせたソフトマスクを使用していることを表します。</item>
        /// </list>
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TransparencyFeatures GetTransparencyFeatures(bool checkAnnotations = true, bool ignoreErrors = true)
        {
            // Scans the joined page content with the page resources. When checkAnnotations is set,
            // it then ORs in the features of every form in each annotation's appearances. A page
            // with no content returns None without looking at its annotations.
            using (var strm = GetStream())
            {
                if (strm != null)
                {
                    var resources = ResourceDictionary;
                    var parser = new ContentStreamParser2(Doc, strm, false, resources);
                    var features = TransparencyScanner.Scan(parser, resources, ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw);
                    if (checkAnnotations)
                    {
                        //gather transparency features from appearance streams of annotations.
                        foreach (var a in AnnotationList)
                        {
                            // Each appearance form is scanned with the page resources passed
                            // along; returning true keeps ForEachResource going over the rest.
                            a.ForEachResource((aps, frm) => { features |= frm.GetTransparencyFeatures(resources, ignoreErrors); return true; });

                        }
                    }
                    return features;
                }
                else
                    return TransparencyFeatures.None;
            }
        }

        /// <summary>
        /// ページ コンテンツを表示し、任意でアノテーションとフォーム フィールドを表示します。
        /// 結果レンダリングのサイズは、<see cref="Page.GetRenderSize(float, float)"/>で指定される出力サイズと一致する必要があります。
        /// </summary>
        /// <param name="graphics">描画先のグラフィックスオブジェクト</param>
        /// <param name="bounds">描画する領域</param>
        /// <param name="drawAnnotations">アノテーションを描画するときには <c>true</c> 、描画しないときには <c>false</c> を設定します。</param>
        /// <param name="drawFormFields">フォームフィールドを描画するときには <c>true</c> 、描画しないときには <c>false</c> を設定します。</param>
        /// <param name="renderingCache">レンダリングキャッシュ</param>
        /// <param name="print">印刷向けの描画を行うときには <c>true</c> 、描画しないときには <c>false</c> を設定します。</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視するときには <c>true</c> 、無視しないときには <c>false</c> を設定します。</param>
        public void Draw(GcGraphics graphics, RectangleF bounds, bool drawAnnotations = true, bool drawFormFields = true, RenderingCache renderingCache = null, bool print = false, bool ignoreErrors = true)
        {
            // print selects a ViewState in Print mode, whose filter below requires the Print flag;
            // otherwise null is passed and the default view state applies.
            this.Draw(graphics, bounds, print ? new ViewState(Doc, true) { Mode = ViewState.ViewMode.Print } : null, drawAnnotations, drawFormFields, renderingCache, ignoreErrors);
        }

        /// <summary>
        /// ページ コンテンツを表示し、任意でアノテーションとフォーム フィールドを表示します。
        /// 結果レンダリングのサイズは、<see cref="Page.GetRenderSize(float, float)"/>で指定される出力サイズと一致する必要があります。
        /// </summary>
        /// <param name="graphics">描画先のグラフィックスオブジェクト</param>
        /// <param name="bounds">描画する領域</param>
        /// <param name="viewState">描画時に適用するビューステート</param>
        /// <param name="drawAnnotations">アノテーションを描画するときには <c>true</c> 、描画しないときには <c>false</c> を設定します。</param>
        /// <param name="drawFormFields">フォームフィールドを描画するときには <c>true</c> 、描画しないときには <c>false</c> を設定します。</param>
        /// <param name="renderingCache">レンダリングキャッシュ</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視するときには <c>true</c> 、無視しないときには <c>false</c> を設定します。</param>
        /// <param name="drawFilter">Called for each annotation that would be drawn; it can leave the annotation out.</param>
        public void Draw(GcGraphics graphics, RectangleF bounds, ViewState viewState, bool drawAnnotations = true, bool drawFormFields = true, RenderingCache renderingCache = null, bool ignoreErrors = true, SaveAsImageOptions.DrawAnnotationFilterCallback drawFilter = null)

        {
            if (viewState == null)
                viewState = new ViewState(Doc, false);
            var mode = viewState == null ? ViewState.ViewMode.View : viewState.Mode;

            // Page content is drawn first and the chosen annotations on top; the block operation
            // is always ended in finally, even when rendering throws.
            graphics.BeginBlockOperation();
            try
            {
                List<AnnotationBase> annots = null;
                // annots stays null when both draw flags are off or the page has no annotations.
                // Otherwise hidden annotations and replies are skipped. Print mode needs the Print
                // flag, and other modes skip NoView. Widgets need a field and drawFormFields,
                // while other annotations need drawAnnotations.
                if ((drawAnnotations || drawFormFields) && AnnotationList.Count > 0)
                {
                    annots = new List<AnnotationBase>(AnnotationList.Count);
                    foreach (var a in AnnotationList)
                    {
                        if ((a.Flags & AnnotationFlags.Hidden) != 0)
                            continue;
                        var ma = a as MarkupAnnotation;
                        if (ma != null && ma.ReferenceAnnotation != null && ma.ReferenceType == AnnotationReferenceType.Reply)
                            continue;
                        if (mode == ViewState.ViewMode.Print)
                        {
                            if ((a.Flags & AnnotationFlags.Print) == 0)
                                continue;
                        }
                        else
                        {
                            if ((a.Flags & AnnotationFlags.NoView) != 0)
                                continue;
                        }
                        if (a is WidgetAnnotation w)
                        {
                            // A widget without a Field is never drawn, even when drawFormFields is
                            // true.
                            if (w.Field == null)
                                continue;
                            if (!drawFormFields)
                                continue;
                        }
                        else
                        {
                            if (!drawAnnotations)
                                continue;
                        }
                        // The caller's filter may still leave the annotation out.
                        if (drawFilter != null)
                        {
                            bool draw = true;
                            drawFilter(Doc, this, a, ref draw);
                            if (!draw)
                                continue;
                        }
                        annots.Add(a);
                    }
                }

                // A page with no content draws no page content, but its annotations are still
                // drawn below.
                using (var stream = GetStream())
                {
                    if (stream != null)
                    {
                        var resources = ResourceDictionary;
                        var parser = new ContentStreamParser2(Doc, stream, true, resources);
                        var userSpaceToDeviceSpaceMatrix = GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution);
                        var renderSize = GetRenderSize(graphics.Resolution, graphics.Resolution);
                        // t fits the page render size into bounds, scaling by bounds/renderSize
                        // and then offsetting to the bounds origin. Example: a 612 × 792 page at
                        // 96 DPI renders 816 × 1056, so bounds (10, 20, 408, 528) give a scale of
                        // 0.5 and an offset of (10, 20).
                        var t = Matrix3x2.Identity;
                        t.M31 = bounds.X;
                        t.M32 = bounds.Y;
                        t.M11 = bounds.Width / renderSize.Width;
                        t.M22 = bounds.Height / renderSize.Height;
                        userSpaceToDeviceSpaceMatrix = Matrix3x2.Multiply(userSpaceToDeviceSpaceMatrix, t);

                        // The clip rectangle is bounds carried back through the inverse of the
                        // graphics' current transform.
                        Matrix3x2.Invert(graphics.GetTransformInternal(), out var inverseTransform);
                        var clipBounds = inverseTransform.Transform(bounds).ToRect();
                        var renderer = new PdfCanvasRenderer(parser, userSpaceToDeviceSpaceMatrix, resources, graphics, renderingCache, ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, clipBounds, false, viewState);

                        // Initialize runs the renderer over the parsed content.
                        renderer.Initialize();
                    }
                }

                if (annots != null)
                {
                    DrawAnnotations(graphics, bounds, annots, viewState, renderingCache, ignoreErrors);
                }
            }
            finally
            {
                graphics.EndBlockOperation();
            }
        }

        /// <summary>
        /// Returns each annotation, in AnnotationList order, with its rectangle in device space for
        /// the given bounds and DPI, using the same bounds fit as Draw. For annotations on exactly
        /// one page, Y is first mirrored about MediaBox.Bottom (y becomes Bottom − y) before the
        /// page transform; other annotations transform annot.Rect as is.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IList<Tuple<AnnotationBase, RectangleF>> GetAnnotations(RectangleF bounds, float dpiX, float dpiY)
        {
            var userSpaceToDeviceSpaceMatrix = GetUserToDeviceMatrix(dpiX, dpiY);
            var renderSize = GetRenderSize(dpiX, dpiY);
            var resizeMatrix = Matrix3x2.Identity;
            resizeMatrix.M31 = bounds.X;
            resizeMatrix.M32 = bounds.Y;
            resizeMatrix.M11 = bounds.Width / renderSize.Width;
            resizeMatrix.M22 = bounds.Height / renderSize.Height;

            userSpaceToDeviceSpaceMatrix = Matrix3x2.Multiply(userSpaceToDeviceSpaceMatrix, resizeMatrix);

            var flip = Matrix3x2.Identity;
            flip.M22 = -1;
            flip.M32 = MediaBox.Bottom;
            flip = Matrix3x2.Multiply(flip, userSpaceToDeviceSpaceMatrix);

            var locations = new Tuple<AnnotationBase, RectangleF>[AnnotationList.Count];

            for (int idx = 0; idx < AnnotationList.Count; idx++)
            {
                var annot = AnnotationList[idx];
                RectangleF rect;
                if (annot.Pages.Count == 1)
                    rect = flip.Transform(annot.Rect).ToRect();
                else
                    rect = userSpaceToDeviceSpaceMatrix.Transform(annot.Rect).ToRect();
                locations[idx] = new Tuple<AnnotationBase, RectangleF>(annot, rect);
            }
            return locations;
        }

        public void DrawAnnotations(GcGraphics graphics, RectangleF bounds, IList<AnnotationBase> annotations, RenderingCache renderingCache = null, bool ignoreErrors = true)
        {
            DrawAnnotations(graphics, bounds, annotations, null, renderingCache, ignoreErrors);
        }

        public void DrawAnnotations(GcGraphics graphics, RectangleF bounds, IList<AnnotationBase> annotations, ViewState viewState, RenderingCache renderingCache = null, bool ignoreErrors = true)
        {
            // Draws the given annotations in list order over whatever is already drawn, using the
            // same bounds fit as Draw; a null viewState becomes a default one.
            if (viewState == null)
                viewState = new ViewState(Doc, false);

            var resources = ResourceDictionary;
            var mediaBounds = MediaBox;

            var userSpaceToDeviceSpaceMatrix = GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution);
            // dMatrix is the same mapping without page rotation. Both matrices get the bounds fit
            // t, and Y-mirrored variants of both are passed to OnDraw.
            var dMatrix = GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution, true);
            //ここで resolution には Graphics.Resolution を使用していますが、Image さえ作成できればいいので、問題ないと思います。
            var renderSize = GetRenderSize(graphics.Resolution, graphics.Resolution);

            var t = Matrix3x2.Identity;
            t.M31 = bounds.X;
            t.M32 = bounds.Y;
            t.M11 = bounds.Width / renderSize.Width;
            t.M22 = bounds.Height / renderSize.Height;
            userSpaceToDeviceSpaceMatrix = Matrix3x2.Multiply(userSpaceToDeviceSpaceMatrix, t);
            dMatrix = Matrix3x2.Multiply(dMatrix, t);

            var flipYMatrix = Matrix3x2.Identity;
            flipYMatrix.M22 = -1;
            flipYMatrix.M32 = mediaBounds.Bottom;
            flipYMatrix = Matrix3x2.Multiply(flipYMatrix, userSpaceToDeviceSpaceMatrix);

            var flipYMatrixForD = Matrix3x2.Identity;
            flipYMatrixForD.M22 = -1;
            flipYMatrixForD.M32 = mediaBounds.Bottom;
            flipYMatrixForD = Matrix3x2.Multiply(flipYMatrixForD, dMatrix);

            graphics.BeginBlockOperation();
            try
            {
                foreach (var annot in annotations)
                {
                    //draw with its appearances.
                    var frmObj = annot.GetNormalAppearance();
                    // An annotation with a non-empty normal appearance, not in rollover-down
                    // display mode, is rendered from that form into its PdfRect when the form's
                    // layer is active; a rectangle of zero or negative size is skipped. Otherwise
                    // the annotation draws itself with OnDraw when its own layer is active.
                    if (frmObj != null && frmObj.HasContent() && !annot.IsDisplayModeRolloverDown)
                    {
                        if (frmObj.Layer == null || viewState == null || viewState.IsLayerActive(frmObj.Layer))
                        {
                            var rect = annot.PdfRect;
                            if (rect.Width <= 0 || rect.Height <= 0)
                                continue;

                            frmObj.Render(graphics, rect, viewState, userSpaceToDeviceSpaceMatrix, resources, renderingCache, ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw);
                        }
                    }
                    else      //draw a non-form annotation with graphics
                    {
                        if (annot.Layer == null || viewState == null || viewState.IsLayerActive(annot.Layer))
                            annot.OnDraw(this, graphics, flipYMatrix, flipYMatrixForD);
                    }
                }
            }
            finally
            {
                graphics.EndBlockOperation();
            }
        }

        /// <summary>
        /// Draws every annotation of the page, unfiltered, ignoring errors and with the default
        /// view state.
        /// </summary>
        public void DrawAnnotations(GcGraphics graphics, RectangleF bounds, RenderingCache renderingCache = null)
        {
            this.DrawAnnotations(graphics, bounds, AnnotationList, renderingCache, true);
        }

        /// <summary>
        /// このページが参照するページラベルからページラベル範囲を返します。<see cref="PageCollection.Owner"/> もしくは <see cref="EldeRaDocument.AddNewPage()"/> により作成されたページから呼び出すことを推奨します。
        /// </summary>
        /// <returns>このページの<see cref="PageLabelingRange"/>。ページラベルがなければ<c>null</c></returns>
        public PageLabelingRange GetPageLabelingRange()
        {
            return this.Doc?.Core.PageLabels.GetRangeForPage(this.Index);
        }

        /// <summary>
        /// ページラベルを取得します
        /// </summary>
        /// <returns>ページラベル</returns>
        public string GetLabel()
        {
            // Without a document the label is empty; without a labeling range it is the 1-based
            // page number, so index 4 gives "5".
            if (Doc == null)
                return string.Empty;
            var pageIndex = Index;
            var range = Doc.Core.PageLabels.GetRangeForPage(pageIndex);
            if (range != null)
                return range.GetPageLabel(pageIndex);
            else
                return (pageIndex + 1).ToString();
        }

        /// <summary>
        /// このページが直接参照するフォントのコレクションを返します。
        /// </summary>
        /// <returns>このページが直接参照するフォント。</returns>
        public ICollection<GrapeCity.Documents.Pdf.Text.Font> GetUsedFonts()
        {
            // stream is null for a page without content and is disposed once the fonts are
            // collected.
            var stream = GetStream();
            using (stream)
                return UsedFontCollector.CollectUsedFonts(Doc, stream, ResourceDictionary);
        }

        /// <summary>
        /// 指定された領域の表を取得します。
        /// </summary>
        /// <param name="bounds">検索範囲</param>
        /// <param name="viewState">表示の状態</param>
        /// <param name="options">検索オプション</param>
        /// <param name="dpiX">検索範囲のX方向におけるDPI</param>
        /// <param name="dpiY">検索範囲のY方向におけるDPI</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視する場合は<c>true</c>。解析や認識を中止する場合は<c>false</c></param>
        /// <returns>表の情報</returns>
        public ITable GetTable(RectangleF bounds, ViewState viewState, TableExtractOptions options = null, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            // Text layout is analysed over the whole page without per-character positions, then
            // narrowed to bounds before table recognition runs with the document's recognition
            // options.
            var re = this.CreateRenderContext(viewState, false, dpiX, dpiY, ignoreErrors, options);
            re = re.FilterByArea(bounds);
            var r = TableRecognizer.Instance.Recognize(this, re, options, Doc.RecognitionOptions);
            return r;
        }

        /// <summary>
        /// 指定された領域の表を取得します。
        /// </summary>
        /// <param name="bounds">検索範囲</param>
        /// <param name="options">検索オプション</param>
        /// <param name="dpiX">検索範囲のX方向におけるDPI</param>
        /// <param name="dpiY">検索範囲のY方向におけるDPI</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視する場合は<c>true</c>。解析や認識を中止する場合は<c>false</c></param>
        /// <returns>表の情報</returns>
        public ITable GetTable(RectangleF bounds, TableExtractOptions options = null, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            return GetTable(bounds, null, options, dpiX, dpiY, ignoreErrors);
        }

        /// <summary>
        /// PDFのコンテンツストリームに描画する文字列と位置情報からテキストマップを生成して返します。
        /// </summary>
        /// <param name="viewState">位置を求める際に使用する表示状態のインスタンス。<c>null</c>の場合は、デフォルトのViewStateを使用して処理されます。</param>
        /// <param name="includeTextPosition">個々の文字の正しい位置情報を求める場合は<c>true</c></param>
        /// <param name="dpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="dpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視する場合は<c>true</c>。処理を中止する場合は<c>false</c></param>
        /// <returns>テキストマップ</returns>
        public ITextMap GetTextMap(ViewState viewState, bool includeTextPosition, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            // ignoreErrors selects ErrorMode.Ignore or ErrorMode.Throw; the other GetTextMap
            // overloads forward here with a null view state or with includeTextPosition false.
            return PageTextMap.Recognize(this, viewState, dpiX, dpiY, ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, includeTextPosition);
        }

        /// <summary>
        /// PDFのコンテンツストリームに描画する文字列、するを描画するためのメトリックスを含むテキストマップを生成します。
        /// </summary>
        /// <param name="viewState">位置を求める際に使用する表示状態のインスタンス。<c>null</c>の場合は、デフォルトのViewStateを使用して処理されます。</param>
        /// <param name="dpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="dpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視する場合は<c>true</c>。処理を中止する場合は<c>false</c></param>
        /// <returns>テキストマップ</returns>
        public ITextMap GetTextMap(ViewState viewState, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            return GetTextMap(viewState, false, dpiX, dpiY, ignoreErrors);
        }

        /// <summary>
        /// PDFのコンテンツストリームに描画する文字列と位置情報からテキストマップを生成して返します。
        /// </summary>
        /// <param name="includeTextPosition">個々の文字の正しい位置情報を求める場合は<c>true</c></param>
        /// <param name="dpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="dpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視する場合は<c>true</c>。処理を中止する場合は<c>false</c></param>
        /// <returns>テキストマップ</returns>
        public ITextMap GetTextMap(bool includeTextPosition, float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            return GetTextMap(null, includeTextPosition, dpiX, dpiY, ignoreErrors);
        }

        /// <summary>
        /// PDFのコンテンツストリームに描画する文字列、するを描画するためのメトリックスを含むテキストマップを生成します。
        /// </summary>
        /// <param name="dpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="dpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視する場合は<c>true</c>。処理を中止する場合は<c>false</c></param>
        /// <returns>テキストマップ</returns>
        public ITextMap GetTextMap(float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
        {
            return GetTextMap(null, dpiX, dpiY, ignoreErrors);
        }

        public string GetText(ViewState viewState, bool ignoreErrors = true)
        {
            // Recognizes at 72 DPI without per-character positions; every line, the last included,
            // is followed by "\r\n", and null comes back when recognition returns null.
            var textMap = PageTextMap.Recognize(this, viewState, 72f, 72f, ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, false);
            if (textMap == null)
                return null;
            var sb = new StringBuilder();
            foreach (ITextLine line in textMap)
            {
                sb.Append(line.Text);
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        public string GetText(bool ignoreErrors = true)
        {
            return GetText(null, ignoreErrors);
        }

        /// <summary>
        /// 座標の向きを調整します。
        /// </summary>
        /// <param name="value">座標の値</param>
        /// <param name="fromBottomLeft">左下を起点に調整を行う場合には<c>true</c> 、左上を起点に調整を行う場合には<c>false</c>を設定します。</param>
        /// <param name="deviceDpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="deviceDpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <returns>描画対象のDevice座標におけるページ座標</returns>
        public Quadrilateral AdjustCoordinates(Quadrilateral value, bool fromBottomLeft = false, float deviceDpiX = 72f, float deviceDpiY = 72f)
        {
            // Inverts the user-to-device matrix to take device coordinates back to PDF user space,
            // whose origin is bottom-left; unless fromBottomLeft is set, the result is flipped
            // against MediaBox. Example: at 72 DPI with a 612 × 792 box and no rotation, device
            // (0, 0) maps back to user (0, 792).
            var g = GetUserToDeviceMatrix(deviceDpiX, deviceDpiY);
            Matrix3x2.Invert(g, out g);
            var q = g.Transform(value);
            if (!fromBottomLeft)
                q = DocumentUtilities.FlipQuad(MediaBox, q);
            return q;
        }

        /// <summary>
        /// 座標の向きを調整します。
        /// </summary>
        /// <param name="value">座標の値</param>
        /// <param name="fromBottomLeft">左下を起点に調整を行う場合には<c>true</c> 、左上を起点に調整を行う場合には<c>false</c>を設定します。</param>
        /// <param name="deviceDpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="deviceDpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <returns>描画対象のDevice座標におけるページ座標</returns>
        public PointF AdjustCoordinates(PointF value, bool fromBottomLeft = false, float deviceDpiX = 72f, float deviceDpiY = 72f)
        {
            // Same steps as the quadrilateral overload, for a single point.
            var g = GetUserToDeviceMatrix(deviceDpiX, deviceDpiY);
            Matrix3x2.Invert(g, out g);
            var p = g.Transform(value);
            if (!fromBottomLeft)
                p = DocumentUtilities.FlipPoint(MediaBox, p);
            return p;
        }

        /// <summary>
        /// 座標の向きを調整します。
        /// </summary>
        /// <param name="value">座標の値</param>
        /// <param name="fromBottomLeft">左下を起点に調整を行う場合には<c>true</c> 、左上を起点に調整を行う場合には<c>false</c>を設定します。</param>
        /// <param name="deviceDpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="deviceDpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <returns>描画対象のDevice座標におけるページ座標</returns>
        public RectangleF AdjustCoordinates(RectangleF value, bool fromBottomLeft = false, float deviceDpiX = 72f, float deviceDpiY = 72f)
        {
            var g = GetUserToDeviceMatrix(deviceDpiX, deviceDpiY);
            Matrix3x2.Invert(g, out g);
            // The rectangle is transformed as a quadrilateral, so rotation is kept until ToRect
            // takes its bounding rectangle.
            var rect = g.Transform(value);
            if (!fromBottomLeft)
                rect = DocumentUtilities.FlipQuad(MediaBox, rect);
            return rect.ToRect();
        }

        /// <summary>
        /// 描画時のページサイズを返します。
        /// </summary>
        /// <param name="deviceDpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="deviceDpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <returns>ページの描画サイズ</returns>
        public SizeF GetRenderSize(float deviceDpiX = 72f, float deviceDpiY = 72f)
        {
            // Uses CropBox, own or inherited, when present and MediaBox otherwise; a non-positive
            // width or height falls back to 612 × 792. The size is scaled by dpi/72 and swapped
            // for a Rotate of 90 or 270. Example: 612 × 792 at 96 DPI gives 816 × 1056, and a
            // Rotate of −90 normalizes to 270 and gives 1056 × 816.
            var cropBox = CropBox;
            var result = cropBox != null ? cropBox.Value.Size : MediaBox.Size;
            if (result.Width <= 0 || result.Height <= 0)      // invalid page box
                result = new SizeF(DefaultWidth, DefaultHeight);

            const float pointUnitDpi = 72f;

            result.Width *= deviceDpiX / pointUnitDpi;
            result.Height *= deviceDpiY / pointUnitDpi;

            int rotate = Rotate % 360;
            if (rotate < 0)
                rotate += 360;
            if (rotate == 90 || rotate == 270)
                return new SizeF(result.Height, result.Width);
            else
                return result;
        }

        /// <summary>
        /// ユーザー空間からデバイス空間に適用される変換行列を取得します。
        /// </summary>
        /// <param name="deviceDpiX">デバイスのDPI（X軸方向）</param>
        /// <param name="deviceDpiY">デバイスのDPI（Y軸方向）</param>
        /// <param name="ignoreRotate">回転を無視する場合には<c>true</c> 、回転を無視しない場合には<c>false</c>を指定します。</param>
        /// <returns>ユーザー空間からデバイス空間に適用される変換行列の値。</returns>
        public Matrix3x2 GetUserToDeviceMatrix(float deviceDpiX, float deviceDpiY, bool ignoreRotate = false)
        {
            // With row vectors, x' = x·M11 + y·M21 + M31 and y' = x·M12 + y·M22 + M32, where sX
            // and sY are dpi/72. The unrotated form scales by sX and sY, negates Y and shifts so
            // that rect.Left and rect.Bottom, the larger Y, land on 0. Example at 72 DPI with box
            // (0, 0, 612, 792): user (0, 792) goes to (0, 0) and (612, 0) goes to (612, 792).
            var cropBox = CropBox;
            var rect = cropBox.HasValue ? cropBox.Value : MediaBox;

            // invalid page box
            if (rect.Width <= 0 || rect.Height <= 0)
                rect = new RectangleF(0f, 0f, DefaultWidth, DefaultHeight);

            float deviceDpiX72 = deviceDpiX / 72;
            float deviceDpiY72 = deviceDpiY / 72;

            // ignoreRotate returns the unrotated form, the same one the default case uses.
            if (ignoreRotate)
            {
                return new Matrix3x2(deviceDpiX72, 0f, 0f, -deviceDpiY72, -rect.Left * deviceDpiX72, rect.Bottom * deviceDpiY72);
            }
            int rotate = Rotate % 360;
            if (rotate < 0)
                rotate += 360;
            switch (rotate)
            {
                // x' = y·sY − Top·sX and y' = x·sX − Left·sY; with box (0, 0, 612, 792) at 72 DPI,
                // (612, 792) goes to (792, 612), matching the swapped render size.
                case 90:
                    return new Matrix3x2(0, deviceDpiX72, deviceDpiY72, 0, -rect.Top * deviceDpiX72, -rect.Left * deviceDpiY72);
                // x' = (Right − x)·sX and y' = (y − Top)·sY, turning the page upside down within
                // the same size.
                case 180:
                    return new Matrix3x2(-deviceDpiX72, 0, 0, deviceDpiY72, rect.Right * deviceDpiX72, -rect.Top * deviceDpiY72);
                // x' = Bottom·sX − y·sY and y' = Right·sY − x·sX.
                case 270:
                    return new Matrix3x2(0, -deviceDpiX72, -deviceDpiY72, 0, rect.Bottom * deviceDpiX72, rect.Right * deviceDpiY72);
                default:
                    return new Matrix3x2(deviceDpiX72, 0, 0, -deviceDpiY72, -rect.Left * deviceDpiX72, rect.Bottom * deviceDpiY72);
            }
        }

        /// <summary>
        /// このページからコンテンツストリームを返します。
        /// </summary>
        /// <returns>ページコンテンツストリーム（ページにコンテンツストリームがない場合は<c>null</c>）</returns>
        public Stream GetStream()
        {
            // Throws while the document writes in StartEndDoc mode, and returns null when no
            // content stream has content. Otherwise all streams are written in order into a new
            // MemoryStream with one space between neighbours, so the last token of one stream and
            // the first of the next stay apart. The stream is rewound, and the caller disposes it.
            if (Doc.CurrentWriteState == DocumentMode.StartEndDoc)
                throw new InvalidOperationException();
            bool hasContent = false;
            foreach (var pcs in m_ContentStreams)
            {
                if (pcs.HasContent())
                {
                    hasContent = true;
                    break;
                }
            }
            if (!hasContent)
                return null;
            var strm = new MemoryStream();
            for (int i = 0; i < m_ContentStreams.Count; i++)
            {
                m_ContentStreams[i].WriteTo(strm);
                if (i < m_ContentStreams.Count - 1)
                    strm.WriteByte((byte)' ');
            }
            strm.Seek(0, System.IO.SeekOrigin.Begin);
            return strm;
        }

        /// <summary>
        /// ページからオペレータリストを取得します。
        /// </summary>
        /// <param name="viewState">描画時に適用するビューステート</param>
        /// <param name="dpiX">DPI（X軸方向）。既定値は72です。</param>
        /// <param name="dpiY">DPI（Y軸方向）。既定値は72です。</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視するときには <c>true</c> 、無視しないときには <c>false</c> を設定します。</param>
        /// <returns>オペレータリスト</returns>
        public OperatorList GetOperators(ViewState viewState = null, float dpiX = 72f, float dpiY = 72f, bool ignoreErrors = true)
        {
            // The operators are built for the whole page at the given DPI.
            var renderSize = GetRenderSize(dpiX, dpiY);
            var bounds = new RectangleF(0f, 0f, renderSize.Width, renderSize.Height);
            return OperatorList.Build(this, bounds, viewState, dpiX, dpiY, ignoreErrors);
        }

        /// <summary>
        /// このページの画像を返します。
        /// </summary>
        /// <param name="dpiX">DPI（X軸方向）</param>
        /// <param name="dpiY">DPI（Y軸方向）</param>
        /// <returns>ページの画像</returns>
        public IList<PdfImageInfo> GetImages(float dpiX = 72f, float dpiY = 72f)
        {
            return GetImages(dpiX, dpiY, true);
        }

        /// <summary>
        /// Fits an appearance form onto its annotation: the form BBox, transformed by the form
        /// Matrix, is scaled and shifted onto the annotation's PdfRect, and the annotation
        /// rectangle stands in when the BBox has no positive area. The product applies the form
        /// Matrix, then this fit, then the page transform, in System.Numerics row-vector order.
        /// </summary>
        internal void GetFormXObjectTransformMatrix(AnnotationBase annot, FormXObject obj, Matrix3x2 userSpaceTodeviceSpaceMatrix, out Matrix3x2 outMatrix, out PageResources outRes)
        {
            var appRect = annot.PdfRect;
            var objMatrix = obj.Matrix;
            var objBBox = obj.Bounds;
            RectangleF bounds;
            if (objBBox.Width > 0 && objBBox.Height > 0)
                bounds = objMatrix.Transform(objBBox).ToRect();
            else
                bounds = appRect;

            // Example: an identity Matrix, BBox (0, 0, 100, 50) and annotation rectangle (200,
            // 300, 200, 100) give a scale of 2 and 2 and an offset of (200, 300).
            var m = new Matrix3x2(appRect.Width / bounds.Width, 0f, 0f, appRect.Height / bounds.Height, appRect.X - bounds.X, appRect.Y - bounds.Y);
            m = Matrix3x2.Multiply(objMatrix, m);
            m = Matrix3x2.Multiply(m, userSpaceTodeviceSpaceMatrix);
            outMatrix = m;
            // The form's own resources win; the page resources are used otherwise.
            outRes = obj.Resources ?? ResourceDictionary;
        }

        /// <summary>
        /// Collects image placements from the page content and then from every appearance form of
        /// each annotation, each with its own transform. When ignoreAnnotations is given,
        /// HashSet.Add returns false for an annotation already handled, so an annotation shared by
        /// pages is processed once across calls.
        /// </summary>
        internal void AddBitmapsOnPage(float dpiX, float dpiY, ErrorMode validationMode, ImageInfoCollection images, HashSet<AnnotationBase> ignoreAnnotations)
        {
            var userSpaceToDeviceSpaceMatrix = GetUserToDeviceMatrix(dpiX, dpiY);

            //page contents
            using (var strm = GetStream())
            {
                if (strm != null)
                {
                    AnnotationImageLocator.Process(strm, this, null, null, ResourceDictionary, userSpaceToDeviceSpaceMatrix, images, validationMode);
                }
            }

            //page annotations
            foreach (var annot in Annotations)
            {
                if (ignoreAnnotations != null && !ignoreAnnotations.Add(annot))
                    continue;
                annot.ForEachResource((value, xobj) =>
                {
                    using (var strm = xobj.GetStream())
                    {
                        if (strm != null)
                        {
                            Matrix3x2 matrix;
                            PageResources resDict;
                            GetFormXObjectTransformMatrix(annot, xobj, userSpaceToDeviceSpaceMatrix, out matrix, out resDict);

                            AnnotationImageLocator.Process(strm, this, annot, xobj, resDict, matrix, images, validationMode);
                        }
                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// このページの画像を返します。
        /// </summary>
        /// <param name="dpiX">DPI（X軸方向）</param>
        /// <param name="dpiY">DPI（Y軸方向）</param>
        /// <param name="ignoreErrors">PDF文書の解析時のエラーを無視するときには <c>true</c> 、無視しないときには <c>false</c> を設定します。</param>
        /// <returns>ページの画像</returns>
        public IList<PdfImageInfo> GetImages(float dpiX, float dpiY, bool ignoreErrors)
        {
            // A fresh collection and no ignore set, so every annotation of this page is scanned.
            var validationMode = ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw;
            var images = new ImageInfoCollection();
            AddBitmapsOnPage(dpiX, dpiY, validationMode, images, null);
            return images;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetContent(OperatorList operatorList)
        {
            // Serializes the operator list and replaces the page content with it through
            // SetContent(MemoryStream) with copyStream false.
            if (operatorList == null)
                throw new ArgumentNullException(nameof(operatorList));
            var strm = new MemoryStream();
            OperatorList.WriteOperators(operatorList, strm, Doc);
            SetContent(strm, false);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetContent(ITextMap textMap, bool updateNestedContentStreams)
        {
            // Accepts only a PageTextMap that holds operators. Content is first reduced to one
            // stream; with updateNestedContentStreams the operators go through
            // WriteToContentStream, otherwise they are serialized into that single stream.
            var map = textMap as PageTextMap;
            if (map == null || map.operators == null)
                throw new ArgumentException(nameof(textMap));
            ResetContentStreams();
            if (updateNestedContentStreams)
            {
                OperatorList.WriteToContentStream(Doc, ContentStreams[0], map.operators);
                return;
            }
            var strm = new MemoryStream();
            OperatorList.WriteOperators(map.operators, strm, Doc);
            ContentStreams[0].SetContent(strm, false);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetContent(MemoryStream stream, bool copyStream = true)
        {
            // Reduces the content to one stream before handing it the new data.
            ResetContentStreams();
            ContentStreams[0].SetContent(stream, copyStream);
        }

        /// <summary>
        /// Leaves exactly one content stream: streams after the first are removed, or a new empty
        /// one is added when there is none.
        /// </summary>
        private void ResetContentStreams()
        {
            if (ContentStreams.Count > 0)
            {
                while (ContentStreams.Count > 1)
                    ContentStreams.RemoveAt(1);
            }
            else
                ContentStreams.Add(new PageContentStream(Doc));
        }

        public void ReplaceText(FindTextParams findTextParams, string newText, GrapeCity.Documents.Text.Font font = null, float? fontSize = null)
        {
            // Recognizes text with per-character positions, gathers every match of findTextParams
            // into one fragment and replaces them all in one call; recognition errors are ignored,
            // and a null text map changes nothing.
            var textMap = PageTextMap.Recognize(this, findTextParams.ViewState, findTextParams.DpiX, findTextParams.DpiY, ErrorMode.Ignore, true);
            if (textMap != null)
            {
                var fragment = new TextMapFragment();
                textMap.FindText(findTextParams, fp => fragment.Add(fp.TextMapFragment));
                textMap.ReplaceText(fragment, newText, font, fontSize);
            }
        }

        public void ReplaceText(ViewState viewState, TextMapFragment fragment, string newText, GrapeCity.Documents.Text.Font font = null, float? fontSize = null)
        {
            // Fragment overloads recognize at 72 DPI with per-character positions.
            var textMap = PageTextMap.Recognize(this, viewState, 72f, 72f, ErrorMode.Ignore, true);
            textMap.ReplaceText(fragment, newText, font, fontSize);
        }

        public void ReplaceText(TextMapFragment fragment, string newText, GrapeCity.Documents.Text.Font font = null, float? fontSize = null)
        {
            ReplaceText(null, fragment, newText, font, fontSize);
        }

        public void DeleteText(FindTextParams findTextParams, DeleteTextMode mode)
        {
            // Same gathering as ReplaceText, ending in a single DeleteText call with the chosen
            // mode.
            var textMap = PageTextMap.Recognize(this, findTextParams.ViewState, findTextParams.DpiX, findTextParams.DpiY, ErrorMode.Ignore, true);
            if (textMap != null)
            {
                var fragment = new TextMapFragment();
                textMap.FindText(findTextParams, fp => fragment.Add(fp.TextMapFragment));
                textMap.DeleteText(fragment, mode);
            }
        }

        public void DeleteText(ViewState viewState, TextMapFragment fragment, DeleteTextMode mode)
        {
            var textMap = PageTextMap.Recognize(this, viewState, 72f, 72f, ErrorMode.Ignore, true);
            textMap.DeleteText(fragment, mode);
        }

        public void DeleteText(TextMapFragment fragment, DeleteTextMode mode)
        {
            DeleteText(null, fragment, mode);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ITextMap CreateEmptyTextMap()
        {
            return new PageTextMap(null);
        }

        #region Public properties

        public IPdfDict PieceInfo
        {
            get
            {
                // Null when the PieceInfo entry is missing or TryGet cannot read it as a
                // dictionary.
                if (m_PdfObject.TryGet(PdfName.Std.PieceInfo, out IPdfDict d, true))
                    return d;
                return null;
            }
        }

        public float? TransitionDuration
        {
            get => m_PdfObject.GetFloat(PdfName.Std.Dur, null);
            set
            {
                // Setting the current value changes nothing.
                if (value == TransitionDuration)
                    return;
                m_PdfObject.SetFloat(PdfName.Std.Dur, value, null);
            }
        }

        public TransitionEffect TransitionEffect
        {
            // The Trans dictionary is wrapped on each read; setting stores the wrapper under
            // Trans.
            get => GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<TransitionEffect, IPdfDict>(m_PdfObject, PdfName.Std.Trans, Doc, GrapeCity.Documents.Pdf.TransitionEffect.Create);
            set => m_PdfObject.Set(PdfName.Std.Trans, value);
        }

        public PageArticleBeadCollection ArticleBeads => m_ArticleBeads;

        /// <summary>
        /// A new AssociatedFiles view over the AF entry is built on each read.
        /// </summary>
        public AssociatedFiles AssociatedFiles => GrapeCity.Documents.Pdf.AssociatedFiles.FromDict(Doc, m_PdfObject, PdfName.Std.AF, true);

        public float UserUnit
        {
            // Reads 1 when the entry is absent; the setter rejects values below 1 and ignores the
            // current value.
            get => m_PdfObject.GetFloat(PdfName.Std.UserUnit, 1f);
            set
            {
                if (value < 1f)
                    throw new ArgumentException();
                if (UserUnit == value)
                    return;
                m_PdfObject.SetFloat(PdfName.Std.UserUnit, value, 1f);
            }
        }

        public AnnotationsTabsOrder? AnnotationsTabsOrder
        {
            // The Tabs entry is read through TabsOrderMap; the result is null when the entry is
            // absent.
            get => m_PdfObject.GetNullableStruct<AnnotationsTabsOrder>(PdfName.Std.Tabs, TabsOrderMap, null);
            set
            {
                if (value == this.AnnotationsTabsOrder)
                    return;
                m_PdfObject.SetNullableStruct<AnnotationsTabsOrder>(PdfName.Std.Tabs, value, TabsOrderMap, null);
            }
        }

        public EldeRaGraphics Graphics
        {
            get
            {
                // Checks decryption first. A new content stream is appended when there is none or
                // the last one is sealed, so drawing never goes into a sealed stream.
                Doc.CheckDecryption();
                if (m_ContentStreams.Count <= 0)
                    m_ContentStreams.Add();
                else if (PageContentStream.IsSealed(m_ContentStreams.Last))
                    m_ContentStreams.Add();
                return m_ContentStreams.Last.GetGraphics(this);
            }
        }

        public PageContentStreamCollection ContentStreams => m_ContentStreams;

        /// <summary>
        /// Null until the page is in a collection that has a document.
        /// </summary>
        public EldeRaDocument Doc => m_Owner?.Doc;

        public int Index
        {
            get
            {
                var doc = Doc;
                // Linear search in Doc.Pages; −1 for a page without a document.
                if (doc != null)
                    return doc.Pages.IndexOf(this);
                return -1;
            }
        }

        public PageCollection Owner
        {
            get => m_Owner;
            internal set => m_Owner = value;
        }

        /// <summary>
        /// Bounds is the MediaBox, not the CropBox.
        /// </summary>
        public RectangleF Bounds => MediaBox;

        public RectangleF MediaBox
        {
            get
            {
                // Inherited MediaBox; with none anywhere, 612 × 792 at the origin.
                var rect = GetMediaBoxRect(out _);
                if (!rect.HasValue)
                    return new RectangleF(0f, 0f, DefaultWidth, DefaultHeight);
                return rect.Value;
            }
            set
            {
                // A value equal to the page's own MediaBox, within FloatComparer tolerance,
                // changes nothing. Otherwise the setter checks modifiability, writes the box,
                // resolves PaperKind again from the new size with the current Landscape flag and
                // passes the size to the content streams.
                if (m_PdfObject.TryGetRect(PdfName.Std.MediaBox, out RectangleF current) && FloatComparer.AreEqual(current, value))
                    return;
                CheckModifiable();
                m_PdfObject.SetRect(PdfName.Std.MediaBox, value, null);
                ResolvePaperKind(value.Size, ref m_PaperKind, ref m_Landscape);
                m_ContentStreams.UpdatePageSize(value.Size);
            }
        }

        public RectangleF? CropBox
        {
            get => GetCropBoxRect(out _);
            set
            {
                // Compares with the page's own CropBox, not an inherited one, so a value equal to
                // an ancestor's is still written onto the page.
                if (m_PdfObject.GetRect(PdfName.Std.CropBox, null) == value)
                    return;
                m_PdfObject.SetRect(PdfName.Std.CropBox, value, null);
            }
        }

        public RectangleF? BleedBox
        {
            // BleedBox, TrimBox and ArtBox are read from the page only, with no inheritance.
            get => m_PdfObject.GetRect(PdfName.Std.BleedBox, null);
            set
            {
                if (BleedBox == value)
                    return;
                m_PdfObject.SetRect(PdfName.Std.BleedBox, value, null);
            }
        }

        public RectangleF? TrimBox
        {
            get => m_PdfObject.GetRect(PdfName.Std.TrimBox, null);
            set
            {
                if (TrimBox == value)
                    return;
                m_PdfObject.SetRect(PdfName.Std.TrimBox, value, null);
            }
        }

        public RectangleF? ArtBox
        {
            get => m_PdfObject.GetRect(PdfName.Std.ArtBox, null);
            set
            {
                if (ArtBox == value)
                    return;
                m_PdfObject.SetRect(PdfName.Std.ArtBox, value, null);
            }
        }

        public SizeF Size
        {
            get
            {
                // Reads the CropBox size when any CropBox, own or inherited, exists, and the
                // MediaBox size otherwise. The setter keeps the origin and changes whichever box
                // the getter reads; a CropBox found on an ancestor is written onto the page
                // itself.
                var cropBox = CropBox;
                if (cropBox.HasValue)
                    return cropBox.Value.Size;
                return MediaBox.Size;
            }
            set
            {
                var cropBox = CropBox;
                if (cropBox.HasValue)
                {
                    CropBox = new RectangleF(cropBox.Value.X, cropBox.Value.Y, value.Width, value.Height);
                    return;
                }
                var mediaBox = MediaBox;
                MediaBox = new RectangleF(mediaBox.X, mediaBox.Y, value.Width, value.Height);
            }
        }

        public PaperKind PaperKind
        {
            get => m_PaperKind;
            set
            {
                // ApplyPaperKind sets the kind and, when the table knows it, the size in points
                // for the current orientation. Only a changed size updates the content streams and
                // MediaBox, and the MediaBox setter then resolves the kind again from that size. A
                // kind missing from the table leaves the size as it is and changes only the stored
                // kind.
                if (m_PaperKind == value)
                    return;
                CheckModifiable();
                var mediaBox = MediaBox;
                var size = mediaBox.Size;
                ApplyPaperKind(value, ref m_PaperKind, ref m_Landscape, ref size);
                if (size != mediaBox.Size)
                {
                    m_ContentStreams.UpdatePageSize(size);
                    MediaBox = new RectangleF(mediaBox.X, mediaBox.Y, size.Width, size.Height);
                }
            }
        }

        public bool Landscape
        {
            get => m_Landscape;
            set
            {
                // Swaps width and height and applies the result as the MediaBox with its origin
                // kept, so 612 × 792 becomes 792 × 612. A square page has the same size after the
                // swap, so only the flag changes.
                if (m_Landscape == value)
                    return;
                CheckModifiable();
                var mediaBox = MediaBox;
                var size = mediaBox.Size;
                ApplyLandscape(value, ref m_Landscape, ref size);
                if (size != mediaBox.Size)
                {
                    m_ContentStreams.UpdatePageSize(size);
                    MediaBox = new RectangleF(mediaBox.X, mediaBox.Y, size.Width, size.Height);
                }
            }
        }

        public object Tag
        {
            get => m_Tag;
            set => m_Tag = value;
        }

        public AnnotationCollection Annotations => AnnotationList;

        public int Rotate
        {
            get
            {
                // Inherited Rotate; 0 when no node defines it.
                var rotate = GetInheritedRotate(out _);
                if (!rotate.HasValue)
                    return 0;
                return rotate.Value;
            }
            set
            {
                // Must be a multiple of 90; negative values and values past 360 are accepted and
                // normalized to 0, 90, 180 or 270 by GetRenderSize and GetUserToDeviceMatrix. The
                // comparison uses the inherited value, so setting the value already inherited
                // writes nothing.
                if (value % 90 != 0)
                    throw new ArgumentException();
                if (Rotate == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.Rotate, value, 0);
            }
        }

        /// <summary>
        /// A page has no single StructParent: reads give null and writes are ignored, while
        /// StructParents maps to the page's StructParents entry.
        /// </summary>
        int? IContentItem.StructParent
        {
            get => null;
            set { }
        }

        int? IContentItem.StructParents
        {
            get => StructParentsValue;
            set => StructParentsValue = value;
        }

        #endregion

        /// <summary>
        /// Maps each AnnotationsTabsOrder value to the name stored in the Tabs entry (S, R, C, A or
        /// W) and back when reading.
        /// </summary>
        internal static readonly EnumNameMap<AnnotationsTabsOrder> TabsOrderMap = new EnumNameMap<AnnotationsTabsOrder>(null, new Tuple<AnnotationsTabsOrder, IPdfObject>[]
        {
            new Tuple<AnnotationsTabsOrder, IPdfObject>(GrapeCity.Documents.Pdf.AnnotationsTabsOrder.StructureOrder, PdfName.Std.S),
            new Tuple<AnnotationsTabsOrder, IPdfObject>(GrapeCity.Documents.Pdf.AnnotationsTabsOrder.RowOrder, PdfName.Std.R),
            new Tuple<AnnotationsTabsOrder, IPdfObject>(GrapeCity.Documents.Pdf.AnnotationsTabsOrder.ColumnOrder, PdfName.Std.C),
            new Tuple<AnnotationsTabsOrder, IPdfObject>(GrapeCity.Documents.Pdf.AnnotationsTabsOrder.AnnotationsArrayOrder, PdfName.Std.A),
            new Tuple<AnnotationsTabsOrder, IPdfObject>(GrapeCity.Documents.Pdf.AnnotationsTabsOrder.WidgetOrder, PdfName.Std.W),
        });
    }
}
#pragma warning restore 1591
