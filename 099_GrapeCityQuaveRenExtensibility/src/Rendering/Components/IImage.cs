using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Specifies where the image is being stored, Embedded, External or Database.
	/// </summary>
	public enum ImageSource
	{
		/// <summary>
		/// Specifies that this image is outside of the rdlx file.
		/// </summary>
		External,
		/// <summary>
		/// Specifies that this image is stored within the rdlx file.
		/// </summary>
		Embedded,
		/// <summary>
		/// Specifies that this image is retrieved from the database.
		/// </summary>
		Database
	}

	/// <summary>
	/// Defines the components of an image.
	/// </summary>
	public interface IImage
	{
		/// <summary>
		/// The value of the source of the image, which is provided by the base class.
		/// Note that Outlook 97-2000 emails will break if image files are linked to an external URL,
		/// so make sure that is not a possibility when using this property.
		/// </summary>
		object Value { get; }
		/// <summary>
		/// Gets the enum specifying the source of the image: External, Database or Embedded.
		/// </summary>
		ImageSource Source { get; }
		/// <summary>
		/// The mime type of the image, such as .gif, .jpeg, .png, and .tiff.
		/// Note that the .bmp MimeType is not natively supported.
		/// </summary>
		string MimeType { get; }
		/// <summary>
		/// Gets the enum specifying the size of the image as fitted or at its native size.
		/// </summary>
		ImageSizing Sizing { get; }
		/// <summary>
		/// A method to retrieve a copy of the image.
		/// </summary>
		/// <returns>
		/// If the provided image is a metafile, then retrieve a bitmap version of it.
		/// If the image is a regular picture, then just hand that back.
		/// </returns>
		Image GetDrawImageCopy();
		/// <summary>
		/// Gets the image horizontal alignment setting as defined in the RDL.
		/// </summary>
		/// <value>
		/// One of the "Left", "Center" or "Right" values.
		/// </value>
		string HorizontalAlignment { get;}
		/// <summary>
		/// Gets the image vertical alignment as defined in the RDL.
		/// </summary>
		/// <value>One of the "Top", "Middle" or "Bottom" values</value>
		string VerticalAlignment { get;}
		/// <summary>
		/// The number of pixels per unit of horizontal distance in the image, recorded in the image file, if available.
		/// </summary>
		float HorizontalResolution { get; }
		/// <summary>
		/// The number of pixels per unit of vertical distance in the image, recorded in the image file, if available.
		/// </summary>
		float VerticalResolution { get; }
		/// <summary>
		/// Gets the action associated with image.
		/// </summary>
		/// <value>
		/// The action associated with image.
		/// </value>
		IAction Action{get;}
    }
}
