/*
 * Models a progress bar item whose range, current value, step and size are all kept on a
 * RibbonSlider. That slider is held as the shared item and is built around a RibbonProgressBar
 * element. Every property reads and writes through SharedState, so the element and the shared
 * slider must both exist before any property is touched. The Minimum and Maximum setters drag the
 * other bound and Value along to keep Minimum ≤ Value ≤ Maximum. The Value setter range-checks,
 * then raises ValueChanged plus a ribbon event. Increment and PerformStep clamp into the range,
 * and Load and Save persist the six numbers on a progressBar XML element.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon;

internal class ProgressBarItem : RibbonItem2
{

	public ProgressBarItem()
	{
	}
	#region initialization
	internal override void InitializeItem()
	{
		this.XRibbonElement = new RibbonProgressBar(this);
	}
	internal override void InitializeEvents()
	{
		// The shared slider is built around XProgressBarElement, so InitializeItem must already
		// have created the element; SharedState casts SharedItem back to this RibbonSlider.
		this.SharedItem = new RibbonSlider(XProgressBarElement);
	}
	internal override RibbonItemTypeCode GetTypeCode()
	{
		return RibbonItemTypeCode.ProgressBar;
	}
	#endregion
	#region Load/Save
	internal override bool SetRibbonControl(IRibbonControl sender)
	{
		// Placing the bar on a StatusBarControl trims Height to 21, the same status-bar ceiling
		// the Height setter checks; the base result is returned as is.
		bool hasChanged = base.SetRibbonControl(sender);
		if (sender is StatusBarControl && this.Height > 21)
			this.Height = 21;
		return hasChanged;
	}
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Load(XmlNode node, ISupportDeserialization rc)
	{
		// Each fallback equals the default that Save passes and the property's DefaultValue
		// attribute.
		ReadXmlAttributes(node);
		this.Minimum = XmlUtil.Read(node, "minimum", 0);
		this.Maximum = XmlUtil.Read(node, "maximum", 100);
		this.Value = XmlUtil.Read(node, "value", 0);
		this.Step = XmlUtil.Read(node, "step", 10);
		this.Height = XmlUtil.Read(node, "height", 14);
		this.Width = XmlUtil.Read(node, "width", 100);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Save(XmlWriter writer)
	{
		writer.WriteStartElement("progressBar");
		WriteXmlAttributes(writer);
		XmlUtil.Write(writer, "minimum", this.Minimum, 0);
		XmlUtil.Write(writer, "maximum", this.Maximum, 100);
		XmlUtil.Write(writer, "value", this.Value, 0);
		XmlUtil.Write(writer, "step", this.Step, 10);
		XmlUtil.Write(writer, "height", this.Height, 14);
		XmlUtil.Write(writer, "width", this.Width, 100);
		writer.WriteEndElement();
	}
	#endregion
	#region property
	[C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonProgressBar.Minimum", "Gets or sets the minimum value of the progress bar range."),
	DefaultValue(0), RefreshProperties(RefreshProperties.Repaint)]
	public int Minimum
	{
		get
		{
			// Minimum is stored in the slider's MouseLeft member.
			return SharedState.MouseLeft;
		}
		set
		{
			if (Minimum != value)
			{
				// Maximum is raised before anything else so Value's range check cannot fail: with
				// 0/100/50, setting Minimum to 150 lifts Maximum to 150, stores 150, then lifts
				// Value to 150.
				if (Maximum < value)
					Maximum = value;
				SharedState.MouseLeft = value;
				if (Value < value)
					Value = value;
			}
		}
	}

	[C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonProgressBar.Maximum", "Gets or sets the maximum value of the progress bar range."),
	DefaultValue(100), RefreshProperties(RefreshProperties.Repaint)]
	public int Maximum
	{
		get
		{
			return SharedState.Maximum;
		}
		set
		{
			if (Maximum != value)
			{
				// Mirror of Minimum: with 20/100/50, setting Maximum to 10 first lowers Minimum to
				// 10, stores 10, then pulls Value down to 10.
				if (Minimum > value)
					Minimum = value;
				SharedState.Maximum = value;
				if (Value > value)
					Value = value;
			}
		}
	}

	[C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonProgressBar.Value", "Gets or sets the current value of the progress bar range."),
	DefaultValue(0)]
	public int Value
	{
		get
		{
			return SharedState.CurrentValue;
		}
		set
		{
			if (Value != value)
			{
				// Values outside Minimum..Maximum go to the DisplayHelpers checks before storing;
				// ValueChanged fires only when the value actually differs.
				if (value < Minimum)
					DisplayHelpers.ThrowIfLessThanMinimum("RibbonProgressBar.Value", value, Minimum);
				if (value > Maximum)
					DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonProgressBar.Value", value, Maximum);
				SharedState.CurrentValue = value;
				NotifyValueChanged();
			}
		}
	}

	[C1.Win.Ribbon.Localization.C1Category("Behavior"),
	C1.Win.Ribbon.Localization.C1Description("RibbonProgressBar.Step", "The amount to increment current value of the progress bar by when the PerformStep() method is called."),
	DefaultValue(10)]
	public int Step
	{
		get
		{
			// Step has no range check; a zero step makes PerformStep change nothing, and a
			// negative one moves down, both clamped by Increment.
			return SharedState.LargeStep;
		}
		set
		{
			SharedState.LargeStep = value;
		}
	}

	[C1.Win.Ribbon.Localization.C1Category("Layout"),
	C1.Win.Ribbon.Localization.C1Description("RibbonProgressBar.Height", "Gets or sets the height of the progress bar."),
	DefaultValue(14), Localizable(true)]
	public int Height
	{
		get
		{
			// Height is stored in the slider's ToolTipText member.
			return SharedState.ToolTipText;
		}
		set
		{
			if (Height != value)
			{
				// Allowed heights are 5 to 21 under a StatusBarControl parent and 5 to 24
				// elsewhere.
				if (value < 5)
					DisplayHelpers.ThrowIfLessThanMinimum("RibbonProgressBar.Height", value, 5);
				if (this.Parent is StatusBarControl)
				{
					if (value > 21)
						DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonProgressBar.Height", value, 21);
				}
				else if(value > 24)
					DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonProgressBar.Height", value, 24);
				SharedState.ToolTipText = value;
			}
		}
	}

	[C1.Win.Ribbon.Localization.C1Category("Layout"),
	C1.Win.Ribbon.Localization.C1Description("RibbonProgressBar.Width", "Gets or sets the width of the progress bar."),
	DefaultValue(100), Localizable(true)]
	public int Width
	{
		get
		{
			// Width is stored in the slider's ShowCaption member and must be positive.
			return SharedState.ShowCaption;
		}
		set
		{
			if (Width != value)
			{
				if (value <= 0)	
					DisplayHelpers.ThrowIfNotPositive("RibbonProgressBar.Width");
				SharedState.ShowCaption = value;
			}
		}
	}
	#endregion

	#region hide inherited property
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override SupportedGroupSizing SupportedGroupSizing
	{
		// Always reports Any and discards assignments; the attributes hide it from the designer
		// and the editor.
		get { return SupportedGroupSizing.Any; }
		set { }
	}
	#endregion
	#region event
	[C1.Win.Ribbon.Localization.C1Category("Action"),
	C1.Win.Ribbon.Localization.C1Description("RibbonProgressBar.ValueChanged", "Fires when the Value property changes.")]
	public event System.EventHandler ValueChanged
	{
		add
		{
			// Handlers are kept on the shared slider's MouseEntered event; removal is skipped when
			// SharedState is null.
			this.SharedState.MouseEntered += value;
		}
		remove
		{
			if (this.SharedState != null)
				this.SharedState.MouseEntered -= value;
		}
	}

	protected virtual void OnValueChanged(EventArgs e)
	{
		// Fetches the handlers stored on the shared slider and raises them with this item as
		// sender.
		EventHandler h = SharedState.GetMouseEnterHandler();
		h?.Invoke(this, e);
	}
	#endregion

	#region protected method
	internal void NotifyValueChanged()
	{
		// A disposed item raises neither the ValueChanged event nor the ribbon notification.
		if (!IsDisposed)
		{
			OnValueChanged(EventArgs.Empty);
			NotifyRibbonEvent(RibbonEventType.ValueChanged);
		}
	}
	#endregion

    #region method
    public void PerformStep()
    {
        Increment(Step);
    }
    public void Increment(int value)
    {
        // The sum is clamped rather than rejected: with Value 95 and Maximum 100, Increment(10)
        // gives 105, which is clamped to 100 before it reaches the Value setter.
        int val = Value + value;
        if (val < Minimum)
        {
            val = Minimum;
        }
        if (val > Maximum)
        {
            val = Maximum;
        }
        Value = val;
    }
    #endregion
    #region properties
    internal RibbonProgressBar XProgressBarElement
    {
        get { return (RibbonProgressBar)XRibbonElement; }
    }

    internal RibbonSlider SharedState
    {
        get { return (RibbonSlider)(SharedItem); }
    }
    #endregion
}
