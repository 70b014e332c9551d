using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace GrapeCity.QuaveRen.Chart.Graphics.Devices
{	/// <summary>
	/// Contains text measuring information.
	/// </summary>
	internal struct MeasureTextInfoEx 
	{
		private PointF[] textBounds;
		private RectangleF textRectangle;

		/// <summary>
		/// Gets text boundary.
		/// </summary>
		public PointF[] TextBounds
		{
			get
			{
				return this.textBounds;
			}
		}

		/// <summary>
		/// Gets text rectangle.
		/// </summary>
		public RectangleF TextRectangle
		{
			get
			{
				return this.textRectangle;
			}
		}

		/// <summary>
		/// ctor 
		/// </summary>
		public MeasureTextInfoEx(PointF[] textBounds, RectangleF textRectangle) 
		{
			this.textBounds = textBounds;
			this.textRectangle = textRectangle;
		}
	}

	/// <summary>
	/// <see cref="TextStyle"/>
	/// </summary>
	internal sealed class TextHelper
	{
		/// <summary>
		/// Private c'tor to prevent to create instance of static class.
		/// </summary>
		private TextHelper()
		{
		}
		#region StringFormate
		/// <summary>
		/// Creates a <see cref="StringFormat"/> object using specified <see cref="TextStyle"/> object.
		/// </summary>
		/// <param name="textStyle"><see cref="TextStyle"/> object to use.</param>
		/// <returns><see cref="StringFormat"/> object with applied <see cref="TextStyle"/> settings.</returns>
		public static StringFormat GetStringFormat(TextStyle textStyle)
		{
			StringFormat result = new StringFormat();
			StringFormatFlags svrflg = (StringFormatFlags)0;
			// Any other Align value leaves the StringFormat default, Near. The caller owns the
			// returned StringFormat and should dispose it.
			switch(textStyle.Align)
			{
				case TextAlign.Center:
					result.Alignment = StringAlignment.Center;
					break;
				case TextAlign.Left:
					result.Alignment = StringAlignment.Near;
					break;
				case TextAlign.Right:
					result.Alignment = StringAlignment.Far;
					break;
			}
			if(textStyle.IsVertical)
				svrflg |= StringFormatFlags.DirectionVertical;

			// Clipping is turned off only when neither size limit is set. If either one is
			// nonzero, drawing is clipped to the layout box.
			if(textStyle.MaxWidth == 0 && textStyle.MaxHeight == 0)
				svrflg |= StringFormatFlags.NoClip;

			result.FormatFlags = svrflg;
			return result;
		}

		/// <summary>
		/// Measure text size and return text boundary.
		/// </summary>
		public static MeasureTextInfoEx MeasureTextEx(string text, PointF anchorPoint,
			TextStyle textStyle, System.Drawing.Graphics g)
		{
			RectangleF textRectangle = MeasureText(text, anchorPoint, textStyle, g);
			// The corners run clockwise from the top-left: top-left, top-right, bottom-right,
			// bottom-left. With a nonzero angle they may form a rotated quadrilateral rather than
			// an axis-aligned box.
			PointF[] textBounds = new PointF[4];
			textBounds[0].X = textRectangle.Left;
			textBounds[0].Y = textRectangle.Top;
			textBounds[1].X = textRectangle.Right;
			textBounds[1].Y = textRectangle.Top;
			textBounds[2].X = textRectangle.Right;
			textBounds[2].Y = textRectangle.Bottom;
			textBounds[3].X = textRectangle.Left;
			textBounds[3].Y = textRectangle.Bottom;
			// The corners are rotated about the anchor point, not about the rectangle's centre, so
			// rotated text pivots on the point it is attached to. TextRectangle itself stays
			// unrotated. The angle is in degrees.
			if(textStyle.Angle != 0) 
			{
				using (Matrix myMatrix = new System.Drawing.Drawing2D.Matrix()) 
				{
					myMatrix.RotateAt(textStyle.Angle, anchorPoint);
					myMatrix.TransformPoints(textBounds);
				}
			}
			return new MeasureTextInfoEx(textBounds, textRectangle);
		}

		#endregion StringFormate
		#region MeasureText
		/// <summary>
		/// Measures <see cref="RectangleF"/> which bounds a specified text in a specified <see cref="System.Drawing.Graphics"/> object.
		/// </summary>
		/// <param name="text">Text to measure.</param>
		/// <param name="textStyle"><see cref="TextStyle"/> object with font settings.</param>
		/// <param name="anchorPoint"><see cref="PointF"/> object where the text being drawn.</param>
		/// <param name="g"><see cref="System.Drawing.Graphics"/> object that will be used to draw this text.</param>
		/// <returns>A <see cref="RectangleF"/> object that bounds this text.</returns>
		public static RectangleF MeasureText(string text, PointF anchorPoint, TextStyle textStyle, System.Drawing.Graphics g)
		{
			StringFormat stringFormat = GetStringFormat(textStyle);
			RectangleF result = new RectangleF();
			SizeF textSize = g.MeasureString(text, textStyle.Font, textStyle.MaxWidth, stringFormat);
			if(textStyle.MaxHeight != 0) 
			{
				// A nonzero MaxHeight caps the measured height, and the anchor offsets below use
				// this capped height. Zero means no height limit.
				textSize.Height = Math.Min(textSize.Height, textStyle.MaxHeight);
			}

			// The offsets move the rectangle so that the chosen anchor point of the text box lands
			// on anchorPoint. For example, a 100x20 box anchored Center at (50,50) gets its
			// location at (0,40). An unlisted anchor keeps zero offsets and behaves like TopLeft.
			float dx = 0, dy = 0;
			switch (textStyle.Anchor)
			{
				case TextAnchor.TopLeft:
					dx = 0; dy = 0; break;
				case TextAnchor.TopMiddle:
					dx = textSize.Width/2.0f; dy = 0; break;
				case TextAnchor.TopRight:
					dx = textSize.Width; dy = 0; break;
				case TextAnchor.MiddleLeft:
					dx = 0; dy = textSize.Height/2.0f; break;
				case TextAnchor.Center:
					dx = textSize.Width/2.0f; dy = textSize.Height/2.0f; break;
				case TextAnchor.MiddleRight:
					dx = textSize.Width; dy = textSize.Height/2.0f; break;
				case TextAnchor.BottomLeft:
					dx = 0; dy = textSize.Height; break;
				case TextAnchor.BottomMiddle:
					dx = textSize.Width/2.0f; dy = textSize.Height; break;
				case TextAnchor.BottomRight:
					dx = textSize.Width; dy = textSize.Height; break;
			}
			result.Location = new PointF(anchorPoint.X-dx, anchorPoint.Y-dy);
			result.Size = textSize;
			return result;
		}
		#endregion MeasureText
	}
}
