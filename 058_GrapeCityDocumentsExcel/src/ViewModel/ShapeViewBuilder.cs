/*
 * Turns a shape's computed geometry into a FreeformScaler view object when layout runs.
 * OnUpdateLayout clones the geometry's paths and shifts them by the origin, copies line and fill,
 * attaches a picture image as EndHead and a text group as StartHead, and then publishes the result
 * as Content. Geometry coordinates arrive in EMU and are converted to points relative to the
 * origin rectangle, while path commands stay in EMU. AddText sets the body style and alignment,
 * computes the text rectangle, and then adds one TextLine per paragraph.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Numerics;
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
	internal class ShapeViewBuilder : ViewModelItem
	{
		private readonly ShapeBase shape;
		private readonly ShapeGeometry geometry;
		/// <summary>
		/// Shape rectangle in points: ApplyTextBounds adds point insets to it, and mirroring uses
		/// its width.
		/// </summary>
		private DoubleRect bounds;

		/// <summary>
		/// Reference rectangle in points; every converted coordinate is made relative to its X and
		/// Y.
		/// </summary>
		private DoubleRect origin;

		private readonly ChartModel model;

		private readonly PageSettings pageSettings;

		/// <summary>
		/// The constructor replaces this empty dictionary with the geometry's own instance, so
		/// ResolveGuide reads the geometry's guides directly.
		/// </summary>
		private readonly Dictionary<string, double> guides = new Dictionary<string, double>();

		/// <summary>
		/// Only stores references, and all work waits for OnUpdateLayout; shapeGeometry must be
		/// non-null because its members are read here.
		/// </summary>
		public ShapeViewBuilder(ShapeGeometry shapeGeometry, DoubleRect shapeBounds, DoubleRect originBounds, PageSettings settings)
		{
			geometry = shapeGeometry;
			shape = shapeGeometry.Shape;
			bounds = shapeBounds;
			origin = originBounds;
			model = shapeGeometry.Geometry;
			guides = shapeGeometry.Guides;
			pageSettings = settings;
		}

		/// <summary>
		/// Rebuilds the whole view on each layout; Content is assigned only at the end, after every
		/// part is filled in.
		/// </summary>
		protected override void OnUpdateLayout()
		{
			FreeformScaler obj = new FreeformScaler
			{
				Host = bounds,
				Rotation = geometry.TotalLength
			};
			// Paths are cloned first because OffsetPaths edits commands in place; shifting
			// geometry.Paths directly would move them again on every layout.
			foreach (ShapePath path in geometry.Paths)
			{
				obj.Paths.Add(path.Clone());
			}
			// The origin is in points while path coordinates are in EMU, so OffsetPaths converts
			// the origin before subtracting it.
			OffsetPaths(obj.Paths, origin.X, origin.Y);
			obj.Line = shape.Line;
			obj.Angle = shape.Line.Weight;
			obj.Fill = shape.Fill;
			// shape.Fill must be a FillFormat here, or the cast throws.
			FillFormat fill = (FillFormat)shape.Fill;
			if (fill.Type == GrapeCity.Documents.Excel.Drawing.FillType.Picture || fill.Type == GrapeCity.Documents.Excel.Drawing.FillType.Textured)
			{
				AddPictureFill(obj, fill);
			}
			AddText(obj);
			// For connectors, and for non-primitive auto shapes whose extension has plot options,
			// the fill becomes a solid fill in the line colour and line transparency; any picture
			// head set above is kept.
			if (shape.Connector || (shape.Type == GrapeCity.Documents.Excel.Drawing.ShapeType.AutoShape && shape.AutoShapeType == GrapeCity.Documents.Excel.Drawing.AutoShapeType.ShapeTypeNotPrimitive && ((AutoShape2)shape).Extension.LayoutInfo.PlotOptions != null))
			{
				FillFormat lineFill = new FillFormat(shape, null, null, null);
				lineFill.Type = GrapeCity.Documents.Excel.Drawing.FillType.Solid;
				lineFill.Color.RGB = shape.Line.Color.RGB;
				((SolidColorFormat)lineFill.Color).Transparency = ((SolidColorFormat)shape.Line.Color).Transparency;
				obj.Fill = lineFill;
			}
			// Rotation centres arrive in EMU and are converted to origin-relative points, so a
			// centre at 150 pt with origin.X 100 gives 50. The (long) cast drops any fraction of
			// the EMU value first.
			foreach (Tuple<double, int, System.Numerics.Vector2> rotation in geometry.Rotations)
			{
				System.Numerics.Vector2 center = new System.Numerics.Vector2((float)(FormulaUtil.EmuToPoints((long)rotation.Item3.X) - origin.X), (float)(FormulaUtil.EmuToPoints((long)rotation.Item3.Y) - origin.Y));
				obj.Handles.Add(new Tuple<double, int, System.Numerics.Vector2>(rotation.Item1, rotation.Item2, center));
			}
			// The hyperlink address becomes the view's name only when a hyperlink exists.
			if (shape.Hyperlink != null)
			{
				obj.Name = shape.Hyperlink.Address;
			}
			Content = obj;
		}

		/// <summary>
		/// Builds the ImageShape for picture and texture fills and stores it as EndHead; EMF and
		/// WMF pictures get no image at all.
		/// </summary>
		private void AddPictureFill(FreeformScaler scaler, FillFormat fill)
		{
			PictureFormat picture = fill.PictureFill;
			if (picture.Type == GrapeCity.Documents.Excel.Drawing.ImageType.EMF || picture.Type == GrapeCity.Documents.Excel.Drawing.ImageType.WMF)
			{
				return;
			}
			// The position is the host corner moved by the crop offsets, while width and height
			// hold the crop ratios rather than sizes.
			double x = scaler.Host.X + picture.GetCropOffsetX();
			double y = scaler.Host.Y + picture.GetCropOffsetY();
			double width = picture.GetCropWidthRatio();
			double height = picture.GetCropHeightRatio();
			DoubleRect value = new DoubleRect(x, y, width, height);
			DoubleRect host = scaler.Host;
			// Anchor and outline are the host rectangle, and IsFilled is set when the page prints
			// in black and white or the picture colour type is grayscale or black and white.
			ImageShape item = new ImageShape(value)
			{
				Anchor = host,
				Outline = host,
				IsFilled = (pageSettings.BlackAndWhite || picture.ColorType == GrapeCity.Documents.Excel.Drawing.PictureColorType.Grayscale || picture.ColorType == GrapeCity.Documents.Excel.Drawing.PictureColorType.BlackAndWhite),
				ImageData = picture.ImageData,
				Opacity = fill.Transparency,
				Angle = scaler.Rotation,
				IsTiled = picture.TextureTiled,
				TextureAlign = fill.TextureAlignment,
				ScaleX = fill.TextureHorizontalScale,
				ScaleY = fill.TextureVerticalScale,
				OffsetX = fill.TextureOffsetX,
				OffsetY = fill.TextureOffsetY,
				ImageKind = picture.PictureType
			};
			// CollectRotations gathers rotation and flip entries, relative to the origin, for this
			// shape and each of its ancestors.
			List<Tuple<double, int, System.Numerics.Vector2>> list = new List<Tuple<double, int, System.Numerics.Vector2>>();
			CollectRotations(list, shape, bounds, origin);
			item.Points = list;
			scaler.EndHead = item;
		}

		/// <summary>
		/// Adds text only when the text is not blank and the range is a body; otherwise StartHead
		/// stays unset.
		/// </summary>
		private void AddText(FreeformScaler scaler)
		{
			if (!string.IsNullOrWhiteSpace(shape.TextFrame.TextRange.Text))
			{
				GroupShape group = new GroupShape();
				ITextRange textRange = shape.TextFrame.TextRange;
				// The container is created before the type check, so it is built even when no
				// group is attached.
				ShapeContainer container = ((TextBody)textRange).Create(shape.OwnerWorksheet.Workbook, true);
				if (textRange.Type == GrapeCity.Documents.Excel.Drawing.TextRangeType.Body)
				{
					// Centres are converted as in OnUpdateLayout. ApplyTextBounds reads these
					// Points later, so they must be filled first.
					foreach (Tuple<double, int, System.Numerics.Vector2> rotation in geometry.Rotations)
					{
						System.Numerics.Vector2 center = new System.Numerics.Vector2((float)(FormulaUtil.EmuToPoints((long)rotation.Item3.X) - origin.X), (float)(FormulaUtil.EmuToPoints((long)rotation.Item3.Y) - origin.Y));
						group.Points.Add(new Tuple<double, int, System.Numerics.Vector2>(rotation.Item1, rotation.Item2, center));
					}
					// Each transform keeps its first value. Its position becomes origin-relative
					// points, while its size is only converted because an extent does not move
					// with the origin.
					foreach (Tuple<double, System.Numerics.Vector2, System.Numerics.Vector2> transform in geometry.Transforms)
					{
						System.Numerics.Vector2 position = new System.Numerics.Vector2((float)(FormulaUtil.EmuToPoints((long)transform.Item2.X) - origin.X), (float)(FormulaUtil.EmuToPoints((long)transform.Item2.Y) - origin.Y));
						System.Numerics.Vector2 size = new System.Numerics.Vector2((float)FormulaUtil.EmuToPoints((long)transform.Item3.X), (float)FormulaUtil.EmuToPoints((long)transform.Item3.Y));
						group.Curves.Add(new Tuple<double, System.Numerics.Vector2, System.Numerics.Vector2>(transform.Item1, position, size));
					}
					((FontFormat)textRange.Font).Parent = shape.StyleReference.FontFormat;
					// The font's Parent is linked to the style reference font before Create runs.
					// Defaults then fill the unset parts, and the text's fill transparency is
					// applied to the colour.
					FontStyle2 bodyStyle = ((IConverter<FontStyle2>)(FontFormat)textRange.Font).Create(null, true);
					bodyStyle.ApplyDefaults();
					bodyStyle.Color = ApplyTransparency(bodyStyle.Color, ((FontFormat)textRange.Font).FillFormat.Transparency);
					// The body format starts with only the font part applied; ApplyBodyAlignment
					// then sets the alignment and its flags.
					CellFormat3 format = new CellFormat3();
					format.Font = bodyStyle;
					format.AppliedFlags = StyleParts.Font;
					ApplyBodyAlignment(container, format);
					// This same settings object is handed to every TextRun in AddParagraphs.
					PathSettings settings = new PathSettings();
					settings.Style = format;
					group.Settings = settings;
					// Order matters: the bounds use the group.Points filled above, and the
					// paragraphs come last so the group is complete before it becomes StartHead.
					ApplyTextBounds(group, container);
					AddParagraphs(group, textRange, container, settings);
					scaler.StartHead = group;
				}
			}
		}

		/// <summary>
		/// Emits one TextLine per paragraph entry of the body. Non-paragraph entries are skipped
		/// but still advance i, which also indexes container.Items.
		/// </summary>
		private void AddParagraphs(GroupShape group, ITextRange body, ShapeContainer container, PathSettings settings)
		{
			int count = body.Count;
			for (int i = 0; i < count; i++)
			{
				ITextRange paragraph = body[i];
				if (paragraph.Type != GrapeCity.Documents.Excel.Drawing.TextRangeType.Paragraph)
				{
					continue;
				}
				TextLine line = new TextLine();
				// The run holds the paragraph's font, alignment, width, scale and height, and it
				// starts the line.
				TextRun run = new TextRun(settings);
				ApplyParagraphFormat(container, count, i, paragraph, run);
				line.Start = run;
				int runCount = paragraph.Runs.Count;
				for (int j = 0; j < runCount; j++)
				{
					ITextRange textRun = paragraph.Runs[j];
					// Only real runs with non-empty text become spans; all other entries are
					// ignored.
					if (textRun.Type == GrapeCity.Documents.Excel.Drawing.TextRangeType.Run && !string.IsNullOrEmpty(textRun.Text))
					{
						TextSpan span = new TextSpan();
						CharacterFormat charFormat = new CharacterFormat(run);
						FontStyle2 runStyle = ((IConverter<FontStyle2>)(FontFormat)textRun.Font).Create(null, true);
						// If the run colour is automatic, it takes the style reference font
						// colour. If that is automatic too, it falls back to Color2.d(255, 0, 0,
						// 0) as an RGB value.
						if (runStyle.Color.Kind == ColorKind.Auto)
						{
							runStyle.Color = ((IConverter<FontStyle2>)shape.StyleReference.FontFormat).Create(null, true).Color;
						}
						if (runStyle.Color.Kind == ColorKind.Auto)
						{
							runStyle.Color.Flags = ColorParts.All;
							runStyle.Flags |= FontParts.Color;
							runStyle.Color.Value = Color2.d(255, 0, 0, 0).fl;
							runStyle.Color.Kind = ColorKind.RGB;
						}
						else
						{
							// In both branches the colour is flagged as fully applied.
							runStyle.Color.Flags = ColorParts.All;
							runStyle.Flags |= FontParts.Color;
						}
						runStyle.Color = ApplyTransparency(runStyle.Color, ((FontFormat)textRun.Font).FillFormat.Transparency);
						// These font parts are flagged as applied on every span, whatever the run
						// itself sets.
						runStyle.Flags |= (FontParts.Size | FontParts.Name | FontParts.Scheme | FontParts.Bold | FontParts.Italic | FontParts.Underline | FontParts.Strike);
						charFormat.CharFormat = runStyle;
						span.Format = charFormat;
						span.Text = textRun.Text;
						line.Runs.Add(span);
					}
				}
				// A paragraph with no runs still gets a line-break span when its container item
				// has a secondary layer, so the line is not empty. The span uses the
				// end-of-paragraph font when one exists, with defaults applied.
				if (runCount == 0 && container.Items[i].SecondaryLayer != null)
				{
					TextSpan endSpan = new TextSpan();
					CharacterFormat endFormat = new CharacterFormat(run);
					IFontFormat endFont = ((TextParagraph)paragraph).EndFontFormat;
					if (endFont != null)
					{
						FontStyle2 endStyle = ((IConverter<FontStyle2>)(FontFormat)endFont).Create(null, true);
						endStyle.ApplyDefaults();
						endFormat.CharFormat = endStyle;
					}
					endSpan.Format = endFormat;
					endSpan.Text = "\r\n";
					line.Runs.Add(endSpan);
				}
				// The line is added even when no span was added to it.
				group.Figures.Add(line);
			}
		}

		/// <summary>
		/// The font is always set on the run. Alignment, width, scale and height are set only when
		/// the container has exactly one item per body entry, because index addresses both.
		/// </summary>
		private void ApplyParagraphFormat(ShapeContainer container, int paragraphCount, int index, ITextRange paragraph, TextRun run)
		{
			FontStyle2 style = ((IConverter<FontStyle2>)(FontFormat)paragraph.Font).Create(null, true);
			style.ApplyDefaults();
			style.Color = ApplyTransparency(style.Color, ((FontFormat)paragraph.Font).FillFormat.Transparency);
			run.Font = style;
			if (container == null || container.Items.Count != paragraphCount)
			{
				return;
			}
			CellAlignment2 alignment = new CellAlignment2();
			// For vertical text (a direction other than Horizontal2), the paragraph alignment maps
			// to vertical alignment, with Right becoming Bottom and left or unknown becoming Top.
			// Otherwise it maps to horizontal alignment, with Left as the default.
			if (container.Shape.HorizontalAlignment.HasValue && container.Shape.HorizontalAlignment.Value != TextDirection2.Horizontal2)
			{
				if (container.Items[index].PrimaryLayer.Kind.HasValue)
				{
					switch (container.Items[index].PrimaryLayer.Kind.Value)
					{
					case ParagraphAlignment2.Center2:
						alignment.VerticalAlign = VerticalAlignment.Center;
						break;
					case ParagraphAlignment2.Right2:
						alignment.VerticalAlign = VerticalAlignment.Bottom;
						break;
					case ParagraphAlignment2.Distributed2:
						alignment.VerticalAlign = VerticalAlignment.Distributed;
						break;
					case ParagraphAlignment2.Justify2:
						alignment.VerticalAlign = VerticalAlignment.Justify;
						break;
					default:
						alignment.VerticalAlign = VerticalAlignment.Top;
						break;
					}
				}
				else
				{
					alignment.VerticalAlign = VerticalAlignment.Top;
				}
				alignment.AppliedFlags = CellAlignmentParts.VAlignment;
			}
			else
			{
				if (container.Items[index].PrimaryLayer.Kind.HasValue)
				{
					switch (container.Items[index].PrimaryLayer.Kind.Value)
					{
					case ParagraphAlignment2.Center2:
						alignment.HorizontalAlign = HorizontalAlignment.Center;
						break;
					case ParagraphAlignment2.Right2:
						alignment.HorizontalAlign = HorizontalAlignment.Right;
						break;
					case ParagraphAlignment2.Distributed2:
						alignment.HorizontalAlign = HorizontalAlignment.Distributed;
						break;
					case ParagraphAlignment2.Justify2:
						alignment.HorizontalAlign = HorizontalAlignment.Justify;
						break;
					default:
						alignment.HorizontalAlign = HorizontalAlignment.Left;
						break;
					}
				}
				else
				{
					alignment.HorizontalAlign = HorizontalAlignment.Left;
				}
				alignment.AppliedFlags = CellAlignmentParts.HAlignment;
			}
			run.Paint = alignment;
			// Width accumulates. A secondary payload other than 100000 adds payload/100000*6;
			// otherwise a secondary index adds Index/100, except on the first paragraph. A primary
			// payload other than 100000 adds again and also sets Scale.
			if (container.Items[index].PrimaryLayer.Secondary != null)
			{
				if (container.Items[index].PrimaryLayer.Secondary.Geometry != null && container.Items[index].PrimaryLayer.Secondary.Geometry.Payload.Value != 100000)
				{
					run.Width += container.Items[index].PrimaryLayer.Secondary.Geometry.Payload.Value / 100000 * 6;
				}
				else if (container.Items[index].PrimaryLayer.Secondary.Index != null && index != 0)
				{
					run.Width += container.Items[index].PrimaryLayer.Secondary.Index.Index / 100;
				}
			}
			if (container.Items[index].PrimaryLayer.Primary != null && container.Items[index].PrimaryLayer.Primary.Geometry != null && container.Items[index].PrimaryLayer.Primary.Geometry.Payload.Value != 100000)
			{
				run.Scale = container.Items[index].PrimaryLayer.Primary.Geometry.Payload.Value / 100000;
				run.Width += container.Items[index].PrimaryLayer.Primary.Geometry.Payload.Value / 100000 * 6;
			}
			// Height is assigned rather than added: from the tertiary payload when it differs from
			// 100000, otherwise from its index divided by 100.
			if (container.Items[index].PrimaryLayer.Tertiary != null)
			{
				if (container.Items[index].PrimaryLayer.Tertiary.Geometry != null && container.Items[index].PrimaryLayer.Tertiary.Geometry.Payload.Value != 100000)
				{
					run.Height = container.Items[index].PrimaryLayer.Tertiary.Geometry.Payload.Value / 100000 * 6;
				}
				else if (container.Items[index].PrimaryLayer.Tertiary.Index != null)
				{
					run.Height = container.Items[index].PrimaryLayer.Tertiary.Index.Index / 100;
				}
			}
		}

		/// <summary>
		/// Sets the body-wide alignment on format. With no container or no container shape it
		/// returns early, and the format keeps only its font part.
		/// </summary>
		private void ApplyBodyAlignment(ShapeContainer container, CellFormat3 format)
		{
			if (container == null || container.Shape == null)
			{
				return;
			}
			CellAlignment2 alignment = new CellAlignment2();
			// For vertical text, each direction sets a rotation and a reading order (unlisted
			// values keep the defaults), and the anchor becomes the horizontal alignment.
			if (container.Shape.HorizontalAlignment.HasValue && container.Shape.HorizontalAlignment.Value != TextDirection2.Horizontal2)
			{
				switch (container.Shape.HorizontalAlignment.Value)
				{
				case TextDirection2.eaVert:
					alignment.TextRotation = 180.0;
					alignment.TextReadingOrder = ReadingOrder.RightToLeft;
					break;
				case TextDirection2.Vertical2:
					alignment.TextRotation = 90.0;
					alignment.TextReadingOrder = ReadingOrder.RightToLeft;
					break;
				case TextDirection2.vert270:
					alignment.TextRotation = 270.0;
					alignment.TextReadingOrder = ReadingOrder.LeftToRight;
					break;
				case TextDirection2.wordArtVert:
					alignment.TextRotation = 255.0;
					alignment.TextReadingOrder = ReadingOrder.LeftToRight;
					break;
				case TextDirection2.wordArtVertRtl:
					alignment.TextRotation = 255.0;
					alignment.TextReadingOrder = ReadingOrder.RightToLeft;
					break;
				}
				if (container.Shape.Anchor.HasValue)
				{
					switch (container.Shape.Anchor.Value)
					{
					// A Bottom anchor gives Right for left-to-right order and Left otherwise. The
					// default case mirrors this, giving Left for left-to-right.
					case VerticalAnchor2.Bottom2:
						if (alignment.TextReadingOrder == ReadingOrder.LeftToRight)
						{
							alignment.HorizontalAlign = HorizontalAlignment.Right;
						}
						else
						{
							alignment.HorizontalAlign = HorizontalAlignment.Left;
						}
						break;
					case VerticalAnchor2.Center2:
						alignment.HorizontalAlign = HorizontalAlignment.Center;
						break;
					case VerticalAnchor2.Distributed2:
						alignment.HorizontalAlign = HorizontalAlignment.Distributed;
						break;
					case VerticalAnchor2.Justify2:
						alignment.HorizontalAlign = HorizontalAlignment.Justify;
						break;
					default:
						if (alignment.TextReadingOrder == ReadingOrder.LeftToRight)
						{
							alignment.HorizontalAlign = HorizontalAlignment.Left;
						}
						else
						{
							alignment.HorizontalAlign = HorizontalAlignment.Right;
						}
						break;
					}
				}
				else if (alignment.TextReadingOrder == ReadingOrder.LeftToRight)
				{
					alignment.HorizontalAlign = HorizontalAlignment.Left;
				}
				else
				{
					alignment.HorizontalAlign = HorizontalAlignment.Right;
				}
				alignment.AppliedFlags = CellAlignmentParts.HAlignment;
			}
			else
			{
				// For horizontal text, the anchor maps to vertical alignment, with Top used when
				// the anchor is absent or unknown.
				if (container.Shape.Anchor.HasValue)
				{
					switch (container.Shape.Anchor.Value)
					{
					case VerticalAnchor2.Bottom2:
						alignment.VerticalAlign = VerticalAlignment.Bottom;
						break;
					case VerticalAnchor2.Center2:
						alignment.VerticalAlign = VerticalAlignment.Center;
						break;
					case VerticalAnchor2.Justify2:
						alignment.VerticalAlign = VerticalAlignment.Justify;
						break;
					case VerticalAnchor2.Distributed2:
						alignment.VerticalAlign = VerticalAlignment.Distributed;
						break;
					default:
						alignment.VerticalAlign = VerticalAlignment.Top;
						break;
					}
				}
				else
				{
					alignment.VerticalAlign = VerticalAlignment.Top;
				}
				alignment.AppliedFlags = CellAlignmentParts.VAlignment;
				// flag stays true only when no paragraph item has its own alignment kind. In that
				// case the body also sets horizontal alignment: centred when the shape's Italic
				// value is true, left otherwise.
				bool flag = true;
				if (container.Items != null)
				{
					foreach (ShapeLayers item in container.Items)
					{
						if (item.PrimaryLayer.Kind.HasValue)
						{
							flag = false;
							break;
						}
					}
				}
				if (flag)
				{
					if (container.Shape.Italic.HasValue && container.Shape.Italic.Value)
					{
						alignment.HorizontalAlign = HorizontalAlignment.Center;
					}
					else
					{
						alignment.HorizontalAlign = HorizontalAlignment.Left;
					}
					alignment.AppliedFlags |= CellAlignmentParts.HAlignment;
				}
			}
			// Only a Capitalization of none turns wrapping off.
			if (container.Shape.Capitalization == TextWrapMode.none)
			{
				alignment.WrapText = false;
			}
			else
			{
				alignment.WrapText = true;
			}
			format.Alignment = alignment;
			format.AppliedFlags = StyleParts.Alignment;
		}

		/// <summary>
		/// Computes the group's text rectangle in points from the shape bounds, optional
		/// guide-based edges, flips and insets, and adds a clip rectangle when requested.
		/// </summary>
		private void ApplyTextBounds(GroupShape group, ShapeContainer container)
		{
			// Default insets are 0.1 inch left and right and 0.05 inch top and bottom. Any inset
			// the shape gives is in EMU and replaces the default.
			double leftInset = FormulaUtil.InchesToPoints(0.1);
			double rightInset = FormulaUtil.InchesToPoints(0.1);
			double topInset = FormulaUtil.InchesToPoints(0.05);
			double bottomInset = FormulaUtil.InchesToPoints(0.05);
			if (container.Shape != null)
			{
				if (container.Shape.LeftInset.HasValue)
				{
					leftInset = FormulaUtil.EmuToPoints(container.Shape.LeftInset.Value);
				}
				if (container.Shape.RightInset.HasValue)
				{
					rightInset = FormulaUtil.EmuToPoints(container.Shape.RightInset.Value);
				}
				if (container.Shape.TopInset.HasValue)
				{
					topInset = FormulaUtil.EmuToPoints(container.Shape.TopInset.Value);
				}
				if (container.Shape.BottomInset.HasValue)
				{
					bottomInset = FormulaUtil.EmuToPoints(container.Shape.BottomInset.Value);
				}
			}
			double left = bounds.Left;
			double right = bounds.Right;
			double top = bounds.Top;
			double bottom = bounds.Bottom;
			// When there is title text, the four edges come from its Family, Color, Size and Style
			// values. Each is a guide name or a literal number, read as EMU.
			if (model.TitleText != null)
			{
				left = FormulaUtil.EmuToPoints((long)ResolveGuide(model.TitleText.Family));
				right = FormulaUtil.EmuToPoints((long)ResolveGuide(model.TitleText.Color));
				top = FormulaUtil.EmuToPoints((long)ResolveGuide(model.TitleText.Size));
				bottom = FormulaUtil.EmuToPoints((long)ResolveGuide(model.TitleText.Style));
			}
			// Only entries with value 1 or 2 mirror the horizontal span, and the span width right
			// - left is kept. For example, width 100, left 10 and right 40 give left 60 and right
			// 90. Two such entries cancel out.
			foreach (Tuple<double, int, System.Numerics.Vector2> item in group.Points)
			{
				int flip = item.Item2;
				if (flip != 1 && flip != 2)
				{
					continue;
				}
				double previousLeft = left;
				left = bounds.Right - bounds.Left - right;
				right = right - previousLeft + left;
			}
			// The text rectangle is the edges shifted by the bounds corner and shrunk by the
			// insets.
			DoubleRect value = new DoubleRect(left + bounds.X + leftInset, top + bounds.Y + topInset, right - left - leftInset - rightInset, bottom - top - topInset - bottomInset);
			// When the insets exceed the span, the rectangle falls back to the unpadded left edge,
			// IsClosed is set, and ScaleX takes the centre offset. For example, span 10 with
			// insets 8 and 6 gives width -4 and ScaleX 5 + 1 = 6.
			if (value.Width < 0.0)
			{
				group.IsClosed = true;
				value.X = left + bounds.X;
				group.ScaleX = (right - left) / 2.0 + (leftInset - rightInset) / 2.0;
			}
			// The same fallback applies vertically, setting IsFilled and ScaleY.
			if (value.Height < 0.0)
			{
				group.IsFilled = true;
				value.Y = top + bounds.Y;
				group.ScaleY = (bottom - top) / 2.0 + (topInset - bottomInset) / 2.0;
			}
			group.Transform = value;
			// A clip rectangle without insets is set only when both overflow modes are clip.
			if (container.Shape.HorizontalOverflow == TextOverflowMode.clip && container.Shape.VerticalOverflow == TextClipMode.clip)
			{
				DoubleRect clip = new DoubleRect(left + bounds.X, top + bounds.Y, right - left, bottom - top);
				group.Anchor = clip;
			}
		}

		/// <summary>
		/// Resolves the colour through the workbook and scales the first component passed to
		/// Color2.d by 1 - transparency, so 255 with 0.25 gives round(191.25) = 191. An empty
		/// colour passes through unscaled. The result is always RGB and keeps the input's flags.
		/// </summary>
		private ExcelColor ApplyTransparency(ExcelColor color, double transparency)
		{
			Color2 resolved = ((Worksheet3)shape.OwnerWorksheet).Workbook2.GetColor(color);
			Color2 result = resolved;
			if (!resolved.IsEmpty)
			{
				result = Color2.d((int)Math.Round((double)resolved.ff * (1.0 - transparency)), resolved.fc, resolved.fd, resolved.fe);
			}
			return new ExcelColor
			{
				Flags = color.Flags,
				Kind = ColorKind.RGB,
				Value = result.fl
			};
		}

		/// <summary>
		/// Moves every MoveTo, LnTo and Bezier point by the offset converted from points to EMU;
		/// arcs and close commands are left unchanged. The casts rely on each command's Kind
		/// matching its subclass.
		/// </summary>
		private void OffsetPaths(List<ShapePath> paths, double offsetX, double offsetY)
		{
			foreach (ShapePath path in paths)
			{
				foreach (PathCommand command in path.Commands)
				{
					if (command.Kind == PathCommand2.MoveTo || command.Kind == PathCommand2.LnTo)
					{
						PathPointCommand point = (PathPointCommand)command;
						point.X = point.X - FormulaUtil.PointsToEmu(offsetX);
						point.Y = point.Y - FormulaUtil.PointsToEmu(offsetY);
					}
					if (command.Kind == PathCommand2.CubicBezTo || command.Kind == PathCommand2.QuadBezTo)
					{
						PathCurveCommand curve = (PathCurveCommand)command;
						// Tuples are immutable, so each point is replaced in the list by a new
						// one.
						for (int i = 0; i < curve.Points.Count; i++)
						{
							Tuple<double, double> tuple = curve.Points[i];
							curve.Points[i] = new Tuple<double, double>(tuple.Item1 - FormulaUtil.PointsToEmu(offsetX), tuple.Item2 - FormulaUtil.PointsToEmu(offsetY));
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks from the target up through its parents. It adds one (rotation, flip, centre) entry
		/// for each rotated or flipped shape whose picture fill allows a fill value, with flip 0
		/// for none, 1 for vertical, 2 for horizontal and 3 for both.
		/// </summary>
		private void CollectRotations(List<Tuple<double, int, System.Numerics.Vector2>> rotations, ShapeBase target, DoubleRect targetBounds, DoubleRect originBounds)
		{
			if (target.Rotation != 0.0 || target.IsFlippedHorizontal || target.IsFlippedVertical)
			{
				double left = targetBounds.Left;
				double top = targetBounds.Top;
				double width = targetBounds.Width;
				double height = targetBounds.Height;
				System.Numerics.Vector2 center = default(System.Numerics.Vector2);
				// The centre is the middle of the target's bounds, made relative to the origin.
				center.X = (float)(left + width * 0.5 - originBounds.X);
				center.Y = (float)(top + height * 0.5 - originBounds.Y);
				int flip = 0;
				if (target.IsFlippedVertical && target.IsFlippedHorizontal)
				{
					flip = 3;
				}
				else if (target.IsFlippedVertical)
				{
					flip = 1;
				}
				else if (target.IsFlippedHorizontal)
				{
					flip = 2;
				}
				if (((FillFormat)target.Fill).PictureFill.AllowsFillValue)
				{
					rotations.Add(new Tuple<double, int, System.Numerics.Vector2>(target.Rotation, flip, center));
				}
			}
			// Parents are visited even when the target added nothing, each with its own bounding
			// box, so the entries run from the shape outward.
			if (target.Parent != null)
			{
				CollectRotations(rotations, target.Parent, target.Parent.BoundingBox, originBounds);
			}
		}

		/// <summary>
		/// Returns a named guide value, or otherwise parses the name as an invariant-culture
		/// number, so "12.5" gives 12.5. A name that is neither makes double.Parse throw
		/// FormatException.
		/// </summary>
		private double ResolveGuide(string name)
		{
			double result = 0.0;
			if (!guides.TryGetValue(name, out result))
			{
				result = double.Parse(name, System.Globalization.CultureInfo.InvariantCulture);
			}
			return result;
		}
	}
}
