using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public delegate void TextTipFetchEventHandler(object sender, TextTipFetchEventArgs e);

    /// <summary>The grid asks for the tip of the cell under the resting mouse; ShowTip shows TipText.</summary>
    public class TextTipFetchEventArgs : EventArgs
    {
        public TextTipFetchEventArgs(SheetView sheet, int row, int column, string tipText)
        {
            Sheet = sheet;
            Row = row;
            Column = column;
            TipText = tipText;
        }

        public SheetView Sheet { get; }
        public int Row { get; }
        public int Column { get; }
        public string TipText { get; set; }
        public bool ShowTip { get; set; }
    }

    /// <summary>Where a text tip shows: Floating beside the resting mouse.</summary>
    public enum TextTipPolicy
    {
        Floating
    }

    /// <summary>The colours and font of the grid's text tips.</summary>
    public class TipAppearance
    {
        public TipAppearance(System.Drawing.Color backColor, System.Drawing.Color foreColor, System.Drawing.Font font)
        {
            BackColor = backColor;
            ForeColor = foreColor;
            Font = font;
        }

        public System.Drawing.Color BackColor { get; }
        public System.Drawing.Color ForeColor { get; }
        public System.Drawing.Font Font { get; }
    }

    /// <summary>Text tips: the mouse resting on a cell raises TextTipFetch and shows the tip a handler allows.</summary>
    public partial class RalraNo
    {
        private ToolTip textTip;
        private string lastTipText;

        /// <summary>A grid with one sheet, "Sheet1" (the ribbon's previews and the search lists use it at once).</summary>
        public RalraNo(LegacyBehaviors legacyBehaviors) : this()
        {
            LegacyBehaviors = legacyBehaviors;
            Sheets.Add(new SheetView());
        }

        public event TextTipFetchEventHandler TextTipFetch;

        public TextTipPolicy TextTipPolicy { get; set; }

        /// <summary>The tips' colours and font; null leaves the system's tip look.</summary>
        public TipAppearance TextTipAppearance { get; set; }

        protected virtual void OnTextTipFetch(TextTipFetchEventArgs e)
        {
            TextTipFetch?.Invoke(this, e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (ActiveSheet == null || EditMode)
                return;
            System.Drawing.Point p = PointToClient(MousePosition);
            HitTestInformation info = HitTest(p.X, p.Y);
            if (info.Type != HitTestType.Viewport || info.ViewportInfo.Row < 0 || info.ViewportInfo.Column < 0)
                return;
            TextTipFetchEventArgs args = new TextTipFetchEventArgs(ActiveSheet, info.ViewportInfo.Row, info.ViewportInfo.Column,
                ActiveSheet.GetText(info.ViewportInfo.Row, info.ViewportInfo.Column));
            OnTextTipFetch(args);
            if (args.ShowTip && !string.IsNullOrEmpty(args.TipText))
            {
                GetMouseToolTip(true);
                TipAppearance look = TextTipAppearance;
                textTip.OwnerDraw = look != null;
                if (look != null)
                {
                    textTip.BackColor = look.BackColor;
                    textTip.ForeColor = look.ForeColor;
                }
                lastTipText = args.TipText;
                textTip.Show(args.TipText, this, p.X, p.Y + Cursor.Size.Height);
            }
        }

        /// <summary>The grid's mouse tooltip (cell text tips; hosts such as the formula bar add their buttons' tips); null until made.</summary>
        public ToolTip GetMouseToolTip(bool create)
        {
            if (textTip == null && create)
            {
                textTip = new ToolTip();
                textTip.Popup += OnTextTipPopup;
                textTip.Draw += OnTextTipDraw;
            }
            return textTip;
        }

        /// <summary>Hides the mouse tooltip where it shows on the window.</summary>
        public void HideMouseToolTip(IWin32Window window)
        {
            textTip?.Hide(window);
        }

        /// <summary>Sizes an owner-drawn tip to its text in the appearance's font.</summary>
        private void OnTextTipPopup(object sender, PopupEventArgs e)
        {
            System.Drawing.Font font = TextTipAppearance?.Font;
            if (textTip.OwnerDraw && font != null)
            {
                string text = e.AssociatedControl == this ? lastTipText : textTip.GetToolTip(e.AssociatedControl);
                System.Drawing.Size size = TextRenderer.MeasureText(text ?? string.Empty, font);
                e.ToolTipSize = new System.Drawing.Size(size.Width + 6, size.Height + 4);
            }
        }

        private void OnTextTipDraw(object sender, DrawToolTipEventArgs e)
        {
            TipAppearance look = TextTipAppearance;
            e.DrawBackground();
            e.DrawBorder();
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, look?.Font ?? e.Font, e.Bounds, look?.ForeColor ?? System.Drawing.SystemColors.InfoText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            textTip?.Hide(this);
        }
    }
}
