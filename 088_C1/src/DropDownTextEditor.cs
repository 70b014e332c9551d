/*
 * Text editor used inside a drop-down editor. It binds to its host on attach, handles Escape only
 * while the drop-down is closed, and hides the caret while read-only. It also serves a lazily
 * created automation text provider when the window receives the automation query.
 */
using System;
using System.ComponentModel;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Editors;

internal class DropDownTextEditor : InputTextEditor
{
    private EditTextProvider accessibilityProvider;

    private IDroppedDownControl droppedDownControl;

    internal override void AttachHost(IEditorHost host)
    {
        base.AttachHost(host);
        // The host must also implement IDroppedDownControl, or this cast throws.
        droppedDownControl = (IDroppedDownControl)(object)host;
        base.Name = "InputDropDownTextEditor";
    }

    protected override bool ShouldHandleEscape()
    {
        // While the list is dropped down, Escape is left to the drop-down instead of the editor.
        return !droppedDownControl.DroppedDown;
    }

    protected override void OnReadOnlyChanged(EventArgs e)
    {
        base.OnReadOnlyChanged(e);
        this.UpdateCaret();
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        this.UpdateCaret();
    }

    private void UpdateCaret()
    {
        if (base.ReadOnly)
        {
            Win32.HideCaret(base.Handle);
        }
        else
        {
            Win32.ShowCaret(base.Handle);
        }
    }

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == 61 && m.LParam == new IntPtr(-25) && !base.DesignMode)
        {
            m.Result = AutomationInteropProvider.ReturnRawElementProvider(base.Handle, m.WParam, m.LParam, this.RawElementProvider);
        }
        else
        {
            base.WndProc(ref m);
        }
    }

    internal EditTextProvider AccessibilityProvider
    {
        get
        {
            if (accessibilityProvider == null)
            {
                // The parent becomes null here when it is not a C1DropDownEditorBase. The provider
                // is built once and re-initialized on every read.
                accessibilityProvider = new EditTextProvider(this, base.Parent as C1DropDownEditorBase);
            }

            accessibilityProvider.Initialize();
            return accessibilityProvider;
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual IRawElementProviderSimple RawElementProvider => AccessibilityProvider;
}
