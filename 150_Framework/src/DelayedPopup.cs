/// <summary>
/// Shows an element in a popup after a delay and can hide it again after a second delay, tracking
/// progress as Hidden, Pending or Visible. Show sets Pending and arms one WinForms timer for
/// ShowDelay. When the timer fires, Present switches to Visible, passes the element to the
/// presenter and rearms the same timer for HideDelay. Hide returns to Hidden, tells the presenter
/// and disposes the timer, which cancels a pending show.
/// </summary>
internal sealed class DelayedPopup : PopupBase
{
    private ElementHostBase presenter = null;
    private PopupState state;
    private System.Windows.Forms.Timer _delayTimer;
    public PopupState State
    {
        get { return state; }
    }
    public DelayedPopup(GrapeCity.Framework.Views.IElement element) : this(element, null)
    {
    }
    private int showDelay = DefaultFonts.g;
    private int hideDelay = DefaultFonts.h;
    public DelayedPopup(GrapeCity.Framework.Views.IElement element, ElementHostBase presenter) : base(element)
    {
        // A null presenter is replaced by a MenuPopupHost built for the same element.
        this.presenter = presenter == null ? new MenuPopupHost(element) : presenter;
    }
    public void ShowText(string text)
    {
        TextElement textElement = new TextElement();
        textElement.Text = text;
        this.Show(textElement);
    }
    public void ShowImage(System.Drawing.Image image, string text)
    {
        ImageLabel imageLabel = new ImageLabel();
        imageLabel.Image = image;
        imageLabel.Text = text;
        imageLabel.CompositeTextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        imageLabel.AutoSize = true;
        imageLabel.BackColor = System.Drawing.Color.Transparent;
        imageLabel.ForeColor = System.Drawing.SystemColors.InfoText;
        imageLabel.Font = DefaultFonts.c;
        this.Show(imageLabel);
    }
    public void Show(GrapeCity.Framework.Views.IElement element)
    {
        // A show is already scheduled, so disposing the timer drops its handler; only the newest
        // element appears, and the delay restarts from zero.
        if (this.state == PopupState.Pending)
        {
            this.StopTimer();
            this.state = PopupState.Pending;
            this.StartTimer(this.ShowDelay, (sender, e) => { this.Present(element); });
        }
        else if (this.state == PopupState.Visible)
        {
            // Hide sets Hidden, so the state must be set back to Pending before Present, or
            // Present would do nothing; the new element then appears without delay.
            this.Hide();
            this.state = PopupState.Pending;
            this.Present(element);
        }
        else
        {
            this.state = PopupState.Pending;
            this.StartTimer(this.ShowDelay, (sender, e) => { this.Present(element); });
        }
    }
    private void StartTimer(int interval, System.EventHandler handler)
    {
        // A zero or negative interval runs the handler at once, so ShowDelay 0 makes Show present
        // immediately.
        if (interval <= 0)
        {
            handler(this, System.EventArgs.Empty);
        }
        else
        {
            if (this._delayTimer == null)
            {
                this._delayTimer = new System.Windows.Forms.Timer();
            }
            this._delayTimer.Interval = interval;
            System.EventHandler tick = null;
            // Stopping the timer and unsubscribing first makes each handler fire once, and lets
            // the handler rearm the same timer, as Present does.
            tick = (sender, e) =>
            {
                this._delayTimer.Stop();
                this._delayTimer.Tick -= tick;
                handler(this, System.EventArgs.Empty);
            };
            this._delayTimer.Tick += tick;
            this._delayTimer.Start();
        }
    }
    private void StopTimer()
    {
        if (this._delayTimer != null)
        {
            this._delayTimer.Stop();
            this._delayTimer.Dispose();
            this._delayTimer = null;
        }
    }
    private void Present(GrapeCity.Framework.Views.IElement element)
    {
        // If Hide ran before the timer fired, the state is Hidden and nothing is shown.
        if (this.state == PopupState.Pending)
        {
            this.state = PopupState.Visible;
            this.presenter.c(element);
            if (this.hideDelay > 0)
            {
                this.StartTimer(this.hideDelay, (sender, e) =>
                {
                    this.Hide();
                });
            }
            else
            {
                // With no hide delay, the popup stays until Hide is called.
                this.StopTimer();
            }
        }
    }
    public void Hide()
    {
        // Repeated calls do nothing, so the presenter is told only once.
        if (this.state != PopupState.Hidden)
        {
            this.state = PopupState.Hidden;
            this.presenter.d();
            this.StopTimer();
        }
    }
    internal enum PopupState
    {
        Hidden, Pending, Visible
    }
    /// <summary>
    /// In milliseconds, since it becomes the timer interval; it is read when Show schedules, so a
    /// change affects later calls only.
    /// </summary>
    public int ShowDelay
    {
        get { return showDelay; }
        set { showDelay = value; }
    }
    /// <summary>
    /// Read when Present runs; zero or less keeps the popup shown.
    /// </summary>
    public int HideDelay
    {
        get { return hideDelay; }
        set { hideDelay = value; }
    }
    public ElementHostBase Presenter
    {
        get { return this.presenter; }
    }
}
