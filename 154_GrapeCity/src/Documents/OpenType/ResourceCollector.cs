/*
 * Walks PDF content streams with ContentStreamRenderer subclasses that record what each stream
 * uses. ResourceCollectingProcessor fills a shared ResourceCollector with the named fonts,
 * graphics states, XObjects, patterns and color spaces it meets, keeping the first entry per name,
 * and BuildResources then clones them into a fresh PageResources. TransparencyScanner sets
 * TransparencyFeatures flags for blend modes and soft masks, separating use in the page stream
 * from use inside forms. AnnotationImageLocator adds PdfImageLocation entries to an
 * ImageInfoCollection, either by running a stream or by scanning an already parsed operator list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Common;
namespace GrapeCity.Documents.OpenType { internal class ResourceCollector {
        public readonly Dictionary<PdfName, Font> Fonts = new Dictionary<PdfName, Font>();
        /// <summary>
        /// Filled by ApplyExtGState, so despite the name it holds graphics-state wrappers, and
        /// BuildResources copies them into result.h.
        /// </summary>
        public readonly Dictionary<PdfName, ExtGStateWrapper> Shadings = new Dictionary<PdfName, ExtGStateWrapper>();
        /// <summary>
        /// Holds image XObjects from OnImage and forms from DrawForm under their resource names.
        /// </summary>
        public readonly
        Dictionary<PdfName, PdfWrapperBase> XObjects = new Dictionary<PdfName, PdfWrapperBase>();
        public readonly
        Dictionary<PdfName, PatternResource> Patterns = new Dictionary<PdfName, PatternResource>();
        public readonly
        Dictionary<PdfName, ColorSpaceResource> ColorSpaces = new Dictionary<PdfName, ColorSpaceResource>();
        /// <summary>
        /// Color spaces keyed by name, added both for inline images and from OnColorSpaceLoaded.
        /// </summary>
        public readonly
        Dictionary<PdfName, global::GrapeCity.Documents.Core.GroupKind> InlineImages = new Dictionary<PdfName, global::GrapeCity.Documents.Core.GroupKind>();
        /// <summary>
        /// True only when all six dictionaries are empty.
        /// </summary>
        public bool HasNoResources() { return Fonts.Count <= 0 && Shadings.Count <= 0 && this.XObjects.Count <= 0
        && this.Patterns.Count <= 0 && this.ColorSpaces.Count <= 0 && !(this.InlineImages.Count > 0); }
        /// <summary>
        /// Each entry is cloned through mergeData.CloneMergedObject and handed with its original
        /// key to the matching member of a new PageResources. InlineImages entries go to
        /// result.ColorSpaces, while ColorSpaces entries go to result.n.
        /// </summary>
        public PageResources BuildResources(MergeDocumentsData mergeData)
        { PageResources result = new PageResources(); PageResources.cey fonts = result.f; foreach (var cur in Fonts) { fonts.e(mergeData.CloneMergedObject<Font>(cur.Value), cur.Key); } PageResources.cez extGStates = result.h; foreach (var cur in Shadings) { extGStates.e(mergeData.CloneMergedObject<ExtGStateWrapper>(cur.Value), cur.Key); } PageResources.cfa xObjects = result.j; foreach (var cur in this.XObjects) { xObjects.e(mergeData.CloneMergedObject<PdfWrapperBase>(cur.Value), cur.Key); } PageResources.cfb patterns = result.l; foreach (var cur in this.Patterns) { patterns.e(mergeData.CloneMergedObject<PatternResource>(cur.Value), cur.Key); } PageResources.cfc colorSpaces = result.n; foreach (var cur in this.ColorSpaces) { colorSpaces.e(mergeData.CloneMergedObject<ColorSpaceResource>(cur.Value), cur.Key); } PageResources.cfd inlineColorSpaces = result.ColorSpaces; foreach (var cur in this.InlineImages) { inlineColorSpaces.e(mergeData.CloneMergedObject<global::GrapeCity.Documents.Core.GroupKind>(cur.Value), cur.Key); } return result; }
    }
    internal class ResourceCollectingProcessor : ContentStreamRenderer
    { private readonly ResourceCollector collector;
        /// <summary>
        /// Starts from the identity matrix, and the collector passed in is filled in place.
        /// </summary>
        public ResourceCollectingProcessor(ContentStreamParser parser, PageResources pageResources, ResourceCollector collector) : base(parser, System.Numerics.Matrix3x2.Identity, pageResources, ErrorMode.c, null) { this.collector = collector; }
        /// <summary>
        /// Base handling runs first. A null font is skipped, and a name already present keeps its
        /// first font.
        /// </summary>
        protected override void SetFontState(PdfName name, Font font, float size) { base.SetFontState(name, font, size); if (font != null && !this.collector.Fonts.ContainsKey(name)) { this.collector.Fonts.Add(name, font); } }
        /// <summary>
        /// An inline image records its resolved color space only when resources.ColorSpaces.h
        /// returns true, under the name that call yields. A named image goes to XObjects, and an
        /// image with a null or empty name is skipped.
        /// </summary>
        protected override void OnImage(PdfName name, PdfImageBase image) { base.OnImage(name, image); var inlineImage = image as PdfInlineImage; if (inlineImage != null) { global::GrapeCity.Documents.Core.GroupKind colorSpace = inlineImage.ResolveColorSpace(); PdfName colorSpaceName; if (colorSpace != null && this.resources.ColorSpaces.h(colorSpace, out colorSpaceName) && !this.collector.InlineImages.ContainsKey(colorSpaceName)) { this.collector.InlineImages.Add(colorSpaceName, colorSpace); return; } } else if (PdfName.IsNullOrEmpty(name)) { return; } else { PdfWrapperBase xObject = image; if (xObject != null && !this.collector.XObjects.ContainsKey(name)) { this.collector.XObjects.Add(name, xObject); } } }
        /// <summary>
        /// base.DrawForm runs only for a form without its own Resources, so only such forms have
        /// their operators walked by this processor. The form itself is recorded in either case.
        /// </summary>
        protected override void DrawForm(PdfName name, FormXObject form) { if (form.Resources == null) { base.DrawForm(name, form); } if (!this.collector.XObjects.ContainsKey(name)) { this.collector.XObjects.Add(name, form); } }
        /// <summary>
        /// Patterns reached through the shading operator are stored in Patterns, first one per
        /// name.
        /// </summary>
        protected override void OnShading(PdfName name, PatternResource pattern) { base.OnShading(name, pattern); if (!this.collector.Patterns.ContainsKey(name)) { this.collector.Patterns.Add(name, pattern); } }
        protected override void ApplyExtGState(PdfName name, ExtGStateWrapper extGState) { base.ApplyExtGState(name, extGState); if (!this.collector.Shadings.ContainsKey(name)) { this.collector.Shadings.Add(name, extGState); } }
        protected override void OnColorSpaceLoaded(PdfName name, global::GrapeCity.Documents.Core.GroupKind colorSpace) { base.OnColorSpaceLoaded(name, colorSpace); if (!this.collector.InlineImages.ContainsKey(name)) { this.collector.InlineImages.Add(name, colorSpace); } }
        /// <summary>
        /// Only pattern and shading references are handled. Each looks up resources.s for its p and
        /// records the result under p if found; otherwise it logs a warning when ParserLog is set.
        /// Any other operand is ignored after the base call.
        /// </summary>
        protected override void OnColorSpaceSet(global::GrapeCity.Documents.Core.GroupKind.PaintSpec operand) { base.OnColorSpaceSet(operand); ColorSpaceResource resource; var patternRef = operand as ColorSpaceHolder.PatternResourceRef; if (patternRef != null) { resource = this.resources.s(patternRef.p); if (resource != null) { if (!this.collector.ColorSpaces.ContainsKey(patternRef.p)) { this.collector.ColorSpaces.Add(patternRef.p, resource); } } else { EldeRaDocument.ParserLog?.AddItem(new LogEntryContentStreamProcessor(GrapeCity.Documents.Pdf.Log.LogEntrySeverity.Warning, string.Format("Pattern resource [{0}] not found.", patternRef.p))); } return; } var shadingRef = operand as ShadingColorSpace.ShadingResourceRef; if (shadingRef == null) { return; } resource = this.resources.s(shadingRef.p); if (resource != null) { if (!this.collector.ColorSpaces.ContainsKey(shadingRef.p)) { this.collector.ColorSpaces.Add(shadingRef.p, resource); } } else { EldeRaDocument.ParserLog?.AddItem(new LogEntryContentStreamProcessor(GrapeCity.Documents.Pdf.Log.LogEntrySeverity.Warning, string.Format("Pattern resource [{0}] not found.", shadingRef.p))); } } }
    internal class TransparencyScanner : ContentStreamRenderer
    { public TransparencyFeatures Features; private int nestingLevel;
        public TransparencyScanner(ContentStreamParser parser, PageResources pageResources, ErrorMode errorMode) : base(parser, System.Numerics.Matrix3x2.Identity, pageResources, errorMode, null) { }
        /// <summary>
        /// A blend mode other than 0 or Compatible, or a SoftMask in bk, sets a flag. nestingLevel
        /// zero means the page stream itself and anything higher means inside a form; for example,
        /// a soft mask set one form level down gives NestedContentStreamUsesSoftMask.
        /// </summary>
        protected override void ApplyExtGState(PdfName name, ExtGStateWrapper extGState) { base.ApplyExtGState(name, extGState); if (this.graphicsState.au != 0 && this.graphicsState.au != PdfBlendMode.Compatible) { if (this.nestingLevel == 0) { this.Features |= TransparencyFeatures.ContentStreamUsesBlendMode; } else { this.Features |= TransparencyFeatures.NestedContentStreamsUseBlendMode; } } if (this.graphicsState.bk != null && this.graphicsState.bk is SoftMask) { if (this.nestingLevel == 0) { this.Features |= TransparencyFeatures.ContentStreamUsesSoftMask; } else { this.Features |= TransparencyFeatures.NestedContentStreamUsesSoftMask; } } }
        /// <summary>
        /// The counter brackets the base call, so graphics states applied while a form is drawn
        /// count as nested.
        /// </summary>
        protected override void DrawForm(PdfName name, FormXObject form) { this.nestingLevel++; base.DrawForm(name, form); this.nestingLevel--; }
        /// <summary>
        /// Returns Features as left after Initialize; the overrides only add flags and never clear
        /// them.
        /// </summary>
        public static TransparencyFeatures Scan(ContentStreamParser parser, PageResources pageResources, ErrorMode errorMode) { TransparencyScanner scanner = new TransparencyScanner(parser, pageResources, errorMode); scanner.Initialize(); return scanner.Features; } }
    /// <summary>
    /// Keeps one PdfImageInfo per image, keyed by its Image.
    /// </summary>
    internal class ImageInfoCollection : System.Collections.ObjectModel.KeyedCollection<PdfImageBase, PdfImageInfo>
    { protected override PdfImageBase GetKeyForItem(PdfImageInfo item) { return item.Image; }
        /// <summary>
        /// Dictionary may be null before anything is added, hence the check. A missing image gets a
        /// new info that is added and returned, so repeat calls give the same instance.
        /// </summary>
        public PdfImageInfo GetOrAdd(PdfImageBase image) { PdfImageInfo info; if (Dictionary == null || !Dictionary.TryGetValue(image, out info)) { info = new PdfImageInfo(image); this.Add(info); } return info; } }
    internal class AnnotationImageLocator : ContentStreamRenderer
    { public readonly Page page; public readonly AnnotationBase annotation; public readonly FormXObject formXObject; public readonly ImageInfoCollection imageInfos;
        /// <summary>
        /// Private; instances are built only by Process.
        /// </summary>
        private AnnotationImageLocator(ContentStreamParser parser, Page page, AnnotationBase annotation, FormXObject formXObject, System.Numerics.Matrix3x2 matrix, PageResources pageResources, ImageInfoCollection imageInfos, ErrorMode errorMode) : base(parser, matrix, pageResources, errorMode, null) { this.page = page; this.annotation = annotation; this.formXObject = formXObject; this.imageInfos = imageInfos; }
        /// <summary>
        /// Maps the unit square through FlipMatrix times graphicsState.an for bounds, and through
        /// FlipMatrix times graphicsState.ewt for contentStreamBounds, then appends one location
        /// per image draw. base.OnImage is not called.
        /// </summary>
        protected override void OnImage(PdfName name, PdfImageBase image) { PdfImageInfo info = this.imageInfos.GetOrAdd(image); if (info == null) { return; } System.Numerics.Matrix3x2 matrix = System.Numerics.Matrix3x2.Multiply(FlipMatrix, this.graphicsState.an); Quadrilateral bounds = Drawing.Extensions.Transform(matrix, new System.Drawing.RectangleF(0, 0, 1, 1)); matrix = System.Numerics.Matrix3x2.Multiply(FlipMatrix, this.graphicsState.ewt); Quadrilateral contentStreamBounds = Drawing.Extensions.Transform(matrix, new System.Drawing.RectangleF(0, 0, 1, 1)); PdfImageLocation location = new PdfImageLocation(this.page, this.annotation, this.formXObject, bounds, contentStreamBounds); info.Locations.Add(location); }
        /// <summary>
        /// Parses the stream with page.Doc and pageResources, starting from the given matrix, and
        /// runs the locator through Initialize.
        /// </summary>
        public static void Process(Stream stream, Page page, AnnotationBase annotation, FormXObject formXObject, PageResources pageResources, System.Numerics.Matrix3x2 matrix, ImageInfoCollection imageInfos, ErrorMode errorMode) { ContentStreamParser2 parser = new ContentStreamParser2(page.Doc, stream, true, pageResources); AnnotationImageLocator locator = new AnnotationImageLocator(parser, page, annotation, formXObject, matrix, pageResources, imageInfos, errorMode); locator.Initialize(); }
        /// <summary>
        /// Scans the operators without rendering. Only DoImage operators add a location, taking
        /// bounds from GetBoundsEx and GetContentStreamBoundsEx; other operators, including form
        /// draws, are skipped.
        /// </summary>
        public static void CollectImageLocations(Page page, AnnotationBase annotation, FormXObject formXObject, IList<OperatorBase> operators, ImageInfoCollection imageInfos) { foreach (var cur in operators) { var doImage = cur as DoImage; if (doImage != null) { PdfImageInfo info = imageInfos.GetOrAdd(doImage.imageObject); if (info != null) { doImage.GetBoundsEx(out var bounds); PdfImageLocation location = new PdfImageLocation(page, annotation, formXObject, bounds, doImage.GetContentStreamBoundsEx()); info.Locations.Add(location); } } } } }
}
