/*
 * Stores a time picker's settings once and mirrors them onto every synchronized ActivatedLicense
 * element. The constructor seeds the value from DisplayHelpers.NowOnMinCalendarDate.
 * InitializeElement copies all stored settings onto an element it sets up, and most setters update
 * their field and then write to each element in SyncElements. CopyTextToOthers and
 * GetMouseLeaveHandler act across all elements at once. The Get...Handler methods hand out
 * whatever delegates are subscribed to the events, so other code can raise them.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Ribbon;

internal class SharedTimePicker : SharedItem
{
	internal event EventHandler MouseEntered;

	internal event EventHandler MouseLeft;

	internal event KeyEventHandler KeyDownRaised;

	internal event KeyPressEventHandler KeyPressRaised;

	internal event KeyEventHandler KeyUpRaised;

	internal event EventHandler ToolTipText;

	internal event EventHandler ShowCaption;

	internal event EventHandler ShowImage;

	internal event EventHandler ImageRelation;

	internal event EventHandler<PrepareDateTimeFormatEventArgs> GroupSizing;

	internal event EventHandler Tag;

	internal event EventHandler<SpinButtonClickEventArgs> Index;

	private int gapBeforeTextArea;

	private string label = string.Empty;

	private string upperText = string.Empty;

	/// <summary>
	/// Index2 turns every negative input into -1, so -1 is the only negative value ever stored
	/// here.
	/// </summary>
	private int index = -1;

	private HorizontalAlignment textAlignment;

	private int textAreaWidth = 70;

	private string formatText = string.Empty;

	private ContextMenuStrip contextMenu;

	private bool showDropDown;

	private int listWidth = 500;

	private int listHeight = 150;

	private DateTime time;

	/// <summary>
	/// Stays true until Time is set or UseCurrentTime is set to false.
	/// </summary>
	private bool useCurrentTime = true;

	private string tooltip = string.Empty;

	internal SharedTimePicker(ActivatedLicense element) : base(element)
	{
		this.time = DisplayHelpers.NowOnMinCalendarDate;
		element.IsHoverLocked = true;
		element.SetValue(this.time, this.useCurrentTime);
		element.IsHoverLocked = false;
	}

	internal override void InitializeElement(XRibbonElement element)
	{
		// Copies every stored setting onto the element before the base call, so a late-joining
		// element matches the others; later setter changes reach it only through SyncElements.
		ActivatedLicense picker = (ActivatedLicense)element;
		picker.Label = this.label;
		picker.LabelWidthValue = this.index;
		picker.LabelValue = upperText;
		picker.LabelPaddingValue = this.gapBeforeTextArea;
		picker.EditorWidth = this.textAreaWidth;
		picker.TimeFormatValue = this.formatText;
		picker.TextAlignmentValue = this.textAlignment;
		picker.TextBox.ContextMenuStrip = this.contextMenu;
		picker.ShowDropDown = this.showDropDown;
		picker.IsHoverLocked = true;
		// The flag is passed along with the time, so the element receives both together.
		picker.SetValue(this.time, this.useCurrentTime);
		picker.IsHoverLocked = false;
		picker.ToolTip = this.tooltip;
		picker.ListWidth = this.listWidth;
		picker.ListHeight = this.listHeight;
		base.InitializeElement(picker);
	}

	internal string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			// Null is stored as empty, so the getter never returns null, and assigning null when
			// the label is already empty changes nothing.
			if (value == null)
			{
				value = string.Empty;
			}
			if (this.label != value)
			{
				this.label = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.Label = value;
				}
			}
		}
	}

	internal int Index2
	{
		get
		{
			return this.index;
		}
		set
		{
			// Any negative input becomes -1. For example, setting -5 while index is already -1
			// leaves it unchanged and skips the loop.
			if (value < 0)
			{
				value = -1;
			}
			if (this.index != value)
			{
				this.index = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.LabelWidthValue = value;
				}
			}
		}
	}

	internal string UpperText
	{
		get
		{
			return upperText;
		}
		set
		{
			// The text is upper-cased with the current culture before the comparison, so "am" and
			// "AM" count as the same value; null becomes empty.
			if (value != null)
			{
				value = value.ToUpper(CultureInfo.CurrentCulture);
			}
			else
			{
				value = string.Empty;
			}
			if (upperText != value)
			{
				upperText = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.LabelValue = value;
				}
			}
		}
	}

	internal int IsVisible
	{
		get
		{
			return this.gapBeforeTextArea;
		}
		set
		{
			// The 0 to 80 range is checked only when the value differs, so re-setting the current
			// value never reaches the checks. An out-of-range value such as 81 goes to the
			// DisplayHelpers check before the field changes.
			if (this.gapBeforeTextArea != value)
			{
				if (value < 0)
				{
					DisplayHelpers.ThrowIfLessThanMinimum("RibbonTimePicker.GapBeforeTextArea", value, 0);
				}
				if (value > 80)
				{
					DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonTimePicker.GapBeforeTextArea", value, 80);
				}
				this.gapBeforeTextArea = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.LabelPaddingValue = value;
				}
			}
		}
	}

	internal int IsParentEnabled
	{
		get
		{
			return this.textAreaWidth;
		}
		set
		{
			if (this.textAreaWidth != value)
			{
				// The accepted range is 1 to 2000, checked in the same order as IsVisible.
				if (value < 1)
				{
					DisplayHelpers.ThrowIfLessThanMinimum("RibbonTimePicker.TextAreaWidth", value, 1);
				}
				if (value > 2000)
				{
					DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonTimePicker.TextAreaWidth", value, 2000);
				}
				this.textAreaWidth = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.EditorWidth = value;
				}
			}
		}
	}

	internal string IsEffectivelyVisible
	{
		get
		{
			return this.formatText;
		}
		set
		{
			if (value == null)
			{
				value = string.Empty;
			}
			if (this.formatText != value)
			{
				this.formatText = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.TimeFormatValue = value;
				}
			}
		}
	}

	internal HorizontalAlignment IsLocked
	{
		get
		{
			return this.textAlignment;
		}
		set
		{
			if (this.textAlignment != value)
			{
				this.textAlignment = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.TextAlignmentValue = value;
				}
			}
		}
	}

	internal ContextMenuStrip Icons
	{
		get
		{
			return this.contextMenu;
		}
		set
		{
			// The comparison is by reference, so assigning the same ContextMenuStrip instance
			// again does nothing.
			if (this.contextMenu != value)
			{
				this.contextMenu = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.TextBox.ContextMenuStrip = value;
				}
			}
		}
	}

	internal bool ShowDropDown
	{
		get
		{
			return this.showDropDown;
		}
		set
		{
			if (this.showDropDown != value)
			{
				this.showDropDown = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.ShowDropDown = value;
				}
			}
		}
	}

	/// <summary>
	/// Copies the source element's typed text into every other element. The loop casts each element
	/// to ActivatedLicense, so SyncElements must hold only that type.
	/// </summary>
	internal void CopyTextToOthers(ActivatedLicense source)
	{
		string text = source.TextBox.Text;
		foreach (ActivatedLicense syncElement in base.SyncElements)
		{
			if (syncElement != source)
			{
				// IsPaintPending is forced true while the text is assigned and then restored, so
				// an element that was already pending stays pending.
				bool wasPending = syncElement.IsPaintPending;
				syncElement.IsPaintPending = true;
				syncElement.TextBox.Text = text;
				syncElement.IsPaintPending = wasPending;
			}
		}
	}

	internal DateTime Time
	{
		get
		{
			return this.time;
		}
		set
		{
			// Unlike most setters here, this one has no change test. Every assignment turns off
			// useCurrentTime and pushes the value to all elements.
			this.useCurrentTime = false;
			this.time = value;
			foreach (XRibbonElement syncElement in base.SyncElements)
			{
				ActivatedLicense picker = (ActivatedLicense)syncElement;
				picker.DateValue = value;
			}
		}
	}

	/// <summary>
	/// Calls TryCommit on every element without stopping early and returns true if any call
	/// returned true.
	/// </summary>
	internal bool GetMouseLeaveHandler()
	{
		bool result = false;
		foreach (ActivatedLicense syncElement in base.SyncElements)
		{
			result |= syncElement.TryCommit();
		}
		return result;
	}

	internal bool UseCurrentTime
	{
		get
		{
			return this.useCurrentTime;
		}
		set
		{
			// True marks every element as having no value and leaves the stored time untouched.
			if (value)
			{
				this.useCurrentTime = true;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					ActivatedLicense picker = (ActivatedLicense)syncElement;
					picker.HasNoValue = true;
				}
			}
			else
			{
				// Switching from true to false first replaces the stored time with
				// NowOnMinCalendarDate; in either false case, every element then receives the
				// stored time.
				if (this.useCurrentTime)
				{
					this.useCurrentTime = false;
					this.time = DisplayHelpers.NowOnMinCalendarDate;
				}
				foreach (XRibbonElement syncElement2 in base.SyncElements)
				{
					ActivatedLicense other = (ActivatedLicense)syncElement2;
					other.DateValue = this.time;
				}
			}
		}
	}

	internal string Tooltip
	{
		get
		{
			return this.tooltip;
		}
		set
		{
			// There is no null or change check, so null is stored as given and every assignment
			// writes to all elements.
			this.tooltip = value;
			foreach (XRibbonElement syncElement in base.SyncElements)
			{
				ActivatedLicense picker = (ActivatedLicense)syncElement;
				picker.ToolTip = value;
			}
		}
	}

	internal int ListWidth
	{
		get
		{
			return this.listWidth;
		}
		set
		{
			// Width and height are stored and pushed without range or change checks.
			this.listWidth = value;
			foreach (XRibbonElement syncElement in base.SyncElements)
			{
				ActivatedLicense picker = (ActivatedLicense)syncElement;
				picker.ListWidth = value;
			}
		}
	}

	internal int ListHeight
	{
		get
		{
			return this.listHeight;
		}
		set
		{
			this.listHeight = value;
			foreach (XRibbonElement syncElement in base.SyncElements)
			{
				ActivatedLicense picker = (ActivatedLicense)syncElement;
				picker.ListHeight = value;
			}
		}
	}

	/// <summary>
	/// Each Get...Handler returns one event's current delegate, which is null when nothing is
	/// subscribed, so callers must check before invoking it.
	/// </summary>
	internal EventHandler GetGotFocusHandler()
	{
		return MouseEntered;
	}

	internal EventHandler GetLostFocusHandler()
	{
		return MouseLeft;
	}

	internal KeyEventHandler GetKeyDownHandler()
	{
		return KeyDownRaised;
	}

	internal KeyPressEventHandler GetKeyPressHandler()
	{
		return KeyPressRaised;
	}

	internal KeyEventHandler GetKeyUpHandler()
	{
		return KeyUpRaised;
	}

	internal EventHandler GetTextChangedHandler()
	{
		return ToolTipText;
	}

	internal EventHandler GetChangeCommittedHandler()
	{
		return ShowCaption;
	}

	internal EventHandler GetChangeCanceledHandler()
	{
		return ShowImage;
	}

	internal EventHandler GetValueChangedHandler()
	{
		return ImageRelation;
	}

	internal EventHandler<PrepareDateTimeFormatEventArgs> GetPrepareTimeFormatHandler()
	{
		return GroupSizing;
	}

	internal EventHandler GetFormatChangedHandler()
	{
		return Tag;
	}

	internal EventHandler<SpinButtonClickEventArgs> GetSpinButtonClickHandler()
	{
		return Index;
	}
}
