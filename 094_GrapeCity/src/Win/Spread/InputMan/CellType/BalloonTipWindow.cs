using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The top-level window of a balloon tip: a body in <see cref="BalloonTipInformation.Shape"/> with a stem pointing at
    /// the anchor, shown above (Top*) or below (Bottom*) it, the stem at the anchor's left quarter, centre or right quarter.
    /// It never takes the focus; a click on the close button, the end of <see cref="BalloonTipInformation.Delay"/> or
    /// <see cref="HideTip"/> hides it, fading when <see cref="UseFading"/> is on.
    /// </summary>
    internal class BalloonTipWindow : Form
    {
        private const int CS_DROPSHADOW = 0x00020000;
        private const int StemHeight = 12;
        private const int Gap = 6;
        private const int CloseSize = 12;
        private readonly Timer _delayTimer = new Timer();
        private readonly Timer _fadeTimer = new Timer { Interval = 30 };
        private bool _fadingOut;
        private Rectangle _body;
        private Point _stemEnd;
        private FrameShape _shape;
        private int _stemExtent;
        private BalloonTipInformation _tipInfo = new BalloonTipInformation();

        public BalloonTipWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            _delayTimer.Tick += delegate { _delayTimer.Stop(); HideTip(); };
            _fadeTimer.Tick += OnFadeTick;
        }

        public bool ShowShadow { get; set; }

        public bool UseFading { get; set; }

        public BalloonTipInformation TipInfo
        {
            get { return _tipInfo; }
            set { _tipInfo = value ?? new BalloonTipInformation(); }
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (ShowShadow)
                    cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        private Font CaptionFont
        {
            get { return TipInfo.CaptionFont ?? new Font(Font, FontStyle.Bold); }
        }

        private Font TextFont
        {
            get { return TipInfo.TextFont ?? Font; }
        }

        private Icon TipIcon
        {
            get
            {
                if (TipInfo.CustomIcon != null)
                    return TipInfo.CustomIcon;
                switch (TipInfo.IconType)
                {
                    case ToolTipIcon.Info: return SystemIcons.Information;
                    case ToolTipIcon.Warning: return SystemIcons.Warning;
                    case ToolTipIcon.Error: return SystemIcons.Error;
                }
                return null;
            }
        }

        /// <summary>The close button's box in the body's top right corner.</summary>
        private Rectangle CloseBounds
        {
            get { return new Rectangle(_body.Right - Gap - CloseSize, _body.Top + Gap, CloseSize, CloseSize); }
        }

        /// <summary>Shows the tip pointing at <paramref name="anchor"/> (in <paramref name="target"/>'s client coordinates).</summary>
        public void Show(Control target, Rectangle anchor, TipPosition position)
        {
            _fadeTimer.Stop();
            _delayTimer.Stop();
            Controls.Clear();
            Size bodySize = MeasureBody();
            bool above = position == TipPosition.TopLeft || position == TipPosition.TopCenter || position == TipPosition.TopRight;
            bool right = position == TipPosition.TopRight || position == TipPosition.BottomRight;
            Rectangle screenAnchor = target.RectangleToScreen(anchor);
            int tipX = position == TipPosition.TopCenter || position == TipPosition.BottomCenter
                ? screenAnchor.Left + screenAnchor.Width / 2
                : right ? screenAnchor.Right - screenAnchor.Width / 4 : screenAnchor.Left + screenAnchor.Width / 4;

            AngleStem stem = new AngleStem();
            _body = new Rectangle(new Point(0, above ? 0 : StemHeight), bodySize);
            _stemEnd = new Point(right ? bodySize.Width - stem.ConnectedIndent : stem.ConnectedIndent, above ? bodySize.Height + StemHeight : 0);
            stem.MainShapeBounds = _body;
            stem.EndSpot = _stemEnd;

            FrameShape shape = TipInfo.Shape ?? new RectangleFrameShape();
            shape.Bounds = _body;
            using (Region bodyRegion = shape.CreateRegion())
                Region = stem.AddStem(bodyRegion);
            _shape = shape;
            _stemExtent = right ? -stem.ConnectedExtent : stem.ConnectedExtent;

            Bounds = new Rectangle(tipX - _stemEnd.X, above ? screenAnchor.Top - bodySize.Height - StemHeight : screenAnchor.Bottom,
                bodySize.Width, bodySize.Height + StemHeight);
            if (TipInfo.CustomControl != null)
            {
                TipInfo.CustomControl.Location = new Point(_body.Left + Gap, _body.Top + Gap + HeaderHeight());
                Controls.Add(TipInfo.CustomControl);
            }
            _fadingOut = false;
            Opacity = UseFading ? 0 : 1;
            Show();
            if (UseFading)
                _fadeTimer.Start();
            if (TipInfo.Delay > 0)
            {
                _delayTimer.Interval = TipInfo.Delay;
                _delayTimer.Start();
            }
        }

        public void HideTip()
        {
            _delayTimer.Stop();
            if (UseFading && Visible)
            {
                _fadingOut = true;
                _fadeTimer.Start();
                return;
            }
            _fadeTimer.Stop();
            Hide();
        }

        private void OnFadeTick(object sender, EventArgs e)
        {
            double opacity = Opacity + (_fadingOut ? -0.1 : 0.1);
            if (opacity >= 1 || opacity <= 0)
            {
                _fadeTimer.Stop();
                if (_fadingOut)
                {
                    Hide();
                    return;
                }
            }
            Opacity = Math.Max(0, Math.Min(1, opacity));
        }

        /// <summary>Height of the icon/caption/close-button line, 0 when there is none of them.</summary>
        private int HeaderHeight()
        {
            int height = 0;
            if (TipIcon != null)
                height = 16;
            if (!string.IsNullOrEmpty(TipInfo.Caption))
                height = Math.Max(height, CaptionFont.Height);
            if (TipInfo.ShowCloseButton)
                height = Math.Max(height, CloseSize);
            return height == 0 ? 0 : height + Gap;
        }

        private Size MeasureBody()
        {
            if (!TipInfo.AutoSize)
                return TipInfo.Size;
            Size content;
            if (TipInfo.CustomControl != null)
                content = TipInfo.CustomControl.Size;
            else
                content = TextRenderer.MeasureText(TipInfo.Text ?? string.Empty, TextFont,
                    new Size(TipInfo.MaxWidth > 0 ? TipInfo.MaxWidth - 2 * Gap : int.MaxValue, int.MaxValue), TextFormatFlags.WordBreak);
            int headerWidth = (TipIcon != null ? 16 + Gap : 0)
                + (string.IsNullOrEmpty(TipInfo.Caption) ? 0 : TextRenderer.MeasureText(TipInfo.Caption, CaptionFont).Width)
                + (TipInfo.ShowCloseButton ? Gap + CloseSize : 0);
            Size size = new Size(Math.Max(content.Width, headerWidth) + 2 * Gap, content.Height + HeaderHeight() + 2 * Gap);
            if (TipInfo.MaxWidth > 0)
                size.Width = Math.Min(size.Width, TipInfo.MaxWidth);
            if (TipInfo.MaxHeight > 0)
                size.Height = Math.Min(size.Height, TipInfo.MaxHeight);
            return size;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle all = ClientRectangle;
            if (TipInfo.UseVisualStyleBackColor)
                g.Clear(SystemColors.Info);
            else
            {
                g.Clear(TipInfo.BackColor);
                GradientEffect gradient = TipInfo.GradientEffect;
                if (gradient != null)
                    new Drawing.GradientRenderer(GradientEffect.GetGradientElement(gradient.Style, gradient.Direction))
                        .FillRectangle(g, all, gradient.StartColor, gradient.EndColor, Color.Empty);
            }
            if (_shape != null)
            {
                // The body's outline, opened where the stem leaves it, and the stem's two sides.
                int edgeY = _stemEnd.Y > _body.Top ? _body.Bottom - 1 : _body.Top;
                using (Pen pen = new Pen(SystemColors.WindowFrame))
                using (GraphicsPath bodyPath = _shape.CreatePath())
                using (Pen back = new Pen(TipInfo.UseVisualStyleBackColor ? SystemColors.Info : TipInfo.BackColor))
                {
                    g.DrawPath(pen, bodyPath);
                    g.DrawLine(back, _stemEnd.X, edgeY, _stemEnd.X + _stemExtent, edgeY);
                    g.DrawLine(pen, _stemEnd.X, edgeY, _stemEnd.X, _stemEnd.Y);
                    g.DrawLine(pen, _stemEnd.X + _stemExtent, edgeY, _stemEnd.X, _stemEnd.Y);
                }
            }
            int x = _body.Left + Gap, y = _body.Top + Gap;
            Icon icon = TipIcon;
            if (icon != null)
            {
                g.DrawIcon(icon, new Rectangle(x, y, 16, 16));
                x += 16 + Gap;
            }
            if (!string.IsNullOrEmpty(TipInfo.Caption))
                TextRenderer.DrawText(g, TipInfo.Caption, CaptionFont, new Point(x, y), TipInfo.CaptionForeColor);
            if (TipInfo.ShowCloseButton)
            {
                Rectangle close = CloseBounds;
                using (Pen pen = new Pen(TipInfo.CaptionForeColor, 2))
                {
                    g.DrawLine(pen, close.Left + 2, close.Top + 2, close.Right - 2, close.Bottom - 2);
                    g.DrawLine(pen, close.Right - 2, close.Top + 2, close.Left + 2, close.Bottom - 2);
                }
            }
            if (TipInfo.CustomControl == null && !string.IsNullOrEmpty(TipInfo.Text))
            {
                Rectangle textBounds = new Rectangle(_body.Left + Gap, _body.Top + Gap + HeaderHeight(), _body.Width - 2 * Gap, _body.Height - 2 * Gap - HeaderHeight());
                TextRenderer.DrawText(g, TipInfo.Text, TextFont, textBounds, TipInfo.TextForeColor, TextFormatFlags.WordBreak);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (TipInfo.ShowCloseButton && CloseBounds.Contains(e.Location))
                HideTip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _delayTimer.Dispose();
                _fadeTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
