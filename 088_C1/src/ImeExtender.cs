/*
 * Adds per-control IME settings (sentence mode, input scope, kana mode, reading-string output and
 * result events) to Windows Forms controls, as an IExtenderProvider component. Settings live in
 * _controls, one ControlImeState per control. A control is registered when a setting first leaves
 * its default and unregistered once its state equals ControlImeState.Empty, and its focus handlers
 * are hooked on it or on its non-container descendants. On GotFocus one shared Ime is rebuilt on a
 * message-window wrapper pointed at the focused control, sentence mode and input scope resolved up
 * the parent chain are applied, and the prior IME mode is saved; LostFocus writes the live mode
 * back and restores it. Reading strings from finished compositions or hosted reading objects are
 * normalized and written to a target, and ResultAvailable is raised through a private window
 * message.
 */
using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using C1.Win.Input.GrapeCity.Editors;
using C1.Win.Input.GrapeCity.Framework.Input;
using C1.Win.Input.GrapeCity.Resources;
using C1.Win.Input.GrapeCity.Text.Filters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
// Both GrapeCity.Editors and GrapeCity.Framework.Input declare these enums (same members); the extender uses the editors' ones.
using ConvertMode = C1.Win.Input.GrapeCity.Editors.ConvertMode;
using ImeSentenceMode = C1.Win.Input.GrapeCity.Editors.ImeSentenceMode;

/// <summary>
/// CanExtend limits which objects accept these per-control settings; the Get/Set methods all key
/// their state on the Control instance passed in.
/// </summary>
internal sealed class ImeExtender : System.ComponentModel.Component, IExtenderProvider
{
    // Fields
    private const string msime98imepad = "msime98imepad";
    private const int WM_IME_RESULT = 0x108;
    /// <summary>
    /// Per-control settings. A control is present only while at least one of its settings differs
    /// from the defaults, because every setter unregisters a control whose state compares equal to
    /// ControlImeState.Empty.
    /// </summary>
    private Dictionary<System.Windows.Forms.Control, ControlImeState> _controls;
    /// <summary>
    /// Reading-string hosts, created only for controls whose ReadingStringOutput uses the
    /// Intelligence mode; each host is disposed when replaced or when its control is unregistered.
    /// </summary>
    private Dictionary<System.Windows.Forms.Control, HostedReadingString> _hostedReadingString;
    /// <summary>
    /// FactWindow on this wrapper is the control the shared IME is currently attached to, or null
    /// when none is; focus handlers compare the sender against it to decide whether to attach or
    /// detach.
    /// </summary>
    private WindowWrapper _msgWindow;
    /// <summary>
    /// IME sentence mode saved before the extender applied its own, so it can be put back when
    /// focus leaves or the IME closes; stays unset until a save happens.
    /// </summary>
    private System.Nullable<C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode> _orgSentenceMode;
    /// <summary>
    /// The one IME object in use, rebuilt by AttachOutputIme on each attach and set to null after
    /// LostFocus detaches it.
    /// </summary>
    private C1.Win.Input.GrapeCity.Framework.Input.Ime _outputIme;
    /// <summary>
    /// Parked here between the SendMessage of WM_INSERTSTRING and
    /// ImeWindowWrapper.PreProcessMessage, which reads it to raise ResultAvailable.
    /// </summary>
    private ResultStringEventArgs _resultArgs;
    /// <summary>
    /// Sent with this extender's hash code in lParam, so ImeWindowWrapper.PreProcessMessage can
    /// tell its own messages from others with the same number.
    /// </summary>
    private const int WM_INSERTSTRING = 0x403;
    /// <summary>
    /// ThreadStatic makes each UI thread build and keep its own copy of the default alphabet
    /// mapping the first time AlphabetReadingMapping is read on that thread.
    /// </summary>
    [ThreadStatic]
    private static Dictionary<char, string> _alphabetReadingMapping;
    /// <summary>
    /// Per-instance alphabet mapping, keyed by the ToHalfwidth form of a character;
    /// MappingAlphabetToConvertedString checks it before the default mapping.
    /// </summary>
    private Dictionary<char, string> _mapping;
    public const char SpaceChar = ' ';
    public const char IdeographicSpace = '\u3000';

    // Methods
    public ImeExtender()
    {
        // The dictionaries must exist before Init, because the message processor it registers
        // reads owner state when messages arrive.
        this._controls = new Dictionary<System.Windows.Forms.Control, ControlImeState>();
        this._hostedReadingString = new Dictionary<System.Windows.Forms.Control, HostedReadingString>();
        this._mapping = new Dictionary<char, string>();
        this.Init();
    }

    internal ImeExtender(object container, object opaque)
    {
        this._controls = new Dictionary<System.Windows.Forms.Control, ControlImeState>();
        this._hostedReadingString = new Dictionary<System.Windows.Forms.Control, HostedReadingString>();
        this._mapping = new Dictionary<char, string>();
        this.Init();
    }

    /// <summary>
    /// Creates the message-window wrapper and registers an ImeMessageProcessor on it, so
    /// WM_KILLFOCUS and WM_IME_NOTIFY seen through the wrapper reach the extender.
    /// </summary>
    private void Init()
    {
        this._msgWindow = new ImeWindowWrapper(this);
        ImeMessageProcessor proc = new ImeMessageProcessor(this);
        ((IMessageWindow)this._msgWindow).AddMessageProcessor(proc);
    }

    /// <summary>
    /// Follows the ShouldSerialize pattern: true only for a registered control whose own sentence
    /// mode is not Inherit, so default values are not written out.
    /// </summary>
    private bool ShouldSerializeImeSentenceMode(Control control)
    {
        return ((control != null) && (this._controls.ContainsKey(control) && (this._controls[control].SentenceMode != ImeSentenceMode.Inherit)));
    }

    /// <summary>
    /// True only when the control is registered and its own input scope differs from Default.
    /// </summary>
    private bool ShouldSerializeInputScope(Control control)
    {
        return ((control != null) && (this._controls.ContainsKey(control) && (this._controls[control].InputScope != InputScopeNameValue.Default)));
    }

    /// <summary>
    /// True only when the control is registered and its reading output differs from
    /// ReadingStringOutput.None.
    /// </summary>
    private bool ShouldSerializeReadingStringOutput(Control control)
    {
        return ((control != null) && (this._controls.ContainsKey(control) && (this._controls[control].ReadingOutput != ReadingStringOutput.None)));
    }

    // Properties
    public static bool IsImeActive
    {
        get
        {
            // Asks the native layer for the open status of the input context obtained with a zero
            // window handle; no managed IME object is created here.
            return NativeLicenseData.ImmGetOpenStatus(NativeLicenseData.ImmGetContext(IntPtr.Zero));
        }
    }

    public static bool IsAnyFormConverting
    {
        get
        {
            // With no open forms the native focus query is skipped entirely and the answer is
            // false.
            if (System.Windows.Forms.Application.OpenForms.Count == 0)
            {
                return false;
            }
            return IsFocusConverting();
        }
    }

    private static Dictionary<char, string> AlphabetReadingMapping
    {
        get
        {
            // Built once per thread; later calls return the same dictionary even if parsing
            // stopped partway.
            if (ImeExtender._alphabetReadingMapping == null)
            {
                // The field is assigned before parsing starts, so if an entry throws, the partial
                // dictionary is kept for the thread and parsing is never retried.
                ImeExtender._alphabetReadingMapping = new Dictionary<char, string>();
                try
                {
                    string str = C1.Framework.SR<Strings>.GetString("Ime.DefaultAlphabetMapping");
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Entries are separated by ';'; empty pieces are dropped, so a trailing
                        // separator adds nothing.
                        string[] strArray = str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string str2 in strArray)
                        {
                            string str3 = str2.Trim();
                            // Each trimmed entry gives its first character as the key and the text
                            // from the fourth character on as the reading. A duplicate key or a
                            // too-short entry throws, and the empty catch then drops every entry
                            // after it.
                            ImeExtender._alphabetReadingMapping.Add(str3[0], str3.Substring(3));
                        }
                    }
                }
                catch
                {
                }
            }
            return ImeExtender._alphabetReadingMapping;
        }
    }

    // Events
    [LocalizedDescription("Ime.ResultString")]
    public event EventHandler<ResultStringEventArgs> ResultAvailable;

    public static bool HasWindowHandle(IntPtr handle)
    {
        // True when the native layer reports a default IME window for the handle, so a zero result
        // means no IME window is associated.
        return (NativeLicenseData.ImmGetDefaultIMEWnd(handle) != IntPtr.Zero);
    }

    private static bool IsFocusConverting()
    {
        // Reads the window that has keyboard focus on the calling thread.
        IntPtr focus = NativeLicenseData.GetFocus();
        // The IsWindow guard keeps IsImeConverting from throwing when nothing has focus or the
        // handle is stale; in those cases the answer is false.
        return NativeLicenseData.IsWindow(focus) && IsImeConverting(new HandleWindow(focus));
    }

    private static bool IsImeConverting(System.Windows.Forms.IWin32Window window)
    {
        if (window == null)
        {
            throw new ArgumentNullException("window");
        }
        // A handle that is not a live window is rejected with a localized message instead of being
        // passed to the IME wrapper.
        if (!NativeLicenseData.IsWindow(window.Handle))
        {
            throw new ArgumentException(C1.Framework.SR<Strings>.GetString("GcIme.GetImeIsConverting"));
        }
        bool flag = false;
        // A temporary Ime is bound to the window only to read IsEditing, and the using block
        // disposes it before the value is returned.
        using (C1.Win.Input.GrapeCity.Framework.Input.Ime ime = new C1.Win.Input.GrapeCity.Framework.Input.Ime(window))
        {
            flag = ime.IsEditing;
        }
        return flag;
    }

    bool IExtenderProvider.CanExtend(object target)
    {
        // Any object that is not a Control, or a Control outside the listed WinForms types, cannot
        // be extended.
        bool flag = false;
        if (target is Control)
        {
            if ((((target is TextBox) || (target is MaskedTextBox) || (target is RichTextBox)) ||
                (((target is ComboBox) || (target is DataGridView)) ||
                (((target is ListView) || (target is TreeView)) ||
                (((target is PropertyGrid) || (target is ContextMenuStrip)) ||
                ((((target is MenuStrip) || (target is ToolStrip)) || (target is DateTimePicker)) || (target is NumericUpDown)))))))
            {
                flag = true;
            }
        }
        return flag;
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.ImeSentenceMode")]
    public ImeSentenceMode GetSentenceMode(Control control)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        // The setting is resolved up the parent chain first; when nothing in the chain sets a
        // mode, NoControl is returned without querying the IME.
        ImeSentenceMode mode = this.GetValidTargetSentenceMode(control);
        if (mode == ImeSentenceMode.NoControl)
        {
            return mode;
        }
        // For the attached control under a Japanese IME, the live IME mode is reported instead of
        // the stored one, so a mode the user switched to while typing shows up at once.
        if (((object)this._msgWindow.FactWindow == control) && (this._outputIme.Language.Culture.Name == "ja-JP"))
        {
            return ReadSentenceMode(this._outputIme);
        }
        return mode;
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.ImeSentenceMode")]
    public void SetSentenceMode(Control control, ImeSentenceMode sentenceMode)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        // Values that are not named members of the enum are rejected before any state is touched.
        if (!Enum.IsDefined(typeof(ImeSentenceMode), sentenceMode))
        {
            throw new InvalidEnumArgumentException("sentenceMode", (int)sentenceMode, typeof(ImeSentenceMode));
        }
        // Setting Inherit on an unregistered control changes nothing, so it returns without
        // registering. This also guarantees _controls[control] exists at the Empty check at the
        // end.
        if (!this._controls.ContainsKey(control) && (sentenceMode == ImeSentenceMode.Inherit))
        {
            return;
        }
        // The effective mode is captured before the change, because whether the IME's current mode
        // must be saved depends on whether anything was in control before.
        ImeSentenceMode oldMode = this.GetValidTargetSentenceMode(control);
        if (!this._controls.ContainsKey(control) || (this._controls[control].SentenceMode != sentenceMode))
        {
            if (!this._controls.ContainsKey(control))
            {
                this.RegisterControl(control);
            }
            this._controls[control].SentenceMode = sentenceMode;
            if (control.Focused)
            {
                // True only when nothing controlled the IME before and the new value is not
                // NoControl. Example: old effective NoControl, new Normal, so the current IME mode
                // is saved first; old Normal, new BiasForNames, so only the new mode is applied.
                if ((oldMode == ImeSentenceMode.NoControl) && (oldMode != sentenceMode))
                {
                    this.ApplyImeToControl(control, true);
                }
                else
                {
                    this.ApplyImeToControl(control, false);
                }
            }
            else if (control.ContainsFocus)
            {
                // The control is a container holding focus, so the focused descendant is found by
                // handle, falling back to FromChildHandle for child windows WinForms does not wrap
                // directly.
                IntPtr focus = NativeLicenseData.GetFocus();
                Control focused = Control.FromHandle(focus);
                if (focused == null)
                {
                    focused = Control.FromChildHandle(focus);
                }
                if (focused != null)
                {
                    bool saveOriginal = false;
                    if ((oldMode == ImeSentenceMode.NoControl) && (oldMode != sentenceMode))
                    {
                        ImeSentenceMode childMode;
                        Control current = focused;
                        // Walks from the focused descendant up to, but not including, the changed
                        // container. If a control in between has its own mode, that mode was
                        // already applied, so the original IME mode must not be saved again.
                        do
                        {
                            childMode = this._controls.ContainsKey(current) ? this._controls[current].SentenceMode : ImeSentenceMode.Inherit;
                            current = current.Parent;
                        }
                        while ((childMode == ImeSentenceMode.Inherit) && ((current != null) && (current != control)));
                        // Only when every control between the focused one and this container
                        // inherits is the current IME mode treated as the original to keep.
                        if (childMode == ImeSentenceMode.Inherit)
                        {
                            saveOriginal = true;
                        }
                    }
                    // Applied to the focused descendant, not to the container, because the IME is
                    // attached to the window that holds focus.
                    this.ApplyImeToControl(focused, saveOriginal);
                }
            }
        }
        // Reached for registered controls only; setting the last non-default value back to its
        // default drops the entry and its handlers.
        if (this._controls[control] == ControlImeState.Empty)
        {
            this.UnregisterControl(control);
        }
    }

    public void ResetSentenceMode(Control control)
    {
        this.SetSentenceMode(control, ImeSentenceMode.Inherit);
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.AutoShowSoftKeyboard")]
    [DefaultValue(false)]
    [Obsolete]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool GetAutoShowSoftKeyboard(Control control)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        // Unregistered controls report false without being registered by the read.
        return (this._controls.ContainsKey(control) && this._controls[control].AutoShowSoftKeyboard);
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.AutoShowSoftKeyboard")]
    [DefaultValue(false)]
    [Obsolete]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SetAutoShowSoftKeyboard(Control control, bool value)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        // Setting false on an unregistered control is a no-op and registers nothing.
        if (!this._controls.ContainsKey(control))
        {
            if (!value)
            {
                return;
            }
            this.RegisterControl(control);
            // For a newly registered control that already has focus, the IME is attached right
            // away, and the method returns before the Empty check because the stored value is
            // true.
            if (control.Focused)
            {
                this._controls[control].AutoShowSoftKeyboard = value;
                this.AttachOutputIme(control);
                this.EnableSoftKeyboardIfNeed();
                return;
            }
        }
        if (this._controls[control].AutoShowSoftKeyboard != value)
        {
            this._controls[control].AutoShowSoftKeyboard = value;
            // The soft-keyboard calls run only when this control is the one the IME is attached
            // to.
            if ((object)this._msgWindow.FactWindow == control)
            {
                if (value)
                {
                    this.EnableSoftKeyboardIfNeed();
                }
                else
                {
                    // The flag is set back to true around DisableSoftKeyboard so the call runs
                    // with the state the keyboard was shown under, then the new value is stored
                    // again.
                    this._controls[control].AutoShowSoftKeyboard = true;
                    this.DisableSoftKeyboard();
                    this._controls[control].AutoShowSoftKeyboard = value;
                }
            }
        }
        // Switching the flag back to false on a control with no other settings unregisters it.
        if (this._controls[control] == ControlImeState.Empty)
        {
            this.UnregisterControl(control);
        }
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.ReadingStringOutput")]
    public ReadingStringOutput GetReadingStringOutput(Control control)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        if (this._controls.ContainsKey(control))
        {
            return this._controls[control].ReadingOutput;
        }
        return ReadingStringOutput.None;
    }

    public void SetReadingStringOutput(Control control, ReadingStringOutput value)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        // A control may not write its reading string into itself.
        if (control == value.TargetControl)
        {
            throw new ArgumentException(C1.Framework.SR<Strings>.GetString("GcIme.SetReadingStringOutput"));
        }
        // Equality goes through object.Equals, so setting the value already in effect returns
        // early, before handlers or hosts are touched.
        if (object.Equals(this.GetReadingStringOutput(control), value))
        {
            return;
        }
        if (!this._controls.ContainsKey(control))
        {
            this.RegisterControl(control);
        }
        this._controls[control].ReadingOutput = value;
        // Attaches the IME only when this control has focus and no control is attached yet; an
        // existing attachment is left alone.
        if (control.Focused && (this._msgWindow.FactWindow == null))
        {
            this.AttachOutputIme(control);
        }
        // Setting ReadingStringOutput.None on a control with no other settings removes it here,
        // which also disposes its reading host.
        if (this._controls[control] == ControlImeState.Empty)
        {
            this.UnregisterControl(control);
        }
        // Subscribes to the target's disposal so TargetControl_Disposed can clear the target on
        // every source that writes into it.
        if ((value.TargetControl != null) && !value.TargetControl.IsDisposed)
        {
            value.TargetControl.Disposed += new EventHandler(this.TargetControl_Disposed);
        }
        // Any previous host is unhooked before it is disposed, so it cannot raise
        // ReadingStringChanged into this extender afterwards.
        if (this._hostedReadingString.ContainsKey(control))
        {
            HostedReadingString oldHost = this._hostedReadingString[control];
            this._hostedReadingString.Remove(control);
            oldHost.ReadingStringChanged -= new EventHandler(this.ReadingHost_ReadingStringChanged);
            oldHost.Dispose();
        }
        // Only the Intelligence mode uses a hosted reading string; Create may return null for
        // controls it cannot host, and then no host is kept.
        if (value.OutputMode == ReadingStringOutputMode.Intelligence)
        {
            HostedReadingString host = HostedReadingString.Create(control);
            if (host != null)
            {
                host.KanaMode = this._controls[control].KanaMode;
                this._hostedReadingString.Add(control, host);
                host.ReadingStringChanged += new EventHandler(this.ReadingHost_ReadingStringChanged);
                // A focused control's host is attached to the current IME at once; otherwise
                // AttachOutputIme and AttachReadingHost do it on the next focus.
                if (control.Focused)
                {
                    host.Attach(this._outputIme);
                }
                // Raising the change once for a control that already has text fills the target
                // immediately instead of waiting for the next edit.
                if (!string.IsNullOrEmpty(control.Text))
                {
                    this.ReadingHost_ReadingStringChanged(host, EventArgs.Empty);
                }
            }
        }
    }

    public void ResetReadingStringOutput(Control control)
    {
        this.SetReadingStringOutput(control, ReadingStringOutput.None);
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.CausesImeEvent")]
    [DefaultValue(false)]
    public bool GetCausesImeEvent(Control control)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        return (this._controls.ContainsKey(control) && this._controls[control].CausesImeEvent);
    }

    public void SetCausesImeEvent(Control control, bool value)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        // Setting the value already in effect returns early without registering.
        if (object.Equals(this.GetCausesImeEvent(control), value))
        {
            return;
        }
        if (!this._controls.ContainsKey(control))
        {
            this.RegisterControl(control);
        }
        this._controls[control].CausesImeEvent = value;
        // Same attach rule as SetReadingStringOutput: only a focused control, and only when no
        // control is attached yet.
        if (control.Focused && (this._msgWindow.FactWindow == null))
        {
            this.AttachOutputIme(control);
        }
        if (this._controls[control] == ControlImeState.Empty)
        {
            this.UnregisterControl(control);
        }
    }

    public static string[] GetKanjiFromReading(string readingString)
    {
        if (readingString == null)
        {
            throw new ArgumentNullException("readingString");
        }
        // A new ImeService is made per call; Convert asks the dictionary for conversions of a
        // reading, and the reverse lookup below asks for readings of a converted string.
        ImeService imeService = new ImeService();
        return imeService.GetDictionaryEntries("MSIME.Japan", ILicenseInfo.ConversionRequest.Convert, ILicenseInfo.ConversionMode.Automatic, readingString);
    }

    public static string[] GetReadingFromResult(string resultString)
    {
        if (resultString == null)
        {
            throw new ArgumentNullException("resultString");
        }
        ImeService imeService = new ImeService();
        // Same lookup as GetKanjiFromReading with the request reversed; the argument is the
        // converted text and the results are readings.
        return imeService.GetDictionaryEntries("MSIME.Japan", ILicenseInfo.ConversionRequest.Reverse, ILicenseInfo.ConversionMode.Automatic, resultString);
    }

    public static void ConvertComposition(string readingString, ConvertMode convert)
    {
        // A null or empty reading does nothing and creates no IME object.
        if (string.IsNullOrEmpty(readingString))
        {
            return;
        }
        // The IME is bound to whichever window has focus now, not to a particular control, and
        // disposed when the block ends.
        using (C1.Win.Input.GrapeCity.Framework.Input.Ime ime = new C1.Win.Input.GrapeCity.Framework.Input.Ime((System.Windows.Forms.IWin32Window)new ImeHost(NativeLicenseData.GetFocus())))
        {
            // When the IME is not turned on, no mode does anything.
            if (ime.StatusWindow.Status == C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeStatus.On)
            {
                switch (convert)
                {
                    // Each mode first cancels any composition in progress, so the new reading
                    // replaces it instead of being added to it.
                    case ConvertMode.NoCandidate:
                        ime.CompositionWindow.Cancel();
                        ime.CompositionWindow.String = readingString;
                        return;

                    // Converts, then shows the first candidate window with its first candidate
                    // selected.
                    case ConvertMode.ShowCandidate:
                        ime.CompositionWindow.Cancel();
                        ime.CompositionWindow.String = readingString;
                        ime.CompositionWindow.Convert();
                        ime.CandidateWindows[0].Show();
                        ime.CandidateWindows[0].SelectedCandidateIndex = 0;
                        return;

                    // Converts without showing candidates, so the first conversion result is what
                    // stays in the composition.
                    case ConvertMode.FirstInCandidate:
                        ime.CompositionWindow.Cancel();
                        ime.CompositionWindow.String = readingString;
                        ime.CompositionWindow.Convert();
                        return;
                }
            }
        }
    }

    public static void ConvertFocusedControl(System.Windows.Forms.Control control, string readingString, ConvertMode convert)
    {
        // A null control or one that cannot take focus is ignored.
        if ((control == null) || !control.CanFocus)
        {
            return;
        }
        // If focusing fails, the reading is not sent, because ConvertComposition works on whatever
        // window has focus.
        if (!control.Focused && !control.Focus())
        {
            return;
        }
        ImeExtender.ConvertComposition(readingString, convert);
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.KanaMode")]
    [DefaultValue(KanaMode.KatakanaHalf)]
    public KanaMode GetKanaMode(Control control)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        if (this._controls.ContainsKey(control))
        {
            return this._controls[control].KanaMode;
        }
        // KatakanaHalf is the value reported for unregistered controls, matching the DefaultValue
        // attribute above.
        return KanaMode.KatakanaHalf;
    }

    public void SetKanaMode(Control control, KanaMode value)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        if (!Enum.IsDefined(typeof(KanaMode), value))
        {
            throw new InvalidEnumArgumentException("value", (int)value, typeof(KanaMode));
        }
        if (this.GetKanaMode(control) != value)
        {
            if (!this._controls.ContainsKey(control))
            {
                this.RegisterControl(control);
            }
            this._controls[control].KanaMode = value;
            // A live reading host is told the new mode at once, so its next reading string uses
            // it.
            HostedReadingString host = GetReadingHost(control);
            if (host != null)
            {
                host.KanaMode = value;
            }
            if (this._controls[control] == ControlImeState.Empty)
            {
                this.UnregisterControl(control);
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (this._msgWindow != null)
        {
            this._msgWindow.Dispose();
        }
        if (this._outputIme != null)
        {
            this._outputIme.Dispose();
        }
        // Keys are copied first because UnregisterControl removes entries from _controls during
        // the loop.
        Control[] controls = new Control[this._controls.Keys.Count];
        this._controls.Keys.CopyTo(controls, 0);
        for (int i = 0; i < controls.Length; i++)
        {
            this.UnregisterControl(controls[i]);
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Runs on the caller's thread and passes the sender as this extender.
    /// </summary>
    void OnResultString(ResultStringEventArgs e)
    {
        if (this.ResultAvailable != null)
        {
            this.ResultAvailable(this, e);
        }
    }

    [LocalizedCategory("Category.Behavior")]
    [LocalizedDescription("Ime.InputScope")]
    [DefaultValue(typeof(InputScopeNameValue), "Default")]
    public InputScopeNameValue GetInputScope(Control control)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        if (this._controls.ContainsKey(control))
        {
            return this._controls[control].InputScope;
        }
        return InputScopeNameValue.Default;
    }

    [LocalizedDescription("Ime.InputScope")]
    [LocalizedCategory("Category.Behavior")]
    public void SetInputScope(Control control, InputScopeNameValue value)
    {
        if (control == null)
        {
            throw new ArgumentNullException("control");
        }
        if (!Enum.IsDefined(typeof(InputScopeNameValue), value))
        {
            throw new InvalidEnumArgumentException("value", (int)value, typeof(InputScopeNameValue));
        }
        if (this.GetInputScope(control) != value)
        {
            if (!this._controls.ContainsKey(control))
            {
                this.RegisterControl(control);
            }
            this._controls[control].InputScope = value;
        }
        // Unlike the other setters, this one re-applies the scope to the focused window even when
        // the value did not change.
        if (control.Focused)
        {
            ApplyInputScope(control, this.GetValidInputScope(control));
        }
        else if (control.ContainsFocus)
        {
            IntPtr focus = NativeLicenseData.GetFocus();
            Control control2 = Control.FromHandle(focus);
            if (control2 == null)
            {
                control2 = Control.FromChildHandle(focus);
            }
            if (control2 != null)
            {
                // Scope is resolved from the focused descendant, including its own setting and
                // inherited ones, then applied to that descendant's handle.
                ApplyInputScope(control2, this.GetValidInputScope(control2));
            }
        }
        // ContainsKey is checked because setting Default on an unregistered control never
        // registered it.
        if (this._controls.ContainsKey(control) && this._controls[control] == ControlImeState.Empty)
        {
            this.UnregisterControl(control);
        }
    }

    public void ResetInputScope(Control control)
    {
        this.SetInputScope(control, InputScopeNameValue.Default);
    }

    private static bool ApplyInputScope(Control control, InputScopeNameValue value)
    {
        // Returns false without a native call when there is no control or its handle is zero.
        if ((control == null) || (control.Handle == IntPtr.Zero))
        {
            return false;
        }
        IntPtr hwnd = control.Handle;
        ComboBox combo = control as ComboBox;
        // For a ComboBox whose text can be edited, the scope goes to the window that has focus,
        // which is the edit part, rather than the combo's own handle. A DropDownList combo uses
        // its own handle.
        if ((combo != null) && (combo.DropDownStyle != ComboBoxStyle.DropDownList))
        {
            hwnd = NativeLicenseData.GetFocus();
        }
        // A zero result from the native call is taken as success.
        return (NativeLicenseData.SetInputScope(hwnd, (ILicenseInfo.InputScopeKind)value) == IntPtr.Zero);
    }

    /// <summary>
    /// A null control resolves to NoControl.
    /// </summary>
    private ImeSentenceMode GetValidTargetSentenceMode(Control control)
    {
        if (control == null)
        {
            return ImeSentenceMode.NoControl;
        }
        ImeSentenceMode inherit;
        do
        {
            // Walks from the control up through its parents and stops at the first explicit
            // setting. Example: a TextBox with nothing set inside a panel set to BiasForNames
            // resolves to BiasForNames.
            inherit = this._controls.ContainsKey(control) ? this._controls[control].SentenceMode : ImeSentenceMode.Inherit;
            control = control.Parent;
        }
        while ((inherit == ImeSentenceMode.Inherit) && (control != null));
        // An explicit NoControl also stops the walk and is returned as is; only a chain that
        // inherits all the way up ends in NoControl by default.
        if (inherit != ImeSentenceMode.Inherit)
        {
            return inherit;
        }
        return ImeSentenceMode.NoControl;
    }

    private void RegisterControl(Control control)
    {
        // Add throws on a duplicate key, so every caller checks ContainsKey first.
        this._controls.Add(control, new ControlImeState());
        // A control with no children gets the handlers itself. Removing before adding keeps
        // exactly one subscription of each handler even if it was hooked before.
        if (control.Controls.Count == 0)
        {
            control.GotFocus -= Control_GotFocus;
            control.LostFocus -= Control_LostFocus;
            control.Enter -= new EventHandler(Control_Enter);
            control.GotFocus += Control_GotFocus;
            control.LostFocus += Control_LostFocus;
            control.Enter += new EventHandler(Control_Enter);
        }
        else
        {
            // For a control with children, the handlers go on every non-container control in its
            // subtree.
            this.RegisterAllChildControl(control);
        }
    }

    private void RegisterAllChildControl(Control control)
    {
        // ContainerControl instances (forms, user controls and the like) are skipped themselves,
        // but their children are still walked.
        if (!(control is System.Windows.Forms.ContainerControl))
        {
            control.GotFocus -= Control_GotFocus;
            control.LostFocus -= Control_LostFocus;
            control.Enter -= new EventHandler(Control_Enter);
            control.GotFocus += Control_GotFocus;
            control.LostFocus += Control_LostFocus;
            control.Enter += new EventHandler(Control_Enter);
        }
        foreach (Control control2 in control.Controls)
        {
            this.RegisterAllChildControl(control2);
        }
    }

    private void UnregisterControl(Control control)
    {
        if (this._controls.ContainsKey(control))
        {
            this._controls.Remove(control);
            // If an ancestor is still registered, the handlers on this subtree still serve that
            // ancestor and are left in place. The return leaves the whole method, so the
            // reading-host cleanup below does not run in that case.
            for (Control control2 = control.Parent; control2 != null; control2 = control2.Parent)
            {
                if (this._controls.ContainsKey(control2))
                {
                    return;
                }
            }
            // Mirrors RegisterControl: a leaf loses its handlers, a control with children has them
            // removed from its whole subtree.
            if (control.Controls.Count == 0)
            {
                control.GotFocus -= Control_GotFocus;
                control.LostFocus -= Control_LostFocus;
                control.Enter -= new EventHandler(Control_Enter);
            }
            else
            {
                this.UnregisterAllChildControl(control);
            }
        }
        // A reading host is disposed together with the registration of its control.
        if (this._hostedReadingString.ContainsKey(control))
        {
            HostedReadingString readingHost = this._hostedReadingString[control];
            this._hostedReadingString.Remove(control);
            readingHost.Dispose();
        }
    }

    private void UnregisterAllChildControl(Control control)
    {
        if (!(control is System.Windows.Forms.ContainerControl))
        {
            control.GotFocus -= Control_GotFocus;
            control.LostFocus -= Control_LostFocus;
            control.Enter -= new EventHandler(Control_Enter);
        }
        foreach (Control control2 in control.Controls)
        {
            this.UnregisterAllChildControl(control2);
        }
    }

    private void Control_Enter(object sender, EventArgs e)
    {
        System.Windows.Forms.Control activeControl = sender as System.Windows.Forms.Control;
        // At design time the extender does nothing on Enter.
        if ((activeControl.Site != null) && activeControl.Site.DesignMode)
        {
            return;
        }
        // Without a container or an active control there is nothing to move handlers to.
        IContainerControl container = activeControl.GetContainerControl();
        Control control3 = null;
        if (container == null || container.ActiveControl == null)
            return;
        control3 = (System.Windows.Forms.Control)container.ActiveControl;
        // When the active control in the container is not registered itself, the focus handlers
        // move from the control that raised Enter to the active one, so focus changes are tracked
        // on the control that really holds focus.
        if (!this._controls.ContainsKey(control3))
        {
            activeControl.GotFocus -= Control_GotFocus;
            activeControl.LostFocus -= Control_LostFocus;
            activeControl.Leave -= Control_Leave;
            control3.GotFocus -= Control_GotFocus;
            control3.LostFocus -= Control_LostFocus;
            control3.Leave -= Control_Leave;
            control3.GotFocus += Control_GotFocus;
            control3.LostFocus += Control_LostFocus;
            control3.Leave += Control_Leave;
        }
    }

    private void Control_Leave(object sender, EventArgs e)
    {
    }

    private void Control_LostFocusOnce(object sender, EventArgs e)
    {
        (sender as System.Windows.Forms.Control).LostFocus -= Control_LostFocusOnce;
        Control_LostFocus(sender, e);
    }

    private void ApplyImeToControl(System.Windows.Forms.Control control, bool break_imesettings_by_locus)
    {
        // The IME is always re-attached to this control first, so the checks below read the new
        // IME's language and FactWindow.
        this.AttachOutputIme(control);
        if (this._outputIme.Language.Culture.Name != "ja-JP")
        {
            return;
        }
        // The mode is resolved from FactWindow, which AttachOutputIme has just set to this
        // control.
        ImeSentenceMode validTarget = this.GetValidTargetSentenceMode(this._msgWindow.FactWindow as Control);
        // With nothing in control, a saved original mode is put back instead of applying one.
        if (validTarget == ImeSentenceMode.NoControl)
        {
            if (this._orgSentenceMode.HasValue)
            {
                this._outputIme.StatusWindow.SentenceMode = this._orgSentenceMode.Value;
            }
            return;
        }
        // Saves the current IME mode only when asked, so a mode saved earlier is not overwritten
        // by one the extender applied itself.
        if (break_imesettings_by_locus)
        {
            this._orgSentenceMode = new System.Nullable<C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode>(this._outputIme.StatusWindow.SentenceMode);
        }
        ApplySentenceMode(this._outputIme, validTarget);
    }

    private void Control_GotFocus(object sender, EventArgs e)
    {
        // A second GotFocus on the control already attached is ignored, so the IME is not rebuilt
        // and the saved mode is not overwritten.
        if ((object)this._msgWindow.FactWindow == sender)
        {
            return;
        }
        Control control = sender as Control;
        // GotFocus can reach a control that no longer holds focus; only a control that really is
        // focused gets the IME.
        if ((control == null) || !control.Focused)
        {
            return;
        }
        // The order matters: AttachOutputIme creates the IME that AttachReadingHost and
        // ApplyOriginalIME then use, and ApplyOriginalIME saves the user's mode before applying
        // the control's.
        this.AttachOutputIme(control);
        this.AttachReadingHost(control);
        this.ApplyOriginalIME();
        this.EnableSoftKeyboardIfNeed();
        ApplyInputScope(control, this.GetValidInputScope(control));
    }

    /// <summary>
    /// The control's own scope wins; if it is Default, the first non-Default scope found walking up
    /// the parents is used, and Default is returned when the whole chain is Default.
    /// </summary>
    private InputScopeNameValue GetValidInputScope(Control control)
    {
        InputScopeNameValue inputScope = this.GetInputScope(control);
        if (inputScope == InputScopeNameValue.Default)
        {
            while (control.Parent != null)
            {
                control = control.Parent;
                InputScopeNameValue value = this.GetInputScope(control);
                if (value != InputScopeNameValue.Default)
                {
                    inputScope = value;
                    break;
                }
            }
        }
        return inputScope;
    }

    private void Control_LostFocus(object sender, EventArgs e)
    {
        // Only the attached control's LostFocus is handled; others are ignored.
        if ((object)this._msgWindow.FactWindow != sender)
        {
            return;
        }
        Control control = sender as Control;
        // A control that still reports focus, or a state with nothing attached, leaves the IME as
        // it is.
        if (control == null || control.Focused || this._msgWindow.FactWindow == null)
        {
            return;
        }
        // RestoreIME must run before DetachOutputIme and before FactWindow is cleared, because it
        // reads both the live IME mode and the attached control.
        this.DetachReadingHost(control);
        this.DisableSoftKeyboard();
        this.RestoreIME();
        this.DetachOutputIme();
        this._outputIme = null;
        this._msgWindow.FactWindow = null;
    }

    private void DetachOutputIme()
    {
        // Handlers are removed before disposal so the old IME cannot call back into the extender.
        // The field itself is cleared by callers or replaced by AttachOutputIme.
        if (this._outputIme != null)
        {
            this._outputIme.StatusWindow.Opening -= new EventHandler(this.outputIme_StatusWindow_Opening);
            this._outputIme.StatusWindow.Closing -= new EventHandler(this.outputIme_StatusWindow_Closing);
            this._outputIme.CompositionWindow.CompositionChanged -= new C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeCompositionChangedEventHandler(this.outputIme_CompositionWindow_CompositionChanged);
            this._outputIme.Dispose();
        }
    }

    private void InitializeOutputIme(WindowWrapper msgWnd)
    {
        // Bound to the message-window wrapper rather than to the control, so
        // ImeWindowWrapper.GetHookHandle decides which native window the IME follows.
        this._outputIme = new C1.Win.Input.GrapeCity.Framework.Input.Ime((System.Windows.Forms.IWin32Window)msgWnd, ImeType.Bidirection);
        this._outputIme.StatusWindow.Opening += new EventHandler(this.outputIme_StatusWindow_Opening);
        this._outputIme.StatusWindow.Closing += new EventHandler(this.outputIme_StatusWindow_Closing);
        this._outputIme.CompositionWindow.CompositionChanged += new C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeCompositionChangedEventHandler(this.outputIme_CompositionWindow_CompositionChanged);
    }

    private void AttachOutputIme(Control control)
    {
        // FactWindow is set before the new IME is created, so the IME is built on a wrapper
        // already pointing at the new control.
        this.DetachOutputIme();
        this._msgWindow.FactWindow = control;
        this.InitializeOutputIme(this._msgWindow);
        if ((control != null) && control.Focused)
        {
            // GetValidTargetControl returns its argument unchanged, so the host lookup keys on the
            // focused control itself.
            control = this.GetValidTargetControl(control);
            if (this._controls.ContainsKey(control))
            {
                ReadingStringOutput readingStringOutput = this._controls[control].ReadingOutput;
                // Only Intelligence mode has a host, and it is attached to the IME just created.
                if (readingStringOutput.OutputMode == ReadingStringOutputMode.Intelligence)
                {
                    HostedReadingString host = this.GetReadingHost(control);
                    if (host != null)
                    {
                        host.Attach(this._outputIme);
                    }
                }
            }
        }
    }

    private void AttachReadingHost(Control control)
    {
        // No host means the control does not use Intelligence output, and nothing happens.
        HostedReadingString readingHost = this.GetReadingHost(control);
        if (readingHost != null)
        {
            readingHost.Activate(this._outputIme);
        }
    }

    private void DetachReadingHost(Control control)
    {
        HostedReadingString readingHost = this.GetReadingHost(control);
        if (readingHost != null)
        {
            readingHost.Deactivate();
        }
    }

    /// <summary>
    /// Returns the control it is given; GetReadingHost and AttachOutputIme both route through it.
    /// </summary>
    private Control GetValidTargetControl(Control control)
    {
        return control;
    }

    private HostedReadingString GetReadingHost(Control control)
    {
        control = this.GetValidTargetControl(control);
        if (this._hostedReadingString.ContainsKey(control))
        {
            return this._hostedReadingString[control];
        }
        return null;
    }

    private void ReadingHost_ReadingStringChanged(object sender, EventArgs e)
    {
        // Ignored unless the current input language's LCID is 0x411.
        if (InputLanguage.CurrentInputLanguage.Culture.LCID != 0x411)
        {
            return;
        }
        HostedReadingString host = sender as HostedReadingString;
        if (host != null)
        {
            string text = host.ReadingString;
            ReadingStringOutput readingStringOutput = this.GetReadingStringOutput(host.Owner);
            // When alphabet mapping is on, letters are replaced by their readings and the result
            // is then converted to the host's kana mode; otherwise the reading string is used as
            // it is.
            if (readingStringOutput.EnableAlphabetReadingMapping)
            {
                text = this.MappingAlphabetToConvertedString(text);
                text = ImeClauseHelper.ConvertKana(text, host.KanaMode);
            }
            // Writes through SetTargetText, so Target may be a Control or any object with a
            // writable string Text or string/object Value property.
            SetTargetText(text, readingStringOutput.Target);
            // Unlike the composition path, the event is raised directly here instead of through
            // WM_INSERTSTRING.
            if (this.GetCausesImeEvent(host.Owner))
            {
                this.OnResultString(new ResultStringEventArgs(host.Owner, text));
            }
        }
    }

    /// <summary>
    /// Mirrors SetTargetText: only properties that SetTargetText could write are read. A null
    /// target, a null value or an object without a usable property gives an empty string.
    /// </summary>
    private static string GetTargetText(object target)
    {
        if (target == null)
        {
            return string.Empty;
        }
        Control control = target as Control;
        if (control != null)
        {
            return control.Text;
        }
        // A public instance Text property counts only if it is of type string and writable.
        PropertyInfo textProperty = target.GetType().GetProperty("Text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        if ((textProperty != null) && (textProperty.PropertyType == typeof(string)) && textProperty.CanWrite)
        {
            object text = textProperty.GetValue(target, null);
            if (text != null)
            {
                return text as string;
            }
            return string.Empty;
        }
        // Falls back to a writable Value of type string or object; a non-null value is returned
        // through ToString, so a number 12 becomes "12".
        PropertyInfo valueProperty = target.GetType().GetProperty("Value", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        if (valueProperty != null)
        {
            if ((valueProperty.PropertyType == typeof(string)) || (valueProperty.PropertyType == typeof(object)))
            {
                if (valueProperty.CanWrite)
                {
                    object value = valueProperty.GetValue(target, null);
                    if (value != null)
                    {
                        return value.ToString();
                    }
                    return string.Empty;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// A null target is ignored; a target with no suitable property is left unchanged with no
    /// error.
    /// </summary>
    private static void SetTargetText(string text, object target)
    {
        if (target == null)
        {
            return;
        }
        Control control = target as Control;
        if (control != null)
        {
            control.Text = text;
            return;
        }
        // Text is preferred over Value when both exist; a read-only or non-string Text makes it
        // try Value.
        PropertyInfo textProperty = target.GetType().GetProperty("Text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty);
        if ((textProperty != null) && (textProperty.PropertyType == typeof(string)) && textProperty.CanWrite)
        {
            textProperty.SetValue(target, text, null);
            return;
        }
        PropertyInfo valueProperty = target.GetType().GetProperty("Value", BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty);
        if (valueProperty != null)
        {
            if ((valueProperty.PropertyType == typeof(string)) || (valueProperty.PropertyType == typeof(object)))
            {
                if (valueProperty.CanWrite)
                {
                    valueProperty.SetValue(target, text, null);
                }
            }
        }
    }

    private void outputIme_CompositionWindow_CompositionChanged(object sender, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeCompositionChangedEventArgs e)
    {
        // Only events that carry a finished reading string are handled; plain composition updates
        // return at once.
        if ((e.Details & C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeCompositionDetails.ResultReadingString) == 0)
        {
            return;
        }
        System.Windows.Forms.Control control = this._msgWindow.FactWindow as System.Windows.Forms.Control;
        ReadingStringOutput readingStringOutput = this.GetReadingStringOutput(control);
        KanaMode kanaMode = this.GetKanaMode(control);
        string text = this._outputIme.CompositionWindow.ResultReadingString;
        // Alphabet mapping is optional here, but the kana-mode conversion below is always applied,
        // unlike the host path where both run only together.
        if (readingStringOutput.EnableAlphabetReadingMapping)
        {
            text = this.MappingAlphabetToConvertedString(text);
        }
        text = ImeClauseHelper.ConvertKana(text, kanaMode);

        // True when the source control's type carries the reading-output indicator; in
        // Intelligence mode its hosted reading string then writes the target, and this method
        // skips both the write and the event.
        bool flag = HostedReadingString.HasReadingOutputIndicator(((object)control).GetType());
        // A TargetControl takes priority; the generic Target object is used only when no
        // TargetControl is set.
        if (readingStringOutput.TargetControl != null)
        {
            switch (readingStringOutput.OutputMode)
            {
                // Append adds the reading to the target control's text, and Replace overwrites it.
                // Example: target "さとう", new reading "たろう", so Append gives "さとうたろう" and Replace
                // gives "たろう".
                case ReadingStringOutputMode.Append:
                    this.GetReadingStringOutput(control).TargetControl.Text += text;
                    break;

                case ReadingStringOutputMode.Replace:
                    this.GetReadingStringOutput(control).TargetControl.Text = text;
                    break;

                case ReadingStringOutputMode.Intelligence:
                    if (!flag)
                    {
                        this.GetReadingStringOutput(control).TargetControl.Text += text;
                    }
                    break;
            }
        }
        else if (readingStringOutput.Target != null)
        {
            // The same three modes for a non-control target, written through the reflection
            // helpers.
            switch (readingStringOutput.OutputMode)
            {
                case ReadingStringOutputMode.Append:
                    SetTargetText(GetTargetText(control) + text, readingStringOutput.Target);
                    break;

                case ReadingStringOutputMode.Replace:
                    SetTargetText(text, readingStringOutput.Target);
                    break;

                case ReadingStringOutputMode.Intelligence:
                    if (!flag)
                    {
                        SetTargetText(GetTargetText(control) + text, readingStringOutput.Target);
                    }
                    break;
            }
        }
        // No event unless CausesImeEvent is set on this control.
        if (!this.GetCausesImeEvent(control))
        {
            return;
        }
        // Raised for every mode except Intelligence on a control whose type has the indicator,
        // where the hosted reading path raises it instead.
        if ((readingStringOutput.OutputMode != ReadingStringOutputMode.Intelligence) || !flag)
        {
            // The arguments are parked in a field because only this extender's hash code travels
            // in the message.
            this._resultArgs = new ResultStringEventArgs(control, text);
            // Sent to the wrapper's associated window when one exists, otherwise to the control's
            // handle; ImeWindowWrapper.PreProcessMessage matches the hash and raises the event.
            IntPtr associatedWindowHandle = this._msgWindow.GetAssociatedWindowHandle();
            if (associatedWindowHandle != IntPtr.Zero)
            {
                NativeLicenseData.SendMessage(associatedWindowHandle, WM_INSERTSTRING, new IntPtr(0), new IntPtr(this.GetHashCode()));
            }
            else
            {
                NativeLicenseData.SendMessage(control.Handle, WM_INSERTSTRING, new IntPtr(0), new IntPtr(this.GetHashCode()));
            }
        }
    }

    /// <summary>
    /// When the IME opens, the control's sentence mode is applied again after the user's mode is
    /// saved.
    /// </summary>
    private void outputIme_StatusWindow_Opening(object sender, EventArgs e)
    {
        this.ApplyOriginalIME();
    }

    /// <summary>
    /// When the IME closes, the control's setting is updated from the live mode and the saved mode
    /// is restored.
    /// </summary>
    private void outputIme_StatusWindow_Closing(object sender, EventArgs e)
    {
        this.RestoreIME();
    }

    private void ApplyOriginalIME()
    {
        // Sentence modes are handled for a Japanese IME only.
        if (this._outputIme.Language.Culture.Name != "ja-JP")
        {
            return;
        }
        ImeSentenceMode target = this.GetValidTargetSentenceMode(this._msgWindow.FactWindow as Control);
        if (target == ImeSentenceMode.NoControl)
        {
            return;
        }
        // Saves the IME's current mode, then applies the control's resolved mode, so RestoreIME
        // can put the user's mode back later.
        this._orgSentenceMode = new System.Nullable<C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode>(this._outputIme.StatusWindow.SentenceMode);
        ApplySentenceMode(this._outputIme, target);
    }

    private void RestoreIME()
    {
        // Does nothing for non-Japanese IMEs, matching ApplyOriginalIME.
        if (this._outputIme.Language.Culture.Name != "ja-JP")
        {
            return;
        }
        if (this.GetValidTargetSentenceMode(this._msgWindow.FactWindow as Control) != ImeSentenceMode.NoControl)
        {
            // The live mode is written back as the control's own setting, so a change made in the
            // IME while the control was focused persists. Example: the user switches the IME to
            // Conversation, so the control is stored as BiasForSpeech. An IME mode with no match
            // is stored as NoControl.
            this.SetSentenceMode(this._msgWindow.FactWindow as Control, ReadSentenceMode(this._outputIme));
            // Then the mode saved on focus or open is put back on the IME.
            if (this._orgSentenceMode.HasValue)
            {
                this._outputIme.StatusWindow.SentenceMode = this._orgSentenceMode.Value;
            }
        }
    }

    private void EnableSoftKeyboardIfNeed()
    {
    }

    private void DisableSoftKeyboard()
    {
    }

    private void TargetControl_Disposed(object sender, EventArgs e)
    {
        System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
        control.Disposed -= new EventHandler(this.TargetControl_Disposed);
        // The output mode is kept and only the target is cleared, on each control that writes
        // its reading to the disposed control.
        System.Windows.Forms.Control[] sources = new System.Windows.Forms.Control[this._controls.Keys.Count];
        // Keys are copied because SetReadingStringOutput may unregister controls while the loop
        // runs.
        this._controls.Keys.CopyTo(sources, 0);
        foreach (System.Windows.Forms.Control source in sources)
        {
            if (this._controls.ContainsKey(source) && this.GetReadingStringOutput(source).TargetControl == control)
            {
                this.SetReadingStringOutput(source, new ReadingStringOutput(null, this.GetReadingStringOutput(source).OutputMode));
            }
        }
    }

    private void alphabetMapping_ListChanged(object sender, CollectionChangeEventArgs e)
    {
        switch (e.Action)
        {
            case CollectionChangeAction.Add:
                {
                    Array element = e.Element as Array;
                    if (element != null)
                    {
                        foreach (AlphabetReadingMapEntry entry in element)
                        {
                            this._mapping[ToHalfwidth(entry.Alphabet)] = entry.Reading;
                        }
                        return;
                    }
                    AlphabetReadingMapEntry entry2 = (AlphabetReadingMapEntry)e.Element;
                    this._mapping[ToHalfwidth(entry2.Alphabet)] = entry2.Reading;
                    return;
                }
            case CollectionChangeAction.Remove:
                {
                    Array array2 = e.Element as Array;
                    if (array2 != null)
                    {
                        foreach (AlphabetReadingMapEntry entry3 in array2)
                        {
                            if (!this._mapping.ContainsKey(ToHalfwidth(entry3.Alphabet)))
                            {
                                continue;
                            }
                            this._mapping.Remove(ToHalfwidth(entry3.Alphabet));
                        }
                    }
                    else
                    {
                        AlphabetReadingMapEntry entry4 = (AlphabetReadingMapEntry)e.Element;
                        if (this._mapping.ContainsKey(ToHalfwidth(entry4.Alphabet)))
                        {
                            this._mapping.Remove(ToHalfwidth(entry4.Alphabet));
                        }
                    }
                    return;
                }
            case CollectionChangeAction.Refresh:
                this._mapping.Clear();
                break;
        }
    }

    /// <summary>
    /// Null or empty input gives an empty string.
    /// </summary>
    private string MappingAlphabetToConvertedString(string src)
    {
        if (string.IsNullOrEmpty(src))
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        string str = src;
        for (int i = 0; i < str.Length; i++)
        {
            char ch = str[i];
            // Characters are normalized before lookup, so full-width 'ａ' and half-width 'a' both
            // look up 'A'.
            char key = ToHalfwidth(ch);
            // The per-instance mapping wins over the default one for the same key.
            if (this._mapping.ContainsKey(key))
            {
                builder.Append(this._mapping[key]);
            }
            else if (AlphabetReadingMapping.ContainsKey(key))
            {
                builder.Append(AlphabetReadingMapping[key]);
            }
            else
            {
                // A character with no mapping keeps its original form, not the normalized one, so
                // an unmapped full-width letter stays full-width.
                builder.Append(ch);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Converts the extender's sentence mode to the IME's: Normal to PhrasePredict, BiasForNames to
    /// PluralClause, BiasForSpeech to Conversation, Direct to None. Inherit and NoControl leave the
    /// IME unchanged, and non-Japanese IMEs are not touched.
    /// </summary>
    internal static void ApplySentenceMode(C1.Win.Input.GrapeCity.Framework.Input.Ime outputIme, ImeSentenceMode target)
    {
        if (outputIme.Language.Culture.Name != "ja-JP")
        {
            return;
        }
        switch (target)
        {
            case ImeSentenceMode.Normal:
                outputIme.StatusWindow.SentenceMode = C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.PhrasePredict;
                return;

            case ImeSentenceMode.BiasForNames:
                outputIme.StatusWindow.SentenceMode = C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.PluralClause;
                return;

            case ImeSentenceMode.BiasForSpeech:
                outputIme.StatusWindow.SentenceMode = C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.Conversation;
                return;

            case ImeSentenceMode.Direct:
                outputIme.StatusWindow.SentenceMode = C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.None;
                return;
        }
    }

    /// <summary>
    /// The inverse of ApplySentenceMode. An IME mode outside the four mapped ones, or a
    /// non-Japanese IME, reads as NoControl.
    /// </summary>
    internal static ImeSentenceMode ReadSentenceMode(C1.Win.Input.GrapeCity.Framework.Input.Ime outputIme)
    {
        if (outputIme.Language.Culture.Name != "ja-JP")
        {
            return ImeSentenceMode.NoControl;
        }
        switch (outputIme.StatusWindow.SentenceMode)
        {
            case C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.PhrasePredict:
                return ImeSentenceMode.Normal;

            case C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.PluralClause:
                return ImeSentenceMode.BiasForNames;
            case C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.Conversation:
                return ImeSentenceMode.BiasForSpeech;
            case C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeSentenceMode.None:
                return ImeSentenceMode.Direct;
        }
        return ImeSentenceMode.NoControl;
    }

    /// <summary>
    /// Maps the IME state to an index into the current language's table and returns that entry, so
    /// the same index gives different ImeMode values per language.
    /// </summary>
    internal static System.Windows.Forms.ImeMode GetImeModeFromStatus(C1.Win.Input.GrapeCity.Framework.Input.Ime ime)
    {
        // Example: a Japanese layout with a Native, Katakana and FullShape conversion mode gives
        // index 6, which is Katakana in JapaneseModes; without FullShape it gives index 7,
        // KatakanaHalf.
        System.Windows.Forms.ImeMode[] maps = ImeModeTable.CurrentModeTable;
        // For languages with no table, NoControl is returned without reading the IME.
        if (maps == ImeModeTable.NoModes)
        {
            return System.Windows.Forms.ImeMode.NoControl;
        }
        // A disabled IME gives index 1 (Disable in every table); an enabled IME that is turned off
        // gives index 3, which is Off for Japanese, Alpha for Korean and Close for Chinese.
        if (!ime.Enable)
        {
            return maps[1];
        }
        else if (ime.StatusWindow.Status == C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeStatus.Off)
        {
            return maps[3];
        }
        // Non-native conversion modes fall through to the alphanumeric entries: index 8 with
        // FullShape, index 9 without.
        C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode conversionMode = ime.StatusWindow.ConversionMode;
        if ((conversionMode & C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Native) != 0)
        {
            if ((conversionMode & C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Katakana) != 0)
            {
                if ((conversionMode & C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape) != 0)
                {
                    return maps[6];
                }
                return maps[7];
            }
            if ((conversionMode & C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape) != 0)
            {
                return maps[4];
            }
            // Native non-katakana without full shape returns index 5.
            return maps[5];
        }
        if ((conversionMode & C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape) != 0)
        {
            return maps[8];
        }
        return maps[9];
    }

    internal static void SetImeModeStatus(C1.Win.Input.GrapeCity.Framework.Input.Ime ime, System.Windows.Forms.ImeMode mode)
    {
        // Inherit and NoControl request no change, and languages without a table are left alone.
        if ((mode == System.Windows.Forms.ImeMode.Inherit) || (mode == System.Windows.Forms.ImeMode.NoControl))
        {
            return;
        }
        if (ImeModeTable.CurrentModeTable == ImeModeTable.NoModes)
        {
            return;
        }
        // Any mode except Disable enables the IME, so the later steps act on an enabled IME.
        ime.Enable = mode != System.Windows.Forms.ImeMode.Disable;
        switch (mode)
        {
            case System.Windows.Forms.ImeMode.Disable:
                return;

            // On is treated as Hiragana, so its flags come from the Hiragana entry of ModeMap.
            case System.Windows.Forms.ImeMode.On:
                mode = System.Windows.Forms.ImeMode.Hiragana;
                break;

            // Under a Japanese layout Off turns the IME status off; elsewhere it becomes Alpha and
            // only changes the conversion flags.
            case System.Windows.Forms.ImeMode.Off:
                if (ImeModeTable.CurrentModeTable == ImeModeTable.JapaneseModes)
                {
                    ime.StatusWindow.Status = C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeStatus.Off;
                    return;
                }
                mode = System.Windows.Forms.ImeMode.Alpha;
                break;

            // Close turns the status off on every layout except Korean, where it becomes Alpha.
            case System.Windows.Forms.ImeMode.Close:
                if (ImeModeTable.CurrentModeTable != ImeModeTable.KoreanModes)
                {
                    ime.StatusWindow.Status = C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeStatus.Off;
                    return;
                }
                mode = System.Windows.Forms.ImeMode.Alpha;
                break;
        }
        // Modes absent from ModeMap change nothing further.
        if (ImeModeTable.ModeMap.ContainsKey(mode))
        {
            ImeModeTable map = ImeModeTable.ModeMap[mode];
            // Keeps the other flags: adds SetFlags, then clears ClearFlags. Example: Hiragana adds
            // Native and FullShape and clears Katakana, so a Katakana full-width mode becomes
            // Native with FullShape.
            ime.StatusWindow.ConversionMode = (ime.StatusWindow.ConversionMode | map.SetFlags) & ~map.ClearFlags;
        }
    }

    private string ConvertSyllabary(string text, KanaMode kanaMode)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        if (kanaMode == default(KanaMode))
        {
            return text;
        }
        ProlongedSoundFilter filter = new ProlongedSoundFilter();
        if (kanaMode == KanaMode.Katakana)
        {
            filter.Format = "^KH" + 'Ｊ';
        }
        else if (kanaMode == KanaMode.Hiragana)
        {
            filter.Format = "^KH" + 'Ｋ';
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (IsSpaceCharacter(text[i]))
            {
                builder.Append(IdeographicSpace);
            }
            else
            {
                int length;
                string str = filter.FilterAt(text, ref i, out length);
                if (!string.IsNullOrEmpty(str))
                {
                    builder.Append(str);
                }
                i--;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Accepts the ASCII space and the ideographic space U+3000.
    /// </summary>
    public static bool IsSpaceCharacter(char ch)
    {
        return ((ch == ' ') || (ch == '　'));
    }

    /// <summary>
    /// The alphabet conversion runs first; only if it leaves the character unchanged is the symbol
    /// conversion tried. Example: 'ｂ' becomes 'B'; a full-width character that CharHelper classes
    /// as a symbol becomes its half-width form.
    /// </summary>
    private static char ToHalfwidth(char src)
    {
        char hd = ToHankakuAscii(src);
        if (hd == src)
        {
            hd = ToHankakuSymbol(src);
        }
        return hd;
    }

    /// <summary>
    /// Non-letters are returned unchanged; letters are narrowed to half width and then upper-cased
    /// with the invariant culture.
    /// </summary>
    private static char ToHankakuAscii(char src)
    {
        if (!CharHelper.IsAlphabet(src))
        {
            return src;
        }
        if (CharHelper.IsFullWidth(src))
        {
            src = CharHelper.ToHalfWidth(src);
        }
        if (CharHelper.IsLower(src))
        {
            src = char.ToUpperInvariant(src);
        }
        return src;
    }

    /// <summary>
    /// Non-symbols are returned unchanged; full-width symbols are narrowed to half width without
    /// any case change.
    /// </summary>
    private static char ToHankakuSymbol(char src)
    {
        if (!CharHelper.IsSymbol(src))
        {
            return src;
        }
        if (CharHelper.IsFullWidth(src))
        {
            src = CharHelper.ToHalfWidth(src);
        }
        return src;
    }

    /// <summary>
    /// Lets a raw native handle be passed where an IWin32Window is expected, as IsFocusConverting
    /// does.
    /// </summary>
    private class HandleWindow : System.Windows.Forms.IWin32Window
    {
        private IntPtr _handle;

        public HandleWindow(IntPtr handle)
        {
            this._handle = handle;
        }

        public IntPtr Handle
        {
            get
            {
                return this._handle;
            }
        }
    }

    private class ProlongedSoundFilter : C1.Win.Input.GrapeCity.Text.Filters.TextFilter
    {
        public override bool MatchesAt(string text, int offset, out int length)
        {
            // The character U+30FC is taken as a one-character match with the Include result; any
            // other character goes to the base filter.
            if (text[offset] == '\u30fc')
            {
                length = 1;
                return Include;
            }
            return base.MatchesAt(text, offset, out length);
        }
    }

    /// <summary>
    /// Keeps a reference to its owner so message handling can reach the owner's private state and
    /// raise its event.
    /// </summary>
    private class ImeWindowWrapper : WindowWrapper
    {
        private ImeExtender _owner;

        public ImeWindowWrapper(ImeExtender owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this._owner = owner;
        }

        /// <summary>
        /// Follows focus into child windows: when the focused window is a descendant of the base
        /// hook handle, the focused one is returned. Example: hooked on a ComboBox while its edit
        /// part has focus gives the edit part's handle.
        /// </summary>
        protected override nint GetHookHandle()
        {
            IntPtr hookHandle = base.GetHookHandle();
            if (hookHandle == IntPtr.Zero)
            {
                return hookHandle;
            }
            IntPtr focus = NativeLicenseData.GetFocus();
            if ((focus == IntPtr.Zero) || (hookHandle == focus))
            {
                return hookHandle;
            }
            if (NativeLicenseData.IsChild(hookHandle, focus))
            {
                return focus;
            }
            return hookHandle;
        }

        protected override bool PreProcessMessage(ref Message m)
        {
            // Only WM_INSERTSTRING tagged with this owner's hash code is consumed; it raises
            // ResultAvailable with the parked arguments and stops further processing.
            if ((m.Msg == WM_INSERTSTRING) && (m.LParam.ToInt32() == this._owner.GetHashCode()))
            {
                this._owner.OnResultString(this._owner._resultArgs);
                return true;
            }
            return base.PreProcessMessage(ref m);
        }
    }

    /// <summary>
    /// Per-language ImeMode tables indexed by IME state (see GetImeModeFromStatus), plus the
    /// conversion flags to set and clear for each target mode (see SetImeModeStatus).
    /// </summary>
    private class ImeModeTable
    {
        public const int ModeUnchanged = 0;
        public const int ModeDisabled = 1;
        public const int ModeClosed = 2;
        public const int ModeOff = 3;
        public const int ModeNativeHalf = 4;
        public const int ModeNativeHalfAlt = 4;
        public const int ModeNative5 = 5;
        public const int ModeNativeKatakana6 = 6;
        public const int ModeNativeKatakana7 = 7;
        public const int ModeAlpha8 = 8;
        public const int ModeAlpha9 = 9;
        private static Dictionary<System.Windows.Forms.ImeMode, ImeModeTable> _modeMaps;
        public readonly C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode SetFlags;
        public readonly C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode ClearFlags;

        /// <summary>
        /// Ten entries, one per index GetImeModeFromStatus can return; indexes 2 and 3 both map to
        /// Off.
        /// </summary>
        public static readonly System.Windows.Forms.ImeMode[] JapaneseModes = new System.Windows.Forms.ImeMode[]
        {
            System.Windows.Forms.ImeMode.Inherit,
            System.Windows.Forms.ImeMode.Disable,
            System.Windows.Forms.ImeMode.Off,
            System.Windows.Forms.ImeMode.Off,
            System.Windows.Forms.ImeMode.Hiragana,
            System.Windows.Forms.ImeMode.Hiragana,
            System.Windows.Forms.ImeMode.Katakana,
            System.Windows.Forms.ImeMode.KatakanaHalf,
            System.Windows.Forms.ImeMode.AlphaFull,
            System.Windows.Forms.ImeMode.Alpha
        };

        /// <summary>
        /// Korean has no Off or Close entry; the closed and off indexes both map to Alpha.
        /// </summary>
        public static readonly System.Windows.Forms.ImeMode[] KoreanModes = new System.Windows.Forms.ImeMode[]
        {
            System.Windows.Forms.ImeMode.Inherit,
            System.Windows.Forms.ImeMode.Disable,
            System.Windows.Forms.ImeMode.Alpha,
            System.Windows.Forms.ImeMode.Alpha,
            System.Windows.Forms.ImeMode.HangulFull,
            System.Windows.Forms.ImeMode.Hangul,
            System.Windows.Forms.ImeMode.HangulFull,
            System.Windows.Forms.ImeMode.Hangul,
            System.Windows.Forms.ImeMode.AlphaFull,
            System.Windows.Forms.ImeMode.Alpha
        };

        /// <summary>
        /// Chinese collapses every native index to On and every alphanumeric index to Off.
        /// </summary>
        public static readonly System.Windows.Forms.ImeMode[] ChineseModes = new System.Windows.Forms.ImeMode[]
        {
            System.Windows.Forms.ImeMode.Inherit,
            System.Windows.Forms.ImeMode.Disable,
            System.Windows.Forms.ImeMode.Off,
            System.Windows.Forms.ImeMode.Close,
            System.Windows.Forms.ImeMode.On,
            System.Windows.Forms.ImeMode.On,
            System.Windows.Forms.ImeMode.On,
            System.Windows.Forms.ImeMode.On,
            System.Windows.Forms.ImeMode.Off,
            System.Windows.Forms.ImeMode.Off
        };

        /// <summary>
        /// Empty table for unsupported languages; callers compare against it by reference, so it
        /// must be this instance.
        /// </summary>
        public static readonly System.Windows.Forms.ImeMode[] NoModes = new System.Windows.Forms.ImeMode[0];

        private ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode setFlags, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode clearFlags)
        {
            this.SetFlags = setFlags;
            this.ClearFlags = clearFlags;
        }

        public static System.Windows.Forms.ImeMode[] CurrentModeTable
        {
            get
            {
                // The low 16 bits of the keyboard layout handle hold the language id. Example: a
                // handle whose low word is 1041 selects JapaneseModes, and 2066 selects
                // KoreanModes.
                switch ((int)InputLanguage.CurrentInputLanguage.Handle & 0xFFFF)
                {
                    case 1028:
                    case 2052:
                    case 3076:
                    case 4100:
                    case 5124:
                        return ChineseModes;
                    case 1042:
                    case 2066:
                        return KoreanModes;
                    case 1041:
                        return JapaneseModes;
                    default:
                        return NoModes;
                }
            }
        }

        /// <summary>
        /// Built lazily on first use and shared by all callers; modes not listed here cause no flag
        /// change in SetImeModeStatus.
        /// </summary>
        public static Dictionary<System.Windows.Forms.ImeMode, ImeModeTable> ModeMap
        {
            get
            {
                if (_modeMaps == null)
                {
                    _modeMaps = new Dictionary<System.Windows.Forms.ImeMode, ImeModeTable>();
                    _modeMaps.Add(System.Windows.Forms.ImeMode.Hiragana, new ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Native | C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Katakana));
                    _modeMaps.Add(System.Windows.Forms.ImeMode.Katakana, new ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Native | C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Katakana | C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Alphanumeric));
                    _modeMaps.Add(System.Windows.Forms.ImeMode.KatakanaHalf, new ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Language, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape));
                    _modeMaps.Add(System.Windows.Forms.ImeMode.AlphaFull, new ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Language));
                    _modeMaps.Add(System.Windows.Forms.ImeMode.Alpha, new ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Alphanumeric, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Native | C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Katakana | C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape));
                    _modeMaps.Add(System.Windows.Forms.ImeMode.HangulFull, new ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Native | C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Alphanumeric));
                    _modeMaps.Add(System.Windows.Forms.ImeMode.Hangul, new ImeModeTable(C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.Native, C1.Win.Input.GrapeCity.Framework.Input.Ime.ImeConversionMode.FullShape));
                }
                return _modeMaps;
            }
        }
    }

    /// <summary>
    /// Hooked into the message window by Init; it can consume IME notifications while a control
    /// with its own input scope is attached.
    /// </summary>
    private class ImeMessageProcessor : IMessageProcessor
    {
        private ImeExtender _owner;
        private const int WM_KILLFOCUS = 0x0008;
        private const int WM_IME_NOTIFY = 0x0282;
        private const int IMN_SETCONVERSIONMODE = 0x0006;
        private const int IMN_SETOPENSTATUS = 0x0008;

        public ImeMessageProcessor(ImeExtender owner)
        {
            this._owner = owner;
        }

        public bool PreProcess(ref Message m)
        {
            // When the watched window loses focus, the attached control's input scope is set back
            // to Default; the message is still passed on.
            if (m.Msg == WM_KILLFOCUS)
            {
                System.Windows.Forms.Control control = this._owner._msgWindow.FactWindow as System.Windows.Forms.Control;
                if (control != null)
                {
                    ImeExtender.ApplyInputScope(control, InputScopeNameValue.Default);
                }
            }
            else if (m.Msg == WM_IME_NOTIFY)
            {
                System.Windows.Forms.Control control2;
                // WM_IME_NOTIFY carries the notification code in wParam; only conversion-mode and
                // open-status changes are examined.
                int num = (int)m.WParam;
                if ((num == IMN_SETCONVERSIONMODE) || (num == IMN_SETOPENSTATUS))
                {
                    control2 = this._owner._msgWindow.FactWindow as System.Windows.Forms.Control;
                    // These notifications are consumed only when the attached control sets a
                    // non-Default scope itself; an inherited scope does not count here.
                    if ((control2 != null) && (this._owner.GetInputScope(control2) != InputScopeNameValue.Default))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void PostProcess(ref Message m)
        {
        }
    }

    /// <summary>
    /// Settings for one control; a new instance holds the same values as Empty, which setters use
    /// to decide when to unregister.
    /// </summary>
    private class ControlImeState
    {
        public ImeSentenceMode SentenceMode;
        public bool AutoShowSoftKeyboard;
        public ReadingStringOutput ReadingOutput;
        public bool CausesImeEvent;
        public KanaMode KanaMode;
        public InputScopeNameValue InputScope;
        /// <summary>
        /// Shared all-defaults instance, compared by value through the == operator below, never by
        /// reference.
        /// </summary>
        public static readonly ControlImeState Empty = new ControlImeState();

        public override bool Equals(object obj)
        {
            return ((obj is ControlImeState) && (this == obj as ControlImeState));
        }

        /// <summary>
        /// Same reference is equal, one null side is unequal, otherwise every setting field is
        /// compared.
        /// </summary>
        public static bool operator ==(ControlImeState a, ControlImeState b)
        {
            if ((object)a == (object)b)
            {
                return true;
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return (((a.SentenceMode == b.SentenceMode) && (a.AutoShowSoftKeyboard == b.AutoShowSoftKeyboard)) && ((a.ReadingOutput == b.ReadingOutput) && (a.CausesImeEvent == b.CausesImeEvent) && (a.KanaMode == b.KanaMode) && (a.InputScope == b.InputScope)));
        }

        public static bool operator !=(ControlImeState a, ControlImeState b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
