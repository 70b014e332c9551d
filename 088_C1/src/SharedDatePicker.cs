/*
 * Holds one set of date-picker settings and event handlers and copies every change onto each
 * CalendarHost in SyncElements, so that all synced elements show the same label, text box and date
 * state. Each setter first normalizes or range-checks its value, then stores it, then writes it to
 * every synced element. InitializeElement replays the whole stored state onto an element and then
 * passes it to SharedDropDown for alignment and element text. The date is kept as two fields,
 * dateValue and useToday. Event subscriptions are stored in private delegate fields through
 * internal event accessors, and the Get...Handler methods return those delegates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using C1.Win.Ribbon;

/// <summary>
/// Alignment and upper-cased element text come from SharedDropDown; this class adds the label,
/// text-box and date settings.
/// </summary>
internal class SharedDatePicker : SharedDropDown
{
    #region "Field"
    private string label = string.Empty;

    /// <summary>
    /// -1 is the value that every negative input to ElementIndex becomes, and it is sent to each
    /// element's LabelWidth.
    /// </summary>
    private int elementIndex = -1;

    private int gapBeforeTextArea;

    /// <summary>
    /// Defaults to 80; the IsEnabled setter keeps it between 1 and 2000 and sends it to each
    /// element's MaxLength.
    /// </summary>
    private int textAreaWidth = 80;

    private string displayText = string.Empty;

    private HorizontalAlignment textAlignment;

    private ContextMenuStrip contextMenuStrip;

    private bool optionFlag;

    /// <summary>
    /// The constructor body overwrites this with today's date, so this value applies only until
    /// that assignment runs.
    /// </summary>
    private DateTime dateValue = DisplayHelpers.GetMinSupportedDate();

    /// <summary>
    /// True while no fixed date is chosen; the Icons setter clears it, and the UseToday setter sets
    /// or clears it.
    /// </summary>
    private bool useToday = true;

    private string customFormat = string.Empty;

    private bool showUpDown = true;

    // Events
    private EventHandler GotFocus;

    private EventHandler LostFocus;

    private KeyEventHandler KeyDown;

    private KeyPressEventHandler KeyPress;

    private KeyEventHandler KeyUp;

    private EventHandler TextChanged;

    private EventHandler ChangeCommitted;

    private EventHandler ChangeCanceled;

    private EventHandler ValueChanged;

    private EventHandler<PrepareDateTimeFormatEventArgs> PrepareDateFormat;

    private EventHandler FormatChanged;

    internal event EventHandler MouseEntered
    {
        add { this.GotFocus += value; }
        remove { this.GotFocus -= value; }
    }

    internal event EventHandler MouseLeft
    {
        add { this.LostFocus += value; }
        remove { this.LostFocus -= value; }
    }

    internal event KeyEventHandler Alignment
    {
        add { this.KeyDown += value; }
        remove { this.KeyDown -= value; }
    }

    internal event KeyPressEventHandler KeyPressEvent
    {
        add { this.KeyPress += value; }
        remove { this.KeyPress -= value; }
    }

    internal event KeyEventHandler UpperCaseText
    {
        add { this.KeyUp += value; }
        remove { this.KeyUp -= value; }
    }

    internal event EventHandler ToolTipText
    {
        add { this.TextChanged += value; }
        remove { this.TextChanged -= value; }
    }

    internal event EventHandler ShowCaption
    {
        add { this.ChangeCommitted += value; }
        remove { this.ChangeCommitted -= value; }
    }

    internal event EventHandler ShowImage
    {
        add { this.ChangeCanceled += value; }
        remove { this.ChangeCanceled -= value; }
    }

    internal event EventHandler ImageRelation
    {
        add { this.ValueChanged += value; }
        remove { this.ValueChanged -= value; }
    }

    internal event EventHandler<PrepareDateTimeFormatEventArgs> GroupSizing
    {
        add { this.PrepareDateFormat += value; }
        remove { this.PrepareDateFormat -= value; }
    }

    internal event EventHandler Tag
    {
        add { this.FormatChanged += value; }
        remove { this.FormatChanged -= value; }
    }

    #endregion

    #region "Constructor"
    /// <summary>
    /// Sends today's date to the element while useToday is still true; IsHoverLocked is set to true
    /// only for the SetValue call and is then cleared again.
    /// </summary>
    internal SharedDatePicker(CalendarHost element)
        : base(element)
    {
        this.dateValue = DateTime.Now.Date;
        element.IsHoverLocked = true;
        element.SetValue(this.dateValue, this.useToday);
        element.IsHoverLocked = false;
    }
    #endregion

    #region "Sync"

    /// <summary>
    /// Casts to CalendarHost, so this throws for any other element type; the base call comes last
    /// and applies the drop-down alignment and element text.
    /// </summary>
    internal override void InitializeElement(XRibbonElement target)
    {
        CalendarHost element = (CalendarHost)target;

        element.Label = this.label;
        element.LabelWidth = this.elementIndex;
        element.LabelIndent = this.gapBeforeTextArea;
        element.MaxLength = this.textAreaWidth;
        element.Watermark = this.displayText;

        element.TextAlignment = this.textAlignment;
        element.TextBox.ContextMenuStrip = this.contextMenuStrip;
        element.IsReadOnly = this.optionFlag;
        // Same bracketing of SetValue as in the constructor.
        element.IsHoverLocked = true;
        element.SetValue(this.dateValue, this.useToday);
        element.IsHoverLocked = false;
        element.FormatCode = this.customFormat;
        element.HasToday = this.showUpDown;
        base.InitializeElement(element);
    }

    #endregion

    #region "Properties"
    internal string Label
    {
        get
        {
            return this.label;
        }

        set
        {
            // Null is stored as an empty string, so neither the comparison nor the elements
            // receive null.
            if (value == null)
            {
                value = string.Empty;
            }

            if (this.label != value)
            {
                this.label = value;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).Label = value;
                }
            }
        }
    }

    internal int ElementIndex
    {
        get
        {
            return this.elementIndex;
        }

        set
        {
            // Every negative value becomes -1, e.g. -5 becomes -1 while 3 stays 3; setting -5 when
            // -1 is already stored updates no element.
            if (value < 0)
            {
                value = -1;
            }

            if (this.elementIndex != value)
            {
                this.elementIndex = value;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).LabelWidth = value;
                }
            }
        }
    }

    internal int GapBeforeTextArea
    {
        get
        {
            return this.gapBeforeTextArea;
        }

        set
        {
            // The range checks run only when the value changes; 0 to 80 is accepted, e.g. 80 is
            // stored while 81 goes to ThrowIfGreaterThanMaximum, and the field is assigned only
            // after both checks.
            if (this.gapBeforeTextArea != value)
            {
                if (value < 0)
                {
                    DisplayHelpers.ThrowIfLessThanMinimum("RibbonDatePicker.GapBeforeTextArea", value, 0);
                }

                if (value > 80)
                {
                    DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonDatePicker.GapBeforeTextArea", value, 80);
                }

                this.gapBeforeTextArea = value;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).LabelIndent = value;
                }
            }
        }
    }

    internal int IsEnabled
    {
        get
        {
            return this.textAreaWidth;
        }

        set
        {
            // Same pattern as GapBeforeTextArea, but the accepted range is 1 to 2000 and the value
            // goes to each element's MaxLength.
            if (this.textAreaWidth != value)
            {
                if (value < 1)
                {
                    DisplayHelpers.ThrowIfLessThanMinimum("RibbonDatePicker.TextAreaWidth", value, 1);
                }

                if (value > 2000)
                {
                    DisplayHelpers.ThrowIfGreaterThanMaximum("RibbonDatePicker.TextAreaWidth", value, 2000);
                }

                this.textAreaWidth = value;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).MaxLength = value;
                }
            }
        }
    }

    internal string IsVisible
    {
        get
        {
            return this.displayText;
        }

        set
        {
            // As with Label, null becomes an empty string before the comparison; the result is
            // sent to each element's Watermark.
            if (value == null)
            {
                value = string.Empty;
            }

            if (this.displayText != value)
            {
                this.displayText = value;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).Watermark = value;
                }
            }
        }
    }

    internal HorizontalAlignment IsParentEnabled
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
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).TextAlignment = value;
                }
            }
        }
    }

    internal ContextMenuStrip IsEffectivelyVisible
    {
        get
        {
            return this.contextMenuStrip;
        }

        set
        {
            // The comparison is by reference, and each element's TextBox is given the same
            // ContextMenuStrip instance.
            if (this.contextMenuStrip != value)
            {
                this.contextMenuStrip = value;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).TextBox.ContextMenuStrip = value;
                }
            }
        }
    }

    internal bool IsLocked
    {
        get
        {
            return this.optionFlag;
        }

        set
        {
            if (this.optionFlag != value)
            {
                this.optionFlag = value;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).IsReadOnly = value;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Copies the source text box's text to every other synced element and skips the source itself;
    /// the foreach casts each element to CalendarHost.
    /// </summary>
    internal void CopyTextToSyncElements(CalendarHost source)
    {
        var text = source.TextBox.Text;
        foreach (CalendarHost element in base.SyncElements)
        {
            if (element == source)
            {
                continue;
            }

            // The previous IsPaintPending value is saved, forced to true while Text is assigned,
            // and then restored, so an element that was already pending stays pending.
            var isPaintPending = element.IsPaintPending;
            element.IsPaintPending = true;
            element.TextBox.Text = text;
            element.IsPaintPending = isPaintPending;
        }
    }

    internal DateTime Icons
    {
        get
        {
            return this.dateValue;
        }

        // There is no equality check: every assignment clears useToday and writes Value to all
        // elements, even when the date is unchanged.
        set
        {
            this.useToday = false;
            this.dateValue = value;
            foreach (XRibbonElement element in base.SyncElements)
            {
                ((CalendarHost)element).Value = value;
            }
        }
    }

    /// <summary>
    /// Calls NotifyClosed on every synced element and ORs the results together; because | is used
    /// rather than ||, every element is notified even after one returns true. Returns false when
    /// there are no synced elements.
    /// </summary>
    internal bool GetMouseLeaveHandler()
    {
        var flag = false;

        foreach (CalendarHost element2 in base.SyncElements)
        {
            flag |= element2.NotifyClosed();
        }

        return flag;
    }

    internal bool UseToday
    {
        get
        {
            return this.useToday;
        }

        // Setting true leaves dateValue unchanged and only sets IsNullValue on each element.
        set
        {
            if (value)
            {
                this.useToday = true;
                foreach (XRibbonElement element in base.SyncElements)
                {
                    ((CalendarHost)element).IsNullValue = true;
                }
            }
            else
            {
                // The date is reset to today only on a switch from true to false; if useToday is
                // already false, the stored date is kept and sent to the elements again.
                if (this.useToday)
                {
                    this.useToday = false;
                    this.dateValue = DateTime.Now.Date;
                }

                foreach (XRibbonElement element2 in base.SyncElements)
                {
                    ((CalendarHost)element2).Value = this.dateValue;
                }
            }
        }
    }

    internal string CustomFormat
    {
        get
        {
            return this.customFormat;
        }

        // No null check and no change check; the value goes as given to each element's FormatCode.
        set
        {
            this.customFormat = value;
            foreach (XRibbonElement element in base.SyncElements)
            {
                ((CalendarHost)element).FormatCode = value;
            }
        }
    }

    internal bool ShowUpDown
    {
        get
        {
            return this.showUpDown;
        }

        // Stored and written to every element's HasToday on each assignment, whether or not the
        // value changed.
        set
        {
            this.showUpDown = value;
            foreach (XRibbonElement element in base.SyncElements)
            {
                ((CalendarHost)element).HasToday = value;
            }
        }
    }

    /// <summary>
    /// Each getter returns the current delegate, which is null when nothing is subscribed, so
    /// callers must check before invoking it.
    /// </summary>
    internal EventHandler GetFocusGainedHandler() { return GotFocus; }
    internal EventHandler GetFocusLostHandler() { return LostFocus; }
    internal KeyEventHandler GetKeyDownHandler() { return KeyDown; }
    internal KeyPressEventHandler GetKeyPressHandler() { return KeyPress; }
    internal KeyEventHandler GetKeyUpHandler() { return KeyUp; }
    internal EventHandler GetTextChangedHandler() { return TextChanged; }

    internal EventHandler GetChangeCommittedHandler() { return ChangeCommitted; }
    internal EventHandler GetChangeCanceledHandler() { return ChangeCanceled; }
    internal EventHandler GetValueChangedHandler() { return ValueChanged; }
    internal EventHandler<PrepareDateTimeFormatEventArgs> GetDateFormatHandler() { return PrepareDateFormat; }
    internal EventHandler GetFormatChangedHandler() { return FormatChanged; }
}
