using System;
using System.Drawing;
using System.Xml;

namespace GrapeCity.Documents.Word
{
	using GrapeCity.Documents.Core;

	/// <summary>
	/// Represents a group object in a document.
	/// </summary>
	public class GroupShape : ShapeBase, IBrowsable<GroupShape>, IShapeEffectsFormat, IShapeFormatBase, ISchemeIndexed
	{
		/// <summary>
		/// The level field backs ISchemeIndexed.Level and is stored only in memory.
		/// </summary>
		private FillFormat fill;
		private ShapeEffects effects;
		private int level;

		internal GroupShape(Body body) : base(body, false, false)
		{ }

		/// <summary>
		/// Returns the <see cref="GroupShape"/> instance that represents the previous group shape relative to the current one within the same <see cref="Body"/> object.
		/// </summary>
		[Navigation]
		public GroupShape Previous => ParentBody.findPreviousContentByDoubleLinkedList<GroupShape>(Start, null, MarkerType.Start);

		/// <summary>
		/// Returns the <see cref="GroupShape"/> instance that represents the next group shape relative to the current one within the same <see cref="Body"/> object.
		/// </summary>
		[Navigation]
		public GroupShape Next => ParentBody.findNextContentByDoubleLinkedList<GroupShape>(Start, null, MarkerType.Start);

		/// <summary>
		/// Indicates fill format of the current <see cref="GroupShape"/> object.
		/// </summary>
		[Navigation]
		public FillFormat Fill
		{
			get
			{
				if (fill == null)
					fill = new FillFormat(this, string.Empty, FillType.NoFill, ThemeColor2.h, ThemeDefaults.a, ThemeDefaults.b, System.Drawing.Color.White, false, false, (WordColor)null, true, (string)null);
				return fill;
			}
		}

		/// <summary>
		/// Indicates effects of the current <see cref="GroupShape"/> object.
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
		/// Gets or sets the offset coordinates of this GroupShape's children.
		/// </summary>
		public PointF ChildrenOffset
		{
			get
			{
				// The first read of an unset offset stores the zero point, so the value is
				// recorded in the formatting from then on.
				var o = formatting.GetPropertyFormatting<PointF?>(null, "ChildrenOffset");

				if (o == null)
				{
					PointF v = default;
					formatting.SetPropertyFormatting(v, "ChildrenOffset");
					return v;
				}
				else
					return o.Value;
			}
			set => formatting.SetPropertyFormatting(value, "ChildrenOffset");
		}

		/// <summary>
		/// Gets or sets the size of this GroupShape's children.
		/// </summary>
		public SizeF ChildrenSize
		{
			get
			{
				// The first read of an unset size stores a zero size, in the same way as
				// ChildrenOffset.
				var o = formatting.GetPropertyFormatting<SizeF?>(null, "ChildrenSize");

				if (o == null)
				{
					SizeF v = default;
					formatting.SetPropertyFormatting(v, "ChildrenSize");
					return v;
				}
				else
					return o.Value;
			}
			set => formatting.SetPropertyFormatting(value, "ChildrenSize");
		}

		/// <summary>
		/// Unbinds the group shape, releasing it's contents.
		/// </summary>
		public void Unbind()
		{
			foreach (var childContent in Children)
			{
				if (childContent is IShapeFormatBase childShape)
				{
					if (Effects.HasAnyFormatting)
					{
						// A child that has its own effects has its 3-D scene cleared before the
						// group's scene is copied onto it.
						if (childShape.Effects.HasAnyFormatting)
						{
							childShape.Effects.ThreeDScene.ClearFormatting();
						}

						Effects.ThreeDScene.CopyFormattingsTo(childShape.Effects.Store);
					}

					// A child that was using the group fill (b) is switched to its own fill (a)
					// and given a copy of the group's fill formatting.
					if (childShape.Fill.FillLevel == ThemeDefaults.b)
					{
						childShape.Fill.FillLevel = ThemeDefaults.a;
						Fill.CopyFormattingsTo(childShape.Fill.Store);
					}
				}
			}

			Replace(ParentContent);
		}

		/// <summary>
		/// Applies group fill to all the children of this group shape.
		/// </summary>
		public void ApplyGroupFill()
		{
			foreach (var c in Children)
			{
				if (c is IShapeFormatBase shape)
				{
					shape.Fill.ApplyGroupFill();
				}
			}
		}

		/// <summary>
		/// Applies shape effects preset to this shape.
		/// </summary>
		/// <param name="preset">Effects preset.</param>
		public void ApplyEffectsPreset(ShapeEffectsPreset preset)
		{
			ShapeEffectPresets.ApplyPresetToGroup(this, preset);
		}

		/// <summary>
		/// Add a <see cref="GroupShape"/> to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <returns>A <see cref="GroupShape"/> instance.</returns>
		public GroupShape AddGroupShape()
		{
			return GetRange().GroupShapes.Add();
		}

		/// <summary>
		/// Add a <see cref="GroupShape"/> of specified width and height to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns>A <see cref="GroupShape"/> instance.</returns>
		public GroupShape AddGroupShape(float width, float height)
		{
			return GetRange().GroupShapes.Add(width, height);
		}

		/// <summary>
		/// Add a <see cref="Shape"/> to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape()
		{
			return GetRange().Shapes.Add();
		}

		/// <summary>
		/// Add a <see cref="Shape"/> of specified width, height and text to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape(float width, float height, string text = null)
		{
			return GetRange().Shapes.Add(width, height, text);
		}

		/// <summary>
		/// Add a <see cref="Shape"/> of specified width and height to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape(float width, float height, string text, GeometryType type)
		{
			return GetRange().Shapes.Insert(width, height, text, type, InsertLocation.End);
		}

		/// <summary>
		/// Add a <see cref="Shape"/> of specified width and height to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <param name="width">Width of the shape, in points.</param>
		/// <param name="height">Height of the shape, in points.</param>
		/// <returns>A <see cref="Shape"/> instance.</returns>
		public Shape AddShape(float width, float height, GeometryType type)
		{
			return GetRange().Shapes.Add(width, height, type);
		}

		/// <summary>
		/// Add an empty <see cref="Picture"/> to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <returns>A <see cref="Picture"/> instance.</returns>
		public Picture AddPicture()
		{
			return GetRange().Pictures.Add();
		}

		/// <summary>
		/// Adds a <see cref="Picture"/> with raw image bytes to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <param name="imageBytes">Image bytes.</param>
		/// <param name="contentType">Content type, for example "image/jpeg", "image/png", etc. See <see cref="Document.SupportsImageContentType"/>.</param>
		/// <returns>A <see cref="Picture"/> object.</returns>
		public Picture AddPicture(byte[] imageBytes, string contentType)
		{
			return GetRange().Pictures.Add(imageBytes, contentType);
		}

		/// <summary>
		/// Adds <see cref="Picture"/> with image to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <returns>A <see cref="Picture"/> object.</returns>
		public Picture AddPicture(GrapeCity.Documents.Drawing.Image image)
		{
			return GetRange().Pictures.Add(image);
		}

		/// <summary>
		/// Adds <see cref="Picture"/> with raw image bytes to the end of this <see cref="GroupShape"/>.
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
		/// Adds an <see cref="InkShape"/> with the specified content to the end of this <see cref="GroupShape"/>.
		/// </summary>
		/// <param name="content">Content of the shape.</param>
		/// <returns>An <see cref="InkShape"/> object.</returns>
		public InkShape AddInkShape(XmlDocument content)
		{
			return GetRange().InkShapes.Add(content);
		}

		/// <summary>
		/// Adds an <see cref="InkShape"/> with the specified content to the end of this <see cref="GroupShape"/>.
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

		bool IShapeFormatBase.IsVisible => HasFormatting(nameof(FillFormat));
		bool IShapeFormatBase.IsLocked => HasFormatting(nameof(ShapeEffects));

		int ISchemeIndexed.Level { get => level; set => level = value; }

		internal override ContentKind ContentKind => ContentKind.al;

		/// <summary>
		/// The fill store and the fill mode are copied before any image is copied. An image fill is
		/// duplicated only when the source owns it (mode a) and its type is Image.
		/// </summary>
		internal override ContentObject Clone(Body body)
		{
			var ns = new GroupShape(body);

			ns.Copying = true;

			((IFormattingSource2)this).CopyDirectFormattingTo(ns);

			Fill.Store.CopyDirectFormattingTo(ns.Fill.Store);

			ns.Fill.FillLevel = Fill.FillLevel;

			if (Fill.HasImageFill && Fill.FillLevel == ThemeDefaults.a && Fill.Type == FillType.Image)
			{
				ns.Fill.SetImageFill(Fill.ImageFill);
			}

			ns.Copying = false;

			ns.RefreshFormatting(false);
			
			return ns;
		}

		internal AdjustValueCollection NonVisualGroupDrawingShapePropsExtensionList
		{
			get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "NonVisualGroupDrawingShapePropsExtensionList");
			set => formatting.SetPropertyFormatting(value, "NonVisualGroupDrawingShapePropsExtensionList");
		}

		internal AdjustValueCollection GroupShapeLocks
		{
			get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "GroupShapeLocks");
			set => formatting.SetPropertyFormatting(value, "GroupShapeLocks");
		}

		internal AdjustValueCollection OfficeArtExtensionList
		{
			get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "OfficeArtExtensionList");
			set => formatting.SetPropertyFormatting(value, "OfficeArtExtensionList");
		}

		/// <summary>
		/// The explicit Transform member reads and writes the "ShapePropertiesExtensionList" key.
		/// </summary>
		AdjustValueCollection IShapeEffectsFormat.Transform
		{
			get => formatting.GetPropertyFormatting<AdjustValueCollection>(null, "ShapePropertiesExtensionList");
			set => formatting.SetPropertyFormatting(value, "ShapePropertiesExtensionList");
		}
	}
}
