namespace GrapeCity.Documents.Pdf
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Xml;
    using GrapeCity.Documents.Common;
    using GrapeCity.Documents.Drawing;
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Pdf.AcroForms;
    using GrapeCity.Documents.Pdf.Graphics;
    using GrapeCity.Documents.Pdf.Graphics.Images;
    using GrapeCity.Documents.Pdf.Layers;
    using GrapeCity.Documents.Pdf.Operators;
    using GrapeCity.Documents.Pdf.Security;
    using GrapeCity.Documents.Pdf.Spec;
    using GrapeCity.Documents.Pdf.Text;
    using GrapeCity.Documents.Pdf.TextMap;
    using GrapeCity.Documents.Pdf.Wrappers;
    using GrapeCity.Documents.Pdf.Writer;
    using GrapeCity.Documents.OpenType;
    using GrapeCity.Documents.Text;
    using System.Collections.Generic;

    /// <summary>Represents an in-memory representation of a PDF document.
    /// </summary>
    public partial class EldeRaDocument
    {
        #region public members

        /// <summary>Saves the result of document processing into a TIFF image file.
        /// </summary>
        /// <param name="filePath">
        /// The file name for storing the result.
        /// This value can be a string for a single file or a format string with an integer index.
        /// </param>
        /// <param name="viewState">
        /// A <see cref="ViewState"/>
        ///  object that describes the state of the optional content.
        /// </param>
        /// <param name="pageRange">A <see cref="OutputRange"/> that specifies the pages
        /// to convert to the image. By default, all pages are converted.</param>
        /// <param name="options">The conversion options.</param>
        /// <param name="frameSettings">Additional frame encoding settings.</param>
        public void SaveAsTiff(
            string filePath,
            ViewState? viewState,
            OutputRange? pageRange = null,
            SaveAsImageOptions? options = null,
            TiffFrameSettings?frameSettings = null)
        {
            // An empty document returns before the output file is opened, so no file is created or
            // truncated.
            if (this.Core.Pages.Pages.Count <= 0)
                return;

            // FileMode.Create truncates an existing file. The stream is disposed when this method
            // returns, after the stream overload has finished writing.
            using var bs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            this.SaveAsTiff(bs, viewState, pageRange, options, frameSettings);
        }

        /// <summary>
        /// Saves the result of document processing into a TIFF image file.
        /// </summary>
        /// <param name="filePath">
        /// The file name for storing the result.
        /// This value can be a string for a single file or a format string with an integer index.
        /// </param>
        /// <param name="pageRange">
        /// A <see cref="OutputRange"/> that specifies the pages to convert to the image.
        /// By default, all pages are converted.
        /// </param>
        /// <param name="options">The conversion options.</param>
        /// <param name="frameSettings">Additional frame encoding settings.</param>
        public void SaveAsTiff(
            string filePath,
            OutputRange? pageRange = null,
            SaveAsImageOptions? options = null,
            TiffFrameSettings?frameSettings = null)
        {
            // The explicit null view state makes the other overload apply the default optional
            // content state.
            this.SaveAsTiff(filePath, viewState: null, pageRange, options, frameSettings);
        }

        /// <summary>Saves the result of document processing into an SVG image file.
        /// </summary>
        /// <param name="filePath">The file name for storing the result.
        /// This value can be a string for a single file or a format string with an integer index.
        /// </param>
        /// <param name="viewState">A <see cref="ViewState"/>
        /// object that describes the state of the optional content.
        /// </param>
        /// <param name="pageRange">A <see cref="OutputRange"/> that specifies the pages
        /// to convert to the image.
        /// By default, all pages are converted.
        /// </param>
        /// <param name="options">The conversion options.</param>
        /// <param name="xmlSettings">The settings that control XML writer behavior.</param>
        public void SaveAsSvg(
            string filePath,
            ViewState? viewState,
            OutputRange? pageRange = null,
            SaveAsImageOptions? options = null,
            XmlWriterSettings? xmlSettings = null)
        {
            // If the page count is zero, the method returns before the write-state check below, so
            // an empty document never throws here.
            PageCollection pdfPages = Core.Pages.Pages;
            if (pdfPages.Count <= 0)
                return;

            // SVG output is only produced while the document is in the Mutable write state. Any
            // other state throws before any file is written.
            if (CurrentWriteState != DocumentMode.Mutable)
                throw new InvalidOperationException();

            // The watermark is applied before any page is drawn, so every SVG page includes it.
            ApplyUnlicensedWatermark();

            if (options == null)
                options = SaveAsImageOptions.Default;

            // When Print is set, a caller-supplied view state has its Mode changed to Print. The
            // change stays on the caller's object after this method returns.
            if (options.Print)
            {
                if (viewState == null)
                    viewState = new ViewState(this, false) { Mode = ViewState.ViewMode.Print };
                else
                    viewState.Mode = ViewState.ViewMode.Print;
            }
            else if (viewState == null)
            {
                // The view state is created here only when none was passed and Print is off. A
                // caller-supplied state is then used unchanged.
                viewState = new ViewState(this, false);
            }

            if (pageRange == null)
                pageRange = OutputRange.All;

            // One rendering cache is shared across all pages in the range and disposed after the
            // last page.
            using var bt = new RenderingCache(2000);

            // The total page count is taken up front so that progress can be reported as a
            // fraction of the whole range.
            int bu = pageRange.GetPageCount(1, pdfPages.Count);

            var bv = pageRange.GetEnumerator(1, pdfPages.Count);
            int bw = 0;

            // The range is enumerated with 1-based page numbers, clamped to the document's page
            // count.
            while (bv.MoveNext())
            {
                // Cancellation is checked before each page. Files already written for earlier
                // pages are kept.
                if (ShouldCancel(options))
                    break;

                int bx = bv.Current;
                // Converts the 1-based page number to the 0-based index used by the page
                // collection.
                int index = bx - 1;

                Page page = pdfPages[index];

                // The page size is measured at 96 dpi and then scaled by Zoom. For example, a 816
                // x 1056 page at zoom 1.5 gives a 1224 x 1584 SVG.
                SizeF pageSize = page.GetRenderSize(96, 96);
                float w = pageSize.Width * options.Zoom;
                float h = pageSize.Height * options.Zoom;

                // The 1-based page number fills the {0} placeholder, so "page{0}.svg" becomes
                // "page3.svg" for index 2. A path without a placeholder is written again for each
                // page, and only the last page remains.
                string fileName = string.Format(filePath, index + 1);

                using var svgGraphics = DocumentUtilities.CreateSvgGraphics(w, h);
                // The blend mode is set only when the SVG graphics reports that it supports it.
                // Otherwise the graphics default is left in place.
                if (svgGraphics.IsBlendModeSupported(BlendMode.Normal))
                    svgGraphics.BlendMode = BlendMode.Normal;
                svgGraphics.DrawTextAsPath = options.DrawSvgTextAsPath;
                svgGraphics.PreciseCharPositions = options.PreciseCharPositions;
                svgGraphics.EmbedFonts = options.EmbedSvgFonts;
                // An interpolation mode the SVG graphics cannot use falls back to NearestNeighbor
                // instead of failing.
                if (svgGraphics.IsInterpolationModeSupported(options.InterpolationMode))
                    svgGraphics.InterpolationMode = options.InterpolationMode;
                else
                    svgGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;

                // The page is drawn into a rectangle of the zoomed size, so all content is scaled
                // to fill the whole SVG canvas.
                page.Draw(svgGraphics,
                    new RectangleF(0, 0, w, h),
                    viewState,
                    options.DrawAnnotations,
                    options.DrawFormFields,
                    bt,
                    options.IgnoreErrors,
                    options.DrawAnnotationFilter);
                // The SVG document is built only after drawing has finished, because it captures
                // what the graphics recorded.
                using var svg = svgGraphics.ToSvgDocument();

                // The background rectangle is added to the finished SVG rather than drawn through
                // the graphics, and it covers the full w by h area.
                Page.AddBackgroundRect(svg, options.BackColor, w, h);

                // A null xmlSettings is passed on unchanged to the save call.
                svg.Save(fileName, xmlSettings);

                // Counts only pages that were actually saved. It is used as the numerator of the
                // progress fraction.
                bw++;

                // Progress is reported as saved pages divided by pages in the range. For example,
                // the 3rd of 4 pages reports 0.75. A false result stops any further pages from
                // being written.
                if (!OnSavingDocument((float)bw / bu, true))
                    break;
            }
        }

        /// <summary>Saves the result of document processing into an SVG image file.
        /// </summary>
        /// <param name="filePath">The file name for storing the result.
        /// This value can be a string for a single file or a format string with an integer index.
        /// </param>
        /// <param name="pageRange">A <see cref="OutputRange"/> that specifies the pages
        /// to convert to the image.
        /// By default, all pages are converted.
        /// </param>
        /// <param name="options">The conversion options.</param>
        /// <param name="xmlSettings">The settings that control XML writer behavior.</param>
        public void SaveAsSvg(
            string filePath,
            OutputRange? pageRange = null,
            SaveAsImageOptions? options = null,
            XmlWriterSettings? xmlSettings = null)
        {
            // The explicit null view state selects the default optional content state, or a Print
            // state when options request printing.
            SaveAsSvg(filePath,
                viewState: null,
                pageRange,
                options,
                xmlSettings);
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="stream">A <see cref="Stream"/> that the document output is saved to.</param>
        public void Sign(SignatureProperties signatureProperties, Stream stream)
        {
            // Signing needs a stream that can be both read and sought, because the default
            // incremental update works on existing content in the stream.
            if (!stream.CanRead || !stream.CanSeek)
                throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForSign);

            // Signing defaults to an incremental update, which keeps the existing content and
            // appends the signature.
            this.Sign(signatureProperties, stream, SaveMode.IncrementalUpdate);
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="fileName">The file name of the output PDF.</param>
        public void Sign(SignatureProperties signatureProperties, string fileName)
        {
            // Signing to a file defaults to an incremental update. An existing file is then opened
            // in place rather than recreated.
            this.Sign(signatureProperties, fileName, SaveMode.IncrementalUpdate);
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="stream">A <see cref="Stream"/> that the document output is saved to.</param>
        /// <param name="saveMode">A <see cref="SaveMode"/>
        /// value that specifies how to save the document.</param>
        public void Sign(
            SignatureProperties signatureProperties,
            Stream stream,
            SaveMode saveMode)
        {
            // Streams are copied and object streams are not used for signing, whatever the
            // caller's usual save settings are.
            this.Sign(
                signatureProperties,
                stream,
                new SavePdfOptions(
                    saveMode,
                    PdfStreamHandling.Copy,
                    UseObjectStreams.None));
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="fileName">The file name of the output PDF.</param>
        /// <param name="saveMode">A <see cref="SaveMode"/>
        /// value that specifies how to save the document.</param>
        public void Sign(
            SignatureProperties signatureProperties,
            string fileName,
            SaveMode saveMode)
        {
            // Streams are copied and object streams are not used, matching the stream-based
            // overload.
            this.Sign(
                signatureProperties,
                fileName,
                new SavePdfOptions(
                    saveMode,
                    PdfStreamHandling.Copy,
                    UseObjectStreams.None));
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="stream">A <see cref="Stream"/> that the document output is saved to.</param>
        /// <param name="saveOptions">A <see cref="SavePdfOptions"/>
        /// object that specifies options for saving the document.</param>
        public void Sign(SignatureProperties signatureProperties, Stream stream, SavePdfOptions? saveOptions)
        {
            // The read and seek check is repeated here because callers can reach this overload
            // directly.
            if (!stream.CanRead || !stream.CanSeek)
                throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForSign);
            // An incremental update is refused when the document was loaded from a source
            // (LastObjectOffset is non-negative), has no separate incremental source, and the
            // target stream is empty. In that case there is no original content to append to.
            if (saveOptions.Mode == SaveMode.IncrementalUpdate && LastObjectOffset >= 0 && IncrementalSource == null && stream.Length <= 0L)
                throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForIncrementalUpdate);
            // Only the signature properties are passed. The timestamp slot is null, so signing and
            // timestamping never happen in the same save.
            SaveInternal(signatureProperties, null, stream, saveOptions);
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="fileName">The file name of the output PDF.</param>
        /// <param name="saveOptions">A <see cref="SavePdfOptions"/>
        /// object that specifies options for saving the document.</param>
        public void Sign(
            SignatureProperties signatureProperties,
            string fileName,
            SavePdfOptions? saveOptions)
        {
            // For an incremental update, an existing file is opened without truncation, so new
            // objects are appended after its current content.
            if (saveOptions.Mode == SaveMode.IncrementalUpdate && File.Exists(fileName))
            {
                // FileMode.Open with ReadWrite keeps the original bytes, which an incremental
                // update needs to read and extend.
                using var bs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);
                this.SaveInternal(signatureProperties, null, bs, saveOptions);
            }
            else
            {
                // A missing file cannot take an incremental update of a loaded document that has
                // no incremental source. The check runs before the new file is created, so no
                // empty file is left behind.
                if (saveOptions.Mode == SaveMode.IncrementalUpdate && LastObjectOffset >= 0 && IncrementalSource == null)
                    throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForIncrementalUpdate);

                // FileMode.Create truncates any existing file. This branch is reached for full
                // saves, or for incremental saves of a new file.
                using var bt = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                this.SaveInternal(signatureProperties, null, bt, saveOptions);
            }
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="stream">A <see cref="Stream"/> that the document output is saved to.</param>
        /// <param name="incrementalUpdate">
        /// <strong>True</strong> (default) to keep the untouched content of the original document and append new objects to the end of the resulting stream;
        /// <strong>false</strong> to write the entire file from scratch.
        /// </param>
        public void Sign(
            SignatureProperties signatureProperties,
            Stream stream,
            bool incrementalUpdate)
        {
            // Maps true to IncrementalUpdate and false to Full. All other save settings come from
            // the SaveMode overload.
            this.Sign(
                signatureProperties,
                stream,
                incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
        }

        /// <summary>Signs the PDF.
        /// </summary>
        /// <param name="signatureProperties">An object containing properties that define the new signature.
        /// </param>
        /// <param name="fileName">The file name of the output PDF.</param>
        /// <param name="incrementalUpdate">
        /// <strong>True</strong> (default) to keep the untouched content of the original document and append new objects to the end of the resulting file;
        /// <strong>false</strong> to rewrite the entire file from scratch.
        /// </param>
        public void Sign(
            SignatureProperties signatureProperties,
            string? fileName,
            bool incrementalUpdate)
        {
            // Maps true to IncrementalUpdate and false to Full, as the stream overload does.
            this.Sign(
                signatureProperties,
                fileName,
                incrementalUpdate ? SaveMode.IncrementalUpdate : SaveMode.Default);
        }

        /// <summary>Applies a timestamp to new signature in the PDF.
        /// </summary>
        /// <param name="timeStampProperties">The timestamp properties.</param>
        /// <param name="stream">A <see cref="Stream"/> that the document output is saved to.</param>
        public void TimeStamp(
            TimeStampProperties timeStampProperties,
            Stream stream)
        {
            // Timestamping has the same stream requirements as signing and reuses the signing
            // error message.
            if (!stream.CanRead || !stream.CanSeek)
                throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForSign);

            // Timestamping defaults to an incremental update, like signing.
            this.TimeStamp(timeStampProperties, stream, SaveMode.IncrementalUpdate);
        }

        /// <summary>Applies a timestamp to new signature in the PDF.
        /// </summary>
        /// <param name="timeStampProperties">The timestamp properties.</param>
        /// <param name="fileName">The file name of the output PDF.</param>
        public void TimeStamp(
            TimeStampProperties timeStampProperties,
            string fileName)
        {
            // Timestamping a file defaults to an incremental update.
            this.TimeStamp(timeStampProperties, fileName, SaveMode.IncrementalUpdate);
        }

        /// <summary>Applies a timestamp to new signature in the PDF.
        /// </summary>
        /// <param name="timeStampProperties">The timestamp properties.</param>
        /// <param name="stream">A <see cref="Stream"/> that the document output is saved to.</param>
        /// <param name="saveMode">A <see cref="SaveMode"/>
        /// value that specifies how to save the document.</param>
        public void TimeStamp(
            TimeStampProperties timeStampProperties,
            Stream stream,
            SaveMode saveMode)
        {
            // Streams are copied and object streams are not used, as in the signing overloads.
            this.TimeStamp(
                timeStampProperties,
                stream,
                new SavePdfOptions(
                    saveMode,
                    PdfStreamHandling.Copy,
                    UseObjectStreams.None));
        }

        /// <summary>Applies a timestamp to new signature in the PDF.
        /// </summary>
        /// <param name="timeStampProperties">The timestamp properties.</param>
        /// <param name="fileName">The file name of the output PDF.</param>
        /// <param name="saveMode">A <see cref="SaveMode"/>
        /// value that specifies how to save the document.</param>
        public void TimeStamp(
            TimeStampProperties timeStampProperties,
            string fileName,
            SaveMode saveMode)
        {
            // Streams are copied and object streams are not used, as in the signing overloads.
            this.TimeStamp(
                timeStampProperties,
                fileName,
                new SavePdfOptions(
                    saveMode,
                    PdfStreamHandling.Copy,
                    UseObjectStreams.None));
        }

        /// <summary>Applies a timestamp to new signature in the PDF.
        /// </summary>
        /// <param name="timeStampProperties">The timestamp properties.</param>
        /// <param name="stream">A <see cref="Stream"/> that the document output is saved to.</param>
        /// <param name="saveOptions">A <see cref="SavePdfOptions"/>
        /// object that specifies options for saving the document.</param>
        public void TimeStamp(
            TimeStampProperties timeStampProperties,
            Stream stream,
            SavePdfOptions? saveOptions)
        {
            // The read and seek check is repeated here because callers can reach this overload
            // directly.
            if (!stream.CanRead || !stream.CanSeek)
                throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForSign);
            // The same refusal applies as when signing: a loaded document with no incremental
            // source cannot be appended to an empty stream.
            if (saveOptions.Mode == SaveMode.IncrementalUpdate && LastObjectOffset >= 0 && IncrementalSource == null && stream.Length <= 0L)
                throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForIncrementalUpdate);

            // Only the timestamp properties are passed and the signature slot is null.
            SaveInternal(null, timeStampProperties, stream, saveOptions);
        }

        /// <summary>Applies a timestamp to new signature in the PDF.
        /// </summary>
        /// <param name="timeStampProperties">The timestamp properties.</param>
        /// <param name="fileName">The file name of the output PDF.</param>
        /// <param name="saveOptions">A <see cref="SavePdfOptions"/>
        /// object that specifies options for saving the document.</param>
        public void TimeStamp(
            TimeStampProperties timeStampProperties,
            string fileName,
            SavePdfOptions? saveOptions)
        {
            // For an incremental update, an existing file is opened in place and extended rather
            // than replaced.
            if (saveOptions.Mode == SaveMode.IncrementalUpdate && File.Exists(fileName))
            {
                // FileMode.Open with ReadWrite keeps the original bytes, which an incremental
                // update needs to read and extend.
                using var bs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);
                this.SaveInternal(null, timeStampProperties, bs, saveOptions);
            }
            else
            {
                // This check runs before the file is created, so a refused incremental update
                // leaves no new empty file.
                if (saveOptions.Mode == SaveMode.IncrementalUpdate && LastObjectOffset >= 0 && IncrementalSource == null)
                    throw new Exception(GrapeCity.Documents.Pdf.Localization.Strings.InvalidStreamForIncrementalUpdate);

                // FileMode.Create truncates any existing file. This branch is reached for full
                // saves, or for incremental saves of a new file.
                using var bt = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                this.SaveInternal(null, timeStampProperties, bt, saveOptions);
            }
        }

        /// <summary>Replaces text in a PDF document with new specified text.
        /// </summary>
        /// <param name="findTextParams">Specifies the text to be replaced and other parameters defining the way
        /// the text should be found.
        /// </param>
        /// <param name="newText">The new text.</param>
        /// <param name="searchRange">
        /// The range of pages that will be searched for text using <paramref name="findTextParams"/>.
        /// </param>
        /// <param name="font">The new text font.
        /// <para>If the font is not specified (is <strong>null</strong>), the old text font
        /// is used (or its closest approximation if the old font embedding is not complete
        /// and all language scripts in <paramref name="newText"/> are not supported by the old font).</para>
        /// <para>If <paramref name="font"/> is specified, the old font is NOT used in any way
        /// (there is no fallback to the old font).</para>
        /// </param>
        /// <param name="fontSize">The new text font size. Specify null to keep the original font size.
        /// Note that the height of text lines is recalculated, and if it differs from the original one,
        /// the next text lines are placed below <strong>on the same page</strong> rather than on a new page.
        /// If you need, for example, to change the text color of a whole paragraph,
        /// it is better to delete the paragraph and to draw new paragraph text independently.
        /// </param>
        /// <remarks>
        /// <para>The font rendering mode is taken from the found fragments.
        /// This way if the font size becomes zero (the found fragment used a clipping
        /// or invisible render mode), then taking
        /// into account that the text will be drawn on a new line, we set the font size
        /// corresponding to 1pt on a 96dpi display.</para>
        /// </remarks>
        public void ReplaceText(
            FindTextParams findTextParams,
            string? newText,
            OutputRange? searchRange = null,
            GrapeCity.Documents.Text.Font? font = null,
            float? fontSize = null)
        {
            // A null range means every page is searched.
            if (searchRange == null)
                searchRange = OutputRange.All;
            // The enumerator yields 1-based page numbers clamped to the current page count.
            var iter = searchRange.GetEnumerator(1, Pages.Count);
            while (iter.MoveNext())
            {
                int pageIndex = iter.Current - 1;
                // A fresh collector and fragment are made for each page, so matches from one page
                // are never applied to another page's text map.
                TextMapAdder bv = new TextMapAdder();
                bv.Fragment = new GrapeCity.Documents.Pdf.TextMap.TextMapFragment();
                // The text map is recognized with the final argument set to true here, while
                // FindText passes false. IgnoreErrors selects whether recognition errors are
                // ignored or thrown.
                var textMap = PageTextMap.Recognize(Pages[pageIndex], findTextParams.ViewState, findTextParams.DpiX, findTextParams.DpiY, findTextParams.IgnoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, true);
                // A null text map means nothing is changed on that page.
                if (textMap != null)
                {
                    // All matches on the page are gathered into the fragment first. Replacement
                    // then runs once over the whole fragment.
                    textMap.FindText(findTextParams, bv.AddPosition);
                    // A null font keeps the old font, and a null font size keeps the old size, as
                    // described in the parameter docs.
                    textMap.ReplaceText(bv.Fragment, newText, font, fontSize);
                }
            }
        }

        /// <summary>Deletes matching text in a PDF document.
        /// </summary>
        /// <param name="findTextParams">Specifies the text to be deleted and other parameters defining the way
        /// the text should be found.
        /// </param>
        /// <param name="mode">The text deletion mode.</param>
        /// <param name="searchRange">
        /// The range of pages that will be searched for text using <paramref name="findTextParams"/>.
        /// </param>
        public void DeleteText(
            FindTextParams findTextParams,
            DeleteTextMode mode,
            OutputRange? searchRange = null)
        {
            // A null range means every page is searched.
            if (searchRange == null)
                searchRange = OutputRange.All;
            var iter = searchRange.GetEnumerator(1, Pages.Count);
            while (iter.MoveNext())
            {
                int pageIndex = iter.Current - 1;
                // A fresh collector and fragment are made for each page, so deletions stay within
                // the page where the matches were found.
                TextMapCollector bv = new TextMapCollector();
                bv.Fragment = new GrapeCity.Documents.Pdf.TextMap.TextMapFragment();
                // Recognition uses the same arguments as ReplaceText, including true as the final
                // argument.
                var textMap = PageTextMap.Recognize(Pages[pageIndex], findTextParams.ViewState, findTextParams.DpiX, findTextParams.DpiY, findTextParams.IgnoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, true);
                if (textMap != null)
                {
                    // Matches are collected before anything is deleted, so the text map is not
                    // changed while it is being searched.
                    textMap.FindText(findTextParams, bv.AddPosition);
                    textMap.DeleteText(bv.Fragment, mode);
                }
            }
        }

        /// <summary>Finds the specified text throughout the document.
        /// </summary>
        /// <param name="findTextParams">Specifies the text to be found and other parameters defining the way
        /// the text should be found.
        /// </param>
        /// <param name="searchRange">
        /// The range of pages that will be searched for text using <paramref name="findTextParams"/>.
        /// </param>
        /// <remarks>
        /// The method utilizes <see cref="TextMap"/> class internally for text searching.
        /// </remarks>
        public IList<FoundPosition> FindText(
            FindTextParams findTextParams,
            OutputRange? searchRange = null)
        {
            // One result list is shared across all pages, so results stay in page-range order.
            FoundPositionList bv = new FoundPositionList();
            if (searchRange == null)
                searchRange = OutputRange.All;
            // The list is created before the loop, so an empty range or a document with no matches
            // returns an empty list, not null.
            bv.Positions = new List<FoundPosition>();
            var iter = searchRange.GetEnumerator(1, Pages.Count);
            while (iter.MoveNext())
            {
                // A new setter is made for each page, so every position added by the callback is
                // tagged with the page it was found on.
                PageIndexSetter bx = new PageIndexSetter();
                bx.Positions = bv;
                // The page index must be set before FindText runs, because the callback reads it
                // for each match.
                bx.PageIndex = iter.Current - 1;
                // Recognition here passes false as the final argument, unlike the replace and
                // delete paths.
                var textMap = PageTextMap.Recognize(Pages[bx.PageIndex], findTextParams.ViewState, findTextParams.DpiX, findTextParams.DpiY, findTextParams.IgnoreErrors ? ErrorMode.Ignore : ErrorMode.Throw, false);
                if (textMap != null)
                    textMap.FindText(findTextParams, bx.AddWithPage);
            }
            return bv.Positions;
        }

        #endregion
        #region internal members

        /// <summary>
        /// Assigns an object ID only to non-empty objects that belong to this document or carry
        /// DocID int.MaxValue. Null input is ignored.
        /// </summary>
        private void CollectObject(IPdfObject a)
        {
            if (a != null && (a.DocID == DocId || a.DocID == int.MaxValue))
            {
                if (!a.Empty)
                    ObjectTableValue.AssignObjectId(a);
            }
        }

        /// <summary>
        /// Adds the stream lengths of embedded fonts, images and form XObjects to the stats. Each
        /// object is counted once, however many resources refer to it.
        /// </summary>
        private void CollectResources(PageResources a, ref CollectedState b)
        {
            foreach (Pdf.Text.Font font in a.Fonts.Items)
            {
                FontDescriptor descriptor = font.GetFontDescriptor();
                if (descriptor != null)
                {
                    EmbeddedFont embeddedFont = descriptor.FontFileStream;
                    // The Owners set stops an embedded font shared by several fonts or pages from
                    // being counted more than once.
                    if (embeddedFont != null && !b.Owners.Contains(embeddedFont))
                    {
                        b.Owners.Add(embeddedFont);
                        b.Stats.FontsSize += GetStreamLength(embeddedFont.PdfObject);
                    }
                }
            }
            foreach (PdfWrapperBase xobject in a.XObjects.Items)
            {
                // An image already seen is skipped, so a shared image adds its length only once.
                if (xobject is PdfImage image && !b.XObjects.Contains(image))
                {
                    b.XObjects.Add(image);
                    b.Stats.ImagesSize += GetStreamLength(image.PdfObject);
                }
                else if (xobject is FormXObject form && !b.XObjects.Contains(form))
                {
                    b.XObjects.Add(form);
                    b.Stats.FormXObjectsSize += GetStreamLength(form.PdfObject);
                    // Nested form resources are visited recursively, so images and fonts inside
                    // forms are counted too.
                    PageResources resources = form.Resources;
                    if (resources != null)
                        CollectResources(resources, ref b);
                }
            }
        }

        #endregion
        #region private

        /// <summary>
        /// Gets statistical information about a document, for example how much memory
        /// a document requires.
        /// Please note that the calculation is performed when
        /// the document is saved, and the statistics is available after the save operation
        /// completes.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public class DocumentStats
        {
            /// <summary>The total memory used by the objects created for the pages in the document.
            /// </summary>
            public int PagesSize { get; internal set; }

            /// <summary>The total memory used by the objects for the FormXObjects (annotations and form fields).
            /// </summary>
            public int FormXObjectsSize { get; internal set; }

            /// <summary>The total memory used by the objects for the fonts.
            /// </summary>
            public int FontsSize { get; internal set; }

            /// <summary>The total memory used by the objects for the images.
            /// </summary>
            public int ImagesSize { get; internal set; }

            /// <summary>The total memory used by the raw data in streams.
            /// </summary>
            public int StreamsSize { get; internal set; }

            /// <summary>The number of the objects of different types.
            /// The key is a string representing the type name, and the value is the number of objects of this type.
            /// There is a key "(total)" containing the total number of objects.
            /// </summary>
            public IDictionary<string, int> ObjectTypes => dictionary;

            /// <summary>
            /// The dictionary is created once per stats object and returned by reference, so
            /// callers see entries as they are added.
            /// </summary>
            readonly IDictionary<string, int> dictionary = new Dictionary<string, int>();
        }

        /// <summary>
        /// Stores a replacement image back into the place it was referenced from.
        /// </summary>
        internal abstract class ImageSinkBase
        {
            public abstract void Store(PdfImageBase value);
        }

        /// <summary>
        /// Writes the image into a page resource's XObjects under the stored name.
        /// </summary>
        internal class ResourceImageSink : ImageSinkBase
        {
            public readonly PageResources Resources;
            public readonly PdfName Name3;

            public ResourceImageSink(PageResources resources, PdfName name)
            {
                this.Resources = resources;
                this.Name3 = name;
            }

            public override void Store(PdfImageBase value)
            {
                Resources.XObjects.Set(Name3, value);
            }
        }

        /// <summary>
        /// Writes the image directly into a dictionary entry under the stored name.
        /// </summary>
        internal class DictImageSink : ImageSinkBase
        {
            public readonly IPdfDict Dict;
            public readonly PdfName Name4;

            public DictImageSink(IPdfDict dict, PdfName name)
            {
                this.Dict = dict;
                this.Name4 = name;
            }

            public override void Store(PdfImageBase value)
            {
                Dict.Set(Name4, value);
            }
        }

        /// <summary>
        /// Holds one image and every place that refers to it, so one replacement can update all of
        /// those places.
        /// </summary>
        internal class ImageEntry
        {
            public readonly PdfImageBase Image;

            public readonly List<ImageSinkBase> Sinks = new List<ImageSinkBase>();

            internal ImageEntry(PdfImageBase image)
            {
                this.Image = image;
            }
        }

        /// <summary>
        /// Groups the entries for images that are handled together. The indexer returns the image
        /// of each entry.
        /// </summary>
        internal class ImageGroup
        {
            public int Count => Entries.Count;
            public PdfImageBase this[int index] => Entries[index].Image;

            internal readonly List<ImageEntry> Entries = new List<ImageEntry>();
        }

        internal class ImageGroupList
        {
            public List<ImageGroup> Groups => groups;

            private readonly List<ImageGroup> groups = new List<ImageGroup>();
        }

        /// <summary>
        /// Scans one page's or form's content operators for image draws that match the requested
        /// images.
        /// </summary>
        private class ImageOperatorCollector
        {
            public readonly PdfDictWrapper PageDict;
            public OperatorList Operators;
            public List<int> MatchedIndexes = new List<int>();

            public ImageOperatorCollector(PdfDictWrapper pdfDictWrapper)
            {
                this.PageDict = pdfDictWrapper;
            }

            /// <summary>
            /// An operator index is recorded when the image has no locations, or when one location
            /// matches both this container and the drawn bounds.
            /// </summary>
            public void CollectImageOperators(
                IList<PdfImageInfo> images,
              HashSet<PdfImageBase> whiteList)
            {
                for (int i = 0; i < Operators.Count; i++)
                {
                    var op = Operators[i];

                    if (op is IImageOperator op2)
                    {
                        var img = op2.Image;

                        if (img != null)
                        {
                            var contentQuad = op2.GetImageContentStreamBounds();
                            foreach (var image in images)
                            {
                                // Each requested image is compared by reference with the image
                                // drawn by the operator.
                                if (image.Image != img)
                                    continue;
                                // An image with no locations matches every place where it is
                                // drawn.
                                if (image.Locations == null||image.Locations.Count <= 0)
                                {
                                    MatchedIndexes.Add(i);
                                    continue;
                                }

                                bool whiteListed = false;
                                foreach (var location in image.Locations)
                                {
                                    // A location matches a page only when it has no form XObject.
                                    // Otherwise it has to name this container as its form XObject.
                                    if (location.FormXObject == null && ReferenceEquals(location.Page, PageDict) ||
                                        ReferenceEquals(location.FormXObject, PageDict))
                                    {
                                        // The bounds are compared with a tolerance rather than
                                        // exactly, so small floating-point differences still
                                        // match.
                                        if (FloatCompare.AreClose(location.AnnotationBounds, contentQuad))
                                        {
                                            MatchedIndexes.Add(i);
                                            whiteListed = true;
                                            break;
                                        }
                                    }
                                }

                                // If no location matches, the image is added to whiteList once for
                                // each requested entry that fails to match.
                                if (!whiteListed)
                                    whiteList.Add(img);
                            }
                        }
                    }
                }
            }
        }

        private class ImageReference
        {
            public readonly PdfImageBase Image;

            public ImageReference(PdfImageBase img)
            {
                this.Image = img;
            }
        }

        private class FormFieldNode
        {
            public Field Field;
            public IPdfObject Object;
            public string Name2;

            public readonly List<FormFieldNode> Children = new List<FormFieldNode>();
        }

        private class FieldValueNode
        {
            public string Key;
            public string Title;

            public readonly List<string> Values = new List<string>();

            public readonly List<FieldValueNode> Children = new List<FieldValueNode>();
        }

        /// <summary>
        /// Visit returns a bool to the traversal. Every subclass shown here returns false.
        /// </summary>
        private abstract class ObjectVisitorBase
        {
            public abstract bool Visit(IObjectVisitor dictOrArrOrRef, IPdfObject pdfObject);
            protected ObjectVisitorBase()
            {
            }
        }

        private abstract class ObjectCollectorBase : ObjectVisitorBase
        {
            public override bool Visit(IObjectVisitor dictOrArrOrRef, IPdfObject pdfObject)
            {
                return false;
            }

            /// <summary>
            /// Empties both lists so the collector can be reused for another traversal.
            /// </summary>
            public void Clear2()
            {
                PageStreams.Clear();
                Objects.Clear();
            }

            public readonly List<PageContentStream> PageStreams = new List<PageContentStream>();
            public readonly List<IPdfObject> Objects = new List<IPdfObject>();

            protected ObjectCollectorBase()
            {
            }
        }

        /// <summary>
        /// Collects the objects reachable from a page, keeping content streams separate from all
        /// other objects.
        /// </summary>
        private class PageObjectCollector : ObjectCollectorBase
        {
            private void AddDict(IPdfDict dict)
            {
                // The page tree node (Type /Pages) is left out, so collecting from one page does
                // not pull in the whole tree.
                if(dict.TryGet<IPdfName>(PdfName.Std.Type, out var type, true)&&
                    type.Name == PdfName.Std.Pages)
                    return;

                Objects.Add(dict);
            }

            public override bool Visit(IObjectVisitor dictOrArrOrRef, IPdfObject pdfObject)
            {
                // Fields, layers, layer groups and article beads are never collected.
                if (pdfObject
                    is Field
                    or PdfLayerObject
                    or PdfLayerObject.PdfLayerGroup
                    or Articles.ArticleBead)
                {
                    return false;
                }

                switch (pdfObject)
                {
                    case PageContentStream pageContentStream:
                        PageStreams.Add(pageContentStream);
                        break;
                    case PdfDict dict:
                        AddDict(dict);
                        break;
                    case PdfDictObject dictObject:
                        AddDict(dictObject);
                        break;
                    default:
                        Objects.Add(pdfObject);
                        break;
                }

                return false;
            }
        }

        /// <summary>
        /// Works like the page collector, but drops any object found in SkipSet. SkipSet must be
        /// set before the first visit.
        /// </summary>
        private class FilteredObjectCollector : ObjectCollectorBase
        {
            public HashSet<IPdfObject> SkipSet;

            public override bool Visit(IObjectVisitor dictOrArrOrRef, IPdfObject pdfObject)
            {
                if (pdfObject
                    is Field
                    or PdfLayerObject
                    or PdfLayerObject.PdfLayerGroup
                    or Articles.ArticleBead)
                {
                    return false;
                }

                switch (pdfObject)
                {
                    case PageContentStream pageContentStream:
                        PageStreams.Add(pageContentStream);
                        break;
                    default:
                        // Content streams are always collected. Only the other objects are
                        // filtered by SkipSet.
                        if(!SkipSet.Contains(pdfObject))
                            Objects.Add(pdfObject);
                        break;
                }

                return false;
            }
        }

        /// <summary>
        /// Records every visited object. The set ignores duplicates.
        /// </summary>
        private class ObjectSetCollector : ObjectVisitorBase
        {
            public readonly HashSet<IPdfObject> Collected = new HashSet<IPdfObject>();

            public override bool Visit(IObjectVisitor dictOrArrOrRef, IPdfObject pdfObject)
            {
                Collected.Add(pdfObject);
                return false;
            }
        }

        private class PageCounts
        {
            public int Pages2;
            public int Forms;
            public int Fonts2;
        }

        /// <summary>
        /// Captures a page and its resources when it is created. The offsets and sizes are filled
        /// in later.
        /// </summary>
        private class SourcePageState
        {
            public readonly Page Page;
            public readonly PageResources Resources;

            public long Start;

            public int Index;
            public long Size;
            public long Bytes;

            public SourcePageState(Page page)
            {
                Page = page;
                Resources = page.Resources;
            }
        }

        /// <summary>
        /// Measures the bytes and object counters written between construction and Capture.
        /// </summary>
        private class StreamPositionTracker
        {
            public int Count;
            public long Start;
            public int StreamCount;
            public long Length;

            /// <summary>
            /// Records the writer position and resets the object table counters. Only one tracker
            /// should be active at a time.
            /// </summary>
            public StreamPositionTracker(PdfDocStreamWriter writer)
            {
                Start = writer.GetPosition();
                writer.Doc.ObjectTableValue.FirstSetIndex = 0;
                writer.Doc.ObjectTableValue.SetCount = 0;
            }

            /// <summary>
            /// Length is the number of bytes written since construction. For example, a start of
            /// 1000 and a position of 1450 give 450.
            /// </summary>
            public void Capture(PdfDocStreamWriter writer)
            {
                Count = writer.Doc.ObjectTableValue.FirstSetIndex;
                StreamCount = writer.Doc.ObjectTableValue.SetCount;
                Length = writer.GetPosition() - Start;
            }
        }

        /// <summary>
        /// Orders object IDs for output by their offset in the object table.
        /// </summary>
        private class ObjectOrderComparer : IComparer<int>
        {
            private HashSet<int> priorityIds;
            private ObjectTable writer;

            public ObjectOrderComparer(HashSet<int> pageObjects,
                ObjectTable xref)
            {
                this.priorityIds = pageObjects;
                this.writer = xref;
            }

            public int Compare(int x, int y)
            {
                // ID 0 sorts before all other IDs, assuming positive IDs.
                if (x == 0 || y == 0)
                    return x - y;

                // Priority IDs always sort after the other IDs. Within each group the order
                // follows the offset.
                if (priorityIds.Contains(x))
                {
                    if (priorityIds.Contains(y))
                        return Math.Sign(writer.GetOffset(x) - writer.GetOffset(y));
                    return 1;
                }
                if (priorityIds.Contains(y))
                    return -1;

                return Math.Sign(writer.GetOffset(x) - writer.GetOffset(y));
            }
        }

        /// <summary>
        /// Links an embedded font file to the font objects that share it.
        /// </summary>
        private class FontEntry
        {
            public EmbeddedFont Descriptor;
            public GrapeCity.Documents.Text.Font Font3;
            public List<Pdf.Text.Font> Fonts3 = new List<Pdf.Text.Font>();
        }

        /// <summary>
        /// Represents a font usage statistics of an <see cref="EldeRaDocument"/>.
        /// </summary>
        public partial class FontsUsageStats
        {
            /// <summary>Gets information about all the fonts used by the document.
            /// </summary>
            /// <value>A list of <see cref="FontInfo"/> instances containing information
            /// about every font used by the document.</value>
            public List<FontInfo> Fonts { get; } = new List<FontInfo>();

            /// <summary>Gets collection of font replacement descriptions.
            /// </summary>
            /// <value>A list of tuples containing font subset information.
            /// The first element of the tuple contains information about a font subset which was replaced (old font),
            /// and the second element contains information about a font subset which replaced the old one (new font).
            /// </value>
            /// <remarks>
            /// <para>The tuples are ordered the same way as the fonts they belong to in the <see cref="Fonts"/>
            /// collection. Note that this list can contain less elements than <see cref="Fonts"/> because some fonts
            /// are not replaced at all, and each font can be replaced by any number of a new fonts, starting from zero.</para>
            /// <para>If the same font subset is used in different places with different parameters (e.g. a path to a replacing font),
            /// each occurrence is represented by a separate element of the list.</para>
            /// </remarks>
            public List<Tuple<FontSubsetInfo, FontSubsetInfo>> FontReplacements { get; } = new List<Tuple<FontSubsetInfo, FontSubsetInfo>>();

            /// <summary>
            /// Represents stats info of a single font used by the document.
            /// </summary>
            public partial class FontInfo
            {
                /// <summary>Gets a font name.
                /// </summary>
                /// <value>
                /// The font name.</value>
                public string Name { get; internal set; }

                /// <summary>Gets a list of all subsets of the font used by the document.
                /// </summary>
                /// <value>
                /// A list of <see cref="FontSubsetInfo"/> instances containing information
                /// about every subset of the font used by the document.</value>
                public List<FontSubsetInfo> Subsets => subsets;
                
                /// <summary>Gets collection of font subset merge descriptions.
                /// </summary>
                /// <value>A list of <see cref="MergeInfo"/> instances.
                /// </value>
                public List<MergeInfo> MergeInfos => merges;
            }
        }
        #endregion
    }
}
