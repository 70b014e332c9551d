using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.TextMap;
using Font = GrapeCity.Documents.Pdf.Text.Font;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// The state objects that the document's search, merge, optimisation, image and save methods
    /// hand their callbacks: each holds what the method sets on it and does the per-item work.
    /// </summary>
    public partial class EldeRaDocument
    {
        #region Text search
        /// <summary>Collects the fragments of every match on one page (text replacement).</summary>
        private class TextMapAdder
        {
            public TextMapFragment Fragment;

            public void AddPosition(FoundPosition fp) => Fragment.Add(fp.TextMapFragment);
        }

        /// <summary>Collects the fragments of every match on one page (text deletion).</summary>
        private class TextMapCollector
        {
            public TextMapFragment Fragment;

            public void AddPosition(FoundPosition fp) => Fragment.Add(fp.TextMapFragment);
        }

        /// <summary>The matches found over all pages.</summary>
        private class FoundPositionList
        {
            public List<FoundPosition> Positions;
        }

        /// <summary>Adds the matches of one page to the list, tagged with the page index.</summary>
        private class PageIndexSetter
        {
            public FoundPositionList Positions;
            public int PageIndex;

            public void AddWithPage(FoundPosition fp)
            {
                fp.PageIndex = PageIndex;
                Positions.Positions.Add(fp);
            }
        }
        #endregion

        #region Fonts
        /// <summary>Matches the font handler whose PDF font is the target.</summary>
        private class FontEqualityFilter
        {
            public Font TargetFont;

            public bool Matches(FontHandler handler) => handler.UsesFont(TargetFont);
        }

        private class FontHandlerMatchContext
        {
            public Font TargetFont;

            public bool Matches(FontHandler handler) => handler.UsesFont(TargetFont);
        }

        /// <summary>Applies the font replacements found by OptimizeFonts to a resource dictionary.</summary>
        private class FontOptimizationState
        {
            public EldeRaDocument Document;
            public FontsUsageStats Stats;

            /// <summary>Each font name that holds a replaced subset is pointed at its replacement, or dropped when it has none.</summary>
            public bool ReplaceFonts(PageResources resources)
            {
                foreach (var replacement in Stats.FontReplacements)
                {
                    var fonts = resources.Fonts;
                    while (fonts.h(replacement.Item1.Font, out var name))
                    {
                        if (replacement.Item2 == null)
                            fonts.i(name);
                        else
                            fonts.Set(name, replacement.Item2.Font);
                    }
                }
                return true;
            }
        }

        /// <summary>Records the glyphs used by the annotation appearance forms of a page.</summary>
        private class FormContentRewriter
        {
            public FontOptimizationState FontReplacer;
            public Page Page;

            public bool ProcessForm(PdfName name, FormXObject form)
            {
                using (var stream = form.GetStream())
                {
                    if (stream != null)
                    {
                        var resources = form.Resources;
                        ContentProcessor.Run(new ContentStreamParser2(form.Doc, stream, false, resources), resources);
                    }
                }
                return true;
            }
        }

        /// <summary>The comparisons and image writers the document's methods pass on.</summary>
        private sealed class CallbackCache
        {
            public static readonly CallbackCache Instance = new CallbackCache();

            /// <summary>A subset contained in fewer others comes first, then the one that contains more.</summary>
            public int CompareSubsetsByContains(FontsUsageStats.FontSubsetInfo x, FontsUsageStats.FontSubsetInfo y)
            {
                int c = x.ContainedIn.Count.CompareTo(y.ContainedIn.Count);
                return c != 0 ? c : y.Contains.Count.CompareTo(x.Contains.Count);
            }

            /// <summary>Orders images by their object number (direct objects last), so the same one is kept on every run.</summary>
            public int CompareImagesByLocations(ImageEntry x, ImageEntry y)
            {
                int ix = x.Image.ObjID.IsEmpty() ? int.MaxValue : x.Image.ObjID.ID;
                int iy = y.Image.ObjID.IsEmpty() ? int.MaxValue : y.Image.ObjID.ID;
                return ix.CompareTo(iy);
            }

            public void SavePng(GcBitmap bitmap, Stream stream) => bitmap.SaveAsPng(stream);

            public void SaveBmp(GcBitmap bitmap, Stream stream) => bitmap.SaveAsBmp(stream);

            public void SaveJpeg(GcBitmap bitmap, Stream stream) => bitmap.SaveAsJpeg(stream);

            public void SaveGif(GcBitmap bitmap, Stream stream) => bitmap.SaveAsGif(stream);
        }
        #endregion

        #region Images
        /// <summary>Writes each page bitmap to a file named by the format, '{0}' being the page number.</summary>
        private class ImageFileSaver
        {
            public string FileNameFormat;
            public BitmapSaver Writer;

            public void SaveImage(GcBitmap bitmap, int pageIndex, int index)
            {
                var path = string.Format(FileNameFormat, pageIndex + 1);
                using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                    Writer(bitmap, stream);
            }
        }

        /// <summary>Groups equal images found in resources and widget icons (RemoveDuplicateImages).</summary>
        private class ImageDedupState
        {
            public EldeRaDocument Document;
            public ImageGroupList Context;

            public bool CollectImages(PageResources resources)
            {
                foreach (var name in resources.XObjects.Names)
                {
                    if (resources.XObjects.Get(name) is PdfImageBase image)
                        Document.AddImageUsage(Context.Groups, image, () => new ResourceImageSink(resources, name));
                }
                return true;
            }

            public bool CollectWidgetImages(WidgetAnnotation widget, IPdfDict dict, PdfName name, IXObject xobject)
            {
                if (xobject is PdfImageBase image)
                    Document.AddImageUsage(Context.Groups, image, () => new DictImageSink(dict, name));
                return true;
            }
        }

        /// <summary>Gathers the document's images (GetImages).</summary>
        private class ImageCollectContext
        {
            public ImageInfoCollection ImageInfoSource;

            public bool CollectWidgetImage(WidgetAnnotation widget, IPdfDict dict, PdfName name, IXObject xobject)
            {
                if (xobject is PdfImageBase image)
                    ImageInfoSource.GetOrAdd(image).WidgetReferences.Add(new PdfImageWidgetAnnotationReference(widget, name));
                return true;
            }

            /// <summary>Adds the images that resources hold, drawn or not.</summary>
            public bool CollectPageImages(PageResources resources)
            {
                foreach (var xobject in resources.XObjects.Items)
                {
                    if (xobject is PdfImageBase image)
                        ImageInfoSource.GetOrAdd(image);
                }
                return true;
            }
        }

        /// <summary>The state of RemoveImages.</summary>
        private class ImageRemoveContext
        {
            public EldeRaDocument Document;
            public IList<PdfImageInfo> ImageInfos;
            public List<ImageOperatorCollector> FormStreams;
            public HashSet<PdfImageBase> ImageSet;
            public HashSet<PdfImageBase> PendingImages;

            /// <summary>Drops the resource entries of images that are to be removed.</summary>
            public bool RemovePendingImages(PageResources resources)
            {
                foreach (var name in resources.XObjects.Names)
                {
                    if (resources.XObjects.Get(name) is PdfImageBase image && PendingImages.Contains(image))
                        resources.XObjects.i(name);
                }
                return true;
            }

            /// <summary>Drops the widget icons that are images to be removed.</summary>
            public bool RemoveWidgetImage(WidgetAnnotation widget, IPdfDict dict, PdfName name, IXObject xobject)
            {
                foreach (var info in ImageInfos)
                {
                    if (ReferenceEquals(info.Image, xobject))
                    {
                        dict.Remove(name);
                        break;
                    }
                }
                return true;
            }
        }

        private class PageEditContext
        {
            public ImageRemoveContext ImageState;
            public Page TargetPage;
            public Matrix3x2 Matrix;
        }

        /// <summary>Finds the image operators to remove in one annotation's appearance forms.</summary>
        private class AnnotationEditContext
        {
            public PageEditContext Context;
            public AnnotationBase Annotation;

            public bool ProcessAppearance(PdfName name, FormXObject form)
            {
                using (var stream = form.GetStream())
                {
                    if (stream == null)
                        return true;
                    Context.TargetPage.ac(Annotation, form, Context.Matrix, out var matrix, out var resources);
                    var parser = new ContentStreamParser2(form.Doc, stream, true, resources);
                    var collector = new ImageOperatorCollector(form);
                    collector.Operators = OperatorList.BuildOperators(parser, matrix, resources, ErrorMode.Ignore, null, false);
                    collector.CollectImageOperators(Context.ImageState.ImageInfos, Context.ImageState.ImageSet);
                    Context.ImageState.FormStreams.Add(collector);
                }
                return true;
            }
        }
        #endregion

        #region Merge
        private class MergeState
        {
            public EldeRaDocument SourceDocument;
            public EldeRaDocument TargetDocument;
            public MergeDocumentsData MergeData;
            public int StartIndex;

            /// <summary>Registers a source object that is not copied, so references to it are not followed into the target.</summary>
            public void CopyObject(IPdfObject obj)
            {
                if (obj != null && !MergeData.MappedObjects.ContainsKey(obj))
                    MergeData.MapObject(obj, null);
            }

            /// <summary>True for a page label key at or after the first merged page.</summary>
            public bool IsAfterStart(int key) => key >= StartIndex;
        }

        /// <summary>Checks that a source content stream parses, so its resources can be rebuilt from what it uses.</summary>
        private class DocumentMergeProcessor
        {
            public MergeDocumentsData MergeData;
            public PageResources TargetResources;
            public PageResources SourceResources;
            public EldeRaDocument TargetDocument;
            public bool Succeeded;

            public bool ProcessStream(Stream stream)
            {
                try
                {
                    var parser = new ContentStreamParser2(MergeData.SourceDoc, stream, true, SourceResources);
                    OperatorList.BuildOperators(parser, Matrix3x2.Identity, SourceResources, ErrorMode.Throw, null, false);
                    return true;
                }
                catch (Exception)
                {
                    Succeeded = false;
                    return false;
                }
            }
        }
        #endregion
    }
}
