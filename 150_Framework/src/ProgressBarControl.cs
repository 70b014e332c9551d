/*
 * Draws a progress bar whose Value stays within Minimum and Maximum, filled from one of four edges
 * in continuous or block style, or shown as a moving marquee chunk. The range setters drag the
 * other bound and Value along so Value never leaves the range; Increment and PerformStep clamp
 * before assigning, while assigning Value directly throws when it is out of range. Marquee mode
 * runs a lazily created Windows Forms Timer whose ticks advance barMoveOffset and repaint. OnPaint
 * configures a ProgressPainter, clips the bar to the inner area and overlays either the formatted
 * percentage or Text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ProgressBarFillDirection = GrapeCity.Framework.Views.Controls.ProgressBarFillDirection;
using ProgressBarStyle = GrapeCity.Framework.Views.Controls.ProgressBarStyle;

internal class ProgressBarControl : ControlBase
{
    private static readonly object EVENT_VALUECHANGED = new object();

    private int minimum = 0;
    private int maximum = 100;
    private Color textColor = SystemColors.ControlText;
    private int interval = 100;

    /// <summary>
    /// Applied to a 0-to-1 fraction; the % specifier multiplies by 100, so 0.25 shows as 25%.
    /// </summary>
    private string formatString = "#0.##%";
    /// <summary>
    /// Starts one chunk width before the leading edge so the marquee slides in from outside.
    /// </summary>
    private int barMoveOffset = -MARQUEEWIDTH;
    private Timer timer;
    private ProgressBarFillDirection fillDirection;
    private bool useText;
    private int step = 10;
    private int value;

    /// <summary>
    /// Chunk length along the fill axis, and pixels moved per tick.
    /// </summary>
    private const int MARQUEEWIDTH = 40;
    private const int MARQUEEMOVESTEP = 8;

    public ProgressBarControl()
    {
        ForeColor = SystemColors.Highlight;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && timer != null)
        {
            timer.Dispose();
        }

        base.Dispose(disposing);
    }

    public event EventHandler ValueChanged
    {
        add { this.Events.AddHandler(EVENT_VALUECHANGED, value); }
        remove { this.Events.RemoveHandler(EVENT_VALUECHANGED, value); }
    }

    protected virtual void OnValueChanged(EventArgs e)
    {
        EventHandler eh = (EventHandler)this.Events[EVENT_VALUECHANGED];
        if (eh != null)
        {
            eh(this, e);
        }
    }

    public ProgressBarFillDirection FillDirection
    {
        get
        {
            return fillDirection;
        }

        set
        {
            if (fillDirection != value)
            {
                fillDirection = value;
                Refresh();
            }
        }
    }

    public bool ShowValueText
    {
        get
        {
            return useText;
        }

        set
        {
            if (useText != value)
            {
                useText = value;
                Refresh();
            }
        }
    }

    public int Step
    {
        get
        {
            return step;
        }

        set
        {
            // Any value is kept, including zero or negative, which makes PerformStep stand still
            // or move back.
            if (step != value)
            {
                step = value;
            }
        }
    }

    private ProgressBarStyle progressBarStyle;

    public ProgressBarStyle Style
    {
        get
        {
            return progressBarStyle;
        }
        set
        {
            if (progressBarStyle != value)
            {
                // Leaving Marquee stops the timer and entering it starts the timer, whose ticks
                // repaint, so only the other styles need an explicit Refresh.
                if (progressBarStyle == ProgressBarStyle.Marquee)
                {
                    StopMarquee();
                }

                progressBarStyle = value;

                if (progressBarStyle == ProgressBarStyle.Marquee)
                {
                    StartMarquee();
                }
                else
                {
                    Refresh();
                }
            }
        }
    }

    public Color TextColor
    {
        get
        {
            return textColor;
        }
        set
        {
            if (textColor != value)
            {
                textColor = value;
                Refresh();
            }
        }
    }

    public int Maximum
    {
        get
        {
            return this.maximum;
        }
        set
        {
            if (this.maximum != value)
            {
                this.maximum = value;

                // The minimum is lowered first so that Value can then be set to the shared bound
                // without the range check throwing. Example: 0..100 with Value 50 and Maximum =
                // -10: Minimum becomes -10, then Value becomes -10.
                if (this.Maximum < this.Minimum)
                {
                    this.Value = this.Minimum = this.Maximum;
                }

                if (this.Value > this.Maximum)
                    this.Value = this.Maximum;

                Refresh();
            }
        }
    }

    public int Minimum
    {
        get
        {
            return this.minimum;
        }
        set
        {
            if (this.minimum != value)
            {
                this.minimum = value;

                // Mirrors Maximum: the maximum is raised before Value moves. Example: 0..100 with
                // Value 50 and Minimum = 150 gives 150..150 and Value 150.
                if (this.Maximum < this.Minimum)
                    this.Value = this.Maximum = this.Minimum;

                if (this.Value < this.Minimum)
                    this.Value = this.Minimum;

                Refresh();
            }
        }
    }

    public int Value
    {
        get
        {
            return value;
        }
        set
        {
            // Inclusive range check; the event and repaint follow even when the value is
            // unchanged.
            if (value > this.maximum || value < this.minimum)
            {
                throw new ArgumentException();
            }

            this.value = value;
            this.OnValueChanged(EventArgs.Empty);
            Refresh();
        }
    }

    public int MarqueeInterval
    {
        get
        {
            return interval;
        }
        set
        {
            if (interval != value)
            {
                interval = value;

                // A running timer picks up the new interval at once; otherwise StartMarquee
                // applies it when it creates the timer.
                if (timer != null)
                {
                    timer.Interval = value;
                }
            }
        }
    }

    public string ValueFormat
    {
        get
        {
            return formatString;
        }
        set
        {
            if (formatString != value)
            {
                // Formats a dummy zero so a string that double formatting rejects throws here,
                // before it is stored and used by OnPaint.
                0d.ToString(value);
                formatString = value;
                Refresh();
            }
        }
    }

    public void StartMarquee()
    {
        // Created once and reused by later calls; Dispose releases it.
        if (timer == null)
        {
            timer = new Timer();
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Interval = interval;
        }

        timer.Start();
    }

    public void StopMarquee()
    {
        if (timer != null)
        {
            timer.Stop();
        }
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        // Once past the control's width (horizontal) or height (vertical), the offset jumps back
        // off the edge. Example: width 200 gives -40, -32, ... 200, 208, then -40.
        barMoveOffset += MARQUEEMOVESTEP;
        if (this.fillDirection == ProgressBarFillDirection.LeftToRight
            || this.fillDirection == ProgressBarFillDirection.RightToLeft)
        {
            if (barMoveOffset > this.Width)
            {
                barMoveOffset = -MARQUEEWIDTH;
            }
        }
        else
        {
            if (barMoveOffset > this.Height)
            {
                barMoveOffset = -MARQUEEWIDTH;
            }
        }

        Refresh();
    }

    public void Increment(int increment)
    {
        // Clamps instead of throwing: Value 95 plus 10 with Maximum 100 gives 100, and a negative
        // increment stops at Minimum.
        increment += this.Value;
        if (increment > this.Maximum)
        {
            increment = this.Maximum;
        }
        if (increment < this.Minimum)
        {
            increment = this.Minimum;
        }
        this.Value = increment;
    }

    public void PerformStep()
    {
        Increment(this.Step);
    }

    protected override void OnPaint(PaintContextEventArgs e)
    {
        // An empty range would divide by zero below, so nothing is painted, not even the
        // background.
        if (this.Maximum == this.Minimum)
            return;

        int rangeValue = this.Maximum - this.Minimum;
        // Example: range 0..200 with Value 50 gives 0.25.
        double percentage = (double)(this.Value - this.Minimum) / (double)rangeValue;

        ProgressPainter painter = new ProgressPainter();
        painter.Renderer = this.Renderer.ResolveState(this);
        // Falls back to the default renderer when the state-resolved one is not supported.
        if (!painter.Renderer.IsSupported)
        {
            painter.Renderer = ItemRenderer.Default;
        }
        if (!this.Enabled)
        {
            painter.BorderColors = BorderColors.Disabled;
            painter.Bar.BorderColors = BorderColors.Disabled;
        }
        // The cast maps members by numeric value.
        painter.Direction = (ProgressStyleOptions)this.FillDirection;

        //绘制背景
        Rectangle rect = this.ClientRectangle;
        painter.DrawBackground(e.Context.Graphics, rect);
        // The bar and the text are placed inside the painter's margin.
        rect = painter.EliminateMargin(rect);
        painter.Bar.FillMode = this.Style == ProgressBarStyle.Continuous
            ? ProgressPainter.FillType.Continuous
            : ProgressPainter.FillType.Blocks;

        // Saved so the clip to the inner area, which trims a chunk partly past the edge, is undone
        // before the text is drawn.
        Region oldClip = e.Context.Graphics.Clip;

        // 绘制大格子
        e.Context.Graphics.IntersectClip(rect);
        if (this.Style == ProgressBarStyle.Marquee)
        {
            Rectangle chunk = rect;
            switch (this.fillDirection)
            {
                case ProgressBarFillDirection.LeftToRight:
                    chunk.Width = MARQUEEWIDTH;
                    chunk.X = rect.Left + this.barMoveOffset;
                    break;
                case ProgressBarFillDirection.RightToLeft:
                    chunk.Width = MARQUEEWIDTH;
                    // Mirrored directions measure the offset from the right or bottom edge, so the
                    // chunk still enters from its starting side.
                    chunk.X = rect.Right - this.barMoveOffset - MARQUEEWIDTH;
                    break;
                case ProgressBarFillDirection.BottomToTop:
                    chunk.Height = MARQUEEWIDTH;
                    chunk.Y = rect.Bottom - this.barMoveOffset - MARQUEEWIDTH;
                    break;
                case ProgressBarFillDirection.TopToBottom:
                    chunk.Height = MARQUEEWIDTH;
                    chunk.Y = rect.Top + this.barMoveOffset;
                    break;
            }

            painter.Bar.DrawBackground(e.Context.Graphics, chunk);
        }
        else
        {
            Rectangle barSize = rect;
            switch (this.fillDirection)
            {
                case ProgressBarFillDirection.LeftToRight:
                    // Example: inner width 160 at 0.25 gives a 40-pixel bar; right-to-left then
                    // places it at Right minus 40.
                    barSize.Width = (int)(barSize.Width * percentage);
                    break;
                case ProgressBarFillDirection.RightToLeft:
                    barSize.Width = (int)(barSize.Width * percentage);
                    barSize.X = rect.Right - barSize.Width;
                    break;
                case ProgressBarFillDirection.BottomToTop:
                    barSize.Height = (int)(barSize.Height * percentage);
                    barSize.Y = rect.Bottom - barSize.Height;
                    break;
                case ProgressBarFillDirection.TopToBottom:
                    barSize.Height = (int)(barSize.Height * percentage);
                    break;
            }

            painter.Bar.DrawBackground(e.Context.Graphics, barSize);
        }

        e.Context.Graphics.Clip = oldClip;

        // The percentage text is always built, then replaced by Text unless ShowValueText is on;
        // null or empty text draws nothing.
        string text = percentage.ToString(this.formatString);
        text = this.useText ? text : this.Text;

        //绘制文字
        if (text != null && text != string.Empty)
        {
            TextStyle textStyle = default(TextStyle);
            textStyle.Visible = true;
            textStyle.Bold = true;
            TextRenderer2.DrawText(e.Context.Graphics, text,
                this.Font, rect, ContentAlignment.MiddleCenter, textStyle, this.TextColor);
        }
    }
}
