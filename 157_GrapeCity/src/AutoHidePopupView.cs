/// <summary>
/// A popup view that takes mouse capture when shown and closes when a listed message reports a
/// point outside it. Show first asks the overridable BeforeShow gate, then shows the view and
/// captures the mouse. Hide acts only while visible, then calls AfterHide and releases capture.
/// WindowProc hides the view for message 533, or when a listed message's point is outside the
/// client area.
/// </summary>
internal class AutoHidePopupView : PopupViewBase
{
    public AutoHidePopupView(GrapeCity.Win.Views.BaseView owner, GrapeCity.Win.Views.BaseView view)
     : base(owner, view)
    {
    }
    public AutoHidePopupView(GrapeCity.Win.Views.BaseView view)
     : base(view)
    {
    }
    public virtual bool BeforeShow()
    {
        return true;
    }
    public virtual void AfterHide()
    {
    }
    public virtual void Show(System.Drawing.Point location)
    {
        Location = location;
        Show();
    }
    public override void Show()
    {
        if (BeforeShow())
        {
            base.Show();
            // Capture keeps mouse messages coming to this view while the pointer is outside, so
            // WindowProc can see points beyond ClientRectangle.
            Capture = true;
        }
    }
    public override void Hide()
    {
        if (Visible)
        {
            base.Hide();
            AfterHide();
            Capture = false;
        }
    }
    protected override void WindowProc(ref System.Windows.Forms.Message message)
    {
        switch (message.Msg)
        {
            case 513:
            case 516:
            case 519:
                // LParam packs the x coordinate in its low word and the y coordinate in its high
                // word.
                System.Drawing.Point point = new System.Drawing.Point(WindowMessageHelper.LoWord(message.LParam), WindowMessageHelper.HiWord(message.LParam));
                if (!ClientRectangle.Contains(point))
                {
                    Hide();
                    // When the point is outside, the message is marked handled and returned
                    // without calling base, so the view never processes it.
                    message.Result = System.IntPtr.Zero;
                    return;
                }
                break;
            case 533:
                Hide();
                break;
        }
        base.WindowProc(ref message);
    }
}
