/*
 * Abstract drop-down window whose content is an AutomationView showing a tree of Elements from
 * CreateRootElement. The constructor builds the view and the root through two overridable factory
 * calls, then makes the view the hosted control. Alt+key mnemonics are found by a depth-first walk
 * of the element tree, and the enumerator and character are kept between key presses so that
 * repeated presses cycle through matches. Layout sizes the window from a fresh layout of the root
 * element, and UI Automation queries are answered with a lazily created provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;

internal abstract class DropDownForm2 : DropDownFormBase
{
    /// <summary>
    /// Holds the position in the match sequence between key presses, and RefreshBounds clears it.
    /// </summary>
    private IEnumerator<IMnemonicElement> mnemonicEnumerator;

    private char mnemonicChar;

    private UiaControl automationControl;

    private readonly XView view;

    private bool isClosing;

    public DropDownForm2(IDropDownOwner owner)
        : base(owner)
    {
        base.SetStyle(ControlStyles.Opaque, true);
        // CreateContentView and CreateRootElement are virtual calls made from this constructor, so
        // overrides run before the derived constructor body. The cast below throws unless
        // CreateContentView returns an AutomationView.
        view = CreateContentView();
        ((AutomationView)(object)ViewContent).OwnerDropDown = this;
        ViewContent.BorderStyle = BorderStyle.None;
        ViewContent.Cursor = Cursors.Default;
        ViewContent.ScrollBars = ScrollBars.None;
        ViewContent.Element = CreateRootElement();
        Control = ViewContent;
    }

    protected override void Dispose(bool disposing)
    {
        if (!base.IsDisposed)
        {
            if (disposing)
            {
                automationControl?.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    public XView ViewContent => view;

    internal bool IsClosing
    {
        get
        {
            return isClosing;
        }
        set
        {
            isClosing = value;
        }
    }

    public override void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi)
    {
        // Only styles that implement IDropDown<DropDownStyle> supply corners, and any other style
        // leaves Corners unchanged.
        IDropDown<DropDownStyle> dropDownStyles = style as IDropDown<DropDownStyle>;
        if (dropDownStyles != null)
        {
            Corners = dropDownStyles.DropDown.Corners;
        }
    }

    protected override void RefreshBounds()
    {
        mnemonicEnumerator = null;
        base.RefreshBounds();
    }

    protected override Size GetContentSize()
    {
        Element element = ViewContent.Element;
        // Marking the root dirty forces Layout to recompute instead of reusing a cached size.
        element.SetDirty();
        using Graphics graphics = ViewContent.CreateGraphics();
        element.Layout(graphics);
        return element.Size;
    }

    internal virtual XView CreateContentView()
    {
        return new AutomationView();
    }

    internal virtual AccessibleRole DefaultAccessibleRole => AccessibleRole.MenuPopup;

    protected override void CheckHover()
    {
        ViewContent.CheckHover();
    }

    public void SetElement(Element element)
    {
        // The second argument is true for a non-null element, and for null only when
        // AlwaysPostChanges is set.
        ItemClicked(element, element != null || base.AlwaysPostChanges, false);
    }

    protected override bool ProcessMnemonic(char charCode)
    {
        // Mnemonics are matched only while Alt is held, so plain character keys return false.
        if ((Control.ModifierKeys & Keys.Alt) != 0)
        {
            IMnemonicElement mnemonicElement = FindMnemonicElement(ViewContent.Element, charCode);
            if (mnemonicElement != null)
            {
                return mnemonicElement.HandleMnemonic();
            }
        }

        return false;
    }

    private IMnemonicElement FindMnemonicElement(Element root, char charCode)
    {
        // A new enumeration starts only when the character changes or the cached enumerator was
        // cleared, and a repeated character resumes after the previous match.
        if (!(mnemonicChar == charCode) || mnemonicEnumerator == null)
        {
            mnemonicChar = charCode;
            mnemonicEnumerator = GetMnemonicElements(root, charCode).GetEnumerator();
        }

        while (mnemonicEnumerator.MoveNext())
        {
            if (((Element)mnemonicEnumerator.Current).IsVisible)
            {
                return mnemonicEnumerator.Current;
            }
        }

        // When the sequence is exhausted it restarts from the top so presses wrap around. Example:
        // with matching items A and B, presses return A, B, then A again, and null only when no
        // visible match exists.
        mnemonicEnumerator = GetMnemonicElements(root, charCode).GetEnumerator();
        while (mnemonicEnumerator.MoveNext())
        {
            if (((Element)mnemonicEnumerator.Current).IsVisible)
            {
                return mnemonicEnumerator.Current;
            }
        }

        return null;
    }

    private IEnumerable<IMnemonicElement> GetMnemonicElements(Element element, char charCode)
    {
        // Hidden or disabled elements prune their whole subtree from the search.
        if (!element.IsVisible || !element.IsEnabled)
        {
            yield break;
        }

        // A content element matches when its style shows a hotkey prefix, its value is a string,
        // and Control.IsMnemonic accepts the character. What is returned is the IMnemonicElement
        // found by GetParentOfType.
        if (element is ContentElement contentElement && contentElement.RenderStyle.HotkeyPrefix != HotkeyPrefix.None && contentElement.GetValue() is string text && Control.IsMnemonic(charCode, text) && contentElement.GetParentOfType(typeof(IMnemonicElement)) is IMnemonicElement mnemonicElement)
        {
            yield return mnemonicElement;
        }

        if (!element.HasChildren)
        {
            yield break;
        }

        // Children are searched in order after their parent, giving a depth-first, pre-order
        // sequence.
        foreach (Element child in element.Children)
        {
            IEnumerator<IMnemonicElement> childEnumerator = GetMnemonicElements(child, charCode).GetEnumerator();
            while (childEnumerator.MoveNext())
            {
                IMnemonicElement current = childEnumerator.Current;
                yield return current;
            }
        }
    }

    protected override void WndProc(ref Message m)
    {
        // Unlike AutomationView, there is no null check here, so CreateAutomationControl must
        // return a non-null provider, since the getter calls Initialize on it directly.
        if (m.Msg == 61 && m.LParam == new IntPtr(-25) && !base.DesignMode)
        {
            m.Result = AutomationInteropProvider.ReturnRawElementProvider(base.Handle, m.WParam, m.LParam, this.RawElementProvider);
        }
        else
        {
            base.WndProc(ref m);
        }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IRawElementProviderSimple RawElementProvider
    {
        get
        {
            if (automationControl == null)
            {
                automationControl = CreateAutomationControl();
            }

            automationControl.Initialize();
            return automationControl;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected abstract UiaControl CreateAutomationControl();

    protected override AccessibleObject CreateAccessibilityInstance()
    {
        return null;
    }

    protected abstract Element CreateRootElement();
}
