/*
 * Draws a text annotation as a filled, outlined box with its text centered, positioned and rotated
 * by the transform inherited from AnnotationFigure.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{
	/// <summary>
	/// Summary description for AnnotationTextBar.
	/// </summary>
	internal class AnnotationTextBar : AnnotationFigure
	{
		private ChartFont font;
		private string text;

		public AnnotationTextBar()
		{
			stickedPoints = new ArrayList[9];
			Font = new ChartFont();
			Text = string.Empty;
		}

		public ChartFont Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		#region implementation of abstract members
		/// <summary>
		/// Nine anchors on a 3 by 3 grid: 0 to 2 form the top row, 3 to 5 the middle and 6 to 8 the
		/// bottom, each running left, center, right. Index 4 is the box center; with Center
		/// placement it maps exactly onto the world anchor.
		/// </summary>
		internal override PointF GetAnchorPoint(int pointIndex)
		{
			PointF res;
			switch (pointIndex)
			{
				case 7: res = new PointF(Width / 2, 0); break;
				case 6: res = new PointF(0, 0); break;
				case 8: res = new PointF(Width, 0); break;
				case 4: res = new PointF(Width / 2, Height / 2); break;
				case 3: res = new PointF(0, Height / 2); break;
				case 5: res = new PointF(Width, Height / 2); break;
				case 1: res = new PointF(Width / 2, Height); break;
				case 0: res = new PointF(0, Height); break;
				case 2: res = new PointF(Width, Height); break;
				default: throw new ArgumentOutOfRangeException("pointIndex");
			}
			return transformPoint(res);
		}

		public override int AnchorPointsCount { get { return 9; } }
		#endregion

		public override void Draw(Device d)
		{
			if (ControlMouseHandler != null)
				d.RegisteredDrawStart();

			// Lists the corners as bottom-left, bottom-right, top-right, top-left, forming the
			// closed outline. Backdrop must be set before drawing.
			PointF[] points = new PointF[]
			{
				GetAnchorPoint(6),
				GetAnchorPoint(8),
				GetAnchorPoint(2),
				GetAnchorPoint(0)
			};

			Backdrop.GraphicsBackdrop.IsInvertedY = true;
			Backdrop.GraphicsBackdrop.FitToRectangle(points);

			Polyline fig = new Polyline(points);
			fig.IsClosed = true;
			fig.LineStyle = BorderLine;
			fig.FillStyle = Backdrop.GraphicsBackdrop;
			d.Draw(fig);

			TextStyle tStyle = Font.ToGraphicsTextStyle();
			tStyle.Align = TextAlign.Center;
			tStyle.Anchor = TextAnchor.Center;
			// The text is anchored at the transformed box center, the same point as anchor 4.
			Text text = new Text(tStyle, transformPoint(new Vector2d(Width / 2, Height / 2)), Text);
			d.Draw(text);

			if (ControlMouseHandler != null)
				d.RegisteredDrawEnd(ControlMouseHandler);
		}
	}
}
