using System.Drawing.Drawing2D;
using Ns.Common;
using GrapeCity.Win.Common;

namespace Ns.Controls
{
    /// <summary>Colours of a control part in each of its states.</summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ColorSet
    {
        public Color Normal { get; set; } = Color.Empty;
        public Color Hover { get; set; } = Color.Empty;
        public Color Selected { get; set; } = Color.Empty;
        public Color Disable { get; set; } = Color.Empty;

        /// <summary>The colour of a state, or the normal colour where the state has none.</summary>
        internal Color For(bool enabled, bool pressed, bool hover)
        {
            Color color = !enabled ? Disable : pressed ? Selected : hover ? Hover : Normal;
            return color.IsEmpty ? Normal : color;
        }
    }

    /// <summary>
    /// The product's flat button: a title and an icon on a (bordered) background whose colours
    /// follow the state (normal, hover, pressed, disabled). A click sets the form's DialogResult
    /// where the button has one, and a MouseHoverContextMenuStrip opens while the mouse rests on it.
    /// </summary>
    public class ucButton : Control
    {
        public enum ButtonStyle { None, Default, Normal, 通常, First, Second, Primary, Blue, Main, AccentBg, Action, Next, Close, Transparent, BtnFocusColor, アクティブボタン, 非選択ボタン }

        private static readonly Color Accent = Color.FromArgb(65, 109, 191);
        private ButtonStyle applyStyle;
        private bool hover, pressed;

        public ucButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(100, 36);
        }

        public ColorSet BackColorSet { get; } = new ColorSet { Normal = Color.White };
        public ColorSet BorderColorSet { get; } = new ColorSet { Normal = Color.LightGray };
        public ColorSet TitleColorSet { get; } = new ColorSet { Normal = Color.Black, Disable = SystemColors.GrayText };
        public ColorSet IconColorSet { get; } = new ColorSet();

        /// <summary>The accent styles (Primary, Blue, Main, Action, AccentBg, アクティブボタン) show white on the accent blue.</summary>
        public ButtonStyle ApplyStyle
        {
            get { return applyStyle; }
            set
            {
                applyStyle = value;
                switch (value)
                {
                    case ButtonStyle.Primary: case ButtonStyle.Blue: case ButtonStyle.Main: case ButtonStyle.Action: case ButtonStyle.AccentBg: case ButtonStyle.アクティブボタン:
                        BackColorSet.Normal = BorderColorSet.Normal = Accent;
                        TitleColorSet.Normal = Color.White;
                        break;
                }
                Invalidate();
            }
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public Font TitleFont { get; set; }
        public TextHAlign TitleHAlign { get; set; } = TextHAlign.Center;
        public TextVAlign TitleVAlign { get; set; } = TextVAlign.Middle;
        public bool EnableTitle { get; set; } = true;
        public bool EnableIcon { get; set; }
        public IconKey IconKey { get; set; }
        public Size IconSize { get; set; } = new Size(20, 20);
        public int IconTextSpace { get; set; }
        public Padding ContentMargin { get; set; }
        public bool BtnBorder { get; set; } = true;

        /// <summary>The title's font shrinks until it fits the button.</summary>
        public bool AutoShrink { get; set; }

        /// <summary>Shows the pressed colours while the mouse button is down.</summary>
        public bool Pushable { get; set; } = true;

        /// <summary>Set by the designer (debugging aid of the designer's own).</summary>
        public bool DebugDisable { get; set; }

        /// <summary>Set by the designer (Keys.None on every button here).</summary>
        public Keys Shortcut { get; set; }

        public string ToolTipMessage { get; set; } = string.Empty;

        public DialogResult DialogResult { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Form form = FindForm();
            if (DialogResult != DialogResult.None && form != null)
                form.DialogResult = DialogResult;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = pressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            (ContextMenuStrip as MouseHoverContextMenuStrip)?.ShowFor(this);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = Pushable;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            if (applyStyle != ButtonStyle.Transparent)
                using (var back = new SolidBrush(BackColorSet.For(Enabled, pressed, hover)))
                    g.FillRectangle(back, r);
            if (BtnBorder)
                using (var pen = new Pen(BorderColorSet.For(Enabled, pressed, hover)))
                    g.DrawRectangle(pen, r);
            Rectangle content = new Rectangle(ContentMargin.Left, ContentMargin.Top, Width - ContentMargin.Horizontal, Height - ContentMargin.Vertical);
            Image icon = EnableIcon ? IconManager.Instance.GetIcon(IconKey) : null;
            if (icon != null)
            {
                g.DrawImage(icon, new Rectangle(content.X, content.Y + (content.Height - IconSize.Height) / 2, IconSize.Width, IconSize.Height));
                content = new Rectangle(content.X + IconSize.Width + IconTextSpace, content.Y, content.Width - IconSize.Width - IconTextSpace, content.Height);
            }
            if (!EnableTitle || string.IsNullOrEmpty(Text))
                return;
            Font font = TitleFont ?? Font;
            float size = font.Size;
            while (AutoShrink && size > 6 && TextRenderer.MeasureText(Text, new Font(font.FontFamily, size, font.Style)).Width > content.Width)
                size -= 0.5f;
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                | (TitleHAlign == TextHAlign.Left ? TextFormatFlags.Left : TitleHAlign == TextHAlign.Right ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter)
                | (TitleVAlign == TextVAlign.Top ? TextFormatFlags.Top : TitleVAlign == TextVAlign.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter);
            using (var shown = new Font(font.FontFamily, size, font.Style))
                TextRenderer.DrawText(g, Text, shown, content, TitleColorSet.For(Enabled, pressed, hover), flags);
        }
    }

    /// <summary>A panel with rounded corners and a border line.</summary>
    public class RoundedPanel : Panel
    {
        public RoundedPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int CornerRadius { get; set; } = 3;
        public Color BorderColor { get; set; } = Color.LightGray;
        public int BorderThin { get; set; } = 1;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int d = Math.Max(1, CornerRadius * 2);
            Rectangle r = new Rectangle(BorderThin / 2, BorderThin / 2, Width - BorderThin - 1, Height - BorderThin - 1);
            using (var path = new GraphicsPath())
            {
                path.AddArc(r.X, r.Y, d, d, 180, 90);
                path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
                path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
                path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
                path.CloseFigure();
                if (BorderThin > 0)
                    using (var pen = new Pen(BorderColor, BorderThin))
                        e.Graphics.DrawPath(pen, path);
            }
        }
    }

    /// <summary>An icon in a filled circle, e.g. the help mark beside an input.</summary>
    public class ucCircleIcon : Control
    {
        public ucCircleIcon()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
        }

        public IconKey Icon { get; set; }
        public Color IconColor { get; set; } = Color.FromArgb(65, 109, 191);
        public Size IconSize { get; set; } = new Size(22, 22);
        public Color CircleColor { get; set; } = Color.FromArgb(240, 243, 250);
        public int CircleSize { get; set; } = 48;

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int size = Math.Min(CircleSize, Math.Min(Width, Height));
            var circle = new Rectangle((Width - size) / 2, (Height - size) / 2, size, size);
            using (var brush = new SolidBrush(CircleColor))
                e.Graphics.FillEllipse(brush, circle);
            Image image = IconManager.Instance.GetIcon(Icon);
            if (image != null)
                e.Graphics.DrawImage(image, new Rectangle((Width - IconSize.Width) / 2, (Height - IconSize.Height) / 2, IconSize.Width, IconSize.Height));
        }
    }

    /// <summary>A menu that opens beside its control while the mouse rests on the control.</summary>
    public class MouseHoverContextMenuStrip : ContextMenuStrip
    {
        /// <summary>The corner of the control that the menu opens from.</summary>
        public enum ContextMenuPivot { TopLeft, TopRight, BottomLeft, BottomRight }

        public MouseHoverContextMenuStrip()
        {
        }

        public MouseHoverContextMenuStrip(System.ComponentModel.IContainer container) : base(container)
        {
        }

        public Font MenuItemFont { get; set; }
        public Size MenuItemIconSize { get; set; } = new Size(16, 16);
        public ToolStripDropDownDirection ShowDirection { get; set; } = ToolStripDropDownDirection.Default;
        public Point ShowOffset { get; set; }
        public ContextMenuPivot ShowPivot { get; set; } = ContextMenuPivot.BottomLeft;

        /// <summary>Opens the menu at the pivot corner of the control, moved by ShowOffset.</summary>
        public void ShowFor(Control control)
        {
            if (Visible)
                return;
            if (MenuItemFont != null)
                foreach (ToolStripItem item in Items)
                    item.Font = MenuItemFont;
            ImageScalingSize = MenuItemIconSize;
            int x = ShowPivot == ContextMenuPivot.TopRight || ShowPivot == ContextMenuPivot.BottomRight ? control.Width : 0;
            int y = ShowPivot == ContextMenuPivot.BottomLeft || ShowPivot == ContextMenuPivot.BottomRight ? control.Height : 0;
            Show(control, new Point(x + ShowOffset.X, y + ShowOffset.Y), ShowDirection);
        }
    }
}
