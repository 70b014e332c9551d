using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Pdf.Text.Font;
using NativeFont = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf
{
    public partial class EldeRaDocument
    {
        /// <summary>
        /// Optimizes the fonts in the document so that they are about as compact as possible.
        /// </summary>
        /// <param name="options">Options to use for font optimization.</param>
        /// <returns>An object with statistics about which fonts were used in the document and how much each was optimized.</returns>
        public FontsUsageStats OptimizeFonts(OptimizeFontsOptions options)
        {
            var state = new FontOptimizationState();
            state.Document = this;
            if(options==null)
                options = OptimizeFontsOptions.Default;
            state.Stats = new FontsUsageStats();
            var stats = state.Stats;

            var fonts = GetFonts();

            // Reset glyphs usage.
            foreach (var font in fonts)
                font.ResetRenderer();

            // Handle glyphs usage in pages.
            foreach (Page page in Pages)
            {
                // The rewriter handles fonts inside annotation appearance streams. The page's own
                // content stream is parsed separately just below.
                var rewriter = new FormContentRewriter();
                rewriter.FontReplacer = state;
                rewriter.Page = page;
                using (var content = page.GetStream())
                {
                    if (content != null)
                    {
                        var pageResources = page.Resources;
                        var parser = new ContentStreamParser2(this, content, false, pageResources);
                        ContentProcessor.Run(parser, pageResources);
                    }
                }

                foreach (var ann in page.Annotations)
                {
                    ann.ForEachResource(rewriter.ProcessForm);
                }
            }

            foreach (var font in fonts)
            {
                // Create embedded subset names.
                if(font.FontFile!=null)
                {
                    var baseFont = font.BaseFont;
                    // A subset BaseFont has the form PREFIX+Name. For example, "ABCDEF+Arial"
                    // gives the prefix "ABCDEF" and the name "Arial". If there is no '+', or it is
                    // the first or last character, the whole string is used as the name and the
                    // prefix is empty.
                    int plusPos=baseFont.IndexOf('+');
                    string prefix;
                    string fontName;
                    if (plusPos > 0 && plusPos < baseFont.Length - 1)
                    {
                        prefix = baseFont.Substring(0, plusPos);
                        fontName = baseFont.Substring(plusPos + 1);
                    }
                    else
                    {
                        prefix = "";
                        fontName = baseFont;
                    }
                    var fd = font.GetFontDescriptor();
                    FontsUsageStats.FontInfo mergeTo = null;
                    foreach (var x in stats.Fonts)
                    {
                        if (x.Name == fontName)
                        {
                            var xFont = x.Subsets[0].Font;
                            // Subsets can only be grouped together when they are the same font
                            // class and have the same writing direction. A horizontal subset and a
                            // vertical one are never merged.
                            if (font.GetType() == xFont.GetType() && font.UsesVerticalLayout == xFont.UsesVerticalLayout)
                            {
                                var xFd = xFont.GetFontDescriptor();

                                // Both descriptors must be non-null. A font without a descriptor
                                // never joins an existing group and always starts its own group.
                                if(
                                    (fd is null == xFd is null) &&
                                    fd is not null &&
                                    fd.FontFamily == xFd.FontFamily &&
                                    fd.FontStretch == xFd.FontStretch &&
                                    fd.FontWeight == xFd.FontWeight &&
                                    fd.Flags == xFd.Flags &&
                                    fd.FontBBox == xFd.FontBBox &&
                                    fd.ItalicAngle == xFd.ItalicAngle &&
                                    fd.Ascent == xFd.Ascent &&
                                    fd.Descent == xFd.Descent &&
                                    fd.Leading == xFd.Leading
                                )
                                {
                                    // Note that we don't check more properties (StemV e.t.c), since
                                    // it seems that Acrobat ignores these properties and uses the ones of the binary font file.
                                    mergeTo = x;
                                    break;
                                }
                            }
                        }
                    }

                    if(mergeTo==null)
                    {
                        mergeTo = new FontsUsageStats.FontInfo() { Name = fontName };
                        stats.Fonts.Add(mergeTo);
                    }

                    // The prefix is kept as the subset name so that the statistics can tell
                    // subsets of one font apart.
                    var s = new FontsUsageStats.FontSubsetInfo() { SubsetName = prefix, Font = font };
                    mergeTo.Subsets.Add(s);
                }
            }

            foreach (var font in stats.Fonts)
            {
                if (font.Subsets.Count > 1)
                {
                    // Each unordered pair of used subsets of the same font is compared once, with
                    // j starting at i+1. Subsets with no renderer are skipped because they carry
                    // no glyph usage to compare.
                    for (int i = 0; i < font.Subsets.Count; i++)
                    {
                        var first = font.Subsets[i];
                        if (first.Font.Renderer != null)
                        {
                            for (int j = i+1; j < font.Subsets.Count; j++)
                            {
                                var second = font.Subsets[j];
                                if(second.Font.Renderer != null)
                                    RelateFontSubsets(first, second);
                            }
                        }
                    }
                }
            }

            var fontsToDispose = new List<Font>();

            // Remove unused glyphs and merge subsets.
            foreach (var font in stats.Fonts)
            {
                var subsets = new List<FontsUsageStats.FontSubsetInfo>();
                subsets.AddRange(font.Subsets);
                // Sort so that a subset which contains others comes before them. The loop below
                // then keeps the containing subset and removes the ones it covers before the loop
                // reaches them.
                subsets.Sort(CallbackCache.Instance.CompareSubsetsByContains);
                
                int i = 0;
                for (; i < subsets.Count; i++)
                {
                    var subset = subsets[i];
                    // A subset whose renderer is null drew no glyphs during the page scan. It is
                    // recorded with a null replacement so that ReplaceFonts can drop it.
                    if (subset.Font.Renderer == null)
                    {
                        stats.FontReplacements.Add(new Tuple<FontsUsageStats.FontSubsetInfo, FontsUsageStats.FontSubsetInfo>(subset, null));
                    }
                    else
                    {
                        // Only subsets that rendered glyphs are kept. Their glyph maps are read
                        // later to build trimmed font files, and their renderers are reset at the
                        // end.
                        fontsToDispose.Add(subset.Font);

                        foreach (var cont in subset.Contains)
                        {
                            stats.FontReplacements.Add(new Tuple<FontsUsageStats.FontSubsetInfo, FontsUsageStats.FontSubsetInfo>(cont, subset));
                            // Removing from the list while indexing forward is only correct if
                            // every removed subset sits after index i. The sort above arranges
                            // that.
                            subsets.Remove(cont);
                        }


                        foreach (var same in subset.Same)
                        {
                            stats.FontReplacements.Add(new Tuple<FontsUsageStats.FontSubsetInfo, FontsUsageStats.FontSubsetInfo>(same, subset));
                            subsets.Remove(same);
                        }
                    }
                }

                // Merging only makes sense when at least two distinct subsets survived the
                // containment and sameness pruning above.
                if (options.MergeSubsets && subsets.Count>=2)
                {
                    var fontMap = new Dictionary<NativeFont, Font>();
                    for (i = 0; i < subsets.Count; i++)
                    {
                        var f = subsets[i].Font;
                        var nativeFont = f.CreateNativeFont();
                        // The native font serves as the dictionary key, so subsets that resolve to
                        // an equal native font count once. Subsets that cannot produce a native
                        // font are left out of the merge.
                        if (nativeFont != null && !fontMap.ContainsKey(nativeFont))
                            fontMap.Add(nativeFont, f);
                    }

                    if (fontMap.Count >= 2)
                    {
                        var nativeFonts = fontMap.Keys.ToList();
                        var fw = new FontWriter();
                        if (fw.CompactFonts(nativeFonts, out var indices, out var newFonts, FontSubsetFlags.PdfRenderer))
                        {
                            // Index 0 of newFonts is skipped. Only entries 1 and up become merge
                            // targets, and indices[j] maps each input native font to the output
                            // that absorbed it.
                            for (i = 1; i < newFonts.Length; i++)
                            {
                                var newFont = newFonts[i];
                                var mi = new FontsUsageStats.MergeInfo();
                                mi.NewFont = newFont;
                                font.MergeInfos.Add(mi);

                                for (int j = 0; j < indices.Length; j++)
                                {
                                    if (indices[j] == i)
                                    {
                                        var oldFont = nativeFonts[j];
                                        var pdfFont = fontMap[oldFont];
                                        mi.MergedFonts.Add(pdfFont);
                                    }
                                }
                            }

                            // Replace the fonts with new merged ones.
                            foreach (var mi in font.MergeInfos)
                            {
                                // Every PDF font merged into one output shares a single font file
                                // object. This way the merged data is written once instead of once
                                // per font.
                                var fontFile = new PdfFontFile(new DataSourceStreamObject(mi.NewFont))
                                {
                                    Subtype = PdfName.Std.TrueType,
                                    Length1 = mi.NewFont.Length
                                };

                                foreach (var pdfFont in mi.MergedFonts)
                                    pdfFont.FontFile = fontFile;
                            }
                        }
                    }
                }
            }

            // Apply the recorded replacements and drops to every page before the font files are
            // trimmed. Trimming relies on the renderers that remain on the kept fonts.
            AllPagesMatch(state.ReplaceFonts);

            if (options.RemoveUnusedGlyphs)
            {
                // Fonts that share one font file, for example the ones merged above, are grouped.
                // The trimmed file is then built from the union of all their glyphs rather than
                // from just one font's glyphs.
                var mergedFontsCache = new List<FontEntry>();
                foreach (var font in fontsToDispose)
                {
                    var pdfFontFile = font.FontFile;
                    if (pdfFontFile != null)
                    {
                        FontEntry mergeTo = mergedFontsCache.FirstOrDefault(e => e.Descriptor == pdfFontFile);
                        if (mergeTo == null)
                        {
                            mergeTo = new FontEntry();
                            mergeTo.Descriptor = pdfFontFile;
                            // The native font is taken from the first font seen for this file. It
                            // can be null, and in that case the group is left untrimmed below.
                            mergeTo.Font3 = font.CreateNativeFont();
                            mergedFontsCache.Add(mergeTo);
                        }
                        mergeTo.Fonts3.Add(font);
                    }
                }

                foreach (var mergeInfo in mergedFontsCache)
                {
                    if (mergeInfo.Font3 != null)
                    {
                        // This set holds the union of glyph ids drawn by every font that shares
                        // this file. Duplicates collapse in the set.
                        var glyphs = new HashSet<ushort>();
                        foreach (var mergedFont in mergeInfo.Fonts3)
                        {
                            if (mergedFont.Renderer != null)
                            {
                                foreach (var info in mergedFont.Renderer.GlyphMap.Values)
                                    glyphs.Add(info.GlyphFlags);
                            }
                        }

                        FontWriter fw = new FontWriter();
                        var data = fw.GlyphsToArray(mergeInfo.Font3, glyphs, FontSubsetFlags.PdfRenderer);
                        var fontStream = new PdfFontFile(new DataSourceStreamObject(data))
                        {
                            Subtype = PdfName.Std.TrueType,
                            Length1 = data.Length
                        };

                        foreach (var pdfFont in mergeInfo.Fonts3)
                            pdfFont.FontFile = fontStream;
                    }
                }

            }

            // Renderers are released last because the glyph maps read in the trimming step above
            // depend on them.
            foreach (var font in fontsToDispose)
                font.ResetRenderer();

            return stats;
        }

        private ImageEntry FindImageEntry(List<ImageGroup> infos, PdfImageBase image)
        {
            foreach (var info in infos)
            {
                foreach(var u in info.Entries)
                {
                    if (u.Image == image)
                        return u;
                }
            }
            return null;
        }

        private ImageGroup FindImageGroup(List<ImageGroup> infos, PdfImageBase image)
        {
            foreach (var info in infos)
            {
                // Groups are keyed by image content, and each group's first entry stands for the
                // whole group. Any image whose content matches that first entry joins the group.
                if (image.HasSameContent(info.Entries[0].Image))
                    return info;
            }
            return null;
        }

        private void AddImageUsage(List<ImageGroup> infos, PdfImageBase image, Func<ImageSinkBase> actionFactory)
        {
            // If the same image object was already seen, only another sink is added. This stops
            // one object from appearing twice in a group and so being replaced by itself.
            var usage = FindImageEntry(infos, image);
            if (usage != null)
            {
                usage.Sinks.Add(actionFactory());
                return;
            }

            var info = FindImageGroup(infos, image);
            if (info == null)
            {
                info = new ImageGroup();
                infos.Add(info);
            }

            usage = new ImageEntry(image);
            info.Entries.Add(usage);
            usage.Sinks.Add(actionFactory());
        }

        /// <summary>
        /// Replaces duplicate images in the document to reduce the size of the resulting file.
        /// Such a replacement may be beneficial when creating a file from multiple sources, with multiple images in them, which have
        /// been loaded from files.
        /// </summary>
        /// <remarks>
        /// This method can take a long time on large documents.
        /// </remarks>
        public void RemoveDuplicateImages()
        {
            var analysis = new ImageDedupState();
            analysis.Document = this;
            analysis.Context = new ImageGroupList();

            // Both page content and widget appearances are scanned before any replacement happens.
            // This lets duplicates be found across the two.
            AllPagesMatch(analysis.CollectImages);
            ForEachWidget(analysis.CollectWidgetImages);

            foreach (var info in analysis.Context.Groups)
            {
                if (info.Entries.Count > 1)
                {
                    // The entries are ordered by location so that the image kept is chosen the
                    // same way on every run. Entry 0 is kept and all the others are redirected to
                    // it.
                    info.Entries.Sort(CallbackCache.Instance.CompareImagesByLocations);

                    PdfImageBase newImage = info.Entries[0].Image;
                    for (int i = 1; i < info.Entries.Count; i++)
                    {
                        var oldImage = info.Entries[i];
                        // Each sink rewrites one place that referenced the old image so that it
                        // points at the kept image instead.
                        foreach (var sink in oldImage.Sinks)
                            sink.Store(newImage);
                    }
                }
            }
        }

        public void Redact(RedactOptions redactOptions = null)
        {
            // A set is used so that an annotation seen more than once is redacted once.
            HashSet<RedactAnnotation> redactAnnots = new HashSet<RedactAnnotation>();
            foreach (Page page in Pages)
                foreach (var a in page.Annotations)
                {
                    if (a is RedactAnnotation r)
                        redactAnnots.Add(r);
                }

            // When there are no redact annotations the call does nothing, and no options are
            // resolved.
            if (redactAnnots.Count <= 0)
                return;

            if (redactOptions == null)
                redactOptions = RedactOptions.Default;

            Redactor.Execute(redactAnnots.ToArray(), redactOptions);
        }

        /// <summary>
        /// Deletes the text by replacing it by the specified <see cref="RedactAnnotation"/> objects. 
        /// The original content is no longer accessible. 
        /// </summary>
        /// <param name="redactAnnotations">Redact annotations that mark the text that needs to be redacted.</param>
        /// <param name="redactOptions">The options for redaction.</param>
        public void Redact(IList<RedactAnnotation> redactAnnotations, RedactOptions redactOptions = null)
        {
            if (redactAnnotations == null)
            {
                throw new ArgumentNullException();
            }

            // An empty list does nothing. A null list throws, as checked just above.
            if (redactAnnotations.Count <= 0)
                return;

            foreach (var item in redactAnnotations)
            {
                // Every annotation must belong to this document. The check runs over all of them
                // before any redaction starts, so a mismatch leaves the document unchanged.
                if (item.Doc != this)
                {
                    throw new Exception(Strings.RedactAnnotationNotBelongsToDocument);
                }
            }

            if (redactOptions == null)
                redactOptions = RedactOptions.Default;

            Redactor.Execute(redactAnnotations, redactOptions);
        }

        /// <summary>
        /// Deletes the text by replacing it by the specified <see cref="RedactAnnotation"/>.
        /// The original content is no longer accessible. 
        /// </summary>
        /// <param name="redactAnnotation">Redact annotation that marks the text that needs to be redacted.</param>
        /// <param name="redactOptions">The options for redaction.</param>
        public void Redact(RedactAnnotation redactAnnotation, RedactOptions redactOptions = null)
        {
            if (redactAnnotation == null)
            {
                throw new ArgumentNullException();
            }
            if (redactAnnotation.Doc != this)
            {
                throw new Exception(Strings.RedactAnnotationNotBelongsToDocument);
            }

            // The ownership check is repeated inside the list overload. Checking here as well
            // fails before the array is allocated.
            Redact(new RedactAnnotation[] { redactAnnotation }, redactOptions);
        }

        private void SaveAsImageFile(string filePath, ViewState viewState, OutputRange pageRange,
            SaveAsImageOptions options, BitmapSaver saveMethod)
        {
            var saver = new ImageFileSaver();
            saver.FileNameFormat = filePath;
            saver.Writer = saveMethod;
            SaveAsImage(viewState, pageRange, options, saver.SaveImage);
        }

        private bool ShouldCancel(SaveAsImageOptions options)
        {
            var ct = options.CancellationToken;
            if (!ct.IsCancellationRequested)
                return false;

            return true;
        }

        /// <summary>
        /// Provides a full control over how each page is saved to an image.
        /// </summary> 
        /// <param name="viewState">The viewing state of the document.</param>
        /// <param name="pageRange">The range of document pages to be converted.</param>
        /// <param name="options">The settings of saving conversion.</param>
        /// <param name="saveMethod">The method which is used for saving a document to image.</param>
        public void SaveAsImage(ViewState viewState, OutputRange pageRange, SaveAsImageOptions options,
            SaveAsImageDelegate saveMethod)
        {
            PageCollection pages = Pages;
            int pageCount = pages.Count;
            // An empty document produces no images and no progress callbacks.
            if (pageCount <= 0)
                return;

            // Rendering is refused while the document is in the middle of being written.
            if (CurrentWriteState != DocumentMode.None)
                throw new InvalidOperationException();

            ApplyUnlicensedWatermark();

            if (options == null)
                options = SaveAsImageOptions.Default;

            // Print mode sets the mode on a view state the caller passed in. That state stays
            // changed after this call returns.
            if (options.Print)
            {
                if (viewState == null)
                {
                    viewState = new ViewState(this, false) { Mode = ViewState.ViewMode.Print };
                }
                else
                {
                    viewState.Mode = ViewState.ViewMode.Print;
                }
            }
            else
            {
                if (viewState == null)
                    viewState = new ViewState(this, false);
            }

            if (pageRange == null)
                pageRange = OutputRange.All;

            bool enableNativePath = false;
            bool enableNativeRasterizer = false;
            bool allowFontSbits = false;
            // With the rendering cache on, glyphs are cached either as paths or as bitmaps, never
            // both. Font sbits are only honoured in the bitmap case.
            if (options.UseRenderingCache)
            {
                if (!options.UseGlyphBitmapCache)
                {
                    enableNativePath = true;
                }
                else
                {
                    enableNativeRasterizer = true;
                    allowFontSbits = options.AllowFontSbits;
                }
            }

            using (GcBitmap dstImage = DocumentUtilities.CreateGcBitmap())
            {
                using (GlyphPathCache npc = enableNativePath ? new GlyphPathCache() : null)
                {
                    using (RenderingCache renderingCache = options.UseRenderingCache ? new RenderingCache(200) : null)
                    {
                        dstImage.GlyphPathCache = npc;

                        // Page numbers are 1-based for the range and 0-based for the page
                        // collection.
                        int pagesToConvert = pageRange.GetPageCount(1, pageCount);
                        var pagesEnum = pageRange.GetEnumerator(1, pageCount);
                        int pagesConverted = 0;
                        while (pagesEnum.MoveNext())
                        {
                            // Cancellation is checked before each page, so the page currently
                            // being drawn always finishes.
                            if (ShouldCancel(options))
                                return;

                            int pn = pagesEnum.Current;
                            int pi = pn - 1;
                            Page page = pages[pi];
                            SizeF pSize = page.GetRenderSize(96, 96);

                            pSize.Width *= (float)options.Zoom;
                            pSize.Height *= (float)options.Zoom;

                            // The page size is measured at 96 DPI and zoom is then applied before
                            // scaling to the output resolution, rounding to the nearest pixel. For
                            // example, a 816-unit-wide page at zoom 1 and resolution 150 gives
                            // (816*150)/96 + 0.5 = 1275.5, which truncates to 1275 px.
                            int widthPx = (int)((pSize.Width * options.Resolution) / 96f + 0.5f);
                            int heightPx = (int)((pSize.Height * options.Resolution) / 96f + 0.5f);
                            // One bitmap is reused across pages and rebuilt only when the pixel
                            // size changes. This avoids allocating a new bitmap for each page of
                            // equal size.
                            if (dstImage.PixelWidth != widthPx || dstImage.PixelHeight != heightPx)
                            {
                                dstImage.DiscardImage();
                                dstImage.CreateImage(widthPx, heightPx, false, options.Resolution, options.Resolution);
                            }

                            using (var g = dstImage.CreateGraphics(options.BackColor))
                            {
                                if (g.IsBlendModeSupported(BlendMode.Normal))
                                    g.BlendMode = BlendMode.Normal;

                                Page.ConfigureGraphics(g, enableNativeRasterizer, allowFontSbits, options.InterpolationMode);
                                page.Draw(g, new RectangleF(0, 0, pSize.Width, pSize.Height), viewState,
                                    options.DrawAnnotations, options.DrawFormFields, renderingCache, options.IgnoreErrors,
                                    drawFilter:options.DrawAnnotationFilter);
                            }

                            // The callback receives the 0-based page index and the number of pages
                            // already saved. It must consume the bitmap before it returns, because
                            // the next page redraws into the same bitmap.
                            saveMethod(dstImage, pi, pagesConverted);

                            pagesConverted++;

                            // Progress is the fraction of the selected pages done so far. If the
                            // handler returns false, the loop stops and the remaining pages are
                            // not rendered.
                            if (!OnSavingDocument((float)pagesConverted / pagesToConvert, true))
                                return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Provides a full control over how each page is saved to an image.
        /// </summary> 
        /// <param name="pageRange">The range of document pages to be converted.</param>
        /// <param name="options">The settings of saving conversion.</param>
        /// <param name="saveMethod">The method which is used for saving a document to image.</param>
        public void SaveAsImage(OutputRange pageRange, SaveAsImageOptions options,
            SaveAsImageDelegate saveMethod)
        {
            SaveAsImage((ViewState)null, pageRange, options, saveMethod);
        }

        /// <summary>
        /// Saves the PDF document as an PNG image file.
        /// </summary>
        /// <param name="viewState">The viewing state of the document.</param>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.png".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsPng(string filePath, ViewState viewState, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsImageFile(filePath, viewState, pageRange, options, CallbackCache.Instance.SavePng);
        }

        /// <summary>
        /// Saves the PDF document as an PNG image file.
        /// </summary>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.png".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsPng(string filePath, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsPng(filePath, null, pageRange, options);
        }

        /// <summary>
        /// Saves the PDF document as an BMP image file.
        /// </summary>
        /// <param name="viewState">The viewing state of the document.</param>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.bmp".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsBmp(string filePath, ViewState viewState, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsImageFile(filePath, viewState, pageRange, options, CallbackCache.Instance.SaveBmp);
        }

        /// <summary>
        /// Saves the PDF document as an BMP image file.
        /// </summary>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.bmp".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsBmp(string filePath, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsBmp(filePath, null, pageRange, options);
        }

        /// <summary>
        /// Saves the PDF document as an JPEG image file.
        /// </summary>
        /// <param name="viewState">The viewing state of the document.</param>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.jpeg".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsJpeg(string filePath, ViewState viewState, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsImageFile(filePath, viewState, pageRange, options, CallbackCache.Instance.SaveJpeg);
        }

        /// <summary>
        /// Saves the PDF document as an JPEG image file.
        /// </summary>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.jpeg".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsJpeg(string filePath, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsJpeg(filePath, null, pageRange, options);
        }

        /// <summary>
        /// Saves the PDF document as an GIF image file.
        /// </summary>
        /// <param name="viewState">The viewing state of the document.</param>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.gif".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsGif(string filePath, ViewState viewState, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsImageFile(filePath, viewState, pageRange, options, CallbackCache.Instance.SaveGif);
        }

        /// <summary>
        /// Saves the PDF document as an GIF image file.
        /// </summary>
        /// <param name="filePath">The path of the file where the document will be saved to, as a string containing a zero or more '{0}' specifiers, to be replaced with the page number. E.g. "C:\TEMP\MyOutput{0}.gif".</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        public void SaveAsGif(string filePath, OutputRange pageRange = null, SaveAsImageOptions options = null)
        {
            SaveAsGif(filePath, null, pageRange, options);
        }

        /// <summary>
        /// Saves the PDF document as an TIFF image file.
        /// </summary>
        /// <param name="stream">The stream to save the TIFF image to.</param>
        /// <param name="viewState">The viewing state of the document.</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        /// <param name="frameSettings">
        /// Options controlling saving of each PDF page as a TIFF frame; may be null.
        /// </param>
        public void SaveAsTiff(Stream stream, ViewState viewState, 
            OutputRange pageRange = null, SaveAsImageOptions options = null, TiffFrameSettings frameSettings = null)
        {
            PageCollection pages = Pages;
            int pageCount = pages.Count;

            if (pageCount <= 0)
                return;

            if (options == null)
                options = SaveAsImageOptions.Default;

            if (options.Print)
            {
                if (viewState == null)
                {
                    viewState = new ViewState(this, false) { Mode = ViewState.ViewMode.Print };
                }
                else
                {
                    viewState.Mode = ViewState.ViewMode.Print;
                }
            }
            else
            {
                if (viewState == null)
                    viewState = new ViewState(this, false);
            }

            if (pageRange == null)
                pageRange = OutputRange.All;

            int pagesToConvert = pageRange.GetPageCount(1, pageCount);
            // An empty range returns here, before the writer is created. Nothing is written to the
            // stream in that case.
            if (pagesToConvert <= 0)
                return;

            bool enableNativePath = false;
            bool enableNativeRasterizer = false;
            bool allowFontSbits = false;
            if (options.UseRenderingCache)
            {
                if (!options.UseGlyphBitmapCache)
                {
                    enableNativePath = true;
                }
                else
                {
                    enableNativeRasterizer = true;
                    allowFontSbits = options.AllowFontSbits;
                }
            }

            // The writer is disposed when this block ends. Cancelling or stopping through progress
            // still leaves a TIFF holding the frames written so far.
            using (GcTiffWriter writer = new GcTiffWriter(stream, false, false))
            {
                using (GcBitmap dstImage = DocumentUtilities.CreateGcBitmap())
                {
                    using (GlyphPathCache npc = enableNativePath ? new GlyphPathCache() : null)
                    {
                        using (RenderingCache renderingCache = options.UseRenderingCache ? new RenderingCache(200) : null)
                        {
                            dstImage.GlyphPathCache = npc;

                            var pagesEnum = pageRange.GetEnumerator(1, pageCount);
                            int pagesConverted = 0;
                            while (pagesEnum.MoveNext())
                            {
                                if (ShouldCancel(options))
                                    return;

                                int pn = pagesEnum.Current;
                                int pi = pn - 1;
                                Page page = pages[pi];
                                SizeF pSize = page.GetRenderSize(96, 96);

                                pSize.Width *= (float)options.Zoom;
                                pSize.Height *= (float)options.Zoom;

                                int widthPx = (int)((pSize.Width * options.Resolution) / 96f + 0.5f);
                                int heightPx = (int)((pSize.Height * options.Resolution) / 96f + 0.5f);
                                if (dstImage.PixelWidth != widthPx || dstImage.PixelHeight != heightPx)
                                {
                                    dstImage.DiscardImage();

                                    dstImage.CreateImage(widthPx, heightPx, false, options.Resolution, options.Resolution);
                                }

                                using (var g = dstImage.CreateGraphics(options.BackColor))
                                {
                                    if (g.IsBlendModeSupported(BlendMode.Normal))
                                        g.BlendMode = BlendMode.Normal;

                                    Page.ConfigureGraphics(g, enableNativeRasterizer, allowFontSbits, options.InterpolationMode);
                                    page.Draw(g, new RectangleF(0, 0, pSize.Width, pSize.Height), viewState,
                                        options.DrawAnnotations, options.DrawFormFields, renderingCache, options.IgnoreErrors,
                                        drawFilter:options.DrawAnnotationFilter);
                                }
                                // each page is a TIFF frame
                                var tiffCompression = frameSettings?.Compression ?? TiffCompression.Deflate;
                                // The fax and CCITT compressions only accept bilevel images. The
                                // page is first turned to grayscale and dithered, so that the Blue
                                // channel of the gray result gives a one-bit image.
                                if (tiffCompression == TiffCompression.Group_4_Fax || tiffCompression == TiffCompression.Group_3_Fax ||
                                    tiffCompression == TiffCompression.CCITT_1D)
                                {
                                    dstImage.ApplyEffect(GrayscaleEffect.Get(GrayscaleStandard.BT601));
                                    dstImage.ApplyEffect(DitheringEffect.Get(DitheringMethod.FloydSteinberg));
                                    using var bilevel = dstImage.ToBilevelBitmap(ColorChannel.Blue,
                                        false, tiffCompression == TiffCompression.CCITT_1D);
                                    // Each selected page becomes one frame, in range order. If
                                    // frameSettings is null, Deflate is used as the compression.
                                    writer.AppendFrame(bilevel, frameSettings);
                                }
                                else
                                {
                                    writer.AppendFrame(dstImage, frameSettings);
                                }

                                pagesConverted++;

                                if (!OnSavingDocument((float)pagesConverted / pagesToConvert, true))
                                    return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the PDF document as an TIFF image file.
        /// </summary>
        /// <param name="stream">The stream to save the TIFF image to.</param>
        /// <param name="pageRange">The range of pages to be saved.</param>
        /// <param name="options">Options controlling the conversion of the pages.</param>
        /// <param name="frameSettings">
        /// Options controlling saving of each PDF page as a TIFF frame; may be null.
        /// </param>
        public void SaveAsTiff(Stream stream, OutputRange pageRange = null, SaveAsImageOptions options = null, TiffFrameSettings frameSettings = null)
        {
            SaveAsTiff(stream, null, pageRange, options, frameSettings);
        }
    }
}
