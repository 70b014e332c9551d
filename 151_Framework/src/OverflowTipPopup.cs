#region using
using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Framework.Views;
#if SS
using GrapeCity.Win.SpreadSheet.UI;
using GrapeCity.Win.SpreadSheet.Internal;
#else
#endif
#endregion
#if SS
#else
internal sealed class OverflowTipPopup : ElementTipBase
{
    internal enum TipPhase { Hidden, Pending, Visible }
    private PopupController tip;
    private TipPhase phase;
    private System.Windows.Forms.Timer timer;
    public TipPhase TipState { get { return this.phase; } }
    public OverflowTipPopup(IElement owner) : this(owner, null) { }
    private int delayInterval = AppFonts.TipDelayInterval;
    private int displayInterval = AppFonts.TipDisplayInterval;
    public OverflowTipPopup(IElement owner, PopupController view) : base(owner)
    { this.tip = (view == null ? new CursorToolTip(owner) : view); }
    public void Show(string text) { ToolTipLabel label = new ToolTipLabel(); label.Text = text; Show(label); }
    public void Show(Image image, string text)
    {
        ImageLabel label = new ImageLabel();
        label.Image = image; label.Text = text; label.ContentAlignment = ContentAlignment.MiddleLeft;
        label.AutoSize = true;
        label.BackColor = Color.Transparent;
        label.ForeColor = SystemColors.InfoText;
        label.Font = AppFonts.SystemTipFont;
        Show(label);
    }
    public void Show(IElement content)
    {
        if (this.phase == TipPhase.Pending)
        {
            StopTimer();
            this.phase = TipPhase.Pending;
            RunAfter(delayInterval, delegate(object sender, EventArgs e) { ShowNow(content); });
        }
        else
        {
            if (this.phase == TipPhase.Visible)
            {
                Hide();
                this.phase = TipPhase.Pending;
                ShowNow(content);
            }
            else { this.phase = TipPhase.Pending; RunAfter(delayInterval, delegate(object sender, EventArgs e) { ShowNow(content); }); }
        }
    }
    private void RunAfter(int interval, EventHandler action)
    {
        if (interval <= 0) action(this, EventArgs.Empty);
        else
        {
            if (this.timer == null) this.timer = new System.Windows.Forms.Timer();
            this.timer.Interval = interval;
            EventHandler[] reference = new EventHandler[1];
            this.timer.Tick += reference[0] = delegate(object sender, EventArgs e)
            { this.timer.Stop(); this.timer.Tick -= reference[0]; action(this, EventArgs.Empty); };
            this.timer.Start();
        }
    }
    private void StopTimer()
    {
        if (this.timer != null) { this.timer.Stop(); this.timer.Dispose(); this.timer = null; }
    }
    private void ShowNow(IElement content)
    {
        if (this.phase == TipPhase.Pending)
        {
            this.phase = TipPhase.Visible; tip.Show(content);
            if (displayInterval > 0)
            {
                RunAfter(displayInterval, delegate(object sender, EventArgs e) { Hide(); });
                return;
            }
            StopTimer();
        }
    }
    public void Hide() { if (this.phase == TipPhase.Hidden) return; this.phase = TipPhase.Hidden; tip.Hide(); StopTimer(); }
    public int DelayInterval { get { return delayInterval; } set { delayInterval = value; } }
    public int DisplayInterval { get { return displayInterval; } set { displayInterval = value; } }
    public PopupController Tip { get { return tip; } }
}
#endif
