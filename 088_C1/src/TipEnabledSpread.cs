/// <summary>
/// Extends the RalraNo Spread control so text tips are always shown, mouse-wheel input is ignored,
/// and Enter goes through dialog-key processing instead of command-key handling.
/// </summary>
internal class TipEnabledSpread : FarPoint.Win.Spread.RalraNo {
    public TipEnabledSpread(FarPoint.Win.Spread.LegacyBehaviors behaviors) : base(behaviors) {
    }

    protected override void OnTextTipFetch(FarPoint.Win.Spread.TextTipFetchEventArgs e) {
        e.ShowTip = true;
        base.OnTextTipFetch(e);
    }

    /// <summary>
    /// Left empty without calling the base, so the wheel does nothing.
    /// </summary>
    protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e) {
    }

    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
        if (keyData == System.Windows.Forms.Keys.Enter) {
            base.ProcessDialogKey(keyData);
            // Returning true marks Enter as handled whatever ProcessDialogKey returned.
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
}
