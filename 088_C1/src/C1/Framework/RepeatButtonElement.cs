using System;
using System.Windows.Forms;

#nullable enable
namespace C1.Framework
{
  /// <summary>
  /// A button that clicks once on press, then again on every timer tick after a delay, for as long
  /// as it is held. It can also click by itself after the pointer hovers for HoverDelay.
  /// </summary>
  internal class RepeatButtonElement : ButtonElement
  {
    private Timer _timer;
    private int _repeatInterval;
    private int _repeatDelay;
    private int _repeatDelayRemaining;
    private int _hoverDelay;
    private DateTime _lastTick;

    /// <summary>Initializes a new instance of the <see cref="T:C1.Framework.RepeatButtonElement" /> class.</summary>
    /// <param name="style">The <see cref="T:C1.Framework.Style" /> object used to format the button.</param>
    /// <param name="content">An array that contains the content of button that could be <see cref="T:C1.Framework.ImageElement" />, <see cref="T:C1.Framework.C1FontIcon" /> and <see cref="T:C1.Framework.TextElement" />.</param>
    public RepeatButtonElement(Style style, params object[] content)
      : base(style, content)
    {
      // Default timings: the first repeat comes after 500 ms, then one every 150 ms.
      this._repeatDelay = 500;
      this._repeatInterval = 150;
    }

    /// <summary>Initializes a new instance of the <see cref="T:C1.Framework.RepeatButtonElement" /> class.</summary>
    /// <param name="style">The <see cref="T:C1.Framework.Style" /> object used to format the button.</param>
    public RepeatButtonElement(Style style)
      : this(style, (object[]) null)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="T:C1.Framework.RepeatButtonElement" /> class.</summary>
    /// <param name="content">An array that contains the content of button that could
    /// be <see cref="T:C1.Framework.ImageElement" />, <see cref="T:C1.Framework.C1FontIcon" /> and <see cref="T:C1.Framework.TextElement" />.</param>
    public RepeatButtonElement(params object[] content)
      : this((Style) null, content)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="T:C1.Framework.RepeatButtonElement" /> class.</summary>
    public RepeatButtonElement()
      : this((Style) null, (object[]) null)
    {
    }

    /// <summary>Gets or sets the Interval in milliseconds.</summary>
    public int Interval
    {
      get => this._repeatInterval;
      set
      {
        // Negative values are clamped to 0. Setting the timer interval to 0 throws, so the timer
        // is given at least 1.
        value = Math.Max(0, value);
        this._repeatInterval = value;
        if (this._timer == null)
          return;
        this._timer.Interval = Math.Max(1, this._repeatInterval);
      }
    }

    /// <summary>Specifies the delay in milliseconds before the RepeatButtonElement starts repeating.</summary>
    public int Delay
    {
      get => this._repeatDelay;
      set => this._repeatDelay = Math.Max(0, value);
    }

    /// <summary>Gets or sets the value that determines how long, in milliseconds,
    /// the pointer must hover over the button before it automatically clicks itself.
    /// </summary>
    public int HoverDelay
    {
      get => this._hoverDelay;
      set => this._hoverDelay = Math.Max(0, value);
    }

    /// <summary>Raises the MouseDown event.</summary>
    public override void OnMouseDown(MouseEventArgs e)
    {
      // The timer is created and paused before the first click, so a click handler that runs
      // slowly can't trigger repeats early.
      if (e.Button == MouseButtons.Left)
      {
        this.StartRepeatTimer();
        this._timer.Enabled = false;
        this.OnClick();
        // The delay is counted from now, after the immediate click.
        this._repeatDelayRemaining = this._repeatDelay;
        this._lastTick = DateTime.UtcNow;
        // The click handler may have released capture or left the element, which disposes the
        // timer, so it is checked for null again.
        if (this._timer != null)
          this._timer.Enabled = true;
      }
      base.OnMouseDown(e);
    }

    /// <summary>Raises the MouseUp event.</summary>
    public override void OnMouseUp(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
        this.StopRepeatTimer();
      base.OnMouseUp(e);
    }

    /// <summary>
    /// Called when the element loses the mouse capture.
    /// </summary>
    /// <param name="e">The event data.</param>
    public override void OnMouseLostCapture(MouseEventArgs e)
    {
      this.StopRepeatTimer();
      base.OnMouseLostCapture(e);
    }

    /// <summary>Called when mouse enters the <see cref="T:C1.Framework.RepeatButtonElement" />.</summary>
    /// <param name="e">The event data.</param>
    public override void OnMouseEnter(EventArgs e)
    {
      // A HoverDelay of 0 turns hover auto-click off.
      if (this._hoverDelay > 0)
      {
        this._repeatDelayRemaining = this._hoverDelay;
        this._lastTick = DateTime.UtcNow;
        this.StartRepeatTimer();
      }
      base.OnMouseEnter(e);
    }

    /// <summary>Called when mouse leaves the <see cref="T:C1.Framework.RepeatButtonElement" />.</summary>
    public override void OnMouseLeave(EventArgs e)
    {
      this.StopRepeatTimer();
      base.OnMouseLeave(e);
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
      // The button stops repeating once it is disabled, hidden or detached from its host control.
      if (!this.IsEnabled || !this.IsVisible || this.HostControl == null)
      {
        this.StopRepeatTimer();
        this.IsPressed = false;
      }
      else
      {
        // Ticks within the remaining delay do nothing. After that, every tick clicks, because
        // _lastTick is never moved forward.
        if (DateTime.UtcNow.Subtract(this._lastTick).TotalMilliseconds <= (double) this._repeatDelayRemaining)
          return;
        this.OnClick();
      }
    }

    private void StartRepeatTimer()
    {
      if (this._timer == null)
      {
        this._timer = new Timer();
        this._timer.Tick += new EventHandler(this.OnTimerTick);
        this._timer.Interval = Math.Max(1, this._repeatInterval);
      }
      // Turning the timer off and on again restarts the current interval.
      this._timer.Enabled = false;
      this._timer.Enabled = true;
    }

    private void StopRepeatTimer()
    {
      // The timer is disposed, not just stopped, so the next press or hover builds a new one.
      this.IsPressed = false;
      if (this._timer == null)
        return;
      this._timer.Enabled = false;
      this._timer.Dispose();
      this._timer = (Timer) null;
    }
  }
}
