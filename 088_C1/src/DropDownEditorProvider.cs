/*
 * Exposes a drop-down editor to UI Automation as a Pane that can be expanded and collapsed, with
 * its text box and visible buttons as children. Initialize hooks the opened and closed events so
 * each change raises an ExpandCollapseState property event, and Dispose removes those hooks. The
 * child list is rebuilt from the editor's view on every call. Navigate, ElementProviderFromPoint
 * and GetFocus therefore each work on newly built ButtonProvider objects.
 */
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using C1.Win.Input.UIAutomation;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

#nullable disable 
internal class DropDownEditorProvider : UiaControl, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, IExpandCollapseProvider
{
  private C1DropDownEditorBase _control;

  internal DropDownEditorProvider(C1DropDownEditorBase control)
    : base(control)
  {
    this._control = control;
  }

  public override void Initialize()
  {
    if (this.Initialized)
      return;
    this._control.DropDownClosed += new EventHandler(this.OnDropDownChanged);
    this._control.DropDownOpened += new EventHandler(this.OnDropDownChanged);
    base.Initialize();
  }

  public override void Dispose()
  {
    if (this.Disposed)
      return;
    this._control.DropDownClosed -= new EventHandler(this.OnDropDownChanged);
    this._control.DropDownOpened -= new EventHandler(this.OnDropDownChanged);
    base.Dispose();
  }

  /// <summary>
  /// This runs after the state has changed, so the old value is the opposite of the current one.
  /// For example, Expanded (1) now gives 1 - 1 = Collapsed (0) as the old value.
  /// </summary>
  private void OnDropDownChanged(object sender, EventArgs e) => UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, new AutomationPropertyChangedEventArgs(ExpandCollapsePattern.ExpandCollapseStateProperty, (object) (ExpandCollapseState) (1 - (int) this.ExpandCollapseState), (object) this.ExpandCollapseState));

  public override object GetPropertyValue(int propertyId) => !(propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id) ? base.GetPropertyValue(propertyId) : (object) ControlType.Pane.Id;

  public override object GetPatternProvider(int patternId) => !(patternId == ExpandCollapsePattern.Pattern.Id) ? (object) null : (object) this;

  public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
  {
    List<IRawElementProviderSimple> array = new List<IRawElementProviderSimple>();
    // The text editor, when present, is the first child.
    DropDownTextEditor textEditor = (object) ((object) this._control.EditorView?.EditorElement as InputTextBoxElement)?.Control as DropDownTextEditor;
    if (textEditor != null)
      array.Add(textEditor.RawElementProvider);
    // Walks the first child of the editor view as a grid, row by row. A child is taken only if it
    // is visible and the column at its position in the row is visible.
    C1.Framework.GridPanel element = (C1.Framework.GridPanel) (object) this._control.EditorView.GetElement().Children[0];
    foreach (GridRow row in element.Rows)
    {
      if (row.Children != null)
      {
        for (int index = 0; index < row.Children.Count; ++index)
        {
          Element child = row.Children[index];
          if (element.Columns[index].Visible && child != null && child.Visible)
          {
            InputEditorViewBase.SpinButtonPanel spinPanel = (object) child as InputEditorViewBase.SpinButtonPanel;
            // A spin panel yields two buttons: the first child of its top row and the first child
            // of its bottom row. Each gets an offset equal to the panel's position plus that row's
            // position.
            if (spinPanel != null && (spinPanel.Rows.Count == 2 || spinPanel.Rows[0].Children.Count == 1 || spinPanel.Rows[1].Children.Count == 1))
            {
              array.Add((IRawElementProviderSimple) new ButtonProvider((InputEditorViewBase.InputButton) (object) spinPanel.Rows[0].Children[0], this._control, spinPanel.Bounds.X + spinPanel.Rows[0].Bounds.X, spinPanel.Bounds.Y + spinPanel.Rows[0].Bounds.Y));
              array.Add((IRawElementProviderSimple) new ButtonProvider((InputEditorViewBase.InputButton) (object) spinPanel.Rows[1].Children[0], this._control, spinPanel.Bounds.X + spinPanel.Rows[1].Bounds.X, spinPanel.Bounds.Y + spinPanel.Rows[1].Bounds.Y));
            }
            InputEditorViewBase.InputButton button = (object) child as InputEditorViewBase.InputButton;
            if (button != null)
              array.Add((IRawElementProviderSimple) new ButtonProvider(button, this._control));
          }
        }
      }
    }
    return array.ToArray();
  }

  public override IRawElementProviderFragment Navigate(NavigateDirection direction)
  {
    // Only FirstChild and LastChild are answered. Parent, siblings and any request made when there
    // are no children return null.
    IRawElementProviderSimple[] fragmentRoots = this.GetEmbeddedFragmentRoots();
    if (fragmentRoots.Length != 0)
    {
      switch (direction)
      {
        case NavigateDirection.FirstChild:
          return (IRawElementProviderFragment) fragmentRoots[0];
        case NavigateDirection.LastChild:
          return (IRawElementProviderFragment) fragmentRoots[fragmentRoots.Length - 1];
      }
    }
    return (IRawElementProviderFragment) null;
  }

  public virtual IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
  {
    foreach (IRawElementProviderFragment fragmentRoot in this.GetEmbeddedFragmentRoots())
    {
      // Returns the first child, in list order, whose rectangle contains the point.
      if (fragmentRoot.BoundingRectangle.Contains(x, y))
        return fragmentRoot;
    }
    return (IRawElementProviderFragment) null;
  }

  public virtual IRawElementProviderFragment GetFocus()
  {
    foreach (IRawElementProviderFragment fragmentRoot in this.GetEmbeddedFragmentRoots())
    {
      // Focus is reported only for the text box or a button whose control is focused.
      if (fragmentRoot is EditTextProvider textProvider && ((System.Windows.Forms.Control) textProvider.textControl).Focused)
        return fragmentRoot;
      if (fragmentRoot is ButtonProvider buttonProvider && buttonProvider.control.Focused)
        return fragmentRoot;
    }
    return (IRawElementProviderFragment) null;
  }

  public virtual void Collapse() => this._control.DroppedDown = false;

  public virtual void Expand() => this._control.DroppedDown = true;

  public virtual ExpandCollapseState ExpandCollapseState => !this._control.DroppedDown ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded;
}
