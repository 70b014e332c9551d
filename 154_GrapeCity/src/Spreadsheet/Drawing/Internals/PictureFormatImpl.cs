/*
 * Implements picture colour adjustments and cropping over one or more Picture objects as a single
 * view: getters read the first picture, and setters loop over every picture. Colour settings are
 * kept as integers scaled by FACTOR in the image brush's _x values. Crop settings are fractions in
 * TopEmu, BottomEmu, LeftEmu and RightEmu of its _y values. Crop amounts in image units are
 * converted through the original image size, which GetOriginalSize takes from the workbook set's
 * UI manager. GetFillPicHeight and GetFillPicWidth undo the current crop to find the size of the
 * whole image as drawn, and the ICrop members use this to move the shape and the image
 * independently.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
	internal sealed class PictureFormatImpl : IPictureFormat, ICrop
	{
		/// <summary>
		/// Scale between the public doubles and the stored integers: a stored 100000 means 1.0, so
		/// a threshold of 0.5 is stored as 50000.
		/// </summary>
		internal const double FACTOR = 100000;
		/// <summary>
		/// Limit on how far GetFillPicHeight and GetFillPicWidth let the drawn image exceed its
		/// original size before they fall back to the shape size.
		/// </summary>
		const double MAXIMUM_SCALE_IMAGE = 100;
		/// <summary>
		/// Smallest shape size a crop setter leaves. It is also how far a crop that would reach the
		/// opposite crop is pulled back.
		/// </summary>
		const double MINIMUM_SHAPE_SIZE = 5;

		/// <summary>
		/// First picture; the getters read only this one.
		/// </summary>
		Picture _picture;
		/// <summary>
		/// Every picture the setters update in turn.
		/// </summary>
		Picture[] _pictures;
		/// <summary>
		/// Null when there is no worksheet; then GetOriginalSize returns Size.Empty.
		/// </summary>
		WorkbookSet _workbookSet;

		/// <summary>
		/// Wraps a chart object's fill in a new Picture. The fill must be an ImageBrush or null for
		/// the cast to succeed.
		/// </summary>
		public PictureFormatImpl(ShapeProperties shapeProperties, ChartObject chartObject)
		{
			var picture = new Picture();
			picture._blipFill = (ImageBrush)shapeProperties._fill;

			_picture = picture;
			_pictures = new[] { picture };

			_workbookSet = chartObject.Worksheet?._workbookSet;
		}

		public PictureFormatImpl(Picture picture)
		{
			_picture = picture;
			_pictures = new[] { picture };

			_workbookSet = picture.WorksheetDrawing?.Worksheet?._workbookSet;
		}

		/// <summary>
		/// The array must not be empty, because its first element supplies _picture and the
		/// workbook set.
		/// </summary>
		public PictureFormatImpl(Picture[] pictures)
		{
			_picture = pictures[0];
			_pictures = pictures;

			_workbookSet = pictures[0].WorksheetDrawing?.Worksheet?._workbookSet;
		}

		public void Recolor(SchemeColor color, bool leaveBlackPartsBlack)
		{
			// A default colour removes any stored duotone from each picture, the same as
			// RestoreOriginalColors. Any other colour gives every picture a new DuotoneEffect:
			// black to color when leaveBlackPartsBlack is set, otherwise color to white.
			var atts = _pictures;

			// Restore recolor effect

			if (color.IsDefault())
			{
				foreach (var att in atts)
				{
					var blipFill = att._blipFill;

					// NotifyUI is called only for pictures that will actually change.
					if (blipFill._x.shadow != null)
					{
						att.NotifyUI(false, true, true);
						blipFill._x.shadow = null;
					}
				}

				return;
			}

			// Add recolor effect

			foreach (var att in atts)
			{
				att.NotifyUI(false, true, true);

				var recolor = new DuotoneEffect();

				if (leaveBlackPartsBlack)
				{
					recolor.FirstColor = SchemeColor.CreatePresetColor((int)System.Drawing.KnownColor.Black);
					recolor.SecondColor = color;
				}
				else
				{
					recolor.FirstColor = color;
					recolor.SecondColor = SchemeColor.CreatePresetColor((int)System.Drawing.KnownColor.White);
				}

				att._blipFill._x.shadow = recolor;
			}
		}

		public void RestoreOriginalColors()
		{
			var atts = _pictures;

			foreach (var att in atts)
			{
				var blipFill = att._blipFill;

				if (blipFill._x.shadow != null)
				{
					att.NotifyUI(false, true, true);
					blipFill._x.shadow = null;
				}
			}
		}

		public double Brightness
		{
			// Stored brightness runs from -FACTOR to FACTOR and reads as 0 to 1: a stored 0 reads
			// 0.5, and a stored 100000 reads 1.
			get => (_picture._blipFill._x.offset.Brightness + FACTOR) / (2 * FACTOR);

			set
			{
				// Values outside 0 to 1 are ignored rather than clamped. IncrementBrightness
				// clamps before it assigns.
				if (value < 0 || value > 1)
					return;

				var atts = _pictures;

				foreach (var att in atts)
				{
					att.NotifyUI(false, true, true);

					// This is the inverse of the getter: 0.75 gives 0.75*200000-100000 = 50000.
					att._blipFill._x.offset.Brightness = (int)Math.Round(value * 2 * FACTOR - FACTOR, MidpointRounding.AwayFromZero);
				}
			}
		}

		public double BlackWhiteThreshold
		{
			// A negative stored value, which ColorType treats as not black-and-white, reads back
			// as a negative number.
			get => _picture._blipFill._x.kerning / FACTOR;

			set
			{
				if (value < 0 || value > 1)
					return;

				var atts = _pictures;

				foreach (var att in atts)
				{
					att.NotifyUI(false, true, true);

					// 0.5 stores 50000, the same value that ColorType.BlackAndWhite writes.
					att._blipFill._x.kerning = (int)Math.Round(value * FACTOR, MidpointRounding.AwayFromZero);
				}
			}
		}

		public double Contrast
		{
			get => (_picture._blipFill._x.offset.Contrast + FACTOR) / (2 * FACTOR);

			set
			{
				if (value < 0 || value > 1)
					return;

				var atts = _pictures;

				foreach (var att in atts)
				{
					att.NotifyUI(false, true, true);

					att._blipFill._x.offset.Contrast = (int)Math.Round(value * 2 * FACTOR - FACTOR, MidpointRounding.AwayFromZero);
				}
			}
		}

		public PictureColorType ColorType
		{
			get
			{
				// The checks run in a fixed order, so grayscale takes precedence over
				// black-and-white, which takes precedence over watermark. The result is Automatic
				// only when every listed field passes the last test; otherwise it is Mixed.
				ref var x = ref _picture._blipFill._x;

				if (x.isHidden)
					return PictureColorType.Grayscale;
				if (x.kerning >= 0)
					return PictureColorType.BlackAndWhite;
				if (x.offset.Brightness != 0 || x.offset.Contrast != 0)
					return PictureColorType.Watermark;
				if (x.lineSpacing.Hue < 0 && x.textColor.Space == 0 && x.colorPair.IsDefault() && (x.shadow == null || x.shadow.FirstColor.Space == 0))
					return PictureColorType.Automatic;

				return PictureColorType.Mixed;
			}

			set
			{
				// Mixed cannot be set, so it is ignored.
				if (value == PictureColorType.Mixed)
					return;

				var atts = _pictures;

				foreach (var att in atts)
				{
					att.NotifyUI(false, true, true);

					ref var x = ref att._blipFill._x;

					// Every picture goes through ResetLayout before the case writes its values.
					// Automatic has no case, so nothing more is written for it.
					x.ResetLayout();

					switch (value)
					{
						case PictureColorType.BlackAndWhite:
							x.kerning = 50000;
							break;
						case PictureColorType.Grayscale:
							x.isHidden = true;
							break;
						case PictureColorType.Watermark:
							// These read back through the getters as a brightness of 0.85 and a
							// contrast of 0.15.
							x.offset.Brightness = 70000;
							x.offset.Contrast = -70000;
							break;
					}
				}
			}
		}

		public ICrop Crop => this;

		public int CropBottom
		{
			get
			{
				var att = _picture;
				var cropBottom = att._blipFill._y.BottomEmu;

				if (cropBottom == 0)
					return 0;

				// A stored 0.25 on an image 400 high returns 100.
				var height = GetOriginalSize(att, ref _workbookSet).Height;

				return (int)Math.Round(cropBottom * height, MidpointRounding.AwayFromZero);
			}

			set
			{
				var atts = _pictures;
				var workbookSet = _workbookSet;

				for (int i = 0; i < atts.Length; i++)
				{
					var height = GetOriginalSize(atts[i], ref workbookSet).Height;
					// The request becomes a fraction of the original height: 100 on a 400-high
					// image gives 0.25.
					var cropBottom = value / height;

					ref var point = ref atts[i]._blipFill._y;
					var bottom1 = point.BottomEmu;

					if (bottom1 == cropBottom)
						continue;

					var top = point.TopEmu;
					var sum = top + bottom1;

					// A picture is skipped when its top and bottom crops already cover the whole
					// image, because the scale below divides by 1 - sum.
					if (sum == 1)
						continue;

					var bottom2 = cropBottom + top;

					// A crop that would meet the top crop is pulled back to leave
					// MINIMUM_SHAPE_SIZE of image. With height 400, top 0.5 and a request of 0.6,
					// bottom2 becomes 1 - 5/400 = 0.9875 and the bottom crop becomes 0.4875.
					if (bottom2 >= 1)
					{
						bottom2 = 1 - (MINIMUM_SHAPE_SIZE / height);
						cropBottom = bottom2 - top;
					}

					var bottom3 = atts[i].Height;
					// The shape height scales with the visible fraction while its top stays fixed.
					// Height 200 with sum 0.5 and bottom2 0.75 gives 200*0.25/0.5 = 100, and the
					// result is never below MINIMUM_SHAPE_SIZE.
					var newHeight = Math.Max(MINIMUM_SHAPE_SIZE, bottom3 * (1 - bottom2) / (1 - sum));

					point.BottomEmu = cropBottom;
					atts[i].Height = newHeight;
				}
			}
		}

		public int CropLeft
		{
			get
			{
				var att = _picture;
				var cropLeft = att._blipFill._y.LeftEmu;

				if (cropLeft == 0)
					return 0;

				var width = GetOriginalSize(att, ref _workbookSet).Width;

				return (int)Math.Round(cropLeft * width, MidpointRounding.AwayFromZero);
			}

			set
			{
				var atts = _pictures;
				var workbookSet = _workbookSet;

				for (int i = 0; i < atts.Length; i++)
				{
					var width = GetOriginalSize(atts[i], ref workbookSet).Width;
					var cropLeft = value / width;

					ref var point = ref atts[i]._blipFill._y;
					var left = point.LeftEmu;

					if (left == cropLeft)
						continue;

					var right1 = point.RightEmu;
					var sum = left + right1;

					if (sum == 1)
						continue;

					// right2 is the combined left and right crop after the change.
					var right2 = cropLeft + right1;

					if (right2 >= 1)
					{
						right2 = 1 - (MINIMUM_SHAPE_SIZE / width);
						cropLeft = right2 - right1;
					}

					var width3 = atts[i].Width;
					var right3 = atts[i].Left;
					// The right edge stays fixed. The new width is capped at Width + Left so that
					// the new Left computed below is never negative.
					var right4 = Math.Min(width3 + right3, width3 * (1 - right2) / (1 - sum));

					point.LeftEmu = cropLeft;
					atts[i].Left = right3 + width3 - right4;
					atts[i].Width = right4;
				}
			}
		}

		public int CropRight
		{
			get
			{
				var att = _picture;
				var cropRight = att._blipFill._y.RightEmu;

				if (cropRight == 0)
					return 0;

				var width = GetOriginalSize(att, ref _workbookSet).Width;

				return (int)Math.Round(cropRight * width, MidpointRounding.AwayFromZero);
			}

			set
			{
				var atts = _pictures;
				var workbookSet = _workbookSet;

				for (int i = 0; i < atts.Length; i++)
				{
					var width = GetOriginalSize(atts[i], ref workbookSet).Width;
					var cropRight = value / width;

					ref var point = ref atts[i]._blipFill._y;
					var right1 = point.RightEmu;

					if (right1 == cropRight)
						continue;

					var left = point.LeftEmu;
					var sum = left + right1;

					if (sum == 1)
						continue;

					var right2 = cropRight + left;

					if (right2 >= 1)
					{
						right2 = 1 - (MINIMUM_SHAPE_SIZE / width);
						cropRight = right2 - left;
					}

					var width3 = atts[i].Width;
					// Mirrors CropBottom horizontally: the left edge stays fixed and the width is
					// never below MINIMUM_SHAPE_SIZE.
					var width4 = Math.Max(MINIMUM_SHAPE_SIZE, width3 * (1 - right2) / (1 - sum));

					point.RightEmu = cropRight;
					atts[i].Width = width4;
				}
			}
		}

		public int CropTop
		{
			get
			{
				var att = _picture;
				var cropBottom = att._blipFill._y.TopEmu;

				if (cropBottom == 0)
					return 0;

				var height = GetOriginalSize(att, ref _workbookSet).Height;

				return (int)Math.Round(cropBottom * height, MidpointRounding.AwayFromZero);
			}

			set
			{
				var atts = _pictures;
				var workbookSet = _workbookSet;

				for (int i = 0; i < atts.Length; i++)
				{
					var height = GetOriginalSize(atts[i], ref workbookSet).Height;
					var cropTop = value / height;

					ref var point = ref atts[i]._blipFill._y;
					var top = point.TopEmu;

					if (top == cropTop)
						continue;

					var bottom = point.BottomEmu;
					var sum = top + bottom;

					if (sum == 1)
						continue;

					var bottom2 = cropTop + bottom;

					if (bottom2 >= 1)
					{
						bottom2 = 1 - (MINIMUM_SHAPE_SIZE / height);
						cropTop = bottom2 - bottom;
					}

					var height3 = atts[i].Height;
					var top3 = atts[i].Top;
					// Mirrors CropLeft vertically: the bottom edge stays fixed and Top moves by
					// the height difference.
					var height4 = Math.Min(height3 + top3, height3 * (1 - bottom2) / (1 - sum));

					point.TopEmu = cropTop;
					atts[i].Top = top3 + height3 - height4;
					atts[i].Height = height4;
				}
			}
		}

		public int TransparencyColor
		{
			get
			{
				var color = _picture._blipFill._x.colorPair.endColor;

				// int.MinValue means the end colour is automatic.
				return color.IsAutomatic ? int.MinValue : color.ToRGB();
			}

			set
			{
				var with1 = SchemeColor.CreateRgbColor(value);
				var with2 = with1;
				// The end colour is the same colour fully transparent (a:clrTo with alpha 0).
				with2.Alpha = 0;

				var atts = _pictures;

				for (int i = 0; i < atts.Length; i++)
				{
					var attr = atts[i];
					ref var transparent = ref attr._blipFill._x.colorPair;

					attr.NotifyUI(false, true, true);
					// The start colour is the opaque colour, and the end colour is its copy with
					// alpha 0.
					transparent.startColor = with1;
					transparent.endColor = with2;
					attr._blipFill._x.colorPair = transparent;
					attr.ResetDrawingCache();
					attr.NotifyUI(true, true, true);
				}
			}
		}

		public bool TransparentBackground
		{
			get
			{
				var fill = _picture.ShapeProperties._fill;

				// A picture with no fill counts as having a transparent background; otherwise only
				// a transparency of exactly 1 does.
				return fill == null || fill.Transparency == 1;
			}

			set
			{
				var alpha = value ? 1d : 0;

				var atts = _pictures;

				for (int i = 0; i < atts.Length; i++)
				{
					var attr = atts[i];

					var fill = attr.ShapeProperties._fill;

					// Turning the background on for a picture with no fill creates an Accent1
					// solid fill and sets it opaque. Turning it off when there is no fill leaves
					// the picture alone, since it already reads as transparent.
					if (!value && fill == null)
						attr.ShapeProperties._fill = fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1));
					else if (fill == null)
						continue;

					attr.NotifyUI(false, true, true);
					fill.Transparency = alpha;
					attr.ResetDrawingCache();
					attr.NotifyUI(true, true, true);
				}
			}
		}

		double ICrop.PictureHeight
		{
			get => GetFillPicHeight(_picture);

			set
			{
				if (value < 0)
					return;

				var atts = _pictures;
				var wdDrawing = atts[0].WorksheetDrawing;
				for (int i = 0; i < atts.Length; i++)
				{
					ref var pcrop = ref atts[i]._blipFill._y;

					atts[i].NotifyUI(false, true, true);

					// A value of 0 resets both axes: TopEmu and LeftEmu become 0, and BottomEmu
					// and RightEmu become 1.
					if (value == 0)
					{
						pcrop.TopEmu = pcrop.LeftEmu = 0;
						pcrop.BottomEmu = pcrop.RightEmu = 1;
					}
					else
					{
						var height = GetFillPicHeight(atts[i]);

						if (height != value)
						{
							// Resizes the drawn image about its current centre and turns the gaps
							// between the new image edges and the shape edges into fractions of
							// the new height. For a shape at Y 100, height 50, with no crop and a
							// value of 100, the centre is 125, so TopEmu = (100-75)/100 = 0.25 and
							// BottomEmu = (175-150)/100 = 0.25.
							var halfHeight = value / 2d;
							ref var transform = ref atts[i].ShapeProperties._transform2D;
							var top = transform._offset.Y - (pcrop.TopEmu * height);
							var center = top + (height / 2d);
							pcrop.TopEmu = (transform._offset.Y - (center - halfHeight)) / value;
							pcrop.BottomEmu = ((center + halfHeight) - (transform._offset.Y + transform._extents.Y)) / value;
						}
					}

					wdDrawing.ClearCachePaintingLayout(atts[i], true); // Ensure recalc

					atts[i].NotifyUI(true, true, true);
				}
			}
		}

		double ICrop.PictureOffsetX
		{
			get
			{
				var att = _picture;
				ref var src = ref att._blipFill._y;
				var left = src.LeftEmu;
				var right = src.RightEmu;

				if (left + right == 1)
					return 0;

				var width = GetFillPicWidth(att);

				// Distance from the shape centre to the image centre, positive to the right. With
				// an image 200 wide, a shape 100 wide and a left crop of 0.1, the result is 50 -
				// 20 = 30; equal left and right crops give 0.
				return (width - att.ShapeProperties._transform2D._extents.X) / 2d - left * width;
			}

			set
			{
				var atts = _pictures;
				var wdDrawing = atts[0].WorksheetDrawing;
				for (int i = 0; i < atts.Length; i++)
				{
					ref var src = ref atts[i]._blipFill._y;
					var width = GetFillPicWidth(atts[i]);
					atts[i].NotifyUI(false, true, true);
					var shapeSize = atts[i].ShapeProperties._transform2D._extents;
					// Inverts the getter by splitting the spare width evenly about the offset.
					// With width 200, shape 100 and value 30, LeftEmu is 0.1 and RightEmu is 0.4.
					src.LeftEmu = ((width - shapeSize.X) / 2d - value) / width;
					src.RightEmu = ((width - shapeSize.X) / 2d + value) / width;
					wdDrawing.ClearCachePaintingLayout(atts[i], true); // Ensure recalc
					atts[i].NotifyUI(true, true, true);
				}
			}
		}

		double ICrop.PictureOffsetY
		{
			get
			{
				var att = _picture;
				ref var src = ref att._blipFill._y;
				var top = src.TopEmu;
				var bottom = src.BottomEmu;

				if (top + bottom == 1)
					return 0;

				var t = att.ShapeProperties._transform2D;
				var height = GetFillPicHeight(att);

				// Mirrors PictureOffsetX vertically, with positive meaning the image centre is
				// below the shape centre.
				return (height - t._extents.Y) / 2d - top * height;
			}

			set
			{
				var atts = _pictures;
				var wdDrawing = atts[0].WorksheetDrawing;
				for (int i = 0; i < atts.Length; i++)
				{
					var transform = atts[i].ShapeProperties._transform2D;
					ref var src = ref atts[i]._blipFill._y;
					var height = GetFillPicHeight(atts[i]);
					atts[i].NotifyUI(false, true, true);
					src.TopEmu = ((height - transform._extents.Y) / 2d - value) / height;
					src.BottomEmu = ((height - transform._extents.Y) / 2d + value) / height;
					wdDrawing.ClearCachePaintingLayout(atts[i], true); // Ensure recalc
					atts[i].NotifyUI(true, true, true);
				}
			}
		}

		double ICrop.PictureWidth
		{
			get => GetFillPicWidth(_picture);

			set
			{
				if (value < 0)
					return;

				var atts = _pictures;
				var wdDrawing = atts[0].WorksheetDrawing;
				for (int i = 0; i < atts.Length; i++)
				{
					ref var pcrop = ref atts[i]._blipFill._y;
					atts[i].NotifyUI(false, true, true);

					if (value == 0)
					{
						pcrop.TopEmu = pcrop.LeftEmu = 0;
						pcrop.BottomEmu = pcrop.RightEmu = 1;
					}
					else
					{
						var width = GetFillPicWidth(atts[i]);

						if (width != value)
						{
							// Mirrors the PictureHeight calculation horizontally, keeping the
							// image centre fixed.
							var halfWidth = value / 2d;
							ref var transform = ref atts[i].ShapeProperties._transform2D;
							var left = transform._offset.X - (pcrop.LeftEmu * width);
							var center = left + (width / 2d);
							pcrop.LeftEmu = (transform._offset.X - (center - halfWidth)) / value;
							pcrop.RightEmu = ((center + halfWidth) - (transform._offset.X + transform._extents.X)) / value;
						}
					}

					wdDrawing.ClearCachePaintingLayout(atts[i], true); // Ensure recalc
					atts[i].NotifyUI(true, true, true);
				}
			}
		}

		double ICrop.ShapeHeight
		{
			get => _picture.Height;

			set
			{
				var height = value;
				var atts = _pictures;
				for (int i = 0; i < atts.Length; i++)
				{
					// Resizes the shape while the image bottom line (shape bottom plus BottomEmu
					// times the fill height) stays put. fillHeight is read before Height changes
					// because it depends on the current height. For example, with top 0, height
					// 100, fill 200 and bottom 0.25, the line is at 150, and a new height of 120
					// gives (150-120)/200 = 0.15.
					var oldHeight = atts[i].Height;

					if (oldHeight == height)
						continue;

					var fillHeight = GetFillPicHeight(atts[i]);

					atts[i].Height = height;

					ref var src = ref atts[i]._blipFill._y;

					if (height != 0)
					{
						var oldBottomLine = atts[i].Top + oldHeight + (src.BottomEmu * fillHeight);
						var newBottomLine = atts[i].Top + atts[i].Height;

						src.BottomEmu = (oldBottomLine - newBottomLine) / fillHeight;
					}
					else
					{
						// With a zero height, a vertical crop that sums to 0 stays 0; any other
						// crop resets both axes to 0 and 1.
						var sum = src.TopEmu + src.BottomEmu;

						if (sum == 0)
							src.TopEmu = src.BottomEmu = 0;
						else
						{
							src.TopEmu = src.LeftEmu = 0;
							src.BottomEmu = src.RightEmu = 1;
						}
					}
				}
			}
		}

		double ICrop.ShapeLeft
		{
			get => _picture.Left;

			set
			{
				var left = value;
				var atts = _pictures;
				for (int i = 0; i < atts.Length; i++)
				{
					if (atts[i].Left == left)
						continue;

					ref var src = ref atts[i]._blipFill._y;
					var fillWidth = GetFillPicWidth(atts[i]);
					// Moves the shape while the image stays in place and recomputes both
					// horizontal fractions. With fill 200, Left 50 and LeftEmu 0.25, the image
					// line is 0, and moving Left to 70 gives LeftEmu 0.35.
					var oldLeftLine = atts[i].Left - (src.LeftEmu * fillWidth);
					atts[i].Left = left;
					src.LeftEmu = (atts[i].Left - oldLeftLine) / fillWidth;
					src.RightEmu = (oldLeftLine + fillWidth - (atts[i].Left + atts[i].Width)) / fillWidth;
				}
			}
		}

		double ICrop.ShapeTop
		{
			get => _picture.Top;

			set
			{
				var top = value;
				var atts = _pictures;
				for (int i = 0; i < atts.Length; i++)
				{
					if (atts[i].Top == top)
						continue;

					ref var src = ref atts[i]._blipFill._y;
					var fillHeight = GetFillPicHeight(atts[i]);
					// Mirrors ShapeLeft vertically, holding the image top line.
					var oldTopLine = atts[i].Top - (src.TopEmu * fillHeight);
					atts[i].Top = top;
					src.TopEmu = (atts[i].Top - oldTopLine) / fillHeight;
					src.BottomEmu = (oldTopLine + fillHeight - (atts[i].Top + atts[i].Height)) / fillHeight;
				}
			}
		}

		double ICrop.ShapeWidth
		{
			get => _picture.Width;

			set
			{
				var width = value;
				var atts = _pictures;
				for (int i = 0; i < atts.Length; i++)
				{
					var oldWidth = atts[i].Width;

					if (oldWidth == width)
						continue;

					// Mirrors ShapeHeight horizontally, holding the image right line; fillWidth is
					// read before Width changes.
					var fillWidth = GetFillPicWidth(atts[i]);

					atts[i].Width = width;

					ref var src = ref atts[i]._blipFill._y;

					if (width != 0)
					{
						var oldRightLine = atts[i].Left + oldWidth + (src.RightEmu * fillWidth);
						var newRightLine = atts[i].Left + atts[i].Width;

						src.RightEmu = (oldRightLine - newRightLine) / fillWidth;
					}
					else
					{
						var sum = src.LeftEmu + src.RightEmu;

						if (sum == 0)
							src.LeftEmu = src.RightEmu = 0;
						else
						{
							src.TopEmu = src.LeftEmu = 0;
							src.BottomEmu = src.RightEmu = 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clamps to 0 to 1 before assigning, because the setter ignores out-of-range values: 0.9 +
		/// 0.3 sets 1.
		/// </summary>
		public void IncrementBrightness(double increment) => Brightness = Math.Min(1, Math.Max(0, Brightness + increment));

		public void IncrementContrast(double increment) => Contrast = Math.Min(1, Math.Max(0, Contrast + increment));

		double GetFillPicHeight(Picture picture)
		{
			ref var pcrop = ref picture._blipFill._y;
			var height = picture.Height;

			// Undoes the vertical crop: a shape height of 100 with top plus bottom of 0.5 gives
			// 200. The result is 0 once the crops meet or overlap, and it falls back to the shape
			// height past MAXIMUM_SCALE_IMAGE times the original height.
			if (pcrop.IsEmpty)
				return height;

			var sum = pcrop.TopEmu + pcrop.BottomEmu;

			if (sum >= 1)
				return 0;

			var imageHeight = GetOriginalSize(picture, ref _workbookSet).Height;
			var fillPicHeight = height / (1 - sum);

			if (fillPicHeight / imageHeight > MAXIMUM_SCALE_IMAGE)
				return height;

			return fillPicHeight;
		}

		double GetFillPicWidth(Picture picture)
		{
			ref var pcrop = ref picture._blipFill._y;
			var width = picture.Width;

			if (pcrop.IsEmpty)
				return width;

			var sum = pcrop.LeftEmu + pcrop.RightEmu;

			// Returns 0 only when the left and right crops sum to exactly 1.
			if (sum == 1)
				return 0;

			var imageWidth = GetOriginalSize(picture, ref _workbookSet).Width;
			var fillPicWidth = width / (1 - sum);

			if (fillPicWidth / imageWidth > MAXIMUM_SCALE_IMAGE)
				return width;

			return fillPicWidth;
		}

		internal static Size GetOriginalSize(Picture picture, ref WorkbookSet workbookSet)
		{
			// The size is resolved through the UI manager for the picture brush. Without a
			// workbook set or an attached manager, the result is Size.Empty.
			if (workbookSet != null && workbookSet._isUIManagerAttached)
			{
				workbookSet._uiManager.ResolveImageData(picture.PictureBrush, out var width, out var height);

				return new Size(width, height);
			}

			return Size.Empty;
		}
	}
}
