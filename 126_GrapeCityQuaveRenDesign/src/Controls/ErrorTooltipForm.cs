/*
 * Shows an error message in a borderless balloon window with a pointing tail, anchored just below
 * the top-left corner of another control and flipped above it or shifted left when it would leave
 * the screen's working area. The constructor builds the child controls, then InitalizeLocation
 * picks a TooltipPlacement, which the tail and outline painting code later reads through a cached
 * TailInfo. While visible, an application-wide message filter closes the balloon when the user
 * clicks or presses a key in the affected control or any of its descendants. Closing raises
 * TooltipClosed, and disposal of the affected control also closes the balloon.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ImageHelper = GrapeCity.QuaveRen.Design.Tools.ImageExtensions;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class ErrorTooltipForm : Form
	{
		private Label _errorText;
		private PictureBox _errorImage;
		private TooltipCloseButton _closeButton;

		/// <summary>
		/// Supplies the info colors, tooltip font and ControlIndent used to lay out the child
		/// controls.
		/// </summary>
		private readonly ControlRendering _controlRendering;
		protected readonly Control _affectedControl;
		private readonly IServiceProvider _serviceProvider;

		private ErrorTooltipMessageFilter _filter;
		/// <summary>
		/// Set once by InitalizeLocation and read by every tail and outline calculation; Top
		/// placements put the balloon above the control with its tail on the bottom edge.
		/// </summary>
		protected TooltipPlacement _tooltipPlacement;

		private const int TailHeight = 15;
		private const int TailOffset = 3;
		private const int TailGap = 15;
		private const int BalloonWidth = 268;
		private const int CornerWidth = 10;
		private const int ImageWidth = 24;
		private const int ImageHeight = 24;
		private const int CloseButtonWidth = 18;
		private const int CloseButtonHeight = 18;
		private const int TooltipGap = 5;
		private const int BalloonControlPadding = 15;

		public event EventHandler TooltipClosed;

		/// <summary>
		/// The order matters: InitializeComponent places the form below the control and sizes it,
		/// and only then can InitalizeLocation test the finished bounds against the screen.
		/// </summary>
		public ErrorTooltipForm(IServiceProvider serviceProvider, string tooltipMessage, Control affectedControl)
		{
			_serviceProvider = serviceProvider;
			_controlRendering = new ControlRendering(serviceProvider);
			_affectedControl = affectedControl;
			_affectedControl.Disposed += OnAffectedControlDisposed;

			InitializeComponent(serviceProvider, tooltipMessage);
			InitalizeLocation();
		}

		private void OnAffectedControlDisposed(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The image and close button are positioned before InitTextControl because the label's
		/// width is derived from their edges. The label is created first so GetTextHeight can
		/// measure it. The Magenta back color equals TransparencyKey, so everything outside the
		/// painted balloon path is see-through. The client height is the label height plus 30
		/// pixels.
		/// </summary>
		private void InitializeComponent(IServiceProvider serviceProvider, string tooltipMessage)
		{
			_errorText = GetTextControl(serviceProvider);
			_errorImage = new PictureBox();
			_closeButton = new TooltipCloseButton();
			SuspendLayout();
			// 
			// _errorImage
			// 
			_errorImage.Size = new Size(ImageWidth, ImageHeight);
			_errorImage.BackColor = _controlRendering.Colors.Info;
			_errorImage.Location = new Point(_controlRendering.ControlIndent + CornerWidth, BalloonControlPadding + CornerWidth);
			_errorImage.SizeMode = PictureBoxSizeMode.CenterImage;
			_errorImage.Image = ImageHelper.MakeTransparentCopy(GetImage());
			//
			// _closeButton
			//
			_closeButton.Text = CommonResources.ErrorTooltipForm_CloseButtonText;
			_closeButton.Location = new Point(BalloonWidth - CornerWidth - _controlRendering.ControlIndent - CloseButtonWidth, BalloonControlPadding + CornerWidth);
			_closeButton.Size = new Size(CloseButtonWidth, CloseButtonHeight);
			_closeButton.Click += OnCloseButtonClick;
			_closeButton.BackColor = _controlRendering.Colors.Info;
			_closeButton.ForeColor = _controlRendering.Colors.InfoText;
			_closeButton.Font = _controlRendering.Fonts.Tooltip;
			// 
			// _errorText
			//
			InitTextControl(_errorText, tooltipMessage);
			// 
			// ErrorTooltipForm
			// 
			var point = _affectedControl.PointToScreen(new Point(0, 0));
			Location = new Point(point.X, point.Y + TailGap + TooltipGap);
			AutoScaleBaseSize = new Size(TooltipGap, 13);
			BackColor = Color.Magenta;
			ClientSize = new Size(
				width: BalloonWidth,
				height: _errorText.Height + TailGap + BalloonControlPadding);
			FormBorderStyle = FormBorderStyle.None;
			Text = CommonResources.ErrorTooltipForm_InitializeComponent_TooltipWindow;
			StartPosition = FormStartPosition.Manual;
			TransparencyKey = Color.Magenta;
			ShowInTaskbar = false;
			Controls.Add(_errorText);
			Controls.Add(_errorImage);
			Controls.Add(_closeButton);
			Closed += OnClosed;
			ResumeLayout(false);
		}

		/// <summary>
		/// The label fills the gap between the image and the close button with one ControlIndent on
		/// each side, so its width is 206 minus four times ControlIndent. Its width must be set
		/// before GetTextHeight, which wraps the text at that width.
		/// </summary>
		protected virtual void InitTextControl(Label control, string tooltipMessage)
		{
			control.Text = tooltipMessage;
			control.BackColor = _controlRendering.Colors.Info;
			control.UseCompatibleTextRendering = true;
			control.ForeColor = _controlRendering.Colors.InfoText;
			control.Font = _controlRendering.Fonts.Tooltip;
			control.Width = _closeButton.Left - _controlRendering.ControlIndent - (_errorImage.Right + _controlRendering.ControlIndent);
			control.Height = GetTextHeight();
			control.Location =
				new Point(_errorImage.Right + _controlRendering.ControlIndent,
				BalloonControlPadding + CornerWidth);
		}

		protected virtual Bitmap GetImage()
		{
			return CommonResources.error;
		}

		protected virtual Label GetTextControl(IServiceProvider serviceProvider)
		{
			return new LabelEx(serviceProvider);
		}

		/// <summary>
		/// Example: when the form's right edge passes the working area, Left becomes control X plus
		/// control width minus 268, which right-aligns the balloon with the control. When the
		/// bottom overflows, the form moves above the control with a 5-pixel gap.
		/// </summary>
		protected virtual void InitalizeLocation()
		{
			var screen = GetScreen();
			var screenLocation = _affectedControl.PointToScreen(new Point(0, 0));
			var isRightPlaced = false;
			var isBottomPlaced = false;

			if (Right - screen.WorkingArea.Right > 0)
			{
				Left = screenLocation.X + _affectedControl.Width - BalloonWidth;
				isRightPlaced = true;
			}

			if (Bottom - screen.WorkingArea.Bottom > 0)
			{
				Top = screenLocation.Y - (TooltipGap + Height);
				isBottomPlaced = true;
			}

			// "Bottom placed" means the form overflowed at the bottom and now sits above the
			// control, so it maps to a Top placement.
			if (isBottomPlaced && isRightPlaced)
			{
				_tooltipPlacement = TooltipPlacement.TopRight;
			}
			else if (isBottomPlaced)
			{
				_tooltipPlacement = TooltipPlacement.TopLeft;
			}
			else if (isRightPlaced)
			{
				_tooltipPlacement = TooltipPlacement.BottomRight;
			}
			else
			{
				_tooltipPlacement = TooltipPlacement.BottomLeft;
			}

			// Top placements have no tail above the balloon body, so the children move up by the
			// 15 pixels that the tail would otherwise take.
			if (_tooltipPlacement == TooltipPlacement.TopLeft || _tooltipPlacement == TooltipPlacement.TopRight)
			{
				_errorText.Top -= TailHeight;
				_errorImage.Top -= TailHeight;
				_closeButton.Top -= TailHeight;
			}
		}

		/// <summary>
		/// Prefers CoreUIService and falls back to IUIService, so the screen is found from the
		/// designer's dialog owner window when there is one.
		/// </summary>
		private Screen GetScreen()
		{
			IUIService uiService = _serviceProvider.GetService(typeof(CoreUIService)) as CoreUIService;
			if (uiService == null)
			{
				uiService = _serviceProvider.GetService(typeof(IUIService)) as IUIService;
			}
			// Reading Handle creates the window handle if it does not exist yet; it is used only
			// when no owner window is available.
			var handle = Handle;
			var ownerWindow = uiService?.GetDialogOwnerWindow();
			if (ownerWindow != null)
			{
				handle = ownerWindow.Handle;
			}
			return Screen.FromHandle(handle);
		}

		/// <summary>
		/// Unregisters the filter so Application no longer holds a reference to this disposed form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				RemoveMessageFilter();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The filter is active only while the balloon is shown, so input to the affected control
		/// is watched only then.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (Visible)
			{
				AddMessageFilter();
			}
			else
			{
				RemoveMessageFilter();
			}
		}

		private void RemoveMessageFilter()
		{
			if (_filter != null)
			{
				Application.RemoveMessageFilter(_filter);
			}
		}
		private void AddMessageFilter()
		{
			// Removing any earlier filter first keeps repeated show events from registering two
			// filters.
			RemoveMessageFilter();

			_filter = new ErrorTooltipMessageFilter(this);
			Application.AddMessageFilter(_filter);
		}

		/// <summary>
		/// Fills the balloon path with the info color and outlines it in black. Pixels outside the
		/// path keep the Magenta back color and so stay transparent.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			var region = new Region(new Rectangle(0, 0, BalloonWidth, Height));
			e.Graphics.SetClip(region, CombineMode.Replace);

			var path = CreateFormPath();
			using (Brush brush = new SolidBrush(SystemColors.Info))
			using (Pen pen = new Pen(Color.Black))
			{
				e.Graphics.FillPath(brush, path);
				e.Graphics.DrawPath(pen, path);
			}

			using (var r = new Region(path))
			{
				e.Graphics.ExcludeClip(r);
			}

			e.Graphics.ResetClip();
		}

		/// <summary>
		/// Computed on first access and then cached, so it reflects the placement in effect at that
		/// moment; a later change of _tooltipPlacement would not recompute it.
		/// </summary>
		protected TailInfo Tail => _tailInfo ?? (_tailInfo = GetTailInfo());
		private TailInfo GetTailInfo()
		{
			// Worked example with the 24-pixel minimum text height in BottomLeft: textHeight is
			// 39, balloonTop is 5 + 15 = 20, and bottomLineY is 20 + 39 - 6 = 53.
			var textHeight = GetTextHeight() + BalloonControlPadding;
			var balloonTop = TooltipGap + (_tooltipPlacement == TooltipPlacement.BottomLeft || _tooltipPlacement == TooltipPlacement.BottomRight ? TailGap : 0);
			var bottomLineY = balloonTop + textHeight - 6;
			var info = new TailInfo();
			switch (_tooltipPlacement)
			{
				// The five points run along the top edge from x 25 to 243 (the straight-edge span
				// in CreateFormPath). P3 is the tip, 15 pixels above the edge, and here it sits at
				// the left.
				case TooltipPlacement.BottomLeft:
					info.P1 = new Point(25, balloonTop);
					info.P2 = new Point(28, balloonTop);
					info.P3 = new Point(28, balloonTop - TailGap);
					info.P4 = new Point(43, balloonTop);
					info.P5 = new Point(243, balloonTop);
					break;
				case TooltipPlacement.BottomRight:
					info.P1 = new Point(25, balloonTop);
					info.P2 = new Point(225, balloonTop);
					info.P3 = new Point(240, balloonTop - TailGap);
					info.P4 = new Point(240, balloonTop);
					info.P5 = new Point(243, balloonTop);
					break;
				// The bottom-edge tails run right to left, from x 250 to 25, because the outline
				// is traced clockwise; P3 points 15 pixels below the bottom edge.
				case TooltipPlacement.TopLeft:
					info.P1 = new Point(250, bottomLineY);
					info.P2 = new Point(43, bottomLineY);
					info.P3 = new Point(28, bottomLineY + TailGap);
					info.P4 = new Point(28, bottomLineY);
					info.P5 = new Point(25, bottomLineY);
					break;
				case TooltipPlacement.TopRight:
					info.P1 = new Point(250, bottomLineY);
					info.P2 = new Point(247, bottomLineY);
					info.P3 = new Point(247, bottomLineY + TailGap);
					info.P4 = new Point(232, bottomLineY);
					info.P5 = new Point(25, bottomLineY);
					break;
				// Reached only for a value outside the four declared placements.
				default:
					throw new ArgumentOutOfRangeException(nameof(_tooltipPlacement));
			}
			return info;
		}

		private TailInfo _tailInfo;

		/// <summary>
		/// Outline vertices of the tail segment, in path order; P3 is always the tip.
		/// </summary>
		protected class TailInfo
		{
			public Point P1;
			public Point P2;
			public Point P3;
			public Point P4;
			public Point P5;
		}

		/// <summary>
		/// Traces the outline clockwise: top edge, top-right and bottom-right arcs, bottom edge,
		/// then the two left arcs. Each AddArc joins to the previous point with a straight line, so
		/// the edges need only approximate endpoints.
		/// </summary>
		private GraphicsPath CreateFormPath()
		{
			var textHeight = GetTextHeight() + BalloonControlPadding;
			var balloonTop = TooltipGap + (_tooltipPlacement == TooltipPlacement.BottomLeft || _tooltipPlacement == TooltipPlacement.BottomRight ? TailGap : 0);
			var bottomLineY = balloonTop + textHeight - 6;
			// Each arc is drawn in a 20x20 box, so every corner has a 10-pixel radius.
			const int cornerSize = CornerWidth * 2;
			var rightCornerTop = bottomLineY - cornerSize;

			var graphicsPath = new GraphicsPath();

			// 5 + 20 = 25 and 268 - 25 = 243, which match the tail's first and last x values.
			const int lineStartX = TooltipGap + cornerSize;
			const int lineEndX = BalloonWidth - lineStartX;
			AddTopLineToPath(graphicsPath, lineStartX, lineEndX, balloonTop);
			graphicsPath.AddArc(lineEndX, balloonTop, cornerSize, cornerSize, 270, 90);
			graphicsPath.AddArc(lineEndX, rightCornerTop, cornerSize, cornerSize, 360, 90);
			AddBottomLineToPath(graphicsPath, lineStartX, lineEndX, TooltipGap, bottomLineY);
			graphicsPath.AddArc(TooltipGap, rightCornerTop, cornerSize, cornerSize, 90, 90);
			graphicsPath.AddArc(TooltipGap, balloonTop, cornerSize, cornerSize, 180, 90);

			// Closes the gap from the last arc back to the start of the top edge.
			graphicsPath.CloseAllFigures();

			return graphicsPath;
		}

		/// <summary>
		/// Bottom placements replace the straight top edge with the four tail segments.
		/// </summary>
		private void AddTopLineToPath(GraphicsPath path, int lineStartX, int lineEndX, int balloonTop)
		{
			if (_tooltipPlacement == TooltipPlacement.BottomLeft || _tooltipPlacement == TooltipPlacement.BottomRight)
			{
				path.AddLine(Tail.P1, Tail.P2);
				path.AddLine(Tail.P2, Tail.P3);
				path.AddLine(Tail.P3, Tail.P4);
				path.AddLine(Tail.P4, Tail.P5);
			}
			else
			{
				path.AddLine(lineStartX, balloonTop, lineEndX, balloonTop);
			}
		}

		/// <summary>
		/// Top placements replace the straight bottom edge with the four tail segments.
		/// </summary>
		private void AddBottomLineToPath(GraphicsPath path, int lineStartX, int lineEndX, int padding, int bottomLineY)
		{
			// With the constants this gives x 250 on the right and 18 on the left, running right
			// to left to keep the clockwise order.
			var rightLineX = lineEndX + padding + 2;
			if (_tooltipPlacement == TooltipPlacement.TopRight || _tooltipPlacement == TooltipPlacement.TopLeft)
			{
				path.AddLine(Tail.P1, Tail.P2);
				path.AddLine(Tail.P2, Tail.P3);
				path.AddLine(Tail.P3, Tail.P4);
				path.AddLine(Tail.P4, Tail.P5);
			}
			else
			{
				path.AddLine(rightLineX, bottomLineY, lineStartX - (padding + 2), bottomLineY);
			}
		}

		/// <summary>
		/// Forwards the original sender to subscribers.
		/// </summary>
		private void OnClosed(object sender, EventArgs e)
		{
			TooltipClosed?.Invoke(sender, EventArgs.Empty);
		}

		private void OnCloseButtonClick(object sender, EventArgs e)
		{
			Close();
		}

		private Control AffectedControl => _affectedControl;

		/// <summary>
		/// Measures the wrapped text at the label's current width and never returns less than the
		/// 24-pixel image height. Example: a measured height of 13.6 rounds to 14 and is raised to
		/// 24.
		/// </summary>
		private int GetTextHeight()
		{
			// Returns 0 while the label does not exist yet.
			if (_errorText == null) return 0;
			var text = _errorText.Text;
			var font = _errorText.Font;
			var width = _errorText.Width;

			using (var graphics = CreateGraphics())
			{
				var fontSize = graphics.MeasureString(text, font, width);
				var temp = Convert.ToInt32(fontSize.Height);
				return temp > ImageHeight ? temp : ImageHeight;
			}
		}

		/// <summary>
		/// SW_SHOWNOACTIVATE shows the window without activating it, so keyboard focus stays where
		/// it was.
		/// </summary>
		internal void ShowWithoutFocus()
		{
			NativeMethods.ShowWindow(this.Handle, NativeMethods.SW_SHOWNOACTIVATE);
		}

		protected enum TooltipPlacement
		{
			BottomRight,
			BottomLeft,
			TopRight,
			TopLeft
		}

		/// <summary>
		/// Watches messages before they are dispatched and closes the balloon on input aimed at the
		/// affected control tree.
		/// </summary>
		private sealed class ErrorTooltipMessageFilter : IMessageFilter
		{
			private readonly ErrorTooltipForm _tooltipForm;

			public ErrorTooltipMessageFilter(ErrorTooltipForm tooltipForm)
			{
				_tooltipForm = tooltipForm;
			}
			/// <summary>
			/// Always returns false, so the click or key press still reaches its control after the
			/// balloon closes.
			/// </summary>
			public bool PreFilterMessage(ref Message m)
			{
				if (IsControlMatch(m.HWnd))
				{
					var message = (WM)m.Msg;
					switch (message)
					{
						case WM.LBUTTONDOWN:
						case WM.RBUTTONDOWN:
						case WM.MBUTTONDOWN:
						case WM.SYSKEYDOWN:
						// KEYFIRST has the same value as the key-down message, so a plain key
						// press also closes the balloon.
						case WM.KEYFIRST:
							_tooltipForm.Close();
							break;
					}
				}

				return false;
			}

			/// <summary>
			/// Matches the affected control itself first, then searches its descendants.
			/// </summary>
			private bool IsControlMatch(IntPtr handle)
			{
				if (handle == _tooltipForm.AffectedControl.Handle)
				{
					return true;
				}

				if (_tooltipForm.AffectedControl.Controls.Count == 0)
				{
					return false;
				}

				return IsChildControlMatch(handle, _tooltipForm.AffectedControl.Controls);
			}

			/// <summary>
			/// Depth-first search through nested child collections; it stops at the first handle
			/// match.
			/// </summary>
			private static bool IsChildControlMatch(IntPtr handle, Control.ControlCollection controls)
			{
				foreach (Control control in controls)
				{
					if (control.Handle == handle)
					{
						return true;
					}

					if (control.Controls.Count <= 0)
					{
						continue;
					}

					if (IsChildControlMatch(handle, control.Controls))
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// A small custom-painted close button whose X darkens while the cursor is over it.
		/// </summary>
		private sealed class TooltipCloseButton : Control
		{
			private static Color AdjustedBackColor
			{
				get
				{
					return
						ControlPaint.Light(SystemColors.Info, 1.4f);
				}
			}

			/// <summary>
			/// Hover changes only the X color, so a repaint on enter and on leave is enough.
			/// </summary>
			protected override void OnMouseEnter(EventArgs e)
			{
				Invalidate();
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				Invalidate();
			}

			private static Color BorderColor
			{
				get
				{
					return
						ControlPaint.Light(SystemColors.InfoText, 1f);
				}
			}

			/// <summary>
			/// Checks the live cursor position, so the color is correct on whatever repaint comes
			/// next.
			/// </summary>
			private Color XColor
			{
				get
				{
					if (IsMouseOver)
					{
						return SystemColors.InfoText;
					}
					return
						ControlPaint.Light(SystemColors.InfoText, 1f);
				}
			}

			/// <summary>
			/// Inset by one pixel so the fill does not cover the border lines.
			/// </summary>
			private static void PaintBackground(PaintEventArgs e, Rectangle rect)
			{
				using (var b = new SolidBrush(AdjustedBackColor))
				{
					e.Graphics.FillRectangle(b, rect.Left + 1, rect.Top + 1, rect.Width - 1, rect.Height - 1);
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				var left = ClientRectangle.Left;
				var top = ClientRectangle.Top;
				// One pixel smaller than the client area, so Right and Bottom still fall on
				// drawable pixels.
				var width = ClientRectangle.Width - 1;
				var height = ClientRectangle.Height - 1;
				var rect = new Rectangle(left, top, width, height);

				PaintBackground(e, rect);

				using (var penX = new Pen(XColor, 2))
				using (var penBorder = new Pen(BorderColor, 1))
				{
					// The four border lines stop one pixel short of each corner, which leaves the
					// corners slightly cut.
					e.Graphics.DrawLine(penBorder, rect.Left + 1, rect.Top, rect.Right - 1, rect.Top);
					e.Graphics.DrawLine(penBorder, rect.Right, rect.Top + 1, rect.Right, rect.Bottom - 1);
					e.Graphics.DrawLine(penBorder, rect.Right - 1, rect.Bottom, rect.Left + 1, rect.Bottom);
					e.Graphics.DrawLine(penBorder, rect.Left, rect.Bottom - 1, rect.Left, rect.Top + 1);

					e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					penX.EndCap = LineCap.Round;
					// For the 18x18 button, rect is 17x17 and the X spans an 8x8 box at offset 4,
					// 4.
					var symbolWidth = rect.Width / 2;
					var symbolHeight = rect.Height / 2;
					var symbolRect = new Rectangle((rect.Width - symbolWidth) / 2, (rect.Height - symbolHeight) / 2, symbolWidth, symbolHeight);
					e.Graphics.DrawLine(penX, symbolRect.Left, symbolRect.Top, symbolRect.Right, symbolRect.Bottom);
					e.Graphics.DrawLine(penX, symbolRect.Left, symbolRect.Bottom, symbolRect.Right, symbolRect.Top);
				}
			}

			private bool IsMouseOver => ClientRectangle.Contains(PointToClient(Cursor.Position));
		}
	}
}
