/*
 * Gives a clickable element a theme style of type T0 and press and click behaviour driven by the
 * left mouse button. The constructor builds the accessibility wrapper, stores whether the element
 * is hit-testable, and creates the styles; the hot, pressed, hot-pressed and disabled sub-styles
 * are created only when it is hit-testable. ApplyStyle(BaseStyle, int) casts the theme to T0,
 * copies it onto Style and then scales for DPI. A left press marks the button pressed and raises
 * ButtonPressed, and the matching left release runs OnClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Themes;
using C1.Win.C1Themes;
using Font = System.Drawing.Font;

internal abstract class PressableButton<T0> : ButtonElement, IStyleHost, IDpiStyleable, IAccessibleElement where T0 : BaseC1FrameworkStyle
{
    private EventHandler Pressed;

    private bool leftPressHere;

    /// <summary>
    /// Add and remove swap the delegate in a compare-exchange loop. The loop retries whenever
    /// Pressed changed between the read and the write, so a subscription made at the same time on
    /// another thread is not lost.
    /// </summary>
    public event EventHandler ButtonPressed
    {
        add
        {
            EventHandler eventHandler = Pressed;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref Pressed, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = Pressed;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref Pressed, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// HitTestable is assigned before InitializeStyle runs, so a decides whether the state
    /// sub-styles are created. b goes unchanged to the base constructor.
    /// </summary>
    protected PressableButton(bool a = true, params object[] b)
        : base(b)
    {
        AccessibleObject = new ElementAccessibleObject(this);
        HitTestable = a;
        InitializeStyle();
    }

    /// <summary>
    /// The theme values are copied first and scaled afterwards, so scaling works on the values that
    /// were just applied.
    /// </summary>
    public virtual void ApplyStyle(BaseStyle style, int dpi)
    {
        ApplyStyle(GetStyle(style), dpi);
        ScaleStyles(dpi);
    }

    protected virtual Style CreateStyle()
    {
        return new Style();
    }

    protected virtual T0 GetStyle(BaseStyle style)
    {
        return style as T0;
    }

    protected virtual void ApplyStyle(T0 style, int dpi)
    {
        style.ApplyToStyle(Style);
    }

    /// <summary>
    /// The state sub-styles are scaled only when the element is hit-testable, which is the same
    /// condition InitializeStyle uses to create them.
    /// </summary>
    protected virtual void ScaleStyles(int dpi)
    {
        C1.Win.Util.DpiHelper.ScaleToDPI(Style, dpi);
        if (HitTestable)
        {
            C1.Win.Util.DpiHelper.ScaleToDPI(Style.Hot, dpi);
            C1.Win.Util.DpiHelper.ScaleToDPI(Style.Pressed, dpi);
            C1.Win.Util.DpiHelper.ScaleToDPI(Style.HotPressed, dpi);
            C1.Win.Util.DpiHelper.ScaleToDPI(Style.Disabled, dpi);
        }
    }

    /// <summary>
    /// Each state sub-style is set from Style.Clone() of the newly created base style.
    /// </summary>
    private void InitializeStyle()
    {
        Style = CreateStyle();
        if (HitTestable)
        {
            Style.Hot = Style.Clone();
            Style.Pressed = Style.Clone();
            Style.HotPressed = Style.Clone();
            Style.Disabled = Style.Clone();
        }
    }

    /// <summary>
    /// These overrides are empty, so entering, leaving or losing capture leaves IsPressed
    /// unchanged.
    /// </summary>
    public override void OnMouseEnterHover(EventArgs a)
    {
    }

    public override void OnMouseLeaveHover(EventArgs a)
    {
    }

    public override void OnMouseLostCapture(MouseEventArgs a)
    {
    }

    /// <summary>
    /// ButtonPressed fires on the press, not on the release, so subscribers such as SelectionPanel
    /// react as soon as the button goes down.
    /// </summary>
    public override void OnMouseDown(MouseEventArgs a)
    {
        if (a.Button == MouseButtons.Left)
        {
            IsPressed = true;
            leftPressHere = true;
            Pressed?.Invoke(this, a);
        }
    }

    public override void OnMouseUp(MouseEventArgs a)
    {
        // A click needs the press to have started on this button with the left button.
        // IsPressed stays as it is: selection panels keep the chosen item pressed.
        if (a.Button == MouseButtons.Left)
        {
            // The flag is read and then cleared, so a press that began here gives at most one
            // click. A left release with no left press here gives none.
            bool pressedHere = leftPressHere;
            leftPressHere = false;
            if (IsPressed && pressedHere)
                OnClick();
        }
    }

    Element IAccessibleElement.Element
    {
        get { return this; }
    }

    public AccessibleObject AccessibleObject { get; }

    AccessibleRole IAccessibleElement.Role
    {
        get { return Role2; }
    }

    string IAccessibleElement.Name
    {
        get { return AccessibleName; }
    }

    string IAccessibleElement.Value { get; set; }
    AccessibleStates IAccessibleElement.State { get; }
    System.Collections.Generic.List<IAccessibleElement> IAccessibleElement.Children => null;

    /// <summary>
    /// Accessibility clients that invoke the default action reach OnClick directly, without the
    /// mouse checks.
    /// </summary>
    string IAccessibleElement.DefaultAction
    {
        get { return "Click"; }
    }

    void IAccessibleElement.DoDefaultAction()
    {
        OnClick();
    }

    void IAccessibleElement.Focus()
    {
        Focus();
    }

    protected virtual AccessibleRole Role2
    {
        get { return AccessibleRole.PushButton; }
    }

    protected virtual string AccessibleName
    {
        get { return Text; }
    }

    Style IStyleHost.Style2
    {
        get { return Style; }
        set { Style = value; }
    }
}
