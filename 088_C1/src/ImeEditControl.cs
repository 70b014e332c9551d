/*
 * Tracks how a control's text changes while an IME composes into it, and reports each change
 * through the TextSourceChanged2 event. A TextChangeTracker snapshot of text and selection is
 * taken on key down or mouse down when the IME is not editing, and whenever a composition changes.
 * TextChanged compares the current text against that snapshot. The difference is raised at once
 * outside composition; during composition it is raised on the next key up, at the next composition
 * change, or after the composition window closes when IsAtokActive holds. Each raise retakes the
 * snapshot. Subclasses supply the selection, one from a TextBox and one by reflection.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Threading;
using C1.Win.Input.GrapeCity.Framework.Input;

/// <summary>
/// Ime의 변환을 위한 Control의 기본 클래스 입니다.
/// </summary>
internal abstract class ImeTextSourceBase : IImeHandler, IDisposable
{
    /// <summary>
    /// Snapshot taken by CaptureState. UpdateState records the current text against it, and
    /// RaiseTextSourceChanged reads the difference. It stays null until the first capture.
    /// </summary>
    protected TextChangeTracker State;
    protected Control Target;

    private Ime ime;
    /// <summary>
    /// True from a composition change in a focused control until the pending difference is raised.
    /// While it is set, TextChanged only updates the tracker and defers the event.
    /// </summary>
    private bool isComposing;
    /// <summary>
    /// IME result read when the composition last changed. It is cleared on activation,
    /// deactivation, StartComposition, EndComposition and at the start of each composition change.
    /// </summary>
    private ConversionResult lastConversion;
    /// <summary>
    /// Backing delegate for TextSourceChanged2; its accessors swap it with compare-and-exchange
    /// instead of a lock.
    /// </summary>
    private EventHandler<TextSourceChangedEventArgs> TextSourceChanged = null;

    /// <summary>
    /// ImeTextSourceBase 생성자
    /// </summary>
    /// <param name="control">텍스트를 변환할 Control</param>
    protected ImeTextSourceBase(Control control)
    {
        this.Target = control;
        // Subscribe is virtual and runs inside the base constructor, so an override runs before
        // the derived constructor body has assigned the derived fields.
        Subscribe();
    }

    #region Properties
    /// <summary>
    /// Ime 설정
    /// </summary>
    private Ime CurrentIme
    {
        get { return ime; }
        set
        {
            // Handlers come off the old IME before they are attached to the new one, so assigning
            // the same instance again still leaves one handler of each kind.
            if (null != ime)
            {
                ime.CompositionWindow.CompositionChanged -= OnCompositionChanged;
                ime.CompositionWindow.Closed -= OnCompositionClosed;
                ime.Activated -= OnImeActivated;
                ime.Deactivated -= OnImeDeactivated;
            }
            ime = value;
            if (null != ime)
            {
                ime.CompositionWindow.CompositionChanged += OnCompositionChanged;
                ime.CompositionWindow.Closed += OnCompositionClosed;
                ime.Activated += OnImeActivated;
                ime.Deactivated += OnImeDeactivated;
            }
        }
    }

    /// <summary>
    /// Control에서 사용되고 있는 텍스트
    /// </summary>
    protected virtual string Text
    {
        get { return this.Target.Text; }
    }

    /// <summary>
    /// Control에서 사용되고 있는 선택 시작위치
    /// </summary>
    protected abstract int SelectionStart { get; }

    /// <summary>
    /// Control에서 사용되고 있는 선택된 길이
    /// </summary>
    protected abstract int SelectionLength { get; }

    /// <summary>
    /// Control에서 사용되고 있는 텍스트
    /// </summary>
    public string CompositionText
    {
        get { return this.Target.Text; }
    }

    /// <summary>
    /// ImeTextSourceBase가 부착된 Control
    /// </summary>
    public Control TargetControl
    {
        get { return this.Target; }
    }

    /// <summary>
    /// 변환이 완료된 Control에서 사용되는 텍스트
    /// </summary>
    public SegmentCollection Composition
    {
        get
        {
            // Only a focused control reports segments.
            if (!Target.Focused)
            {
                return null;
            }

            // Segments are accepted only when their joined text equals the text the tracker sees
            // as inserted since the snapshot. The cached conversion is tried first, then a fresh
            // read from the IME.
            string currentText = this.State.InsertedText;
            ConversionResult temp = lastConversion;
            SegmentCollection result = null;

            if (temp != null)
            {
                result = ImeClauseHelper.ToSegments(temp);
                if (result != null && result.Count > 0 && result.Text == currentText)
                {
                    return result;
                }
            }

            ConversionResult imeResult = ImeClauseHelper.ReadResult(CurrentIme);
            if (imeResult != null)
            {
                SegmentCollection check = ImeClauseHelper.ToSegments(imeResult);
                if (check != null && check.Count > 0 && check.Text == currentText)
                {
                    return check;
                }
            }

            // Null when neither source matches, for example when ReadResult finds no usable
            // result.
            return null;
        }
    }

    #endregion

    #region Methods
    /// <summary>
    /// TextSource가 변환되었을때 발생하는 이벤트
    /// </summary>
    public event EventHandler<TextSourceChangedEventArgs> TextSourceChanged2
    {
        add
        {
            EventHandler<TextSourceChangedEventArgs> handler = this.TextSourceChanged;
            EventHandler<TextSourceChangedEventArgs> prev;
            // If another thread replaced the delegate between the read and the exchange,
            // CompareExchange returns that newer delegate. It then differs from prev, and the
            // combine is retried on it.
            do
            {
                prev = handler;
                EventHandler<TextSourceChangedEventArgs> combined = (EventHandler<TextSourceChangedEventArgs>)Delegate.Combine(prev, value);
                handler = Interlocked.CompareExchange<EventHandler<TextSourceChangedEventArgs>>(ref this.TextSourceChanged, combined, prev);
            }
            while (!object.ReferenceEquals(handler, prev));
        }
        remove
        {
            EventHandler<TextSourceChangedEventArgs> handler = this.TextSourceChanged;
            EventHandler<TextSourceChangedEventArgs> prev;
            do
            {
                prev = handler;
                EventHandler<TextSourceChangedEventArgs> removal = (EventHandler<TextSourceChangedEventArgs>)Delegate.Remove(prev, value);
                handler = Interlocked.CompareExchange<EventHandler<TextSourceChangedEventArgs>>(ref this.TextSourceChanged, removal, prev);
            }
            while (!object.ReferenceEquals(handler, prev));
        }
    }

    /// <summary>
    /// <see cref="TextSourceChanged2"/>의 OnEvent
    /// </summary>
    /// <param name="args"><see cref="TextSourceChanged2"/>에서 전달되는 인자</param>
    protected virtual void OnTextSourceChanged(TextSourceChangedEventArgs args)
    {
        if (TextSourceChanged != null)
        {
            TextSourceChanged(this, args);
        }
    }

    /// <summary>
    /// <see cref="Ime"/>을 설정하는 메소드
    /// </summary>
    /// <param name="ime">설정할 <see cref="Ime"/></param>
    public void StartComposition(Ime ime)
    {
        // Attaches to the IME's composition and activation events and drops any conversion cached
        // from a previous IME.
        this.CurrentIme = ime;
        lastConversion = null;
    }

    /// <summary>
    /// <see cref="Ime"/>을 해제하는 메소드
    /// </summary>
    public void EndComposition()
    {
        // Detaches from the current IME; the control event handlers stay attached until Dispose.
        this.CurrentIme = null;
        lastConversion = null;
    }

    /// <summary>
    /// <see cref="Ime"/>을 다시 설정하는 메소드
    /// </summary>
    /// <param name="ime">다시 설정할 <see cref="Ime"/></param>
    public void UpdateComposition(Ime ime)
    {
        // Unlike StartComposition, this keeps the cached conversion.
        this.CurrentIme = ime;
    }

    /// <summary>
    /// Control에서 사용하는 텍스트를 초기화하는 메소드
    /// </summary>
    public void ResetComposition()
    {
        // With non-empty text, builds a tracker from an empty snapshot to the whole current text
        // with the caret at its end, so the full text is reported as one change. For "abc" that is
        // text "abc", selection start 3 and length 0. The snapshot is retaken in every case.
        if (!String.IsNullOrEmpty(Text))
        {
            this.State = new TextChangeTracker(String.Empty, 0, 0);
            this.State.SetText(Text, Text.Length, 0);

            this.RaiseTextSourceChanged();
        }

        this.CaptureState();
    }

    /// <summary>
    /// Ime가 비활성화되었을 때 먼저 변환한 결과를 초기화하는 메소드
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void OnImeDeactivated(object sender, EventArgs e)
    {
        lastConversion = null;
    }

    /// <summary>
    /// Activation, like deactivation, makes the cached IME result stale.
    /// </summary>
    protected void OnImeActivated(object sender, EventArgs e)
    {
        lastConversion = null;
    }

    /// <summary>
    /// 텍스트가 클릭되었을때 편집 중이 아니면 현재 텍스트 상태를 저장하는 메소드
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">MouseDown메시지의 인자</param>
    protected void OnMouseDown(object sender, MouseEventArgs e)
    {
        // Clicks are ignored when no IME is attached. While the IME is editing, the snapshot is
        // kept so the composition's changes are still measured from where they began.
        if (CurrentIme == null)
        {
            return;
        }

        if (!CurrentIme.IsEditing)
        {
            this.CaptureState();
        }
    }

    /// <summary>
    /// Same rule as OnMouseDown, applied to key presses.
    /// </summary>
    protected void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (CurrentIme == null)
        {
            return;
        }

        if (!CurrentIme.IsEditing)
        {
            CaptureState();
        }
    }

    /// <summary>
    /// The first key release after a composition change raises the difference gathered so far and
    /// ends the composing state.
    /// </summary>
    protected void OnKeyUp(object sender, KeyEventArgs e)
    {
        if (this.isComposing)
        {
            this.isComposing = false;
            this.RaiseTextSourceChanged();
        }
    }

    /// <summary>
    /// The tracker is updated on every text change, but the event is raised here only outside
    /// composition. During composition, the later key up, composition change or close handling
    /// raises it.
    /// </summary>
    protected virtual void OnTextChanged(object sender, EventArgs e)
    {
        this.UpdateState();

        if (!this.isComposing)
        {
            this.RaiseTextSourceChanged();
        }
    }

    /// <summary>
    /// Order matters: any difference left from the previous composition is raised before the
    /// snapshot is retaken. Capturing first would discard that difference.
    /// </summary>
    protected void OnCompositionChanged(object sender, Ime.ImeCompositionChangedEventArgs e)
    {
        lastConversion = null;
        if (isComposing)
        {
            isComposing = false;
            RaiseTextSourceChanged();
        }
        if (Target.Focused)
        {
            isComposing = true;
            CaptureState();
            // Cached so that Composition can later match it against the inserted text.
            lastConversion = ImeClauseHelper.ReadResult(CurrentIme);
        }
    }

    /// <summary>
    /// Acts only when IsAtokActive returns true. With a window handle, the flush is posted with
    /// BeginInvoke so it runs after the current message is handled. Without a handle BeginInvoke
    /// cannot be used, so the flush runs at once.
    /// </summary>
    private void OnCompositionClosed(object sender, EventArgs e)
    {
        if (IsAtokActive())
        {
            if (TargetControl.IsHandleCreated)
            {
                // The one-element array passes a single null argument to OnPendingUpdate.
                TargetControl.BeginInvoke(new Action<object>(OnPendingUpdate), new object[1]);
            }
            else
            {
                if (this.isComposing)
                {
                    this.isComposing = false;
                    this.RaiseTextSourceChanged();
                }
            }
        }
    }

    /// <summary>
    /// Reads the title of the focused window through NativeLicenseData and reports whether it
    /// contains a fixed marker, ignoring case. An empty title gives false.
    /// </summary>
    private bool IsAtokActive()
    {
        IntPtr hWnd = NativeLicenseData.GetFocus();
        int stringLength = NativeLicenseData.GetWindowTextLength(hWnd);
        if (stringLength > 0)
        {
            // The extra character leaves room for the terminating null that GetWindowText writes
            // into the buffer.
            stringLength = stringLength + 1;
            StringBuilder sb = new StringBuilder(stringLength);
            NativeLicenseData.GetWindowText(hWnd, sb, stringLength);
            string windowText = sb.ToString();

            if (!string.IsNullOrEmpty(windowText) && windowText.IndexOf("ATOK", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Control의 현재 텍스트와 선택 상태를 저장하는 메소드
    /// </summary>
    protected virtual void CaptureState()
    {
        // Replaces the tracker, so any difference not yet raised is dropped.
        this.State = new TextChangeTracker(Text, SelectionStart, SelectionLength);
    }

    /// <summary>
    /// Control의 텍스트를 저장된 상태에 반영하는 메소드
    /// </summary>
    protected virtual void UpdateState()
    {
        // With no snapshot yet, the current text becomes the baseline before it is recorded, so
        // the first update compares the text with itself.
        if (this.State == null)
        {
            this.CaptureState();
        }
        this.State.SetText(Text, SelectionStart, SelectionLength);
    }

    /// <summary>
    /// 텍스트가 변경되었을때 이벤트를 발생시키는 메소드
    /// </summary>
    protected void RaiseTextSourceChanged()
    {
        // Nothing is raised when the tracker sees no difference. ConfirmedText gets the snapshot
        // text and ConfirmedReading the current text. The selection pair gets the common prefix
        // length and the removed length. The pending pair gets the removed and inserted texts.
        if (this.State.HasDiff)
        {
            TextSourceChangedEventArgs args = new TextSourceChangedEventArgs();
            args.ConfirmedText = this.State.OriginalText;
            args.ConfirmedReading = this.State.CurrentText;

            args.SelectionStart = this.State.PrefixLength;
            args.SelectionLength = this.State.RemovedLength;

            args.PendingText = this.State.RemovedText;
            args.PendingReading = this.State.InsertedText;

            OnTextSourceChanged(args);

            // Retaking the snapshot makes the current text the new baseline, so the same change is
            // not raised again.
            this.CaptureState();
        }
    }

    /// <summary>
    /// 등록된 이벤트를 해제하는 메소드
    /// </summary>
    public void Dispose()
    {
        // Only the control events are unhooked here; IME handlers are detached through
        // EndComposition.
        GC.SuppressFinalize(this);
        this.Unsubscribe();
    }
    #endregion

    #region Events
    /// <summary>
    /// Event를 등록하는 메소드
    /// </summary>
    protected virtual void Subscribe()
    {
        // These four control events drive the tracking, and Unsubscribe removes the same set.
        Target.TextChanged += OnTextChanged;
        Target.KeyUp += OnKeyUp;
        Target.KeyDown += OnKeyDown;
        Target.MouseDown += OnMouseDown;
    }

    /// <summary>
    /// Event를 해제하는 메소드
    /// </summary>
    protected virtual void Unsubscribe()
    {
        Target.TextChanged -= OnTextChanged;
        Target.KeyUp -= OnKeyUp;
        Target.KeyDown -= OnKeyDown;
        Target.MouseDown -= OnMouseDown;
    }

    /// <summary>
    /// Runs later on the control's thread. The flag is checked again because a key up or
    /// composition change may already have raised the difference.
    /// </summary>
    private void OnPendingUpdate(object o)
    {
        if (this.isComposing)
        {
            this.isComposing = false;
            this.RaiseTextSourceChanged();
        }
    }
    #endregion
}

/// <summary>
/// Source for a TextBox; it reads the selection directly from the box.
/// </summary>
internal class LicenseDialog5 : ImeTextSourceBase
{
    private TextBox HeaderPanel;

    /// <summary>
    /// LicenseDialog5 생성자
    /// </summary>
    /// <param name="textBox">변환시킬 TextBox</param>
    public LicenseDialog5(TextBox textBox)
        : base(textBox)
    {
        this.HeaderPanel = textBox;
    }

    /// <summary>
    /// When the field is empty, falls back to casting TargetControl. The cast gives null for a
    /// control that is not a TextBox.
    /// </summary>
    private TextBox TextBoxControl
    {
        get
        {
            if (null == this.HeaderPanel)
            {
                this.HeaderPanel = this.TargetControl as TextBox;
            }

            return this.HeaderPanel;
        }
    }

    /// <summary>
    /// control에서 선택된 Text의 시작위치
    /// </summary>
    protected override int SelectionStart
    {
        get { return this.TextBoxControl.SelectionStart; }
    }

    /// <summary>
    /// control에서 선택된 Text의 길이
    /// </summary>
    protected override int SelectionLength
    {
        get { return this.TextBoxControl.SelectionLength; }
    }
}

/// <summary>
/// Source for any control with public int SelectionStart and SelectionLength properties, read
/// through reflection. The SelectionLength property is held in the field OkButton.
/// </summary>
internal class LicenseDialog6 : ImeTextSourceBase
{
    private Control control;
    private PropertyInfo selectionStartProperty;
    private PropertyInfo OkButton;

    /// <summary>
    /// LicenseDialog6 생성자
    /// </summary>
    /// <param name="control">변환시킬 Control</param>
    public LicenseDialog6(Control control)
        : base(control)
    {
        Type type = control.GetType();
        this.control = control;
        // The constructor throws when either property cannot be found or is not of type int.
        PropertyInfo pi = type.GetProperty("SelectionStart", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        if ((pi != null) && pi.PropertyType == typeof(System.Int32))
        {
            selectionStartProperty = pi;
        }
        else
        {
            throw new Exception("Can not get right property info from type.");
        }

        pi = type.GetProperty("SelectionLength", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
        if ((pi != null) && pi.PropertyType == typeof(System.Int32))
        {
            OkButton = pi;
        }
        else
        {
            throw new Exception("Can not get right property info from type.");
        }
    }

    /// <summary>
    /// control에서 선택된 Text의 시작위치
    /// </summary>
    protected override int SelectionStart
    {
        // Any exception from the property getter, or a null property or control, yields 0.
        get
        {
            int result;
            if (null != selectionStartProperty && null != this.control)
            {
                try
                {
                    result = (int)this.selectionStartProperty.GetValue(this.control, null);
                }
                catch (Exception)
                {
                    result = 0;
                }
            }
            else
            {
                return 0;
            }
            return result;
        }
    }

    /// <summary>
    /// control에서 선택된 Text의 길이
    /// </summary>
    protected override int SelectionLength
    {
        // Same fallback to 0 as SelectionStart.
        get
        {
            int result;
            if (null != OkButton && null != this.control)
            {
                try
                {
                    result = (int)this.OkButton.GetValue(this.control, null);
                }
                catch (Exception)
                {
                    result = 0;
                }
            }
            else
            {
                return 0;
            }
            return result;
        }
    }
}
