using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Design;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// Specifies the page scaling option.
	/// </summary>
	public enum PageScaling
	{
		/// <summary>
		/// Fit to page.
		/// </summary>
		Default,
		/// <summary>
		/// Use margins as they are defined in the report design.
		/// </summary>
		None,
	}

	/// <summary>
	/// Specifies the display mode option.
	/// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// Neither the document outline nor the thumbnail images panels visible.
		/// </summary>
		None = 1,
		/// <summary>
		/// The document outline visible.
		/// </summary>
		Outlines,
		/// <summary>
		/// The thumbnail images visible.
		/// </summary>
		Thumbs,
		/// <summary>
		/// The full-screen mode, with no menu bar, window controls, or any other window visible.
		/// </summary>
		FullScreen
	}

	/// <summary>
	/// Specifies the PDF version option.
	/// </summary>
	public enum PdfVersion
	{
		/// <summary>
		/// Adobe PDF version 1.2
		/// </summary>
		Pdf12 = 2,
		/// <summary>
		/// Adobe PDF version 1.3
		/// </summary>
		Pdf13,
		/// <summary>
		/// Adobe PDF version 1.4
		/// </summary>
		Pdf14,
		/// <summary>
		/// Adobe PDF version 1.5
		/// </summary>
		Pdf15,
		/// <summary>
		/// Adobe PDF version 1.6
		/// </summary>
		Pdf16,
		/// <summary>
		/// Adobe PDF version 1.7
		/// </summary>
		Pdf17,
		/// <summary>
		/// Adobe PDF version 2.0
		/// </summary>
		Pdf20 = 8,
		/// <summary>
		/// PDF/A-1b
		/// </summary>
		PdfA1b = 11,
		/// <summary>
		/// PDF/A-1a
		/// </summary>
		PdfA1a,
		/// <summary>
		/// PDF/A-2b
		/// </summary>
		PdfA2b,
		/// <summary>
		/// PDF/A-2u
		/// </summary>
		PdfA2u,
		/// <summary>
		/// PDF/A-2a
		/// </summary>
		PdfA2a,
		/// <summary>
		/// PDF/A-3b
		/// </summary>
		PdfA3b,
		/// <summary>
		/// PDF/A-3u
		/// </summary>
		PdfA3u,
		/// <summary>
		/// PDF/A-3a
		/// </summary>
		PdfA3a,
		/// <summary>
		/// PDF/UA-1
		/// </summary>
		PdfUA1
	}

	/// <summary>
	/// Specifies the PDF digital signature certification level.
	/// </summary>
	public enum CertificationLevel
	{
		/// <summary>
		/// No digital signature certification.
		/// </summary>
		NotCertified,
		/// <summary>
		/// No changes to the PDF document allowed.
		/// </summary>
		NoChangesAllowed,
		/// <summary>
		/// Form filling (including digital signatures) is allowed. 
		/// </summary>
		FormFilling,
		/// <summary>
		/// Form filling and adding or modifying comments is allowed. 
		/// </summary>
		FormFillingAnnotations,
	}

	/// <summary>
	/// Specifies the page ruling line alignment.
	/// </summary>
	public enum Alignment
	{
		/// <summary>
		/// Lines are aligned to the right.
		/// </summary>
		Right = 0,
		/// <summary>
		/// Lines are aligned to the left.
		/// </summary>
		Left = 1,
		/// <summary>
		/// Lines are aligned to the middle.
		/// </summary>
		Center = 2
	}

	/// <summary>
	/// Specifies the field visibility type.
	/// </summary>
	public enum VisibilityType
	{
		/// <summary>
		/// The field is invisible.
		/// </summary>
		Invisible,
		/// <summary>
		/// The field is represented as text.
		/// </summary>
		Text,
		/// <summary>
		/// The field is represented as an image.
		/// </summary>
		Image,
		/// <summary>
		/// The field is represented both as text and image.
		/// </summary>
		ImageText
	}

	/// <summary>
	/// Specifies the level of embedding the font into a PDF.
	/// </summary>
	public enum FontEmbedding
	{
		/// <summary>
		/// Only characters used in a PDF document are embedded, producing a considerably smaller output on a price of some performance cost.
		/// </summary>
		Partial = 0,

		/// <summary>
		/// A full version of a font is embedded, adding several hundred kilobytes in document size, on a benefit of minimal performance cost.
		/// </summary>
		All = 1,

		/// <summary>
		/// Only actual names of fonts are put into a PDF, and those fonts have to be installed on a system in order for a PDF to show up correctly.
		/// </summary>
		None = 2
	}

	/// <summary>
	/// Specifies PDF duplex modes.
	/// </summary>
	public enum DuplexMode
	{
		/// <summary>
		/// Print single-sided.
		/// </summary>
		Simplex,
		/// <summary>
		/// Duplex for flip on long edge (typical for portrait orientation).
		/// </summary>
		DuplexFlipLongEdge,
		/// <summary>
		/// Duplex for flip on short edge (typical for landscape orientation).
		/// </summary>
		DuplexFlipShortEdge
	}
}
