using System.ComponentModel;
using System.IO.Compression;
using GrapeCity.Documents.Pdf;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// How the PDF file is written: its version or conformance profile, font embedding, compression,
	/// linearization, streaming of large documents and printing on open. Read from a settings
	/// collection by property name (PdfSettings). Written from its callers (PdfStreamGenerator, PdfExport).
	/// </summary>
	public sealed class RenderingInfo
	{
		[DefaultValue(PdfVersion.Pdf14)]
		public PdfVersion Version { get; set; } = PdfVersion.Pdf14;

		[DefaultValue(FontEmbedding.Partial)]
		public FontEmbedding EmbedFonts { get; set; } = FontEmbedding.Partial;

		/// <summary>Semicolon separated font families that are not embedded.</summary>
		[DefaultValue("")]
		public string NeverEmbedFonts { get; set; } = string.Empty;

		[DefaultValue(CompressionLevel.Optimal)]
		public CompressionLevel Compression { get; set; } = CompressionLevel.Optimal;

		/// <summary>How the file is saved: <see cref="SaveMode.Linearized"/> writes it for fast web view.</summary>
		[DefaultValue(SaveMode.Default)]
		public SaveMode Linearization { get; set; } = SaveMode.Default;

		/// <summary>Pages are written to the stream as they are made, not kept until the end.</summary>
		[DefaultValue(false)]
		public bool OptimizeLargeDocument { get; set; }

		[DefaultValue(false)]
		public bool PrintOnOpen { get; set; }
	}
}
