/*
 * Represents an SVG image element whose reference points at either a bitmap or another SVG
 * document, and places it in a rectangle. A single attribute table, built by the static
 * constructor, drives attribute reading and initialisation. Typed properties read and write those
 * attributes, and internal Get* methods supply a default when an attribute is missing.
 * RenderImagePath reports the image's area to a bounding-box calculator, and RenderImage draws it.
 * Both resolve Href, take the viewport from the bitmap size or the SVG's intrinsic pixel size,
 * size the box with ComputeWidth and ComputeHeight, optionally clip it, and fit it with
 * FitAspectRatio, all inside a PushState/PopState pair.
 */
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Svg
{
	/// <summary>
	/// This class implements <c>image</c> element. 
	/// </summary>
	internal class SvgImageElement : SvgGraphicsElement
	{
		/// <summary>
		/// Attribute factory table keyed by string and shared by every instance; it is filled once
		/// in the static constructor from CreateAttributes and used by both ReadAttributes and
		/// InitializeAttributes.
		/// </summary>
		private static readonly Dictionary<string, Func<SvgAttribute>> xmlAttributes;
		public const string SvgName = "image";

		static SvgImageElement()
		{
			xmlAttributes = CreateAttributes();
		}

		internal override void ReadAttributes(XmlReader reader, GcSvgDocument doc)
		{
			ReadXmlAttributes(reader, doc, xmlAttributes);
		}

		internal override void InitializeAttributes()
		{
			DoWriteXmlAttributes(xmlAttributes);
		}

		internal override SvgElement Clone()
		{
			return CloneTo(new SvgImageElement());
		}

		public SvgImageElement()
			: base(SvgElementType.Image)
		{
		}

		public override string ElementName => SvgName;

		/// <summary>
		/// Starts from the graphics-element table and adds both href forms, PreserveAspectRatio,
		/// position, size and min/max size entries. The new modifier hides the base method, so the
		/// static constructor receives the extended table.
		/// </summary>
		internal new static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
		{
			var atts = SvgGraphicsElement.CreateAttributes();
			Init(atts, SvgAttributeType.Href);
			Init(atts, SvgAttributeType.XLinkHref);
			Init(atts, SvgAttributeType.PreserveAspectRatio);
			Init(atts, SvgAttributeType.X);
			Init(atts, SvgAttributeType.Y);
			Init(atts, SvgAttributeType.Width);
			Init(atts, SvgAttributeType.Height);
			Init(atts, SvgAttributeType.MinWidth);
			Init(atts, SvgAttributeType.MaxWidth);
			Init(atts, SvgAttributeType.MinHeight);
			Init(atts, SvgAttributeType.MaxHeight);
			return atts;
		}

		/// <summary>
		/// The result is false only when the Overflow attribute is of the matched generic type and
		/// holds Visible; when it is absent or holds any other value, the result is true. Both
		/// render paths push a clip to the unfitted image box whenever this returns true.
		/// </summary>
		internal override bool HasVisibleOverflow()
		{
			var att = GetAttribute(SvgAttributeType.Overflow);
			if (att is PushButtonAppearanceRenderer<SvgOverflow> svgOverflowAttribute && svgOverflowAttribute.Value ==
				SvgOverflow.Visible)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets or sets reference to another element which content is used as image content.
		/// </summary>
		/// <remarks>
		/// If it is svg element, then its content is displayed as an image or as a vector graphics depending on what 
		/// renderer you use to draw the document. If it is bitmap image, then it is displayed as an image.
		/// </remarks>
		public SvgReference Href
		{
			get
			{
				// Href takes priority: XLinkHref is read only when no Href attribute exists, and
				// null is returned when neither is set.
				var att = GetAttribute(SvgAttributeType.Href);
				if (att == null)
				{
					var att1 = (SvgReferenceAttribute)GetAttribute(SvgAttributeType.XLinkHref);
					return att1?.Reference;
				}
				else
				{
					return ((SvgReferenceAttribute)att).Reference;
				}
			}
			set
			{
				// Null clears both forms, so the getter cannot fall back to a leftover XLinkHref.
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.Href);
					RemoveAttribute(SvgAttributeType.XLinkHref);
				}
				else
				{
					// An existing Href (or else XLinkHref) is updated in place so the document
					// keeps the attribute form it was read with; otherwise a plain Href is created.
					var att = (SvgReferenceAttribute)(GetAttribute(SvgAttributeType.Href) ?? GetAttribute(SvgAttributeType.XLinkHref));
					if (att == null)
					{
						var att1 = (SvgReferenceAttribute)CreateAttribute(SvgAttributeType.Href);
						att1.Reference = value;
					}
					else
					{
						att.Reference = value;
					}
				}

				// Runs on both branches, so removal is reported as a change just like assignment.
				OnChange();
			}
		}

		/// <summary>
		/// Gets or sets <c>PreserveAspectRatio</c> automatically.
		/// </summary>
		public SvgPreserveAspectRatio? PreserveAspectRatio
		{
			get
			{
				return ((SvgPreserveAspectRatioAttribute)GetAttribute(SvgAttributeType.PreserveAspectRatio))?.AspectRatio;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.PreserveAspectRatio);
				}
				else
				{
					var att = (SvgPreserveAspectRatioAttribute)CreateAttribute(SvgAttributeType.PreserveAspectRatio);
					att.AspectRatio = (SvgPreserveAspectRatio)value;
				}

				OnChange();
			}
		}

		/// <summary>
		/// Unlike the property, which returns null when the attribute is missing, this falls back
		/// to SvgPreserveAspectRatio.Default.
		/// </summary>
		internal SvgPreserveAspectRatio GetPreserveAspectRatio()
		{
			var att = GetAttribute(SvgAttributeType.PreserveAspectRatio);
			if (att is SvgPreserveAspectRatioAttribute svgPreserveAspectRatioAttribute)
			{
				return svgPreserveAspectRatioAttribute.AspectRatio;
			}
			else
			{
				return SvgPreserveAspectRatio.Default;
			}
		}

		/// <summary>
		/// Gets or sets <c>X</c> automatically.
		/// </summary>
		public SvgLength? X
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.X))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.X);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.X);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		/// <summary>
		/// A missing X, like a missing Y below, means zero, so the image is placed at the current
		/// user-space origin.
		/// </summary>
		internal SvgLength GetX()
		{
			var att = GetAttribute(SvgAttributeType.X);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Zero;
			}
		}

		/// <summary>
		/// Gets or sets <c>Y</c> automatically.
		/// </summary>
		public SvgLength? Y
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.Y))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.Y);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.Y);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		internal SvgLength GetY()
		{
			var att = GetAttribute(SvgAttributeType.Y);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Zero;
			}
		}

		/// <summary>
		/// Gets or sets <c>Width</c> automatically.
		/// </summary>
		public SvgLength? Width
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.Width))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.Width);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.Width);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		/// <summary>
		/// Auto makes ComputeWidth keep the intrinsic width rather than a specified one; GetHeight
		/// does the same for ComputeHeight.
		/// </summary>
		internal SvgLength GetWidth()
		{
			var att = GetAttribute(SvgAttributeType.Width);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Auto;
			}
		}

		/// <summary>
		/// Gets or sets <c>Height</c> automatically.
		/// </summary>
		public SvgLength? Height
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.Height))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.Height);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.Height);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		internal SvgLength GetHeight()
		{
			var att = GetAttribute(SvgAttributeType.Height);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Auto;
			}
		}

		/// <summary>
		/// Gets or sets <c>MinWidth</c> automatically.
		/// </summary>
		public SvgLength? MinWidth
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MinWidth))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.MinWidth);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.MinWidth);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		/// <summary>
		/// Defaults to zero, so this lower bound only changes a width that is negative unless a
		/// minimum is specified; GetMinHeight behaves the same way.
		/// </summary>
		internal SvgLength GetMinWidth()
		{
			var att = GetAttribute(SvgAttributeType.MinWidth);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Zero;
			}
		}

		/// <summary>
		/// Gets or sets <c>MaxWidth</c> automatically.
		/// </summary>
		public SvgLength? MaxWidth
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MaxWidth))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.MaxWidth);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.MaxWidth);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		/// <summary>
		/// Auto means there is no upper cap, and ComputeWidth skips the max check; GetMaxHeight
		/// does the same for heights.
		/// </summary>
		internal SvgLength GetMaxWidth()
		{
			var att = GetAttribute(SvgAttributeType.MaxWidth);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Auto;
			}
		}

		/// <summary>
		/// Gets or sets <c>MinHeight</c> automatically.
		/// </summary>
		public SvgLength? MinHeight
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MinHeight))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.MinHeight);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.MinHeight);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		internal SvgLength GetMinHeight()
		{
			var att = GetAttribute(SvgAttributeType.MinHeight);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Zero;
			}
		}

		/// <summary>
		/// Gets or sets <c>MaxHeight</c> automatically.
		/// </summary>
		public SvgLength? MaxHeight
		{
			get
			{
				return ((SvgLengthAttribute)GetAttribute(SvgAttributeType.MaxHeight))?.Length;
			}
			set
			{
				if (value == null)
				{
					RemoveAttribute(SvgAttributeType.MaxHeight);
				}
				else
				{
					var att = (SvgLengthAttribute)CreateAttribute(SvgAttributeType.MaxHeight);
					att.Length = (SvgLength)value;
				}

				OnChange();
			}
		}

		internal SvgLength GetMaxHeight()
		{
			var att = GetAttribute(SvgAttributeType.MaxHeight);
			if (att is SvgLengthAttribute svgLengthAttribute)
			{
				return svgLengthAttribute.Length;
			}
			else
			{
				return SvgLength.Auto;
			}
		}

		internal override void ApplyClipPath(SvgRenderContext args)
		{
		}

		/// <summary>
		/// Reports the image's area to a bounding-box calculator without drawing. It returns early
		/// when Href is missing or is neither a bitmap nor an SVG reference. When resetTransform is
		/// true, the transform is cleared on the calculator right after the element's own transform
		/// is applied.
		/// </summary>
		internal override void RenderImagePath(SvgBoundingBoxCalculator args, bool resetTransform)
		{
			var svgReference = this.Href;

			if (svgReference == null)
			{
				return;
			}

			var referenceType = svgReference.ReferenceType;

			if (referenceType != SvgReferenceType.Bitmap && referenceType != SvgReferenceType.Svg)
			{
				return;
			}

			args.PushState();
			this.ApplyGraphicsState(args);
			this.ApplyTransform(args);
			if (resetTransform)
			{
				args.ResetTransform();
			}

			// -1 marks an unknown intrinsic size, which remains when an SVG reference reports an
			// empty intrinsic size; validBounds then stays false, so no aspect-ratio fit is
			// attempted with these values.
			float viewPortWidth = -1;
			float viewPortHeight = -1;

			bool validBounds = false;

			if (referenceType == SvgReferenceType.Bitmap)
			{
				var bitmap = svgReference.Bitmap;
				viewPortWidth = bitmap.Width;
				viewPortHeight = bitmap.Height;
				validBounds = true;
			}
			else
			{
				var size = svgReference.Svg.GetIntrinsicSize(SvgLengthUnits.Pixels);
				if (!size.IsEmpty)
				{
					viewPortWidth = size.Width;
					viewPortHeight = size.Height;
					validBounds = true;
				}
			}

			// image width, height with intrinsic size taken into account
			var renderWidth = ComputeWidth(args, viewPortWidth);
			var renderHeight = ComputeHeight(args, viewPortHeight);

			var x = GetX().CalcPixel(args, SvgPaintType2.Horizontal);
			var y = GetY().CalcPixel(args, SvgPaintType2.Vertical);

			var renderBounds = new RectangleF(x, y, renderWidth, renderHeight);

			// The clip is pushed before FitAspectRatio runs, so it covers the x/y/width/height box
			// rather than the fitted image, and a slice fit can extend past it.
			if (args.IncludeStroke)
			{
				// generate clipping using original size
				BeginReferenceElementClipping(args);
				if (HasVisibleOverflow())
				{
					args.PushClip(renderBounds);
				}

				EndReferenceElementClipping(args);
			}

			// get PreserveAspectRatio value 
			var par = GetPreserveAspectRatio();
			if (par.Align != SvgAspectRatioAlign.None && validBounds)
			{
				renderBounds = FitAspectRatio(renderBounds, par, viewPortWidth, viewPortHeight);
			}

			// A bitmap contributes a plain rectangle path, while an SVG reference measures itself
			// inside the fitted rectangle.
			if (referenceType == SvgReferenceType.Bitmap)
			{
				args.AddPath(new GraphicsPath(new RectangularFigure(renderBounds)));
			}
			else
			{
				svgReference.Svg.PrepareMeasureRect(args, renderBounds);
			}

			args.PopState();
		}

		/// <summary>
		/// Draws the referenced bitmap or SVG. Invisible elements and unusable references return
		/// before any state is pushed, so the PopState at the end pairs only with the PushState
		/// below.
		/// </summary>
		internal override void RenderImage(SvgRenderContext2 args)
		{
			if (!IsVisible())
			{
				return;
			}

			var svgReference = this.Href;

			if (svgReference == null)
			{
				return;
			}

			var referenceType = svgReference.ReferenceType;

			if (referenceType != SvgReferenceType.Bitmap && referenceType != SvgReferenceType.Svg)
			{
				return;
			}

			args.PushState(this);
			this.ApplyGraphicsState(args);
			this.ApplyTransform(args);

			SvgBoundingBoxCalculator layerBounds = null;
			float viewPortWidth = -1;
			float viewPortHeight = -1;
			float alpha = 0;

			bool validBounds = false;
			bool clipsToBounds = HasVisibleOverflow();
			bool skip = false;
			bool needsLayer = false;

			if (referenceType == SvgReferenceType.Bitmap)
			{
				// Bitmap opacity is applied through DrawImage's alpha argument: values below
				// 0.0001 skip drawing, and values above 1 are clamped, so 1.5 becomes 1. SVG
				// references get their alpha from GetTransparencyLayer instead.
				alpha = GetOpacity();
				if (alpha < 0.0001f)
				{
					skip = true;
				}
				else if (1f < alpha)
				{
					alpha = 1f;
				}

				var bitmap = svgReference.Bitmap;
				viewPortWidth = bitmap.Width;
				viewPortHeight = bitmap.Height;
				validBounds = true;
			}
			else
			{
				var size = svgReference.Svg.GetIntrinsicSize(SvgLengthUnits.Pixels);
				if (!size.IsEmpty)
				{
					viewPortWidth = size.Width;
					viewPortHeight = size.Height;
					validBounds = true;
				}
			}

			if (!skip)
			{
				// get PreserveAspectRatio value 
				var par = GetPreserveAspectRatio();

				// image width, height with intrinsic size taken into account
				var renderWidth = ComputeWidth(args, viewPortWidth);
				var renderHeight = ComputeHeight(args, viewPortHeight);

				// A near-zero width or height is still drawn only when the box does not clip, an
				// alignment other than None is set, and the intrinsic size is known; if any of
				// these fails, drawing is skipped.
				if (renderWidth < 0.0001f || renderHeight < 0.0001f)
				{
					if (clipsToBounds || par.Align == SvgAspectRatioAlign.None || !validBounds)
					{
						skip = true;
					}
				}

				// For bitmaps GetTransparencyLayer is never called, so needsLayer stays false; for
				// SVG references, a false return skips drawing altogether.
				if (!skip && (referenceType == SvgReferenceType.Bitmap ||
					GetTransparencyLayer(args, out needsLayer, out layerBounds, out alpha)))
				{
					var graphics = args.Graphics;
					if (needsLayer)
					{
						graphics.PushTransparencyLayer(layerBounds.Bounds, alpha);
					}

					// Scopes open in this order: reference clipping begins, the unfitted box clip
					// is pushed, then the reference clipping end scope opens. All three are
					// disposed in reverse after drawing.
					var referenceClipping = BeginReferenceElementClipping(args);

					var x = GetX().CalcPixel(args, SvgPaintType2.Horizontal);
					var y = GetY().CalcPixel(args, SvgPaintType2.Vertical);

					var renderBounds = new RectangleF(x, y, renderWidth, renderHeight);

					IDisposable clipScope = null;
					if (clipsToBounds)
					{
						clipScope = args.PushClip(renderBounds);
					}

					var referenceClippingEnd = EndReferenceElementClipping(args);

					if (par.Align != SvgAspectRatioAlign.None && validBounds)
					{
						renderBounds = FitAspectRatio(renderBounds, par, viewPortWidth, viewPortHeight);
					}

					if (referenceType == SvgReferenceType.Bitmap)
					{
						if (graphics is GcBitmapGraphics bitmapGraphics)
						{
							var renderer = bitmapGraphics.Renderer;
							if (renderer != null)
							{
								// The renderer's interpolation mode is saved and then set from the
								// image-rendering value: Auto maps to linear, OptimizeQuality to
								// cubic and OptimizeSpeed to nearest neighbour, while any other
								// value leaves it unchanged. It is restored after DrawImage so
								// later drawing is unaffected.
								var interpolationMode = renderer.InterpolationMode;
								switch (GetImageRendering())
								{
									case SvgImageRendering.Auto:
										renderer.InterpolationMode = InterpolationMode.Linear;
										break;
									case SvgImageRendering.OptimizeQuality:
										renderer.InterpolationMode = InterpolationMode.Cubic;
										break;
									case SvgImageRendering.OptimizeSpeed:
										renderer.InterpolationMode = InterpolationMode.NearestNeighbor;
										break;
								}

								// StretchImage fills renderBounds exactly, because aspect-ratio
								// handling has already been done by FitAspectRatio.
								bitmapGraphics.DrawImage(svgReference.Bitmap, renderBounds, null, ImageAlign.StretchImage, alpha);
								renderer.InterpolationMode = interpolationMode;
							}
						}
						else
						{
							graphics.DrawImage(svgReference.Bitmap, renderBounds, null, ImageAlign.StretchImage, alpha);
						}
					}
					else
					{
						svgReference.Svg.RenderToGraphicsRect(graphics, renderBounds);
					}

					// Disposed in reverse order of creation, so nested clip scopes unwind
					// innermost first; the null-conditional calls cover scopes that were never
					// opened.
					referenceClippingEnd?.Dispose();
					clipScope?.Dispose();
					referenceClipping?.Dispose();

					if (needsLayer)
					{
						graphics.PopTransparencyLayer();
					}
				}
			}

			args.PopState();
		}

		/// <summary>
		/// Returns the intrinsic width unless Width is specified. A specified width is capped by
		/// MaxWidth when that is not Auto and then raised to MinWidth, so the minimum wins on
		/// conflict. For example, width 200, max 150 and min 160 give 150, then 160.
		/// </summary>
		internal float ComputeWidth(ISvgElement args, float imageNormalWidth)
		{
			var width = imageNormalWidth;
			var wAtt = GetWidth();
			if (wAtt.Units != SvgLengthUnits.Auto)
			{
				width = wAtt.CalcPixel(args, SvgPaintType2.Horizontal);

				var maxW = GetMaxWidth();
				if (maxW.Units != SvgLengthUnits.Auto)
				{
					var maxWidth = maxW.CalcPixel(args, SvgPaintType2.Horizontal);
					if (width > maxWidth)
					{
						width = maxWidth;
					}
				}

				var minW = GetMinWidth().CalcPixel(args, SvgPaintType2.Horizontal);
				if (width < minW)
				{
					width = minW;
				}
			}

			return width;
		}

		/// <summary>
		/// Applies the ComputeWidth rules on the vertical axis: the intrinsic height when Height is
		/// Auto, otherwise the specified height capped by MaxHeight and then raised to MinHeight.
		/// </summary>
		internal float ComputeHeight(ISvgElement args, float imageNormalHeight)
		{
			var height = imageNormalHeight;
			var hAtt = GetHeight();
			if (hAtt.Units != SvgLengthUnits.Auto)
			{
				height = hAtt.CalcPixel(args, SvgPaintType2.Vertical);

				var maxH = GetMaxHeight();
				if (maxH.Units != SvgLengthUnits.Auto)
				{
					var maxHeight = maxH.CalcPixel(args, SvgPaintType2.Vertical);
					if (height > maxHeight)
					{
						height = maxHeight;
					}
				}

				var minHeight = GetMinHeight().CalcPixel(args, SvgPaintType2.Vertical);
				if (height < minHeight)
				{
					height = minHeight;
				}
			}

			return height;
		}

		/// <summary>
		/// Scales an image of the given width and height into viewBox. Meet takes the smaller scale
		/// factor so the image fits inside, and any other mode takes the larger so it covers the
		/// box. Mid or max alignment then shifts the origin by half or all of the leftover space.
		/// Example: box 0,0,200,100 with a 400×400 image gives scales 0.5 and 0.25. Meet uses 0.25,
		/// and xMid adds (200−100)×0.5, giving 50,0,100,100. Slice uses 0.5, and yMid adds
		/// (100−200)×0.5, giving 0,−50,200,200.
		/// </summary>
		internal RectangleF FitAspectRatio(RectangleF viewBox, SvgPreserveAspectRatio par, float width, float height)
		{
			var x = viewBox.X;
			var y = viewBox.Y;
			var w = viewBox.Width;
			var h = viewBox.Height;

			var scaleX = w / width;
			var scaleY = h / height;

			if (par.MeetOrSlice == SvgMeetOrSlice.Meet)
			{
				if (scaleX > scaleY)
				{
					scaleX = scaleY;
				}
				else
				{
					scaleY = scaleX;
				}
			}
			else
			{
				if (scaleX > scaleY)
				{
					scaleY = scaleX;
				}
				else
				{
					scaleX = scaleY;
				}
			}

			// An alignment that is neither mid nor max leaves x at the box's left edge; the same
			// applies to y at the top edge below.
			if (par.IsXMidAligned())
			{
				x += (w - width * scaleX) * .5f;
			}
			else if (par.IsXMaxAligned())
			{
				x += (w - width * scaleX);
			}

			if (par.IsYMidAligned())
			{
				y += (h - height * scaleY) * .5f;
			}
			else if (par.IsYMaxAligned())
			{
				y += (h - height * scaleY);
			}

			return new RectangleF(x, y, width * scaleX, height * scaleY);
		}
	}
}
