using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.Pdf
{
    using GrapeCity.Documents.Imaging;
    using System.Xml;

    /// <summary>
    /// Represents a PDF file.
    /// </summary>
    public partial class EldeRaDocument
    {
        #region Public

        #region SaveAsTiff

        /// <summary>
        /// Renders the PDF document into a TIFF image and saves it to a file.
        /// </summary>
        /// <param name="filePath">The path of the saved file.</param>
        /// <param name="viewState">ViewState used for Optional Content rendering.</param>
        /// <param name="pageRange">The page range to convert. Both pages and sheets of paper can be specified.</param>
        /// <param name="options">The options to use when saving the page to a TIFF image.</param>
        /// <param name="frameSettings">The settings to use for the TIFF frames created.</param>
        public void SaveAsTiff(
            string filePath,
            ViewState viewState,
            OutputRange pageRange = null,
            SaveAsImageOptions options = null,
            TiffFrameSettings frameSettings = null)
        {
            // An empty document returns before the FileStream is created. This avoids leaving a
            // zero-length file at filePath.
            if (this.Catalog.PageTree.PageList.Count <= 0)
                return;
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
                this.SaveAsTiff(fs, viewState: viewState, pageRange: pageRange, options: options,
                    frameSettings: frameSettings);
        }

        /// <summary>
        /// Renders the PDF document into a TIFF image and saves it to a file.
        /// </summary>
        /// <param name="filePath">The path of the saved file.</param>
        /// <param name="pageRange">The page range to convert. Both pages and sheets of paper can be specified.</param>
        /// <param name="options">The options to use when saving the page to a TIFF image.</param>
        /// <param name="frameSettings">The settings to use for the TIFF frames created.</param>
        public void SaveAsTiff(
            string filePath,
            OutputRange pageRange = null,
            SaveAsImageOptions options = null,
            TiffFrameSettings frameSettings = null)
        {
            this.SaveAsTiff(filePath, viewState: null, pageRange: pageRange, options: options,
                frameSettings: frameSettings);
        }

        #endregion

        #region SaveAsSvg

        /// <summary>
        /// Renders one or more PDF document pages into SVG images and saves them to a file.
        /// </summary>
        /// <param name="filePath">The path of the saved file.
        /// Use <see cref="string.Format(string,object)"/> to specify the placeholder for the page number.
        /// The placeholder<b>{0}</b> will be ignored if there is only one page.
        /// <example>"OutputSvgFile-{0}.svg"</example></param>
        /// <param name="viewState">ViewState used for Optional Content rendering.</param>
        /// <param name="pageRange">The page range to convert. Both pages and sheets of paper can be specified.</param>
        /// <param name="options">The options to use when saving the page to a SVG image.</param>
        /// <param name="xmlSettings">XmlWriterSettings is used to specify the SVG file writer settings.</param>
        public void SaveAsSvg(string filePath, ViewState viewState, OutputRange pageRange = null,
            SaveAsImageOptions options = null, XmlWriterSettings xmlSettings = null)
        {
            var Pages = Catalog.PageTree.PageList;
            // A document with no pages produces no files and raises no progress events.
            if (Pages.Count <= 0)
                return;

            // SVG export is allowed only while the document is not part-way through a save.
            if (SaveStage != DocumentState.Normal)
                throw new InvalidOperationException();

            StampEvaluationWatermark();

            if (options == null)
                options = SaveAsImageOptions.Default;
            // Print mode is forced onto the view state. When the caller passes a view state, it is
            // changed in place and keeps the Print mode after this call.
            if (options.Print)
            {
                if (viewState == null)
                    viewState = new ViewState(this, false) { Mode = ViewState.ViewMode.Print };
                else
                    viewState.Mode = ViewState.ViewMode.Print;
            }
            else if (viewState == null)
                viewState = new ViewState(this, false);
            if (pageRange == null)
                pageRange = OutputRange.All;

            // One rendering cache is shared by all pages in the range, so resources that several
            // pages use can be reused from it. The cache is disposed when the loop ends, including
            // on cancel or an early return.
            using (RenderingCache cache = new RenderingCache(2000))
            { 
                // pageCount is used only to compute the progress fraction. For example, a 4-page
                // range reports 0.25, 0.5, 0.75 and 1.0.
                int pageCount = pageRange.GetPageCount(1, Pages.Count);
                var enumerator = pageRange.GetEnumerator(1, Pages.Count);
                int i = 0;
                while(enumerator.MoveNext())
                {
                    if (ShouldCancel(options))
                        return;
                    var pageNumber = enumerator.Current;
                    // The range enumerator yields 1-based page numbers, while the Pages list is
                    // indexed from 0.
                    var index = pageNumber - 1;

                    var page = Pages[index];
                    // The page size is measured at 96 DPI and then scaled by Zoom. For example, a
                    // 612x792 pt page is 816x1056 px, and at Zoom 2 it becomes 1632x2112 px.
                    var size = (SizeF)page.GetRenderSize(96, 96);
                    var width = size.Width * options.Zoom;
                    var height = size.Height * options.Zoom;

                    using (var gr = DocumentUtils.CreateLicensedSvgGraphics(width, height))
                    {

                        if (gr.IsBlendModeSupported(BlendMode.Normal))
                            gr.BlendMode = BlendMode.Normal;
                        gr.DrawTextAsPath = options.DrawSvgTextAsPath;
                        gr.PreciseCharPositions = options.PreciseCharPositions;
                        gr.EmbedFonts = options.EmbedSvgFonts;
                        // When the requested interpolation mode is not supported by the SVG
                        // graphics, NearestNeighbor is used instead.
                        if (gr.IsInterpolationModeSupported(options.InterpolationMode))
                            gr.InterpolationMode = options.InterpolationMode;
                        else
                            gr.InterpolationMode = InterpolationMode.NearestNeighbor;
                        page.Draw(gr, new RectangleF(0, 0, width, height), viewState, options.DrawAnnotations,
                            options.DrawFormFields, cache, options.IgnoreErrors);

                        using (var svgDoc = gr.ToSvgDocument())
                        {
                            Page.PostProcessSvgDoc(svgDoc, options.BackColor, width, height);

                            // The file name is built with the 1-based page number. A filePath
                            // without "{0}" sends every page to the same path, so with more than
                            // one page each save overwrites the previous file.
                            var p = string.Format(filePath, index + 1);
                            svgDoc.Save(p, xmlSettings);
                        }
                    }

                    ++i;

                    // The progress handler can stop the export. Files for pages already written
                    // stay on disk.
                    bool cont = this.OnSavingDocument((float)i / (float)pageCount, true);

                    if (!cont)
                        return;
                }
            }
        }

        /// <summary>
        /// Renders one or more PDF document pages into SVG images and saves them to a file.
        /// </summary>
        /// <param name="filePath">The path of the saved file.
        /// Use <see cref="string.Format(string,object)"/> to specify the placeholder for the page number.
        /// The placeholder<b>{0}</b> will be ignored if there is only one page.
        /// <example>"OutputSvgFile-{0}.svg"</example></param>
        /// <param name="pageRange">The page range to convert. Both pages and sheets of paper can be specified.</param>
        /// <param name="options">The options to use when saving the page to a SVG image.</param>
        /// <param name="xmlSettings">XmlWriterSettings is used to specify the SVG file writer settings.</param>
        public void SaveAsSvg(string filePath, OutputRange pageRange = null, SaveAsImageOptions options = null,
            XmlWriterSettings xmlSettings = null)
        {
            this.SaveAsSvg(filePath, viewState: null, pageRange: pageRange, options: options, xmlSettings: xmlSettings);
        }

        #endregion


        #region Sign
        /// <summary>
        /// Sign the PDF document.
        /// </summary>
        /// <param name="signatureProperties">The signature appearance parameters.</param>
        /// <param name="stream">A writable stream where the PDF document will be written to.</param>
        public void Sign(SignatureProperties signatureProperties, Stream stream)
        {
            // Signing rewrites data that has already been written, such as the signature contents,
            // so the output stream must support both reading and seeking. A write-only or
            // forward-only stream is rejected here.
            if (stream.CanRead != true || stream.CanSeek != true)
            {
                throw new Exception(Strings.OutputStreamRequired);
            }
            
            // With no save mode given, signing defaults to an incremental update.
            Sign(signatureProperties, stream, SaveMode.IncrementalUpdate);
        }

        /// <summary>
        /// Sign the PDF document.
        /// </summary>
        /// <param name="signatureProperties">The signature appearance parameters.</param>
        /// <param name="fileName">A writable file where the PDF document will be written to.</param>
        public void Sign(SignatureProperties signatureProperties, string fileName)
        {
            Sign(signatureProperties, fileName, SaveMode.IncrementalUpdate);
        }

        /// <summary>
        /// Sign the PDF document.
        /// </summary>
        /// <param name="signatureProperties">The signature appearance parameters.</param>
        /// <param name="stream">A writable stream where the PDF document will be written to.</param>
        /// <param name="saveMode">Specifies how the PDF document will be signed and saved.</param>
        public void Sign(SignatureProperties signatureProperties, Stream stream, SaveMode saveMode) 
        {
            if (stream.CanRead != true || stream.CanSeek != true)
            {
                throw new Exception(Strings.OutputStreamRequired);
            }
            
            // The request is refused when it asks for an incremental update of a document that has
            // a previous xref (PreviousXrefOffset >= 0) but no incremental source, and the target
            // stream is empty. In that case there are no earlier bytes to append to, so the
            // incremental mode could not be honored.
            if (saveMode == SaveMode.IncrementalUpdate && 
                PreviousXrefOffset >= 0 && 
                IncrementalSource == null && 
                stream.Length <= 0)
            {
                throw new Exception(Strings.SaveModeWillBeIgnored);
            }
            
            SaveCore(signatureProperties, null, stream, saveMode);
        }

        /// <summary>
        /// Sign the PDF document.
        /// </summary>
        /// <param name="signatureProperties">The signature appearance parameters.</param>
        /// <param name="fileName">A writable file where the PDF document will be written to.</param>
        /// <param name="saveMode">Specifies how the PDF document will be signed and saved.</param>
        public void Sign(SignatureProperties signatureProperties, string fileName, SaveMode saveMode)
        {
            // saving to existing file with no document changes will still append incremental update
            if (saveMode == SaveMode.IncrementalUpdate && File.Exists(fileName))
            { 
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                    SaveCore(signatureProperties, null, stream, SaveMode.IncrementalUpdate);
            }
            else
            {
                // The target file does not exist here, so the check leaves out the stream-length
                // test used by the Stream overload. A newly created file is always empty, which
                // makes that test redundant.
                if (saveMode == SaveMode.IncrementalUpdate && 
                    PreviousXrefOffset >= 0 && 
                    IncrementalSource == null)
                {
                    throw new Exception(Strings.SaveModeWillBeIgnored);
                }
                using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    SaveCore(signatureProperties, null, stream, saveMode);
            }
        }

        /// <summary>
        /// Sign the PDF document.
        /// </summary>
        /// <param name="signatureProperties">The signature appearance parameters.</param>
        /// <param name="stream">A writable stream where the PDF document will be written to.</param>
        /// <param name="incrementalUpdate">Indicates whether the PDF document will be signed and saved in incremental updates mode.</param>
        public void Sign(SignatureProperties signatureProperties, Stream stream, bool incrementalUpdate)
        {
            this.Sign(signatureProperties, stream, incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
        }

        /// <summary>
        /// Sign the PDF document.
        /// </summary>
        /// <param name="signatureProperties">The signature appearance parameters.</param>
        /// <param name="fileName">A writable file where the PDF document will be written to.</param>
        /// <param name="incrementalUpdate">Indicates whether the PDF document will be signed and saved in incremental updates mode.</param>
        public void Sign(SignatureProperties signatureProperties, string fileName, bool incrementalUpdate)
        {
            this.Sign(signatureProperties, fileName, incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
        }

        #endregion

        #region Timestamp

        /// <summary>
        /// Timestamp the PDF document.
        /// </summary>
        /// <param name="timeStampProperties">The TSA server parameters.</param>
        /// <param name="stream">A writable stream where the PDF document will be written to.</param>
        public void TimeStamp(TimeStampProperties timeStampProperties, Stream stream)
        {
            if (stream.CanRead != true || stream.CanSeek != true)
            {
                throw new Exception(Strings.OutputStreamRequired);
            }
            this.TimeStamp(timeStampProperties, stream, SaveMode.IncrementalUpdate);
        }

        /// <summary>
        /// Timestamp the PDF document.
        /// </summary>
        /// <param name="timeStampProperties">The TSA server parameters.</param>
        /// <param name="fileName">A writable file where the PDF document will be written to.</param>
        public void TimeStamp(TimeStampProperties timeStampProperties, string fileName)
        {
            this.TimeStamp(timeStampProperties, fileName, SaveMode.IncrementalUpdate);
        }

        /// <summary>
        /// Timestamp the PDF document.
        /// </summary>
        /// <param name="timeStampProperties">The TSA server parameters.</param>
        /// <param name="stream">A writable stream where the PDF document will be written to.</param>
        /// <param name="saveMode">Specifies how the PDF document will be signed and saved.</param>
        public void TimeStamp(TimeStampProperties timeStampProperties, Stream stream, SaveMode saveMode)
        {
            if (stream.CanRead != true || stream.CanSeek != true)
            {
                throw new Exception(Strings.OutputStreamRequired);
            }
            if (saveMode == SaveMode.IncrementalUpdate &&
                PreviousXrefOffset >= 0 &&
                IncrementalSource == null &&
                stream.Length <= 0)
            {
                throw new Exception(Strings.SaveModeWillBeIgnored);
            }
            SaveCore(null, timeStampProperties, stream, saveMode);
        }

        /// <summary>
        /// Timestamp the PDF document.
        /// </summary>
        /// <param name="timeStampProperties">The TSA server parameters.</param>
        /// <param name="fileName">A writable file where the PDF document will be written to.</param>
        /// <param name="saveMode">Specifies how the PDF document will be signed and saved.</param>
        public void TimeStamp(TimeStampProperties timeStampProperties, string fileName, SaveMode saveMode)
        {
            // This follows the same rules as the file overload of Sign: an existing file is opened
            // and appended to, and a new file goes through the incremental-mode check before it is
            // created.
            if (saveMode == SaveMode.IncrementalUpdate && File.Exists(fileName))
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                    SaveCore(null, timeStampProperties, stream, SaveMode.IncrementalUpdate);
            }
            else
            {
                if (saveMode == SaveMode.IncrementalUpdate &&
                    PreviousXrefOffset >= 0 &&
                    IncrementalSource == null)
                {
                    throw new Exception(Strings.SaveModeWillBeIgnored);
                }
                using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    SaveCore(null, timeStampProperties, stream, saveMode);
            }
        }
        #endregion

        #region TextEditing
        /// <summary>
        /// Replaces all text on the page(s) satisfying the search criteria
        /// with the specified string.
        /// </summary>
        /// <param name="findTextParams">The text search parameters.</param>
        /// <param name="newText">The new text.</param>
        /// <param name="searchRange">Specifies the page range for search.</param>
        /// <param name="font">The new font. Specify the new font if the default font is not appropriate to use.</param>
        /// <param name="fontSize">The new font size. Specify the font size if the new font size is not equal to original font size.</param>
        public void ReplaceText(FindTextParams findTextParams, string newText, OutputRange searchRange = null,
            GrapeCity.Documents.Text.Font font = null, float? fontSize = null)
        {
            if (searchRange == null)
                searchRange = OutputRange.All;

            // The range is resolved against the current page count. Each page is extracted
            // separately, and pages that yield no extraction result are skipped.
            var enumerator = searchRange.GetEnumerator(1, this.Pages.Count);
            while (enumerator.MoveNext())
            {
                int index = enumerator.Current - 1;
                var scdoc = ExtractionResult.Create(this.Pages[index], findTextParams.ViewState, findTextParams.DpiX,
                    findTextParams.DpiY,
                    findTextParams.IgnoreErrors ? ContentDefaults.Ignore : ContentDefaults.Throw, true);
                if (scdoc != null)
                {
                    var textMapFragment = new TextMapFragment();

                    // All matches on the page are gathered into one fragment first and then
                    // replaced in a single call. Replacing the text while the search is still
                    // running would change the content being searched.
                    void callback(in FoundText ft)
                    {
                        textMapFragment.Add(ft.FoundItems.ToArray(), false, ft.Triangles);
                    }

                    scdoc.FindText(findTextParams, callback);
                    scdoc.ReplaceText(textMapFragment, newText, font, fontSize);
                }
            }
        }

        /// <summary>
        /// Deletes all text on the page(s) satisfying the search criteria.
        /// </summary>
        /// <param name="findTextParams">The text search parameters.</param>
        /// <param name="mode">The text marking and removing method.</param>
        /// <param name="searchRange">Specifies the page range for search</param>
        public void DeleteText(FindTextParams findTextParams, DeleteTextMode mode,
            OutputRange searchRange = null)
        {
            if (searchRange == null)
                searchRange = OutputRange.All;

            var enumerator = searchRange.GetEnumerator(1, this.Pages.Count);
            while (enumerator.MoveNext())
            {
                int index = enumerator.Current - 1;
                var scdoc = ExtractionResult.Create(this.Pages[index], findTextParams.ViewState, findTextParams.DpiX,
                    findTextParams.DpiY,
                    findTextParams.IgnoreErrors ? ContentDefaults.Ignore : ContentDefaults.Throw, true);
                if (scdoc != null)
                {
                    var textMapFragment = new TextMapFragment();

                    // As in ReplaceText, the matches are collected first and then deleted together
                    // once the search on the page has finished.
                    void callback(in FoundText ft)
                    {
                        textMapFragment.Add(ft.FoundItems.ToArray(), false, ft.Triangles);
                    }

                    scdoc.FindText(findTextParams, callback);
                    scdoc.DeleteText(textMapFragment, mode);
                }
            }
        }

        /// <summary>
        /// Searches the page(s) of a PDF document for the search criteria.
        /// Returns the list of locations where text was found.
        /// </summary>
        /// <param name="findTextParams">The text search parameters.</param>
        /// <param name="searchRange">Specifies the page range for search</param>
        public IList<FoundPosition> FindText(FindTextParams findTextParams, OutputRange searchRange = null)
        {
            if (searchRange == null)
                searchRange = OutputRange.All;

            var foundPositions = new List<FoundPosition>();

            var enumerator = searchRange.GetEnumerator(1, this.Pages.Count);
            while (enumerator.MoveNext())
            {
                int index = enumerator.Current - 1;

                // The local function captures this iteration's index. FoundPosition stores the
                // 0-based page index, not the 1-based page number.
                void callback(in FoundText ft)
                {
                    var fp = new FoundPosition(index, ft.Text, ft.BoxPoints);
                    foundPositions.Add(fp);
                }

                var scdoc = ExtractionResult.Create(this.Pages[index], findTextParams.ViewState, findTextParams.DpiX,
                    findTextParams.DpiY,
                    findTextParams.IgnoreErrors ? ContentDefaults.Ignore : ContentDefaults.Throw, false);
                scdoc?.FindText(findTextParams, callback);
            }

            return foundPositions;
        }

        #endregion

        #endregion

        #region Private
        private void SaveObject(IPdfObject value)
        {
            if (value == null)
                return;

            // Only objects that belong to the current revision, or that carry int.MaxValue as
            // their DocID, are added to the cross-reference table. Any other DocID value means the
            // object comes from another revision, and it is skipped.
            if (value.DocID != Revision && value.DocID != int.MaxValue)
                return;

            // Empty objects are never written. Together with the null check and the DocID check
            // above, an object reaches the table only when it is non-null, belongs to this
            // revision (or is marked int.MaxValue), and has content.
            if (value.Empty)
                return;
            CrossReferenceTable.AddObject(value);
        }

        /// <summary>
        /// Stream sizes are added to the stats. Each font file and each XObject is counted only
        /// once across all pages, using the parsed sets kept in state.
        /// </summary>
        private void AddResourceStats(PageResources resources, ref CollectionState state)
        {
            foreach (Font f in resources.Fonts.Items)
            {
                var fd = f.GetFontDescriptor();
                if (fd != null)
                {
                    var ff = fd.m_fontFile;
                    // A font file that is shared by several fonts or pages is counted only the
                    // first time it is seen.
                    if (ff != null && !state.ParsedFonts.Contains(ff))
                    {
                        state.ParsedFonts.Add(ff);
                        state.Stats.FontsSize += GetStreamLength(ff.PdfObject);
                    }
                }
            }

            // An image is counted under ImagesSize. A form XObject is counted under
            // FormXObjectsSize, and its own resources are then walked recursively. The
            // ParsedXObjects check stops a form that has already been visited from being walked
            // again, which also prevents loops.
            foreach (PdfWrapperBase xo in resources.XObjects.Items)
            {
                var pdfImage = xo as PdfImage;
                if (pdfImage != null && !state.ParsedXObjects.Contains(pdfImage))
                {
                    state.ParsedXObjects.Add(pdfImage);
                    state.Stats.ImagesSize += GetStreamLength(pdfImage.PdfObject);
                }
                else
                {
                    var formXObject = xo as FormXObject;
                    if (formXObject != null && !state.ParsedXObjects.Contains(formXObject))
                    {
                        state.ParsedXObjects.Add(formXObject);
                        state.Stats.FormXObjectsSize += GetStreamLength(formXObject.PdfObject);
                        var xobjectResources = formXObject.ResourceDictionary;
                        if (xobjectResources != null)
                            AddResourceStats(xobjectResources, ref state);
                    }
                }
            }
        }

        #endregion

        #region Nested types

        #region Document reconstruction and optimizing
        private class ImageOperatorMatcher
        {
            public readonly PdfDictWrapper PageDict;
            public OperatorList Operators;
            public List<int> OperatorIndexes = new List<int>();

            public ImageOperatorMatcher(PdfDictWrapper pageDict)
            {
                this.PageDict = pageDict;
            }

            /// <summary>
            /// The indexes of image operators are recorded when the operator's image appears in
            /// imageInfos. If the entry has no locations, every use counts as a match. Otherwise
            /// the match also requires the same page or form XObject and equal bounds.
            /// </summary>
            public void Match(IList<PdfImageInfo> imageInfos, HashSet<PdfImageBase> usedImages)
            {
                for (int n = 0; n < Operators.Count; n++)
                {
                    var op = Operators[n];
                    var imgOp = op as IImageOperator;
                    if (imgOp != null)
                    {
                        var img = imgOp.Image;
                        if (img != null)
                        {
                            var rect = imgOp.GetImageContentStreamBounds();
                            foreach (var pii in imageInfos)
                            {
                                if (pii.Image == img) // image is used
                                {
                                    if (pii.Locations == null || pii.Locations.Count <= 0) // no locations - assume image is unique
                                    {
                                        OperatorIndexes.Add(n);
                                    }
                                    else // check page and location - that image is used at the same place
                                    {
                                        bool found = false;
                                        foreach (var pil in pii.Locations)
                                        {
                                            // For a location directly on a page, the page must be
                                            // PageDict. For a location inside a form XObject, the
                                            // form itself must be PageDict.
                                            if (
                                                (pil.FormXObject == null && pil.Page == PageDict) ||
                                                pil.FormXObject == PageDict
                                                )
                                            {
                                                if (FloatComparer.AreEqual(pil.Rect, rect))
                                                {
                                                    OperatorIndexes.Add(n);
                                                    found = true;
                                                    break;
                                                }
                                            }
                                        }

                                        // When the image is used somewhere that matches none of
                                        // its listed locations, it is marked as used and is not
                                        // recorded as a match.
                                        if (!found)
                                            usedImages.Add(img);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private class ImageHolder
        {
            public readonly PdfImageBase Image;

            public ImageHolder(PdfImageBase image)
            {
                this.Image = image;
            }
        }

        private class FormFieldNode
        {
            public Field FormField;
            public IPdfObject Target;
            public string Name2;
            public readonly List<FormFieldNode> Children = new List<FormFieldNode>();
        }

        private class FieldValueNode
        {
            public string Key;
            public string Value;
            public readonly List<string> Values = new List<string>();
            public readonly List<FieldValueNode> Children = new List<FieldValueNode>();
        }

        #endregion

        private abstract class ObjectVisitor
        {
            public abstract bool Visit(RawObjectWriter writer, IPdfObject value);
        }

        private abstract class ObjectCollectorBase : ObjectVisitor
        {
            /// <summary>
            /// By default nothing is collected, and false is returned for every object.
            /// </summary>
            public override bool Visit(RawObjectWriter writer, IPdfObject value)
            {
                return false;
            }

            public void ClearCollected()
            {
                PageStreams.Clear();
                Objects.Clear();
            }

            public readonly List<PageContentStream> PageStreams = new List<PageContentStream>();
            public readonly List<IPdfObject> Objects = new List<IPdfObject>();
        }

        private class ResourceCollector : ObjectCollectorBase
        {
            private void CollectDict(IPdfDict dict)
            {
                IPdfName type;
                // The page tree nodes (/Type /Pages) are never collected.
                if (dict.TryGet<IPdfName>(PdfName.Std.Type, out type, true) && type.Name == PdfName.Std.Pages)
                    return;
                Objects.Add(dict);
            }

            public override bool Visit(RawObjectWriter writer, IPdfObject value)
            {
                // Fields, document host nodes and article beads are left out of collection. Page
                // content streams are kept in a list of their own.
                if (!(value is Field) && !(value is DocumentHost) && !(value is DocumentHost.Node) && !(value is ArticleBead))
                {
                    var pageStream = value as PageContentStream;
                    if (pageStream != null)
                    {
                        PageStreams.Add(pageStream);
                    }
                    else
                    {
                        var dict = value as PdfDict;
                        if (dict != null)
                        {
                            CollectDict(dict);
                        }
                        else
                        {
                            var dictObject = value as PdfDictObject;
                            if (dictObject != null)
                                CollectDict(dictObject);
                            else
                                Objects.Add(value);
                        }
                    }
                }
                return false;
            }
        }

        private class ExcludingCollector : ObjectCollectorBase
        {
            public HashSet<IPdfObject> ExcludedObjects;

            public override bool Visit(RawObjectWriter writer, IPdfObject value)
            {
                if (!(value is Field) && !(value is DocumentHost) && !(value is DocumentHost.Node) && !(value is ArticleBead))
                {
                    var pageStream = value as PageContentStream;
                    if (pageStream != null)
                        PageStreams.Add(pageStream);
                    else if (!ExcludedObjects.Contains(value))
                        Objects.Add(value);
                }
                return false;
            }
        }

        private class ObjectSetVisitor : ObjectVisitor
        {
            public override bool Visit(RawObjectWriter writer, IPdfObject value)
            {
                // collecting all objects to check, what is absent in streams
                Objects.Add(value);
                return false;
            }

            public readonly HashSet<IPdfObject> Objects = new HashSet<IPdfObject>();
        }

        private class IndexRange
        {
            public int FirstIndex;
            public int LastIndex;
            public int Total;
        }

        private class PageRenderState
        {
            public readonly Page SourcePage;
            public readonly PageResources Resources;
            public long StartOffset;
            public int ObjectNumber;
            public long EndOffset;
            public long ByteLength;

            public PageRenderState(Page page)
            {
                this.SourcePage = page;
                this.Resources = page.ResourceDictionary;
            }
        }

        private class ObjectWriter
        {
            public int ObjectCount;
            public long StartPosition;
            public int Generation;
            public long Length;

            /// <summary>
            /// Creating an ObjectWriter resets the cross-reference counters, so that UpdateSize
            /// afterwards reports only what was written after this point. Length is the number of
            /// bytes written since construction.
            /// </summary>
            public ObjectWriter(PdfDocStreamWriter stm)
            {
                this.StartPosition = stm.GetPosition();

                stm.Doc.CrossReferenceTable.LastOffset = 0;
                stm.Doc.CrossReferenceTable.LastNum = 0;
            }

            public void UpdateSize(PdfDocStreamWriter stm)
            {
                this.ObjectCount = stm.Doc.CrossReferenceTable.LastOffset;
                this.Generation = stm.Doc.CrossReferenceTable.LastNum;
                this.Length = stm.GetPosition() - this.StartPosition;
            }
        }

        private class PageOrderComparer : IComparer<int>
        {
            private HashSet<int> PriorityIds;
            private CrossReferenceTableState Xref;

            public PageOrderComparer(HashSet<int> priorityIds, CrossReferenceTableState xref)
            {
                this.PriorityIds = priorityIds;
                this.Xref = xref;
            }

            /// <summary>
            /// An id of 0 is ordered by a plain subtraction. Priority ids sort after all other ids.
            /// Within each group, ids are ordered by their object position in the xref.
            /// </summary>
            public int Compare(int x, int y)
            {
                if (x == 0 || y == 0)
                    return x - y;

                if (PriorityIds.Contains(x))
                {
                    if (PriorityIds.Contains(y))
                        return Math.Sign(Xref.GetObjectPosition(x) - Xref.GetObjectPosition(y));
                    return 1;
                }

                if (PriorityIds.Contains(y))
                    return -1;

                return Math.Sign(Xref.GetObjectPosition(x) - Xref.GetObjectPosition(y));
            }
        }

        private class FontGroup
        {
            public FontWrapperBase Descriptor;
            public GrapeCity.Documents.Text.Font BaseFont;
            public List<Font> MergedFonts2 = new List<Font>();
        }
        #endregion


        [EditorBrowsable(EditorBrowsableState.Never)]
        public class DocumentStats
        {
            private int pagesSize;
            private int formXObjectsSize;
            private int fontsSize;
            private int imagesSize;
            private int streamsSize;

            public int PagesSize
            {
                get { return pagesSize; }
                internal set { pagesSize = value; }
            }

            public int FormXObjectsSize
            {
                get { return formXObjectsSize; }
                internal set { formXObjectsSize = value; }
            }

            public int FontsSize
            {
                get { return fontsSize; }
                internal set { fontsSize = value; }
            }

            public int ImagesSize
            {
                get { return imagesSize; }
                internal set { imagesSize = value; }
            }

            public int StreamsSize
            {
                get { return streamsSize; }
                internal set { streamsSize = value; }
            }

            public IDictionary<string, int> ObjectTypes
            {
                get { return objectTypes; }
            }

            private readonly IDictionary<string, int> objectTypes = new Dictionary<string, int>();
        }

        #region ReplaceImages
        internal abstract class ImageReference
        {
            public abstract void Assign(PdfImageBase image);
        }

        internal class ResourceImageTarget : ImageReference
        {
            public readonly PageResources Resources;
            public readonly PdfName Name3;

            public ResourceImageTarget(PageResources resources, PdfName name)
            {
                this.Resources = resources;
                this.Name3 = name;
            }

            /// <summary>
            /// The named XObject resource is pointed at the new image, and every content stream
            /// that uses this name then draws the new image.
            /// </summary>
            public override void Assign(PdfImageBase image)
            {
                Resources.XObjects.Set(Name3, image);
            }
        }

        internal class DictImageTarget : ImageReference
        {
            public readonly IPdfDict Dict;
            public readonly PdfName Name4;

            public DictImageTarget(IPdfDict dict, PdfName name)
            {
                Dict = dict;
                Name4 = name;
            }

            /// <summary>
            /// The image is stored under Name4 directly in the dictionary that owns the reference.
            /// </summary>
            public override void Assign(PdfImageBase image)
            {
                this.Dict.Set(Name4, image);
            }
        }

        /// <summary>
        /// This is one image together with every place that refers to it, so a replacement can
        /// update all of those places through Assign.
        /// </summary>
        internal class ImageEntry
        {
            public readonly PdfImageBase Image;
            public readonly List<ImageReference> Targets = new List<ImageReference>();

            internal ImageEntry(PdfImageBase image)
            {
                Image = image;
            }
        }

        internal class ImageGroup
        {
            public int Count
            {
                get { return entries.Count; }
            }

            public PdfImageBase this[int index]
            {
                get { return entries[index].Image; }
            }

            internal readonly List<ImageEntry> entries = new List<ImageEntry>();
        }

        internal class ImageGroupCollection
        {
            public List<ImageGroup> Groups
            {
                get { return groups; }
            }

            private readonly List<ImageGroup> groups = new List<ImageGroup>();
        }

        #endregion

        #region GetUsageStats

        /// <summary>
        /// Contains font usage statistics, including font merging information.
        /// </summary>
        public partial class FontsUsageStats
        {
            /// <summary>
            /// Gets a collection of font information objects.
            /// </summary>
            public List<FontInfo> Fonts
            {
                get { return fonts; }
            }

            /// <summary>
            /// Gets a list of pairs of replaced fonts.
            /// <para>Each pair is in the form: &lt;replaced font, replacement font&gt;.</para>
            /// </summary>
            public List<Tuple<FontSubsetInfo, FontSubsetInfo>> FontReplacements
            {
                get { return fontReplacements; }

            }

            private readonly List<FontInfo> fonts = new List<FontInfo>();
            private readonly List<Tuple<FontSubsetInfo, FontSubsetInfo>> fontReplacements = new List<Tuple<FontSubsetInfo, FontSubsetInfo>>();

            /// <summary>
            /// Contains font and its usage information.
            /// </summary>
            public class FontInfo
            {
                private string fontName;

                /// <summary>
                /// Gets a font name.
                /// </summary>
                public string Name
                {
                    get { return fontName; }
                    internal set { fontName = value; }
                }

                /// <summary>
                /// Gets the list of font usage on each page.
                /// </summary>
                public List<FontSubsetInfo> Subsets
                {
                    get { return subsets; }
                }

                /// <summary>
                /// Gets the list of font merge information.
                /// </summary>
                public List<MergeInfo> MergeInfos
                {
                    get { return mergeInfos; }

                }

                private readonly List<FontSubsetInfo> subsets = new List<FontSubsetInfo>();
                private readonly List<MergeInfo> mergeInfos = new List<MergeInfo>();
            }

            /// <summary>
            /// Contains font merging information.
            /// </summary>
            public class MergeInfo
            {
                private byte[] newFont;

                /// <summary>
                /// Gets a new font data, generated in the process of merging.
                /// </summary>
                public byte[] NewFont
                {
                    get { return newFont; }
                    internal set { newFont = value; }
                }

                /// <summary>
                /// Gets a collection of merged fonts.
                /// </summary>
                public List<Font> MergedFonts
                {
                    get
                    {
                        return this.mergedFonts;
                    }
                }

                private readonly List<Font> mergedFonts = new List<Font>();
            }
        }
        #endregion

    }
}
