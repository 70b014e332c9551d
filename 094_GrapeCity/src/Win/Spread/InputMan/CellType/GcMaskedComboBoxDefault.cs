/*
 * Holds construction, initialization, the event surface, the mask-field properties and the
 * serialization hooks of GcMaskedComboBox. InitializeComponents caches the element, registers the
 * forwarding handlers, gives the list callbacks for the binding context and display length, builds
 * the Fields wrapper, and hooks the editor's value changes; Dispose undoes this. Each event keeps
 * its handlers in the Events list under a static key, and its On method looks up the combined
 * delegate and calls it. Control-level MaskField objects are matched to the editor's fields by
 * position.
 */
using System;
using static GrapeCity.Win.MultiTouch.User32;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Security.Authentication;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Core;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;
using ControlStyles = System.Windows.Forms.ControlStyles;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using MaskField = GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskField;
	partial class GcMaskedComboBox : FieldsEditorControl
	{
		/// <summary>
		/// Text captured just before the field collection changes. OnFieldsCollectionChanged
		/// compares it with the new text to decide whether the selection is stale.
		/// </summary>
		private string _oldText;
		/// <summary>
		/// Wrapper over the editor's field collection. ActiveField and DefaultActiveField map
		/// editor fields to wrappers by position, so the two collections are read at the same
		/// index.
		/// </summary>
		private GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFieldCollection _fields;

		#region Constructor
		/// <summary>
		/// コンストラクタ
		/// </summary>
        public GcMaskedComboBox()
		{
			// Both public constructors set the drop-down's AllowResize to the class default and
			// turn off the UserPaint style.
			this.DropDown.AllowResize = _defaultAllowResize;
            SetStyle(ControlStyles.UserPaint, false);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="container">コンポーネント コンテナをあらわす IContainer あるいはそのアダプタ。</param>
		public GcMaskedComboBox(System.ComponentModel.IContainer container)
			: base(container)
		{
			this.DropDown.AllowResize = _defaultAllowResize;
            SetStyle(ControlStyles.UserPaint, false);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dummy1">無視されます。</param>
		/// <param name="dummy2">無視されます。</param>
        internal GcMaskedComboBox(object dummy1, object dummy2)
        {
            // The internal constructor checks that the assembly calling it is authorized and
            // throws AuthenticationException otherwise. Unlike the public constructors, it does
            // not set AllowResize.
            bool bAuth = CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly());
            if (!bAuth) throw new AuthenticationException();
            SetStyle(ControlStyles.UserPaint, false);
		}
		#endregion Constructor

        #region Initialize Components
        /// <summary>
        /// Order matters here: MaskedComboElement is read only after base.InitializeComponents. It
        /// is cached for LogoutEvents, Dispose and the device-type handlers, and the handlers are
        /// registered before any field or value wiring.
        /// </summary>
        internal override void InitializeComponents()
		{
			base.InitializeComponents();

			this.DropDown.DEFAULT_ALLOW_RESIZE = _defaultAllowResize;
			// The cached element lets LogoutEvents and Dispose release this instance even if
			// TopLevelElement later reads differently.
			this._maskedComboBoxElement = this.MaskedComboElement;
			RegisterEvents();

			MaskedComboBoxElement maskedComboElement =this.MaskedComboElement;
			// The delegate reads BindingContext each time it is called, so the list always sees
			// the control's current context rather than a copy.
			maskedComboElement.ListData.BindingData.ListBindingManager.GetControlBindingContext = delegate{
				return this.BindingContext;
			};

			// The list asks this control for display lengths; the override below returns the
			// length unchanged in Simple style.
			maskedComboElement.ListData.CalculateDisplayLengthDelegate = GetDropDownDisplayLength;

			// Must run before anything reads Fields; until then _fields is null.
			InitFields();

			// Editor value changes are raised as ValueChanged on this control. Dispose removes
			// this handler.
			this.InnerEditor.ValueChanged += new EventHandler(InnerEditor_ValueChanged);

			// AlternateText is built over the editor here, so the property returns null before
			// initialization.
			this._maskAlternateText = new MaskedComboAlternateText(this.InnerEditor);
		
		}
		/// <summary>
		/// After base adorning, registers the customize widget for this control.
		/// </summary>
		internal override void InitializeAdorning()
		{
			base.InitializeAdorning();
			CustomizeDefaultHelper.AddWidget(this, null);
		}

        // fields
        internal virtual void InitFields()
        {
            // Wraps the editor's fields and subscribes to their changes, so edits to the
            // collection update the saved text and the selection. The method is virtual so
            // subclasses can change how fields are set up.
            this._fields = new GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFieldCollection(InnerEditor.Fields as GrapeCity.Win.Views.MaskFieldCollection);
            _fields.CollectionChanging += new CollectionChangeEventHandler(this.OnFieldsCollectionChanging);
            _fields.CollectionChanged += new CollectionChangeEventHandler(this.OnFieldsCollectionChanged);
        }

		#endregion Initialize Components

		#region Dispose
		/// <summary>
		/// When disposing, it removes the forwarding handlers and the editor value handler, then
		/// disposes the element and ListColumns. base.Dispose runs in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers go first, so disposing the element cannot raise events into this
				// control.
				LogoutEvents();

				if (this.InnerEditor != null)
				{
					this.InnerEditor.ValueChanged -= new EventHandler(InnerEditor_ValueChanged);
				}

				// The cached element is disposed, not TopLevelElement, matching what
				// RegisterEvents subscribed to.
				if (this._maskedComboBoxElement != null)
				{
					this._maskedComboBoxElement.Dispose();
				}


				this.ListColumns.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Dispose

		#region EventHandler
		/// <summary>
		/// Unlike the other events here, add and remove do not filter out null handlers.
		/// </summary>
		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcMaskedComboBox.ValueChanged")]
		public event EventHandler ValueChanged
		{
			add
			{
				Events.AddHandler(EventValueChanged, value);
			}
			remove
			{
				Events.RemoveHandler(EventValueChanged, value);
			}
		}
		private static readonly object EventValueChanged = new object();

		#region DefaultMaskedEventForward
		/// <summary>
		/// While the control is initializing, the event is suppressed, so values set during
		/// initialization do not reach handlers.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (this.Initializing)
			{
				return;
			}
			EventHandler handler = (EventHandler)Events[EventValueChanged];
			if (handler != null)
				handler(this, e);
		}

		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcMaskedComboBox.DropDownStyleChanged")]
		public event EventHandler DropDownStyleChanged
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DropDownStyleChangedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DropDownStyleChangedKey, value);
				}
			}
		}

		/// <summary>
		/// The raise methods that take a sender pass it on unchanged; the element forwarders always
		/// pass this control.
		/// </summary>
		protected virtual void OnDropDownStyleChanged(object sender, EventArgs e)
		{
			EventHandler handler = Events[DropDownStyleChangedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.Action")]
		[SRDescription("GcMaskedComboBox.DropDownOpening")]
		public event EventHandler<DropDownOpeningEventArgs> DropDownOpening
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DropDownOpeningEventKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DropDownOpeningEventKey, value);
				}
			}
		}

		/// <summary>
		/// The event args from the element are passed on as the same object, so handlers receive
		/// the element's instance.
		/// </summary>
		protected virtual void OnDropDownOpening(DropDownOpeningEventArgs e)
		{
			EventHandler<DropDownOpeningEventArgs> handler = Events[DropDownOpeningEventKey] as EventHandler<DropDownOpeningEventArgs>;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		[SRCategory("Category.Action")]
		[SRDescription("GcMaskedComboBox.DropDownOpened")]
		public event EventHandler DropDownOpened
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DropDownOpenedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DropDownOpenedKey, value);
				}
			}
		}

		protected virtual void OnDropDownOpened(object sender, EventArgs e)
		{
			EventHandler handler = Events[DropDownOpenedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.Action")]
		[SRDescription("GcMaskedComboBox.DropDownClosing")]
		public event EventHandler<DropDownClosingEventArgs> DropDownClosing
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DropDownClosingEventKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DropDownClosingEventKey, value);
				}
			}
		}

		protected virtual void OnDropDownClosing(DropDownClosingEventArgs e)
		{
			EventHandler<DropDownClosingEventArgs> handler = Events[DropDownClosingEventKey] as EventHandler<DropDownClosingEventArgs>;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		[SRCategory("Category.Action")]
		[SRDescription("GcMaskedComboBox.DropDownClosed")]
		public event EventHandler DropDownClosed
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DropDownClosedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DropDownClosedKey, value);
				}
			}
		}

		protected virtual void OnDropDownClosed(object sender, EventArgs e)
		{
			EventHandler handler = Events[DropDownClosedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcMaskedComboBox.SelectedIndexChanged")]
		public event EventHandler SelectedIndexChanged
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(SelectedIndexChangedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(SelectedIndexChangedKey, value);
				}
			}
		}

		/// <summary>
		/// Raised from the element forwarder, which also raises SelectedValueChanged right after.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			EventHandler handler = Events[SelectedIndexChangedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcComboBox.ListSelectedItemIndexChanged")]
		public event EventHandler ListSelectedItemIndexChanged
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(ListSelectedItemIndexChangedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(ListSelectedItemIndexChangedKey, value);
				}
			}
		}

		protected virtual void OnListSelectedItemIndexChanged(object sender, EventArgs e)
		{
			EventHandler handler = Events[ListSelectedItemIndexChangedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.Action")]
		[SRDescription("GcComboBox.SpinDown")]
		public event EventHandler SpinDown
		{

			add
			{
				if (value != null)
				{
					Events.AddHandler(SpinDownKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(SpinDownKey, value);
				}
			}
		}

		protected virtual void OnSpinDown(object sender, EventArgs e)
		{
			EventHandler handler = Events[SpinDownKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.Action")]
		[SRDescription("GcComboBox.SpinUp")]
		public event EventHandler SpinUp
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(SpinUpKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(SpinUpKey, value);
				}
			}
		}

		protected virtual void OnSpinUp(object sender, EventArgs e)
		{
			EventHandler handler = Events[SpinUpKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		/// <summary>
		/// Static identity keys for the Events list, one per event. The list itself belongs to each
		/// instance, so sharing the keys does not share handlers.
		/// </summary>
		static readonly object DropDownStyleChangedKey = new object();
		static readonly object DropDownOpeningEventKey = new object();
		static readonly object DropDownOpenedKey = new object();
		static readonly object DropDownClosingEventKey = new object();
		static readonly object DropDownClosedKey = new object();
		static readonly object SelectedIndexChangedKey = new object();
		static readonly object ListSelectedItemIndexChangedKey = new object();
		static readonly object SpinDownKey = new object();
		static readonly object SpinUpKey = new object();
		#endregion DefaultMaskedEventForward

		#region Binding EventHandler
		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcMaskedComboBox.DataSourceChanged")]
		public event EventHandler DataSourceChanged
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DataSourceChangedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DataSourceChangedKey, value);
				}
			}
		}

		protected virtual void OnDataSourceChanged(object sender, EventArgs e)
		{
			EventHandler handler = Events[DataSourceChangedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcMaskedComboBox.DataMemberChanged")]
		public event EventHandler DataMemberChanged
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DataMemberChangedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DataMemberChangedKey, value);
				}
			}
		}

		protected virtual void OnDataMemberChanged(object sender, EventArgs e)
		{
			EventHandler handler = Events[DataMemberChangedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		[SRCategory("Category.PropertyChanged")]
		[SRDescription("GcMaskedComboBox.DataPropertyNameChanged")]
		public event EventHandler DataPropertyNameChanged
		{
			add
			{
				if (value != null)
				{
					Events.AddHandler(DataPropertyNameChangedKey, value);
				}
			}
			remove
			{
				if (value != null)
				{
					Events.RemoveHandler(DataPropertyNameChangedKey, value);
				}
			}
		}

		protected virtual void OnDataPropertyNameChanged(object sender, EventArgs e)
		{
			EventHandler handler = Events[DataPropertyNameChangedKey] as EventHandler;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		/// <summary>
		/// Keys for the three binding events, which are forwarded from the list binding manager and
		/// ListData.
		/// </summary>
		static readonly object DataSourceChangedKey = new object();
		static readonly object DataMemberChangedKey = new object();
		static readonly object DataPropertyNameChangedKey = new object();
		#endregion Binding EventHandler
		#endregion EventHandler

		#region Property
		/// <summary>
		/// The element's editor cast to the masked combo editor. Field, value and text features of
		/// this class all go through it.
		/// </summary>
		internal GrapeCity.Win.Views.MaskedComboBoxEditor InnerEditor
		{
			get { return this.MaskedComboElement.Editor as GrapeCity.Win.Views.MaskedComboBoxEditor; }
		}
		/// <summary>
		/// Exposes the masked editor as the generic text editor that the base editing code uses.
		/// </summary>
		internal override GrapeCity.Win.Views.ITextEditor TextEditor
		{
			get
            {
                return this.InnerEditor;
            }
		}

		/// <summary>
		/// Created in InitializeComponents; null before that.
		/// </summary>
		MaskedComboAlternateText _maskAlternateText;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] // designer 使用
		[SRCategory("Category.Field")]
		[SRDescription("GcMaskedComboBox.AlternateText")]
		public MaskedComboAlternateText AlternateText
		{
			get { return this._maskAlternateText; }
		}

		/// <summary>
		/// Side buttons of the element. The accessible object reports them as children outside
		/// Simple style.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[SRCategory("Category.Button")]
		[SRDescription("GcMaskedComboBox.SideButtons")]
		public SideButtonCollection SideButtons
		{
			get
			{
				return MaskedComboElement.SideButtons;
			}
		}
		/// <summary getPath="/GcSpread/InputMan/Members[@name ='EditBase']/AcceptsCrLf/*"/>
        [DefaultValue(CrLfMode.NoControl)]
        [SRCategory("Category.Behavior")]
        [SRDescription("EditBase.AcceptsCrLf")]
		public CrLfMode AcceptsCrLf
		{
			get
			{
				return this.InnerEditor.AcceptsCrLf;
			}
			set
			{
				// Undefined enum values throw before the editor is touched.
				if (!Enum.IsDefined(typeof(CrLfMode), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CrLfMode));
				}
				this.InnerEditor.AcceptsCrLf = value;
			}
		}
		/// <summary getPath="/GcSpread/InputMan/Members[@name ='EditBase']/AcceptsTabChar/*"/>
        [DefaultValue(TabCharMode.NoControl)]
        [SRCategory("Category.Behavior")]
        [SRDescription("EditBase.AcceptsTabChar")]
        public TabCharMode AcceptsTabChar
        {
            get
            {
                return this.InnerEditor.AcceptsTabChar;
            }
            set
            {
                // Same check as AcceptsCrLf: undefined TabCharMode values are rejected.
                if (!Enum.IsDefined(typeof(TabCharMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(TabCharMode));
                }
                this.InnerEditor.AcceptsTabChar = value;
            }
        }

		[Browsable(true)]
		[DefaultValue(true)]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcMaskedComboBox.AutoConvert")]
		public virtual bool AutoConvert
		{
			get { return InnerEditor.AutoConvert; }
			set { InnerEditor.AutoConvert = value; }
		}

		// Fields
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]// designer 使用
		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcMaskedComboBoxFieldsEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
		[SRCategory("Category.Field")]
		[SRDescription("GcMaskedComboBox.Fields")]
		[MergableProperty(false)]
		public GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFieldCollection Fields
		{
			get { return this._fields; }
		}

		/// <summary>
		/// Finds the editor's active field, looks up its position in the editor's collection, and
		/// returns the wrapper at that position. A position outside the wrapper collection returns
		/// null.
		/// </summary>
		[Browsable(false)]
		public MaskField ActiveField
		{
			get
			{
				GrapeCity.Win.Views.Field activeField = InnerEditor.ActiveField;
				if (activeField != null)
				{
					int pos = InnerEditor.Fields.IndexOf(activeField);
					// The bounds check covers a missing field (-1) as well as a wrapper collection
					// shorter than the editor's.
					if (pos >= 0 && pos < this.Fields.Count)
					{
						return this.Fields[pos];
					}
				}
				return null;
			}
		}


		/// <summary>
		/// The getter maps the editor's default field to a wrapper by position. The setter accepts
		/// null to clear it, rejects literal fields, and, outside initialization, rejects fields
		/// whose implementation is not in the editor's collection.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(GcMaskedComboBoxDefaultActiveFieldTypeConverter))]
		[SRDescription("GcMaskedComboBox.DefaultActiveField")]
		[SRCategory("Category.Behavior")]
		public MaskField DefaultActiveField
		{
			get
			{
				GrapeCity.Win.Views.Field activeField = InnerEditor.DefaultActiveField;
				if (activeField != null)
				{
					int pos = InnerEditor.Fields.IndexOf(activeField);
					if (pos != -1)
					{
						return this.Fields[pos];
					}
				}
				return null;
			}
			set
			{
				// Null clears the default active field without any checks.
				if (value == null)
				{
					this.InnerEditor.DefaultActiveField = null;
				}
				else if (value is GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskLiteralField)
				{
					// Literal fields are rejected with ArgumentException.
					throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldNotBe", "MaskLiteralField"));
				}
				else
				{
					// During initialization the membership check is skipped and the field is
					// stored as given.
					if (!this.Initializing && !this.InnerEditor.Fields.Contains(value.FieldImp))
					{
						throw new ArgumentException(SR.GetString("FieldsEditor.DefaultActiveField"));
					}

					this.InnerEditor.DefaultActiveField = value.FieldImp;
				}
			}
		}

		//DesignerSerializationVisibility.Content attribute is required by the designer。
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcMaskedComboBox.Spin")]
		public Spin Spin
		{
			get { return MaskedComboElement.Spin; }
		}

		/// <summary>
		/// Simple style: adds the vertical border, the editor height, the heights of items whose
		/// ActualVisible is true, the status bar if shown, the vertical list border, and the header
		/// if visible. For example, border 4, editor 20, three visible items of 16, no status bar,
		/// list border 2 and a hidden header give 4+20+48+0+2+0 = 74.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SRCategory("Category.Layout")]
		[SRDescription("EditBase.PreferredHeight")]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public int PreferredHeight
		{
            get
            {
                // Other styles use the standard PreferredSize height.
                if (DropDownStyle == ComboBoxStyle.Simple)
                {
                    int listHeight = 0;
                    // Hidden items add nothing, so the height follows the items actually shown.
                    foreach (ListItem item in MaskedComboElement.ListData.Items)
                    {
                        if (item.ActualVisible)
                        {
                            listHeight += item.Height;
                        }
                    }
                    return MaskedComboElement.Border.BorderSize.Vertical +
                           MaskedComboElement.Editor.Height +
                           listHeight +
                           (MaskedComboElement.ListFrame.ShowStatusBar ? MaskedComboElement.ListFrame.StatusBars.Height : 0) +
                           MaskedComboElement.ListFrame.ListBorder.BorderSize.Vertical +
                           (ListHeaderPane.Visible ? ListHeaderPane.Height : 0);
                }
                else
                {
                    return PreferredSize.Height;
                }

            }
		}
		/// <summary>
		/// Exposes the protected DesignMode value to internal callers.
		/// </summary>
		internal bool IsDesignMode 
		{
			get { return this.DesignMode; } 
		}

		/// <summary>
		/// Gets or sets a value indicating whether the editor displays the recommended value in empty fields when the control gets the focus.
		/// </summary>
		/// <value>
		/// true to display the recommended value in the empty fields;otherwise, false. The default is false.
		/// </value>
		[SRCategory("Category.Behavior")]
		[SRDescription("GcMaskedComboBox.ShowRecommendedValue")]
		[DefaultValue(false)]
		public bool ShowRecommendedValue
		{
			get { return this.InnerEditor.ShowRecommendedValue; }
			set { this.InnerEditor.ShowRecommendedValue = value;  }
		}

		/// <summary>
		/// Gets or sets a value indicating the recommended value in empty fields when the control gets the focus.
		/// </summary>
		/// <value>
		/// The default is empty string (""). <see cref="System.String.Empty"/>.
		/// </value>
		[SRCategory("Category.Behavior")]
		[SRDescription("GcMaskedComboBox.RecommendedValue")]
		[DefaultValue("")]
		public string RecommendedValue
		{
			get { return this.InnerEditor.RecommendedValue; }
			set { this.InnerEditor.RecommendedValue = value;  }
		}

		/// <summary>
		/// Forwards to the editor's Value, which is separate from Text.
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[SRCategory("Category.Value")]
		[SRDescription("GcMaskedComboBox.Value")]
		[RefreshProperties(RefreshProperties.All)]
		public string Value
		{
			get { return this.InnerEditor.Value; }
			set { this.InnerEditor.Value = value; }
		}

		/// <summary>
		/// Setting the same text does nothing. A real change closes the auto filter and then
		/// reaches the element, except during the designer's initialization of a new component,
		/// where the set is dropped.
		/// </summary>
		[Browsable(true)]
		[Bindable(true)]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return MaskedComboElement.Text;
			}
			set
			{
				// The filter is closed before the design-time check, so even a dropped design-time
				// set closes it.
				if (value != this.Text)
				{
					this.MaskedComboElement.PerformCloseAutoFilter();
				}

				if (value != this.Text)
				{
					if (DesignMode && Design.DesignerHelper.IsCalledByInitializeNewComponent())
					{
						// デザインに由来するセットを拒否
						return;
					}
					MaskedComboElement.Text = value;
				}
			}
		}
		#endregion Property

		#region Public Method
		/// <summary>
		/// Shows the splash form modally; the call returns when it is closed.
		/// </summary>
		public void AboutBox()
		{
			SplashForm splash = new SplashForm();
			splash.ShowDialog();
		}
		#endregion Public Method

		#region methods
		/// <summary>
		/// Field navigation commands that shortcuts can bind to; each forwards to the editor.
		/// </summary>
		[ShortcutAction]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void PreviousField() { InnerEditor.PreviousField(); }

		[ShortcutAction]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void NextField() { InnerEditor.NextField(); }

		[ShortcutAction]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void PreviousFieldThenControl() { InnerEditor.PreviousFieldThenControl(); }

		[ShortcutAction]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void NextFieldThenControl() { InnerEditor.NextFieldThenControl(); }

		#endregion

		#region GcMaskedComboBox related define
		// Editor's propagation events
		private void InnerEditor_ValueChanged(object sender, EventArgs e)
		{
			// Goes through OnValueChanged, so the initialization suppression applies to editor
			// changes too.
			this.OnValueChanged(e);
		}

		/// <summary>
		/// Saves the text before the editor applies the pending change, so the handler for the
		/// finished change can tell whether it altered the displayed text.
		/// </summary>
		private void OnFieldsCollectionChanging(object sender, CollectionChangeEventArgs e)
		{
			//store the text
			this._oldText = this.Text;
			this.InnerEditor.OnFieldsCollectionChanging(sender, e);
		}

		/// clear selecteditem and selected index
		private void OnFieldsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// The text is compared before the editor processes the finished change. If it differs,
			// the selection no longer matches the text: DropDownList style sets index -1 through
			// the element, while the other styles clear it with InternalClearSelectedIndex.
			if (this._oldText != this.Text)
			{
				if (MaskedComboElement.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					MaskedComboElement.SelectedIndex = -1;
				}
				else
				{
					MaskedComboElement.InternalClearSelectedIndex();
				}
			}
			// The editor handles the change after the selection is cleared, and the auto filter is
			// closed last.
			this.InnerEditor.OnFieldsCollectionChanged(sender, e);
			MaskedComboElement.PerformCloseAutoFilter();
		}

		/// <summary>
		/// The element is created with the Standard flat style, which matches the DefaultValue of
		/// FlatStyle.
		/// </summary>
		internal override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateTopLevelElement()
		{
			GrapeCity.Win.Views.MaskedComboBoxElement element = new GrapeCity.Win.Views.MaskedComboBoxElement();
            element.FlatStyle = FlatStyleEx.Standard;
			return element;
		}

		/// <summary>
		/// AlternateText is saved only when one of its two settings differs from its default.
		/// </summary>
		private bool ShouldSerializeAlternateText()
		{
			return (this.AlternateText.ShouldSerializeNull() ||
					this.AlternateText.ShouldSerializeDisplayNull());
		}
		/// <summary>
		/// Defaults implied here are AllowSpin, SpinOnKeys, Wrap and SpinOnWheel all true and
		/// Increment 1. Any difference causes Spin to be saved; for example, Increment 2 alone is
		/// enough.
		/// </summary>
		private bool ShouldSerializeSpin()
		{
			return (!Spin.AllowSpin ||
					Spin.Increment != 1 ||
					!Spin.SpinOnKeys ||
					!Spin.Wrap ||
					!Spin.SpinOnWheel);
		}
		/// <summary>
		/// Side buttons are saved only when at least one exists.
		/// </summary>
		private bool ShouldSerializeSideButtons()
		{
			return this.SideButtons.Count > 0;
		}
		/// <summary>
		/// Also returns true when _fields is null, which happens before InitFields runs.
		/// </summary>
		private bool ShouldSerializeFields()
		{
			return (_fields == null || _fields.Count > 0);
		}

		/// <summary>
		/// IME input is off when the control is read-only or when the editor reports a selected
		/// password segment. The change is then announced through NotifyImeRestrictedModeChanged.
		/// </summary>
		internal override void UpdateImeEnabled()
		{
			ImeEnable = !this.ReadOnly && !this.InnerEditor.Segments.SelectedPasswordChar;
			this.NotifyImeRestrictedModeChanged();
		}

		/// <summary>
		/// Stops at the first field that implements IDropDown and has its drop-down open; fields
		/// without IDropDown are skipped.
		/// </summary>
		private bool IsAnyFieldDropped()
		{
			bool processed = false;
			for (int i = 0; i < this.Fields.Count; i++)
			{
				IDropDown dropDowFeildInterface = this.Fields[i] as IDropDown;
				if (dropDowFeildInterface != null && dropDowFeildInterface.DroppedDown)
				{
					processed = true;
					break;
				}
			}
			return processed;
		}
		internal override bool ProcessEnterKeyForIsInputKeyMethod()
		{
			// && binds tighter than ||, so this reads as (list dropped and style not Simple) or
			// (any field dropped). In either case Enter is treated as an input key so the control
			// handles it; otherwise the base rule applies.
			if (this.DroppedDown && this.DropDownStyle != ComboBoxStyle.Simple
				|| this.IsAnyFieldDropped())
			{
				return true;
			}
            return base.ProcessEnterKeyForIsInputKeyMethod();
		}

		/// <summary>
		/// Same test as for Enter, so Escape can close an open list or field drop-down in the
		/// control.
		/// </summary>
		internal override bool ProcessEscapeKeyForIsInputKeyMethod()
		{
			if (this.DroppedDown && this.DropDownStyle != ComboBoxStyle.Simple
				|| this.IsAnyFieldDropped())
			{
				return true;
			}
			return base.ProcessEscapeKeyForIsInputKeyMethod();
		}

		#endregion GcMaskedComboBox related define

		#region GcComboBaseElement related define
		// Ours
		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.TextFormat")]
		[DefaultValue("")]
		public string TextFormat
		{
			get { return this.MaskedComboElement.TextFormat; }
			set
			{
				// A different format closes the auto filter before the element takes the new
				// format.
				if (value != this.TextFormat)
				{
					this.MaskedComboElement.PerformCloseAutoFilter();
				}


				this.MaskedComboElement.TextFormat = value;
			}
		}

		[SRCategory("Category.Behavior")]
		[SRDescription("ComboPlus.ListDescriptionFormat")]
		[DefaultValue("")]
		public string ListDescriptionFormat
		{
			get { return this.MaskedComboElement.ListData.DescriptionFormat; }
			set
			{
				// An invalid format from the list data comes back as an ArgumentException whose
				// message names the property and the rejected value; the original exception is not
				// attached.
				try
				{
					this.MaskedComboElement.ListData.DescriptionFormat = value;
				}
				catch (ArgumentException)
				{
					throw new ArgumentException(SR.GetString("FormatException.ValueIsNotValid", "ListDescriptionFormat", value));
				}
			}
		}
		#endregion GcComboBaseElement related define

		#region GcMaskedTextBox2
		/// <summary>
		/// Returns the default fields value.
		/// </summary>
		/// <returns>default fields value.</returns>
		protected internal virtual MaskField[] GetDefaultFields()
		{
			// No default fields at this level; subclasses can return some.
			return null;
		}

		/// <summary>
		/// The default side buttons list holds one entry, the drop-down button type.
		/// </summary>
		protected internal virtual List<Type> GetDefaultSideButtonTypes()
		{
			List<Type> typeList = new List<Type>();
			typeList.Add(typeof(DropDownButton));
			return typeList;
		}
		/// <summary>
		/// Empty hook for subclasses to adjust the default side buttons.
		/// </summary>
		protected internal virtual void InitializeDefaultSideButtons(SideButtonBase[] defaultSideButtons)
		{
		}


		/// <summary>
		/// Returns the mapping between a Keys value and the command.
		/// </summary>
		/// <returns>The mapping between a Keys value and the command.</returns>
		protected internal override Dictionary<Keys, string> GetDefaultShortcuts()
		{
			// Only two default bindings: F2 to ShortcutClear and Ctrl+Enter to
			// ApplyRecommendedValue, keyed by command name.
			Dictionary<Keys, string> defaultShortcuts = new Dictionary<Keys, string>();
			defaultShortcuts[Keys.F2] = "ShortcutClear";
			defaultShortcuts[Keys.Control | Keys.Enter] = "ApplyRecommendedValue";
			return defaultShortcuts;
		}

		#endregion GcMaskedTextBox2

		#region GcComboBoxEx2
		[SRCategory("Category.Appearance")]
		[SRDescription("MaskedComboElement.UseCompatibleDrawing")]
		[DefaultValue(false)]
		public bool UseCompatibleDrawing
		{
			get
			{
				return this.MaskedComboElement.UseCompatibleDrawing;
			}
			set
			{
				this.MaskedComboElement.UseCompatibleDrawing = value;
			}
		}

		/// <summary>
		/// Closes the auto filter before the base clears the content.
		/// </summary>
		public override void Clear()
		{
			this.MaskedComboElement.PerformCloseAutoFilter();
			base.Clear();
		}
        /// <summary getPath="/GcSpread/InputMan/Members[@name ='ComboEx2/AutoFilter/PropertyInfo']/AutoFilter/*"/>
        [SRCategory("Behavior")]
        [SRDescription("ComboPlus.AutoFilter")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]////designer使用
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AutoFilter AutoFilter 
		{
			get 
			{
				return this.MaskedComboElement.AutoFilter;
			}
		}
		/// <summary>
		/// AutoFilter decides for itself whether it holds non-default values.
		/// </summary>
		private bool ShouldSerializeAutoFilter()
		{
			return this.AutoFilter.ShouldSerializeSelf();
		}
		#endregion GcComboBoxEx2

		/// <summary>
		/// Touch grippers are offered only when the base offers them and the text is editable,
		/// which excludes DropDownList style.
		/// </summary>
		internal override bool SupportTouchGrippers
		{
			get
			{
				return base.SupportTouchGrippers && this.DropDownStyle != ComboBoxStyle.DropDownList;
			}
		}

		internal override void OnTouchDropDownScalePropertyChanged()
		{
			// Only a drop-down opened by touch relayouts here: item locations are marked dirty and
			// the list is laid out again with the new scale.
			if (this.DeviceTypeCauseDropDown == MessageDeviceType.Touch)
			{
                _maskedComboBoxElement.ListData.DirtyAllItemLocation();
                _maskedComboBoxElement.ListData.PerformLayout();
			}
		}

		/// <summary>
		/// In Simple style the list is inline, so the length is passed through unchanged; other
		/// styles use the base calculation.
		/// </summary>
		internal override int GetDropDownDisplayLength(int length)
		{
            if (DropDownStyle == ComboBoxStyle.Simple)
			{
				return length;
			}
			return base.GetDropDownDisplayLength(length);
		}

		internal override void OnDeviceTypeCauseDropDownPropertyChanged()
		{
			// Returns early before InitializeComponents has cached the element; afterwards every
			// item location is marked dirty and the list is laid out again.
			if (_maskedComboBoxElement == null)
			{ 
				return;
			}

			_maskedComboBoxElement.ListData.DirtyAllItemLocation();
			_maskedComboBoxElement.ListData.PerformLayout();
		}
	}
}
