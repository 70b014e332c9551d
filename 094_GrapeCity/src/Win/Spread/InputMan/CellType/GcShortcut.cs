/*
 * Routes keystrokes caught by a keyboard hook shared on the thread to per-control shortcut
 * actions. Each GcShortcut subscribes OnKeyDown to that hook. Each key first raises
 * ShortcutKeyDown if it is listed in ShortcutKeys. It then runs the action bound to that key for
 * the registered control that counts as focused and, with TriggerAll, the matching actions of the
 * other registered controls. Before any action runs, CanExcuteAction may refuse it by name while
 * the target's drop-down or popup is open, then raises ActionExecuting so handlers can change that
 * verdict. ActionExecutingEventArgs carries the target, action name, key and the verdict to those
 * handlers.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Security;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows.Forms;
	using FarPoint.Win.Spread.CellType;
    using GrapeCity.Win.Core;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    using GrapeCity.Win.Views;

    /// <summary>
    /// Provides keyboard handling for a control or collection of controls.
    /// </summary>
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcShortcutDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [DefaultEvent("ShortcutKeyDown")]
    [DefaultProperty("ShortcutKeys")]
    [ToolboxBitmap(typeof(GcShortcut), "GcShortcut.png")]
    [ProvideProperty("Shortcuts", typeof(Control))]
    [SRDescription("ToolboxItemDescription.GcShortcut")]
    internal class GcShortcut : System.ComponentModel.Component, IExtenderProvider {

        /// <summary>
        /// Maps a type to the names of shortcut actions refused while
        /// NeedCheckActionWithinBlacklist reports the target dropped down or popped up; the static
        /// constructor fills it and later code only reads it.
        /// </summary>
        private static Dictionary<Type, List<String>> ProhibitmethodBlacklist = new Dictionary<Type, List<string>>();

        /// <summary>
        /// Builds one name list per editor type plus one for GcShortcut itself. IsMethodInBacklist
        /// checks the GcShortcut list against every target, so NextControl and PreviousControl are
        /// refused for any target whose drop-down is open.
        /// </summary>
        static GcShortcut() {
            List<String> GcShortcutMethod = new List<string>();
            GcShortcutMethod.Add("NextControl");
            GcShortcutMethod.Add("PreviousControl");

            List<String> GcNumberMethod = new List<string>();
            GcNumberMethod.Add("ApplyRecommendedValue");
            GcNumberMethod.Add("Clear");
            GcNumberMethod.Add("ClearUndo");
            GcNumberMethod.Add("Copy");
            GcNumberMethod.Add("Cut");
            GcNumberMethod.Add("DeselectAll");
            GcNumberMethod.Add("Paste");
            GcNumberMethod.Add("SelectAll");
            GcNumberMethod.Add("SetZero");
            GcNumberMethod.Add("ShortcutClear");
            GcNumberMethod.Add("SwitchSign");
            GcNumberMethod.Add("ThreeZero");
            GcNumberMethod.Add("Undo");

            List<String> GcDateTimeMethod = new List<string>();
            GcDateTimeMethod.Add("ApplyRecommendedValue");
            GcDateTimeMethod.Add("Clear");
            GcDateTimeMethod.Add("ClearUndo");
            GcDateTimeMethod.Add("Copy");
            GcDateTimeMethod.Add("Cut");
            GcDateTimeMethod.Add("DeselectAll");
            GcDateTimeMethod.Add("NextField");
            GcDateTimeMethod.Add("NextFieldThenControl");
            GcDateTimeMethod.Add("Paste");
            GcDateTimeMethod.Add("PreviousField");
            GcDateTimeMethod.Add("PreviousFieldThenControl");
            GcDateTimeMethod.Add("SelectAll");
            GcDateTimeMethod.Add("SetNow");
            GcDateTimeMethod.Add("ShortcutClear");
            GcDateTimeMethod.Add("Undo");

            List<String> GcComboBoxMethod = new List<string>();
            GcComboBoxMethod.Add("ApplyRecommendedValue");
            GcComboBoxMethod.Add("Clear");
            GcComboBoxMethod.Add("ClearUndo");
            GcComboBoxMethod.Add("Copy");
            GcComboBoxMethod.Add("Cut");
            GcComboBoxMethod.Add("DeselectAll");
            GcComboBoxMethod.Add("Paste");
            GcComboBoxMethod.Add("SelectAll");
            GcComboBoxMethod.Add("ShortcutClear");
            GcComboBoxMethod.Add("Undo");

            List<String> GcMaskedComboBoxMethod = new List<string>();
            GcMaskedComboBoxMethod.Add("ApplyRecommendedValue");
            GcMaskedComboBoxMethod.Add("Clear");
            GcMaskedComboBoxMethod.Add("ClearUndo");
            GcMaskedComboBoxMethod.Add("Copy");
            GcMaskedComboBoxMethod.Add("Cut");
            GcMaskedComboBoxMethod.Add("DeselectAll");
            GcMaskedComboBoxMethod.Add("Paste");
            GcMaskedComboBoxMethod.Add("SelectAll");
            GcMaskedComboBoxMethod.Add("ShortcutClear");
            GcMaskedComboBoxMethod.Add("Undo");

            List<String> GcTextBoxMethod = new List<string>();
            GcTextBoxMethod.Add("ApplyRecommendedValue");
            GcTextBoxMethod.Add("Clear");
            GcTextBoxMethod.Add("ClearUndo");
            GcTextBoxMethod.Add("Copy");
            GcTextBoxMethod.Add("Cut");
            GcTextBoxMethod.Add("DeselectAll");
            GcTextBoxMethod.Add("Paste");
            GcTextBoxMethod.Add("ScrollToCaret");
            GcTextBoxMethod.Add("SelectAll");
            GcTextBoxMethod.Add("ShortcutClear");
            GcTextBoxMethod.Add("Undo");
            GcTextBoxMethod.Add("InputNewLine");

            // IsMethodInBacklist tests these keys with IsAssignableFrom, so a subclass of one of
            // these controls is judged by the list of the first key it matches.
            ProhibitmethodBlacklist.Add(typeof(GcShortcut), GcShortcutMethod);
            ProhibitmethodBlacklist.Add(typeof(GcNumber), GcNumberMethod);
            ProhibitmethodBlacklist.Add(typeof(GcDateTime), GcDateTimeMethod);
            ProhibitmethodBlacklist.Add(typeof(GcComboBox), GcComboBoxMethod);
            ProhibitmethodBlacklist.Add(typeof(GcMaskedComboBox), GcMaskedComboBoxMethod);
            ProhibitmethodBlacklist.Add(typeof(GcTextBox), GcTextBoxMethod);

        }

        /// <summary>
        /// Cache of the thread's shared hook, resolved lazily by the KeyboardHook property and
        /// cleared in Dispose.
        /// </summary>
        private KeyboardHook _keyboardHook;

        /// <summary>
        /// One ShortcutCollection per registered control, indexed by Keys and yielding a delegate
        /// whose Method.Name is the action name; its keys drive both passes of OnKeyDown.
        /// </summary>
        private Dictionary<Control, ShortcutCollection> _settings = new Dictionary<Control, ShortcutCollection>();

        /// <summary>
        /// When true, OnKeyDown marks the key handled only if a focused registered control matched
        /// and at least one action ran.
        /// </summary>
        private bool _blockKeyMessage = true;

        /// <summary>
        /// Keys that raise ShortcutKeyDown before any control lookup; a handler that sets Handled
        /// ends all further processing of that key.
        /// </summary>
        private List<Keys> _shortcutKeys = new ShortcutKeysCollection();

        /// <summary>
        /// When true, OnKeyDown also runs matching actions on registered controls other than the
        /// focused one.
        /// </summary>
        private bool _triggerAll = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.Win.Spread.InputMan.CellType.GcShortcut"/> class.
        /// </summary>
        public GcShortcut() {
            // Reading the KeyboardHook property here creates and installs the thread's hook on
            // first use.
            Initialize();
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        private void Initialize() {
			// The same instance method is removed again in Dispose, which detaches this component
			// from the shared hook.
			KeyboardHook.KeyDown += new KeyEventHandler(OnKeyDown);
        }

        /// <summary>
		/// dummy constructor to prevent user from creating instances.
        /// </summary>
        /// <param name="dummy1"></param>
        /// <param name="dummy2"></param>
        internal GcShortcut(object dummy1, object dummy2) {
            // The calling assembly must pass CodeAccessAuthorization, otherwise
            // AuthenticationException is thrown before the hook subscription happens.
            if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
                throw new System.Security.Authentication.AuthenticationException();

			Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.Win.Spread.InputMan.CellType.GcShortcut"/> class with the specified IContainer.
        /// </summary>
        /// <param name="container">The IContainer which will contain the GcShortcut instance.</param>
        public GcShortcut(System.ComponentModel.IContainer container) : this() {
            // A null container is allowed; the component is then simply not added to one.
            if (container != null)
                container.Add(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the GcShortcut and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // The shortcut map is cleared only on an explicit Dispose, not from a finalizer
                // path.
                _settings.Clear();
            }
            // Removal succeeds because a new delegate to the same method on the same instance
            // compares equal to the one added.
            KeyboardHook.KeyDown -= new KeyEventHandler(OnKeyDown);
            // The shared hook is uninstalled only when no KeyDown or KeyUp targets remain, so
            // other subscribers on the thread keep receiving keys.
            if (KeyboardHook.Installed &&
                KeyboardHook.KeyDownTargetList.Count == 0 &&
                KeyboardHook.KeyUpTargetList.Count == 0) {
                KeyboardHook.Uninstall();
            }
            // Only the cached reference is dropped; the hook object stays in the thread data slot,
            // and the property reinstalls it if it is read again after Uninstall.
            _keyboardHook = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets Shortcut key. 
        /// </summary>
        [SRCategory("Category.Data")]
        [SRDescription("Shortcut.ShortcutKeys")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ShortcutKeysCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        [MergableProperty(false)]
        public List<Keys> ShortcutKeys {
            // Read-only reference to a live list that is edited in place;
            // ShouldSerializeShortcutKeys and ResetShortcutKeys act on the same list.
            get { return _shortcutKeys; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to block a key message.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("Shortcut.BlockKeyMessage")]
        [DefaultValue(true)]
        public bool BlockKeyMessage {
            get { return _blockKeyMessage; }
            set { _blockKeyMessage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to trigger all shortcut.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("Shortcut.TriggerAll")]
        [DefaultValue(false)]
        public bool TriggerAll {
            get { return _triggerAll; }
            set { _triggerAll = value; }
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made through it affect OnKeyDown
        /// directly.
        /// </summary>
        internal Dictionary<Control, ShortcutCollection> ControlShortcuts {
            get { return _settings; }
        }

        /// <summary>
        /// One hook per thread. The first read on a thread creates and installs a hook and stores
        /// it in the named data slot. Later instances on that thread reuse the stored hook and
        /// reinstall it if it was uninstalled.
        /// </summary>
        private KeyboardHook KeyboardHook {
            [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
            get {
                if (_keyboardHook == null) {
                    LocalDataStoreSlot lds = Thread.GetNamedDataSlot(KeyboardHook.DataSlotName);
                    _keyboardHook = Thread.GetData(lds) as KeyboardHook;
                    if (_keyboardHook == null) {
                        _keyboardHook = new KeyboardHook();
                        _keyboardHook.Install();
                        Thread.SetData(lds, _keyboardHook);
                    } else {
                        if (!_keyboardHook.Installed)
                            _keyboardHook.Install();
                    }
                }
			return _keyboardHook;
            }
        }

        /// <summary>
        /// Shows the about box.
        /// </summary>
        public void AboutBox() {
            SplashForm splashForm = new SplashForm();
            splashForm.ShowDialog();
        }

        /// <summary>
        /// Specifies whether we can extend it.
        /// </summary>
        bool IExtenderProvider.CanExtend(object extendee) {
            // Forms are excluded, so the extended Shortcuts property appears only on child
            // controls.
            return (extendee is Control && !(extendee is Form));
        }

        /// <summary>
        /// 指定されたControlの<see cref="GrapeCity.Win.Spread.InputMan.CellType.ShortcutCollection"/>を取得します。
        /// </summary>
        [MergableProperty(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("Shortcut.Shortcuts")]
        public ShortcutCollection GetShortcuts(Control control) {
            // Reading also registers: a control with no entry gets a new empty collection added to
            // _settings. Any caller, including ShouldSerializeShortcuts, therefore places the
            // control in the loops of OnKeyDown.
            ShortcutCollection shortcuts = null;
            _settings.TryGetValue(control, out shortcuts);

            if (shortcuts != null)
                return shortcuts;

            shortcuts = new ShortcutCollection();
            _settings.Add(control, shortcuts);
            return shortcuts;
        }

        /// <summary>
        /// 指定されたControlの<see cref="GrapeCity.Win.Spread.InputMan.CellType.ShortcutCollection"/>を設定します。
        /// </summary>
        public void SetShortcuts(Control control, ShortcutCollection shortcuts) {
            // Null removes the control's registration; any other value replaces the existing
            // collection or adds a new one.
            if (shortcuts == null) {
                if (_settings.ContainsKey(control))
                    _settings.Remove(control);
            } else {
                _settings[control] = shortcuts;
            }
        }

        /// <summary>
        /// Moves focus forward from the window holding Win32 focus. An EditBase first records
        /// NextControl as its exit key. An inner frame container of a GcTextBox delegates to that
        /// text box. Any other control goes straight to the generic move below.
        /// </summary>
        public void NextControl() {
			Control control = GetFocusedControl();
			EditBase gcBase = control as EditBase;
            if ((gcBase) != null) {
                gcBase.SetExitKeys(ExitKeys.NextControl);
            }
            else if (control is GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.FrameElementContainer) {
                var element = control as GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement;
                var textbox = element.Container as GcTextBox;
                if (textbox != null) {
                    textbox.SetExitKeys(ExitKeys.NextControl);
                    // For a GcTextBox reached through its frame container, the helper does the
                    // move and the method returns before the generic move below.
                    MoveDroppedDownGcTextBoxFocus(textbox, true);
                    return;
                }
            }
			// Controls implementing IFocusManagement pick their own next target; others fall back
			// to ControlHelper.MoveFocus.
			IFocusManagement focus = control as IFocusManagement;
            if (focus != null) {
                focus.MoveFocus(true);
            } else {
                GrapeCity.Framework.Spread.InputMan.CellType.ControlHelper.MoveFocus(control, true);
            }
        }

        /// <summary>
        /// Mirror of NextControl with the direction reversed and PreviousControl recorded as the
        /// exit key.
        /// </summary>
        public void PreviousControl() {
            Control control = GetFocusedControl();
            EditBase gcBase = control as EditBase;
            if ((gcBase) != null) {
                gcBase.SetExitKeys(ExitKeys.PreviousControl);
            }
            else if (control is GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.FrameElementContainer) {
                var element = control as GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement;
                var textbox = element.Container as GcTextBox;
                if (textbox != null) {
                    textbox.SetExitKeys(ExitKeys.PreviousControl);
                    MoveDroppedDownGcTextBoxFocus(textbox, false);
                    return;
                }
            }
			IFocusManagement focus = control as IFocusManagement;
            if (focus != null) {
                focus.MoveFocus(false);
            } else {
                GrapeCity.Framework.Spread.InputMan.CellType.ControlHelper.MoveFocus(control, false);
            }
        }

        /// <summary>
        /// Returns false without side effects when the box is null or not dropped down. Otherwise
        /// it sets the two editor flags before PerformCloseUp, so the editor's focus handling sees
        /// a move caused by an exit key. It then moves focus from the text box itself, and the
        /// finally block resets both flags even if MoveFocus throws.
        /// </summary>
        private static bool MoveDroppedDownGcTextBoxFocus(GcTextBox textBox, bool forward) {
            if (textBox == null || !textBox.DroppedDown) return false;
            var editor = textBox.ComboEditorView.Editor;
            editor._lostFocusByExitKeys = true;
            editor.MovingFocus = true;
            textBox.ComboEditorView.PerformCloseUp();
            // The top-level form is activated only when it is a Form, before focus is moved.
            if (textBox.TopLevelControl is Form) (textBox.TopLevelControl as Form).Activate();
            try {
                return GrapeCity.Framework.Spread.InputMan.CellType.ControlHelper.MoveFocus(textBox, forward);
            } finally {
                editor.MovingFocus = false;
                editor._lostFocusByExitKeys = false;
            }
        }

        /// <summary>
        /// Three stages run in order: the ShortcutKeyDown event, the action of the focused
        /// registered control, and the optional TriggerAll pass. Only the last step may set Handled
        /// on the key.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            // Keys are ignored at design time and while the IME is converting, so keys typed
            // during a conversion fire no shortcuts.
            if ((base.DesignMode) || GcIme.IsConverting) return;
			bool handleCode = false;
            // Only the first matching entry raises the event. If a handler sets Handled the method
            // returns, otherwise matching continues with the registered controls.
            foreach (Keys key in _shortcutKeys) {
                if (key == e.KeyData) {
                    this.OnShortcutKeyDown(e);
                    if (!e.Handled) {
                        break;
                    } else {
                        return;
                    }
                }
            }
            Control activeControl = null;
            // Stops at the first registered control that both counts as focused and has an entry
            // for the key; order follows dictionary enumeration.
            foreach (Control gcControl in _settings.Keys) {
                // A dropped-down GcTextBox counts as focused even when focus sits in its drop-down
                // window.
                bool isGcControlFocused = gcControl.Focused || (gcControl is GcTextBox && (gcControl as GcTextBox).DroppedDown);
                if (!isGcControlFocused) {
                    Form form = gcControl.FindForm();
                    // Walks the ActiveControl chain down from the control's form, only when that
                    // form is the active form. For example, form to Panel to a registered
                    // UserControl reaches the UserControl on the second step, and it counts as
                    // focused if it ContainsFocus.
                    for (Control control = (form != null) && (Form.ActiveForm == form) ? ((ContainerControl)form).ActiveControl : null; control != null; control = control is IContainerControl ? ((IContainerControl)control).ActiveControl : null) {
                        if (control == gcControl) {
                            isGcControlFocused = true;
                            // Reaching the control in the chain is not enough. It counts only if
                            // it contains focus or is a dropped-down GcTextBox, otherwise the flag
                            // is reset to false.
                            if (control.ContainsFocus) {
                                break;
                            }
                            var textBox = control as GcTextBox;
                            if (textBox != null) {
                                if (textBox.DroppedDown) {
                                    break;
                                }
                            }
                            isGcControlFocused = false;
                            break;
                        }
                        // A control that is not a container ends the walk, just as the loop's step
                        // expression would.
                        var containerControl = control as IContainerControl;
                        if (containerControl == null) {
                            break;
                        }
                    }
                }
                // activeControl is recorded even when CanExcuteAction refuses the action. The
                // refused control is then still skipped by the TriggerAll pass, but Handled cannot
                // be set unless some other action ran.
                if ((_settings[gcControl].ContainsKey(e.KeyData)) && isGcControlFocused) {
                    if (CanExcuteAction(gcControl, _settings[gcControl][e.KeyData].Method.Name, e.KeyData)) {
                        ExecuteShortcutAction(gcControl, e.KeyData);
                        handleCode = true;
                    }
                    activeControl = gcControl;
                    break;
                }
            }
            // Runs the other controls' entries for the key without checking focus. The exception
            // is a delegate whose target is a GcShortcut or one of its base types, such as one
            // bound to NextControl, which runs only when that control itself is Focused.
            if (TriggerAll) {
                foreach (Control control in _settings.Keys) {
                    if (control != activeControl) {
                        if (_settings[control].ContainsKey(e.KeyData)) {
                            if (!_settings[control][e.KeyData].Target.GetType().IsAssignableFrom(typeof(GcShortcut)) || control.Focused) {
                                if (CanExcuteAction(control, _settings[control][e.KeyData].Method.Name, e.KeyData)) {
                                    ExecuteShortcutAction(control, e.KeyData);
                                    handleCode = true;
                                }
                            }
                        }
                    }
                }
            }
            // Handled needs all three: BlockKeyMessage, a focused match, and at least one action
            // run in either pass. An action run only by TriggerAll with no focused match leaves
            // the key unhandled.
            if ((BlockKeyMessage && null != activeControl) && handleCode)
                e.Handled = true;
        }

        /// <summary>
        /// If the control has a writable bool Modified property found by reflection, a TextChanged
        /// handler is attached only for the call, so text changed by the action also sets Modified
        /// to true.
        /// </summary>
        private void ExecuteShortcutAction(Control control, Keys shortcutKey) {
            var propertyInfo = control.GetType().GetProperty("Modified");
            if (propertyInfo != null && propertyInfo.CanWrite && propertyInfo.PropertyType == typeof(bool)) {
                control.TextChanged += new EventHandler(control_TextChanged);
                _settings[control][shortcutKey]();
                control.TextChanged -= new EventHandler(control_TextChanged);
            } else {
                _settings[control][shortcutKey]();
            }
        }

        /// <summary>
        /// Resolves Modified by reflection on the sender again and sets it only when it is a
        /// writable bool.
        /// </summary>
        private void control_TextChanged(object sender, EventArgs e) {
            if (sender != null) {
                var type = sender.GetType();
                var propertyInfo = type.GetProperty("Modified");
                if (propertyInfo != null && propertyInfo.CanWrite && propertyInfo.PropertyType == typeof(bool)) {
                    propertyInfo.SetValue(sender, true, null);
                }
            }
        }

        /// <summary>
        /// Key object for the ShortcutKeyDown handler list kept in Component.Events.
        /// </summary>
        private static readonly object EventShortcutKeyDown = new object();

        /// <summary>
        /// Occurs when a key is pressed.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("Shortcut.ShortcutKeyDown")]
        public event KeyEventHandler ShortcutKeyDown {
            add { Events.AddHandler(EventShortcutKeyDown, value); }
            remove { Events.RemoveHandler(EventShortcutKeyDown, value); }
        }

        /// <summary>
        /// OnShortcutKeyDown
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains the event data.</param>
        protected virtual void OnShortcutKeyDown(KeyEventArgs e) {
            // Handlers are stored in the component's Events list under EventShortcutKeyDown, not
            // in a field.
            KeyEventHandler handler = (KeyEventHandler)Events[EventShortcutKeyDown];
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Indicates whether the ShortcutKeys property should be serialized.
        /// </summary>

        protected virtual bool ShouldSerializeShortcutKeys() {
            // ShortcutKeys is serialized only when it holds at least one key.
            if (_shortcutKeys.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// ResetShortcutKeys
        /// </summary>
        protected virtual void ResetShortcutKeys() {
            _shortcutKeys.Clear();
        }

        /// <summary>
        /// When it's true,return if there are some ShortCutKeys.
        /// </summary>
        /// <returns>When it's true,return if there are some ShortCutKeys.</returns>
        internal bool ShouldSerializeShortcuts(Control control) {
            // Goes through GetShortcuts, so asking about an unregistered control registers it with
            // an empty collection and returns false.
            ShortcutCollection shortcuts = GetShortcuts(control);
            if (shortcuts.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Reset the expansion of ControlShortcuts of association.
        /// </summary>
        /// <param name="control">The target control.</param>
        internal void ResetShortcuts(Control control) {
            // Clears the collection in place, so the control stays registered with no shortcuts; a
            // null control is ignored.
            if (control != null)
                GetShortcuts(control).Clear();
        }

        /// <summary>
        /// GetFocus gives the focus window of the calling thread. FromHandle maps it only if it is
        /// a control's own handle, and FromChildHandle then looks for the control that owns the
        /// window.
        /// </summary>
        private static Control GetFocusedControl() {
            Control control = null;
            IntPtr focusedHandle = UnsafeNativeMethods.GetFocus();
            if (focusedHandle != IntPtr.Zero) {
                control = Control.FromHandle(focusedHandle);
            }
            if (control == null) {
                control = Control.FromChildHandle(focusedHandle);
            }
            return control;
        }

        /// <summary>
        /// ListBindable(false) marks the list as unsuitable as a data source for the designer.
        /// </summary>
        [ListBindable(false)]
        private class ShortcutKeysCollection : List<Keys> {
        }


        /// <summary>
        /// Occurs when the action will execute.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcShortcut.Event.ActionExecuting")]
        public event EventHandler<ActionExecutingEventArgs> ActionExecuting;

        /// <summary>
        /// Raises the <see cref="GcShortcut.ActionExecuting"/> event.
        /// </summary>
        /// <param name="e"> A <see cref="ActionExecutingEventArgs"/> sent.</param>
        protected virtual void OnActionExecuting(ActionExecutingEventArgs e) {
            // The handler list is read from the field; with no subscribers the verdict in e stays
            // unchanged.
            if (ActionExecuting != null) {
                ActionExecuting(this, e);
            }
        }

        /// <summary>
        /// The list check gives the default verdict, and ActionExecuting handlers may change it
        /// either way; the value left after all handlers is returned. Example: a dropped-down
        /// GcNumber with action Paste starts as false, and a handler setting CanExecute true lets
        /// it run.
        /// </summary>
        private bool CanExcuteAction(Control target, string actionName, Keys shortcutKey) {
            bool canExecute = true;
            
            if (NeedCheckActionWithinBlacklist(target)) {
                canExecute = !IsMethodInBacklist(target, actionName);
            }

            ActionExecutingEventArgs e = new ActionExecutingEventArgs(target, actionName, shortcutKey, canExecute);
            OnActionExecuting(e);
            return e.CanExecute;
        }

        /// <summary>
        /// Type tests run in order and the first match decides; types not listed are never checked.
        /// A combo box with Simple style is never checked, and GcNumber is checked when either
        /// dropped down or popped up.
        /// </summary>
        private static bool NeedCheckActionWithinBlacklist(Control target) {
            if (target is GcNumber) {
                return (target as GcNumber).DroppedDown || (target as GcNumber).PoppedUp;
            }
            if (target is GcDateTime) {
                return (target as GcDateTime).DroppedDown;
            }
            if (target is GcComboBox) {
                if ((target as GcComboBox).DropDownStyle == ComboBoxStyle.Simple) {
                    return false;
                }
        
                return (target as GcComboBox).DroppedDown;
            }
            if (target is GcTextBox) {
                return (target as GcTextBox).DroppedDown;
            }
            if (target is GcMaskedComboBox) {

                if ((target as GcMaskedComboBox).DropDownStyle == ComboBoxStyle.Simple) {
                    return false;
                }

                return (target as GcMaskedComboBox).DroppedDown;
            }
            return false;
        }

        /// <summary>
        /// The GcShortcut list is tested first for every target. GcShortcut is a Component and not
        /// a Control, so its key can never match by type in the loop below. After that the first
        /// key assignable from the target's type decides, and no other key is consulted. Example: a
        /// dropped-down GcDateTime with SetNow matches the GcDateTime key, the name is listed, so
        /// true is returned and the action is refused.
        /// </summary>
        private static bool IsMethodInBacklist(Control activedControl, String methodName) {
            List<String> blackSelvesMethodNameCollect = new List<string>();
            if (ProhibitmethodBlacklist.TryGetValue(typeof(GcShortcut), out blackSelvesMethodNameCollect) 
                && blackSelvesMethodNameCollect.Contains(methodName)) {
                return true;
            }

            blackSelvesMethodNameCollect = new List<string>();

            Type type = activedControl.GetType();

                foreach (var item in ProhibitmethodBlacklist.Keys) {

                    if (item.IsAssignableFrom(type) && ProhibitmethodBlacklist.TryGetValue(item, out blackSelvesMethodNameCollect)) {

                        return blackSelvesMethodNameCollect.Contains(methodName);
                    }

                }

           return false; 
        }


    }

    /// <summary>
    /// Provides data for the <see cref="GcShortcut.ActionExecuting"/> event.
    /// </summary>
    internal class ActionExecutingEventArgs : EventArgs {

        private Control _target;
        private string _actionName;
        private Keys _shortcutKey;

        /// <summary>
        /// The only mutable field; handlers of ActionExecuting change it through CanExecute.
        /// </summary>
        private bool _canExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionExecutingEventArgs"/> class.
        /// </summary>
        /// <param name="target"> The <see cref="Control"> that has focus</see> </param>
        /// <param name="actionName"> The Name of ShortCut action. </param>
        /// <param name="shortcutKey"> The well-known ShortCut Key. </param>
        /// <param name="canExecute"> Value that decide if ShortCut Action can execute. </param>
        public ActionExecutingEventArgs(Control target, string actionName, Keys shortcutKey, bool canExecute) {
            // canExecute is the verdict from the list check, which handlers start from.
            this._target = target;
            this._actionName = actionName;
            this._shortcutKey = shortcutKey;
            this._canExecute = canExecute;
        }

        /// <summary>
        /// Gets the actived control. 
        /// </summary>
        /// <value> The <see cref="Control"> that has focus</see> </value>
        public Control Target {
            get { return _target; }
        }

        /// <summary>
        /// Gets the ShortCut ActionName. 
        /// </summary>
        /// <value> The Name of ShortCut action. </value>
        public string ActionName {
            get { return _actionName; }
        }

        /// <summary>
        /// Gets the Shortcut key. 
        /// </summary>
        /// <value> The well-known ShortCut Key. </value>
        public Keys ShortcutKey {
            get { return _shortcutKey; }
        }

        /// <summary>
        /// If the Action can execute.
        /// </summary>
        /// <value> Value that decide if ShortCut Action can execute. </value>
        public bool CanExecute {
            get { return _canExecute; }
            // CanExcuteAction reads this value after all handlers run, so the last handler to set
            // it decides.
            set { _canExecute = value; }
        }
    }

}
