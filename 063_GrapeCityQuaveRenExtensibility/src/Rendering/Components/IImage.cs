using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using Definition.Components;

	/// <summary>
	/// Represents an embedded report item composed to display image information at final document.
	/// </summary>
	public interface IImage : IStaticItem
	{
	    /// <summary>
	    /// Provides underlying source object can be represent embeded image or a string value containing path/name to it.
	    /// </summary>
	    object Value { get; }

	    /// <summary>
	    /// Provides a group value based on an expression.
	    /// </summary>
	    ImageSource Source { get; }

	    /// <summary>
	    /// Gets the MIME type of an image stored within <see cref="Value"/>.
	    /// </summary>
	    string MimeType { get; }

	    /// <summary>
	    /// Gets the required sizing operation.
	    /// </summary>
	    ImageSizing Sizing { get; }

	    /// <summary>
	    /// Retrieves copy of an image value for drawing into document. Use this method to avoid long running modal dialogs
            /// in UI thread while processing document on server.
	    /// </summary>
	    /// <returns>Copy of an image defined by source value.</returns>
	    Image GetDrawImageCopy();

	    /// <summary>
	    /// The Left, Center, or Right value that specifies how the object is aligned within it’s parent element.
	    /// </summary>
	    string HorizontalAlignment { get;}

	    /// <summary>
	    /// The Top, Middle, or Buttom value that specifies how the object is aligned within it’s parent element.
	    /// </summary>
	    string VerticalAlignment { get;}

	    /// <summary>
	    /// Gets the bool value which indicates whether the image can grow to show all its contents.
	    /// </summary>
	    bool CanGrow { get; }

	    /// <summary>
	    /// Gets the bool value which indicates whether the image can shrink if its content is smaller than specified height.
	    /// </summary>
	    bool CanShrink { get; }

	    /// <summary>
	    /// Gets the width of the image in dpi, matadata available only in FPL.
	    /// </summary>
	    float HorizontalResolution { get; }

	    /// <summary>
	    /// Gets the height of the image in dpi, matadata available only in FPL.
	    /// </summary>
	    float VerticalResolution { get; }
	}
}
