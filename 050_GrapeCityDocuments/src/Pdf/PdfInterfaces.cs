using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Text;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Provides CMap tables by name.
	/// </summary>
	public interface ICMapProvider
	{
		/// <summary>
		/// Gets the CMap table with the specified name.
		/// </summary>
		/// <param name="name">The CMap name.</param>
		/// <returns>The CMap table.</returns>
		CMapTable GetCMap(string name);
	}

	/// <summary>
	/// Represents a destination in the document.
	/// </summary>
	public interface IDestination : IPdfObject
	{
		/// <summary>
		/// Gets the target page.
		/// </summary>
		Page Page { get; }
		/// <summary>
		/// Gets the index of the target page.
		/// </summary>
		int? PageIndex { get; }
	}

	/// <summary>
	/// Represents an image stored in a PDF document.
	/// </summary>
	[Obsolete("The PdfImageBase class replaces this interface.")]
	public interface IPdfImage : IImage, IDisposable
	{
		/// <summary>
		/// Gets the number of bits per pixel.
		/// </summary>
		int BitsPerPixel { get; }
		/// <summary>
		/// Gets a value indicating whether the image is inline.
		/// </summary>
		bool InlineImage { get; }
		/// <summary>
		/// Gets a value indicating whether the image is a mask.
		/// </summary>
		bool ImageMask { get; }
		/// <summary>
		/// Gets the bitmap of the image.
		/// </summary>
		/// <param name="currentUnmaskedColor">The color of unmasked pixels.</param>
		/// <param name="maskedColor">The color of masked pixels.</param>
		/// <returns>The bitmap.</returns>
		GcBitmap GetNativeImage(Color currentUnmaskedColor, Color maskedColor);
		/// <summary>
		/// Gets the key used to cache the image.
		/// </summary>
		object GetCacheKey();
	}

	/// <summary>
	/// Receives notifications while text layouts are drawn.
	/// </summary>
	public interface ITextLayoutHandler
	{
		/// <summary>
		/// Called when a tagged text run begins.
		/// </summary>
		void TextTagBegin(EldeRaGraphics graphics, TextLayout textLayout, object tag);
		/// <summary>
		/// Called when a tagged text run ends.
		/// </summary>
		void TextTagEnd(EldeRaGraphics graphics, TextLayout textLayout, object tag);
		/// <summary>
		/// Adds a text area with the specified bounds.
		/// </summary>
		void AddTextArea(RectangleF bounds);
	}
}
