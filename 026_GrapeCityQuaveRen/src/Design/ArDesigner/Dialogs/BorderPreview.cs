using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	// Inside the namespace, so it is found before GrapeCity.QuaveRen.BorderEdges.
	using BorderEdges = FormatBorderDialog.BorderEdges;

	/// <summary>
	/// Preview of the border dialog: a sample box whose four edges are drawn in the styles and
	/// colours of m_borderContext (and its shadow). A click near an edge raises BorderClick with
	/// that edge, so the dialog can stamp the current style on it.
	/// </summary>
	internal class BorderPreview : UserControl
	{
		internal delegate void BorderClickHandler(BorderEdges edge);

		/// <summary>Edge styles and colours the preview draws; Undefined edges are drawn grey.</summary>
		internal sealed class BorderContext
		{
			public FormatDialogBorderLineStyle TopStyle = FormatDialogBorderLineStyle.Hidden;
			public FormatDialogBorderLineStyle LeftStyle = FormatDialogBorderLineStyle.Hidden;
			public FormatDialogBorderLineStyle RightStyle = FormatDialogBorderLineStyle.Hidden;
			public FormatDialogBorderLineStyle BottomStyle = FormatDialogBorderLineStyle.Hidden;
			public Color TopColor = Color.Black;
			public Color LeftColor = Color.Black;
			public Color RightColor = Color.Black;
			public Color BottomColor = Color.Black;
			public bool Shadow;
		}

		private const int Inset = 12;
		private const int ClickTolerance = 6;

		internal BorderContext m_borderContext = new BorderContext();

		public event BorderClickHandler BorderClick;

		public BorderPreview()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			BackColor = Color.White;
		}

		private Rectangle SampleBounds
		{
			get
			{
				var r = ClientRectangle;
				r.Inflate(-Inset, -Inset);
				return r;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var r = SampleBounds;
			if (r.Width <= 0 || r.Height <= 0)
				return;
			if (m_borderContext.Shadow)
			{
				var shadow = r;
				shadow.Offset(3, 3);
				e.Graphics.FillRectangle(Brushes.Gray, shadow);
				e.Graphics.FillRectangle(Brushes.White, r);
			}
			DrawEdge(e.Graphics, m_borderContext.TopStyle, m_borderContext.TopColor, r.Left, r.Top, r.Right, r.Top, 0, 1);
			DrawEdge(e.Graphics, m_borderContext.BottomStyle, m_borderContext.BottomColor, r.Left, r.Bottom, r.Right, r.Bottom, 0, -1);
			DrawEdge(e.Graphics, m_borderContext.LeftStyle, m_borderContext.LeftColor, r.Left, r.Top, r.Left, r.Bottom, 1, 0);
			DrawEdge(e.Graphics, m_borderContext.RightStyle, m_borderContext.RightColor, r.Right, r.Top, r.Right, r.Bottom, -1, 0);
		}

		/// <summary>(dx, dy) points inward; the second line of a double style is drawn there.</summary>
		private static void DrawEdge(Graphics g, FormatDialogBorderLineStyle style, Color color, int x1, int y1, int x2, int y2, int dx, int dy)
		{
			if (style == FormatDialogBorderLineStyle.Hidden)
				return;
			var undefined = style == FormatDialogBorderLineStyle.Undefined;
			using (var pen = new Pen(undefined ? Color.LightGray : color, GetWidth(style)))
			{
				pen.DashStyle = undefined ? DashStyle.Dot : GetDashStyle(style);
				g.DrawLine(pen, x1, y1, x2, y2);
				if (style == FormatDialogBorderLineStyle.Double || style == FormatDialogBorderLineStyle.ThickDouble)
				{
					var gap = (int)pen.Width * 2 + 1;
					g.DrawLine(pen, x1 + dx * gap, y1 + dy * gap, x2 + dx * gap, y2 + dy * gap);
				}
			}
		}

		private static float GetWidth(FormatDialogBorderLineStyle style)
		{
			switch (style)
			{
				case FormatDialogBorderLineStyle.ThickSolid:
				case FormatDialogBorderLineStyle.ThickDash:
				case FormatDialogBorderLineStyle.ThickDot:
				case FormatDialogBorderLineStyle.ThickDashDot:
				case FormatDialogBorderLineStyle.ThickDashDotDot:
				case FormatDialogBorderLineStyle.ThickDouble:
					return 2;
				case FormatDialogBorderLineStyle.ExtraThickSolid:
					return 3;
				default:
					return 1;
			}
		}

		private static DashStyle GetDashStyle(FormatDialogBorderLineStyle style)
		{
			switch (style)
			{
				case FormatDialogBorderLineStyle.Dash:
				case FormatDialogBorderLineStyle.ThickDash:
					return DashStyle.Dash;
				case FormatDialogBorderLineStyle.Dot:
				case FormatDialogBorderLineStyle.ThickDot:
					return DashStyle.Dot;
				case FormatDialogBorderLineStyle.DashDot:
				case FormatDialogBorderLineStyle.ThickDashDot:
					return DashStyle.DashDot;
				case FormatDialogBorderLineStyle.DashDotDot:
				case FormatDialogBorderLineStyle.ThickDashDotDot:
					return DashStyle.DashDotDot;
				default:
					return DashStyle.Solid;
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			var edge = HitTest(e.Location);
			if (edge.HasValue)
				BorderClick?.Invoke(edge.Value);
		}

		/// <summary>The edge nearest the point, when it lies within the tolerance of the sample box.</summary>
		internal BorderEdges? HitTest(Point p)
		{
			var r = SampleBounds;
			var outer = Rectangle.Inflate(r, ClickTolerance, ClickTolerance);
			if (!outer.Contains(p))
				return null;
			var distances = new[]
			{
				System.Math.Abs(p.Y - r.Top), System.Math.Abs(p.X - r.Left),
				System.Math.Abs(r.Right - p.X), System.Math.Abs(r.Bottom - p.Y)
			};
			var edges = new[] { BorderEdges.Top, BorderEdges.Left, BorderEdges.Right, BorderEdges.Bottom };
			var best = 0;
			for (var i = 1; i < distances.Length; i++)
				if (distances[i] < distances[best])
					best = i;
			return distances[best] <= ClickTolerance ? edges[best] : (BorderEdges?)null;
		}
	}
}
