using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using GrapeCity.Documents.Pdf;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Section
{
	// The section PDF export's settings (in no part; written from what PdfExport reads). The page export's settings
	// (Export.Pdf.Settings) differ: other version names, and no Undefined duplex or NotVisible stamp.

	/// <summary>The PDF version or conformance level the section export writes.</summary>
	public enum PdfVersion
	{
		Pdf11,
		Pdf12,
		Pdf13,
		Pdf14,
		Pdf15,
		Pdf16,
		Pdf17,
		Pdf20,
		PDFA1a,
		PDFA1b,
		PDFA2a,
		PDFA2b,
		PDFA2u,
		PDFA3a,
		PDFA3b,
		PDFA3u,
		PDFUA1
	}

	/// <summary>How the document opens in a viewer.</summary>
	[Flags]
	public enum DisplayMode
	{
		None = 1,
		Outlines = 2,
		Thumbs = 4,
		FullScreen = 8
	}

	/// <summary>The print scaling preset.</summary>
	public enum PageScaling
	{
		None,
		AppDefault
	}

	/// <summary>The duplex print preset.</summary>
	public enum DuplexMode
	{
		Undefined,
		Simplex,
		DuplexFlipLongEdge,
		DuplexFlipShortEdge
	}

	/// <summary>The number-of-copies print preset; the value is the count.</summary>
	public enum NumberOfCopies
	{
		Default = 1,
		Two,
		Three,
		Four,
		Five
	}

	/// <summary>What a reader of an encrypted document may do.</summary>
	[Flags]
	public enum PdfPermissions
	{
		None = 0,
		AllowPrint = 1 << 2,
		AllowModifyContents = 1 << 3,
		AllowCopy = 1 << 4,
		AllowModifyAnnotations = 1 << 5,
		AllowFillIn = 1 << 8,
		AllowAccessibleReaders = 1 << 9,
		AllowAssembly = 1 << 10
	}

	/// <summary>What a signature stamp shows.</summary>
	public enum VisibilityType
	{
		NotVisible,
		Text,
		Image,
		ImageText
	}

	/// <summary>Alignment of a signature stamp's text or image.</summary>
	public enum Alignment
	{
		Right,
		Left,
		Center
	}

	/// <summary>What a certifying signature still allows.</summary>
	public enum CertificationLevel
	{
		NotCertified,
		NoChangesAllowed,
		FormFilling,
		FormFillingAnnotations
	}

	/// <summary>The document information and viewer preferences.</summary>
	public sealed class PdfOptions
	{
		public string Title { get; set; }
		public string Subject { get; set; }
		public string Author { get; set; }
		public string Keywords { get; set; }
		public string Application { get; set; }
		public bool DisplayTitle { get; set; }
		public bool CenterWindow { get; set; }
		public bool FitWindow { get; set; }
		public bool HideMenubar { get; set; }
		public bool HideToolbar { get; set; }
		public bool HideWindowUI { get; set; }
		public DisplayMode DisplayMode { get; set; } = DisplayMode.None;
	}

	/// <summary>The print dialog presets.</summary>
	public sealed class PdfPrintPresets
	{
		public PageScaling PageScaling { get; set; }
		public DuplexMode DuplexMode { get; set; }
		public NumberOfCopies NumberOfCopies { get; set; } = NumberOfCopies.Default;
		public bool PaperSourceByPageSize { get; set; }
		public string PrintPageRange { get; set; }
	}

	/// <summary>Encryption of the document and its permissions.</summary>
	public sealed class PdfSecurity
	{
		public bool Encrypt { get; set; }
		public string OwnerPassword { get; set; }
		public string UserPassword { get; set; }
		public PdfPermissions Permissions { get; set; } = PdfPermissions.AllowPrint | PdfPermissions.AllowCopy |
			PdfPermissions.AllowModifyAnnotations | PdfPermissions.AllowModifyContents | PdfPermissions.AllowFillIn |
			PdfPermissions.AllowAccessibleReaders | PdfPermissions.AllowAssembly;
	}

	/// <summary>A watermark annotation put on every page; none while Text is empty.</summary>
	public sealed class PdfWatermark
	{
		public string Text { get; set; }
		public Color Color { get; set; } = Color.Gray;
		public string FontName { get; set; } = "Arial";
		public float FontSize { get; set; } = 48f;
		public FontStyle FontStyle { get; set; } = FontStyle.Regular;
		/// <summary>Degrees, counter-clockwise.</summary>
		public int Angle { get; set; }
		public bool PrintOnly { get; set; }
	}

	/// <summary>The time stamp server a signature is stamped by; none while ServerUrl is null.</summary>
	public sealed class SignatureTimeStamp
	{
		public Uri ServerUrl { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
	}

	/// <summary>The visible part of a signature. Rectangles are in inches.</summary>
	public sealed class SignatureStamp
	{
		/// <summary>1-based.</summary>
		public int PageIndex { get; set; } = 1;
		public VisibilityType VisibilityType { get; set; } = VisibilityType.NotVisible;
		public RectangleF Bounds { get; set; }
		public RectangleF ImageRectangle { get; set; }
		public byte[] ImageBytes { get; set; }
		public Alignment ImageAlignment { get; set; } = Alignment.Center;
		public RectangleF TextRectangle { get; set; }
		public string Text { get; set; } = string.Empty;
		public Color TextColor { get; set; } = Color.Black;
		public QuaveRen.Document.Drawing.Font Font { get; set; } = new QuaveRen.Document.Drawing.Font("Arial", 10f);
		public Alignment TextAlignment { get; set; } = Alignment.Left;
	}

	/// <summary>Signs the document when a certificate is set.</summary>
	public sealed class PdfSignature
	{
		public X509Certificate2 Certificate { get; set; }
		public SignatureStamp Stamp { get; set; } = new SignatureStamp();
#pragma warning disable 618
		public SignatureDigestAlgorithm SignatureDigestAlgorithm { get; set; } = SignatureDigestAlgorithm.SHA256;
#pragma warning restore 618
		internal Pkcs7SignatureBuilder.SignatureFormat SignatureFormat { get; set; }
		public string SignerName { get; set; }
		public string SigningDateTime { get; set; }
		public string Location { get; set; }
		public string Reason { get; set; }
		public string ContactInfo { get; set; }
		public SignatureTimeStamp TimeStamp { get; set; } = new SignatureTimeStamp();
		public CertificationLevel? SignatureCertificationLevel { get; set; }
	}

	/// <summary>The settings of one section PDF export.</summary>
	public sealed class PdfSettings
	{
		public PdfVersion Version { get; set; } = PdfVersion.Pdf14;
		public PdfOptions Options { get; } = new PdfOptions();
		public PdfPrintPresets PrintPresets { get; } = new PdfPrintPresets();
		public PdfSecurity Security { get; } = new PdfSecurity();
		public PdfWatermark Watermark { get; } = new PdfWatermark();
		public PdfSignature Signature { get; } = new PdfSignature();
		public bool PrintOnOpen { get; set; }
		/// <summary>JPEG quality of the images, 0 to 100.</summary>
		public int ImageQuality { get; set; } = 75;
		/// <summary>Font family names not embedded, separated by commas or semicolons; "*" for all.</summary>
		public string NeverEmbedFonts { get; set; } = string.Empty;
		public IList<AdditionalMetadataInfo> AdditionalMetadata { get; } = new List<AdditionalMetadataInfo>();
		public IList<AttachmentInfo> Attachments { get; } = new List<AttachmentInfo>();
	}
}
