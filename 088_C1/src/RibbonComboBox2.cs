/*
 * Keeps one shared set of combo box settings and copies them onto each RibbonComboBoxItem in
 * SyncElements. Each property setter stores the value in a private field and, only when it differs
 * from the stored one, writes it to each synced element, so repeated assignments of the same value
 * cost nothing. InitializeElement copies the whole stored state onto one element, and the two
 * Propagate methods pass an index to every synced element except the one that reported it. The
 * events are declared here but never raised here; the Get...Handler methods return their current
 * delegates so callers can invoke them.
 */
using System;
using System.Windows.Forms;
using C1.Win.Ribbon;
using FarPoint.Win.Spread;

internal class RibbonComboBox2 : SharedDropDown
{
  /// <summary>
  /// Each event below has a matching Get...Handler method; with no subscribers, that method returns
  /// null.
  /// </summary>
  internal event EventHandler SelectedIndexChanged;
  internal event EventHandler HighlightedIndexChanged;
  internal event EventHandler GotFocus;
  internal event EventHandler LostFocus2;
  internal event KeyEventHandler KeyDown;
  internal event KeyPressEventHandler KeyPress;
  internal event KeyEventHandler KeyUp;
  internal event EventHandler TextChanged;
  internal event EventHandler ChangeCommitted;
  internal event EventHandler ChangeCanceled;

  /// <summary>
  /// The fields below are the single stored copy of the settings; their initial values are what
  /// InitializeElement writes to an element if no setter has run.
  /// </summary>
  private string mProp_Label = string.Empty;
  private string mProp_Text = string.Empty;
  private HorizontalAlignment mProp_TextAlign;
  private RibbonComboBoxStyle mProp_ComboBoxStyle;
  /// <summary>
  /// Starts at -1, which the SelectedIndex setter also uses for every negative input.
  /// </summary>
  private int mProp_SelectedIndex = -1;
  private int mProp_GapBeforeTextArea;
  private int mProp_TextAreaWidth = 80;
  private string mProp_Tag = string.Empty;
  private int mProp_MaxLength = 250;
  private ContextMenuStrip mProp_ContextMenu;
  private bool mProp_ReadOnly;
  private ComboBoxAutoCompleteMode mProp_AutoCompletion = ComboBoxAutoCompleteMode.Append;
  private int mProp_HighlightedIndex = -1;

  /// <summary>
  /// Read and written through the Spacing property and sent to each element's PageStep; the setter
  /// keeps it at 0 or more.
  /// </summary>
  private int mProp_AutoCompleteExpirationTime = 8;
  private bool mProp_QuickAccessToolStripMenuItem_Checked;

  internal RibbonComboBox2(RibbonComboBoxItem o_Owner)
        : base(o_Owner)
  {
  }

  /// <summary>
  /// Writes every stored field onto the given element, which must be a RibbonComboBoxItem or the
  /// cast throws. Unlike the setters, this runs no change check, so each value is assigned even if
  /// the element already holds it.
  /// </summary>
  internal override void InitializeElement(XRibbonElement o_AdvRibbonElement)
  {
    RibbonComboBoxItem o_Child_0_Base = (RibbonComboBoxItem)o_AdvRibbonElement;

    o_Child_0_Base.Label = this.mProp_Label;
    o_Child_0_Base.SetDisplayedText(this.mProp_Text);
    o_Child_0_Base.LabelAlignment = this.mProp_TextAlign;
    o_Child_0_Base.ComboStyle = this.mProp_ComboBoxStyle;
    o_Child_0_Base.AutoCompleteMode = this.mProp_AutoCompletion;
    o_Child_0_Base.FixedWidth = this.mProp_SelectedIndex;
    o_Child_0_Base.LabelIndent = this.mProp_GapBeforeTextArea;
    o_Child_0_Base.EditWidth = this.mProp_TextAreaWidth;
    o_Child_0_Base.EditHint = this.mProp_Tag;
    o_Child_0_Base.TextBox.MaxLength = this.mProp_MaxLength;
    o_Child_0_Base.TextBox.ContextMenuStrip = this.mProp_ContextMenu;
    o_Child_0_Base.IsTextLocked = this.mProp_ReadOnly;
    o_Child_0_Base.PageStep = this.mProp_AutoCompleteExpirationTime;
    o_Child_0_Base.IsHeld = this.mProp_QuickAccessToolStripMenuItem_Checked;

    // The stored state is fully applied before the base initialization runs.
    base.InitializeElement(o_AdvRibbonElement);
  }

  internal string Label
  {
    get { return mProp_Label; }
    set
    {
      // A null label is stored as an empty string, so assigning null while the label is already
      // empty changes nothing and pushes nothing.
      if (value == null)
        value = string.Empty;
      // Skips the loop over SyncElements when the value is unchanged.
      if (mProp_Label != value)
      {
        mProp_Label = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).Label = value;
      }
    }
  }

  internal string Text
  {
    get { return mProp_Text; }
    set
    {
      if (mProp_Text != value)
      {
        mProp_Text = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).SetDisplayedText(value);
      }
    }
  }

  internal HorizontalAlignment TextAlignment
  {
    get { return mProp_TextAlign; }
    set
    {
      if (mProp_TextAlign != value)
      {
        mProp_TextAlign = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).LabelAlignment = value;
      }
    }
  }

  internal RibbonComboBoxStyle ComboStyle
  {
    get { return mProp_ComboBoxStyle; }
    set
    {
      if (mProp_ComboBoxStyle != value)
      {
        mProp_ComboBoxStyle = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).ComboStyle = value;
      }
    }
  }

  internal ComboBoxAutoCompleteMode AutoCompletion
  {
    get { return mProp_AutoCompletion; }
    set
    {
      if (mProp_AutoCompletion != value)
      {
        mProp_AutoCompletion = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).AutoCompleteMode = value;
      }
    }
  }

  internal int SelectedIndex
  {
    get { return mProp_SelectedIndex; }
    set
    {
      // Every negative value collapses to -1; for example, setting -5 while the index is already
      // -1 stores nothing and updates no element.
      if (value < 0)
        value = -1;
      if (mProp_SelectedIndex != value)
      {
        mProp_SelectedIndex = value;
        // The stored index is written to each element's FixedWidth.
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).FixedWidth = value;
      }
    }
  }

  internal int GapBeforeTextArea
  {
    get { return mProp_GapBeforeTextArea; }
    set
    {
      if (mProp_GapBeforeTextArea != value)
      {
        // Valid range is 0 to 80; an out-of-range value is handed to the DisplayHelpers check, and
        // the field is assigned only after those calls return. The range is checked only when the
        // value differs from the stored one.
        if (value < 0)
          DisplayHelpers.ThrowIfLessThanMinimum("RibbonComboBox.GapBeforeTextArea", value, 0);
        if (value > 80)
          DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonComboBox.GapBeforeTextArea", value, 80);
        mProp_GapBeforeTextArea = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).LabelIndent = value;
      }
    }
  }

  internal int TextAreaWidth
  {
    get { return mProp_TextAreaWidth; }
    set
    {
      if (mProp_TextAreaWidth != value)
      {
        // Valid range is 1 to 2000; for example, 2500 fails the second test and goes to the
        // maximum check, and 0 goes to the minimum check.
        if (value < 1)
          DisplayHelpers.ThrowIfLessThanMinimum("RibbonComboBox.TextAreaWidth", value, 1);
        if (value > 2000)
          DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonComboBox.TextAreaWidth", value, 2000);
        mProp_TextAreaWidth = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).EditWidth = value;
      }
    }
  }

  internal string EditHint
  {
    get { return mProp_Tag; }
    set
    {
      // Null is stored as an empty string, as the Label setter does.
      if (value == null)
        value = string.Empty;
      if (mProp_Tag != value)
      {
        mProp_Tag = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).EditHint = value;
      }
    }
  }

  internal int MaxLength
  {
    get { return mProp_MaxLength; }
    set
    {
      if (mProp_MaxLength != value)
      {
        mProp_MaxLength = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).TextBox.MaxLength = value;
      }
    }
  }

  internal ContextMenuStrip ContextMenu
  {
    get { return mProp_ContextMenu; }
    set
    {
      if (mProp_ContextMenu != value)
      {
        mProp_ContextMenu = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).TextBox.ContextMenuStrip = value;
      }
    }
  }

  internal bool ReadOnly
  {
    get { return mProp_ReadOnly; }
    set
    {
      if (mProp_ReadOnly != value)
      {
        mProp_ReadOnly = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).IsTextLocked = value;
      }
    }
  }

  internal int Spacing
  {
    get { return mProp_AutoCompleteExpirationTime; }
    set
    {
      // Negative input is clamped rather than rejected; for example, -3 becomes 0 and is pushed
      // only if the stored value is not already 0.
      if (value < 0)
        value = 0;

      if (mProp_AutoCompleteExpirationTime != value)
      {
        mProp_AutoCompleteExpirationTime = value;
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).PageStep = value;
      }
    }
  }

  /// <summary>
  /// Sends the index to every synced element except o_this, the element passing it in, so that
  /// element does not receive its own index again.
  /// </summary>
  internal void PropagateHighlightedIndex(int intArg_SelectedIndex, RibbonComboBoxItem o_this)
  {
    // The foreach casts each entry to RibbonComboBoxItem, so every entry in SyncElements must be
    // one.
    foreach (RibbonComboBoxItem o_SyncElement in SyncElements)
      if (o_SyncElement != o_this)
        o_SyncElement.SetDroppedButtonAt(intArg_SelectedIndex);
  }

  /// <summary>
  /// Plain storage starting at -1; unlike the other setters, assigning it updates no synced
  /// element.
  /// </summary>
  internal int PreviousIndex
  {
    get { return mProp_HighlightedIndex; }
    set
    {
      mProp_HighlightedIndex = value;
    }
  }

  /// <summary>
  /// Same pattern as PropagateHighlightedIndex, but each other element gets SelectButtonAt.
  /// </summary>
  internal void PropagateSelectedIndex(int intArg_HoverItemIndex, RibbonComboBoxItem o_this)
  {
    foreach (RibbonComboBoxItem o_SyncElement in SyncElements)
      if (o_SyncElement != o_this)
        o_SyncElement.SelectButtonAt(intArg_HoverItemIndex);
  }

  internal bool IsFlagged
  {
    get
    { return mProp_QuickAccessToolStripMenuItem_Checked; }
    set
    {
      if (mProp_QuickAccessToolStripMenuItem_Checked != value)
      {
        mProp_QuickAccessToolStripMenuItem_Checked = value;
        // The stored flag is written to each element's IsHeld.
        foreach (XRibbonElement o_SyncElement in SyncElements)
          ((RibbonComboBoxItem)o_SyncElement).IsHeld = value;
      }
    }
  }

  /// <summary>
  /// Returns the delegate as it is now; later subscriptions are not in the returned value, and null
  /// means nothing is subscribed.
  /// </summary>
  internal EventHandler GetSelectedIndexChangedHandler()
  {
    return SelectedIndexChanged;
  }

  internal EventHandler GetHighlightedIndexChangedHandler()
  {
    return HighlightedIndexChanged;
  }

  internal EventHandler GetGotFocusHandler()
  {
    return GotFocus;
  }

  internal EventHandler GetLostFocusHandler()
  {
    return LostFocus2;
  }

  internal KeyEventHandler GetKeyDownHandler()
  {
    return KeyDown;
  }

  internal KeyPressEventHandler GetKeyPressHandler()
  {
    return KeyPress;
  }

  internal KeyEventHandler GetKeyUpHandler()
  {
    return KeyUp;
  }

  internal EventHandler GetTextChangedHandler()
  {
    return TextChanged;
  }

  internal EventHandler GetChangeCommittedHandler()
  {
    return ChangeCommitted;
  }

  internal EventHandler GetChangeCanceledHandler()
  {
    // Like the other getters, gives outside code a way to raise ChangeCanceled, since an event can
    // only be invoked directly from inside its declaring class.
    return ChangeCanceled;
  }
}
