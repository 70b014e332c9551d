using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Export.Image.Unsafe.Section.Imaging;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.Diagnostics;
using Env = System.Environment;
using Stream = System.IO.Stream;
using ToolboxBitmap = System.Drawing.ToolboxBitmapAttribute;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
	/// <summary>
	/// Provides a mechanism to export (render) an QuaveRen report to a Tagged Image Format file (*.tif)
	/// </summary>
	[
		DescriptionRes( "Description_TiffExport" ),
		ToolboxItem(false),
		System.Drawing.ToolboxBitmap(typeof(Resources), "Resources.TiffExport.bmp")
	]
	public class TiffExport : Component, IDocumentExport
	{
		private const CompressionScheme CompressionSchemeDefault = CompressionScheme.Ccitt3;
		private const bool DitherDefault = false;
		private bool dither;
		private CompressionScheme compressionScheme;
		private const int DefaultDpiX = 200;
		private const int DefaultDpiY = 196;
		private int dpiX;
		private int dpiY;
		private bool _pagination = true;

		/// <summary>
		/// Initializes a new instance of the TiffExport class
		/// </summary>
		public TiffExport()
		{
			compressionScheme = CompressionScheme.Ccitt3;
			dither = false;
			dpiX = DefaultDpiX;
			dpiY = DefaultDpiY;
		}

		/// <summary>
		/// Gets or sets the level of image file compression.
		/// </summary>
		[
			ResCategory("Category_TiffExport_CompressionScheme"),
			DescriptionRes("Description_TiffExport_CompressionScheme"),
			DefaultValue(CompressionSchemeDefault)
		]
		public CompressionScheme CompressionScheme
		{
			get
			{
				return compressionScheme;
			}
			set
			{
				if (!Enum.IsDefined(typeof(CompressionScheme), value))
					throw new ArgumentOutOfRangeException("CompressionScheme");

				compressionScheme = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether dithering should be performed 
		/// or not when plugin creates a binary image from a full-color image.
		/// </summary>
		[
			ResCategory("Category_TiffExport_Dither"),
			DescriptionRes("Description_TiffExport_Dither"),
			DefaultValue(DitherDefault)
		]
		public bool Dither
		{
			get
			{
				return dither;
			}
			set
			{
				dither = value;
			}
		}

		/// <summary>
		/// Gets or sets the desired horizontal resolution, in dots per inch
		/// of the image created by plugin.
		/// </summary>
		[
			ResCategory("Category_TiffExport_DpiX"),
			DescriptionRes("Description_TiffExport_DpiX"),
			DefaultValue(DefaultDpiX)
		]
		public int DpiX
		{
			get
			{
				return dpiX;
			}
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException(Resources.Invalid_Resolution_Value_Exception);
				dpiX = value;
			}
		}

		/// <summary>
		/// Gets or sets the desired vertical resolution, in dots per inch
		/// of the image created by plugin.
		/// </summary>
		[
			ResCategory("Category_TiffExport_DpiY"),
			DescriptionRes("Description_TiffExport_DpiY"),
			DefaultValue(DefaultDpiY)
		]
		public int DpiY
		{
			get
			{
				return dpiY;
			}
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException(Resources.Invalid_Resolution_Value_Exception);
				dpiY = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether pages should be continued for matched group or not. 
		/// </summary>
		[CplOnly]
		public bool Pagination
		{
			get { return _pagination; }
			set { _pagination = value; }
		}

		/// <summary>
		/// Exports the given QuaveRen document to a Tagged Image Format file (*.tif) called filePath
		/// using the rendering options specified in the object.
		/// </summary>
		/// <param name="document">A document to be exported</param>
		/// <param name="filePath">The name of the output file to create</param>
		/// <param name="pageRange">Page range to export</param>
		public void Export(SectionDocument document, string filePath, string pageRange)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			if (filePath == null)
				throw new ArgumentNullException("filePath");
			if (String.Empty == filePath)
				throw new ArgumentException(Resources.ArgumentCannotBeEmpty, "filePath");

			try
			{
				if (Path.IsPathRooted(filePath) == false)
					filePath = Path.GetFullPath(filePath);
			}
			catch (Exception e)
			{
				throw new ArgumentException(Resources.BadRelativePath, "filePath", e);
			}

			FileIOPermission fop =
				new FileIOPermission(FileIOPermissionAccess.Write, filePath);
			fop.Demand();
			// Dispose results in call to stream.close()
			using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
			{
				Export(document, stream, pageRange);
			}
		}


		/// <summary>
		/// Exports the given QuaveRen document to a Tagged Image Format file (*.tif) called filePath
		/// using the rendering options specified in the object.
		/// </summary>
		/// <param name="document">A document to be exported</param>
		/// <param name="filePath">The name of the output file</param>
		public void Export(SectionDocument document, string filePath)
		{
			Export(document, filePath, string.Empty);
		}

		/// <summary>
		/// Exports the given QuaveRen document into an output stream using the rendering options
		/// specified in the object.
		/// </summary>
		/// <param name="document">A document to be exported</param>
		/// <param name="outputStream">An output stream into which the report will be exported</param>
		public void Export(SectionDocument document, Stream outputStream)
		{
			Export(document, outputStream, string.Empty);
		}

		/// <summary>
		/// Exports the given QuaveRen document into an output stream using the rendering options
		/// specified in the object.
		/// </summary>
		/// <param name="document">A document to be exported</param>
		/// <param name="outputStream">An output stream into which the report will be exported</param>
		/// <param name="pageRange">Page range to export</param>
		public void Export(SectionDocument document, Stream outputStream, string pageRange)
		{
			if (document == null)
				throw new ArgumentNullException("document");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");

			CommonExport(document, pageRange, outputStream);
		}

		private void CommonExport(SectionDocument document, string pageRange, Stream outputStream)
		{
			var pages = FilteredDocumentFactory.FilterByPageRange(
				FilteredDocumentFactory.ConvertToFilteredDocument(document), pageRange).Pages;

			// Pages are filtered to the requested range first, so an empty range string is handed
			// to the filter as it stands and everything below sees only the selected pages.
			Bitmap firstFrame = null;
			var info = ImageEncoding.GetImageCodecInfo("image/tiff");
			bool isFirst = true;
			foreach (var page in pages)
			{
				bool isLandscape = (page.Orientation == PageOrientation.Landscape);
				var currentPageSize = page.Size;
				// The render bitmap is always the page's own size in pixels, for example 8.5 x 11
				// inches at 200 x 196 dpi gives 1700 x 2156; only the frame bitmap takes the fax
				// size.
				var pageSizePixels = new Size((int)(currentPageSize.Width * dpiX), (int)(currentPageSize.Height * dpiY));

				// Scaling depends on orientation because a landscape page is rotated a quarter
				// turn before it is copied into its frame.
				PageSizeInfo pageSizeInfo = ScalePage(currentPageSize.Width, currentPageSize.Height, dpiX, dpiY,
					this.CompressionScheme, isLandscape);

				// create bitmap for rendering page into it
				Bitmap pageBmp = null;
				try
				{
					// create bitmap with real page size in pixels.
					pageBmp = new Bitmap(pageSizePixels.Width, pageSizePixels.Height);
				}
				catch (ArgumentException)
				{
					// Bitmap throws ArgumentException when a dimension is zero or too large for
					// GDI+, so a zero-sized page or a very high dpi ends up here.
					throw new Exception(Resources.Create_Bitmap_Exception);
				}
				// set resolution 
				pageBmp.SetResolution(dpiX, dpiY);

				using (var pageGraphics = Graphics.FromImage(pageBmp))
				{
					try
					{
						document.Pages.GetPageByIdentifierInternal(page.PageIdentifier).Draw(
							pageGraphics,
							new RectangleF(new PointF(0, 0), currentPageSize),
							System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit,
							pageSizeInfo.ScaleFactorX,
							pageSizeInfo.ScaleFactorY,
							GrapeCity.QuaveRen.Document.Section.Page.DrawOptions.DrawAll);
					}
					catch (Exception exception)
					{
						// A page that fails to draw is skipped rather than aborting the export;
						// its bitmap is not disposed on this path.
						InternalTracer.Trace("Error drawing a page:{0}", exception.ToString());
						continue;
					}
				}
				if (isLandscape)
				{
					// The rotation must happen after drawing and before the copy, because the
					// frame size was computed with width and height already swapped.
					pageBmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
				}

				Bitmap destinationBmp = null;
				try
				{
					// create bitmap for tiff frame.
					destinationBmp = new Bitmap(pageSizeInfo.PageWidthPixels, pageSizeInfo.PageHeightPixels);
				}
				catch (ArgumentException)
				{
					throw new Exception(Resources.Create_Bitmap_Exception);
				}
				// set resolution for tiff frame
				destinationBmp.SetResolution(dpiX, dpiY);

				// The first frame bitmap is kept alive until the end because every later page is
				// appended through it with SaveAdd.
				if (isFirst)
				{
					firstFrame = destinationBmp;
				}

				// Copy page into the frame bitmap.
				using (Graphics pagegraphics = Graphics.FromImage(destinationBmp))
				{
					pagegraphics.PageUnit = GraphicsUnit.Pixel;
					pagegraphics.FillRectangle(Brushes.White, 0, 0, destinationBmp.Width, destinationBmp.Height);

					int drawToX = 0;
					// For landscape drawings we need to change the x-coordinate for the image so it appears
					// in the left corner hopefully containing the entire drawing, and not cut off the left portion
					if (isLandscape)
					{
						// This offset is positive only when ScaleFactorX is above 1, which the
						// shown ScalePage never returns, so it is 0 when the factor is 1 and
						// negative when the page is shrunk to fax width.
						drawToX = Convert.ToInt32((currentPageSize.Height * dpiX) * (pageSizeInfo.ScaleFactorX - 1));
					}

					try
					{
						pagegraphics.DrawImage(pageBmp, drawToX, 0);
					}
					catch (System.OutOfMemoryException)
					{
						throw new Exception(Resources.Draw_Bitmap_Exception);
					}
				}
				// dispose unused bitmap
				if (pageBmp != null)
				{
					pageBmp.Dispose();
				}

				if (isFirst)
				{
					// Conversion to 1 bpp must come before the tags are written and the first
					// Save, since it replaces firstFrame with a new bitmap and disposes the old
					// one.
					PreprocessImage(ref firstFrame, compressionScheme, dither);

					//write tags for T4/T6 options
					TiffExportUtil.WriteAdditionalTags(firstFrame, compressionScheme);
					//save multiframe
					firstFrame.Save(outputStream, info, CreateEncoderParameters(EncoderValue.MultiFrame, this.CompressionScheme));
					// From here on, every page goes through the SaveAdd branch, so the order of
					// calls is Save once, SaveAdd per page, then Flush.
					isFirst = false;
				}
				else
				{
					PreprocessImage(ref destinationBmp, compressionScheme, dither);

					// save tiff frame bitmap into stream
					try
					{
						firstFrame.SaveAdd(destinationBmp,
											CreateEncoderParameters(EncoderValue.FrameDimensionPage, this.CompressionScheme));
					}
					catch (Exception ex)
					{
						if (IsBigTiffException(ex))
							throw new Exception(Resources.BigTiffExceptionMessage);
						else
							throw;
					}
					// dispose destinationBmp
					destinationBmp.Dispose();
				}
			}

			// Finalize Tiff
			if (firstFrame != null)
			{
				firstFrame.SaveAdd(
						CreateEncoderParameters(EncoderValue.Flush, this.CompressionScheme));
				firstFrame.Dispose();
			}
			// The tag patch below reads the file header back from the start of the stream, so
			// everything buffered must already be in it.
			outputStream.Flush();

			//Update transformation filter and photometric interpretation tags manually 
			//in case of CCITT3, CCITT4 and none compression.
			TiffExportUtil.UpdateAddtionalTagsManually(outputStream, compressionScheme);
		}

		private bool IsBigTiffException(Exception ex)
		{
			// The type is matched exactly, so subclasses of ExternalException are not treated as a
			// big-TIFF failure.
			return ex.GetType() == typeof(System.Runtime.InteropServices.ExternalException) &&
								ex.Source == "System.Drawing" && this.CompressionScheme == CompressionScheme.None;
		}

		private static EncoderParameters CreateEncoderParameters( EncoderValue tiffFrameParam, CompressionScheme compression )
		{
			// Any scheme not listed, CompressionScheme.None included, falls back to no
			// compression.
			EncoderValue compress = EncoderValue.CompressionNone;
			switch( compression )
			{
				case CompressionScheme.Rle:
					compress = EncoderValue.CompressionRle; break;
				case CompressionScheme.Ccitt3:
					compress = EncoderValue.CompressionCCITT3; break;
				case CompressionScheme.Lzw:
					compress = EncoderValue.CompressionLZW; break;
				case CompressionScheme.Ccitt4:
					compress = EncoderValue.CompressionCCITT4; break;
			}

			// Every Save and SaveAdd call passes the compression along with the frame step, so all
			// frames get the same scheme.
			var encParams = new EncoderParameters( 2 );
			encParams.Param[0] = ImageEncoding.CreateEncoderParamTiffFrame( tiffFrameParam );
			encParams.Param[1] = ImageEncoding.CreateEncoderParamCompression( compress );
			return encParams;
		}

		/// <summary>
		/// Takes the bitmap by ref because for bilevel schemes the caller's bitmap is disposed and
		/// replaced by the 1 bpp copy.
		/// </summary>
		private static void PreprocessImage( ref Bitmap frameImage, CompressionScheme compression, bool dither )
		{
			// for monochrome bitmap we should convert image to 1 bpp. Otherwise received tiff image could be damaged.
			switch( compression )
			{
				case CompressionScheme.Rle:
				case CompressionScheme.Ccitt3:
				case CompressionScheme.Ccitt4:
					{
						Bitmap indexedFramebitmap = MonochromeBitmapTool.RgbBmpTo1BppIndexed( frameImage, dither );
						//bitmap must be disposed to preventing memory leaks
						frameImage.Dispose();
						frameImage = indexedFramebitmap;
					}
					break;
			}
		}

		private PageSizeInfo ScalePage( float pageWidthInches, float pageHeightInches, int dpiX, int dpiY, CompressionScheme compressionScheme, bool isLandscape )
		{
			// Get the size of the current page image
			int pageWidthPixels = 0;
			int pageHeightPixels = 0;
			if( isLandscape )
			{
				// Landscape swaps the axes: the rotated page's width comes from its height, scaled
				// by the horizontal dpi.
				pageWidthPixels = (int)( pageHeightInches * (float)dpiX );
				pageHeightPixels = (int)( pageWidthInches * (float)dpiY );
			}
			else
			{
				pageWidthPixels = (int)( pageWidthInches * (float)dpiX );
				pageHeightPixels = (int)( pageHeightInches * (float)dpiY );
			}

			// Only the CCITT schemes use the fixed fax frame; every other scheme keeps the page
			// size at a scale of 1.
			if( ( compressionScheme != CompressionScheme.Ccitt3 ) && ( compressionScheme != CompressionScheme.Ccitt4 ) )
			{
				return new PageSizeInfo( pageWidthPixels, pageHeightPixels, 1F, 1F );
			}

			float factor = 1.0f;

			const int a4WidthPixels = 1728; // fax page width in pixels for Ccitt3 and Ccitt4
			const int a4HeightPixels = 2376; // fax page height in pixels for Ccitt3 and Ccitt4

			int diffX = a4WidthPixels - pageWidthPixels;
			int diffY = a4HeightPixels - pageHeightPixels;

			// For Fax we always expand the page to Fax size.
			if( diffX < 0 || diffY < 0 )
			{
				float factorX = (float)a4WidthPixels / (float)pageWidthPixels;
				float factorY = (float)a4HeightPixels / (float)pageHeightPixels;
				// One factor for both axes keeps the aspect ratio. Example: 2000 x 2500 pixels
				// gives min(1728/2000, 2376/2500) = min(0.864, 0.9504) = 0.864.
				factor = Math.Min( factorX, factorY );
			}

			// Smaller pages keep a factor of 1 and are not enlarged; they sit at the top of a
			// white frame of 1728 x 2376.
			return new PageSizeInfo( a4WidthPixels, a4HeightPixels, factor, factor );
		}

		#region IDocumentExport Members

		void IDocumentExport.Export( SectionDocument document, IOutputHtml outputHandler, string pageRange )
		{
			// The TIFF filter has no HTML output, so this interface overload always throws.
			throw new NotImplementedException( "Can only be called from HtmlExport" );
		}

		#endregion

		private struct PageSizeInfo
		{
			public readonly int PageWidthPixels;
			public readonly int PageHeightPixels;
			public readonly float ScaleFactorX;
			public readonly float ScaleFactorY;

			public PageSizeInfo( int pageWidthPixels, int pageHeightPixels, float scaleFactorX, float scaleFactorY )
			{
				this.PageWidthPixels = pageWidthPixels;
				this.PageHeightPixels = pageHeightPixels;
				this.ScaleFactorX = scaleFactorX;
				this.ScaleFactorY = scaleFactorY;
			}
		}
	}
}
