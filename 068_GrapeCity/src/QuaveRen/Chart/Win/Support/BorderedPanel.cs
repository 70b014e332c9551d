/*
 * Paints a panel's background itself instead of leaving it to the base class. It clears the area
 * with the parent's back color, fills a rectangle or rounded rectangle with a linear gradient from
 * BackColor to EndColor, then draws a border. FixedSingle strokes the same path with a pen, and
 * Fixed3D draws a bevel over the plain client rectangle. BuildBorderPath shapes the path from the
 * border style, width and CornerCurveMode flags, and EffectiveCornerRadius caps the radius at half
 * the client width or height. Property setters repaint immediately only in design mode; at run
 * time, a change shows on the next paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	using Graphics = System.Drawing.Graphics;
		/// <summary>
	/// 说明：这个类是一个很酷的面板
	/// 关键字：酷炫效果，漂亮，Gradient，Border
	/// </summary>
	internal class BorderedPanel : Panel
	{
		#region 常量及定义

		/// <summary>
		///	定义边框上是否有圆角
		/// </summary>
		[Flags]
		public enum CornerCurveMode
		{
			/// <summary>
			/// 无圆角
			/// </summary>
			None = 0x00,
			/// <summary>
			/// 左上角有圆角
			/// </summary>
			TopLeft = 0x01,
			/// <summary>
			/// 右上角有圆角
			/// </summary>
			TopRight = 0x02,
			/// <summary>
			/// 左下角有圆角
			/// </summary>
			BottomLeft = 0x04,
			/// <summary>
			/// 右下角有圆角
			/// </summary>
			BottomRight = 0x08,			
			/// <summary>
			/// 四个角全有圆角
			/// </summary>
			All = 0x0F 
		}
		#endregion
		#region 私有变量
		//开始颜色
		private Color startColor = SystemColors.Window;
		//结束颜色
		private Color endColor = SystemColors.Window;
		//渐变模式
		private LinearGradientMode gradientMode = LinearGradientMode.Horizontal;
		//边框样式
		private BorderStyle borderStyle = BorderStyle.None;
		//边框颜色
		private Color borderColor = SystemColors.WindowFrame;
		//边框粗细
		private int borderWidth = 1;
		//圆角
		private int cornerRadius = 0;
		//边角模式
		private CornerCurveMode cornerCurveMode = CornerCurveMode.All;
		#endregion
		#region 接口属性函数实现
		/// <summary>
		/// The getter returns startColor, the gradient's first color, rather than the base
		/// control's stored color.
		/// </summary>
		[DefaultValue(typeof(Color), "Window")]
		[Category("Appearance")]
		public override Color BackColor
		{
			get { return startColor; }
			set
			{
				startColor = value;
				//设计模式下重绘
				if (DesignMode)
				{
					// Outside the designer, no repaint is requested, so the new color appears on
					// the next paint, such as after a resize.
					Invalidate();
				}
			}
		}
		/// <summary>
		/// The gradient's end color; when it equals BackColor, painting uses a vertical gradient.
		/// </summary>
		[DefaultValue(typeof(Color), "Window")]
		[Category("Appearance")]
		public Color EndColor
		{
			get { return endColor; }
			set
			{
				endColor = value;
				//设计模式下重绘
				if (DesignMode)
				{
					Invalidate();
				}
			}
		}
		[Category("Appearance")]
		public LinearGradientMode GradientMode
		{
			get { return gradientMode; }
			set
			{
				gradientMode = value;
				//设计模式下重绘
				if (DesignMode)
				{
					Invalidate();
				}
			}
		}
		/// <summary>
		/// This property has the same name as Panel.BorderStyle and hides it: painting reads this
		/// field, and the base property is left unchanged.
		/// </summary>
		[DefaultValue(typeof(BorderStyle), "None")]
		[Category("Appearance")]
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				//设计模式下重绘
				if (DesignMode)
				{
					Invalidate();
				}
			}
		}
		[DefaultValue(typeof(Color), "WindowFrame")]
		[Category("Appearance")]
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				borderColor = value;
				//设计模式下重绘
				if (DesignMode)
				{
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Used as the pen width for FixedSingle borders; above 1, it also insets the path by
		/// floor(width / 2).
		/// </summary>
		[DefaultValue(typeof(int), "1")]
		[Category("Appearance")]
		public int BorderWidth
		{
			get { return borderWidth; }
			set
			{
				borderWidth = value;
				//设计模式下重绘
				if (DesignMode)
				{
					Invalidate();
				}
			}
		}
		/// <summary>
		/// The requested radius; EffectiveCornerRadius caps it before use.
		/// </summary>
		[DefaultValue(typeof(int), "0")]
		[Category("Appearance")]
		public int CornerRadius
		{
			get { return cornerRadius; }
			set
			{
				cornerRadius = value;
				//设计模式下重绘
				if (DesignMode)
				{
					Invalidate();
				}
			}
		}
		[DefaultValue(typeof(CornerCurveMode), "All")]
		[Category("Appearance")]
		public CornerCurveMode CornerCurveModeSetting
		{
			get { return cornerCurveMode; }
			set
			{
				cornerCurveMode = value;
				//设计模式下重绘
				if (DesignMode)
				{
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Returns 0 when no corner is rounded; otherwise caps the radius at half the width, then
		/// at half the height. For a 50x30 client area and radius 20: 20 is not greater than 25,
		/// but it is greater than 15, so the result is 15.
		/// </summary>
		private int EffectiveCornerRadius
		{
			get
			{
				int radius = 0;
				if (CornerCurveModeSetting != CornerCurveMode.None)  // Speed things up if no curve
				{
					radius = CornerRadius;
					if (radius > (ClientRectangle.Width / 2))
					{
						radius = FloorToInt(ClientRectangle.Width / 2);
					}
					if (radius > (ClientRectangle.Height / 2))
					{
						radius = FloorToInt(ClientRectangle.Height / 2);
					}
				}

				return radius;
			}
		}
		#endregion
		#region 构造函数
		/// <summary>
		/// 初始化实例
		/// </summary>
		public BorderedPanel()
		{
			//初始化样式
			InitializeStyles();
			//初始化组件
			InitializeComponent();
		}
		/// <summary>
		/// 初始化样式
		/// </summary>
		private void InitializeStyles()
		{
			//双缓冲
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			// With AllPaintingInWmPaint, the background is painted in the same pass as the rest of
			// the control; ResizeRedraw repaints the whole control on every resize, since the
			// gradient and corners depend on its size.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			//自定义绘制
			this.SetStyle(ControlStyles.UserPaint, true);
			//支持透明度
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}
		/// <summary>
		/// 初始化组件
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			//背景全透明
			BackColor = Color.Transparent;
			//无边框
			BorderStyle = BorderStyle.None;
			ResumeLayout(false);
		}
		#endregion

		#region 重载：响应Windows及自定义消息的方法



		/// <summary>
		/// 绘制背景
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			#region 清除背景
			// Clears the whole clip area first, so pixels outside rounded corners show the
			// parent's color.
			using (Brush parentBrush = new SolidBrush(Parent.BackColor))
			{
				e.Graphics.FillRectangle(parentBrush, e.ClipRectangle);
			}
			#endregion

			#region 设置绘图质量
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			#endregion

			#region 设置绘制区域
			Rectangle paintBounds = ClientRectangle;

			// A zero width or height is raised to 1, because LinearGradientBrush rejects an empty
			// rectangle.
			if (ClientRectangle.Width == 0)
			{
				paintBounds.Width += 1;
			}

			if (ClientRectangle.Height == 0)
			{
				paintBounds.Height += 1;
			}
			#endregion

			#region 两种颜色一样，矫正G方向为垂直

			// Only the mode used for this paint changes; the stored mode is kept.
			LinearGradientMode paintMode = gradientMode;
			if (startColor == endColor)
			{
				// If the gradient colors are the same, let's force the output image gradient to be vertical for 'speed' performance
				paintMode = LinearGradientMode.Vertical;
			}
			#endregion

			#region 绘制背景
			using (GraphicsPath borderPath = BuildBorderPath())
			{
				using (LinearGradientBrush gradientBrush = new LinearGradientBrush(paintBounds, startColor, endColor, paintMode))
				{
					e.Graphics.FillPath(gradientBrush, borderPath);
				}
					// The border is drawn after the fill so that it sits on top of the gradient
					// edge.
					switch (borderStyle)
				{
					case BorderStyle.FixedSingle:
						using (Pen borderPen = new Pen(borderColor, borderWidth))
						{
							e.Graphics.DrawPath(borderPen, borderPath);
						}
						break;
					case BorderStyle.Fixed3D:
						// The bevel is drawn on the client rectangle, which matches the square
						// path built for Fixed3D.
						DrawBevel(e.Graphics, this.ClientRectangle);
						break;
					case BorderStyle.None:
						break;
				}
			}
			#endregion
		}
		#endregion
		protected GraphicsPath BuildBorderPath()
		{
			GraphicsPath path = new GraphicsPath();
			// Fixed3D always uses a square outline, so the bevel fits the fill exactly.
			if (borderStyle == BorderStyle.Fixed3D)
			{
				path.AddRectangle(this.ClientRectangle);
			}
			else
			{
				try
				{
					int radius = 0;
					Rectangle bounds = this.ClientRectangle;
					int inset = 0;

					switch (borderStyle)
					{
						case BorderStyle.FixedSingle:
							if (borderWidth > 1)
							{
								// A pen stroke is centered on the path, so insetting by half the
								// width keeps it inside the client area. Width 3 gives an inset of
								// 1; width 4 gives 2.
								inset = FloorToInt(borderWidth / 2);
							}
							radius = EffectiveCornerRadius;
							break;

						case BorderStyle.None:
						case BorderStyle.Fixed3D:
							radius = EffectiveCornerRadius;
							break;
					}

					if (radius == 0)
					{
						// A negative inflate shrinks each side by the inset.
						bounds.Inflate(-inset, -inset);
						path.AddRectangle(bounds);
					}
					else
					{
						// The far edge is the last pixel minus the inset. For a width of 100 and
						// an inset of 1, right is 98.
						int right = bounds.Width - inset - 1;
						int bottom = bounds.Height - inset - 1;
						int diameter = 1;

						// A diameter of 1 gives an almost square corner, so only the flagged
						// corners appear rounded.
						if ((cornerCurveMode & CornerCurveMode.TopRight) == CornerCurveMode.TopRight)
						{
							diameter = radius * 2;
						}
						else
						{
							diameter = 1;
						}

						// The arcs are added clockwise from the top right; GraphicsPath joins
						// consecutive arcs with straight lines, which form the edges.
						path.AddArc(right - diameter, inset, diameter, diameter, 270F, 90F);

						if ((cornerCurveMode & CornerCurveMode.BottomRight) == CornerCurveMode.BottomRight)
						{
							diameter = radius * 2;
						}
						else
						{
							diameter = 1;
						}

						path.AddArc(right - diameter, bottom - diameter, diameter, diameter, 0F, 90F);

						if ((cornerCurveMode & CornerCurveMode.BottomLeft) == CornerCurveMode.BottomLeft)
						{
							diameter = radius * 2;
						}
						else
						{
							diameter = 1;
						}

						path.AddArc(inset, bottom - diameter, diameter, diameter, 90F, 90F);

						if ((cornerCurveMode & CornerCurveMode.TopLeft) == CornerCurveMode.TopLeft)
						{
							diameter = radius * 2;
						}
						else
						{
							diameter = 1;
						}

						path.AddArc(inset, inset, diameter, diameter, 180F, 90F);
						// Closing the figure adds the last edge, from the top-left arc back to the
						// top-right arc.
						path.CloseFigure();
					}
				}
				catch (Exception)
				{
					// If building the arcs throws, the outline falls back to the plain client
					// rectangle.
					path.AddRectangle(this.ClientRectangle);
				}
			}

			return path;
		}
		/// <summary>
		/// Draws two nested lines on each side: darker shades top and left, lighter shades bottom
		/// and right. Width and Height are used as far coordinates, which matches ClientRectangle
		/// because its origin is 0,0.
		/// </summary>
		public void DrawBevel(Graphics graphics, Rectangle bounds)
		{
			// This changes the smoothing mode of the caller's Graphics object and leaves it
			// changed.
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.DrawLine(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Y);
			graphics.DrawLine(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.X, bounds.Height - 1);
			graphics.DrawLine(SystemPens.ControlDarkDark, bounds.X + 1, bounds.Y + 1, bounds.Width - 1, bounds.Y + 1);
			graphics.DrawLine(SystemPens.ControlDarkDark, bounds.X + 1, bounds.Y + 1, bounds.X + 1, bounds.Height - 1);
			graphics.DrawLine(SystemPens.ControlLight, bounds.X + 1, bounds.Height - 2, bounds.Width - 2, bounds.Height - 2);
			graphics.DrawLine(SystemPens.ControlLight, bounds.Width - 2, bounds.Y + 1, bounds.Width - 2, bounds.Height - 2);
			graphics.DrawLine(SystemPens.ControlLightLight, bounds.X, bounds.Height - 1, bounds.Width - 1, bounds.Height - 1);
			graphics.DrawLine(SystemPens.ControlLightLight, bounds.Width - 1, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}
		private int FloorToInt(double value)
		{
			// Converts the number to text, parses it as a decimal, floors it and narrows it to
			// int. The callers pass integer-division results, so the value is already whole.
			return decimal.ToInt32(decimal.Floor(decimal.Parse(value.ToString())));
		}
	}
}
