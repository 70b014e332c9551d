using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Collections.Specialized;
using GrapeCity.Diagnostics;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Image.Unsafe.Section.Imaging;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.Document.Section.Document;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;

namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
    /// <summary>
    /// Tiff file exporter
    /// </summary>
    [ToolboxItem(false), System.Drawing.ToolboxBitmap(typeof(Resources), "Resources.TiffExport.bmp")]
    [DescriptionRes("Description_TiffExport")]
    public class TiffExport : System.ComponentModel.Component, IDocumentExportEx
    {
        private struct PageSizeInfo
        {
            public readonly int PageWidthPixels;
            public readonly int PageHeightPixels;
            public readonly float ScaleFactorX;
            public readonly float ScaleFactorY;

            public PageSizeInfo(int pageWidthPixels, int pageHeightPixels, float scaleFactorX, float scaleFactorY)
            {
                PageWidthPixels = pageWidthPixels;
                PageHeightPixels = pageHeightPixels;
                ScaleFactorX = scaleFactorX;
                ScaleFactorY = scaleFactorY;
            }
        }

        #region Default values
        private const Section.CompressionScheme CompressionSchemeDefault = Section.CompressionScheme.Ccitt3;
        private const bool DitherDefault = false;
        #endregion

        #region Fields
        private bool dither;
        private Section.CompressionScheme compressionScheme;
        private const int DefaultDpiX = 200;
        private const int DefaultDpiY = 196;
        private const int FaxWidthPixels = 1728;
        private const int FaxHeightPixels = 2376;
        private bool _pagination = true;
        const string PaginationSettingName = "Pagination";

        private int dpiX;
        private int dpiY;
        #endregion

        /// <summary>
        ///Initializes a new instance of the <see cref="TiffExport"/> class.
        /// </summary>
        public TiffExport()
        {
            compressionScheme = Section.CompressionScheme.Ccitt3;
            dither = false;
            dpiX = DefaultDpiX;
            dpiY = DefaultDpiY;
        }

        [DescriptionRes("Description_TiffExport_CompressionScheme")]
        [ResCategory("Category_TiffExport_CompressionScheme")]
        [DefaultValue(CompressionSchemeDefault)]
        public Section.CompressionScheme CompressionScheme
        {
            get { return compressionScheme; }
            set
            {
                if (!Enum.IsDefined(typeof(Section.CompressionScheme), value))
                {
                    throw new ArgumentOutOfRangeException("CompressionScheme");
                }
                compressionScheme = value;
            }
        }

        [DescriptionRes("Description_TiffExport_Dither")]
        [ResCategory("Category_TiffExport_Dither")]
        [DefaultValue(DitherDefault)]
        public bool Dither
        {
            get { return dither; }
            set { dither = value; }
        }

        [DescriptionRes("Description_TiffExport_DpiX")]
        [DefaultValue(DefaultDpiX)]
        [ResCategory("Category_TiffExport_DpiX")]
        public int DpiX
        {
            get
            {
                return dpiX;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(Resources.Invalid_Resolution_Value_Exception);
                }
                dpiX = value;
            }
        }

        [DefaultValue(DefaultDpiY)]
        [DescriptionRes("Description_TiffExport_DpiY")]
        [ResCategory("Category_TiffExport_DpiY")]
        public int DpiY
        {
            get
            {
                return dpiY;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(Resources.Invalid_Resolution_Value_Exception);
                }
                dpiY = value;
            }
        }

        // Cpl only - will not add in cs direct
        [GrapeCity.QuaveRen.PageReportModel.CplOnly]
        public bool Pagination
        {
            get { return _pagination; }
            set { _pagination = value; }
        }

        /// <summary>
        /// Exports the specified document to the specified path.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="filePath">The path to export the document to.</param>
        [Obsolete("Use ImageRenderingExtension instead")]
        public void Export(GrapeCity.QuaveRen.Document.PageDocument document, string filePath)
        {
            Export(document, filePath, null);
        }

        /// <summary>
        /// Exports the specified document to the specified path.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="filePath">The path to export the document to.</param>
        /// <param name="pageRange"></param>
        [Obsolete("Use ImageRenderingExtension instead")]
        public void Export(GrapeCity.QuaveRen.Document.PageDocument document, string filePath, string pageRange)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }
            //Defect 114273: Prevent 2nd user from accessing the file while in use by 1st user
            using (FileStream fs = new FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                Export(document, fs, pageRange);
            }
        }
        /// <summary>
        /// Exports the specified document to the specified stream.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="stream">The output stream.</param>
        [Obsolete("Use ImageRenderingExtension instead")]
        public void Export(GrapeCity.QuaveRen.Document.PageDocument document, Stream stream)
        {
            Export(document, stream, null);
        }
        /// <summary>
        /// Exports the specified document to the specified stream.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="stream">The output stream.</param>
        /// <param name="pageRange"></param>
        [Obsolete("Use ImageRenderingExtension instead")]
        public void Export(GrapeCity.QuaveRen.Document.PageDocument document, Stream stream, string pageRange)
        {

            RdfRenderingExtension rdf = new RdfRenderingExtension();
            MemoryStreamProvider streamProvider = new MemoryStreamProvider();
            document.Render(rdf, streamProvider, RdfRenderingSettings);

            using (Stream s = streamProvider.GetPrimaryStream().OpenStream())
            {
                SectionDocument newDocument = new SectionDocument();
                newDocument.Load(s);
                Export(newDocument, stream, pageRange);
            }
        }

        public void Export(IReport report, string filePath, string pageRange)
        {
            var secDoc = report.RenderSectionDocument(RdfRenderingSettings);
            Export(secDoc, filePath, pageRange);
        }
        public void Export(IReport report, string filePath)
        {
            Export(report, filePath, string.Empty);
        }
        public void Export(IReport report, Stream outputStream)
        {
            Export(report, outputStream, string.Empty);
        }
        public void Export(IReport report, Stream outputStream, string pageRange)
        {
            var secDoc = report.RenderSectionDocument(RdfRenderingSettings);
            Export(secDoc, outputStream, pageRange);
        }

        NameValueCollection RdfRenderingSettings => new NameValueCollection { { PaginationSettingName, Pagination.ToString() } };

        /// <summary>
        /// Exports the specified document to the specified path.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="filePath">The path to export the document to.</param>
        /// <param name="pageRange"></param>
        public void Export(SectionDocument document, string filePath, string pageRange)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (string.Empty == filePath)
            {
                throw new ArgumentException(Resources.ArgumentCannotBeEmpty, "filePath");
            }

            try
            {
                if (!Path.IsPathRooted(filePath))
                {
                    filePath = Path.GetFullPath(filePath);
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException(Resources.BadRelativePath, "filePath", ex);
            }

            FileIOPermission tempPermission = new FileIOPermission(FileIOPermissionAccess.Write, filePath);
            tempPermission.Demand();

            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            Export(document, fs, pageRange);
            fs.Close();
        }
        /// <summary>
        /// Exports the specified document to the specified path.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="filePath">The path to export the document to.</param>
        public void Export(SectionDocument document, string filePath)
        {
            Export(document, filePath, string.Empty);
        }
        /// <summary>
        /// Exports the specified document to the specified stream.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="outputStream">The output stream.</param>
        public void Export(SectionDocument document, Stream outputStream)
        {
            Export(document, outputStream, string.Empty);
        }
        /// <summary>
        /// Exports the specified document to the specified stream.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="outputStream">The output stream.</param>
        /// <param name="pageRange">RDF range of pages in the document. Exports all pages when empty.</param>
        public void Export(SectionDocument document, Stream outputStream, string pageRange)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            CommonExport(document, pageRange, outputStream);
        }

        private void CommonExport(SectionDocument document, string pageRange, Stream outputStream)
        {
            // Pages are filtered by the RDF page range string; an empty range exports every page.
            // Null reaches here only from the stream overloads that pass it through.
            var pagesEnum = document.ConvertToFilteredDocument().FilterByPageRange(pageRange).Pages;
            // hold the resulting bitmap
            Bitmap resultImage = null;
            // get the codec for image encoding
            System.Drawing.Imaging.ImageCodecInfo codecInfo = ImageEncoding.GetImageCodecInfo("image/tiff");
            // The first drawn page becomes the multi-frame TIFF root that later pages are appended
            // to with SaveAdd, so this flag changes which save call is used.
            bool firstPage = true;

            foreach (IFilteredPage page in pagesEnum)
            {
                // Landscape pages are drawn at their own size and then turned upright, so the fax
                // frame always holds a portrait image.
                bool isLandscape = page.Orientation == PageOrientation.Landscape;
                SizeF pageSize = page.Size;
                // Calculate the size of the page 
                Size bitmapSize = new Size((int)(pageSize.Width * dpiX), (int)(pageSize.Height * dpiY));
                // Calculate the information necessary to scale the page to fit in the Tiff strip (if the page is too large to fit)
                PageSizeInfo pageSizeInfo = ScalePage(pageSize.Width, pageSize.Height, dpiX, dpiY, CompressionScheme, isLandscape);

                // bitmap to draw the page.
                Bitmap frameImage = null;
                try
                {
                    // Width and height are inches times DPI, truncated. A 8.5 x 11 inch page at
                    // 200 x 196 DPI gives 1700 x 2156 pixels. Too large or zero sizes make GDI+
                    // throw ArgumentException, which is reported with a resource message.
                    frameImage = new Bitmap(bitmapSize.Width, bitmapSize.Height);
                }
                catch (ArgumentException)
                {
                    throw new Exception(Resources.Create_Bitmap_Exception);
                }
                // The frame carries the export DPI so drawing in inches maps onto the same pixel
                // grid used for the size above.
                frameImage.SetResolution(dpiX, dpiY);

                using (Graphics frameGraphics = Graphics.FromImage(frameImage))
                {
                    try
                    {
                        // The filtered page only gives an identifier, so the drawable page is
                        // looked up in the unfiltered document. The scale factors shrink content
                        // that does not fit the fax area. They are 1 for the other schemes.
                        document.Pages.GetPageByIdentifierInternal(page.PageIdentifier)
                                             .Draw(frameGraphics, new RectangleF(new PointF(0, 0), pageSize),
                                                   System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit,
                                                   pageSizeInfo.ScaleFactorX, pageSizeInfo.ScaleFactorY,
                                                   GrapeCity.QuaveRen.Document.Section.Page.DrawOptions.DrawAll);
                    }
                    catch (Exception ex)
                    {
                        // A page that fails to draw is traced and skipped rather than ending the
                        // export. Its frame bitmap is not disposed on this path, and if it was the
                        // first page, the next good page becomes the root.
                        InternalTracer.Trace("Error drawing a page:{0}", ex.ToString());
                        continue;
                    }
                }

                // If the page is landscape, we must first rotate the image prior to pasting it in the larger bitmap
                if (isLandscape)
                {
                    // After the 90 degree turn the frame's width is the page height in pixels,
                    // which matches the portrait width ScalePage computed for landscape.
                    frameImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                // bitmap for the whole page.
                Bitmap fullPageImage = null;
                try
                {
                    // For the CCITT schemes this is always the fixed 1728 x 2376 fax size. For the
                    // others it is the unscaled portrait size, so the frame fills it exactly.
                    fullPageImage = new Bitmap(pageSizeInfo.PageWidthPixels, pageSizeInfo.PageHeightPixels);
                }
                catch (ArgumentException)
                {
                    throw new Exception(Resources.Create_Bitmap_Exception);
                }
                fullPageImage.SetResolution(dpiX, dpiY);


                // The root frame is kept in resultImage and must stay alive until the final Flush,
                // so it is not disposed with the other page images.
                if (firstPage)
                {
                    resultImage = fullPageImage;
                }

                // Create a Graphics object, fill it with white, and draw the page to it.                
                using (Graphics fullPageGraphics = Graphics.FromImage(fullPageImage))
                {
                    // set units to pixels
                    fullPageGraphics.PageUnit = GraphicsUnit.Pixel;

                    // This fills the area outside the scaled drawing with white, so fax pages
                    // smaller than the fax area get a white margin instead of a transparent one.
                    fullPageGraphics.FillRectangle(Brushes.White, 0, 0, fullPageImage.Width, fullPageImage.Height);

                    // find the offset if the page is landscape
                    int landscapeOffset = 0;

                    if (isLandscape)
                    {
                        // With ScaleFactorX below 1 this offset is negative and moves the rotated
                        // frame left. With a factor of 1 it is 0. For example, an 11 inch tall
                        // page at 200 DPI with factor 0.8 gives 11*200*(-0.2) = -440 pixels.
                        landscapeOffset = Convert.ToInt32(pageSize.Height * dpiX * (pageSizeInfo.ScaleFactorX - 1));
                    }

                    // draw the image onto the page image
                    try
                    {
                        // DrawImage failing for lack of memory is reported with a resource
                        // message. Other exceptions pass through unchanged.
                        fullPageGraphics.DrawImage(frameImage, landscapeOffset, 0);
                    }
                    catch (OutOfMemoryException)
                    {
                        throw new Exception(Resources.Draw_Bitmap_Exception);
                    }

                }

                if (frameImage != null)
                {
                    frameImage.Dispose();
                }

                if (firstPage)
                {

                    // Tags must be set after PreprocessImage, because the conversion replaces the
                    // bitmap and so would drop tags set on the old one. They must also be set
                    // before Save, because Save writes the first directory.
                    PreprocessImage(ref resultImage, compressionScheme, dither);
                    //This is a BigTiff specific methodd which exposes a bug in .Net as a result of the .Net library not setting mandatory tags (as defined by the TIFF
                    //specification).  The issue has been logged by MS and scheduled for a fix: http://connect.microsoft.com/VisualStudio/feedback/details/417287/bigtiff-support-broken-tiffcompression-and-tiffphotometricinterp-required-but-missing
                    TiffExportUtil.WriteAdditionalTags(resultImage, compressionScheme);

                    // Only the first frame is saved with MultiFrame. Every later frame goes
                    // through SaveAdd with FrameDimensionPage, and the stream stays open to the
                    // encoder until Flush.
                    resultImage.Save(outputStream, codecInfo, CreateEncoderParameters(System.Drawing.Imaging.EncoderValue.MultiFrame, this.CompressionScheme));
                    firstPage = false;
                    continue;
                }

                PreprocessImage(ref fullPageImage, compressionScheme, dither);

                try
                {
                    // Later frames get the same preprocessing but no extra tags. Only the first
                    // directory is patched afterwards.
                    resultImage.SaveAdd(fullPageImage, CreateEncoderParameters(System.Drawing.Imaging.EncoderValue.FrameDimensionPage, this.CompressionScheme));
                }
                catch (Exception ex)
                {
                    if (IsBigTiffException(ex))
                    {
                        // An ExternalException from System.Drawing while uncompressed is taken to
                        // mean the file grew past what the encoder can write, and is reported with
                        // a clearer message.
                        throw new Exception(Resources.BigTiffExceptionMessage);
                    }

                    throw;
                }

                // If SaveAdd throws, this dispose is skipped and the exception leaves the method.
                fullPageImage.Dispose();
            }

            if (resultImage != null)
            {
                // Flush closes the multi-frame file. It runs only when at least one page was
                // saved. With no pages, nothing is written and only the tag update runs on the
                // untouched stream.
                resultImage.SaveAdd(CreateEncoderParameters(System.Drawing.Imaging.EncoderValue.Flush, this.CompressionScheme));
#pragma warning disable CA1508 // avoid statically dead dispose - CA cannot discern resultImage from frameImage
                resultImage.Dispose();
#pragma warning restore CA1508 // avoid statically dead dispose
            }
            // The stream must hold every byte before the tag patch seeks back and rewrites the
            // header directory.
            outputStream.Flush();
            TiffExportUtil.UpdateAddtionalTagsManually(outputStream, compressionScheme);
        }


        private bool IsBigTiffException(Exception ex)
        {
            // All three conditions must hold: the exact ExternalException type, the System.Drawing
            // source and no compression. Subclasses of the exception do not match.
            return ex.GetType() == typeof(System.Runtime.InteropServices.ExternalException)
                   && ex.Source == "System.Drawing" &&
                   this.CompressionScheme == Section.CompressionScheme.None;
        }

        /// <summary>
        /// Creates the encoder parameters to use when writing a bitmap to a tiff file
        /// </summary>
        /// <param name="tiffFrameParam"></param>
        /// <param name="compression"></param>
        /// <returns></returns>
        private static System.Drawing.Imaging.EncoderParameters CreateEncoderParameters(System.Drawing.Imaging.EncoderValue tiffFrameParam, Section.CompressionScheme compression)
        {
            // Schemes with no case below, including None, fall back to CompressionNone.
            System.Drawing.Imaging.EncoderValue compressionParam = System.Drawing.Imaging.EncoderValue.CompressionNone;

            //map between tiff exporter export compression parameter and .net encoder value.
            switch (compression)
            {
                case Section.CompressionScheme.Rle:
                    compressionParam = System.Drawing.Imaging.EncoderValue.CompressionRle;
                    break;
                case Section.CompressionScheme.Ccitt3:
                    compressionParam = System.Drawing.Imaging.EncoderValue.CompressionCCITT3;
                    break;
                case Section.CompressionScheme.Lzw:
                    compressionParam = System.Drawing.Imaging.EncoderValue.CompressionLZW;
                    break;
                case Section.CompressionScheme.Ccitt4:
                    compressionParam = System.Drawing.Imaging.EncoderValue.CompressionCCITT4;
                    break;
            }

            // There are always two parameters: the frame mode first, then compression. The same
            // pair is used for Save, SaveAdd and Flush.
            System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(2);
            encoderParameters.Param[0] = ImageEncoding.CreateEncoderParamTiffFrame(tiffFrameParam);
            encoderParameters.Param[1] = ImageEncoding.CreateEncoderParamCompression(compressionParam);
            return encoderParameters;
        }

        private static void PreprocessImage(ref Bitmap frameImage, Section.CompressionScheme compression, bool dither)
        {
            // RLE and the CCITT encoders need 1 bit per pixel input, so these schemes convert to
            // indexed monochrome. Dither is only applied here. LZW and None keep full colour.
            if (compression == Section.CompressionScheme.Rle
                || compression == Section.CompressionScheme.Ccitt3
                || compression == Section.CompressionScheme.Ccitt4)
            {
                Bitmap oBitmap = MonochromeBitmapTool.RgbBmpTo1BppIndexed(frameImage, dither);
                // The caller's reference is replaced, so the old bitmap is disposed here and the
                // caller must use only the returned one.
                frameImage.Dispose();
                frameImage = oBitmap;
            }
        }

        private PageSizeInfo ScalePage(float pageWidthInches, float pageHeightInches, int dpiX, int dpiY, Section.CompressionScheme compressionScheme, bool isLandscape)
        {
            int portraitWidthPixels;
            int portraitHeightPixels;

            if (isLandscape)
            {
                // For landscape, width and height swap so that the values describe the page after
                // the rotation. Each is still multiplied by the DPI of the axis it ends up on.
                portraitWidthPixels = (int)(pageHeightInches * dpiX);
                portraitHeightPixels = (int)(pageWidthInches * dpiY);
            }
            else
            {
                portraitWidthPixels = (int)(pageWidthInches * dpiX);
                portraitHeightPixels = (int)(pageHeightInches * dpiY);
            }

            //Only the fax compression schemes are fitted to the fax page size
            if (compressionScheme != Section.CompressionScheme.Ccitt3 && compressionScheme != Section.CompressionScheme.Ccitt4)
            {
                // Non-fax schemes keep the page's own pixel size at scale 1, so each page can be a
                // different size.
                return new PageSizeInfo(portraitWidthPixels, portraitHeightPixels, 1.0f, 1.0f);
            }

            float scaleFactor = 1.0f;
            int widthDifference = FaxWidthPixels - portraitWidthPixels;
            int heightDifference = FaxHeightPixels - portraitHeightPixels;

            //If this page is too large, figure out the smallest scale factor
            //to make it fit in the Fax area.
            if (widthDifference < 0 || heightDifference < 0)
            {
                // A uniform factor keeps the aspect ratio. A 11 x 17 inch page at 200 x 196 DPI is
                // 2200 x 3332 pixels, which gives min(0.785, 0.713) = 0.713. Pages that already
                // fit are not enlarged.
                float widthFactor = (float)FaxWidthPixels / (float)portraitWidthPixels;
                float heightFactor = (float)FaxHeightPixels / (float)portraitHeightPixels;
                scaleFactor = Math.Min(widthFactor, heightFactor);
            }

            return new PageSizeInfo(FaxWidthPixels, FaxHeightPixels, scaleFactor, scaleFactor);
        }

        #region IDocumentExportEx impementation
        void IDocumentExport.Export(SectionDocument document, IOutputHtml outputHandler, string pageRange)
        {
            throw new NotImplementedException("Can only be called from HtmlExport");
        }

        #endregion
    }
}
