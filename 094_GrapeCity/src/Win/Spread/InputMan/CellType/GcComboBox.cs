/*
 * Wraps a ComboPlusElement, the control's top-level element, and exposes its editor, list data,
 * binding data, drop-down and auto-complete settings as control properties, most of which forward
 * straight to the element. InitializeComponents caches the element and subscribes to its events;
 * each handler re-raises the event with the control as sender, and Dispose removes the same
 * subscriptions. Setters that change text, format, data or selection first close any open auto
 * filter. The control handles a few things itself: typed-prefix search in DropDownList style,
 * BeginUpdate/EndUpdate nesting, painting into a buffer, and a separate hit-test and
 * preferred-height path for Simple style.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using GrapeCity.Win.Views;
using FrameworkInputMan = GrapeCity.Framework.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Core;
using System.Reflection;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;
using System.Security.Permissions;
using GrapeCity.Win.MultiTouch;
using System.Security.Authentication;
using TextEditor = GrapeCity.Win.Views.EditorView;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The GcComboBox class gets an item list, allows the user to select one of the items. The GcComboBox 
    /// class adds columned item lists, item images, and incremental search functionality to the ComboBox 
    /// functionality.
    /// </summary>
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcComboPlusDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457"),]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ComboBoxControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(ComponentEditor))]
    [DefaultEvent("SelectedIndexChanged")]
    [DefaultProperty("Items")]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [DefaultBindingProperty("Text")]
    [SRDescription("ToolboxItemDescription.GcComboBox")]
    [ToolboxItem(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxBitmap(typeof(GcComboBox), "GcComboBox.png")]
    public class GcComboBox : GrapeCity.Win.Spread.InputMan.CellType.EditBase
    {
        /// <summary>
        /// Cached copy of the element, set in InitializeComponents. Dispose and LogoutEvents use
        /// this field rather than the ComboPlusElement property, and they skip their work when it
        /// is still null, for example when InitializeComponents never ran.
        /// </summary>
        private ComboPlusElement _comboPlusElement = null;
        /// <summary>
        /// Nesting depth of BeginUpdate calls. Redraw and layout work happens only when it goes
        /// from 0 to 1 (BeginUpdate) or back to 0 (EndUpdate); the levels in between only suspend
        /// and resume the list layout.
        /// </summary>
        private int _updateCounter = 0;

        /// <summary>
        /// Applied to DropDown.AllowResize by both public constructors and to
        /// DropDown.DEFAULT_ALLOW_RESIZE in InitializeComponents, so the drop-down can be resized
        /// unless a caller turns it off.
        /// </summary>
        private const bool _defaultAllowResize = true;
        /// <summary>
        /// Prefix the user has typed so far during DropDownList auto-complete.
        /// AutoCompleteInterceptKeystroke builds and trims it, and Delete, Escape and OnLostFocus
        /// clear it. Code reads it through CacheText, which returns an empty string in place of
        /// null.
        /// </summary>
        private string _cacheText = string.Empty;
        /// <summary>
        /// Backing value for the AutoSize override; the base value is not used. It is read by
        /// ProcessAutoSize and UsePreferedHeight.
        /// </summary>
        private bool _autoSize;
        /// <summary>
        /// Sub-item column that SelectedValue reads and searches. It defaults to 0, the first
        /// sub-item; -1 is accepted and makes SelectedValue return null.
        /// </summary>
        private int _valueSubItemIndex;
        /// <summary>
        /// Created once in InitializeComponents from the element's editor cast to
        /// ComboPlusEditorView. The AlternateText getter returns it, so the same instance is kept
        /// for the control's lifetime.
        /// </summary>
        private ComboBoxAlternateText _alternateText;

        /// <summary>
        /// When true, SelectedText, SelectionStart and SelectionLength behave normally even in
        /// DropDownList style; otherwise that style makes their getter return null and their
        /// setters do nothing.
        /// </summary>
        internal bool ForceSelect = false;

        /// <summary>
        /// Holds DateTime.Now.Ticks from the last keystroke handled by the auto-complete
        /// interceptor. Later keystrokes compare the current ticks against it with a limit of
        /// 10,000,000 ticks, one second at 100 nanoseconds per tick, to decide whether to extend
        /// the cached prefix or start a new one.
        /// </summary>
        private long _autoCompleteTwoStrokeInterval;

        /// <summary>
        /// Returns the nested GcComboBoxAccessibleObject, which reports the combo-box role,
        /// read-only state, the control's text as its value, and the side buttons or Simple-style
        /// list as its children.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new GcComboBoxAccessibleObject(this);
        }
        #region Events

        /// <summary>
        /// Every event on this control uses the same pattern: a private static key object
        /// identifies the handler chain in the Component.Events list, the accessors add or remove
        /// against that key, and an On method looks the chain up and invokes it.
        /// </summary>
        private static readonly object DropDownStyleChangedKey = new object();
        [SRCategory("Category.PropertyChanged"), SRDescription("GcComboBox.DropDownStyleChanged")]
        public event EventHandler DropDownStyleChanged
        {
            // A null handler is ignored here, so no null entry is ever combined into the chain for
            // this key.
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DropDownStyleChangedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DropDownStyleChangedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDownStyleChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDropDownStyleChanged(object sender, EventArgs e)
        {
            // The lookup returns null when nobody subscribed; the null check makes raising the
            // event a no-op in that case. The sender is the caller's argument, which the relay
            // handlers below always set to this.
            EventHandler eh = this.Events[DropDownStyleChangedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for DropDownOpening, relayed from the element's own DropDownOpening event through
        /// ComboPlusElement_DropDownOpening.
        /// </summary>
        private static readonly object DropDownOpeningEventKey = new object();
        [SRCategory("Category.Action"), SRDescription("GcComboBox.DropDownOpening")]
        public event EventHandler<DropDownOpeningEventArgs> DropDownOpening
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DropDownOpeningEventKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DropDownOpeningEventKey, value);
                }
            }
        }

        /// <summary>
        /// Create a drop down dialog.Call this method before the <see cref="DroppedDown"/> is set.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            // Unlike the (sender, e) raisers, this one always passes this as sender. The same args
            // object the element raised is handed to subscribers, so whatever they set on it lives
            // on the object the element passed in.
            EventHandler<DropDownOpeningEventArgs> eh = this.Events[DropDownOpeningEventKey] as EventHandler<DropDownOpeningEventArgs>;

            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Key for DropDownOpened, relayed from the element's event after the list has opened.
        /// </summary>
        private static readonly object DropDownOpenedKey = new object();
        [SRCategory("Category.Action"), SRDescription("GcComboBox.DropDownOpened")]
        public event EventHandler DropDownOpened
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DropDownOpenedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DropDownOpenedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDownOpened"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDropDownOpened(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[DropDownOpenedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for DropDownClosing. Its raiser takes only the args and always uses this as sender,
        /// like OnDropDownOpening.
        /// </summary>
        private static readonly object DropDownClosingEventKey = new object();
        [SRCategory("Category.Action"), SRDescription("GcComboBox.DropDownClosing")]
        public event EventHandler<DropDownClosingEventArgs> DropDownClosing
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DropDownClosingEventKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DropDownClosingEventKey, value);
                }
            }
        }

        /// <summary>
        /// Raise the <see cref="DropDownClosing"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDropDownClosing(DropDownClosingEventArgs e)
        {
            EventHandler<DropDownClosingEventArgs> eh = this.Events[DropDownClosingEventKey] as EventHandler<DropDownClosingEventArgs>;

            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Key for DropDownClosed, relayed from the element after the list has closed.
        /// </summary>
        private static readonly object DropDownClosedKey = new object();
        [SRCategory("Category.Action"), SRDescription("GcComboBox.DropDownClosed")]
        public event EventHandler DropDownClosed
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DropDownClosedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DropDownClosedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDownClosed"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDropDownClosed(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[DropDownClosedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for SelectedIndexChanged. ComboPlusElement_SelectedIndexChanged raises this event
        /// and then SelectedValueChanged.
        /// </summary>
        private static readonly object SelectedIndexChangedKey = new object();
        [SRCategory("Category.PropertyChanged"), SRDescription("GcComboBox.SelectedIndexChanged")]
        public event EventHandler SelectedIndexChanged
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(SelectedIndexChangedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(SelectedIndexChangedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="SelectedIndexChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[SelectedIndexChangedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for ListSelectedItemIndexChanged. It follows the element's ListSelectedItemIndex,
        /// the highlighted row in the list, which is a separate index from SelectedIndex.
        /// </summary>
        private static readonly object ListSelectedItemIndexChangedKey = new object();
        [SRCategory("Category.PropertyChanged"), SRDescription("GcComboBox.ListSelectedItemIndexChanged")]
        public event EventHandler ListSelectedItemIndexChanged
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(ListSelectedItemIndexChangedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(ListSelectedItemIndexChangedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="ListSelectedItemIndexChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnListSelectedItemIndexChanged(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[ListSelectedItemIndexChangedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for SpinDown, relayed from the element's SpinDown event, whether the spin came from
        /// ShortcutSpinDown or DoSpinDown.
        /// </summary>
        private static readonly object SpinDownKey = new object();
        [SRCategory("Category.Action"), SRDescription("GcComboBox.SpinDown")]
        public event EventHandler SpinDown
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(SpinDownKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(SpinDownKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="SpinDown"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSpinDown(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[SpinDownKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for SpinUp, relayed from the element's SpinUp event in the same way.
        /// </summary>
        private static readonly object SpinUpKey = new object();
        [SRCategory("Category.Action"), SRDescription("GcComboBox.SpinUp")]
        public event EventHandler SpinUp
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(SpinUpKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(SpinUpKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="SpinUp"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnSpinUp(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[SpinUpKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for DataSourceChanged. The event comes from the list binding manager, not from the
        /// DataSource setter, so it fires on whatever path changes the manager's source.
        /// </summary>
        private static readonly object DataSourceChangedKey = new object();
        [SRCategory("Category.PropertyChanged"), SRDescription("GcComboBox.DataSourceChanged")]
        public event EventHandler DataSourceChanged
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DataSourceChangedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DataSourceChangedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DataSourceChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[DataSourceChangedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for DataMemberChanged, also relayed from the list binding manager.
        /// </summary>
        private static readonly object DataMemberChangedKey = new object();
        [SRCategory("Category.PropertyChanged"), SRDescription("GcComboBox.DataMemberChanged")]
        public event EventHandler DataMemberChanged
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DataMemberChangedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DataMemberChangedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DataMemberChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDataMemberChanged(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[DataMemberChangedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for DataPropertyNameChanged, relayed from the element's ListData rather than from
        /// its binding manager.
        /// </summary>
        private static readonly object DataPropertyNameChangedKey = new object();
        [SRCategory("Category.PropertyChanged"), SRDescription("GcComboBox.DataPropertyNameChanged")]
        public event EventHandler DataPropertyNameChanged
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(DataPropertyNameChangedKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(DataPropertyNameChangedKey, value);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DataPropertyNameChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnDataPropertyNameChanged(object sender, EventArgs e)
        {
            EventHandler eh = this.Events[DataPropertyNameChangedKey] as EventHandler;

            if (eh != null)
            {
                eh(sender, e);
            }
        }

        /// <summary>
        /// Key for AutoGenerateColumnsChanged. The AutoGenerateColumns setter raises it, and only
        /// when the value actually changes.
        /// </summary>
        private static readonly object AutoGenerateColumnsChangedEventKey = new object();
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public event EventHandler AutoGenerateColumnsChanged
        {
            add
            {
                if (value != null)
                {
                    this.Events.AddHandler(AutoGenerateColumnsChangedEventKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.Events.RemoveHandler(AutoGenerateColumnsChangedEventKey, value);
                }
            }
        }

        protected virtual void OnAutoGenerateColumnsChanged(EventArgs e)
        {
            EventHandler eh = this.Events[AutoGenerateColumnsChangedEventKey] as EventHandler;

            if (eh != null)
            {
                eh(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Turns off OptimizedDoubleBuffer because OnPaint does its own buffering: it copies the
        /// window into a BufferedGraphics, paints over that copy and renders the result.
        /// </summary>
        public GcComboBox()
        {
            DropDown.AllowResize = _defaultAllowResize;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        }

        /// <summary>
        /// Same setup as the parameterless constructor, plus the container registration done by the
        /// base constructor.
        /// </summary>
        public GcComboBox(IContainer container)
            : base(container)
        {
            DropDown.AllowResize = _defaultAllowResize;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        }

        /// <summary>
        /// Throws AuthenticationException unless CodeAccessAuthorization accepts the assembly that
        /// called it. Unlike the public constructors it does not set DropDown.AllowResize; it only
        /// turns off OptimizedDoubleBuffer.
        /// </summary>
        internal GcComboBox(object dummy1, object dummy2)
        {
            if (!GrapeCity.Win.Core.CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
            {
                throw new AuthenticationException();
            }
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        }

        /// <summary>
        /// The base sets up first, so TopLevelElement exists before it is read here. The element is
        /// cached in _comboPlusElement before RegisterEvents, because LogoutEvents later
        /// unsubscribes through that field.
        /// </summary>
        internal override void InitializeComponents()
        {
            base.InitializeComponents();
            DropDown.DEFAULT_ALLOW_RESIZE = _defaultAllowResize;
            _comboPlusElement = ComboPlusElement;
            RegisterEvents();

            // The lambda captures the control and reads BindingContext each time it is called, so
            // the list binding manager always sees the control's current binding context, not a
            // copy taken at setup.
            ComboPlusElement.ListData.BindingData.ListBindingManager.GetControlBindingContext = new GetControlBindingContext(() => { return this.BindingContext; });
            // Lets list data ask the control how long the drop-down display should be;
            // GetDropDownDisplayLength below returns the length unchanged in Simple style.
            ComboPlusElement.ListData.CalculateDisplayLengthDelegate = this.GetDropDownDisplayLength;
            // The as-cast gives null if the editor is not a ComboPlusEditorView, and that null
            // would be passed to ComboBoxAlternateText.
            _alternateText = new ComboBoxAlternateText(ComboPlusElement.Editor as ComboPlusEditorView);
        }

        /// <summary>
        /// After the base adorning setup, registers this control with CustomizeDefaultHelper,
        /// passing null as the second argument.
        /// </summary>
        internal override void InitializeAdorning()
        {
            base.InitializeAdorning();
            CustomizeDefaultHelper.AddWidget(this, null);
        }

        /// <summary>
        /// Order matters on disposing: events are removed first so the element cannot call back
        /// into a half-disposed control, then any running auto-complete work is aborted before the
        /// element is disposed, and the list columns are disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LogoutEvents();

                if (_comboPlusElement != null)
                {
                    _comboPlusElement.AutoCompleteAssistant.Abort();
                    _comboPlusElement.Dispose();
                }

                ListColumns.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Casts TopLevelElement, which CreateTopLevelElement builds as a ComboPlusElement; the
        /// as-cast yields null for any other element type.
        /// </summary>
        internal ComboPlusElement ComboPlusElement
        {
            get
            {
                return TopLevelElement as ComboPlusElement;
            }
        }

        /// <summary>
        /// Text editing goes through the element's editor, so TextEditor and its casts in WndProc
        /// and GetCharIndexFromPosition all refer to the same editor instance.
        /// </summary>
        internal override ITextEditor TextEditor
        {
            get
            {
                return ComboPlusElement.Editor;
            }
        }

        #region IInputMan members

        #region Behavior

        /// <summary>
        /// Gets or sets a value that controls the behavior of the KeyDown event when the user presses ENTER.
        /// </summary>
        [DefaultValue(CrLfMode.NoControl)]
        [SRCategory("Category.Behavior"), SRDescription("EditBase.AcceptsCrLf")]
        public CrLfMode AcceptsCrLf
        {
            get
            {
                return ComboPlusElement.Editor.AcceptsCrLf;
            }
            set
            {
                // Enum.IsDefined rejects cast integers that name no member, for example
                // (CrLfMode)99, with InvalidEnumArgumentException before the editor is touched.
                // Other enum setters below use the same check.
                if (!Enum.IsDefined(typeof(CrLfMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(CrLfMode));
                }
                ComboPlusElement.Editor.AcceptsCrLf = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that controls the behavior of the KeyDown event when the user presses TAB.
        /// </summary>
        [DefaultValue(TabCharMode.NoControl)]
        [SRCategory("Category.Behavior"), SRDescription("EditBase.AcceptsTabChar")]
        public TabCharMode AcceptsTabChar
        {
            get
            {
                return ComboPlusElement.Editor.AcceptsTabChar;
            }
            set
            {
                if (!Enum.IsDefined(typeof(TabCharMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(TabCharMode));
                }
                ComboPlusElement.Editor.AcceptsTabChar = value;
            }
        }

        /// <summary>
        /// Gets or sets a custom string source for the Auto­Complete functionality.
        /// </summary>
        [SRDescription("ComboPlus.AutoCompleteCustomSource")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue(null)]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            // Stored on the auto-complete assistant rather than on the control, so it shares its
            // lifetime with that assistant, which Dispose aborts.
            get
            {
                return ComboPlusElement.AutoCompleteAssistant.AutoCompleteCustomSource;
            }
            set
            {
                ComboPlusElement.AutoCompleteAssistant.AutoCompleteCustomSource = value;
            }
        }
        /// <summary>
        /// Gets or sets a value that specifies the Auto­Complete feature mode to use.
        /// </summary>
        [SRDescription("ComboPlus.AutoCompleteMode")]
        [DefaultValue(System.Windows.Forms.AutoCompleteMode.None)]
        public System.Windows.Forms.AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return ComboPlusElement.AutoCompleteAssistant.AutoCompleteMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(System.Windows.Forms.AutoCompleteMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(System.Windows.Forms.AutoCompleteMode));
                }
                // The assistant's NotSupportedException is replaced with one carrying the
                // localized GcComboBox.MatchAllOnlySupportSuggestMode message; the original
                // exception is not kept as an inner exception.
                try
                {
                    ComboPlusElement.AutoCompleteAssistant.AutoCompleteMode = value;
                }
                catch (NotSupportedException)
                {
                    throw new NotSupportedException(SR.GetString("GcComboBox.MatchAllOnlySupportSuggestMode"));
                }
            }
        }
        /// <summary>
        /// Gets or sets a value specifying the source of complete strings used for the Auto­Complete feature.
        /// </summary>
        [SRDescription("ComboPlus.AutoCompleteSource")]
        [DefaultValue(System.Windows.Forms.AutoCompleteSource.None)]
        public System.Windows.Forms.AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return ComboPlusElement.AutoCompleteAssistant.AutoCompleteSource;
            }
            set
            {
                if (!Enum.IsDefined(typeof(System.Windows.Forms.AutoCompleteSource), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(System.Windows.Forms.AutoCompleteSource));
                }
                ComboPlusElement.AutoCompleteAssistant.AutoCompleteSource = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="GrapeCity.Win.Spread.InputMan.CellType.AutoComplete"/> settings object.
        /// </summary>
        [SRDescription("ComboPlus.AutoComplete")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AutoComplete AutoComplete
        {
            // Read-only: callers change the settings object the assistant returns, not the
            // reference itself.
            get
            {
                return ComboPlusElement.AutoCompleteAssistant.AutoCompleteSettings;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false), DefaultValue(true)]
        public bool AutoGenerateColumns
        {
            get
            {
                return ComboPlusElement.ListData.BindingData.AutoGenerateColumns;
            }
            set
            {
                // Comparing first means AutoGenerateColumnsChanged fires only on a real change;
                // setting true while already true does nothing.
                if (value != this.AutoGenerateColumns)
                {
                    ComboPlusElement.ListData.BindingData.AutoGenerateColumns = value;
                    OnAutoGenerateColumnsChanged(EventArgs.Empty);
                }
            }
        }

        [SRCategory("Category.Behavior"), Browsable(true), SRDescription("ComboPlus.AutoConvert"), DefaultValue(true)]
        public bool AutoConvert
        {
            get
            {
                return ComboPlusElement.Editor.AutoConvert;
            }
            set
            {
                ComboPlusElement.Editor.AutoConvert = value;
            }
        }

        [SRCategory("Category.Behavior"), Browsable(true), SRDescription("ComboPlus.AutoSelect"), DefaultValue(false)]
        public bool AutoSelect
        {
            get
            {
                return ComboPlusElement.AutoSelect;
            }
            set
            {
                ComboPlusElement.AutoSelect = value;
            }
        }

        /// <summary>
        /// Only a real change calls ProcessAutoSize, which recomputes the FixedHeight style and
        /// size, and then raises AutoSizeChanged.
        /// </summary>
        public override bool AutoSize
        {
            get
            {
                return _autoSize;
            }
            set
            {
                if (value != _autoSize)
                {
                    _autoSize = value;
                    ProcessAutoSize();
                    OnAutoSizeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// True only when AutoSize is on and the style is not Simple. For example, AutoSize true
        /// with DropDown style gives true; AutoSize true with Simple gives false.
        /// </summary>
        internal override bool UsePreferedHeight
        {
            get
            {
                if (!AutoSize || DropDownStyle == ComboBoxStyle.Simple)
                {
                    return false;
                }
                return true;
            }
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            // The base value is set first so the control's own BackColor event runs, then the
            // element gets the same color for its drawing.
            set
            {
                base.BackColor = value;
                ComboPlusElement.BackColor = value;
            }
        }

        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                ComboPlusElement.ForeColor = value;
            }
        }

        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            // The image goes to both the editor and the list data, so the text box and the
            // drop-down list show the same background image.
            set
            {
                base.BackgroundImage = value;
                ComboPlusElement.Editor.BackgroundImage = value;
                ComboPlusElement.ListData.BackgroundImage = value;
            }
        }

        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;
                ComboPlusElement.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// Gets or sets the border style of the control.
        /// </summary>
        [SRCategory("Category.Appearance"), Browsable(true), SRDescription("ComboPlus.BorderStyle"), DefaultValue(BorderStyle.Fixed3D)]
        public override BorderStyle BorderStyle
        {
            // The border style lives only on the element; the base value is neither read nor
            // written. Changes come back through BorderStyleChanged, which
            // ComboPlusElement_BorderStyleChanged turns into AdjustSize and OnBorderStyleChanged.
            get
            {
                return ComboPlusElement.BorderStyle;
            }
            set
            {
                if (!Enum.IsDefined(typeof(BorderStyle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
                }
                ComboPlusElement.BorderStyle = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can undo the previous operation.
        /// </summary>
        [Browsable(false), SRDescription("ComboPlus.CanUndo"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(true)]
        public new bool CanUndo
        {
            // DropDownList style always reports false, because its text is not edited directly;
            // other styles defer to the base.
            get
            {
                bool result = false;
                if (DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    result = false;
                }
                else
                {
                    result = base.CanUndo;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of characters that can be entered in the text box portion of 
        /// the control.
        /// </summary>
        [SRCategory("Category.Behavior"), Browsable(true), SRDescription("ComboPlus.MaxLength"), DefaultValue(0)]
        public int MaxLength
        {
            get
            {
                return ComboPlusElement.MaxLength;
            }
            // The auto filter is closed only when the length actually changes, but the assignment
            // runs either way. MaxLengthUnit and MaxLengthEncoding follow the same rule.
            set
            {
                if (value != MaxLength)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.MaxLength = value;
            }
        }
        [SRCategory("Category.Behavior"), Browsable(true), SRDescription("ComboPlus.LengthAsByte"), DefaultValue(LengthUnit.Char)]
        public LengthUnit MaxLengthUnit
        {
            get
            {
                return ComboPlusElement.MaxLengthUnit;
            }
            set
            {
                if (value != MaxLengthUnit)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.MaxLengthUnit = value;
            }
        }
        /// <summary>
        /// Gets or sets the Encoding which MaxLength bases on the text box of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRCategory("Category.Behavior"), SRDescription("Common.MaxLengthEncoding")]
        [TypeConverter(typeof(EncodingConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Encoding), "")]
        private Encoding MaxLengthEncoding
        {
            // Private storage behind MaxLengthCodePage; the public surface exposes only the code
            // page number.
            get
            {
                return ComboPlusElement.MaxLengthEncoding;
            }
            set
            {
                if (value != MaxLengthEncoding)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.MaxLengthEncoding = value;
            }
        }

        /// <summary>
        /// Gets or sets the Encoding code page which MaxLength bases on the text box of the control.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EncodingCodePageConverter))]
        [SRCategory("Category.Behavior"), SRDescription("Common.MaxLengthEncoding")]
        [DefaultValue(-1)]
        public int MaxLengthCodePage
        {
            // A null encoding is reported as -1, matching the [DefaultValue(-1)] on the property.
            get
            {
                if (MaxLengthEncoding == null)
                {
                    return -1;
                }
                return MaxLengthEncoding.CodePage;
            }
            // Zero or any negative value clears the encoding. A code page that
            // Encoding.GetEncoding cannot resolve throws, and the catch also clears it, so an
            // invalid number quietly resets to -1. For example, 65001 stores the UTF-8 encoding,
            // while -5 stores null and reads back as -1.
            set
            {
                try
                {
                    if (value <= 0)
                    {
                        MaxLengthEncoding = null;
                    }
                    else
                    {
                        MaxLengthEncoding = Encoding.GetEncoding(value);
                    }
                }
                catch (Exception)
                {
                    MaxLengthEncoding = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets space acceptibility in the value in this control.
        /// </summary>
        [SRCategory("Category.Format"), SRDescription("ComboPlus.AllowSpace"), Browsable(true), DefaultValue(AllowSpace.Both)]
        public AllowSpace AllowSpace
        {
            get { return ComboPlusElement.AllowSpace; }
            set { ComboPlusElement.AllowSpace = value; }
        }

        [SRCategory("Category.Data"), SRDescription("ComboPlus.DataSource")]
        [AttributeProvider(typeof(IListSource))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public object DataSource
        {
            // Stored on the list binding data; the DataSourceChanged event is raised later by the
            // binding manager, not here.
            get
            {
                return ComboPlusElement.ListData.BindingData.DataSource;
            }
            set
            {
                if (value != this.DataSource)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.ListData.BindingData.DataSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the DropDown object of the control.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.DropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboDropDown DropDown
        {
            // Cast of the element's drop-down; both constructors set AllowResize through this
            // property.
            get
            {
                return ComboPlusElement.DropDown as ComboDropDown;
            }
        }

        [SRCategory("Category.Layout")]
        [SRDescription("ComboPlus.DropDownMaxHeight")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropDownMaxHeight
        {
            // Default handling comes from ShouldSerializeDropDownMaxHeight and
            // ResetDropDownMaxHeight below, which defer to the element.
            get
            {
                return ComboPlusElement.DropDownMaxHeight;
            }
            set
            {
                ComboPlusElement.DropDownMaxHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of items you want to display.
        /// </summary>
        [SRCategory("Category.Layout"), SRDescription("ComboPlus.MaxDropDownItems"), DefaultValue(8)]
        public int MaxDropDownItems
        {
            get
            {
                return ComboPlusElement.MaxDropDownItems;
            }
            // Accepts 1 through 100 inclusive; 0, any negative value or 101 throws
            // ArgumentOutOfRangeException before the element changes.
            set
            {
                if (value <= 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("value", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDropDownItems", value, 1, 100));
                }
                ComboPlusElement.MaxDropDownItems = value;
            }
        }

        [Browsable(false)]
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.DroppedDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            // Read by SwitchDropDown, the Enter/Escape key tests and auto-complete; setting it
            // opens or closes the list through the element.
            get
            {
                return ComboPlusElement.DroppedDown;
            }
            set
            {
                ComboPlusElement.DroppedDown = value;
            }
        }

        /// <summary>
        /// Gets or sets the data source list field that represents a data item property.
        /// </summary>
        [SRCategory("Category.Data"), SRDescription("ComboPlus.DataMember")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue("")]
        public string DataMember
        {
            get
            {
                return ComboPlusElement.ListData.BindingData.DataMember;
            }
            set
            {
                if (value != this.DataMember)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.ListData.BindingData.DataMember = value;
            }
        }

        /// <summary>
        /// Gets or sets the disabled background color of the text box portion of the GcComboPlus control.
        /// </summary>
        public override Color DisabledBackColor
        {
            get
            {
                return ComboPlusElement.DisabledBackColor;
            }
            set
            {
                // Transparent is rejected with an ArgumentException; any other color is passed to
                // the element.
                if (value == Color.Transparent)
                {
                    throw (new ArgumentException(SR.GetString("ArgumentException.ColorException", "DisabledBackColor")));
                }
                ComboPlusElement.DisabledBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the disabled foreground color of characters in the text box portion of the GcComboPlus control.
        /// </summary>
        public override Color DisabledForeColor
        {
            get
            {
                return ComboPlusElement.DisabledForeColor;
            }
            set
            {
                ComboPlusElement.DisabledForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the drop down style of the GcComboPlus control.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.DropDownStyle"), Browsable(true), DefaultValue(ComboBoxStyle.DropDown)]
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return ComboPlusElement.DropDownStyle;
            }
            // After the style changes, ProcessAutoSize runs because the FixedHeight style depends
            // on whether the style is Simple; the auto filter is closed only when the style
            // actually changes.
            set
            {
                if (value != this.DropDownStyle)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.DropDownStyle = value;
                ProcessAutoSize();
            }
        }

        /// <summary>
        /// Gets or sets the flat style appearance of the GcComboPlus control.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.FlatStyle"), Browsable(true), DefaultValue(FlatStyleEx.Standard)]
        public override FlatStyleEx FlatStyle
        {
            get
            { return ComboPlusElement.FlatStyle; }
            // AdjustSize runs after the element takes the new flat style, so the control's size is
            // recomputed for it.
            set
            {
                if (!Enum.IsDefined(typeof(FlatStyleEx), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FlatStyleEx));
                }
                ComboPlusElement.FlatStyle = value;
                AdjustSize();
            }
        }

        /// <summary>
        /// Gets or sets the format-control string used when writing the edited value.
        /// </summary>
        [SRCategory("Category.Format"), Browsable(true), SRDescription("ComboPlus.Format")]
        [DefaultValue("")]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ComboFormatTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        public string Format
        {
            get
            {
                return ComboPlusElement.Format;
            }
            // Closes the auto filter on a real change, as the other text and format setters do.
            set
            {
                if (value != this.Format)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.Format = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that enables or disables the text highlight during the edit mode.
        /// </summary>
        [SRCategory("Category.Behavior"), Browsable(true), SRDescription("ComboPlus.HighlightText"), DefaultValue(false)]
        public bool HighlightText
        {
            // Both accessors cast the editor to ComboPlusEditorView; Ellipsis and EllipsisString
            // use the same cast.
            get
            {
                return (ComboPlusElement.Editor as ComboPlusEditorView).HighlightText;
            }
            set
            {
                (ComboPlusElement.Editor as ComboPlusEditorView).HighlightText = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the image in relation to the text.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ImageAlign"), Browsable(true), DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment ImageAlign
        {
            get
            {
                return ComboPlusElement.ImageAlign;
            }
            set
            {
                ComboPlusElement.ImageAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the image list for the item images of the control.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.ImageList"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(null)]
        public ImageList ImageList
        {
            get
            {
                return ComboPlusElement.ImageList;
            }
            set
            {
                ComboPlusElement.ImageList = value;
            }
        }

        /// <summary>
        /// Gets or sets the image width to be displayed on items.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ImageWidth"), Browsable(true), DefaultValue(16)]
        public int ImageWidth
        {
            get
            {
                return ComboPlusElement.ImageWidth;
            }
            set
            {
                ComboPlusElement.ImageWidth = value;
            }
        }

        /// <summary>
        /// Gets the list of items of the control.
        /// </summary>
        [SRCategory("Category.Data"), SRDescription("ComboPlus.Items"), Browsable(true),
        Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false), DefaultValue(null)]
        public ListItemCollection Items
        {
            // Items is the element's list data collection; SelectedItem, SelectedValue and the
            // Find methods all index into this same collection.
            get
            {
                return ComboPlusElement.ListData.Items;
            }
        }

        /// <summary>
        /// Gets the object that contains the columns of the list.
        /// </summary>
        [SRCategory("Category.Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false), SRDescription("ComboPlus.ListColumns")]
        public ListColumnCollection ListColumns
        {
            get
            {
                return ComboPlusElement.ListData.Columns;
            }
        }

        /// <summary>
        /// Gets or sets the default column of the list.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ListDefaultColumn"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(true), MergableProperty(false)]
        public DefaultListColumn ListDefaultColumn
        {
            get
            {
                return ComboPlusElement.ListData.DefaultColumn;
            }
            set
            {
                ComboPlusElement.ListData.DefaultColumn = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the subitem to be used as the description. The index of the items 
        /// specified by this property is displayed as the item description.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.ListDescriptionSubItemIndex"), Browsable(true), DefaultValue(0)]
        public int ListDescriptionSubItemIndex
        {
            get
            {
                return ComboPlusElement.ListData.DescriptionSubItemIndex;
            }
            set
            {
                ComboPlusElement.ListData.DescriptionSubItemIndex = value;
            }
        }

        /// <summary>
        /// Gets the background color, foreground color and gradient effect of a disabled item.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ListDisabledItemStyle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(true)]
        public ItemStyle ListDisabledItemStyle
        {
            get
            {
                return ComboPlusElement.ListDisabledItemStyle;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to draw a gradient in the selected item and the title bar.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ListGradientEffect"), DefaultValue(null)]
        public GradientEffect ListGradientEffect
        {
            get
            {
                return ComboPlusElement.ListData.GradientEffect;
            }
            set
            {
                ComboPlusElement.ListData.GradientEffect = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether or not gridlines between cells of the list.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ListGridLines"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListGridLines ListGridLines
        {
            get
            {
                return ComboPlusElement.ListData.GridLines;
            }
            set
            {
                ComboPlusElement.ListData.GridLines = value;
            }
        }

        /// <summary>
        /// Gets the settings of the header pane that is displayed above the list.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ListHeaderPane"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListHeaderPane ListHeaderPane
        {
            get
            {
                return ComboPlusElement.ListData.ListHeaderPane;
            }
        }

        /// <summary>
        /// Gets the ItemTemplateCollection object that is applied when the list is displayed.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ListItemTemplates"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(true)]
        public ItemTemplateCollection ListItemTemplates
        {
            get
            {
                return ComboPlusElement.ListData.ItemTemplates;
            }
            set
            {
                ComboPlusElement.ListData.ItemTemplates = value;
            }
        }
        /// <summary>
        /// Lets internal code ask whether any item templates exist without going through the public
        /// ListItemTemplates property.
        /// </summary>
        internal bool HasListItemTemplates
        {
            get
            {
                return ComboPlusElement.ListData.HasItemTemplates;
            }
        }

        /// <summary>
        /// Gets the background color, foreground color and gradient effect of a selected item.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ListSelectedItemStyle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(true)]
        public ItemStyle ListSelectedItemStyle
        {
            get
            {
                return ComboPlusElement.ListSelectedItemStyle;
            }
        }

        /// <summary>
        /// Gets the index of selected item in the list.
        /// </summary>
        [Browsable(false), SRDescription("ComboPlus.ListSelectedItemIndex"), DefaultValue(-1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ListSelectedItemIndex
        {
            // The list's current highlighted row, which can differ from SelectedIndex; changes are
            // reported through ListSelectedItemIndexChanged.
            get
            {
                return ComboPlusElement.ListSelectedItemIndex;
            }
        }

        /// <summary>
        /// Gets or sets a value used for the text display and searching.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.TextSubItemIndex"), Browsable(true), DefaultValue(0)]
        public int TextSubItemIndex
        {
            get
            {
                return ComboPlusElement.ListData.TextSubItemIndex;
            }
            // Changing which sub-item supplies text and search keys closes the auto filter first.
            set
            {
                if (value != this.TextSubItemIndex)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.ListData.TextSubItemIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the type of scroll bar border and the method of showing scroll bars 
        /// in the drop down list.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ScrollBarMode"), Browsable(true), DefaultValue(ScrollBarMode.Automatic)]
        public ScrollBarMode ScrollBarMode
        {
            get
            {
                return ComboPlusElement.ScrollBarMode;
            }
            set
            {
                ComboPlusElement.ScrollBarMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines which scroll bars to display in the drop down list.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ScrollBars"), Browsable(true), DefaultValue(ScrollBars.Vertical)]
        public ScrollBars ScrollBars
        {
            get
            {
                return ComboPlusElement.ScrollBars;
            }
            set
            {
                ComboPlusElement.ScrollBars = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected item in the GcComboPlus control that corresponds to the value of the 
        /// DataProperty and DataValueProperty.
        /// </summary>
        [Browsable(false), SRDescription("ComboPlus.SelectedIndex"), DefaultValue(-1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get
            {
                return ComboPlusElement.SelectedIndex;
            }
            // The assignment is bracketed by BeginSetProperty and EndSetProperty on the element,
            // and the auto filter is closed only when the index actually changes.
            set
            {
                if (value != this.SelectedIndex)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                ComboPlusElement.BeginSetProperty();
                ComboPlusElement.SelectedIndex = value;
                ComboPlusElement.EndSetProperty();
            }
        }

        /// <summary>
        /// Gets or sets the item properties of the currently selected item of the GcComboPlus control.
        /// </summary>
        [Browsable(false), SRDescription("ComboPlus.SelectedItem"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null)]
        public ListItem SelectedItem
        {
            // Returns null for index -1, otherwise the item at SelectedIndex from Items.
            get
            {
                if (SelectedIndex == -1)
                {
                    return null;
                }
                return Items[SelectedIndex];
            }
            // Null clears the selection by setting -1. An item not found in Items leaves the
            // selection as it was, although the auto filter may already have been closed by the
            // comparison above.
            set
            {
                if (value != this.SelectedItem)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                if (value == null)
                {
                    SelectedIndex = -1;
                    return;
                }

                int index = Items.IndexOf(value);
                if (index != -1)
                {
                    SelectedIndex = index;
                }
            }
        }

        public override string SelectedText
        {
            // In DropDownList style, unless ForceSelect is set, the getter returns null instead of
            // the base selection.
            get
            {
                if (this.DropDownStyle == ComboBoxStyle.DropDownList && !ForceSelect)
                    return null;
                return base.SelectedText;
            }
            // The filter-close check runs before the style test, so a differing value closes the
            // auto filter even when DropDownList style then ignores the assignment.
            set
            {
                if(value != this.SelectedText)
                {
                    this.ComboPlusElement.PerformCloseAutoFilter();
                }
                if (this.DropDownStyle == ComboBoxStyle.DropDownList && !ForceSelect)
                    return;
                base.SelectedText = value;
            }
        }

        public override int SelectionLength
        {
            get
            {
                return base.SelectionLength;
            }
            // Ignored in DropDownList style unless ForceSelect is set; the getter still returns
            // the base value. SelectionStart below follows the same rule.
            set
            {
                if (this.DropDownStyle == ComboBoxStyle.DropDownList && !ForceSelect)
                    return;
                base.SelectionLength = value;
            }
        }

        public override int SelectionStart
        {
            get
            {
                return base.SelectionStart;
            }
            set
            {
                if (this.DropDownStyle == ComboBoxStyle.DropDownList && !ForceSelect)
                    return;
                base.SelectionStart = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to display the item tips in the drop down list.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ShowItemTip"), DefaultValue(false)]
        public bool ShowItemTip
        {
            get
            {
                return ComboPlusElement.ListData.ShowItemTip;
            }
            set
            {
                ComboPlusElement.ListData.ShowItemTip = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to display the item image in the drop down list.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ShowListBoxImage"), Browsable(true), DefaultValue(false)]
        public bool ShowListBoxImage
        {
            get
            {
                return ComboPlusElement.ListData.ShowItemImage;
            }
            set
            {
                ComboPlusElement.ListData.ShowItemImage = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to display the overflow tips.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.ShowOverflowTip"), Browsable(true), DefaultValue(false)]
        public bool ShowOverflowTip
        {
            get
            {
                return ComboPlusElement.ShowOverflowTip;
            }
            set
            {
                ComboPlusElement.ShowOverflowTip = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the single-line border shown around the GcComboPlus control.
        /// </summary>
        [SRCategory("Category.Appearance"), Browsable(true), SRDescription("ComboPlus.SingleBorderColor"), DefaultValue(typeof(Color), "WindowFrame")]
        public override Color SingleBorderColor
        {
            get
            {
                return ComboPlusElement.SingleBorderColor;
            }
            // As with DisabledBackColor, Transparent is rejected and any other color goes to the
            // element.
            set
            {
                if (value == Color.Transparent)
                {
                    throw (new ArgumentException(SR.GetString("ArgumentException.ColorException", "SingleBorderColor")));
                }
                ComboPlusElement.SingleBorderColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the column to be used for sorting.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.SortColumnIndex"), Browsable(true), DefaultValue(-1)]
        public int ListSortColumnIndex
        {
            get
            {
                return ComboPlusElement.ListData.SortColumnIndex;
            }
            set
            {
                ComboPlusElement.ListData.SortColumnIndex = value;
            }
        }

        /// <summary>
        /// Gets the state bar on the drop down list of the control.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.StatusBar"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StatusBar StatusBar
        {
            // Read-only; ResetStatusBar and ShouldSerializeStatusBar below define the default as
            // empty text and hidden.
            get
            {

                return ComboPlusElement.StatusBar;
            }
        }

        /// <summary>
        /// Gets a SideButtonCollection contains the buttons that are located on the edge of the control.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRCategory("Category.Button"), SRDescription("GcComboPlus.SideButtons")]
        public SideButtonCollection SideButtons
        {
            get
            {
                return ComboPlusElement.SideButtons;
            }
        }

        /// <summary>
        /// Gets or sets a Spin instance of the control.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRCategory("Category.Behavior"), SRDescription("ComboPlus.Spin")]
        public Spin Spin
        {
            get
            {
                return ComboPlusElement.Spin;
            }
        }

        /// <summary>
        /// Gets or sets the style of the text box portion of the GcComboPlus control.
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("ComboPlus.TextBoxStyle"), Browsable(true), DefaultValue(TextBoxStyle.TextOnly)]
        public TextBoxStyle TextBoxStyle
        {
            get
            {
                return ComboPlusElement.TextBoxStyle;
            }
            set
            {
                ComboPlusElement.TextBoxStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of image that is displayed when the text box is unfocused.
        /// </summary>
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ImageIndexEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor)), SRCategory("Category.Appearance"), Browsable(true), TypeConverter(typeof(ImageIndexConverter)), SRDescription("ComboPlus.UnSelectedImageIndex"), DefaultValue(-1), GrapeCity.Win.Spread.InputMan.CellType.Design.ImageListMemberInfo]
        public int UnSelectedImageIndex
        {
            get
            {
                return ComboPlusElement.UnSelectedImageIndex;
            }
            set
            {
                ComboPlusElement.UnSelectedImageIndex = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets the preferred height for a GcComboPlus control.
        /// </summary>
        [Browsable(false), SRDescription("EditBase.PreferredHeight"), SRCategory("Category.Layout"), EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int PreferredHeight
        {
            // In Simple style the list is always shown, so the height is summed: the element's
            // vertical border, the editor height, the height of each ActualVisible item, the
            // status bar if shown, the list border and the header pane if visible. For example,
            // border 4, editor 20, three visible 16-pixel items, no status bar, list border 2 and
            // hidden header give 4 + 20 + 48 + 2 = 74. Other styles use the base preferred size.
            get
            {
                if (DropDownStyle == ComboBoxStyle.Simple)
                {
                    ListItemCollection items = ComboPlusElement.ListData.Items;
                    int itemHeight = 0;
                    foreach (ListItem item in items)
                    {
                        if (item.ActualVisible)
                        {
                            itemHeight += item.Height;
                        }
                    }
                    return
                        ComboPlusElement.Border.BorderSize.Vertical
                        + ComboPlusElement.Editor.Height
                        + itemHeight
                        + (ComboPlusElement.ListFrame.ShowStatusBar ? ComboPlusElement.ListFrame.StatusBars.Height : 0)
                        + ComboPlusElement.ListFrame.ListBorder.BorderSize.Vertical
                        + (this.ListHeaderPane.Visible ? this.ListHeaderPane.Height : 0);
                }
                return base.PreferredSize.Height;
            }
        }

        /// <summary>
        /// In Simple style the current size is returned as the preferred size, so layout leaves it
        /// unchanged; other styles defer to the base.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (this.DropDownStyle == ComboBoxStyle.Simple)
                return base.Size;
            return base.GetPreferredSize(proposedSize);
        }

        public override string Text
        {
            get
            {
                return ComboPlusElement.Text;
            }
            // Both checks compare with the current text. An unchanged value does nothing at all.
            // While the designer is initializing a new component, the new text is ignored after
            // the auto filter has been closed.
            set
            {
                if (value != this.Text)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                if (value != this.Text)
                {
                    if (DesignMode && DesignerHelper.IsCalledByInitializeNewComponent())
                    {
                        return;
                    }
                    ComboPlusElement.Text = value;
                }
            }
        }

        [DefaultValue(EllipsisMode.None),
        SRCategory("Category.Behavior"),
        SRDescription("ComboPlus.Ellipsis")]
        public EllipsisMode Ellipsis
        {
            get
            {
                return (ComboPlusElement.Editor as ComboPlusEditorView).EllipsisMode;
            }
            // The EllipsisMode value is validated like the other enums before the editor is cast
            // and updated.
            set
            {
                if (!Enum.IsDefined(typeof(EllipsisMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(EllipsisMode));
                }
                (ComboPlusElement.Editor as ComboPlusEditorView).EllipsisMode = value;
            }
        }

        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.EllipsisString"), DefaultValue("…")]
        public string EllipsisString
        {
            get
            {
                return (ComboPlusElement.Editor as ComboPlusEditorView).Ellipsis;
            }
            set
            {
                (ComboPlusElement.Editor as ComboPlusEditorView).Ellipsis = value;
            }
        }

        /// <summary>
        /// Gets a ComboBoxAlternateText object that contains the replacement text to be displayed on the control.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcComboBox.AlternateText"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBoxAlternateText AlternateText
        {
            // Returns the instance built in InitializeComponents; before that has run it is null.
            get
            {
                return _alternateText;
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to display the recommended value on the control.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcComboBox.ShowRecommendedValue"), DefaultValue(false)]
        public bool ShowRecommendedValue
        {
            get
            {
                return ComboPlusElement.Editor.ShowRecommendedValue;
            }
            set
            {
                ComboPlusElement.Editor.ShowRecommendedValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the recommended value of the control.
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcComboBox.RecommendedValue"), DefaultValue("")]
        public string RecommendedValue
        {
            get
            {
                return ComboPlusElement.Editor.RecommendedValue;
            }
            set
            {
                ComboPlusElement.Editor.RecommendedValue = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the SplashForm object.
        /// </summary>
        public void AboutBox()
        {
            // Shows the splash form modally and disposes it when the dialog closes.
            using (SplashForm dlg = new SplashForm())
            {
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Suspend the layout logic for the  GcComboPlus control.
        /// </summary>
        public void BeginUpdate()
        {
            // Only the outermost call sets IsNeedUpdate to false, sends the 0xb message with a
            // zero argument when a handle exists, and clears the cached scroll target. Every call,
            // nested or not, suspends list layout once, and EndUpdate resumes it once per call.
            if (this._updateCounter == 0)
            {
                ComboPlusElement.ListData.IsNeedUpdate = false;
                if (this.IsHandleCreated)
                {
                    GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SendMessage(this.Handle, 0xb, IntPtr.Zero, IntPtr.Zero);
                }
                ComboPlusElement.ListRender.ClearScrollToCache();
            }
            // For example, BeginUpdate, BeginUpdate, EndUpdate, EndUpdate moves the counter 1, 2,
            // 1, 0; the messages go out only on the first begin and the last end.
            _updateCounter++;
            ComboPlusElement.ListData.SuspendLayout();
        }

        /// <summary>
        /// Resume the layout logic for the GcComboPlus control.
        /// </summary>
        public void EndUpdate()
        {
            // The counter is clamped at zero, so an EndUpdate without a matching BeginUpdate still
            // resumes list layout once and runs the zero-level block below again.
            _updateCounter--;
            if (_updateCounter < 0)
            {
                _updateCounter = 0;
            }

            ComboPlusElement.ListData.ResumeLayout();
            if (this._updateCounter == 0)
            {
                // Bound lists go through the data-binding layout path; lists filled directly use
                // the plain PerformLayout.
                if (ComboPlusElement.ListData.IsBinding)
                {
                    ComboPlusElement.ListData.PerformLayoutForDataBinding();
                }
                else
                {
                    ComboPlusElement.ListData.PerformLayout();
                }
                ComboPlusElement.ListData.IsNeedUpdate = true;
                // The item cached for scrolling is scrolled to only after layout and IsNeedUpdate
                // have been restored, so the positions it uses are current.
                ComboPlusElement.ListRender.ScrollToCachedItem();
                if (this.IsHandleCreated)
                {

                    if (this.AutoFilter.Enabled)
                    {
                        ComboPlusElement.InvalidateTriangleAboveSizeGrip();
                    }
                    // The matching 0xb message, with -1 as its argument, is sent, followed by
                    // Refresh so the control repaints at once. When the auto filter is enabled,
                    // the triangle above the size grip is invalidated first.
                    GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.SendMessage(this.Handle, 0xb, new IntPtr(-1), IntPtr.Zero);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Searches the list data by column index and wraps the matches' _listItems in a
        /// MatchedComboItemCollection. The FindStringExact and FindObject overloads that take a
        /// column index use the same shape.
        /// </summary>
        public MatchedComboItemCollection FindString(string s, int findTargetColumnIndex)
        {
            MatchedListItemCollection ret = ComboPlusElement.ListData.Items.FindAllString(s, findTargetColumnIndex);
            MatchedComboItemCollection returnColl = new MatchedComboItemCollection(ret._listItems);
            return returnColl;
        }

        /// <summary>
        /// Index-returning form: the result comes straight from the list data search, starting at
        /// startIndex in the given column.
        /// </summary>
        public int FindString(string s, int startIndex, int findTargetColumnIndex)
        {
            return ComboPlusElement.ListData.Items.FindString(s, startIndex, findTargetColumnIndex);
        }

        public MatchedComboItemCollection FindStringExact(string s, int findTargetColumnIndex)
        {
            MatchedListItemCollection ret = ComboPlusElement.ListData.Items.FindAllStringExact(s, findTargetColumnIndex);
            MatchedComboItemCollection returnColl = new MatchedComboItemCollection(ret._listItems);
            return returnColl;
        }

        public int FindStringExact(string s, int startIndex, int findTargetColumnIndex)
        {
            return ComboPlusElement.ListData.Items.FindStringExact(s, startIndex, findTargetColumnIndex);
        }

        public MatchedComboItemCollection FindObject(object obj, int findTargetColumnIndex)
        {
            MatchedListItemCollection ret = ComboPlusElement.ListData.Items.FindAllObject(obj, findTargetColumnIndex);
            MatchedComboItemCollection returnColl = new MatchedComboItemCollection(ret._listItems);
            return returnColl;
        }

        public int FindObject(object obj, int startIndex, int findTargetColumnIndex)
        {
            return ComboPlusElement.ListData.Items.FindObject(obj, startIndex, findTargetColumnIndex);
        }

        /// <summary>
        /// The text-format overloads search through the element with a StringStartWithComparer for
        /// FindString or a StringExactComparer for FindStringExact, applying textFormat to the
        /// items before they are compared.
        /// </summary>
        public MatchedComboItemCollection FindString(string s, string textFormat)
        {
            MatchedListItemCollection ret = ComboPlusElement.FindAllWithTextFormat(s, new StringStartWithComparer(), textFormat);
            MatchedComboItemCollection returnColl = new MatchedComboItemCollection(ret._listItems);
            return returnColl;
        }

        public int FindString(string s, int startIndex, string textFormat)
        {
            return ComboPlusElement.FindWithTextFormat(s, new StringStartWithComparer(), startIndex, textFormat);
        }

        public MatchedComboItemCollection FindStringExact(string s, string textFormat)
        {
            MatchedListItemCollection ret = ComboPlusElement.FindAllWithTextFormat(s, new StringExactComparer(), textFormat);
            MatchedComboItemCollection returnColl = new MatchedComboItemCollection(ret._listItems);
            return returnColl;
        }

        public int FindStringExact(string s, int startIndex, string textFormat)
        {
            return ComboPlusElement.FindWithTextFormat(s, new StringExactComparer(), startIndex, textFormat);
        }

        /// <summary>
        /// Spin up.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), ShortcutAction("SpinUp")]
        public void ShortcutSpinUp()
        {
            // Spins only when both Spin.AllowSpin and Spin.SpinOnKeys are true; the public
            // DoSpinUp overloads below spin regardless of those settings.
            if (Spin.AllowSpin && Spin.SpinOnKeys)
            {
                ComboPlusElement.DoSpinUp();
            }
        }

        /// <summary>
        /// Moves to the top row of the table.
        /// </summary>
        public void DoSpinUp()
        {
            // Bypasses the Spin settings and forwards to the element, which raises SpinUp that
            // this control relays.
            ComboPlusElement.DoSpinUp();
        }

        /// <summary>
        /// Moves up a specified amount of row.
        /// </summary>
        /// <param name="increment">Moving Amount.</param>
        public void DoSpinUp(int increment)
        {
            ComboPlusElement.DoSpinUp(increment);
        }

        /// <summary>
        /// Moves to the last row of the table.
        /// </summary>
        public void DoSpinDown()
        {
            ComboPlusElement.DoSpinDown();

        }

        /// <summary>
        /// Spin down.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), ShortcutAction("SpinDown")]
        public void ShortcutSpinDown()
        {
            // Same guard as ShortcutSpinUp: both AllowSpin and SpinOnKeys must be on.
            if (Spin.AllowSpin && Spin.SpinOnKeys)
            {
                ComboPlusElement.DoSpinDown();
            }
        }
        /// <summary>
        /// Move down a specified amount of row.
        /// </summary>
        /// <param name="increment">Moving Amount. </param>
        public void DoSpinDown(int increment)
        {
            ComboPlusElement.DoSpinDown(increment);
        }

        /// <summary>
        /// Opens the drop down list.
        /// </summary>
        public void Drop()
        {
            ComboPlusElement.Drop();
        }

        [EditorBrowsable(EditorBrowsableState.Never), ShortcutAction("DropDown/CloseUp")]
        public void SwitchDropDown()
        {
            // Reads and writes DroppedDown, so it opens a closed list and closes an open one.
            this.DroppedDown = !this.DroppedDown;
        }

        /// <summary>
        /// Apply recommended value.
        /// </summary>
        [ShortcutAction]
        public void ApplyRecommendedValue()
        {
            // Does nothing on a read-only control. When the control has focus, the filter is then
            // updated from the new editor text.
            if (this.ReadOnly)
            {
                return;
            }
            this.ComboPlusElement.Editor.ApplyRecommendedValue();
            if (this.Focused)
            {
                this.ComboPlusElement.ProcessUIInputForFilter();
            }
        }

        #endregion

        /// <summary>
        /// The base runs first, then the element gets its enter processing; OnLeave uses the same
        /// order.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            ComboPlusElement.ProcessControlEnterEvent();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            ComboPlusElement.ProcessControlLeaveEvent();
        }

        /// <summary>
        /// ProcessingMouseDown is true only while the base handles a left-button press, and is
        /// reset to false after any button's press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ComboPlusElement.ProcessingMouseDown = true;
            }

            base.OnMouseDown(e);

            ComboPlusElement.ProcessingMouseDown = false;
        }

        /// <summary>
        /// The element sees mouse-up before the base raises MouseUp to subscribers.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            ComboPlusElement.ProcessControlMouseUpEvent(e);
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Simple style never uses a fixed height, whatever AutoSize says; other styles fix the
        /// height exactly when AutoSize is on. AdjustSize runs in both cases.
        /// </summary>
        private void ProcessAutoSize()
        {
            if (DropDownStyle == ComboBoxStyle.Simple)
            {
                SetStyle(ControlStyles.FixedHeight, false);
            }
            else
            {
                SetStyle(ControlStyles.FixedHeight, AutoSize);
            }
            AdjustSize();
        }

        /// <summary>
        /// Each subscription here has a matching removal in LogoutEvents; a handler added here must
        /// be removed there as well, or the element keeps a reference to the disposed control.
        /// </summary>
        private void RegisterEvents()
        {
            var comboPlusElement = ComboPlusElement;
            var listData = comboPlusElement.ListData;
            listData.DataPropertyNameChanged += new EventHandler(ListData_DataPropertyNameChanged);
            listData.BindingData.ListBindingManager.DataSourceChanged += new EventHandler(ListData_DataSourceChanged);
            listData.BindingData.ListBindingManager.DataMemberChanged += new EventHandler(ListData_DataMemberChanged);

            comboPlusElement.DropDownOpened += new EventHandler(ComboPlusElement_DropDownOpened);
            comboPlusElement.DropDownClosed += new EventHandler(ComboPlusElement_DropDownClosed);
            comboPlusElement.DropDownOpening += new EventHandler<DropDownOpeningEventArgs>(ComboPlusElement_DropDownOpening);
            comboPlusElement.DropDownClosing += new EventHandler<DropDownClosingEventArgs>(ComboPlusElement_DropDownClosing);
            comboPlusElement.DropDownStyleChanged += new EventHandler(ComboPlusElement_DropDownStyleChanged);
            comboPlusElement.SelectedIndexChanged += new EventHandler(ComboPlusElement_SelectedIndexChanged);
            comboPlusElement.ListSelectedItemIndexChanged += new EventHandler(ComboPlusElement_ListSelectedItemIndexChanged);
            comboPlusElement.SpinUp += new EventHandler(ComboPlusElement_SpinUp);
            comboPlusElement.SpinDown += new EventHandler(ComboPlusElement_SpinDown);
            comboPlusElement.BorderStyleChanged += new EventHandler(ComboPlusElement_BorderStyleChanged);
            comboPlusElement.SelectedValueChanged += new EventHandler(comboPlusElement_SelectedValueChanged);
        }

        /// <summary>
        /// Removal with new delegate instances works because delegates compare equal when target
        /// and method match. Only the ListData branch checks for null.
        /// </summary>
        private void LogoutEvents()
        {
            if (_comboPlusElement != null)
            {
                if (_comboPlusElement.ListData != null)
                {
                    _comboPlusElement.ListData.DataPropertyNameChanged -= new EventHandler(ListData_DataPropertyNameChanged);
                    _comboPlusElement.ListData.BindingData.ListBindingManager.DataSourceChanged -= new EventHandler(ListData_DataSourceChanged);
                    _comboPlusElement.ListData.BindingData.ListBindingManager.DataMemberChanged -= new EventHandler(ListData_DataMemberChanged);
                }
                _comboPlusElement.DropDownOpened -= new EventHandler(ComboPlusElement_DropDownOpened);
                _comboPlusElement.DropDownClosed -= new EventHandler(ComboPlusElement_DropDownClosed);
                _comboPlusElement.DropDownOpening -= new EventHandler<DropDownOpeningEventArgs>(ComboPlusElement_DropDownOpening);
                _comboPlusElement.DropDownClosing -= new EventHandler<DropDownClosingEventArgs>(ComboPlusElement_DropDownClosing);
                _comboPlusElement.DropDownStyleChanged -= new EventHandler(ComboPlusElement_DropDownStyleChanged);
                _comboPlusElement.SelectedIndexChanged -= new EventHandler(ComboPlusElement_SelectedIndexChanged);
                _comboPlusElement.ListSelectedItemIndexChanged -= new EventHandler(ComboPlusElement_ListSelectedItemIndexChanged);
                _comboPlusElement.SpinUp -= new EventHandler(ComboPlusElement_SpinUp);
                _comboPlusElement.SpinDown -= new EventHandler(ComboPlusElement_SpinDown);
                _comboPlusElement.BorderStyleChanged -= new EventHandler(ComboPlusElement_BorderStyleChanged);
                _comboPlusElement.SelectedValueChanged -= new EventHandler(comboPlusElement_SelectedValueChanged);
            }
        }

        /// <summary>
        /// An index change raises SelectedIndexChanged and then SelectedValueChanged, so value
        /// subscribers are told about every index change. The element's own SelectedValueChanged is
        /// relayed separately below.
        /// </summary>
        private void ComboPlusElement_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OnSelectedIndexChanged(this, e);
            this.OnSelectedValueChanged(e);
        }

        private void ComboPlusElement_ListSelectedItemIndexChanged(object sender, EventArgs e)
        {
            this.OnListSelectedItemIndexChanged(this, e);
        }

        /// <summary>
        /// Relays the element's SelectedValueChanged with this as sender.
        /// </summary>
        private void comboPlusElement_SelectedValueChanged(object sender, EventArgs e)
        {
            this.OnSelectedValueChanged(e);
        }

        /// <summary>
        /// The remaining relay handlers each re-raise one element or list-data event with the
        /// control as sender, so subscribers never see the inner element.
        /// </summary>
        private void ComboPlusElement_DropDownClosing(object sender, DropDownClosingEventArgs e)
        {
            this.OnDropDownClosing(e);
        }

        private void ComboPlusElement_DropDownOpening(object sender, DropDownOpeningEventArgs e)
        {
            this.OnDropDownOpening(e);
        }

        private void ComboPlusElement_DropDownOpened(object sender, EventArgs e)
        {
            this.OnDropDownOpened(this, e);
        }

        private void ComboPlusElement_DropDownStyleChanged(object sender, EventArgs e)
        {
            this.OnDropDownStyleChanged(this, e);
        }

        private void ListData_DataSourceChanged(object sender, EventArgs e)
        {
            this.OnDataSourceChanged(this, e);
        }

        private void ComboPlusElement_DropDownClosed(object sender, EventArgs e)
        {
            this.OnDropDownClosed(this, e);
        }

        private void ComboPlusElement_SpinDown(object sender, EventArgs e)
        {
            this.OnSpinDown(this, e);
        }

        private void ComboPlusElement_SpinUp(object sender, EventArgs e)
        {
            this.OnSpinUp(this, e);
        }

        private void ListData_DataMemberChanged(object sender, EventArgs e)
        {
            this.OnDataMemberChanged(this, e);
        }

        private void ListData_DataPropertyNameChanged(object sender, EventArgs e)
        {
            this.OnDataPropertyNameChanged(this, e);
        }

        /// <summary>
        /// The size is recomputed only when the height follows the preferred height (AutoSize on,
        /// style not Simple); BorderStyleChanged is raised either way.
        /// </summary>
        private void ComboPlusElement_BorderStyleChanged(object sender, EventArgs e)
        {
            if (this.UsePreferedHeight)
            {
                AdjustSize();
            }
            OnBorderStyleChanged(e);
        }

        /// <summary>
        /// While the drop-down list is open outside Simple style, or the auto-complete suggestion
        /// dialog is shown, Enter is reported as an input key for the control; otherwise the base
        /// decides.
        /// </summary>
        internal override bool ProcessEnterKeyForIsInputKeyMethod()
        {
            bool result;
            if ((this.DroppedDown && this.DropDownStyle != ComboBoxStyle.Simple) || this.ComboPlusElement.AutoCompleteAssistant.IsSuggestionDialogDropped)
            {
                result = true;
            }
            else
            {
                result = base.ProcessEnterKeyForIsInputKeyMethod();
            }
            return result;
        }

        /// <summary>
        /// Same rule for Escape: an open list or suggestion dialog makes the key an input key for
        /// the control.
        /// </summary>
        internal override bool ProcessEscapeKeyForIsInputKeyMethod()
        {
            bool result;
            if ((this.DroppedDown && this.DropDownStyle != ComboBoxStyle.Simple) || this.ComboPlusElement.AutoCompleteAssistant.IsSuggestionDialogDropped)
            {
                result = true;
            }
            else
            {
                result = base.ProcessEscapeKeyForIsInputKeyMethod();
            }
            return result;
        }

        /// <summary>
        /// A disabled control hides any open suggestion dialog. The element's Enabled is synced
        /// before the base raises EnabledChanged.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            AutoCompleteAssistant autoCompleteAssistant = this.ComboPlusElement.AutoCompleteAssistant;
            if (!this.Enabled && autoCompleteAssistant.IsSuggestionDialogDropped)
            {
                autoCompleteAssistant.HideSuggestionDialog();
            }
            this.ComboPlusElement.Enabled = this.Enabled;
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// The currency manager is updated before the base raises BindingContextChanged, so
        /// subscribers see the binding already pointing at the new context.
        /// </summary>
        protected override void OnBindingContextChanged(EventArgs e)
        {
            this.ComboPlusElement.ListData.BindingData.ListBindingManager.UpdateCurrencyManager();
            base.OnBindingContextChanged(e);
        }

        /// <summary>
        /// Hiding the control also hides an open suggestion dialog before the base raises
        /// VisibleChanged.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            AutoCompleteAssistant autoCompleteAssistant = this.ComboPlusElement.AutoCompleteAssistant;
            if (!this.Visible && autoCompleteAssistant.IsSuggestionDialogDropped)
            {
                autoCompleteAssistant.HideSuggestionDialog();
            }
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// The element gets the new font before the base runs. In Simple style the element is laid
        /// out again because the list area is part of the control.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            this.ComboPlusElement.Font = this.Font;
            base.OnFontChanged(e);
            if (DropDownStyle == ComboBoxStyle.Simple)
            {
                this.ComboPlusElement.PerformLayout();
            }
        }

        /// <summary>
        /// Padding only affects the element's layout in Simple style, so other styles only run the
        /// base.
        /// </summary>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            if (DropDownStyle == ComboBoxStyle.Simple)
            {
                this.ComboPlusElement.PerformLayout();
            }
        }

        /// <summary>
        /// Non-Simple styles use the base hit test; Simple style needs its own because the list
        /// frame lies inside the control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal sealed override bool NonclientHitTest(Point point)
        {
            bool ret = false;
            if (this.DropDownStyle != ComboBoxStyle.Simple)
            {
                ret = base.NonclientHitTest(point);
            }
            else
            {
                ret = NonclientHitTestForSimpleStyle(point);
            }

            return ret;
        }

        /// <summary>
        /// Returns true (non-client) only when the point is outside the editor and the list
        /// controller reports the point, mapped into the list sandbox, as non-client. For example,
        /// a point inside the editor gives false without asking the list at all.
        /// </summary>
        private bool NonclientHitTestForSimpleStyle(Point point)
        {
            bool retContent = false;
            bool retListFrame = false;
            bool retValue = false;

            ComboPlusElement comboPlusElement = this.ComboPlusElement;

            ComboPlusEditorView editor = comboPlusElement.Editor as ComboPlusEditorView;
            Rectangle rect = editor.ClientRectangle;
            // The editor's client rectangle is converted to container coordinates before the
            // containment test, so point must be in the control's coordinates.
            retContent = editor.RectangleVisualToContainer(rect).Contains(point);

            if (retContent == false)
            {
                // Negated: IsNC false means the point is in the list's client area and so counts
                // as client area for the control.
                retListFrame = !comboPlusElement.ListController.IsNC(comboPlusElement.ListSandBox.PointToElement(point));
            }

            if (retContent || retListFrame)
            {
                retValue = false;
            }
            else
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// e.Location is passed through PointToClient, so it is treated as screen coordinates, then
        /// mapped into the list sandbox for the list controller along with the current cursor.
        /// </summary>
        internal override void OnNonclientMouseMove(MouseEventArgs e)
        {
            base.OnNonclientMouseMove(e);
            this.ComboPlusElement.ListController.ProcessNCMouseMove(this.ComboPlusElement.ListSandBox.PointToElement(this.PointToClient(e.Location)), this.Cursor);
        }

        /// <summary>
        /// Factory for the top-level element; the element starts with FlatStyle.Standard, matching
        /// the property's DefaultValue.
        /// </summary>
        internal override FrameworkInputMan.CellType.Views.IElement CreateTopLevelElement()
        {
            ComboPlusElement element = new ComboPlusElement();
            element.FlatStyle = FlatStyleEx.Standard;
            return element;
        }

        /// <summary>
        /// The default Spin is AllowSpin true, Increment 1, SpinOnKeys true, Wrap true and
        /// SpinOnWheel true; any one differing makes this true. For example, Increment 2 with the
        /// rest at default returns true.
        /// </summary>
        internal bool ShouldSerializeSpin()
        {
            return (!Spin.AllowSpin ||
                    Spin.Increment != 1 ||
                    !Spin.SpinOnKeys ||
                    !Spin.Wrap ||
                    !Spin.SpinOnWheel);
        }

        /// <summary>
        /// Each Reset/ShouldSerialize pair below treats the same state as default: Reset restores
        /// it and ShouldSerialize returns false exactly when it holds.
        /// </summary>
        internal void ResetListDefaultColumn()
        {
            this.ListDefaultColumn = new DefaultListColumn();
        }

        internal bool ShouldSerializeListDefaultColumn()
        {
            return (!this.ListDefaultColumn.IsDefault());
        }

        internal void ResetListGridLines()
        {
            this.ListGridLines = new ListGridLines();
        }

        internal bool ShouldSerializeListGridLines()
        {
            return (!ListGridLines.IsDefaule(this.ListGridLines));
        }

        internal void ResetListHeaderPane()
        {
            ListHeaderPane.ResetListHeaderPane(this.ListHeaderPane);
        }

        internal bool ShouldSerializeListHeaderPane()
        {
            return (!ListHeaderPane.IsDefault(this.ListHeaderPane));
        }

        /// <summary>
        /// Restores the style's own Dafault colors and removes the gradient, the three values
        /// ShouldSerializeListDisabledItemStyle checks.
        /// </summary>
        internal void ResetListDisabledItemStyle()
        {
            this.ListDisabledItemStyle.BackColor = this.ListDisabledItemStyle.DafaultBackColor;
            this.ListDisabledItemStyle.ForeColor = this.ListDisabledItemStyle.DafaultForeColor;
            this.ListDisabledItemStyle.GradientEffect = null;
        }

        /// <summary>
        /// Serialized unless both colors equal their Dafault values and GradientEffect is null; the
        /// selected-item pair below uses the same three checks.
        /// </summary>
        internal bool ShouldSerializeListDisabledItemStyle()
        {
            bool ret = true;
            if (ListDisabledItemStyle.BackColor == ListDisabledItemStyle.DafaultBackColor &&
                ListDisabledItemStyle.ForeColor == ListDisabledItemStyle.DafaultForeColor &&
                ListDisabledItemStyle.GradientEffect == null)
            {
                ret = false;
            }
            return ret;
        }

        internal void ResetListSelectedItemStyle()
        {
            this.ListSelectedItemStyle.BackColor = this.ListSelectedItemStyle.DafaultBackColor;
            this.ListSelectedItemStyle.ForeColor = this.ListSelectedItemStyle.DafaultForeColor;
            this.ListSelectedItemStyle.GradientEffect = null;
        }

        internal bool ShouldSerializeListSelectedItemStyle()
        {
            bool ret = true;
            if (ListSelectedItemStyle.BackColor == ListSelectedItemStyle.DafaultBackColor &&
                ListSelectedItemStyle.ForeColor == ListSelectedItemStyle.DafaultForeColor &&
                ListSelectedItemStyle.GradientEffect == null)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// The default status bar is hidden with empty text; a hidden bar that still has text is
        /// serialized.
        /// </summary>
        internal void ResetStatusBar()
        {
            this.StatusBar.Text = String.Empty;
            this.StatusBar.Visible = false;
        }

        internal bool ShouldSerializeStatusBar()
        {
            bool ret = true;
            if (this.StatusBar.Text == String.Empty && this.StatusBar.Visible == false)
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// The DropDown pair defers to the drop-down's own ShouldSerializeSelf and ResetSelf.
        /// </summary>
        internal bool ShouldSerializeDropDown()
        {
            return this.DropDown.ShouldSerializeSelf();
        }

        internal void ResetDropDown()
        {
            this.DropDown.ResetSelf();
        }

        internal bool ShouldSerializeDropDownMaxHeight()
        {
            return ComboPlusElement.ShouldSerializeDropDownMaxHeight();
        }

        internal void ResetDropDownMaxHeight()
        {
            ComboPlusElement.ResetDropDownMaxHeight();
        }
        
        /// <summary>
        /// AlternateText is serialized when either its Null or its DisplayNull part is not at
        /// default.
        /// </summary>
        internal bool ShouldSerializeAlternateText()
        {
            return this.AlternateText.ShouldSerializeNull() || this.AlternateText.ShouldSerializeDisplayNull();
        }

        /// <summary>
        /// Computes the location of the character located closest to a specified point within the control on the current line.
        /// </summary>
        /// <param name="point">The location to use as the basis for retrieving the nearest character. This point should be expressed in coordinates that are relative to the upper-left corner of the control.</param>
        /// <returns>The zero-based index of the closest character to the point specified by pt relative to the position of the first character of the line found in pt. 
        /// If the location is outside the text area of the control on the current line, the index is the index of the last visible character of the line.</returns>
        internal int GetCharIndexFromPosition(Point point)
        {
            // Casts the text editor to EditorView; the result is whatever that editor computes for
            // the point.
            return (this.TextEditor as EditorView).GetCharIndexFromPosition(point);
        }

        /// <summary>
        /// Buffers painting by hand: a BufferedGraphics covering the client area is allocated, the
        /// window's current pixels are copied into it, the base paints on top, and the buffer is
        /// rendered to the real Graphics in one step. Areas the base does not paint keep what was
        /// already on screen.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;
#pragma warning disable 612, 618
            using (BufferedGraphics bufGrap = currentContext.Allocate(e.Graphics, this.ClientRectangle))
#pragma warning restore 612, 618
            {
                Graphics wndGrap = Graphics.FromHwnd(this.Handle);
                IntPtr sourcedc = wndGrap.GetHdc();
                IntPtr targedc = bufGrap.Graphics.GetHdc();
                // Copies the window's current pixels into the buffer with BitBlt, width by height
                // from the origin; both device contexts are released and the window Graphics is
                // disposed right after.
                GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods.BitBlt(targedc, 0, 0, this.Width, this.Height, sourcedc, 0, 0, 0xcc0020);
                bufGrap.Graphics.ReleaseHdc(targedc);
                wndGrap.ReleaseHdc(sourcedc);
                wndGrap.Dispose();
                PaintEventArgs pe = new PaintEventArgs(bufGrap.Graphics, e.ClipRectangle);
                // The base paints into the buffer's Graphics with the original clip rectangle.
                base.OnPaint(pe);
                bufGrap.Render(e.Graphics);
            }
        }

        /// <summary>
        /// Before base processing, a left-button press sets __leftButtonDown and clears
        /// __gotFocusByLeftButtonClick on the editor; a focus message copies __leftButtonDown into
        /// __gotFocusByLeftButtonClick.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_LBUTTONDOWN)
            {
                (this.TextEditor as TextEditor).__leftButtonDown = true;
                (this.TextEditor as TextEditor).__gotFocusByLeftButtonClick = false;
            }
            else if (m.Msg == NativeMethods.WM_SETFOCUS)
            {
                (this.TextEditor as TextEditor).__gotFocusByLeftButtonClick = (this.TextEditor as TextEditor).__leftButtonDown;
            }

            base.WndProc(ref m);

            // After base processing of a left-button press the same two values are written again,
            // replacing anything set while the base handled that message.
            if (m.Msg == NativeMethods.WM_LBUTTONDOWN)
            {
                (this.TextEditor as TextEditor).__leftButtonDown = true;
                (this.TextEditor as TextEditor).__gotFocusByLeftButtonClick = false;
            }
        }

        /// <summary>
        /// Gets or sets the current value of the GcComboBox, as specified by the ValueSubItemIndex property. 
        /// </summary>
        [Bindable(true)]
        [Browsable(false)]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SRCategory("Category.Data"), SRDescription("GcComboBox.SelectedValue")]
        public object SelectedValue
        {
            // Returns null when nothing is selected or ValueSubItemIndex is outside 0 to
            // SubItems.Count - 1. For example, index 1 with three sub-items returns
            // SubItems[1].Value, while index 3 or -1 returns null.
            get
            {
                object ret = null;
                if (this.SelectedItem != null && this.ValueSubItemIndex > -1 && this.ValueSubItemIndex < this.SelectedItem.SubItems.Count)
                {
                    ret = this.SelectedItem.SubItems[this.ValueSubItemIndex].Value;
                }
                return ret;
            }
            // Searches the ValueSubItemIndex column with -1 as startIndex and assigns whatever
            // FindObject returns straight to SelectedIndex, which in turn runs the SelectedIndex
            // setter's filter and property brackets.
            set
            {
                if (value != this.SelectedValue)
                {
                    ComboPlusElement.PerformCloseAutoFilter();
                }
                int index = this.Items.FindObject(value, -1, this.ValueSubItemIndex);
                this.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Gets or sets the index of the subitem whose value is used to populate the ValueMember property of the GcComboBox.
        /// </summary>
        [DefaultValue(0)]
        [SRCategory("Category.Behavior"), SRDescription("GcComboBox.ValueSubItemIndex")]
        public int ValueSubItemIndex
        {
            get
            {
                return _valueSubItemIndex;
            }
            // Values below -1 throw; -1 is allowed. A real change raises SelectedValueChanged,
            // because the same selection now yields a value from a different sub-item.
            set
            {
                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException("ValueSubItemIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "ValueSubItemIndex", value, -1));
                }
                if (_valueSubItemIndex != value)
                {
                    _valueSubItemIndex = value;
                    OnSelectedValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Key for SelectedValueChanged, raised from index changes, the element's value changes and
        /// ValueSubItemIndex changes.
        /// </summary>
        private static readonly object SelectedValueChangedKey = new object();
        [SRCategory("Category.PropertyChanged"), SRDescription("GcComboBox.SelectedValueChanged")]
        public event EventHandler SelectedValueChanged
        {
            add
            {
                this.Events.AddHandler(SelectedValueChangedKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(SelectedValueChangedKey, value);
            }
        }

        /// <summary>
        /// Fires the SelectedValueChanged event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSelectedValueChanged(EventArgs e)
        {
            EventHandler eventHandler = this.Events[SelectedValueChangedKey] as EventHandler;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        #region Auto Complete

        /// <summary>
        /// Keystrokes are intercepted only for DropDownList style with auto-complete on and
        /// ListItems as the source; in every other setup the base handles the message alone.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessKeyEventArgs(ref Message m)
        {
            bool ret = false;
            if (this.AutoCompleteMode != System.Windows.Forms.AutoCompleteMode.None &&
                this.AutoCompleteSource == System.Windows.Forms.AutoCompleteSource.ListItems &&
                this.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                ret = AutoCompleteInterceptKeystroke(m);
            }

            // When the interceptor returns true the keystroke is consumed and the base never sees
            // it.
            return ret || base.ProcessKeyEventArgs(ref m);
        }

        /// <summary>
        /// The getter turns a null backing field into an empty string, so callers can take Length
        /// or append without a null check.
        /// </summary>
        private string CacheText
        {
            get
            {
                if (_cacheText == null)
                    return string.Empty;
                return _cacheText;
            }
            set
            {
                if (value == null)
                    _cacheText = string.Empty;
                _cacheText = value;
            }
        }

        /// <summary>
        /// Typed-prefix search for DropDownList style. Within one second of the previous keystroke
        /// a character extends CacheText and selects the first selectable item starting with it;
        /// after a longer pause a character starts a new prefix. For example, typing a then b
        /// quickly: a sets CacheText to a if some item after the current one starts with it, then
        /// ab, if found at index 5, selects 5 and the b is consumed.
        /// </summary>
        private bool AutoCompleteInterceptKeystroke(Message m)
        {
            string text;
            char ch;
            int index;
            switch (m.Msg)
            {
                // For message 0x100 only Delete is handled: the prefix is cleared, the clock
                // restarted, the first item selected if any exist, and false returned so the base
                // still processes the key.
                case 0x100:
                    if (m.WParam == (IntPtr)Keys.Delete)
                    {
                        CacheText = "";
                        _autoCompleteTwoStrokeInterval = DateTime.Now.Ticks;
                        if (Items.Count > 0)
                        {
                            SelectedIndex = 0;
                        }
                        return false;
                    }
                    break;

                // For message 0x102 the character comes from WParam. Backspace and Escape get
                // special handling; every other character goes to the timing logic below.
                case 0x102:
                    ch = (char)(long)m.WParam;
                    switch (ch)
                    {
                        // After more than a second, or with at most one cached character,
                        // backspace clears the prefix and selects item 0 if items exist; otherwise
                        // it drops the last character and selects the first selectable match of
                        // what is left. It always returns false, so the base sees backspace too.
                        case '\b':
                            if (DateTime.Now.Ticks - _autoCompleteTwoStrokeInterval > 10000000L ||
                                CacheText.Length <= 1)
                            {
                                CacheText = "";
                                if (Items.Count > 0)
                                {
                                    SelectedIndex = 0;
                                }
                            }
                            else
                            {
                                CacheText = CacheText.Remove(CacheText.Length - 1);
                                SelectedIndex = ComboPlusElement.FindFirstStartWithAndCanBeSelectedIndex(CacheText);
                            }
                            _autoCompleteTwoStrokeInterval = DateTime.Now.Ticks;
                            return false;

                        // Escape only clears the prefix and then falls through to the timing
                        // logic; the drop-down check below skips it.
                        case '\x001b':
                            CacheText = "";
                            break;
                    }
                    // Opens the list for a typed character unless it is Escape or Enter, the list
                    // is already open, or the mode is Suggest.
                    if (!DroppedDown && ch != '\x001b' && ch != '\r' && AutoCompleteMode != System.Windows.Forms.AutoCompleteMode.Suggest)
                    {
                        DroppedDown = true;
                    }
                    // After a pause of more than one second the character starts a new prefix. It
                    // is cached only if an item after the current selection starts with it, the
                    // selection is not changed here, and false lets the base handle the character.
                    if (DateTime.Now.Ticks - _autoCompleteTwoStrokeInterval > 10000000L)
                    {
                        text = new string(ch, 1);
                        if (ComboPlusElement.FindNextStartWithAndCanBeSelectedIndex(text, SelectedIndex) != -1)
                        {
                            CacheText = text;
                        }
                        _autoCompleteTwoStrokeInterval = DateTime.Now.Ticks;
                        return false;
                    }
                    else
                    {
                        // Within one second the character is appended. If no selectable item
                        // starts with the longer text, CacheText and the selection stay as they
                        // were, but true is still returned, so the character is consumed either
                        // way.
                        text = CacheText + ch;
                        index = ComboPlusElement.FindFirstStartWithAndCanBeSelectedIndex(text);
                        if (index != -1)
                        {
                            CacheText = text;
                            if (index != SelectedIndex)
                            {
                                SelectedIndex = index;
                            }
                        }
                        _autoCompleteTwoStrokeInterval = DateTime.Now.Ticks;
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Leaving the control clears the typed prefix under the same three conditions that turn on
        /// interception; the element's inner editor state is updated before the base runs.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (this.AutoCompleteMode != System.Windows.Forms.AutoCompleteMode.None &&
                this.AutoCompleteSource == System.Windows.Forms.AutoCompleteSource.ListItems &&
                this.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                CacheText = "";
            }
            ComboPlusElement.UpdateInnerEditorState();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// On focus the base runs first, then the element's inner editor state is updated;
        /// OnLostFocus does these in the opposite order.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            ComboPlusElement.UpdateInnerEditorState();
        }

        /// <summary>
        /// For editable styles with auto-complete on, the element tries to match the typed text to
        /// an item before the base raises Validating, so validating handlers see the matched
        /// result.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            if (this.AutoCompleteMode != System.Windows.Forms.AutoCompleteMode.None && this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                ComboPlusElement.TryMatchItemForAutoComplete();
            }
            base.OnValidating(e);
        }

        #endregion

        /// <summary>
        /// Touch grippers are never offered in DropDownList style, where the text is not edited
        /// directly.
        /// </summary>
        internal override bool SupportTouchGrippers
        {
            get
            {
                return base.SupportTouchGrippers && (this.DropDownStyle != ComboBoxStyle.DropDownList);
            }
        }

        /// <summary>
        /// Item positions are marked dirty and laid out again only when the drop-down was opened by
        /// touch. This path uses the cached field without a null check.
        /// </summary>
        internal override void OnTouchDropDownScalePropertyChanged()
        {
            if (this.DeviceTypeCauseDropDown == GrapeCity.Win.MultiTouch.User32.MessageDeviceType.Touch)
            {
                _comboPlusElement.ListData.DirtyAllItemLocation();
                _comboPlusElement.ListData.PerformLayout();
            }
        }

        /// <summary>
        /// Registered in InitializeComponents as the list data's display-length delegate. Simple
        /// style passes the length through unchanged; other styles ask the base.
        /// </summary>
        internal override int GetDropDownDisplayLength(int length)
        {
            if (this.DropDownStyle == ComboBoxStyle.Simple)
            {
                return length;
            }
            else
            {
                return base.GetDropDownDisplayLength(length);
            }
        }
        /// <summary>
        /// Same relayout as for a touch scale change, but guarded for a missing element and run for
        /// any device type.
        /// </summary>
        internal override void OnDeviceTypeCauseDropDownPropertyChanged()
        {
            if (_comboPlusElement != null)
            {
                _comboPlusElement.ListData.DirtyAllItemLocation();
                _comboPlusElement.ListData.PerformLayout();
            }
        }

        #region New Properties

        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.TextFormat"), DefaultValue("")]
        public string TextFormat
        {
            get
            {
                return this.ComboPlusElement.TextFormat;
            }
            // A changed text format closes the auto filter before the element applies it.
            set
            {
                if(value != this.TextFormat)
                {
                    this.ComboPlusElement.PerformCloseAutoFilter();
                }
                this.ComboPlusElement.TextFormat = value;
            }
        }

        [SRCategory("Category.Behavior"), SRDescription("ComboPlus.ListDescriptionFormat"), DefaultValue("")]
        public string ListDescriptionFormat
        {
            get
            {
                return this.ComboPlusElement.ListData.DescriptionFormat;
            }
            // An ArgumentException from the list data is replaced by one with a localized message
            // that names ListDescriptionFormat and the rejected value; the original exception is
            // not kept.
            set
            {
                try
                {
                    this.ComboPlusElement.ListData.DescriptionFormat = value;
                }
                catch (ArgumentException )
                {
                    throw new ArgumentException(SR.GetString("FormatException.ValueIsNotValid", "ListDescriptionFormat", value));
                }
            }
        }

        /// <summary>
        /// The default side-button list holds one DropDownButton type; subclasses can override to
        /// change it.
        /// </summary>
        protected internal virtual List<Type> GetDefaultSideButtonTypes()
        {
            List<Type> defaultSideButtonTypes = new List<Type>();
            defaultSideButtonTypes.Add(typeof(DropDownButton));
            return defaultSideButtonTypes;
        }

        /// <summary>
        /// Empty hook for subclasses to adjust the default side buttons once they exist.
        /// </summary>
        protected internal virtual void InitializeDefaultSideButtons(SideButtonBase[] defaultSideButtons)
        {
        }

        /// <summary>
        /// F2 maps to ShortcutClear and Ctrl+Enter to ApplyRecommendedValue; the strings are method
        /// names, and ApplyRecommendedValue is marked with ShortcutAction above. Dictionary.Add
        /// throws if a key is added twice.
        /// </summary>
        protected internal override Dictionary<Keys, string> GetDefaultShortcuts()
        {
            var shortcuts = new Dictionary<Keys, string>();
            shortcuts.Add(Keys.F2, "ShortcutClear");
            shortcuts.Add(Keys.Control | Keys.Enter, "ApplyRecommendedValue");
            return shortcuts;
        }

        [SRCategory("Category.Appearance")]
        [DefaultValue(false)]
        [SRDescription("ComboPlus.UseCompatibleDrawing")]
        public bool UseCompatibleDrawing 
        { 
            get
            {
              return ComboPlusElement.UseCompatibleDrawing; 
            }
            set 
            {
                ComboPlusElement.UseCompatibleDrawing = value;
            }
        }
        #endregion
        /// <summary>
        /// The auto filter is closed before the base clears the content.
        /// </summary>
        public override void Clear()
        {
            this.ComboPlusElement.PerformCloseAutoFilter();
            base.Clear();
        }

        [SRCategory("Behavior"),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [SRDescription("ComboPlus.AutoFilter")]
        public AutoFilter AutoFilter
        {
            get
            {
                return this.ComboPlusElement.AutoFilter;
            }
        }
        /// <summary>
        /// Defers to the auto filter's own ShouldSerializeSelf.
        /// </summary>
        internal bool ShouldSerializeAutoFilter()
        {
            return this.AutoFilter.ShouldSerializeSelf();
        }

        /// <summary>
        /// Accessibility wrapper. The children it reports depend on the style: side buttons for
        /// DropDown and DropDownList, and the list frame's children for Simple.
        /// </summary>
        private class GcComboBoxAccessibleObject : FrameworkInputMan.CellType.Accessibility.GcControlAccessibleObject
        {
            public GcComboBoxAccessibleObject(GcComboBox comboBox)
                : base(comboBox)
            {
            }

            private GcComboBox GcComboBox
            {
                get
                {
                    return base.Owner as GcComboBox;
                }
            }

            /// <summary>
            /// Adds ReadOnly to the base states whenever the control is read-only.
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates states = base.State;
                    if (this.GcComboBox.ReadOnly)
                    {
                        states |= AccessibleStates.ReadOnly;
                    }
                    return states;
                }
            }

            /// <summary>
            /// The accessible value is the control's Text, so setting it goes through the Text
            /// setter with its auto-filter and designer checks.
            /// </summary>
            public override string Value
            {
                get
                {
                    return this.GcComboBox.Text;
                }
                set
                {
                    this.GcComboBox.Text = value;
                }
            }

            protected override AccessibleRole GetAccessibleRoleImpl()
            {
                return AccessibleRole.ComboBox;
            }

            /// <summary>
            /// Simple style replaces the side-button count with the list frame's child count
            /// instead of adding to it.
            /// </summary>
            public override int GetChildCount()
            {
                int count = this.GcComboBox.SideButtons.Count;
                if (this.GcComboBox.DropDownStyle == ComboBoxStyle.Simple)
                {
                    count = ComboBaseElement.ComboListFrameAccessibleObjectHelper.GetChildCount(this.GcComboBox.ComboPlusElement);
                }
                return count;
            }

            /// <summary>
            /// Simple style hands every index to the list frame helper. Otherwise, an index within
            /// the side buttons returns that button's accessibility object if its inner button is a
            /// Control; any other index or inner button yields null.
            /// </summary>
            protected override AccessibleObject GetChildCore(int index)
            {
                if (this.GcComboBox.DropDownStyle == ComboBoxStyle.Simple)
                {
                    return ComboBaseElement.ComboListFrameAccessibleObjectHelper.GetChild(this.GcComboBox.ComboPlusElement, index);
                }
                if (index >= 0 && index < this.GcComboBox.SideButtons.Count)
                {
                    FrameworkInputMan.CellType.Views.Controls.Control button = this.GcComboBox.SideButtons[index].InnerButton as FrameworkInputMan.CellType.Views.Controls.Control;
                    if (button is SpinButtonView)
                    {
                        // Spin buttons get an accessible name made of the owner's name, an
                        // underscore and the index, for example comboBox1_1 for index 1.
                        button.AccessibilityObject.Name = base.Owner.Name + "_" + index.ToString(CultureInfo.InvariantCulture);
                    }
                    if (button != null)
                    {
                        return button.AccessibilityObject;
                    }
                }
                return null;
            }
        }
    }
}
