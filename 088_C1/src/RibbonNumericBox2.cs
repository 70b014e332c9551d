/*
 * Keeps one set of numeric-box settings and mirrors it onto every FormatContext element in
 * SyncElements. InitializeElement copies the whole set into a new element before the base
 * initialization runs. After that, each property setter stores its value and writes it to every
 * synced element. The shown value has two modes: in auto mode the elements are left empty,
 * otherwise they show manualValue. The events are only stored here, and the Get…Handler methods
 * return whatever delegate is currently subscribed.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Ribbon;

#nullable disable
internal class RibbonNumericBox2 : SharedItem
{
  /// <summary>
  /// The GapBeforeTextArea setter limits this to 0..80.
  /// </summary>
  private int gapBeforeTextArea = 0;
  private string label = string.Empty;
  private string keyTip = string.Empty;
  /// <summary>
  /// -1 means no image, and the ImageIndex setter folds every negative value to it.
  /// </summary>
  private int imageIndex = -1;
  /// <summary>
  /// The IsParentEnabled setter limits this to 1..2000.
  /// </summary>
  private int textAreaWidth = 60;
  private string placeholder = string.Empty;
  private HorizontalAlignment textAlignment;
  private ContextMenuStrip contextMenuStrip;
  private bool readOnly;
  /// <summary>
  /// While this is true the elements are shown empty. manualValue is still kept, so switching auto
  /// mode off can restore it.
  /// </summary>
  private bool autoValue = true;
  private decimal manualValue;
  private decimal minimumValue;
  private decimal maximumValue = 100M;
  private decimal increment = Decimal.One;
  private string valueFormat = string.Empty;
  private int maxLength = -1;
  private string suffix = string.Empty;
  private int smallChange = -1;
  private int largeChange = -1;
  private int repeatDelay = 500;
  private int repeatInterval = 150;

  /// <summary>
  /// These events are not raised here; their delegates are read out through the Get…Handler methods
  /// at the end of the class.
  /// </summary>
  internal event EventHandler MouseEntered;

  internal event EventHandler MouseLeft;

  internal event KeyEventHandler KeyDownOccurred;

  internal event KeyPressEventHandler KeyPressOccurred;

  internal event KeyEventHandler KeyUpOccurred;

  internal event System.EventHandler ToolTipText;

  internal event System.EventHandler ShowCaption;

  internal event System.EventHandler ShowImage;

  internal event System.EventHandler ImageRelation;

  internal event EventHandler<PrepareNumberFormatEventArgs> GroupSizing;

  internal event EventHandler Tag;

  internal event EventHandler<SpinButtonClickEventArgs> Index;

  internal RibbonNumericBox2(FormatContext c)
    : base(c)
  {
  }

  internal override void InitializeElement(XRibbonElement c)
  {
    FormatContext element = (FormatContext) c;
    element.Label = this.label;
    element.ImageIndex = this.imageIndex;
    element.Caption = this.keyTip;
    element.LabelMargin = this.gapBeforeTextArea;
    element.TextWidth = this.textAreaWidth;
    element.TextContent = this.placeholder;
    element.TextAlignment = this.textAlignment;
    element.EditTextBox.ContextMenuStrip = this.contextMenuStrip;
    element.IsTextLocked = this.readOnly;
    // IsHoverLocked is set true just around the empty-or-value assignment and reset to false right
    // after, so the flag brackets only that step.
    element.IsHoverLocked = true;
    // Auto mode wins: while autoValue is true, manualValue is not written to the element at all.
    if (this.autoValue)
      element.IsEmpty = true;
    else
      element.Value = this.manualValue;
    element.IsHoverLocked = false;
    element.Minimum = this.minimumValue;
    element.Maximum = this.maximumValue;
    element.Increment = this.increment;
    element.NumberFormatString = this.valueFormat;
    element.EditTextBox.MaxLength = this.maxLength;
    element.Suffix = this.suffix;
    element.Increment = this.smallChange;
    element.LargeChange = this.largeChange;
    element.SpinDelay = this.repeatDelay;
    element.SpinInterval = this.repeatInterval;
    // The base call comes last, after every element property has been set.
    base.InitializeElement(c);
  }

  internal string Label
  {
    get => this.label;
    set
    {
      // Null is stored as empty, so the getter never returns null, and setting null while the
      // label is already empty counts as no change.
      if (value == null)
        value = string.Empty;
      // An unchanged value returns early, so the elements are not rewritten.
      if (this.label == value)
        return;
      this.label = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Label = value;
    }
  }

  internal int ImageIndex
  {
    get => this.imageIndex;
    set
    {
      // Any negative index collapses to -1. For example, -5 is stored as -1, and if -1 is already
      // stored the setter returns without touching the elements.
      if (value < 0)
        value = -1;
      if (this.imageIndex == value)
        return;
      this.imageIndex = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).ImageIndex = value;
    }
  }

  internal string KeyTip
  {
    get => this.keyTip;
    set
    {
      // Key tips are upper-cased with the current culture before the comparison, so setting "a"
      // after "A" changes nothing. Null becomes empty.
      if (value != null)
        value = value.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
      else
        value = string.Empty;
      if (this.keyTip == value)
        return;
      this.keyTip = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Caption = value;
    }
  }

  internal int GapBeforeTextArea
  {
    get => this.gapBeforeTextArea;
    set
    {
      // The equality check runs before the range checks, so setting the current value again never
      // reaches them.
      if (this.gapBeforeTextArea == value)
        return;
      // A value outside 0..80 is passed to the DisplayHelpers helper with the broken limit. For
      // example, 81 reaches ThrowIfGreaterThanMaximum with 80.
      if (value < 0)
        DisplayHelpers.ThrowIfLessThanMinimum("RibbonNumericBox.GapBeforeTextArea", value, 0);
      if (value > 80)
        DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonNumericBox.GapBeforeTextArea", value, 80);
      this.gapBeforeTextArea = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).LabelMargin = value;
    }
  }

  /// <summary>
  /// Holds the text area width. It is checked against 1..2000 the same way GapBeforeTextArea is
  /// checked, and is written to each element's TextWidth.
  /// </summary>
  internal int IsParentEnabled
  {
    get => this.textAreaWidth;
    set
    {
      if (this.textAreaWidth == value)
        return;
      if (value < 1)
        DisplayHelpers.ThrowIfLessThanMinimum("RibbonNumericBox.TextAreaWidth", value, 1);
      if (value > 2000)
        DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonNumericBox.TextAreaWidth", value, 2000);
      this.textAreaWidth = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).TextWidth = value;
    }
  }

  /// <summary>
  /// Holds the placeholder text, written to each element's TextContent. Null becomes empty.
  /// </summary>
  internal string IsEffectivelyVisible
  {
    get => this.placeholder;
    set
    {
      if (value == null)
        value = string.Empty;
      if (this.placeholder == value)
        return;
      this.placeholder = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).TextContent = value;
    }
  }

  /// <summary>
  /// Holds the text alignment, written to each element's TextAlignment.
  /// </summary>
  internal HorizontalAlignment IsLocked
  {
    get => this.textAlignment;
    set
    {
      if (this.textAlignment == value)
        return;
      this.textAlignment = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).TextAlignment = value;
    }
  }

  /// <summary>
  /// Holds the context menu set on each element's edit text box. Change detection compares
  /// references.
  /// </summary>
  internal ContextMenuStrip Icons
  {
    get => this.contextMenuStrip;
    set
    {
      if (this.contextMenuStrip == value)
        return;
      this.contextMenuStrip = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).EditTextBox.ContextMenuStrip = value;
    }
  }

  /// <summary>
  /// Holds the read-only flag, written to each element's IsTextLocked.
  /// </summary>
  internal bool Tracking
  {
    get => this.readOnly;
    set
    {
      if (this.readOnly == value)
        return;
      this.readOnly = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).IsTextLocked = value;
    }
  }

  /// <summary>
  /// Copies the current text of element c into the edit box of every other synced element, so
  /// typing in one copy shows in all of them.
  /// </summary>
  internal void SyncText(FormatContext c)
  {
    string text = c.Text;
    foreach (FormatContext syncElement in this.SyncElements)
    {
      // Skipping the source element avoids writing its own text back into it.
      if (syncElement != c)
      {
        // IsPaintPending is forced true while the text is assigned and then restored to whatever
        // it was before.
        bool isPaintPending = syncElement.IsPaintPending;
        syncElement.IsPaintPending = true;
        syncElement.EditTextBox.Text = text;
        syncElement.IsPaintPending = isPaintPending;
      }
    }
  }

  internal decimal ManualValue
  {
    get => this.manualValue;
    // Every set leaves auto mode and pushes the value, even when the value is unchanged. There is
    // no range check against minimumValue or maximumValue here.
    set
    {
      this.autoValue = false;
      this.manualValue = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Value = value;
    }
  }

  /// <summary>
  /// Updates only the stored value. autoValue and the elements are left untouched, so no element is
  /// rewritten.
  /// </summary>
  internal void SetManualValueSilently(decimal d) => this.manualValue = d;

  /// <summary>
  /// Commits the pending edit of every element that has one and returns true if at least one did.
  /// All elements are visited; there is no early exit.
  /// </summary>
  internal bool CommitPendingEdits()
  {
    bool flag = false;
    foreach (FormatContext syncElement in this.SyncElements)
    {
      if (syncElement.HasPendingEdit)
      {
        syncElement.CommitEdit();
        flag = true;
      }
    }
    return flag;
  }

  internal bool AutoValue
  {
    get => this.autoValue;
    // Turning auto mode on empties every element, and turning it off shows the kept manualValue
    // again. Both branches push to the elements even when the mode did not change.
    set
    {
      if (value)
      {
        this.autoValue = true;
        foreach (XRibbonElement syncElement in this.SyncElements)
          ((FormatContext) syncElement).IsEmpty = true;
      }
      else
      {
        this.autoValue = false;
        foreach (XRibbonElement syncElement in this.SyncElements)
          ((FormatContext) syncElement).Value = this.manualValue;
      }
    }
  }

  internal decimal MinimumValue
  {
    get => this.minimumValue;
    // Neither this nor MaximumValue checks against the other or against manualValue, and both push
    // on every set.
    set
    {
      this.minimumValue = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Minimum = value;
    }
  }

  internal decimal MaximumValue
  {
    get => this.maximumValue;
    set
    {
      this.maximumValue = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Maximum = value;
    }
  }

  internal decimal Increment
  {
    get => this.increment;
    set
    {
      // Unlike the minimum and maximum setters, this one returns early when the value is
      // unchanged.
      if (this.increment == value)
        return;
      this.increment = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Increment = value;
    }
  }

  internal string ValueFormat
  {
    get => this.valueFormat;
    // Unlike Label, null is not replaced with empty here, and every set is pushed even if
    // unchanged.
    set
    {
      this.valueFormat = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).NumberFormatString = value;
    }
  }

  internal int MaxLength
  {
    get => this.maxLength;
    set
    {
      this.maxLength = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).EditTextBox.MaxLength = value;
    }
  }

  internal string Suffix
  {
    get => this.suffix;
    set
    {
      this.suffix = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Suffix = value;
    }
  }

  internal int SmallChange
  {
    get => this.smallChange;
    // The value goes to each element's Increment, the same element property that the Increment
    // setter writes. On the elements, whichever of the two was set last is what they hold, while
    // both fields here keep their own values.
    set
    {
      this.smallChange = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).Increment = value;
    }
  }

  internal int LargeChange
  {
    get => this.largeChange;
    set
    {
      this.largeChange = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).LargeChange = value;
    }
  }

  internal int RepeatDelay
  {
    get => this.repeatDelay;
    set
    {
      this.repeatDelay = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).SpinDelay = value;
    }
  }

  internal int RepeatInterval
  {
    get => this.repeatInterval;
    set
    {
      this.repeatInterval = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((FormatContext) syncElement).SpinInterval = value;
    }
  }

  /// <summary>
  /// Each Get…Handler returns the delegate currently subscribed to one event, or null when there is
  /// none. For example, GetFocusGainedHandler returns MouseEntered's subscribers.
  /// </summary>
  internal EventHandler GetFocusGainedHandler() => this.MouseEntered;

  internal EventHandler GetFocusLostHandler() => this.MouseLeft;

  internal KeyEventHandler GetKeyDownHandler() => this.KeyDownOccurred;

  internal KeyPressEventHandler GetKeyPressHandler() => this.KeyPressOccurred;

  internal KeyEventHandler GetKeyUpHandler() => this.KeyUpOccurred;

  internal EventHandler GetTextChangedHandler() => this.ToolTipText;

  internal EventHandler GetChangeCommittedHandler() => this.ShowCaption;

  internal EventHandler GetChangeCanceledHandler() => this.ShowImage;

  internal EventHandler GetValueChangedHandler() => this.ImageRelation;

  internal EventHandler<PrepareNumberFormatEventArgs> GetPrepareNumberFormatHandler() => this.GroupSizing;

  internal EventHandler GetFormatChangedHandler() => this.Tag;

  internal EventHandler<SpinButtonClickEventArgs> GetSpinButtonClickHandler() => this.Index;
}
