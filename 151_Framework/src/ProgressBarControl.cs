using System;
using System.Drawing;
using GrapeCity.Framework.Views.Controls;
using ProgressBarFillDirection = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ProgressBarFillDirection;
using ProgressBarStyle = System.Windows.Forms.ProgressBarStyle;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

/// <summary>Represents a progress bar control, which indicates the progress of an operation.</summary>
internal class ProgressBarControl : ControlBase
{
	private ProgressBarStyle progressBarStyle;

	private bool showCaption;

	private ProgressBarFillDirection fillDirection;

	private int minimum;

	private int maximum = 100;

	private int currentValue;

	private System.Windows.Forms.Timer timerAnimation;

	private int step = 10;

	private int marqueeAnimationSpeed = 100;

	private System.Drawing.Color captionColor = SystemColors.ControlText;

	private string captionFormat = "#0.##%";

	private static readonly object EVENT_PROGRESSCHANGED = new object();

	/// <summary>
	/// Marquee chunk length in pixels along the fill direction; the offset starts at minus this
	/// value so the chunk enters from outside the bar.
	/// </summary>
	private const int MarqueeMaxRectangleSize = 40;

	/// <summary>
	/// Pixels the marquee chunk moves on each timer tick.
	/// </summary>
	private const int MarqueeChunkMove = 8;

	private int marqueeMovingOffset = -40;

	/// <summary>Initializes a new instance of the <see cref="T:ProgressBarControl" /> class.</summary>
	public ProgressBarControl()
	{
		ForeColor = SystemColors.Highlight;
	}

	/// <summary>Releases the unmanaged resources used by the <see cref="T:ProgressBarControl" /> and optionally releases the managed resources.</summary>
	/// <param name="disposing"> <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources. </param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && timerAnimation != null)
		{
			timerAnimation.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>Occurs when the <see cref="P:ProgressBarControl.Value" /> property changes.</summary>
	public event EventHandler ValueChanged
	{
		add
		{
			base.Events.AddHandler(EVENT_PROGRESSCHANGED, value);
		}
		remove
		{
			base.Events.RemoveHandler(EVENT_PROGRESSCHANGED, value);
		}
	}

	/// <summary>Raises the <see cref="E:ProgressBarControl.ValueChanged" /> event.</summary>
	/// <param name="e"> An <see cref="T:System.EventArgs" /> that contains the event data. </param>
	protected virtual void OnValueChanged(EventArgs e)
	{
		EventHandler eventHandler = base.Events[EVENT_PROGRESSCHANGED] as EventHandler;
		if (eventHandler != null)
		{
			eventHandler(this, e);
		}
	}

	/// <summary>Gets or sets the direction in which the progress bar's contents are filled in when displaying the progress of an operation. </summary>
	/// <returns>One of the <see cref="T:GrapeCity.Framework.Views.Controls.ProgressBarFillDirection" /> values that specifies the progress bar fill direction. The default is <see cref="F:GrapeCity.Framework.Views.Controls.ProgressBarFillDirection.LeftToRight" />.</returns>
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

	/// <summary>Gets or sets whether the <see cref="T:ProgressBarControl" /> will display a caption for the percentage.</summary>
	/// <returns>
	///   <see langword="true" />, if the <see cref="T:ProgressBarControl" /> will display a caption for the percentage; otherwise, <see langword="false" />.</returns>
	public bool ShowCaption
	{
		get
		{
			return showCaption;
		}
		set
		{
			if (showCaption != value)
			{
				showCaption = value;
				Refresh();
			}
		}
	}

	/// <summary>Gets or sets the amount by which a call to the <see cref="M:ProgressBarControl.PerformStep" /> method increases the current position of the progress bar. </summary>
	/// <returns>The amount to increment the control when the <see cref="M:ProgressBarControl.PerformStep" /> method is called. The default is 10.</returns>
	public int Step
	{
		get
		{
			return step;
		}
		set
		{
			if (step != value)
			{
				step = value;
			}
		}
	}

	/// <summary>Gets or sets a value indicating the style of the progress bar. </summary>
	/// <returns>One of the <see cref="T:GrapeCity.Framework.Views.Controls.ProgressBarStyle" /> values.</returns>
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
				// The timer is stopped only when leaving Marquee; entering Marquee starts it, and
				// the timer's ticks do the repainting.
				if (progressBarStyle == ProgressBarStyle.Marquee)
				{
					StopMarqueeAnimation();
				}
				progressBarStyle = value;
				if (progressBarStyle == ProgressBarStyle.Marquee)
				{
					StartMarqueeAnimation();
				}
				else
				{
					Refresh();
				}
			}
		}
	}

	/// <summary>Gets or sets the text color of which will draw the percent value of the current position.</summary>
	public System.Drawing.Color CaptionColor
	{
		get
		{
			return captionColor;
		}
		set
		{
			if (captionColor != value)
			{
				captionColor = value;
				Refresh();
			}
		}
	}

	/// <summary>Gets or sets the maximum value of the range of the control.</summary>
	/// <returns>The maximum value of the range of values of the control.The default is 100.</returns>
	public int Maximum
	{
		get
		{
			return maximum;
		}
		set
		{
			if (maximum != value)
			{
				maximum = value;
				// Keeps Minimum <= Value <= Maximum. If the new maximum is below the minimum, both
				// bounds and the value collapse to it; e.g. Min 50, Max set to 20 gives Min = Max
				// = Value = 20.
				if (Maximum < Minimum)
				{
					Value = (Minimum = Maximum);
				}
				if (Value > Maximum)
				{
					Value = Maximum;
				}
				Refresh();
			}
		}
	}

	/// <summary>Gets or sets the minimum value of the range of the control.</summary>
	/// <returns>The minimum value of the range of values of the control.The default is 0.</returns>
	public int Minimum
	{
		get
		{
			return minimum;
		}
		set
		{
			if (minimum != value)
			{
				minimum = value;
				// Keeps Minimum <= Value <= Maximum. The value is raised only while the range is
				// still valid; if the new minimum passes the maximum, the maximum and the value
				// both move to it.
				if (Value < Minimum && Minimum <= Maximum)
				{
					Value = Minimum;
				}
				if (Maximum < Minimum)
				{
					Value = (Maximum = Minimum);
				}
				Refresh();
			}
		}
	}

	/// <summary>Gets or sets the current position of the progress bar.</summary>
	/// <returns>A value that represents the current position of the progress bar.The default value is 0.</returns>
	public int Value
	{
		get
		{
			return currentValue;
		}
		set
		{
			// Out-of-range values throw instead of being clamped; use Increment to clamp.
			if (value > Maximum || value < Minimum)
			{
				throw new ArgumentException();
			}
			currentValue = value;
			// Setting the same value again still raises ValueChanged and repaints.
			OnValueChanged(EventArgs.Empty);
			Refresh();
		}
	}

	/// <summary>Gets or sets the speed of the marquee animation in milliseconds.</summary>
	public int MarqueeAnimationSpeed
	{
		get
		{
			return marqueeAnimationSpeed;
		}
		set
		{
			if (marqueeAnimationSpeed != value)
			{
				marqueeAnimationSpeed = value;
				if (timerAnimation != null)
				{
					// Only an existing timer is updated; a timer made later reads
					// marqueeAnimationSpeed when it is created.
					timerAnimation.Interval = value;
				}
			}
		}
	}

	/// <summary>The string specified by format indicates how percents are displayed.</summary>
	public string CaptionFormat
	{
		get
		{
			return captionFormat;
		}
		set
		{
			if (captionFormat != value)
			{
				((double)0).ToString(value);
				captionFormat = value;
				Refresh();
			}
		}
	}

	/// <summary>Starts the marquee animation style.</summary>
	public void StartMarqueeAnimation()
	{
		if (timerAnimation == null)
		{
			// The timer is created on first use and reused; Dispose releases it.
			timerAnimation = new System.Windows.Forms.Timer();
			timerAnimation.Tick += TimerAnimation_Tick;
			timerAnimation.Interval = marqueeAnimationSpeed;
		}
		timerAnimation.Start();
	}

	/// <summary>Stop the marquee animation style.</summary>
	public void StopMarqueeAnimation()
	{
		if (timerAnimation != null)
		{
			timerAnimation.Stop();
		}
	}

	/// <summary>Moves the progress bar chunk for each marquee animation speed.</summary>
	/// <param name="sender">An <b>object</b> that contains data about the control.</param>
	/// <param name="e">An <b>EventArgs</b> that contains data about the control.</param>
	private void TimerAnimation_Tick(object sender, EventArgs e)
	{
		// Moves 8px per tick and wraps to -40 once past the bar's length along the fill axis; e.g.
		// at 100 ms per tick a 200px bar takes about 31 ticks per pass.
		marqueeMovingOffset += 8;
		if (FillDirection == ProgressBarFillDirection.LeftToRight || FillDirection == ProgressBarFillDirection.RightToLeft)
		{
			if (marqueeMovingOffset > base.Width)
			{
				marqueeMovingOffset = -40;
			}
		}
		else if (marqueeMovingOffset > base.Height)
		{
			marqueeMovingOffset = -40;
		}
		Refresh();
	}

	/// <summary>Advances the current position of the progress bar by the amount of the <see cref="P:ProgressBarControl.Step" /> property.</summary>
	public void PerformStep()
	{
		Increment(Step);
	}

	/// <summary>Increments the current position of the progress bar by a specified amount.</summary>
	/// <param name="value">The amount by which to increment the progress bar's current position.</param>
	public void Increment(int value)
	{
		// The result is clamped into range, so the Value setter never throws here.
		value += Value;
		if (value > Maximum)
		{
			value = Maximum;
		}
		if (value < Minimum)
		{
			value = Minimum;
		}
		Value = value;
	}

	/// <summary>Paints the content of the control.</summary>
	/// <param name="e">The paint event data.</param>
	protected override void OnPaintControl(ClipPaintEventArgs e)
	{
		// An empty range would divide by zero, so nothing, not even the frame, is painted.
		if (Maximum == Minimum)
		{
			return;
		}
		int num = Maximum - Minimum;
		// Fraction of the range filled: Min 0, Max 200, Value 50 gives 0.25, which "#0.##%" shows
		// as "25%".
		double ratio = (double)(Value - Minimum) / (double)num;
		ProgressBarRenderer controlPainter = new ProgressBarRenderer();
		controlPainter.Theme = UITheme.CreateTheme(this);
		// Falls back to the default theme when the current theme cannot be drawn.
		if (!controlPainter.Theme.IsSupported)
		{
			controlPainter.Theme = ControlTheme.Default;
		}
		if (!Enabled)
		{
			controlPainter.State = ComponentState.Disabled;
			controlPainter.Chunk.State = ComponentState.Disabled;
		}
		controlPainter.FillDirection = (ChunkFillDirection)FillDirection;
		Rectangle drawRectangle = base.ClientRectangle;
		controlPainter.Draw(e.Context.GdiplusGraphics, drawRectangle);
		drawRectangle = controlPainter.BoundsComponentToContent(drawRectangle);
		controlPainter.Chunk.Style = ((Style == ProgressBarStyle.Continuous) ? ProgressBarRenderer.ChunkStyle.Continuous : ProgressBarRenderer.ChunkStyle.Blocks);
		// The clip is saved and narrowed to the content area, so a chunk partly outside it is cut
		// off; the clip is restored after the chunk is drawn.
		System.Drawing.Region clip = e.Context.GdiplusGraphics.Clip;
		e.Context.GdiplusGraphics.IntersectClip(drawRectangle);
		if (Style == ProgressBarStyle.Marquee)
		{
			Rectangle bounds_component = drawRectangle;
			switch (FillDirection)
			{
			case ProgressBarFillDirection.LeftToRight:
				bounds_component.Width = MarqueeMaxRectangleSize;
				bounds_component.X = drawRectangle.Left + marqueeMovingOffset;
				break;
			case ProgressBarFillDirection.RightToLeft:
				bounds_component.Width = MarqueeMaxRectangleSize;
				// Reversed directions measure the offset from the far edge, so the chunk moves
				// from right to left or from bottom to top.
				bounds_component.X = drawRectangle.Right - marqueeMovingOffset - MarqueeMaxRectangleSize;
				break;
			case ProgressBarFillDirection.BottomToTop:
				bounds_component.Height = MarqueeMaxRectangleSize;
				bounds_component.Y = drawRectangle.Bottom - marqueeMovingOffset - MarqueeMaxRectangleSize;
				break;
			case ProgressBarFillDirection.TopToBottom:
				bounds_component.Height = MarqueeMaxRectangleSize;
				bounds_component.Y = drawRectangle.Top + marqueeMovingOffset;
				break;
			}
			controlPainter.Chunk.Draw(e.Context.GdiplusGraphics, bounds_component);
		}
		else
		{
			Rectangle bounds_component2 = drawRectangle;
			switch (FillDirection)
			{
			case ProgressBarFillDirection.LeftToRight:
				// The cast truncates, so the fill is rounded down: a 150px bar at ratio 0.333
				// fills 49px.
				bounds_component2.Width = (int)(bounds_component2.Width * ratio);
				break;
			case ProgressBarFillDirection.RightToLeft:
				bounds_component2.Width = (int)(bounds_component2.Width * ratio);
				bounds_component2.X = drawRectangle.Right - bounds_component2.Width;
				break;
			case ProgressBarFillDirection.BottomToTop:
				bounds_component2.Height = (int)(bounds_component2.Height * ratio);
				bounds_component2.Y = drawRectangle.Bottom - bounds_component2.Height;
				break;
			case ProgressBarFillDirection.TopToBottom:
				bounds_component2.Height = (int)(bounds_component2.Height * ratio);
				break;
			}
			controlPainter.Chunk.Draw(e.Context.GdiplusGraphics, bounds_component2);
		}
		e.Context.GdiplusGraphics.Clip = clip;
		// The percentage is built even when unused; without ShowCaption the control's Text is
		// drawn instead, and an empty string draws nothing.
		string text = ratio.ToString(CaptionFormat);
		text = (ShowCaption ? text : Text);
		if (text != null && text != string.Empty)
		{
			TextRenderOptions format_flags = default(TextRenderOptions);
			format_flags.Multiline = true;
			format_flags.WordWrap = true;
			TextPainter.Draw(e.Context.GdiplusGraphics, text, Font, drawRectangle, ContentAlignment.MiddleCenter, format_flags, CaptionColor);
		}
	}
}
