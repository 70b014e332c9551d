/*
 * Draws report controls onto a designer surface. Draw picks one of two shared renderers by
 * compatibility mode and hands the control to the method for its type. The abstract base draws the
 * kinds that hold no plain text: rich text, the subreport name, shapes, pictures, OLE objects,
 * custom controls, charts and barcodes. Its two subclasses differ in how text is laid out and
 * drawn. One fills a StringFormatEx and draws through a canvas created over the GDI+ Graphics, and
 * the other formats and renders through RText. Control locations and sizes are treated as inches:
 * they are shifted by offsetP and then turned into device pixels by the control site or by
 * multiplying with the cache's DPI.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Barcode;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Image;
using BarDirection = GrapeCity.QuaveRen.BarCodes.Direction;
using BarDrawingDevice = GrapeCity.QuaveRen.BarCodes.Drawing.GdiDrawingDevice;
using DesignTimeFontFactory = GrapeCity.QuaveRen.Design.DesignTimeFontFactory;
using GdiText = GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GraphicsCache = GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text.GraphicsCache;

namespace GrapeCity.QuaveRen.SectionReportModel.Design
{
	using GrapeCity.QuaveRen.Document;
	using GrapeCity.QuaveRen.Rendering.Core;
	using System.Numerics;

	/// <summary>
	/// Static holder for the Draw extension method and its renderers; the attribute hides it from
	/// editor member lists.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	static class DesignTimeRenderer
	{
		/// <summary>
		/// Converts device pixels to twips in RenderBarcode as pixels * 1440 / dpi, so 192 px at 96
		/// dpi gives 2880 twips.
		/// </summary>
		private const float TwipsPerInch = 1440;
		/// <summary>
		/// Multiplies a point value into twips for the canvas string format, so a 1.5 pt character
		/// spacing becomes 30.
		/// </summary>
		private const float TwipsPerPoint = 20;
		/// <summary>
		/// Side of the check square in inches, which is 12 px at 96 dpi.
		/// </summary>
		private const float CHECKBOX_SIZE = 0.125f;
		/// <summary>
		/// Dividing a point value by this gives inches, so 7.2 pt of padding becomes 0.1 in.
		/// </summary>
		private const float INCHTOPOINT = 72.0f;
		/// <summary>
		/// Half a point expressed in inches (about 0.00694); some renderers multiply it by the
		/// border compensation to inset content.
		/// </summary>
		private const float PADDING = 0.5f / INCHTOPOINT;

		/// <summary>
		/// Both renderers hold no per-call state, so one instance of each serves every call; the
		/// GDI one also draws every rotated label.
		/// </summary>
		private static readonly IDesignTimeRenderer GdiRenderer = new GdiTextDesignTimeRenderer();
		private static readonly IDesignTimeRenderer GcRenderer = new GcTextDesignTimeRenderer();

		/// <summary>
		/// LegacyGdi selects the RText-based renderer and every other mode selects the canvas one.
		/// Cases are tested in order, so a control whose type derives from another listed type goes
		/// to the first matching case, and a type that matches no case draws nothing.
		/// </summary>
		public static void Draw(this ARControl control, IARControlSite controlSite, GraphicsCache cache, PointF offsetP, CompatibilityModes compatibilityMode)
		{
			IDesignTimeRenderer renderer = compatibilityMode == CompatibilityModes.LegacyGdi ? GdiRenderer : GcRenderer;

			switch (control)
			{
				case Barcode barcode:
					renderer.RenderBarcode(barcode, controlSite, cache, offsetP);
					return;
				case ChartControl chartControl:
					renderer.RenderChart(chartControl, controlSite, cache, offsetP);
					return;
				case CheckBox checkBox:
					renderer.RenderCheckBox(checkBox, controlSite, cache, offsetP);
					return;
				case CustomControl customControl:
					if (compatibilityMode == CompatibilityModes.CrossPlatform)
					{
						//Custom control will not be rendered in web viewer as there is no straightforward way of rendering the UserControl to PDF.
						return;
					}
					renderer.RenderCustomControl(customControl, controlSite, cache, offsetP, compatibilityMode);
					return;
				case Label label:
					// Angle is in tenths of a degree (both label renderers divide it by 10). Any
					// nonzero angle sends the label to the GDI renderer even when another mode was
					// chosen.
					if (label.Angle != 0)
					{
						GdiRenderer.RenderLabel(label, controlSite, cache, offsetP);
					}
					else
					{
						renderer.RenderLabel(label, controlSite, cache, offsetP);
					}
					return;
				// In CrossPlatform mode the OLE object is skipped and nothing is drawn for it.
				case OleObject oleObject:
					//Ole object will not be rendered in web viewer as there is no straightforward way of rendering the ole object to PDF.
					if (compatibilityMode == CompatibilityModes.CrossPlatform)
					{
						return;
					}
					renderer.RenderOleObject(oleObject, controlSite, cache, offsetP);
					return;
				case Picture picture:
					renderer.RenderPicture(picture, controlSite, cache, offsetP);
					return;
				case ReportInfo reportInfo:
					renderer.RenderReportInfo(reportInfo, controlSite, cache, offsetP);
					return;
				case Shape shape:
					renderer.RenderShape(shape, controlSite, cache, offsetP);
					return;
				case SubReport subReport:
					renderer.RenderSubReport(subReport, controlSite, cache, offsetP);
					return;
				case TextBox textBox:
					renderer.RenderTextBox(textBox, controlSite, cache, offsetP);
					return;

				case RichTextBox rtb:
					renderer.RenderRTB(rtb, controlSite, cache, offsetP);
					return;
				default:
					break;
			}
		}

		/// <summary>
		/// One method per control kind. Each takes the control, the site that maps inch rectangles
		/// to device pixels, the cache that holds the Graphics and its DPI, and the offset added to
		/// the control's location.
		/// </summary>
		private interface IDesignTimeRenderer
		{
			void RenderBarcode(Barcode barcode, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderChart(ChartControl chartControl, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderCustomControl(CustomControl customControl, IARControlSite controlSite, GraphicsCache cache, PointF offsetP, CompatibilityModes compatibilityModes);
			void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderOleObject(OleObject oleObject, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderPicture(Picture picture, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderShape(Shape shape, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderSubReport(SubReport subReport, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			void RenderRTB(RichTextBox rtb, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
		}

		/// <summary>
		/// Implements the non-text controls once for both modes; subclasses supply the four methods
		/// whose output depends on the text engine.
		/// </summary>
		private abstract class DesignTimeRendererBase : IDesignTimeRenderer
		{
			public abstract void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			public abstract void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			public abstract void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
			public abstract void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);

			/// <summary>
			/// Device bounds are taken before the border inset, so the full control area is passed
			/// along with the inset content origin, which stays in inches.
			/// </summary>
			public void RenderRTB(RichTextBox rtb, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				Graphics gfxTarget = cache.Graphics;
				RectangleF zOutRect = new RectangleF(rtb.Location, rtb.Size);
				zOutRect.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(zOutRect);

				rtb.CompensateForBorder(out var dx, out var dy);
				// A negative Inflate moves both opposite edges inward: with dx = 2, each side
				// moves in 2 * 0.5/72 in (one point) and the width shrinks by two points.
				zOutRect.Inflate(-PADDING * dx, -PADDING * dy);

				rtb.DrawContent(gfxTarget, devBounds, zOutRect.Location);
			}

			public void RenderSubReport(SubReport subReport, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				// A subreport without a report name draws nothing at all.
				if (string.IsNullOrEmpty(subReport.ReportName))
					return;
				RectangleF zOutRect = new RectangleF(subReport.Location, subReport.Size);
				zOutRect.Offset(offsetP);

				subReport.CompensateForBorder(out var dx, out var dy);
				zOutRect.Inflate(-PADDING * dx, -PADDING * dy);

				using (Font fnt = new Font("Arial", 10.0f, System.Drawing.FontStyle.Regular))
				{
					using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic))
					{
						sf.Trimming = StringTrimming.EllipsisCharacter;
						// Inches are turned into pixels by multiplying with the cache DPI rather
						// than through the site, so 1.5 in at 96 dpi is 144 px. The name is drawn
						// in a fixed 10 pt regular font and trimmed with an ellipsis when it does
						// not fit.
						cache.Graphics.DrawString(subReport.ReportName, fnt, SystemBrushes.ControlText, new RectangleF(zOutRect.X * cache.DpiX, zOutRect.Y * cache.DpiY, zOutRect.Width * cache.DpiX, zOutRect.Height * cache.DpiY));
					}
				}
			}

			public void RenderShape(Shape shape, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				RectangleF bounds = new RectangleF(shape.Location, shape.Size);
				bounds.Offset(offsetP);
				// Shapes get an integer device rectangle from ToDevice, while pictures below get a
				// float one from ToDeviceF.
				shape.DrawContent(cache.Graphics, controlSite.ToDevice(bounds));
			}

			public void RenderPicture(Picture picture, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				RectangleF bounds = new RectangleF(picture.Location, picture.Size);
				bounds.Offset(offsetP);
				RectangleF devBounds = controlSite.ToDeviceF(bounds);
				picture.DrawContent(cache.Graphics, devBounds);
			}

			public void RenderOleObject(OleObject oleObject, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				RectangleF zOutRect = new RectangleF(oleObject.Location, oleObject.Size);
				zOutRect.Offset(offsetP);
				// The OLE content is recorded into a metafile made from the target's device
				// context and then played back onto the target. The previous clip is cloned so
				// that it can be put back explicitly at the end.
				Rectangle rect = controlSite.ToDevice(zOutRect);

				Graphics g = cache.Graphics;
				GraphicsState saveState = g.Save();
				Region clip = g.Clip.Clone();
				g.IntersectClip(rect);

				// The frame runs from the device origin to the rectangle's right and bottom edges,
				// so content recorded at device coordinates keeps its place when the metafile is
				// drawn at (0, 0).
				RectangleF frame = new RectangleF(0, 0, rect.Location.X + rect.Width, rect.Y + rect.Height);
				IntPtr hdc = g.GetHdc();
				Metafile mf = new Metafile(hdc, frame, MetafileFrameUnit.Pixel);
				// The HDC is released right after creating the metafile because GDI+ drawing on g
				// is not allowed while the HDC is held.
				g.ReleaseHdc(hdc);

				Graphics tg = Graphics.FromImage(mf);

				// The background is filled only for a set, non-transparent color, and it is
				// recorded into the metafile rather than drawn on g directly.
				if (oleObject.BackColor != Color.Empty && oleObject.BackColor != Color.Transparent)
				{
					using (Brush brush = new SolidBrush(oleObject.BackColor))
						tg.FillRectangle(brush, rect);
				}

				switch (oleObject.SizeMode)
				{
					case SizeModes.Stretch:
						oleObject.DrawContent(tg, rect, rect);
						break;
					// Zoom fits the content inside the control while keeping its aspect ratio.
					// hDiff and vDiff are the content-to-control ratios per axis, and the smaller
					// ratio marks the axis that limits the scale.
					case SizeModes.Zoom:
						{
							var cs = oleObject.ContentSize;
							var hDiff = cs.Width / (double)oleObject.Size.Width;
							var vDiff = cs.Height / (double)oleObject.Size.Height;
							Rectangle devPic;
							// Height limits: the width is scaled to the control height and
							// centred. For a 2x1 in control and 1x1 content, hDiff 0.5 < vDiff 1
							// and imgWidth = 1/1*1 = 1 in; at 96 dpi that is 96 px inside a 192 px
							// rect, with X = Left + 48.
							if (hDiff < vDiff)
							{
								// A content height at or near zero would divide by zero, so the
								// fitted width becomes 0 instead.
								const double DiffTolerance = 1E-10;
								var imgWidth = cs.Height > DiffTolerance
									               ? oleObject.Size.Height / cs.Height * cs.Width
									               : 0;
								// Only the width is converted; the zero height is ignored because
								// devPic keeps rect's height.
								var devPicSize = controlSite.ToDeviceF(new SizeF((float)imgWidth, 0 /* Aspect ratio factored */));
								devPic = rect;
								devPic.X = (int)(rect.Left + (rect.Width - devPicSize.Width) / 2);
								devPic.Width = (int)devPicSize.Width;
							}
							else
							{
								const double DiffTolerance = 1E-10;
								var imgHeight = cs.Width > DiffTolerance
									                ? oleObject.Size.Width / cs.Width * cs.Height
									                : 0;
								var devPicSize = controlSite.ToDeviceF(new SizeF(0 /* Aspect ratio factored */, (float)imgHeight));
								devPic = rect;
								devPic.Y = (int)(rect.Top + (rect.Height - devPicSize.Height) / 2);
								devPic.Height = (int)devPicSize.Height;
							}
							// The fitted picture rectangle is passed together with the full
							// control rectangle.
							oleObject.DrawContent(tg, devPic, rect);
						}
						break;
					// Clip draws the content at its natural device size, anchored by
					// PictureAlignment. TopRight, Center, BottomLeft and BottomRight move the
					// rectangle; any other value leaves it at rect's top-left corner.
					case SizeModes.Clip:
						{
							Rectangle r = rect;
							SizeF csz = controlSite.ToDeviceF(oleObject.ContentSize);

							r.Width = (int)csz.Width;
							r.Height = (int)csz.Height;

							switch (oleObject.PictureAlignment)
							{
								case PictureAlignment.TopRight:
									r.Offset((int)(rect.Width - csz.Width), 0);
									break;
								case PictureAlignment.Center:
									// The difference is cast to int before halving, so the
									// division is an integer one: a 100 px rect with 61 px content
									// offsets by 39 / 2 = 19.
									r.Offset((int)(rect.Width - csz.Width) / 2, (int)(rect.Height - csz.Height) / 2);
									break;
								case PictureAlignment.BottomLeft:
									r.Offset(0, (int)(rect.Height - csz.Height));

									break;
								case PictureAlignment.BottomRight:
									r.Offset((int)(rect.Width - csz.Width), (int)(rect.Height - csz.Height));
									break;
							}

							oleObject.DrawContent(tg, r, rect);
						}
						break;
				}

				// The recording Graphics is disposed before the metafile is drawn, which completes
				// the recording.
				tg.Dispose();

				g.DrawImage(mf, new PointF(0, 0));
				mf.Dispose();
				// The cloned clip is assigned back before Restore, and only then disposed.
				g.Clip = clip;
				g.Restore(saveState);
				clip.Dispose();
			}

			public void RenderCustomControl(CustomControl customControl, IARControlSite controlSite, GraphicsCache cache,
				PointF offsetP, CompatibilityModes compatibilityMode)
			{
				// A custom control with no wrapped control draws nothing.
				if (customControl.Control == null)
					return;

				// A wrapped control that is itself an ARControl is drawn recursively through Draw
				// in the same mode.
				if (customControl.Control is ARControl arControl)
				{
					arControl.Draw(controlSite, cache, offsetP, compatibilityMode);
					return;
				}

				// Other wrapped controls are rasterised at a fixed 96 px per inch, so a 2 x 0.5 in
				// control gives a 192 x 48 bitmap; the site and cache DPI are not used here.
				var size = new Size((int)(customControl.Size.Width * 96f), (int)(customControl.Size.Height * 96f));
				var r = new Rectangle(0, 0, size.Width, size.Height);
				using (var bmp = new Bitmap(size.Width, size.Height))
				{
					customControl.DrawControlOnImage(customControl.Control, bmp, r);

					// The bitmap rectangle is moved to the control's location plus offset, also at
					// 96 px per inch.
					r.Offset((int)((offsetP.X + customControl.Location.X) * 96f), (int)((customControl.Location.Y + offsetP.Y) * 96f));

					cache.Graphics.DrawImage(bmp, r);
				}
			}

			/// <summary>
			/// The chart is drawn into an off-screen bitmap the size of its device bounds and then
			/// copied into those bounds, with the target clipped to them.
			/// </summary>
			public void RenderChart(ChartControl chart, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				RectangleF bounds = new RectangleF(chart.Location, chart.Size);
				bounds.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				var g = cache.Graphics;
				var saveState = g.Save();
				var clipping = g.Clip.Clone();
				g.IntersectClip(devBounds);

				using (var bmp = new Bitmap(devBounds.Width, devBounds.Height))
				{
					using (var tg = Graphics.FromImage(bmp))
					{
						RectangleF r = devBounds;
						// Moving by the negative origin gives (0, 0, width, height), so the chart
						// draws in bitmap coordinates.
						r.Offset(-devBounds.X, -devBounds.Y);
						chart.DrawContent(tg, Rectangle.Round(r), Rectangle.Round(r));
						g.DrawImage(bmp, devBounds);
					}
				}
				g.Clip = clipping;
				g.Restore(saveState);
				clipping.Dispose();
			}

			/// <summary>
			/// Two rectangles are used: the barcode bounds, which clip and receive the bars, and
			/// the background bounds, which receive the fill and any error message.
			/// </summary>
			public void RenderBarcode(Barcode barcode, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				var g = cache.Graphics;
				RectangleF bounds = barcode.GetBarcodeBounds();
				bounds.Offset(offsetP);
				Rectangle targetRect = controlSite.ToDevice(bounds);
				RectangleF rfBoundsBg = barcode.GetBgBounds();
				rfBoundsBg.Offset(offsetP);
				Rectangle devBgRect = controlSite.ToDevice(rfBoundsBg);

				if (barcode.BackColor != Color.Transparent && barcode.BackColor != Color.Empty)
				{
					using (var brush = new SolidBrush(barcode.BackColor))
					{
						g.FillRectangle(brush, devBgRect);
					}
				}
				// The background is filled before this check, so an empty value still shows the
				// fill.
				if (string.IsNullOrEmpty(barcode.TextToRender))
				{
					return;
				}
				var saveState = g.Save();
				try
				{
					g.IntersectClip(targetRect);
					// The device-pixel target is converted to twips per axis with that axis's DPI
					// before being handed to RenderImpl.
					var dcBounds = new RectangleF(targetRect.X * TwipsPerInch / g.DpiX, targetRect.Y * TwipsPerInch / g.DpiY,
												  targetRect.Width * TwipsPerInch / g.DpiX, targetRect.Height * TwipsPerInch / g.DpiY);


					// RenderImpl gets a factory that builds a GDI barcode drawing device for
					// whatever bounds it passes in, and a callback that replaces the barcode with
					// a black box showing the ErrBarcodeFit text in white.
					barcode.RenderImpl(dcBounds, dcBounds1 => new BarDrawingDevice(g, barcode.Alignment, barcode.Font, barcode.ForeColor, (BarDirection)barcode.Rotation, dcBounds1), () =>
					{
						g.Restore(saveState);
						// Setting saveState to null after restoring keeps the last line from
						// restoring the same state a second time; the catch block below does the
						// same.
						saveState = null;
						g.FillRectangle(Brushes.Black, devBgRect);
						g.DrawString(CommonResources.ErrBarcodeFit, barcode.Font, Brushes.White, devBgRect);

					});
				}
				catch (Exception exc)
				{
					g.Restore(saveState);
					saveState = null;
					// Any exception while rendering leaves a light gray box with the message from
					// Barcode.GetErrorMessage.
					g.FillRectangle(Brushes.LightGray, devBgRect);
					g.DrawString(Barcode.GetErrorMessage(exc), barcode.Font, Brushes.Black, devBgRect);
				}
				if (saveState != null) g.Restore(saveState);
			}
		}

		/// <summary>
		/// Lays text out with StringFormatEx and draws it through a drawing canvas. It works in
		/// pixels, and spacing is given in twips.
		/// </summary>
		private sealed class GcTextDesignTimeRenderer : DesignTimeRendererBase
		{
			/// <summary>
			/// The order is: fill the background, return if there is no text, inset by border and
			/// padding, build the format, then draw clipped to the control.
			/// </summary>
			public override void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				var g = cache.Graphics;
				RectangleF bounds = new RectangleF(textBox.Location, textBox.Size);
				bounds.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (textBox.BackColor != Color.Transparent && textBox.BackColor != Color.Empty)
				{
					using (var brush = new SolidBrush(textBox.BackColor))
						g.FillRectangle(brush, devBounds);
				}
				if (string.IsNullOrEmpty(textBox.Text))
				{
					return;
				}

				textBox.CompensateForBorder(out var dx, out var dy);
				// The border compensation is taken as points here, so dx = 1 moves each side in by
				// 1/72 in.
				bounds.Inflate(-dx / INCHTOPOINT, -dy / INCHTOPOINT);
				var p = textBox.Padding;

				// Padding values are in points. For X = 1 in, Left padding 7.2 pt and 96 dpi, the
				// text starts at (1 + 0.1) * 96 = 105.6 px.
				bounds = new RectangleF((bounds.X + p.Left / INCHTOPOINT) * cache.DpiX,
										(bounds.Y + p.Top / INCHTOPOINT) * cache.DpiY,
										(bounds.Width - p.Horizontal / INCHTOPOINT) * cache.DpiX,
										(bounds.Height - p.Vertical / INCHTOPOINT) * cache.DpiY);

				// Line feeds are normalised before GetOneLineText splits on '\n'.
				var text = GdiText.RText.NormalizeLineFeeds(textBox.Text);

				var sf = new StringFormatEx();
				if (textBox.Alignment == Document.Section.TextAlignment.Justify)
				{
					sf.Alignment = StringAlignmentEx.Justify;
					// Auto maps to Auto and Distribute to Distribute; any other value becomes
					// DistributeAllLines.
					sf.TextJustify = textBox.TextJustify == Document.Section.TextJustify.Auto ?
						TextJustify.Auto :
						textBox.TextJustify == Document.Section.TextJustify.Distribute ?
							GrapeCity.QuaveRen.Drawing.TextJustify.Distribute :
							GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines;
				}
				else
				{
					// Left maps to Near and Right to Far; every other alignment is centred.
					sf.Alignment =
						textBox.Alignment == Document.Section.TextAlignment.Left ? StringAlignmentEx.Near :
						textBox.Alignment == Document.Section.TextAlignment.Right ? StringAlignmentEx.Far : StringAlignmentEx.Center;
				}

				// Single-line text never wraps and is cut down to its first non-blank line.
				if (!textBox.MultiLine)
				{
					sf.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
					text = GetOneLineText(text);
				}
				else
				{
					sf.WrapMode = textBox.WrapMode == Document.Section.WrapMode.WordWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap
								: textBox.WrapMode == Document.Section.WrapMode.CharWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap
								: GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
				}
				sf.IsRightToLeft = textBox.RightToLeft;
				// Character and line spacing are converted from points to twips for the canvas.
				sf.CharacterSpacing = textBox.CharacterSpacing * TwipsPerPoint;
				sf.LineSpacing = textBox.LineSpacing * TwipsPerPoint;

				// Top maps to Near and Bottom to Far; any other vertical alignment is centred.
				sf.LineAlignment = textBox.VerticalAlignment == Document.Section.VerticalTextAlignment.Top
					? StringLineAlignmentEx.Near
					: textBox.VerticalAlignment == Document.Section.VerticalTextAlignment.Bottom
						? StringLineAlignmentEx.Far
						: StringLineAlignmentEx.Center;

				// Vertical text is applied only when MinCondenseRate is exactly 100.
				if (textBox.MinCondenseRate == 100)
				{
					sf.IsVertical = textBox.VerticalText;
				}

				{
					//Last state might be changed after barcode rendering,
					//Restore after barcode drawing.
					var legacyGdiState = cache.Graphics.Save();
					// The clip is the full device bounds, not the inset text rectangle, and the
					// saved state is restored afterwards so the clip does not carry over to later
					// controls.
					cache.Graphics.IntersectClip(devBounds);

					// A canvas is created over the cache's Graphics on every call, with the
					// design-time font factory.
					var canvas = GraphicsCanvasFactory.Create(cache.Graphics, null, null, DesignTimeFontFactory.Instance);
					using (BrushEx brush = canvas.CreateSolidBrush(textBox.ForeColor))
					{
						DrawString(canvas, text, textBox.Font, brush, sf, bounds);
					}
					cache.Graphics.Restore(legacyGdiState);
				}
			}

			/// <summary>
			/// Unlike text boxes and labels, this uses no padding or spacing and always justifies
			/// with Auto.
			/// </summary>
			public override void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				var g = cache.Graphics;
				RectangleF bounds = new RectangleF(reportInfo.Location + new SizeF(offsetP), reportInfo.Size);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (reportInfo.BackColor != Color.Transparent && reportInfo.BackColor != Color.Empty)
				{
					using (Brush brush = new SolidBrush(reportInfo.BackColor))
						g.FillRectangle(brush, devBounds);
				}

				// An empty Text falls back to the control's Name; when both are empty only the
				// background is drawn.
				var str = reportInfo.Text;
				if (string.IsNullOrEmpty(str))
					str = reportInfo.Name;
				if (string.IsNullOrEmpty(str))
					return;

				str = GdiText.RText.NormalizeLineFeeds(str);
				reportInfo.CompensateForBorder(out var dx, out var dy);
				bounds.Inflate(-dx / INCHTOPOINT, -dy / INCHTOPOINT);
				bounds = new RectangleF(bounds.X * cache.DpiX, bounds.Y * cache.DpiY, bounds.Width * cache.DpiX, bounds.Height * cache.DpiY);
				var sf = new StringFormatEx();

				if (reportInfo.Alignment == Document.Section.TextAlignment.Justify)
				{
					sf.Alignment = GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Justify;
					sf.TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify.Auto;
				}
				else
				{
					sf.Alignment =
						reportInfo.Alignment == Document.Section.TextAlignment.Left ? StringAlignmentEx.Near :
						reportInfo.Alignment == Document.Section.TextAlignment.Right ? StringAlignmentEx.Far : StringAlignmentEx.Center;
				}

				if (!reportInfo.MultiLine)
				{
					sf.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
					str = GetOneLineText(str);
				}
				else
				{
					sf.WrapMode = reportInfo.WrapMode == Document.Section.WrapMode.WordWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap
								: reportInfo.WrapMode == Document.Section.WrapMode.CharWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap
								: GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
				}
				sf.IsRightToLeft = reportInfo.RightToLeft;

				sf.LineAlignment = reportInfo.VerticalAlignment == Document.Section.VerticalTextAlignment.Top
					? StringLineAlignmentEx.Near
					: reportInfo.VerticalAlignment == Document.Section.VerticalTextAlignment.Bottom
						? StringLineAlignmentEx.Far
						: StringLineAlignmentEx.Center;

				//Last state might be changed after barcode rendering,
				//Restore after barcode drawing.
				var legacyGdiState = cache.Graphics.Save();
				cache.Graphics.IntersectClip(devBounds);

				var canvas = GraphicsCanvasFactory.Create(cache.Graphics, null, null, DesignTimeFontFactory.Instance);
				using (BrushEx brush = canvas.CreateSolidBrush(reportInfo.ForeColor))
				{
					DrawString(canvas, str, reportInfo.Font, brush, sf, bounds);
				}
				cache.Graphics.Restore(legacyGdiState);
			}

			/// <summary>
			/// Follows the same steps as RenderTextBox, and can also rotate the text around the
			/// centre of its box.
			/// </summary>
			public override void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				var g = cache.Graphics;
				RectangleF bounds = new RectangleF(label.Location, label.Size);
				bounds.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (label.BackColor != Color.Transparent && label.BackColor != Color.Empty)
				{
					using (Brush brush = new SolidBrush(label.BackColor))
						g.FillRectangle(brush, devBounds);
				}

				if (string.IsNullOrEmpty(label.Text))
				{
					return;
				}

				label.CompensateForBorder(out var dx, out var dy);
				bounds.Inflate(-dx / INCHTOPOINT, -dy / INCHTOPOINT);

				var p = label.Padding;

				bounds = new RectangleF((bounds.X + p.Left / INCHTOPOINT) * cache.DpiX,
										(bounds.Y + p.Top / INCHTOPOINT) * cache.DpiY,
										(bounds.Width - p.Horizontal / INCHTOPOINT) * cache.DpiX,
										(bounds.Height - p.Vertical / INCHTOPOINT) * cache.DpiY);

				var text = GdiText.RText.NormalizeLineFeeds(label.Text);

				var sf = new StringFormatEx();
				if (label.Alignment == Document.Section.TextAlignment.Justify)
				{
					sf.Alignment = GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Justify;
					sf.TextJustify = label.TextJustify == Document.Section.TextJustify.Auto ?
						TextJustify.Auto :
						label.TextJustify == Document.Section.TextJustify.Distribute ?
							GrapeCity.QuaveRen.Drawing.TextJustify.Distribute :
							GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines;
				}
				else
				{
					sf.Alignment =
						label.Alignment == Document.Section.TextAlignment.Left ? StringAlignmentEx.Near :
						label.Alignment == Document.Section.TextAlignment.Right ? StringAlignmentEx.Far : StringAlignmentEx.Center;
				}

				if (!label.MultiLine)
				{
					sf.WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
					text = GetOneLineText(text);
				}
				else
				{
					sf.WrapMode = label.WrapMode == Document.Section.WrapMode.WordWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap
								: label.WrapMode == Document.Section.WrapMode.CharWrap ? GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap
								: GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;
				}
				sf.IsRightToLeft = label.RightToLeft;
				sf.CharacterSpacing = label.CharacterSpacing * TwipsPerPoint;
				sf.LineSpacing = label.LineSpacing * TwipsPerPoint;

				sf.LineAlignment = label.VerticalAlignment == Document.Section.VerticalTextAlignment.Top
					? StringLineAlignmentEx.Near
					: label.VerticalAlignment == Document.Section.VerticalTextAlignment.Bottom
						? StringLineAlignmentEx.Far
						: StringLineAlignmentEx.Center;

				//Last state might be changed after barcode rendering,
				//Restore after barcode drawing.
				var legacyGdiState = cache.Graphics.Save();
				cache.Graphics.IntersectClip(devBounds);

				var canvas = GraphicsCanvasFactory.Create(cache.Graphics, null, null, DesignTimeFontFactory.Instance);
				// Vertical text and rotation are applied only when MinCondenseRate is exactly 100.
				if (label.MinCondenseRate == 100)
				{
					sf.IsVertical = label.VerticalText;

					if (label.Angle != 0)
					{
						// Tenths of a degree, negated, converted to radians: Angle 450 gives -45
						// degrees, which is about -0.785 rad.
						var angle = -label.Angle / 10f * Math.PI / 180;
						// The pivot is the centre of the padded text rectangle in pixels.
						var m = Matrix3x2.CreateRotation((float)angle, new Vector2((float)bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
						// The rotation is composed with the canvas's existing transform instead of
						// replacing it.
						canvas.Transform = canvas.Transform * m;
					}
				}

				{
					using (BrushEx brush = canvas.CreateSolidBrush(label.ForeColor))
					{
						DrawString(canvas, text, label.Font, brush, sf, bounds);
					}
				}

				cache.Graphics.Restore(legacyGdiState);
			}

			/// <summary>
			/// The control is split into a check square and a text area, the square is drawn first,
			/// and the text, if any, is drawn afterwards.
			/// </summary>
			public override void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				RectangleF bounds = new RectangleF(checkBox.Location, checkBox.Size);
				bounds.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (checkBox.BackColor != Color.Transparent && checkBox.BackColor != Color.Empty)
				{
					using (Brush brush = new SolidBrush(checkBox.BackColor))
						cache.Graphics.FillRectangle(brush, devBounds);
				}

				RectangleF rcCheck = default(RectangleF), rcText = default(RectangleF);
				// CalcContentAlignment fills rcCheck and rcText in inches from the bounds, the
				// check alignment and the 0.125 in square.
				checkBox.CalcContentAlignment(bounds, checkBox.CheckAlignment, new SizeF(CHECKBOX_SIZE, CHECKBOX_SIZE), 0.025f, ref rcCheck, ref rcText);

				checkBox.CompensateForBorder(out var dx, out var dy);
				rcText.Inflate(-dx / INCHTOPOINT, -dy / INCHTOPOINT);

				var p = checkBox.Padding;

				rcText = new RectangleF((rcText.X + p.Left / INCHTOPOINT) * cache.DpiX,
										(rcText.Y + p.Top / INCHTOPOINT) * cache.DpiY,
										(rcText.Width - p.Horizontal / INCHTOPOINT) * cache.DpiX,
										(rcText.Height - p.Vertical / INCHTOPOINT) * cache.DpiY);

				// Only the check square is converted through the site, and it is drawn only when
				// it fits inside the control's device bounds.
				rcCheck = controlSite.ToDeviceF(rcCheck);

				if (rcCheck.Width <= devBounds.Width && rcCheck.Height <= devBounds.Height)
				{
					using (Pen p1 = new Pen(checkBox.ForeColor, 1f))
					{
						cache.Graphics.DrawRectangle(p1, rcCheck.Left, rcCheck.Top, rcCheck.Width, rcCheck.Height);

						if (checkBox.Checked)
						{
							// The box is shrunk by 2 px per side, and a two-segment tick is drawn
							// three times, one pixel higher each pass, to make it thicker. For an
							// 8x8 box at (10,10), the first pass runs from (11,16) to (13,18) to
							// (17,14).
							rcCheck.Inflate(-2, -2);

							for (int l = 0; l < 3; l++)
							{
								Point pt1 = new Point((int)(1 + rcCheck.Left + rcCheck.Width / 3 - 2), 3 + (int)(rcCheck.Bottom - 4 - 1 - l));
								Point pt2 = new Point((int)(1 + rcCheck.Left + rcCheck.Width / 3), 3 + (int)(rcCheck.Bottom - 3 - l));
								Point pt3 = new Point(pt2.X + (int)rcCheck.Width / 2, pt2.Y - (int)rcCheck.Width / 2);
								cache.Graphics.DrawLine(p1, pt1, pt2);
								cache.Graphics.DrawLine(p1, pt2, pt3);
							}
						}
					}
				}

				if (string.IsNullOrEmpty(checkBox.Text))
					return;

				var sf = new StringFormatEx();

				// Horizontal text alignment follows the column of CheckAlignment: left is Near,
				// right is Far, centre is Center.
				switch (checkBox.CheckAlignment)
				{
					case ContentAlignment.TopLeft:
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.BottomLeft:
						sf.Alignment = GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Near;
						break;
					case ContentAlignment.TopRight:
					case ContentAlignment.MiddleRight:
					case ContentAlignment.BottomRight:
						sf.Alignment = GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Far;
						break;
					case ContentAlignment.TopCenter:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.BottomCenter:
						sf.Alignment = GrapeCity.QuaveRen.Drawing.StringAlignmentEx.Center;
						break;
				}

				// Vertical text alignment follows the row of CheckAlignment.
				switch (checkBox.CheckAlignment)
				{
					case ContentAlignment.BottomLeft:
					case ContentAlignment.BottomCenter:
					case ContentAlignment.BottomRight:
						sf.LineAlignment = GrapeCity.QuaveRen.Drawing.StringLineAlignmentEx.Far;
						break;
					case ContentAlignment.MiddleLeft:
					case ContentAlignment.MiddleCenter:
					case ContentAlignment.MiddleRight:
						sf.LineAlignment = GrapeCity.QuaveRen.Drawing.StringLineAlignmentEx.Center;
						break;
					case ContentAlignment.TopLeft:
					case ContentAlignment.TopCenter:
					case ContentAlignment.TopRight:
						sf.LineAlignment = GrapeCity.QuaveRen.Drawing.StringLineAlignmentEx.Near;
						break;
				}

				sf.WrapMode = checkBox.WrapMode == Document.Section.WrapMode.WordWrap
					                ? GrapeCity.QuaveRen.Drawing.WrapMode.WordWrap
					                : checkBox.WrapMode == Document.Section.WrapMode.CharWrap
						                ? GrapeCity.QuaveRen.Drawing.WrapMode.CharWrap
						                : GrapeCity.QuaveRen.Drawing.WrapMode.NoWrap;

				//Last state might be changed after barcode rendering,
				//Restore after barcode drawing.
				var legacyGdiState = cache.Graphics.Save();
				cache.Graphics.IntersectClip(devBounds);

				var canvas = GraphicsCanvasFactory.Create(cache.Graphics, null, null, DesignTimeFontFactory.Instance);
				using (BrushEx brush = canvas.CreateSolidBrush(checkBox.ForeColor))
				{
					DrawString(canvas, GdiText.RText.NormalizeLineFeeds(checkBox.Text), checkBox.Font, brush, sf, rcText);
				}

				cache.Graphics.Restore(legacyGdiState);
			}

			/// <summary>
			/// Returns text unchanged when it has no '\n'. Otherwise it joins lines, without
			/// separators, up to and including the first line with visible characters. "\n
			/// \nAB\nCD" splits into "", "  ", "AB", "CD" and yields "  AB". If every line is
			/// blank, all of them are joined.
			/// </summary>
			private static string GetOneLineText(string text)
			{
				if (text.Contains("\n"))
				{
					var builder = new StringBuilder();
					foreach (var subStr in text.Split('\n'))
					{
						builder.Append(subStr);
						if (!string.IsNullOrWhiteSpace(subStr))
						{
							break;
						}
					}

					text = builder.ToString();
				}

				return text;
			}

			/// <summary>
			/// Converts a GDI+ Font into the canvas FontInfo. Strikeout and Underline combine into
			/// decoration flags, Italic picks the style and Bold the weight; Bold|Underline gives
			/// weight Bold, style Normal and decoration Underline.
			/// </summary>
			private static void DrawString(
				IDrawingCanvas canvas, string text, Font font, BrushEx brush, StringFormatEx format, RectangleF outRect)
			{
				var fontDecoration = FontDecoration.None;
				if ((font.Style & System.Drawing.FontStyle.Strikeout) != 0)
				{
					fontDecoration |= FontDecoration.Linethrough;
				}

				if ((font.Style & System.Drawing.FontStyle.Underline) != 0)
				{
					fontDecoration |= FontDecoration.Underline;
				}

				var fontInfo = new FontInfo(
					font.OriginalFontName, font.SizeInPoints,
					(font.Style & System.Drawing.FontStyle.Italic) != 0 ? GrapeCity.QuaveRen.Drawing.FontStyle.Italic : GrapeCity.QuaveRen.Drawing.FontStyle.Normal,
					(font.Style & System.Drawing.FontStyle.Bold) != 0 ? GrapeCity.QuaveRen.Drawing.FontWeight.Bold : GrapeCity.QuaveRen.Drawing.FontWeight.Normal, fontDecoration);
				canvas.DrawString(text, fontInfo, brush, outRect, format);
			}
		}

		/// <summary>
		/// Formats and renders text through RText in inches. Spacing is converted to inches and
		/// padding is handed to RText rather than subtracted here.
		/// </summary>
		private sealed class GdiTextDesignTimeRenderer : DesignTimeRendererBase
		{
			public override void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				Graphics g = cache.Graphics;
				RectangleF bounds = new RectangleF(textBox.Location, textBox.Size);
				bounds.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (textBox.BackColor != Color.Transparent && textBox.BackColor != Color.Empty)
				{
					using (Brush brush = new SolidBrush(textBox.BackColor))
						g.FillRectangle(brush, devBounds);
				}

				if (string.IsNullOrEmpty(textBox.Text))
				{
					return;
				}

				var rt = new GdiText.RText(GdiText.RText.NormalizeLineFeeds(textBox.Text), textBox.Font, textBox.ForeColor);
				rt.Padding = textBox.Padding.ToGdiPadding();
				rt.Alignment = textBox.Alignment;
				rt.VertAlignment = textBox.VerticalAlignment;
				rt.TextJustify = textBox.TextJustify;
				rt.MultiLine = textBox.MultiLine;
				rt.WrapMode = textBox.WrapMode;
				rt.Kinsoku = textBox.Kinsoku;
				rt.RightToLeft = textBox.RightToLeft;
				// Points to inches, so 3.6 pt of character spacing becomes 0.05.
				rt.CharacterSpacing = textBox.CharacterSpacing / 72f;
				if (textBox.MinCondenseRate == 100)
				{
					rt.VerticalText = textBox.VerticalText;
				}
				rt.LineSpacing = textBox.LineSpacing / 72f;

				textBox.CompensateForBorder(out var dx, out var dy);
				// The border compensation is treated as points and each side moves in by dx/72 in.
				bounds.Inflate(-dx / 72, -dy / 72);

				// Text is formatted at the inset width so that the resulting line count can steer
				// the steps below.
				rt.FormatText(cache, bounds.Width);

				var lines = rt.GetLines();
				if (lines == null)
					lines = new string[0];
				// A single justified line is drawn left-aligned unless the mode is
				// DistributeAllLines; an empty line list counts as zero lines.
				if (lines.Length == 1 && rt.Alignment == Document.Section.TextAlignment.Justify &&
					textBox.TextJustify != Document.Section.TextJustify.DistributeAllLines)
					rt.Alignment = Document.Section.TextAlignment.Left;

				// The drawing rectangle is replaced by one from GetTextRectWithSkipCode, built
				// from the formatted lines, the logical lines and the paragraph width.
				bounds = textBox.GetTextRectWithSkipCode(lines, rt.GetLogicalLines(0), rt.GetParagraphSize(cache, bounds.Width).Width, bounds);

				rt.Render(cache, bounds);
			}

			public override void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				Graphics g = cache.Graphics;
				RectangleF bounds = new RectangleF(reportInfo.Location + new SizeF(offsetP), reportInfo.Size);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (reportInfo.BackColor != Color.Transparent && reportInfo.BackColor != Color.Empty)
				{
					using (Brush brush = new SolidBrush(reportInfo.BackColor))
						g.FillRectangle(brush, devBounds);
				}

				var str = reportInfo.Text;
				if (string.IsNullOrEmpty(str))
					str = reportInfo.Name;
				if (string.IsNullOrEmpty(str))
					return;

				var rt = new GdiText.RText(GdiText.RText.NormalizeLineFeeds(str), reportInfo.Font, reportInfo.ForeColor);
				rt.Alignment = reportInfo.Alignment;
				rt.VertAlignment = reportInfo.VerticalAlignment;
				rt.MultiLine = reportInfo.MultiLine;
				rt.WrapMode = reportInfo.WrapMode;
				rt.Kinsoku = reportInfo.Kinsoku;
				rt.RightToLeft = reportInfo.RightToLeft;

				reportInfo.CompensateForBorder(out var dx, out var dy);
				// This inset uses half a point per unit of border compensation, unlike the dx/72
				// used by the label and text box.
				bounds.Inflate(-PADDING * dx, -PADDING * dy);

				rt.FormatText(cache, bounds.Width);

				var lines = rt.GetLines() ?? new string[0];
				// A single justified line is drawn left-aligned, with no TextJustify exception
				// here.
				if (lines.Length == 1 && rt.Alignment == Document.Section.TextAlignment.Justify)
					rt.Alignment = Document.Section.TextAlignment.Left;
				// The formatted flag is cleared after the measuring pass and the possible
				// alignment change, before Render.
				rt.m_bFormatted = false;
				rt.Render(cache, bounds);
			}

			public override void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				Graphics g = cache.Graphics;
				RectangleF bounds = new RectangleF(label.Location, label.Size);
				bounds.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (label.BackColor != Color.Transparent && label.BackColor != Color.Empty)
				{
					using (Brush brush = new SolidBrush(label.BackColor))
						g.FillRectangle(brush, devBounds);
				}

				if (string.IsNullOrEmpty(label.Text))
				{
					return;
				}

				var rt = new GdiText.RText(GdiText.RText.NormalizeLineFeeds(label.Text), label.Font, label.ForeColor);
				rt.Padding = label.Padding.ToGdiPadding();
				rt.Alignment = label.Alignment;
				rt.TextJustify = label.TextJustify;
				rt.MultiLine = label.MultiLine;
				// Vertical text and rotation apply only at MinCondenseRate 100; the angle goes
				// from tenths to whole degrees, so 900 becomes 90.
				if (label.MinCondenseRate == 100)
				{
					rt.VerticalText = label.VerticalText;
					rt.TextAngle = label.Angle / 10F;
				}
				rt.WrapMode = label.WrapMode;
				rt.Kinsoku = label.Kinsoku;
				rt.RightToLeft = label.RightToLeft;
				rt.CharacterSpacing = label.CharacterSpacing / 72f;
				rt.LineSpacing = label.LineSpacing / 72f;
				rt.VertAlignment = label.VerticalAlignment;

				label.CompensateForBorder(out var dx, out var dy);
				bounds.Inflate(-dx / 72, -dy / 72);

				rt.FormatText(cache, bounds.Width);
				var lines = rt.GetLines();
				if (lines == null)
					lines = new string[0];
				// The single-line fallback reads label.Alignment and TextJustify, then overrides
				// the alignment on the RText only.
				if (lines.Length == 1 && label.Alignment == Document.Section.TextAlignment.Justify &&
					label.TextJustify != Document.Section.TextJustify.DistributeAllLines)
					rt.Alignment = Document.Section.TextAlignment.Left;

				rt.m_bFormatted = false;
				rt.Render(cache, bounds);
			}

			/// <summary>
			/// The RText is built only for non-empty text, before the layout, and is always
			/// multi-line. Its alignment comes from CheckAlignment, and it is rendered without any
			/// extra clipping.
			/// </summary>
			public override void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
			{
				RectangleF bounds = new RectangleF(checkBox.Location, checkBox.Size);
				bounds.Offset(offsetP);
				Rectangle devBounds = controlSite.ToDevice(bounds);

				if (checkBox.BackColor != Color.Transparent && checkBox.BackColor != Color.Empty)
				{
					using (Brush brush = new SolidBrush(checkBox.BackColor))
						cache.Graphics.FillRectangle(brush, devBounds);
				}

				GdiText.RText rt = null;
				if (!string.IsNullOrEmpty(checkBox.Text))
				{
					rt = new GdiText.RText(GdiText.RText.NormalizeLineFeeds(checkBox.Text), checkBox.Font, checkBox.ForeColor);
					rt.Padding = checkBox.Padding.ToGdiPadding();
					switch (checkBox.CheckAlignment)
					{
						case ContentAlignment.TopLeft:
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.BottomLeft:
							rt.Alignment = Document.Section.TextAlignment.Left;
							break;
						case ContentAlignment.TopRight:
						case ContentAlignment.MiddleRight:
						case ContentAlignment.BottomRight:
							rt.Alignment = Document.Section.TextAlignment.Right;
							break;
						case ContentAlignment.TopCenter:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.BottomCenter:
							rt.Alignment = Document.Section.TextAlignment.Center;
							break;
					}

					switch (checkBox.CheckAlignment)
					{
						case ContentAlignment.BottomLeft:
						case ContentAlignment.BottomCenter:
						case ContentAlignment.BottomRight:
							rt.VertAlignment = Document.Section.VerticalTextAlignment.Bottom;
							break;
						case ContentAlignment.MiddleLeft:
						case ContentAlignment.MiddleCenter:
						case ContentAlignment.MiddleRight:
							rt.VertAlignment = Document.Section.VerticalTextAlignment.Middle;
							break;
						case ContentAlignment.TopLeft:
						case ContentAlignment.TopCenter:
						case ContentAlignment.TopRight:
							rt.VertAlignment = Document.Section.VerticalTextAlignment.Top;
							break;
					}
					rt.MultiLine = true;
				}

				RectangleF rcCheck = default(RectangleF), rcText = default(RectangleF);
				checkBox.CalcContentAlignment(bounds, checkBox.CheckAlignment, new SizeF(CHECKBOX_SIZE, CHECKBOX_SIZE),
					0.025f, ref rcCheck, ref rcText);

				checkBox.CompensateForBorder(out var dx, out var dy);
				// Only the text area is inset for the border; the check square keeps its computed
				// size.
				rcText.Inflate(-dx / 72, -dy / 72);

				rcCheck = controlSite.ToDeviceF(rcCheck);

				if (rcCheck.Width <= devBounds.Width && rcCheck.Height <= devBounds.Height)
				{
					using (Pen p = new Pen(checkBox.ForeColor, 1))
					{
						cache.Graphics.DrawRectangle(p, rcCheck.Left, rcCheck.Top, rcCheck.Width,
							rcCheck.Height);
						if (checkBox.Checked)
						{
							rcCheck.Inflate(-2, -2);

							for (int l = 0; l < 3; l++)
							{
								Point pt1 = new Point((int)(1 + rcCheck.Left + rcCheck.Width / 3 - 2), 3 + (int)(rcCheck.Bottom - 4 - 1 - l));
								Point pt2 = new Point((int)(1 + rcCheck.Left + rcCheck.Width / 3), 3 + (int)(rcCheck.Bottom - 3 - l));
								Point pt3 = new Point(pt2.X + (int)rcCheck.Width / 2, pt2.Y - (int)rcCheck.Width / 2);
								cache.Graphics.DrawLine(p, pt1, pt2);
								cache.Graphics.DrawLine(p, pt2, pt3);
							}
						}
					}
				}

				if (rt == null)
					return;

				// Wrap mode and Kinsoku are set just before rendering, after the check mark has
				// been drawn.
				rt.WrapMode = checkBox.WrapMode;
				rt.Kinsoku = checkBox.Kinsoku;

				rt.Render(cache, rcText);
			}
		}
	}
}
