using System;

namespace GrapeCity.QuaveRen.Export.Pdf.Enums
{
	/// <summary>The PDF version the built-in engine writes (the file header and the features it may use).</summary>
	public enum PdfVersion
	{
		Unknown = 0,
		Pdf10,
		Pdf11,
		Pdf12,
		Pdf13,
		Pdf14,
		Pdf15,
		Pdf16,
		Pdf17,
		Pdf20,
	}

	/// <summary>How the document opens in a viewer (the catalog's /PageMode).</summary>
	[Flags]
	public enum DisplayMode
	{
		Bookmarks = 1,
		Thumbs = 2,
		FullScreen = 4,
	}

	/// <summary>The /PrintScaling viewer preference.</summary>
	public enum PageScaling
	{
		Default,
		None,
	}

	/// <summary>The /Duplex viewer preference.</summary>
	public enum DuplexMode
	{
		Default,
		Simplex,
		DuplexFlipLongEdge,
		DuplexFlipShortEdge,
	}

	/// <summary>The /NumCopies viewer preference; the value is the number of copies.</summary>
	public enum NumberOfCopies
	{
		Default = 0,
	}

	/// <summary>Whether images are drawn with /Interpolate.</summary>
	public enum ImageInterpolation
	{
		None,
		Auto,
	}
}
