/*
 * Watches a host text control and reports each edit through TextSourceChanged, with the old and
 * new text and the changed range measured by a TextChangedTracker against a baseline snapshot. A
 * new baseline is taken on a key or mouse press outside an IME composition, on each composition
 * change and after each report. TextChanged updates the tracker against that baseline. During a
 * composition the _ignoreTextChanged flag holds reports back until key-up, the next composition
 * change or the composition window closing flushes them as one edit. Subclasses supply the
 * selection, and PreferredFuriganaSegments offers the IME's readings when they match the tracked
 * insertion.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Win.MultiTouch.Common;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    internal abstract class BaseFuriganaSource : IFuriganaSource
    {
        /// <summary>
        /// Baseline for the next report. StartTrackTextChanged replaces it with a snapshot of the
        /// current text and selection, and TrackTextChanged updates it with the latest state.
        /// </summary>
        protected TextChangedTracker _textChangedTracker;

        protected Control _hostControl;

        private Ime _ime;

        /// <summary>
        /// Set from a focused composition change until a flush. While it is set, TextChanged still
        /// updates the tracker but raises nothing, so a whole composition is reported as one edit.
        /// </summary>
        private bool _ignoreTextChanged;

        /// <summary>
        /// IME sentence captured at the last composition change. It is cleared on IME activation
        /// and deactivation, in StartEditing and EndEditing, and at the start of every composition
        /// change.
        /// </summary>
        private SentenceDescriptor _lastImeSentenceDescriptor;

        protected BaseFuriganaSource(Control control)
        {
            this._hostControl = control;

            WireEvents();
        }

        /// <summary>
        /// The setter moves the four composition and activation handlers from the previous device
        /// to the new one, so only the current device's events reach this source. Assigning null
        /// detaches them all.
        /// </summary>
        private Ime Ime
        {
            get
            {
                return _ime;
            }
            set
            {
                if (_ime != null)
                {
                    _ime.CompositionWindow.CompositionChanged -= CompositionWindow_CompositionChanged;
                    _ime.CompositionWindow.Closed -= CompositionWindow_Closed;
                    _ime.Activated -= _ime_Activated;
                    _ime.Deactivated -= _ime_Deactivated;
                }
                _ime = value;
                if (_ime != null)
                {
                    _ime.CompositionWindow.CompositionChanged += CompositionWindow_CompositionChanged;
                    _ime.CompositionWindow.Closed += CompositionWindow_Closed;
                    _ime.Activated += _ime_Activated;
                    _ime.Deactivated += _ime_Deactivated;
                }
            }
        }

        /// <summary>
        /// This is the text the tracker reads; a subclass can override it to supply a cached copy
        /// instead of the live control text.
        /// </summary>
        protected virtual string Text
        {
            get
            {
                return _hostControl.Text;
            }
        }

        protected abstract int SelectionStart { get; }

        protected abstract int SelectionLength { get; }

        /// <summary>
        /// Always the live control text, even when Text is overridden.
        /// </summary>
        public string TextSource
        {
            get
            {
                return this._hostControl.Text;
            }
        }

        public Control Target
        {
            get
            {
                return this._hostControl;
            }
        }

        /// <summary>
        /// Works only while the host has focus. It tries the IME's segments for the sentence
        /// captured at the last composition change, then those for the IME's current sentence, and
        /// returns the first set that has at least one segment and whose Text equals the tracker's
        /// ChangedNewText. Otherwise it returns null, and the caller derives the readings itself.
        /// </summary>
        public FuriganaSegments PreferredFuriganaSegments
        {
            get
            {
                if (_hostControl.Focused)
                {
                    string s = _textChangedTracker.ChangedNewText;

                    SentenceDescriptor sd = _lastImeSentenceDescriptor;

                    FuriganaSegments fss = null;

                    if (sd != null)
                    {
                        fss = FuriganaHelper.GetImePreferredFuriganaSegments(sd);

                        if (fss != null && fss.Count > 0)
                        {
                            string fs = fss.Text;
                            if (fs == s)
                                return fss;
                        }
                    }

                    SentenceDescriptor currentSd = FuriganaHelper.GetImeCurrentSentenceDescriptor(Ime);

                    if (currentSd != null)
                    {
                        FuriganaSegments currentFrs = FuriganaHelper.GetImePreferredFuriganaSegments(currentSd);

                        if (currentFrs != null && currentFrs.Count > 0)
                        {
                            string fs = currentFrs.Text;

                            if (fs == s)
                                return currentFrs;
                        }
                    }
                }

                return null;
            }
        }

        public event EventHandler<TextSourceChangedEventArgs> TextSourceChanged;

        protected virtual void OnTextSourceChanged(TextSourceChangedEventArgs args)
        {
            if (TextSourceChanged != null)
                TextSourceChanged(this, args);
        }

        /// <summary>
        /// start a composition
        /// wire composition events with composition window
        /// </summary>
        public void StartEditing(Ime ime)
        {
            this.Ime = ime;
            // Clearing the captured sentence keeps a reading from an earlier composition from
            // matching new text.
            _lastImeSentenceDescriptor = null;
        }

        /// <summary>
        /// end a composition
        /// unwire composition events with composition window
        /// </summary>
        public void EndEditing()
        {
            this.Ime = null;
            _lastImeSentenceDescriptor = null;
        }

        /// <summary>
        /// just switch ime device instead of
        /// reset composition status.
        /// </summary>
        public void UpdateImeDevice(Ime imeDevice)
        {
            this.Ime = imeDevice;
        }

        /// <summary>
        /// Existing text is reported once as an insertion into an empty string with the caret at
        /// its end; for example, "abc" is tracked from "" at (0,0) to "abc" at (3,0). The baseline
        /// is then retaken whether or not anything was reported.
        /// </summary>
        public void Initiate()
        {
            if (!string.IsNullOrEmpty(this.Text))
            {
                this._textChangedTracker = new TextChangedTracker(string.Empty, 0, 0);
                this._textChangedTracker.Update(this.Text, this.Text.Length, 0);
                this.ProcessTextChanged();
            }
            this.StartTrackTextChanged();
        }

        protected void _ime_Deactivated(object sender, EventArgs e)
        {
            _lastImeSentenceDescriptor = null;
        }

        protected void _ime_Activated(object sender, EventArgs e)
        {
            _lastImeSentenceDescriptor = null;
        }

        /// <summary>
        /// Outside a composition, a press takes a new baseline, so the next change is measured from
        /// the state just before this input. With no IME attached, the baseline is left alone.
        /// </summary>
        protected void _hostControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.Ime == null)
                return;

            if (!this.Ime.IsEditing)
                this.StartTrackTextChanged();
        }

        protected void _hostControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.Ime == null)
                return;

            if (!this.Ime.IsEditing)
                this.StartTrackTextChanged();
        }

        protected void _hostControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (this._ignoreTextChanged)
            {
                this._ignoreTextChanged = false;
                this.ProcessTextChanged();
            }
        }

        /// <summary>
        /// The tracker is updated before the flag is checked, so held-back changes build up into
        /// one pending edit for the later flush.
        /// </summary>
        protected virtual void _hostControl_TextChanged(object sender, EventArgs e)
        {
            this.TrackTextChanged();

            if(!_ignoreTextChanged)
                this.ProcessTextChanged();
        }

        /// <summary>
        /// Any edit held back from the previous composition is flushed first, because
        /// StartTrackTextChanged would otherwise discard it. When the host is focused, reporting is
        /// then held back again and the current sentence is stored for PreferredFuriganaSegments.
        /// </summary>
        protected void CompositionWindow_CompositionChanged(object sender, Ime.ImeCompositionChangedEventArgs e)
        {
            this._lastImeSentenceDescriptor = null;

            if (this._ignoreTextChanged)
            {
                this._ignoreTextChanged = false;
                this.ProcessTextChanged();
            }

            if (_hostControl.Focused)
            {
                this._ignoreTextChanged = true;

                this.StartTrackTextChanged();

                _lastImeSentenceDescriptor = FuriganaHelper.GetImeCurrentSentenceDescriptor(Ime);
            }
        }

        /// <summary>
        /// Flushes a held-back edit when the composition window closes, but only when
        /// GetShouldProcessCompositionWindowClose agrees. With a window handle, the flush is posted
        /// through BeginInvoke so it runs after messages already queued; without a handle,
        /// BeginInvoke cannot be used, so the flush runs at once.
        /// </summary>
        private void CompositionWindow_Closed(object sender, EventArgs e)
        {
            if (GetShouldProcessCompositionWindowClose())
            {
                if (Target.IsHandleCreated)
                {
                    Target.BeginInvoke((Action<object>)((object o) =>
                    {
                        if (this._ignoreTextChanged)
                        {
                            this._ignoreTextChanged = false;
                            this.ProcessTextChanged();
                        }
                    }), new object[] { null });
                }
                else
                {
                    if (this._ignoreTextChanged)
                    {
                        this._ignoreTextChanged = false;
                        this.ProcessTextChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the touch keyboard is shown, or when the description of the calling
        /// thread's keyboard layout contains the literal below, compared case-insensitively.
        /// Otherwise it returns false, including when the layout has no description.
        /// </summary>
        private bool GetShouldProcessCompositionWindowClose()
        {
            if (TouchKeyboardHelper.Visible)
                return true;

            IntPtr hkl = (IntPtr)UnsafeNativeMethods.GetKeyboardLayout(0);

            // The first call, with no buffer, returns the description length; one is added for the
            // terminating null before the second call fills the buffer.
            int num = UnsafeNativeMethods.ImmGetDescription(hkl, IntPtr.Zero, 0);

            if (num > 0)
            {
                num++;
                StringBuilder sb = new StringBuilder(num);
                UnsafeNativeMethods.ImmGetDescription(hkl, sb, num);
                string description = sb.ToString();

                if (!string.IsNullOrEmpty(description) && description.IndexOf("ATOK", StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }

            return false;
        }

        protected virtual void StartTrackTextChanged()
        {
            this._textChangedTracker = new TextChangedTracker(this.Text, this.SelectionStart, this.SelectionLength);
        }


        protected virtual void TrackTextChanged()
        {
            this._textChangedTracker.Update(this.Text, this.SelectionStart, this.SelectionLength);
        }


        /// <summary>
        /// Copies the tracker's texts and changed range into the arguments, raises the event, then
        /// retakes the baseline so the next report is relative to the text just reported. It does
        /// nothing when the tracker reports no change.
        /// </summary>
        protected void ProcessTextChanged()
        {
            if (this._textChangedTracker.IsChanged)
            {
                TextSourceChangedEventArgs args = new TextSourceChangedEventArgs();

                args.OldTextSource = this._textChangedTracker.OldText;
                args.NewTextSource = this._textChangedTracker.NewText;

                args.ChangedPosition = this._textChangedTracker.ChangedPosition;
                args.ChangedOffset = this._textChangedTracker.ChangedOffset;

                args.ChangedOldText = this._textChangedTracker.ChangedOldText;
                args.ChangedNewText = this._textChangedTracker.ChangedNewText;

                this.OnTextSourceChanged(args);

                this.StartTrackTextChanged();
            }
        }

        /// <summary>
        /// Detaches only the host-control handlers; the IME handlers stay until EndEditing sets the
        /// device to null.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);

            UnwireEvents();
        }

        /// <summary>
        /// Called from the base constructor, so an override runs before the derived constructor
        /// body and cannot rely on fields that body sets.
        /// </summary>
        protected virtual void WireEvents()
        {
            this._hostControl.TextChanged += _hostControl_TextChanged;
            this._hostControl.KeyUp += _hostControl_KeyUp;
            this._hostControl.KeyDown += _hostControl_KeyDown;
            this._hostControl.MouseDown += _hostControl_MouseDown;
        }

        protected virtual void UnwireEvents()
        {
            this._hostControl.TextChanged -= _hostControl_TextChanged;
            this._hostControl.KeyUp -= _hostControl_KeyUp;
            this._hostControl.KeyDown -= _hostControl_KeyDown;
            this._hostControl.MouseDown -= _hostControl_MouseDown;
        }
    }
}
