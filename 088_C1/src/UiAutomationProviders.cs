/*
 * These classes expose several input controls to UI Automation clients: a numeric editor with spin
 * buttons, a label shown as text, a check box, a radio button, a split drop-down button, its
 * drop-down pane and list items, and an edit box. Clients ask each provider for a pattern through
 * GetPatternProvider, which returns the provider itself when it supports that pattern.
 * GetPropertyValue replaces the reported control type and passes every other property to the base
 * class. Child providers are built on demand in GetEmbeddedFragmentRoots, and Navigate and the
 * hit-test and focus methods walk that freshly built array. Providers that track control state
 * attach handlers in Initialize or Subscribe, detach them in Dispose or Unsubscribe, and turn
 * control events into UIA property-changed or pattern events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

using C1.Framework;

using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using C1.Win.Input.UIAutomation;
using System.Windows.Automation;
using C1.Win.Accessibility;

/// <summary>
/// Adds the range-value pattern to the base editor provider and acts as fragment root for the
/// editor's buttons, so clients can walk to the spin buttons or hit-test them.
/// </summary>
internal class NumericEditorProvider : EditorProviderBase, IRangeValueProvider, IRawElementProviderFragmentRoot
{
    C1.Win.Input.NumericEdit _owner;
    internal NumericEditorProvider(C1.Win.Input.NumericEdit owner) : base(owner)
    {
        _owner = owner;
    }


    /// <summary>
    /// The range-value pattern is answered here, and every other pattern, including any the base
    /// supports, falls through to the base provider.
    /// </summary>
    public override object GetPatternProvider(int patternId)
    {
        if (patternId == RangeValuePattern.Pattern.Id)
        {
            return this;
        }
        return base.GetPatternProvider(patternId);
    }

    public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        // Children are only exposed when the view holds exactly one element, which is read as a
        // GridPanel. Any other layout yields an empty array.
        if (_owner.View == null || _owner.View.Children.Count != 1)
            return new IRawElementProviderSimple[0];
        // The direct cast throws InvalidCastException if that single child is some other element
        // type, so the editor's view layout must keep a GridPanel at this position.
        C1.Framework.GridPanel gp = (C1.Framework.GridPanel)_owner.View.Children[0];
        List<IRawElementProviderSimple> children = new List<IRawElementProviderSimple>();
        // Cells are read row by row, and the column index col is also used to look up the column's
        // Visible flag, so a hidden column skips its cell in every row.
        foreach (GridRow row in gp.Rows)
        {
            if(row.Children!=null)
                for(int col=0;col < row.Children.Count;col++)
                {
                    var e = row.Children[col];
                    if (gp.Columns[col].Visible && e != null && e.Visible)
                    {
                         // A spin-button panel becomes two button providers, one per row. Each
                         // button's offset is the panel position plus the row position, so a panel
                         // at (80, 2) with its second row at (0, 10) gives that button the offset
                         // (80, 12).
                         if(e is InputEditorViewBase.SpinButtonPanel)
                         {
                             InputEditorViewBase.SpinButtonPanel ce = (InputEditorViewBase.SpinButtonPanel)e;
                             if (ce.Rows.Count != 2 && ce.Rows[0].Children.Count != 1 && ce.Rows[1].Children.Count != 1)
                                 continue;
                             children.Add(new ButtonProvider((InputEditorViewBase.InputButton)ce.Rows[0].Children[0], _owner, ce.Bounds.X + ce.Rows[0].Bounds.X, ce.Bounds.Y + ce.Rows[0].Bounds.Y));
                             children.Add(new ButtonProvider((InputEditorViewBase.InputButton)ce.Rows[1].Children[0], _owner, ce.Bounds.X + ce.Rows[1].Bounds.X, ce.Bounds.Y + ce.Rows[1].Bounds.Y));
                         }
                         // A standalone InputButton is wrapped with a zero offset, unlike the spin
                         // buttons above, which carry their panel and row position.
                         if(e is InputEditorViewBase.InputButton)
                         {
                             InputEditorViewBase.InputButton ce = (InputEditorViewBase.InputButton)e;
                             children.Add(new ButtonProvider(ce, _owner, 0, 0));
                         }
                    }
                       
                }
        }

        return children.ToArray();
    }

    /// <summary>
    /// Children are rebuilt on every call, so each navigation returns a new provider instance. Only
    /// FirstChild and LastChild are answered; parent and sibling requests return null here instead
    /// of going to the base.
    /// </summary>
    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        IRawElementProviderSimple[] children = GetEmbeddedFragmentRoots();
        if (children.Length == 0)
            return null;
        switch (direction)
        {
            default: return null;
            case NavigateDirection.FirstChild:
                return (IRawElementProviderFragment)children[0];
            case NavigateDirection.LastChild:
                return (IRawElementProviderFragment)children[children.Length - 1];
        }
    }

    /// <summary>
    /// Parses the text into the editor's DataType using Convert, which reads numbers in the current
    /// culture. Malformed text throws FormatException and out-of-range text throws
    /// OverflowException, so "300" for a byte editor fails. A null string converts to zero for the
    /// numeric types, and any type not listed stores the raw string.
    /// </summary>
    public override void SetValue(string value)
    {
        Type t = _owner.DataType;
        if (t == typeof(byte))
            _owner.Value = Convert.ToByte(value);
        else if (t == typeof(decimal))
            _owner.Value = Convert.ToDecimal(value);
        else if (t == typeof(double))
            _owner.Value = Convert.ToDouble(value);
        else if (t == typeof(short))
            _owner.Value = Convert.ToInt16(value);
        else if (t == typeof(int))
            _owner.Value = Convert.ToInt32(value);
        else if (t == typeof(long))
            _owner.Value = Convert.ToInt64(value);
        else if (t == typeof(ushort))
            _owner.Value = Convert.ToUInt16(value);
        else if (t == typeof(uint))
            _owner.Value = Convert.ToUInt32(value);
        else if (t == typeof(ulong))
            _owner.Value = Convert.ToUInt64(value);
        else if (t == typeof(float))
            _owner.Value = Convert.ToSingle(value);
        else
            _owner.Value = value;
    }
    
    /// <summary>
    /// Range-value setter. Integer targets go through Convert, which rounds to the nearest even
    /// value, so 2.5 stores 2 and 3.5 stores 4 in an int editor. Values outside the target range
    /// throw OverflowException, and unlisted types receive the number's string form.
    /// </summary>
    public void SetValue(double value)
    {
        Type t = _owner.DataType;
        if (t == typeof(byte))
            _owner.Value = Convert.ToByte(value);
        else if (t == typeof(decimal))
            _owner.Value = Convert.ToDecimal(value);
        else if (t == typeof(double))
            _owner.Value = value;
        else if (t == typeof(short))
            _owner.Value = Convert.ToInt16(value);
        else if (t == typeof(int))
            _owner.Value = Convert.ToInt32(value);
        else if (t == typeof(long))
            _owner.Value = Convert.ToInt64(value);
        else if (t == typeof(ushort))
            _owner.Value = Convert.ToUInt16(value);
        else if (t == typeof(uint))
            _owner.Value = Convert.ToUInt32(value);
        else if (t == typeof(ulong))
            _owner.Value = Convert.ToUInt64(value);
        else if (t == typeof(float))
            _owner.Value = Convert.ToSingle(value);
        else
            _owner.Value = value.ToString();
    }

    /// <summary>
    /// Returns the first button provider whose rectangle contains the point, in child order. A
    /// point outside every button gives null, not the editor itself.
    /// </summary>
    public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
    {
        foreach (IRawElementProviderFragment c in GetEmbeddedFragmentRoots())
        {
            if (c.BoundingRectangle.Contains(x, y))
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// The editor reports itself when it holds focus. Otherwise each child's control is checked,
    /// and Cast succeeds because GetEmbeddedFragmentRoots only builds ButtonProvider instances.
    /// </summary>
    public IRawElementProviderFragment GetFocus()
    {
        if (_owner.Focused)
            return this;
        foreach(var c in GetEmbeddedFragmentRoots().Cast<ButtonProvider>())
        {
            if (c.control.Focused)
                return c;
        }
        return null;
    }
    /// <summary>
    /// The large and small steps and the limits are constants, not values read from the editor, so
    /// clients see steps of 1 across the full double range.
    /// </summary>
    public double LargeChange 
    { 
        get
        {
            return 1;
        }
    }
    public double Maximum
    {
        get
        {
            return double.MaxValue;
        }
    }
    public double Minimum
    {
        get
        {
            return double.MinValue;
        }
    }
    public double SmallChange
    {
        get
        {
            return 1;
        }
    }
    
    double IRangeValueProvider.Value
    {
        get 
        {
            return Convert.ToDouble(_owner.Value) ;
        }
    }
    
    /// <summary>
    /// Returns null, not an empty string, when the editor has no value.
    /// </summary>
    public override string Value
    {
        get
        {
            return _owner.Value?.ToString();
        }
    }
} 

/// <summary>
/// Exposes a label control as a Text element whose only pattern is Value. Any other pattern request
/// returns null instead of reaching the base class.
/// </summary>
internal class TextBoxProvider : UiaControl, IValueProvider 
{
    LabelControl _owner;
    internal TextBoxProvider(LabelControl owner) : base(owner)
    {
        _owner = owner;
    }

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == ValuePatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        return null;
    }


    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.Text.Id;
        return base.GetPropertyValue(propertyId);
    }



    /// <summary>
    /// Because IsReadOnly is a constant false, this always overwrites the label's Text.
    /// </summary>
    public void SetValue(string value)
    {
        if (IsReadOnly)
            return;
        _owner.Text = value;
    }

    /// <summary>
    /// Reports that no text selection is available on the label.
    /// </summary>
    public SupportedTextSelection TextSelectionSupport
    {
        get
        {
            return SupportedTextSelection.None;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public string Value
    {
        get
        {
            return _owner .Text;
        }
    }
}

internal class FragmentViewProvider : ButtonControlProvider
{
  
    internal FragmentViewProvider(C1Button owner) : base(owner)
    {
    }
  
}

/// <summary>
/// Maps a check box to the Toggle pattern and keeps UIA clients informed when its checked state
/// changes.
/// </summary>
internal class CheckBoxProvider : UiaControl, IToggleProvider
{
    C1CheckBox _owner;
    internal CheckBoxProvider(C1CheckBox owner) : base(owner)
    {
        _owner = owner;
    }
    /// <inheritdoc/>
    public override void Initialize()
    {
        // The Initialized guard keeps repeated Initialize calls from attaching the handler more
        // than once; Dispose checks Disposed the same way before detaching.
        if (Initialized)
            return;
        _owner.CheckedChanged += _CheckedChanged;
        base.Initialize();
    }
    /// <inheritdoc/>
    public override void Dispose()
    {
        if (Disposed)
            return;
        _owner.CheckedChanged -= _CheckedChanged;
        base.Dispose();
    }
    private void _CheckedChanged(object sender, EventArgs e)
    {
        // Only the new state is read from the control, so the old value is inferred as its
        // opposite: with On and Off as 1 and 0, a change to On (1) reports Off (1 - 1 = 0) as the
        // previous state.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(TogglePatternIdentifiers.ToggleStateProperty, (System.Windows.Automation.ToggleState)(1 - (int)ToggleState), ToggleState));
    }
    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.CheckBox.Id;
        return base.GetPropertyValue(propertyId);
    }
    public override object GetPatternProvider(int patternId)
    {
        if (patternId== TogglePatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        return null;
    }
    /// <summary>
    /// Flips Checked. Any CheckedChanged notification the control raises as a result produces the
    /// UIA event through _CheckedChanged.
    /// </summary>
    public void Toggle()
    {
       _owner.Checked = !_owner.Checked;
    }
    public System.Windows.Automation.ToggleState ToggleState { get { return _owner.Checked ? System.Windows.Automation.ToggleState.On : System.Windows.Automation.ToggleState.Off; } }
}

/// <summary>
/// Maps a radio button to the SelectionItem pattern, raising selected or removed-from-selection
/// events as its checked state changes.
/// </summary>
internal class RadioButtonProvider : UiaControl, ISelectionItemProvider
{
    RadioButtonControl _owner;
    internal RadioButtonProvider(RadioButtonControl owner) : base(owner)
    {
        _owner = owner;
    }
    /// <inheritdoc/>
    public override void Initialize()
    {
        if (Initialized)
            return;
        _owner.CheckedChanged += _CheckedChanged;
        base.Initialize();
    }
    /// <inheritdoc/>
    public override void Dispose()
    {
        _owner.CheckedChanged -= _CheckedChanged;
        base.Dispose();
    }

    /// <summary>
    /// Checks the state at event time, so a button that becomes checked raises ElementSelected and
    /// one that becomes unchecked raises ElementRemovedFromSelection.
    /// </summary>
    private void _CheckedChanged(object sender, EventArgs e)
    {
        if (_owner.Checked)
            this.RaiseUiaEvent(SelectionItemPatternIdentifiers.ElementSelectedEvent);
        else
            this.RaiseUiaEvent(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent);
    }

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == SelectionItemPatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        return null;
    }
    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.RadioButton.Id;
        return base.GetPropertyValue(propertyId);
    }


    /// <summary>
    /// AddToSelection and Select both just check the button; any unchecking of other buttons in its
    /// group is left to the control.
    /// </summary>
    public void AddToSelection()
    {
        _owner.Checked = true;
    }

    public void RemoveFromSelection()
    {
        _owner.Checked = false;
    }
    public void Select()
    {
       _owner.Checked = true;
    }

    public bool IsSelected
    {
        get
        {
            return _owner.Checked;
        }
    }
    /// <summary>
    /// No selection container is reported, so clients cannot reach the group through this pattern.
    /// </summary>
    public IRawElementProviderSimple SelectionContainer
    {
        get { return null; }
    }


}

/// <summary>
/// Adds the ExpandCollapse pattern to a split button and acts as fragment root for its drop-down
/// button and, while the list is open, the drop-down form's provider.
/// </summary>
internal class DropDownButtonProvider : ButtonControlProvider, IExpandCollapseProvider,IRawElementProviderFragmentRoot
{
    SplitButtonControl _owner;
    /// <summary>
    /// Built lazily the first time the control has a content element, then reused, so navigation
    /// hands out one stable provider for the drop-down button; Dispose unsubscribes it.
    /// </summary>
    ButtonProvider _comboEditControl;

    internal DropDownButtonProvider(SplitButtonControl owner) : base(owner) {
        this._owner = owner;
    }
    /// <inheritdoc/>
    public override void Initialize()
    {
        if (Initialized)
            return;
        _owner.DropDownClosed += _DropDownClosed;
        _owner.DropDownOpened += _DropDownOpened;
        
        base.Initialize();
    }

    /// <inheritdoc/>
    public override void Dispose()
    {
        if (Disposed) return;
        _owner.DropDownClosed -= _DropDownClosed;
        _owner.DropDownOpened -= _DropDownOpened;
        _comboEditControl?.Unsubscribe();
        base.Dispose();
    }

    private void _DropDownClosed(object sender, EventArgs e)
    {
        // Both open and close handlers read the state at event time and report the opposite as the
        // old value, because Collapsed and Expanded are 0 and 1. After opening, Expanded (1) is
        // reported with Collapsed (0) as the previous state.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePattern.ExpandCollapseStateProperty, 1 - (int)ExpandCollapseState, (int)ExpandCollapseState));
    }

    private void _DropDownOpened(object sender, EventArgs e)
    {
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ExpandCollapsePattern.ExpandCollapseStateProperty, 1 - (int)ExpandCollapseState, (int)ExpandCollapseState));
    }

    /// <summary>
    /// The order matters to Navigate: the drop-down button comes first and the open form's provider
    /// last, so FirstChild is the button and, while dropped down, LastChild is the pane.
    /// </summary>
    public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        List<IRawElementProviderSimple> result = new List<IRawElementProviderSimple>();
        if (_owner.TypedContentElement != null)
        {
            if(_comboEditControl == null)
            {
                var editor = _owner.TypedContentElement.DropDownButton;
                _comboEditControl = new ButtonProvider(editor, _owner, editor.Left, editor.Top);
            }
            result.Add(_comboEditControl);
        }
        if (_owner.DroppedDown)
        {
          
           result.Add(((DropDownForm2)_owner.TypedDropDownForm)?.RawElementProvider);
        }
        return result.ToArray();
    }

    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        IRawElementProviderSimple[] children = this.GetEmbeddedFragmentRoots();
        if (children.Length == 0)
            return null;
        switch (direction)
        {
            default: return null;
            case NavigateDirection.FirstChild:
                return (IRawElementProviderFragment)children[0];
            case NavigateDirection.LastChild:
                return (IRawElementProviderFragment)children[children.Length - 1];
        }
    }

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        return base.GetPatternProvider(patternId);
    }

    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.SplitButton.Id;
        return base.GetPropertyValue(propertyId);
    }

    public virtual IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
    {
        foreach (IRawElementProviderFragment c in GetEmbeddedFragmentRoots())
        {
            if (c.BoundingRectangle.Contains(x, y))
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Children come in two provider types, so each is tried in turn: button-control providers by
    /// their button, and button providers by their control.
    /// </summary>
    public virtual IRawElementProviderFragment GetFocus()
    {
        foreach(IRawElementProviderFragment c in GetEmbeddedFragmentRoots())
        {
            ButtonControlProvider ca = c as ButtonControlProvider;
            if (ca!= null && ca.button.Focused)
                return c;
            ButtonProvider cd = c as ButtonProvider;
            if (cd != null && cd.control.Focused)
                return c;
        }
        return null;
    }

    /// <summary>
    /// Collapse and Expand only set DroppedDown; the resulting DropDownClosed or DropDownOpened
    /// notification produces the UIA event.
    /// </summary>
    public void Collapse()
    {
        _owner.DroppedDown = false;
    }
    public void Expand()
    {
        _owner.DroppedDown = true;
    }
    public ExpandCollapseState ExpandCollapseState 
    {
        get
        {
            return _owner.DroppedDown ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;
        }
    }
}

/// <summary>
/// Represents one entry of the split button's drop-down list, with Invoke to click it and
/// ScrollItem to bring it into view. Its reported position follows the list view's scroll offset.
/// </summary>
internal class ScrollableListItemProvider : ElementProviderBase, IScrollItemProvider,IInvokeProvider
{
    /// <summary>
    /// The drop-down list view
    /// </summary>
    private SplitDropDownView _listView;
    /// <summary>
    /// Wrapped Item
    /// </summary>
    private LabeledButtonElement _owner;
    /// <summary>
    /// Control
    /// </summary>
    private SplitButtonControl _comboEditor;
    /// <summary>
    /// Index of the item inside the drop-down list
    /// </summary>
    private int _iIndex;

    /// <summary>
    /// The display name comes from casting the parent to SplitButtonItem3, so the parent must be
    /// that type. The list view stays null when the control has no drop-down form or the form's
    /// content is a different view.
    /// </summary>
    internal ScrollableListItemProvider(LabeledButtonElement parent,  SplitButtonControl comboBox, int index) : base(parent, (parent as SplitButtonItem3).Text)
    {
        _listView = comboBox.TypedDropDownForm?.ViewContent as SplitDropDownView;
        _comboEditor = comboBox;
        _iIndex = index;
        _owner = parent;
    }

    /// <inheritdoc/>
    internal override void Subscribe()
    {
        if (IsSubscribed)
            return;
        // A bounds change and a list scroll both move the item on screen, so both raise the same
        // BoundingRectangle change with the scroll-adjusted rectangle and no old value.
        _owner.BoundsChanged += _BoundsChanged;
        _listView.Scroll += _Scroll;
        base.Subscribe();
    }
    /// <inheritdoc/>
    internal override void Unsubscribe()
    {
        if (IsUnsubscribed) return;
        _owner.BoundsChanged -= _BoundsChanged;
        _listView.Scroll -= _Scroll;
        base.Unsubscribe();
    }

    private void _Scroll(object sender, ScrollBars e)
    {
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, null, BoundingRectangle.ToDouble()));
    }

    private void _BoundsChanged(object sender, EventArgs e)
    {
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, null, BoundingRectangle.ToDouble()));
    }

    /// <inheritdoc/>
    public override object GetPatternProvider( int patternId)
    {
        if( patternId == InvokePatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        if (patternId == ScrollItemPatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        return null;
    }

    /// <inheritdoc/>
    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.ListItem.Id;
        return base.GetPropertyValue(propertyId);
    }

    /// <summary>
    /// Pairs a fixed leading value with the item index, so items are told apart only by their
    /// position in the list.
    /// </summary>
    public override int[] GetRuntimeId()
    {
        return new int[] { 3, _iIndex };
    }

    /// <inheritdoc/>
    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // Siblings come from the list view's provider children, indexed by this item's position in
        // the drop-down element list, so both sequences must stay in the same order. The position
        // is found by reference, and an item missing from the list gives null.
        IRawElementProviderSimple[] children = ((IRawElementProviderFragment)_listView.RawElementProvider).GetEmbeddedFragmentRoots();
        ElementList _list = _comboEditor.TypedDropDownForm?.DropDownElement.Elements;
        switch (direction)
        {
            case NavigateDirection.Parent:
                return (IRawElementProviderFragment)_listView.RawElementProvider;
            case NavigateDirection.NextSibling:
                for (int i = 0; i < _list.Count; i++)
                {
                    if(ReferenceEquals(_list[i],_owner))
                    {
                        // For the item at index 2 of 5, NextSibling returns children[3]; the last
                        // item, or an index past the end of the children array, returns null.
                        if (i == _list.Count- 1)
                            return null;
                        if (i + 1 >= children.Length)
                            return null;
                        return (IRawElementProviderFragment)  children[i + 1];
                    }
                }
                return null;
            case NavigateDirection.PreviousSibling:
                for (int i = 0; i < _list.Count; i++)
                {
                    if (ReferenceEquals(_list[i], _owner))
                    {
                        // The first item has no previous sibling; for index 2 this returns
                        // children[1].
                        if (i == 0)
                            return null;
                        
                        return (IRawElementProviderFragment)children[i - 1];
                    }
                }
                return null;
            default: return null;
        }
    }
    /// <inheritdoc/>
    public void ScrollIntoView()
    {
        _listView.ScrollIntoView(_owner);
    }
    /// <inheritdoc/>
    public void Invoke()
    {
        _owner.PerformClick();
    }
    /// <summary>
    /// Gets the bounding rectangle.
    /// </summary>
    /// <value>The bounding rectangle.</value>
    public override Rect BoundingRectangle 
    {  
        get 
        {
            var result= base.BoundingRectangle;
            return new Rect( result.X, result.Y + _listView.ScrollPosition.Y, result.Width, result.Height );
        } 
    }
    /// <summary>
    /// Gets the IRawElementProviderSimple that represents either the root of the fragment or the element
    /// that defines the resources that are being hosted by the fragment root (such as a subordinate rich text box in a composite control).
    /// </summary>
    /// <value>The host raw element provider.</value>
    public override IRawElementProviderSimple HostRawElementProvider { get { return _listView.RawElementProvider; } }

    /// <summary>
    /// The host, scroll container and fragment root all resolve to the list view's provider, so the
    /// item is always anchored under the list view.
    /// </summary>
    public IRawElementProviderSimple ScrollHostProvider
    {
        get
        {
            return _listView.RawElementProvider;
        }
    }

    public override IRawElementProviderFragmentRoot FragmentRoot
    {
        get
        {
            return (IRawElementProviderFragmentRoot)_listView.RawElementProvider;
        }
    }
}

/// <summary>
/// Exposes the split button's drop-down form as a Pane whose single child is the drop-down list
/// provider, placed under the parent control's UIA element.
/// </summary>
internal class PaneProvider : UiaControl, IRawElementProviderFragmentRoot
{
    SplitDropDownForm _owner;
    SplitButtonControl _parentControl;
    DropDownListProvider _child;
    internal PaneProvider(SplitDropDownForm owner,  SplitButtonControl parentControl) : base(owner) {
        _owner = owner;
        _parentControl = parentControl;
        // The child is taken from the form's view only when that view is a SplitDropDownView with
        // a provider. Otherwise _child stays null and the pane reports no children, no hit and no
        // focus.
        SplitDropDownView view = _owner.ViewContent as SplitDropDownView;
        if (view != null &&
                view.RawElementProvider != null )
            _child = (DropDownListProvider)view.RawElementProvider;
    }

    /// <inheritdoc/>
    public override void Dispose()
    {
        if (Disposed)
            return;
        // Disposes the owned list provider along with the pane.
        _child?.Dispose();
        base.Dispose();
    }

    public override object GetPatternProvider(int patternId)
    {
        return null;
    }
    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.Pane.Id;
        return base.GetPropertyValue(propertyId);
    }

    public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        if (_child!= null)
            return new IRawElementProviderSimple[] { _child };
        return new IRawElementProviderSimple[0];
    }
     
    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // Locates this pane among the parent control's children by reference. When the parent
        // lists the button and then this pane, i is 1, so PreviousSibling is the button and
        // NextSibling is null.
        IRawElementProviderSimple[] roots = FragmentRoot.GetEmbeddedFragmentRoots();
        int i = 0;
        for ( ; i < roots.Length; i++)
            if (roots[i] == this) break;

        switch (direction)
        {
            case NavigateDirection.Parent:
                return FragmentRoot;
            case NavigateDirection.NextSibling:
                return roots.Length <= i + 1 ? null : (IRawElementProviderFragment)roots[i + 1];
            case NavigateDirection.PreviousSibling:
                return i <= 0 ? null : (IRawElementProviderFragment)roots[i - 1];
            default: return null;
        }
    }

    /// <summary>
    /// Hit-testing only checks the list child; a point inside the pane but outside the list returns
    /// null.
    /// </summary>
    public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
    {
        if (_child!=null)
        {
            if (_child.BoundingRectangle.Contains(x, y))
                return _child;
        }
        return null;
    }

    /// <summary>
    /// Focus queries and focus requests are both passed on to the list child.
    /// </summary>
    public IRawElementProviderFragment GetFocus()
    {
        if (_child != null)
            return _child.GetFocus();
        return null;
    }

    public override void SetFocus()
    {
        _child?.SetFocus();
    }

    public override IRawElementProviderFragmentRoot FragmentRoot
    {
        get
        {
            return (IRawElementProviderFragmentRoot)_parentControl.UiaElement;
        }
    }

    /// <summary>
    /// Converts the form's integer Bounds to a UIA Rect without changing any value.
    /// </summary>
    public override Rect BoundingRectangle
    {
        get
        {
            Rectangle controlRectangle = _owner.Bounds;
            return new Rect(controlRectangle.X, controlRectangle.Y, controlRectangle.Width, controlRectangle.Height);
            
        }
      
    }
}

/// <summary>
/// Exposes the drop-down editor's text box as an Edit element with the Text and Value patterns.
/// Text ranges are built from the control's text, selection and character-position lookups.
/// </summary>
internal  class EditTextProvider : UiaControl, ITextProvider,IValueProvider
{
    internal DropDownTextEditor textControl;
    private C1DropDownEditorBase _comboBox;
   
    internal EditTextProvider(DropDownTextEditor owner, C1DropDownEditorBase comboBox) : base(owner)
    {
        textControl = owner;
        _comboBox = comboBox;
    }
   /// <inheritdoc/>
    public override object GetPropertyValue( int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.Edit.Id;
        
        return base.GetPropertyValue(propertyId);
    }
    /// <inheritdoc/>
    public override object GetPatternProvider(int patternId)
    {
        if (patternId == TextPatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        if (patternId == ValuePatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        return null;
    }
    /// <inheritdoc/>
    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // The position among the combo box's children is found by comparing each child's Name
        // property with the text control's Name, so the first child with a matching name wins.
        // With children [edit, button], i is 0, NextSibling is the button and PreviousSibling is
        // null.
        var  result = (_comboBox.UiaElement as IRawElementProviderFragmentRoot).GetEmbeddedFragmentRoots();
        int i = 0;
        for (; i < result.Length; i++)
        {
            if ((string)result[i].GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id) == textControl.Name)
                break;
        }

        switch (direction)
        {
            case NavigateDirection.Parent:
                return (IRawElementProviderFragment)_comboBox.UiaElement;
            case NavigateDirection.NextSibling:
                return i >= result.Length - 1 ? null : (IRawElementProviderFragment)result[i + 1];
            case NavigateDirection.PreviousSibling:
                return i == 0 ? null : (IRawElementProviderFragment)result[i - 1];
            default: return null;
        }
    }

    public ITextRangeProvider[] GetSelection()
    {
        // A single range spans the current selection, so SelectionStart 3 with SelectionLength 4
        // covers characters 3 to 7.
        return new ITextRangeProvider[]{new InputTextRangeProvider(textControl.Text, textControl.SelectionStart, textControl.SelectionStart + textControl.SelectionLength, textControl,BoundingRectangle)};
    }


    public ITextRangeProvider[] GetVisibleRanges()
    {
        // A control with zero display width has no visible characters, so an empty range at 0 is
        // returned instead of probing positions.
        if(textControl.DisplayRectangle.Width==0)
            return new ITextRangeProvider[] { new InputTextRangeProvider(textControl.Text, 0, 0, textControl, BoundingRectangle) };
        // Probes 5 pixels down for the first and last visible characters. The right probe backs
        // off by the width of a period so it lands inside the last glyph, and the trailing +1
        // makes the end exclusive. A 200-pixel-wide area with a 4-pixel period probes x = 196, and
        // Math.Max keeps the probe at 0 when the area is narrower than a period.
        return new ITextRangeProvider[] { new InputTextRangeProvider(textControl.Text, textControl.GetCharIndexFromPosition(new System.Drawing.Point(0,5)), textControl.GetCharIndexFromPosition(new System.Drawing.Point(Math.Max(0,textControl.DisplayRectangle.Width - (int)MeasureString("."))  , 5)) + 1, textControl, BoundingRectangle) };
    }
    /// <summary>
    /// Measures with the control's font on a graphics surface taken from a one-pixel bitmap, since
    /// no painting context is available here.
    /// </summary>
    private float MeasureString(string text)
    {
        Bitmap image = new Bitmap(1, 1);
        Graphics g = Graphics.FromImage(image);
        return g.MeasureString(text, textControl.Font).Width;
    }

    /// <summary>
    /// The text holds no embedded child elements, so no range can be built from a child.
    /// </summary>
    public ITextRangeProvider RangeFromChild(IRawElementProviderSimple childElement)
    {
        return null;
    }

    public ITextRangeProvider RangeFromPoint(System.Windows.Point screenLocation)
    {
        // The screen point is converted to client coordinates for GetCharIndexFromPosition, and the
        // resulting range always covers exactly one character.
        int index = textControl.GetCharIndexFromPosition(textControl.PointToClient(new System.Drawing.Point((int)screenLocation.X, (int)screenLocation.Y)));
        return new InputTextRangeProvider(textControl.Text, index, index+1, textControl, BoundingRectangle);
    }

    /// <summary>
    /// Writes through the control's Value property, not Text, so any conversion or validation that
    /// Value applies takes effect.
    /// </summary>
    public virtual void SetValue(string value)
    {
        textControl.Value = value;
    }

    /// <summary>
    /// Covers the whole text, from 0 to its length; an empty text gives an empty range.
    /// </summary>
    public ITextRangeProvider DocumentRange
    {
        get
        {
            return new InputTextRangeProvider(textControl.Text, 0, textControl.Text.Length, textControl, BoundingRectangle);
        }
    }

    /// <summary>
    /// Single matches GetSelection, which always returns exactly one range.
    /// </summary>
    public SupportedTextSelection SupportedTextSelection
    {
        get
        {
            return SupportedTextSelection.Single;
        }
    }

    public virtual string Value
    {
        get
        {
            return textControl.Value.ToString();
        }
    }

    /// <summary>
    /// Mirrors the control's ReadOnly flag; SetValue itself does not check it.
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            return textControl.ReadOnly;
        }
    }
}
