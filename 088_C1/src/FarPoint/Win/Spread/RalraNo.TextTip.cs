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

    /// <summary>Text tips: the mouse resting on a cell raises TextTipFetch and shows the tip a handler allows.</summary>
    public partial class RalraNo
    {
        private ToolTip textTip;

        public RalraNo(LegacyBehaviors legacyBehaviors) : this()
        {
            LegacyBehaviors = legacyBehaviors;
        }

        public event TextTipFetchEventHandler TextTipFetch;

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
                (textTip ?? (textTip = new ToolTip())).Show(args.TipText, this, p.X, p.Y + Cursor.Size.Height);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            textTip?.Hide(this);
        }
    }
}
