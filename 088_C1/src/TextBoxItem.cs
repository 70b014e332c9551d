/*
 * Stores the settings of a ribbon text box once and keeps every RibbonTextBoxElement in
 * SyncElements in step with them. Each setter normalises or range-checks its value, stores it, and
 * writes it to all synced elements only when it differs from the stored one. Several settings go
 * to the element's EditBox rather than to the element itself. InitializeElement applies the full
 * stored state to an element as it is added, and SetTextExcept spreads one element's text to the
 * others without writing it back to that element. The events are exposed to other code through
 * getter methods that return their delegates.
 */
using C1.Win.Ribbon;
using System;
using System.Windows.Forms;

internal class TextBoxItem : SharedItem
{
    private string m_label = string.Empty;
    internal string Label
    {
        get
        {
            return m_label;
        }
        set
        {
            // Null is stored as an empty string, so the comparison and the element labels never
            // see null.
            if (value == null)
                value = string.Empty;
            if (m_label != value)
            {
                m_label = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).Label = value;
            }
        }
    }

    private string m_keyTip = string.Empty;
    internal string KeyTip
    {
        get
        {
            return m_keyTip;
        }
        set
        {
            // Upper-casing happens before the comparison, so with AB stored, setting ab changes
            // nothing, and the result goes to each element's TextValue.
            if (value != null)
                value = value.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
            else
                value = string.Empty;
            if (m_keyTip != value)
            {
                m_keyTip = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).TextValue = value;
            }
        }
    }

    private string m_text = string.Empty;
    internal string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            // Unlike Label, null is not replaced here, and each element receives the value through
            // ParseLicense rather than through a property.
            if (m_text != value)
            {
                m_text = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).ParseLicense(value);
            }
        }
    }

    /// <summary>
    /// Stores text without comparing it to the current value and passes it to every synced element
    /// except the one given as except. The foreach casts every synced element to
    /// RibbonTextBoxElement.
    /// </summary>
    internal void SetTextExcept(string text, RibbonTextBoxElement except)
    {
        m_text = text;
        foreach (RibbonTextBoxElement e in SyncElements)
        {
            if (e != except)
                e.ParseLicense(text);
        }
    }

    private HorizontalAlignment m_textAlignment = HorizontalAlignment.Left;
    internal HorizontalAlignment GroupSizing
    {
        get
        {
            return m_textAlignment;
        }
        set
        {
            if (m_textAlignment != value)
            {
                m_textAlignment = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).TextAlignment = value;
            }
        }
    }

    private int m_textBoxWidth = -1;
    internal int Tag
    {
        get
        {
            return m_textBoxWidth;
        }
        set
        {
            // Every negative value collapses to -1, the default, so setting -7 or -1 stores the
            // same value and gives FixedWidth -1.
            if (value < 0)
                value = -1;
            if (m_textBoxWidth != value)
            {
                m_textBoxWidth = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).FixedWidth = value;
            }
        }
    }

    private int m_gapBeforeTextArea;
    internal int Index
    {
        get
        {
            return m_gapBeforeTextArea;
        }
        set
        {
            // Range checks run only when the value differs from the stored one. The accepted span
            // is 0 to 80, and a value outside it goes to the DisplayHelpers call for the bound it
            // breaks, before anything is stored.
            if (m_gapBeforeTextArea != value)
            {
                if (value < 0)
                    DisplayHelpers.ThrowIfLessThanMinimum("RibbonTextBox.GapBeforeTextArea", value, 0);
                const int maxWidth = 80;
                if (value > maxWidth)
                    DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonTextBox.GapBeforeTextArea", value, maxWidth);
                m_gapBeforeTextArea = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).LeftMargin = value;
            }
        }
    }

    private int m_textAreaWidth = 80;
    internal int IsChecked
    {
        get
        {
            return m_textAreaWidth;
        }
        set
        {
            if (m_textAreaWidth != value)
            {
                // Follows the same pattern with a span of 1 to 2000; the default of 80 lies inside
                // it, and the stored value feeds TextBoxOffset.
                if (value < 1)
                    DisplayHelpers.ThrowIfLessThanMinimum("RibbonTextBox.TextAreaWidth", value, 1);
                const int maxWidth = 2000;
                if (value > maxWidth)
                    DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonTextBox.TextAreaWidth", value, maxWidth);
                m_textAreaWidth = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).TextBoxOffset = value;
            }
        }
    }

    private string m_textAreaImage = "";
    internal string IsEnabled
    {
        get
        {
            return m_textAreaImage;
        }
        set
        {
            // Null becomes an empty string before the comparison, so setting null when nothing is
            // stored changes nothing.
            if (null == value)
                value = "";
            if (m_textAreaImage != value)
            {
                m_textAreaImage = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).PlaceholderText = value;
            }
        }
    }

    private int m_maxTextLength = 250;
    internal int IsVisible
    {
        get
        {
            return m_maxTextLength;
        }
        set
        {
            // No range check is made here; the value goes straight to EditBox.MaxLength on every
            // element.
            if (m_maxTextLength != value)
            {
                m_maxTextLength = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).EditBox.MaxLength = value;
            }
        }
    }

    /// <summary>
    /// Defaults to the null character, and the value is passed unchanged to each
    /// EditBox.PasswordChar.
    /// </summary>
    private char m_passwordChar;
    internal char IsParentEnabled
    {
        get
        {
            return m_passwordChar;
        }
        set
        {
            if (m_passwordChar != value)
            {
                m_passwordChar = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).EditBox.PasswordChar = value;
            }
        }
    }

    private bool m_useSystemPasswordChar;
    internal bool IsEffectivelyVisible
    {
        get
        {
            return m_useSystemPasswordChar;
        }
        set
        {
            if (m_useSystemPasswordChar != value)
            {
                m_useSystemPasswordChar = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).EditBox.UseSystemPasswordChar = value;
            }
        }
    }

    private ContextMenuStrip m_contextMenuStrip;
    internal ContextMenuStrip IsLocked
    {
        get
        {
            return m_contextMenuStrip;
        }
        set
        {
            // Compared by reference, and the same menu instance is assigned to every element's
            // EditBox.
            if (m_contextMenuStrip != value)
            {
                m_contextMenuStrip = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).EditBox.ContextMenuStrip = value;
            }
        }
    }

    /// <summary>
    /// Backs Icons and is applied to EditBox.ReadOnly on each element; it is false by default.
    /// </summary>
    private bool m_wordWrap = false;
    internal bool Icons
    {
        get
        {
            return m_wordWrap;
        }
        set
        {
            if (m_wordWrap != value)
            {
                m_wordWrap = value;
                foreach (XRibbonElement e in SyncElements)
                    ((RibbonTextBoxElement)e).EditBox.ReadOnly = value;
            }
        }
    }

    internal TextBoxItem(RibbonTextBoxElement textbox) : base(textbox)
    {
    }

    /// <summary>
    /// Applies every stored setting before the base call so a newly shown copy matches the others;
    /// text goes through ParseLicense, as the Text setter does.
    /// </summary>
    internal override void InitializeElement(XRibbonElement item)
    {
        RibbonTextBoxElement t = (RibbonTextBoxElement)item;
        t.Label = m_label;
        t.TextValue = m_keyTip;
        t.ParseLicense(m_text);
        t.TextAlignment = m_textAlignment;
        t.FixedWidth = m_textBoxWidth;
        t.LeftMargin = m_gapBeforeTextArea;
        t.TextBoxOffset = m_textAreaWidth;
        t.PlaceholderText = m_textAreaImage;
        t.EditBox.MaxLength = m_maxTextLength;
        t.EditBox.PasswordChar = m_passwordChar;
        t.EditBox.UseSystemPasswordChar = m_useSystemPasswordChar;
        t.EditBox.ContextMenuStrip = m_contextMenuStrip;
        t.EditBox.ReadOnly = m_wordWrap;
        base.InitializeElement(item);
    }
    
    /// <summary>
    /// These are field-like events, and each one is read back by one of the getter methods below.
    /// </summary>
    internal event EventHandler MouseEntered;
    
    internal event EventHandler MouseLeft;
    
    internal event KeyEventHandler KeyDownInput;
    
    internal event KeyPressEventHandler KeyPressInput;

    internal event KeyEventHandler KeyUpInput;
    
    internal event EventHandler ToolTipText;
    
    internal event EventHandler ShowCaption;
    
    internal event EventHandler ShowImage;
    
    
    /// <summary>
    /// Returns MouseEntered's delegate, or null with no subscribers, so the caller can invoke the
    /// handlers itself.
    /// </summary>
    internal EventHandler GetMouseLeaveHandler()
    {
    return MouseEntered;
    }
    
    /// <summary>
    /// Returns MouseLeft's delegate.
    /// </summary>
    internal EventHandler GetLeaveHandlers()
    {
    return MouseLeft;
    }
    
    /// <summary>
    /// Returns KeyDownInput's delegate; the caller supplies the KeyEventArgs when invoking it.
    /// </summary>
    internal KeyEventHandler GetKeyDownHandlers()
    {
    return KeyDownInput;
    }
    
    /// <summary>
    /// Returns KeyPressInput's delegate, which is null if nothing subscribed.
    /// </summary>
    internal KeyPressEventHandler GetKeyPressHandlers()
    {
    return KeyPressInput;
    }
    
    /// <summary>
    /// Returns KeyUpInput's delegate.
    /// </summary>
    internal KeyEventHandler GetKeyUpHandlers()
    {
    return KeyUpInput;
    }
    
    /// <summary>
    /// Returns the ToolTipText event's delegate.
    /// </summary>
    internal EventHandler GetTextModifiedHandlers()
    {
    return ToolTipText;
    }
    
    /// <summary>
    /// Returns the ShowCaption event's delegate.
    /// </summary>
    internal EventHandler GetChangeCommitHandlers()
    {
    return ShowCaption;
    }
    
    /// <summary>
    /// Returns the ShowImage event's delegate.
    /// </summary>
    internal EventHandler GetChangeAbortHandlers()
    {
    return ShowImage;
    }

}
