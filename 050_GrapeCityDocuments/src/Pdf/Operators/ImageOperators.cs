using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Pdf.Operators
{
	/// <summary>
	/// Represents the base interface for all operators defining shapes and images.
	/// </summary>
	/// <remarks>
	/// The <see cref="IVisualOperator"/> interface is a base interface for all operators defining vector graphics objects
	/// that are placed in a content stream.
	/// </remarks>
	internal interface IVisualOperator
	{
		/// <summary>
		/// Gets the <see cref="RectangleF"/> structure that represents a bounding rectangle for the content of a shape or an image.
		/// </summary>
		RectangleF? GetBounds();
	}

	/// <summary>
	/// Provides access to the image data and transformation matrix of a <see cref="ImageOperation"/> and <see cref="ImageMaskOperation"/>.
	/// </summary>
	/// <remarks>
	/// The operators represented by the <see cref="IImageOperator"/> interface provide direct access to the image data of a <see cref="ImageOperation"/> and <see cref="ImageMaskOperation"/> image operators. 
	/// This means, for example, that you can extract an image resource from the <see cref="EldeRaContentArea.Resources"/> and replace its image data with
	/// another image data. The image operator itself is stored in a content stream and it is not replaced by a new image operator. 
	/// However, since it is an indirect object, it is stored once for all its instances in the content streams.</remarks>
	internal interface IImageOperator : IVisualOperator
    {
		/// <summary>
		/// Gets the image bitmap.
		/// </summary>
		PdfImageBase Image { get; }
		/// <summary>
		/// Gets the 3x2 transformation matrix.
		/// </summary>
		/// <remarks>
		/// The transformation matrix maps the unit square, in the interval [0.0, 1.0] of x and y, to its target rectangle.
		/// This operator produces the same result as the one specified in the <see cref="Page.Contents"/> PDF content stream.
		/// Each image operator can map the unit square to its final rectangle in a page's coordinate system by applying the transformation matrix.
		/// </remarks>
		Matrix3x2 Matrix { get; }
		/// <summary>
		/// Gets the transformed 3x2 transformation matrix.
		/// </summary>
		Matrix3x2 Transform { get; }
	}


}
