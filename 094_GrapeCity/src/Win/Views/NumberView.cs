/*
 * Provides a numeric input view that pairs an inner NumberEditor with two calculators. The first
 * is a drop-down calculator, run through the base combo's drop-down hooks (CreateDropDownElement,
 * SyncDataBeforeShowFrame, OnDropDownClosing). The second is a popped-up arithmetic calculator,
 * hosted in a lazily built NumberPopupHolder whose Opening, ShowingFrame, Closing and Closed
 * events are handled here. Keyboard preview routes Ctrl plus an operator key to the popup, and
 * routes keys to whichever calculator is open. When either calculator closes with syncing on, its
 * result is validated by the NumberEditor before it becomes Value. A failed validation goes to
 * UpdateValueWhenValidatedFailed, and caught exceptions fall back to the value held before
 * closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;
using static GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType;
    /// <summary>
    /// Implements a numeric input control. Allows users to enter numeric values with validation.
    /// </summary>
    internal class NumberView : InputComboView
    {
        /// <summary>
        /// Event key for PopupWindowOpenning
        /// </summary>
        public static readonly object PopupWindowOpenningEvent = new object();
        /// <summary>
        /// Event key for PopupWindowOpened
        /// </summary>
        public static readonly object PopupWindowOpenedEvent = new object();
        /// <summary>
        /// Event key for PopupWindowClosing
        /// </summary>
        public static readonly object PopupWindowClosingEvent = new object();
        /// <summary>
        /// Event key for PopupWindowClosed
        /// </summary>
        public static readonly object PopupWindowClosedEvent = new object();


        /// <summary>
        ///  DEFAULT_AUTO_DROPDOWN.
        /// </summary>
        public const bool DEFAULT_AUTO_DROPDOWN = false;

        /// <summary>
        /// Built on first access by PopupShortcutCollection. ProcessPopupKeyDown only asks whether
        /// a key is present, so the mapped action is not read there.
        /// </summary>
        private NumberShortCutCollection _popupShortcutCollection;
        /// <summary>
        /// Created on first read of PopupCalculator. HasPopupCalculator tests this field directly,
        /// so checking for it never creates one.
        /// </summary>
        private PopUpCalculator _popupCalculator;
        /// <summary>
        /// Created on first read of DropDownCalculator. HasDropDownCalculator tests this field
        /// without creating one.
        /// </summary>
        private DropDownCalculator _dropDownCalculator;
        /// <summary>
        /// Created, with its event handlers attached, by the NumberPopupHolder property. Dispose
        /// and IsPopuped test the field so that they never create a holder.
        /// </summary>
        private NumberPopupHolder _numberPopupHolder;
        /// <summary>
        /// Recorded in PopupDropDowDialog_Opening from the opening args (false when opening is
        /// cancelled). Read in ShowingPopupFrame to choose whether the calculator starts from the
        /// view's Value or from the calculator's own stored value.
        /// </summary>
        private bool _syncPopupData;

        #region onpopupwindow events
        /// <summary>
        ///  Occurs before the popped up calculator is opened.
        /// </summary>
        public event EventHandler<PopUpOpeningEventArgs> PopupWindowOpenning
        {
            add
            {
                // Null handlers are ignored. The remove accessor and the other three events follow
                // the same pattern, keyed by their static event objects.
                if (value != null)
                {
                    Events.AddHandler(PopupWindowOpenningEvent, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    Events.RemoveHandler(PopupWindowOpenningEvent, value);
                }
            }
        }

        /// <summary>
        /// Raises the PopupWindowOpenning event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"><see cref="PopUpOpeningEventArgs"/> that contains the event data.</param>
        protected virtual void OnPopupWindowOpenning(object sender, PopUpOpeningEventArgs e)
        {
            // The "as" cast yields null when no handler is registered under this key, so raising
            // with no subscribers does nothing.
            EventHandler<PopUpOpeningEventArgs> handler = Events[PopupWindowOpenningEvent]
                as EventHandler<PopUpOpeningEventArgs>;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        ///  Occurs after the popped up calculator opened.
        /// </summary>
        public event EventHandler PopupWindowOpened
        {
            add
            {
                if (value != null)
                {
                    Events.AddHandler(PopupWindowOpenedEvent, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    Events.RemoveHandler(PopupWindowOpenedEvent, value);
                }
            }
        }

        /// <summary>
        /// Raises the PopupWindowOpened event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnPopupWindowOpened(object sender, EventArgs e)
        {
            EventHandler handler = Events[PopupWindowOpenedEvent] as EventHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Occurs before the popped up calculator is closed.
        /// </summary>
        public event EventHandler<PopUpClosingEventArgs> PopupWindowClosing
        {
            add
            {
                if (value != null)
                {
                    Events.AddHandler(PopupWindowClosingEvent, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    Events.RemoveHandler(PopupWindowClosingEvent, value);
                }
            }
        }

        /// <summary>
        /// Raises the PopupWindowClosing event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"><see cref="PopUpClosingEventArgs"/> that contains the event data.</param>
        protected virtual void OnPopupWindowClosing(object sender, PopUpClosingEventArgs e)
        {
            EventHandler<PopUpClosingEventArgs> handler = Events[PopupWindowClosingEvent]
                as EventHandler<PopUpClosingEventArgs>;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Occurs after the popped up calculator is closed.
        /// </summary>
        public event EventHandler PopupWindowClosed
        {
            add
            {
                if (value != null)
                {
                    Events.AddHandler(PopupWindowClosedEvent, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    Events.RemoveHandler(PopupWindowClosedEvent, value);
                }
            }
        }

        /// <summary>
        /// Raises the PopupWindowClosed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnPopupWindowClosed(object sender, EventArgs e)
        {
            EventHandler handler = Events[PopupWindowClosedEvent] as EventHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Tests the field rather than the property so that disposing does not create a holder
            // just to unhook it. The handlers removed here are the ones attached in the
            // NumberPopupHolder getter.
            if (disposing && _numberPopupHolder != null)
            {
                _numberPopupHolder.Opening -= new CancelEventHandler(PopupDropDowDialog_Opening);
                _numberPopupHolder.Opened -= new EventHandler(PopupDropDowDialog_Opened);
                _numberPopupHolder.Closing -= new CancelEventHandler(PopupDropDowDialog_Closing);
                _numberPopupHolder.Closed -= new EventHandler(PopupDropDowDialog_Closed);
                _numberPopupHolder.ShowingFrame -= new EventHandler(ShowingPopupFrame);
                _numberPopupHolder.GetFrameCursor -= new NumberPopupHolder.GetFrameCursorDelegate(NumberPopupHolder_GetFrameCursor);
                _numberPopupHolder.Dispose();
            }
            base.Dispose(disposing);
        }

        private ArithmeticView ArithmeticView
        {
            get
            {
                // Goes through PopupCalculator, which creates the calculator if needed.
                // GetArithmeticView may return null before CreateArithmeticView has run, which is
                // why ShowPopupCalculator checks for null.
                ArithmeticView view = PopupCalculator.GetArithmeticView();

                return view;
            }
        }

        private NumberPopupHolder NumberPopupHolder
        {
            get
            {
                if (_numberPopupHolder == null)
                {
                    // The holder is constructed with this view as its argument, and the handlers
                    // below are attached once, at creation.
                    _numberPopupHolder = new NumberPopupHolder(this);

                    _numberPopupHolder.Opening += new CancelEventHandler(PopupDropDowDialog_Opening);
                    _numberPopupHolder.Opened += new EventHandler(PopupDropDowDialog_Opened);
                    _numberPopupHolder.Closing += new CancelEventHandler(PopupDropDowDialog_Closing);
                    _numberPopupHolder.Closed += new EventHandler(PopupDropDowDialog_Closed);
                    // Answers each query with the current ArithmeticView, read again every time
                    // rather than captured.
                    _numberPopupHolder.QueryNotifiedTargetElement += m => ArithmeticView;
                    _numberPopupHolder.GetFrameCursor += NumberPopupHolder_GetFrameCursor;
                    _numberPopupHolder.ShowingFrame += ShowingPopupFrame;
                }

                return _numberPopupHolder;
            }
        }

        private NumberEditor NumberEditor
        {
            get
            {
                return InnerEditor as NumberEditor;
            }
        }

        private NumberShortCutCollection PopupShortcutCollection
        {
            get
            {
                if (_popupShortcutCollection == null)
                {
                    // Each of the four entries pairs Ctrl with a numeric-keypad operator key.
                    _popupShortcutCollection = new NumberShortCutCollection();

                    _popupShortcutCollection.Add(Keys.Add | Keys.Control, KeyActions.PopUp);

                    _popupShortcutCollection.Add(Keys.Subtract | Keys.Control, KeyActions.PopUp);

                    _popupShortcutCollection.Add(Keys.Multiply | Keys.Control, KeyActions.PopUp);
                    _popupShortcutCollection.Add(Keys.Divide | Keys.Control, KeyActions.PopUp);
                }

                return _popupShortcutCollection;
            }
        }

        private DropDownCalculatorView DropDownCalculatorView
        {
            get
            {
                // Reading this property creates the DropDownCalculator if it does not yet exist.
                var numberDropDownDialog = DropDownCalculator.GetBorderedDropDownCalculatorView();
                var view = numberDropDownDialog.DropDownCalculatorView;

                return view;
            }
        }

        internal bool HasDropDownCalculator
        {
            get
            {
                return _dropDownCalculator != null;
            }
        }

        internal bool HasPopupCalculator
        {
            get
            {
                return _popupCalculator != null;
            }
        }

        /// <summary>
        /// Gets the popup calculator of this <see cref="NumberView"/>.
        /// </summary>
        public PopUpCalculator PopupCalculator
        {
            get
            {
                if (_popupCalculator == null)
                {
                    _popupCalculator = new PopUpCalculator(this);
                }

                return _popupCalculator;
            }
        }

        /// <summary>
        /// Gets the drop down calculator of this <see cref="NumberView"/>.
        /// </summary>
        public DropDownCalculator DropDownCalculator
        {
            get
            {
                if (_dropDownCalculator == null)
                {
                    _dropDownCalculator = new DropDownCalculator(this);
                }

                return _dropDownCalculator;
            }
        }

        /// <summary>
        /// Gets/Sets the text of the <see cref="NumberView"/>.
        /// </summary>
        public override string Text
        {
            get
            {
                // Text and Value pass straight through to the inner editor, and this view stores
                // neither.
                return NumberEditor.Text;
            }
            set
            {
                this.NumberEditor.Text = value;
            }
        }

        /// <summary>
        /// Get/Set the value of the <see cref="NumberView"/>.
        /// </summary>
        public decimal? Value
        {
            get
            {
                return NumberEditor.Value;
            }
            set
            {
                this.NumberEditor.Value = value;
            }
        }

        /// <summary>
        /// Gets the fields editor of this <see cref="NumberView"/>.
        /// </summary>
        public NumberEditor Editor
        {
            get
            {
                return InnerEditor as NumberEditor;
            }
        }

        /// <summary>
        /// Obsoleted. Use PoppedUp property instead.
        /// </summary>
        public bool IsPopuped
        {
            get
            {
                bool isPopuped = false;

                // A holder that was never created counts as not popped up, so this read does not
                // create one.
                if (_numberPopupHolder != null && _numberPopupHolder.IsPoppedUp)
                {
                    isPopuped = true;
                }

                return isPopuped;
            }
        }

        /// <summary>
        /// Gets/Sets whether to display the popped up calculator.
        /// </summary>
        public bool PoppedUp
        {
            get
            {
                return IsPopuped;
            }
            set
            {
                // Setting true only asks ShowPopupCalculator to open the popup, and it may
                // decline. PoppedUp can therefore still read false right after it is set to true.
                if (value)
                {
                    ShowPopupCalculator();
                }
                else
                {
                    HidePopCalculator();
                }
            }
        }

        /// <inheritdoc/>
        internal override void ProcessControlLeaveEvent()
        {
            base.ProcessControlLeaveEvent();

            // When focus leaves the control, an open popup calculator is closed.
            if (IsPopuped)
            {
                HidePopCalculator();
            }
        }

        /// <inheritdoc/>
        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            return new NumberEditor();
        }

        /// <inheritdoc/>
        protected override IElement CreateDropDownElement()
        {
            IElement element = this.DropDownCalculator.CreateDropDownCalculatorView();
            return element;
        }

        /// <inheritdoc/>
        protected override InputComboContainer.DropDownDialog CreateDropDownDialog()
        {
            // SyncDataBeforeShowFrame and OnDropDownClosing cast Holder to NumberDropDownDialog,
            // so the two must agree on this type.
            return new NumberDropDownDialog(this);
        }

        /// <inheritdoc/>
        protected override void SyncDataBeforeShowFrame(bool needSyncData)
        {
            // Runs before the drop-down frame is shown. The OKClick, TextChanged and
            // GetFrameCursor handlers attached here are detached in OnDropDownClosing, and the two
            // must stay paired so that handlers do not pile up across openings.
            base.SyncDataBeforeShowFrame(needSyncData);

            DropDownCalculatorView dropDownCalculatorView = DropDownCalculatorView;
            //Gets or sets whether the calculator is an exception status. 
            if (dropDownCalculatorView.IsExceptionStatus)
            {
                DropDownCalculatorView.Clear();
            }
            dropDownCalculatorView.Font = this.DropDownCalculator.Font;

            //Occurs when the "=" key is pressed.
            dropDownCalculatorView.OKClick += new EventHandler(DropDownCalculatorView_OKClick);
            dropDownCalculatorView.TextChanged += new EventHandler(DropDownCalculatorView_TextChanged);

            Holder.QueryNotifiedTargetElement += dem => dropDownCalculatorView;
            (Holder as NumberDropDownDialog).GetFrameCursor += new NumberDropDownDialog.GetFrameCursorDelegate(NumberView_GetFrameCursor);

            // The current Value is copied into the calculator engine as text. A null Value gives
            // an empty string. Any exception from the engine is swallowed, so the drop-down still
            // opens with its earlier text.
            if (needSyncData)
            {
                try
                {
                    dropDownCalculatorView.CalculatorEngine.Text = this.Value.ToString();
                }
                catch
                {
                }
            }
            // When the calculator hides its own output, its text is shown in the editor's output
            // panel and the caret face is cleared. DropDownCalculatorView_TextChanged keeps that
            // text current, and OnDropDownClosing hides it again.
            if (!DropDownCalculatorView.ShowOutput)
            {
                this.Editor.DisplayFieldsPanel.ShowOutputText(DropDownCalculatorView.Text);
                this.Container.Caret.Face = null;
            }
        }

        /// <inheritdoc/>
        protected override object GetSyncDataWhenClosingDropDownWindow()
        {
            object syncValueDropDownWindow = null;

            try
            {
                // Reading the calculator's Value can throw. In that case null is returned as the
                // sync data.
                syncValueDropDownWindow = DropDownCalculatorView.Value;
            }
            catch
            {
            }

            return syncValueDropDownWindow;
        }

        /// <inheritdoc/>
        protected override void OnDropDownClosing(DropDownClosingEventArgs e)
        {
            base.OnDropDownClosing(e);

            // First detaches the handlers added in SyncDataBeforeShowFrame. Then, if syncing and
            // the editor is writable, merges the calculator's value into Value.
            DropDownCalculatorView dropDownCalculatorView = DropDownCalculatorView;
            dropDownCalculatorView.ResetAllButtons();
            dropDownCalculatorView.OKClick -= new EventHandler(DropDownCalculatorView_OKClick);
            dropDownCalculatorView.TextChanged -= new EventHandler(DropDownCalculatorView_TextChanged);
            (Holder as NumberDropDownDialog).GetFrameCursor -= new NumberDropDownDialog.GetFrameCursorDelegate(NumberView_GetFrameCursor);

            if (e.SyncData && !this.NumberEditor.ReadOnly)
            {
                decimal? originalValue = this.Value;

                try
                {
                    // Throws InvalidCastException for a value that cannot be converted, which the
                    // handler below catches.
                    decimal? syncValue = GetSyncValue(e.Value);

                    // Flag12 is set on the editor before the compare-and-write below and cleared
                    // after it.
                    this.NumberEditor.Attributes[FlagSet.Flags.Flag12] = true;

                    // Nothing is written when both values are null. Otherwise a write is attempted
                    // when one side is null, when they differ, or when the current value is zero.
                    // For example, 5 and 5 skips the write, 0 and 0 still validates and writes,
                    // and null and 3 validates 3.
                    if (this.Value.HasValue || syncValue.HasValue)
                    {
                        if (!this.Value.HasValue || !syncValue.HasValue || this.Value.Value != syncValue.Value || this.Value.Value == decimal.Zero)
                        {
                            OperationResult result = this.NumberEditor.ValidateValue(syncValue, false, false);

                            if (result == OperationResult.Success)
                            {
                                this.Value = syncValue;
                            }
                            else
                            {
                                this.NumberEditor.UpdateValueWhenValidatedFailed(syncValue, false);
                            }
                        }
                    }

                    this.NumberEditor.Attributes[FlagSet.Flags.Flag12] = false;
                }
                catch (ArgumentException)
                {
                    // Restores the value held before closing: it is written if it passes
                    // validation, and otherwise goes through the editor's failed-validation
                    // update.
                    OperationResult result = this.NumberEditor.ValidateValue(originalValue, false, false);

                    if (result == OperationResult.Success)
                    {
                        this.Value = originalValue;
                    }
                    else
                    {
                        this.NumberEditor.UpdateValueWhenValidatedFailed(originalValue, false);
                    }
                }
                catch (InvalidCastException)
                {
                    // A cast failure restores the earlier value directly, without validating it.
                    this.Value = originalValue;
                }
            }

            // Undoes the output-text display set up in SyncDataBeforeShowFrame. The fields panel
            // is hidden only when it is showing and the editor has focus, then the caret is
            // refreshed.
            if (!DropDownCalculatorView.ShowOutput)
            {
                this.Editor.DisplayFieldsPanel.HideOutputText();

                if (this.Editor.DisplayFieldsPanel.IsShow && this.Editor.ContainsFocus)
                {
                    this.Editor.DisplayFieldsPanel.Hide();
                }
                this.Editor.UpdateCaret();
            }

            DropDownCalculatorView.ResetAllButtons();
        }

        private Decimal? GetSyncValue(object originalSyncValue)
        {
            // Converts using the current culture, so a boxed double 12.5 becomes 12.5m.
            // Convert.ToDecimal returns 0 for null.
            Decimal? syncValue =
                Convert.ToDecimal(originalSyncValue, CultureInfo.CurrentCulture);

            if (originalSyncValue != null && !syncValue.HasValue)
            {
                throw new InvalidCastException();
            }

            return syncValue;
        }

        /// <inheritdoc/>
        protected override Size GetDropDownPreferredSize()
        {
            // Sizes a throwaway bordered view that the DropDownCalculator fills with its settings,
            // so measuring does not touch the live drop-down view.
            BorderedDropDownCalculatorView borderedDDCalculatorView = new BorderedDropDownCalculatorView();
            DropDownCalculator.SyncDataForCalculatingPreferredSize(borderedDDCalculatorView);
            return borderedDDCalculatorView.PreferredSize;
        }

        /// <summary>
        /// Drop the popup calculator.
        /// </summary>
        public void ShowPopupCalculator()
        {
            ControlBase flagBase = Container as ControlBase;
            bool containerVisible = flagBase.Visible;

            // Opens only when pop-up is allowed, this view and its container are enabled and
            // visible, and no popup is already open. Otherwise the call silently does nothing.
            if (PopupCalculator.AllowPopUp && Enabled && containerVisible && Visible && !this.NumberPopupHolder.IsPoppedUp)
            {
                ArithmeticView ariView = PopupCalculator.GetArithmeticView();
                if (ariView == null)
                {
                    ariView = PopupCalculator.CreateArithmeticView();
                }

                // Font, size and starting value of the arithmetic view are set in
                // ShowingPopupFrame, which the holder's ShowingFrame event calls.
                NumberPopupHolder.Popup(ariView);
            }
        }

        /// <summary>
        /// Close the popup calculator.
        /// </summary>
        public void HidePopCalculator()
        {
            if (NumberPopupHolder.IsPoppedUp)
            {
                NumberPopupHolder.Hide();
            }
        }

        private void ProcessEnterKeyCloseForPopup()
        {
            // Evaluates any pending operation before hiding, so the result read in
            // PopupDropDowDialog_Closing includes the last entry. For example, "7*3" followed by
            // Enter yields 21.
            ArithmeticView.DoOperationDirectly("=");

            NumberPopupHolder.Hide(true);
        }

        /// <inheritdoc/>
        protected override void SpinButtonDefaultBehavior_SpinUp(object sender, EventArgs e)
        {
            // The editor spins only when spinning is allowed, but the base behaviour runs in
            // either case.
            if (NumberEditor.Spin.AllowSpin)
            {
                NumberEditor.DoSpinUp();
            }

            base.SpinButtonDefaultBehavior_SpinUp(sender, e);
        }

        /// <inheritdoc/>
        protected override void SpinButtonDefaultBehavior_SpinDown(object sender, EventArgs e)
        {
            if (NumberEditor.Spin.AllowSpin)
            {
                NumberEditor.DoSpinDown();
            }

            base.SpinButtonDefaultBehavior_SpinDown(sender, e);
        }

        /// <inheritdoc/>
        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            if (context.Handled)
            {
                return;
            }

            // Popup shortcuts and popup key routing apply only while the drop-down calculator is
            // closed.
            if (!context.Handled && !IsDropped)
            {
                ProcessPopupKeyDown(e, context);
            }

            base.OnPreviewKeyDown(e, context);

            // While the drop-down is open, any key the base left unhandled is forwarded to the
            // drop-down holder and marked handled.
            if (IsDropped && !context.Handled)
            {
                Holder.Notify(KeyboardDevice.KeyDownMessage, e, true);
                context.Handled = true;
            }
        }

        /// <inheritdoc/>
        protected override bool ProcessMouseWheelWhenNotDropped(MouseEventArgs e)
        {
            // Reports true only while the popup calculator is shown.
            return IsPopuped;
        }

        /// <inheritdoc/>
        protected override void OnPreviewKeyPress(KeyPressEventArgs e, ElementMessageContext context)
        {
            if (context.Handled)
            {
                return;
            }

            // While either calculator is open, character keys are marked handled before the base
            // sees them.
            if (IsPopuped || IsDropped)
            {
                context.Handled = true;
            }

            base.OnPreviewKeyPress(e, context);
        }

        /// <inheritdoc/>
        protected override void OnPreviewKeyUp(KeyEventArgs e, ElementMessageContext context)
        {
            if (context.Handled)
            {
                return;
            }

            if (IsDropped)
            {
                // Key-up messages follow key-down ones to the drop-down holder while it is open.
                Holder.Notify(KeyboardDevice.KeyUpMessage, e, true);
                context.Handled = true;
            }

            base.OnPreviewKeyUp(e, context);
        }

        /// <summary>
        /// Process the PopupCalculator key events.
        /// </summary>
        /// <param name="e"><see cref="KeyEventArgs"/> that contains the event data.</param>
        /// <param name="context"><see cref="ElementMessageContext"/> that contains the event data.</param>
        protected void ProcessPopupKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            Keys keyData = e.KeyData;

            // For example, Ctrl+Multiply with the popup closed opens the popup and sends Multiply
            // (Ctrl removed) as the calculator's first key. The key is marked handled even if
            // ShowPopupCalculator declined to open.
            if (PopupShortcutCollection.ContainsKey(keyData) && !NumberPopupHolder.IsPoppedUp)
            {
                ShowPopupCalculator();
                // Removes only the Control bit, so Control|Divide becomes Divide.
                Keys newKey = (e.KeyData & ~Keys.Control);
                KeyEventArgs arg = new KeyEventArgs(newKey);
                NumberPopupHolder.Notify(KeyboardDevice.KeyDownMessage, arg, true);
                context.Handled = true;
            }
            else if (NumberPopupHolder.IsPoppedUp)
            {
                // The whole KeyData is compared, so Shift+Enter does not match here. It falls
                // through and is forwarded to the popup.
                if (keyData == Keys.Enter)
                {
                    ProcessEnterKeyCloseForPopup();
                    context.Handled = true;
                }
                else if (keyData == Keys.Escape)
                {
                    HidePopCalculator();
                    context.Handled = true;
                }
                else
                {
                    NumberPopupHolder.Notify(KeyboardDevice.KeyDownMessage, e, true);

                    context.Handled = true;
                }
            }
        }

        /// <inheritdoc/>
        public override bool NonclientHitTestInDropDown(FrameElementContainer frame, Point point)
        {
            // A null frame counts as non-client. Otherwise a point is non-client if the base says
            // so, or if it hits nothing or hits a border, scroll bar part or symbol button.
            if (frame == null)
            {
                return true;
            }


            bool result = base.NonclientHitTestInDropDown(frame, point);
            if (result)
            {
                return true;
            }

            result = IsNoneClientTypes(HitTest(frame, point));
            if (result)
            {
                return true;
            }

            return false;
        }

        private bool IsNoneClientTypes(IElement hitElement)
        {
            return hitElement == null ||
            hitElement is ControlBorder ||
            hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar ||
            hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarGripper ||
            hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar.ArrowButton ||
            hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.SymbolButton;

        }

        /// <summary>
        /// Handles the Opened event of the PopupHolder object.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void PopupDropDowDialog_Opened(object sender, EventArgs e)
        {
            OnPopupWindowOpened(sender, e);
        }

        /// <summary>
        /// Handles the Opening event of the PopupHolder object.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e"><see cref="System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
        protected virtual void PopupDropDowDialog_Opening(object sender, CancelEventArgs e)
        {
            // Raises PopupWindowOpenning with this view as sender and copies the handler's Cancel
            // onto the holder's args.
            PopUpOpeningEventArgs args = new PopUpOpeningEventArgs(true);
            OnPopupWindowOpenning(this, args);

            // The recorded sync flag also treats the popup as cancelled when the holder cannot pop
            // up or pop-up is disallowed. Those two conditions do not change e.Cancel.
            bool dropDowWindowCanel = !NumberPopupHolder.CanPerformPopup || args.Cancel;

            e.Cancel = args.Cancel;

            if (!PopupCalculator.AllowPopUp)
            {
                dropDowWindowCanel = true;
            }

            if (!dropDowWindowCanel)
            {
                _syncPopupData = args.SyncData;
            }
            else
            {
                _syncPopupData = false;
            }
        }

        private void ShowingPopupFrame(object sender, EventArgs e)
        {
            // Repeats the checks made in Opening, so the setup below runs only for a popup that
            // will actually show.
            bool dropDowWindowCanel = !NumberPopupHolder.CanPerformPopup;

            if (!PopupCalculator.AllowPopUp)
            {
                dropDowWindowCanel = true;
            }

            if (!dropDowWindowCanel)
            {
                // Cancels any IME composition in progress so that it does not carry into the
                // calculator.
                CancelIMEInput();

                // Detached again in PopupDropDowDialog_Closing.
                ArithmeticView.SizeChanged += new EventHandler(ArithmeticView_SizeChanged);
                ArithmeticView.Font = PopupCalculator.Font;
                NumberPopupHolder.Align = PopupCalculator.Align;
                ArithmeticView.Width = PopupCalculator.Width;
                // Font and width are applied before PreferredSize is read, so the holder is sized
                // to match them.
                NumberPopupHolder.Size = ArithmeticView.PreferredSize;

                // When syncing, the calculator starts from the current Value, or from
                // InitialOperation(null) if Value is null. Otherwise it resumes from the value
                // stored in PopupCalculator at the last close.
                if (_syncPopupData)
                {
                    if (this.Value != null)
                    {
                        ArithmeticView.InitialValue = this.Value.Value;
                    }
                    else
                    {
                        ArithmeticView.InitialOperation(null);
                    }
                }
                else
                {
                    ArithmeticView.InitialValue = PopupCalculator.Value;
                }
            }
        }

        private void CancelIMEInput()
        {
            // Only a WindowsImeDevice that has a live Ime is cancelled. Any other IME is left
            // alone.
            WindowsImeDevice ime = this.Container.Ime as WindowsImeDevice;

            if (ime != null && ime.Ime != null)
            {
                ime.Ime.CompositionWindow.Cancel();
            }
        }

        /// <summary>
        /// Handles the Closing event of the PopupHolder object.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e"><see cref="System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
        protected virtual void PopupDropDowDialog_Closing(object sender, CancelEventArgs e)
        {
            // The args carry the holder's sync flag and the current arithmetic result, and
            // PopupWindowClosing handlers may change SyncData before it is read.
            PopUpClosingEventArgs args = new PopUpClosingEventArgs(NumberPopupHolder.IsSyncDataWhenColsePopup
                                                , ArithmeticView.Value);

            OnPopupWindowClosing(this, args);

            if (args.SyncData && !this.Editor.ReadOnly)
            {

                // Finishes any pending calculation before Value is read.
                ArithmeticView.Processor.PerformCalculate();

                decimal? originalValue = this.Value;

                try
                {
                    decimal result = ArithmeticView.Value;

                    // Both branches validate and write the same way, but only a changed or first
                    // value sets Flag12. For example, with Value 10 and a result of 10, the else
                    // branch revalidates 10 without the flag.
                    if (originalValue == null || result != originalValue.Value)
                    {
                        this.Editor.Attributes[FlagSet.Flags.Flag12] = true;

                        OperationResult validateResult = NumberEditor.ValidateValue(result, false, false);

                        if (validateResult == OperationResult.Success)
                        {
                            // On success both the editor and the calculator hold the result.
                            this.Value = this.PopupCalculator.Value = result;
                        }
                        else
                        {
                            this.NumberEditor.UpdateValueWhenValidatedFailed(result, false);
                            // After a failed validation, the calculator mirrors whatever value the
                            // editor ended up with, or is reset when the editor has none.
                            if (Value != null)
                            {
                                this.PopupCalculator.Value = this.Value.Value;
                            }
                            else
                            {
                                this.PopupCalculator.ResetValue();
                            }
                        }

                        this.Editor.Attributes[FlagSet.Flags.Flag12] = false;
                    }
                    else
                    {
                        OperationResult validateResult = NumberEditor.ValidateValue(result, false, false);

                        if (validateResult == OperationResult.Success)
                        {
                            this.Value = this.PopupCalculator.Value = result;
                        }
                        else
                        {
                            this.NumberEditor.UpdateValueWhenValidatedFailed(result, false);
                            if (this.Value != null)
                            {
                                this.PopupCalculator.Value = Value.Value;
                            }
                            else
                            {
                                this.PopupCalculator.ResetValue();
                            }
                        }
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    OperationResult validateResult = NumberEditor.ValidateValue(originalValue, false, false);

                    if (validateResult == OperationResult.Success)
                    {
                        this.Value = originalValue;
                    }
                    else
                    {
                        this.NumberEditor.UpdateValueWhenValidatedFailed(originalValue, false);
                    }

                    this.PopupCalculator.ResetValue();
                }
                catch (ArgumentException)
                {
                    OperationResult validateResult = NumberEditor.ValidateValue(originalValue, false, false);

                    if (validateResult == OperationResult.Success)
                    {
                        this.Value = originalValue;
                    }
                    else
                    {
                        this.NumberEditor.UpdateValueWhenValidatedFailed(originalValue, false);
                    }

                    this.PopupCalculator.ResetValue();
                }
                catch (InvalidCastException)
                {
                    OperationResult validateResult = NumberEditor.ValidateValue(originalValue, false, false);

                    if (validateResult == OperationResult.Success)
                    {
                        this.Value = originalValue;
                    }
                    else
                    {
                        this.NumberEditor.UpdateValueWhenValidatedFailed(originalValue, false);
                    }
                    this.PopupCalculator.ResetValue();
                }
            }
            else
            {
                // Without syncing, the calculator keeps its result so that the next non-synced
                // opening resumes from it.
                this.PopupCalculator.Value = ArithmeticView.Value;
            }

            ArithmeticView.SizeChanged -= new EventHandler(ArithmeticView_SizeChanged);
        }

        /// <summary>
        /// Handles the Closed event of the PopupHolder object.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void PopupDropDowDialog_Closed(object sender, EventArgs e)
        {
            // Redraws first, then raises PopupWindowClosed, and clears the processor's cached data
            // only after the handlers have run.
            Refresh(true);

            OnPopupWindowClosed(sender, e);

            ArithmeticView.Processor.ResetCachedData();
        }

        /// <summary>
        /// Handles the SizeChanged the event of the PopupHolder object. 
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void ArithmeticView_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the holder sized to the arithmetic view, but only while the popup is shown.
            if (this.NumberPopupHolder.IsPoppedUp)
            {
                NumberPopupHolder.Size = ArithmeticView.Size;
            }
        }

        /// <summary>
        /// Handles the OKClick event of the DropDownCalculatorView object. 
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void DropDownCalculatorView_OKClick(object sender, EventArgs e)
        {
            // The calculator's "=" / OK action closes the drop-down through the base
            // PerformCloseUp.
            PerformCloseUp(true);
        }

        private void DropDownCalculatorView_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the calculator text into the editor's output panel only while the drop-down
            // is open and the calculator hides its own output.
            if (IsDropped && !this.DropDownCalculator.ShowOutput)
            {
                this.Editor.DisplayFieldsPanel.ShowOutputText(this.DropDownCalculatorView.Text);
            }
        }

        private Cursor NumberPopupHolder_GetFrameCursor()
        {
            // Supplies the cursor for the popup frame. NumberView_GetFrameCursor does the same for
            // the drop-down frame.
            return PopupCalculator.Cursor;
        }

        private Cursor NumberView_GetFrameCursor()
        {
            return DropDownCalculator.Cursor;
        }
    }
}
