using GrapeCity.Documents.Drawing;
using System;
using System.Drawing;
using System.Xml;

namespace GrapeCity.Documents.Word
{
	using GrapeCity.Documents.Core;

	/// <summary>
	/// Represents a canvas object in a document.
	/// </summary>
	public class CanvasShape : ShapeBase, IBrowsable<CanvasShape>, IShapeFormatBase
	{
		/// <summary>
		/// These formats are created on first access and kept, so repeated calls return the same
		/// object.
		/// </summary>
		private FillFormat fill;
		private LineFormat line;
		private ShapeEffects effects;

		internal CanvasShape(Body body) : base(body, false, false)
		{ }

		/// <summary>
		/// Returns the <see cref="CanvasShape"/> instance that represents the previous canvas relative to the current one within the same <see cref="Body"/> object.
		/// </summary>
		[Navigation]
		public CanvasShape Previous => ParentBody.findPreviousContentByDoubleLinkedList<CanvasShape>(Start, null, MarkerType.Start);

		/// <summary>
		/// Returns the <see cref="CanvasShape"/> instance that represents the next canvas relative to the current one within the same <see cref="Body"/> object.
		/// </summary>
		[Navigation]
		public CanvasShape Next => ParentBody.findNextContentByDoubleLinkedList<CanvasShape>(Start, null, MarkerType.Start);

		/// <summary>
		/// Indicates fill format of the current <see cref="CanvasShape"/> object.
		/// </summary>
		[Navigation]
		public FillFormat Fill
		{
			get
			{
				// The default fill is NoFill with a white color. This is the point where a canvas
				// default differs from a group default, which passes ThemeDefaults.b in the same
				// argument slot.
				if (fill == null)
					fill = new FillFormat(this, string.Empty, FillType.NoFill, ThemeColor2.h, ThemeDefaults.a, ThemeDefaults.a, System.Drawing.Color.White, false, false, (WordColor)null, true, (string)null);
				return fill;
			}
		}

		/// <summary>
		/// Indicates line format of the current <see cref="CanvasShape"/> object.
		/// </summary>
		[Navigation]
		public LineFormat Line
		{
			get
			{
				if (line == null)
					line = new LineFormat(this, string.Empty, false, true);
				return line;
			}
		}

		/// <summary>
		/// Indicates effects of the current <see cref="CanvasShape"/> object.
		/// </summary>
		[Navigation]
		public ShapeEffects Effects
		{
			get
			{
				if (effects == null)
					effects = new ShapeEffects(this, string.Empty, false);
				return effects;
			}
		}

		/// <summary>
		/// Add a <see cref="GroupShape"/> to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <returns>A <see cref="GroupShape"/> instance.</returns>
		public GroupShape AddGroupShape()
		{
			return GetRange().GroupShapes.Add();
		}

		/// <summary>
		/// Add a <see cref="GroupShape"/> of specified width and height to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns>A <see cref="GroupShape"/> instance.</returns>
		public GroupShape AddGroupShape(float width, float height)
		{
			return GetRange().GroupShapes.Add(width, height);
		}

		/// <summary>
		/// Add a <see cref="Shape"/> to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape()
		{
			return GetRange().Shapes.Add();
		}

		/// <summary>
		/// Add a <see cref="Shape"/> of specified width, height and text to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape(float width, float height, string text = null)
		{
			return GetRange().Shapes.Add(width, height, text);
		}

		/// <summary>
		/// Add a <see cref="Shape"/> of specified width and height to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape(float width, float height, string text, GeometryType type)
		{
			return GetRange().Shapes.Insert(width, height, text, type, InsertLocation.End);
		}

		/// <summary>
		/// Add a <see cref="Shape"/> of specified width and height to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape(float width, float height, GeometryType type)
		{
			return GetRange().Shapes.Add(width, height, type);
		}

		/// <summary>
		/// Add an empty <see cref="Picture"/> to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <returns>A <see cref="Picture"/> instance.</returns>
		public Picture AddPicture()
		{
			return GetRange().Pictures.Add();
		}

		/// <summary>
		/// Adds a <see cref="Picture"/> with raw image bytes to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="imageBytes">Image bytes.</param>
		/// <param name="contentType">Content type, for example "image/jpeg", "image/png", etc. See <see cref="Document.SupportsImageContentType"/>.</param>
		/// <returns>A <see cref="Picture"/> object.</returns>
		public Picture AddPicture(byte[] imageBytes, string contentType)
		{
			return GetRange().Pictures.Add(imageBytes, contentType);
		}

		/// <summary>
		/// Adds <see cref="Picture"/> with image to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <returns>A <see cref="Picture"/> object.</returns>
		public Picture AddPicture(GrapeCity.Documents.Drawing.Image image)
		{
			return GetRange().Pictures.Add(image);
		}

		/// <summary>
		/// Adds <see cref="Picture"/> with raw image bytes to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="imageBytes">Image bytes.</param>
		/// <param name="contentType">Content type, for example "image/jpeg", "image/png", etc. See <see cref="Document.SupportsImageContentType"/>.</param>
		/// <param name="width">The width of the image, in points.</param>
		/// <param name="height">The height of the image, in points.</param>
		/// <returns>A <see cref="Picture"/> object.</returns>
		public Picture AddPicture(byte[] imageBytes, string contentType, float width, float height)
		{
			return GetRange().Pictures.Add(imageBytes, contentType, width, height);
		}

		/// <summary>
		/// Adds an <see cref="InkShape"/> with the specified content to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="content">Content of the shape.</param>
		/// <returns>An <see cref="InkShape"/> object.</returns>
		public InkShape AddInkShape(XmlDocument content)
		{
			return GetRange().InkShapes.Add(content);
		}

		/// <summary>
		/// Adds an <see cref="InkShape"/> with the specified content to the end of this <see cref="CanvasShape"/>.
		/// </summary>
		/// <param name="content">Content of the shape.</param>
		/// <param name="width">Width of the shape in points.</param>
		/// <param name="height">Height of the shape in points.</param>
		/// <returns></returns>
		public InkShape AddInkShape(XmlDocument content, float width, float height)
		{
			return GetRange().InkShapes.Add(content, width, height);
		}

		// internal members:

		internal override ContentKind ContentKind => ContentKind.am;

		/// <summary>
		/// A canvas can only sit directly inside a Run.
		/// </summary>
		private static readonly Type[] parentTypes = new Type[]{ typeof(Run) };

		internal override Type[] AllowedParentTypes => parentTypes;

		/// <summary>
		/// Copying stays set while formatting and the fill and line formats are copied.
		/// RefreshFormatting runs only after Copying is cleared again. Effects are not carried over
		/// to the clone.
		/// </summary>
		internal override ContentObject Clone(Body body)
		{
			var ns = new CanvasShape(body);

			ns.Copying = true;

			((IFormattingSource2)this).CopyDirectFormattingTo(ns);

			// A clone copies a fill or line format only if the source already created one, so
			// formats never touched on the source stay unset on the copy.
			if (fill != null)
				ns.fill = new FillFormat(ns, string.Empty, fill);
			if (line != null)
				ns.line = new LineFormat(ns, string.Empty, line);

			ns.Copying = false;

			ns.RefreshFormatting(false);

			return ns;
		}

		internal bool HasLineFormat => HasFormatting(nameof(LineFormat));

		internal AdjustValueCollection WholeFormattingEffectDag
		{
			get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "WholeFormattingEffectDag");
			set => formatting.SetPropertyFormatting(value, "WholeFormattingEffectDag");
		}
		internal AdjustValueCollection WholeFormattingEffectList
		{
			get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "WholeFormattingEffectList");
			set => formatting.SetPropertyFormatting(value, "WholeFormattingEffectList");
		}
		internal AdjustValueCollection OfficeArtExtensionList
		{
			get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "OfficeArtExtensionList");
			set => formatting.SetPropertyFormatting(value, "OfficeArtExtensionList");
		}

		/// <summary>
		/// These interface members only report whether fill or effects formatting is present on the
		/// shape.
		/// </summary>
		bool IShapeFormatBase.IsVisible => HasFormatting(nameof(FillFormat));
		bool IShapeFormatBase.IsLocked => HasFormatting(nameof(ShapeEffects));
	}
}
