using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using IImage = GrapeCity.Documents.Drawing.IImage;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// The visible mark of a digital signature: the page it is on (1-based), its box and the boxes of
	/// its image and text (in inches), the image, the text with its font, colour and alignment.
	/// Written from its callers (PdfSigner, SigningInfo).
	/// </summary>
	public sealed class SignatureStamp
	{
		[DefaultValue(1)]
		public int PageIndex { get; set; } = 1;

		[DefaultValue(VisibilityType.Invisible)]
		public VisibilityType VisibilityType { get; set; } = VisibilityType.Invisible;

		public RectangleF Bounds { get; set; }

		public RectangleF ImageRectangle { get; set; }

		public IImage Image { get; set; }

		[DefaultValue(Alignment.Center)]
		public Alignment ImageAlignment { get; set; } = Alignment.Center;

		public RectangleF TextRectangle { get; set; }

		[DefaultValue("")]
		public string Text { get; set; } = string.Empty;

		public Color TextColor { get; set; } = Color.Black;

		public FontInfo Font { get; set; } = new FontInfo("Arial", 10);

		[DefaultValue(Alignment.Left)]
		public Alignment TextAlignment { get; set; } = Alignment.Left;
	}

	/// <summary>Reads a stamp from a settings collection by property name.</summary>
	public static class SignatureStampExtensions
	{
		public static void SetSettings(this NameValueCollection settings, SignatureStamp data)
		{
			if (settings == null || data == null)
				return;
			settings.ApplyTo(data);
		}
	}
}
