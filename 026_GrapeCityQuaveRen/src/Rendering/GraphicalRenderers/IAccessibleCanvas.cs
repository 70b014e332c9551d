using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
	/// <summary>
	/// A canvas told of the logical structure of what it draws (lists, images, headings,
	/// paragraphs), for tagged output such as PDF/UA. Written from its implementers (the PDF canvas).
	/// </summary>
	public interface IAccessibleCanvas
	{
		void StartElement(AccessibleElement element);

		void EndElement();
	}

	/// <summary>A structure element given to <see cref="IAccessibleCanvas.StartElement"/>.</summary>
	public abstract class AccessibleElement
	{
	}

	public sealed class AccessibleList : AccessibleElement
	{
	}

	public sealed class AccessibleListItem : AccessibleElement
	{
	}

	public sealed class AccessibleListItemLabel : AccessibleElement
	{
	}

	public sealed class AccessibleContainer : AccessibleElement
	{
	}

	public sealed class AccessibleParagraph : AccessibleElement
	{
	}

	public sealed class AccessibleHeading : AccessibleElement
	{
		public AccessibleHeading(int level)
		{
			Level = level;
		}

		public int Level { get; }
	}

	public sealed class AccessibleImage : AccessibleElement
	{
		public AccessibleImage(RectangleF size, string accessibleDescription)
		{
			Size = size;
			AccessibleDescription = accessibleDescription;
		}

		/// <summary>The image's box.</summary>
		public RectangleF Size { get; }

		public string AccessibleDescription { get; }
	}
}
