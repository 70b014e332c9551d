/*
 * Hosts a mask editor inside a MaskView top-level element and exposes the editor's settings as
 * Windows Forms control properties, most of them forwarding straight to InnerEditor. Fields is a
 * wrapper over the editor's own field collection: its changing and changed events are passed back
 * to the editor, and the two collections are matched by index when a field is looked up. Value
 * changes raised by the editor come back out as this control's ValueChanged, except during
 * initialization. When any field uses a password, accessibility hides the text and reports the
 * control as protected, and IME input is turned off while a password segment is selected. An open
 * drop-down in any field makes Enter and Escape count as input keys.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;

using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
using GrapeCity.Win.Core;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using MaskField = GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskField;
	[ToolboxItem(false)]
    [DefaultProperty("Text")]
    [DefaultEvent("TextChanged")]
    [DefaultBindingProperty("Text")]
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcMaskDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxBitmap(typeof(GcMask), "GcMask.png")]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.MaskControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.ComponentModel.ComponentEditor))]
    [SRDescription("ToolboxItemDescription.GcMask")]
    public class GcMask : FieldsEditorControl
	{
        /// <summary>
        /// Created in InitializeComponents over the inner editor and returned by AlternateText; it
        /// stays null until that method runs.
        /// </summary>
        private MaskAlternateText _maskAlternateText;
        /// <summary>
        /// Wrapper collection built in InitFields over InnerEditor.Fields; ActiveField and
        /// DefaultActiveField assume its indexes line up with those of the inner collection.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFieldCollection _fields;

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // The accessible object reads password and read-only state from this control, and it
            // exposes the side buttons as its children.
            return new GcMaskAccessibleObject(this);
        }
        
        /// <summary>
        /// Keeps accessibility in step with password use: while any field uses a password,
        /// UseTextForAccessibility is switched off so the control's text is not offered as its
        /// accessible name.
        /// </summary>
        internal void UpdatePasswordMode()
        {
            var ignoreKeyPress = this.UsePasswordInFiled();
            if (ignoreKeyPress)
            {
                SetStyle(ControlStyles.UseTextForAccessibility, false);
            }
            else {
                SetStyle(ControlStyles.UseTextForAccessibility, true);
            }
        }

        public GcMask()
            : base()
		{
		}

        public GcMask(IContainer container)
            : base(container)
        {
        }

		/// <summary>
		/// Internal constructor that checks the calling assembly with
		/// CodeAccessAuthorization.IsAuthorizationAssembly and throws AuthenticationException when
		/// the check returns false. The two arguments are never read.
		/// </summary>
		internal GcMask(object dummy1, object dummy2):this()
		{
            bool isCheck = CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly());
            if (!isCheck)
            {
                throw new System.Security.Authentication.AuthenticationException();
            }
        }

		internal override void InitializeComponents()
		{
			// InitFields, the ValueChanged subscription and MaskAlternateText all read
			// InnerEditor, so they come after the base initialization.
			base.InitializeComponents();
			InitFields();
            this.InnerEditor.ValueChanged += new EventHandler(InnerEditor_ValueChanged);
            _maskAlternateText = new MaskAlternateText(this.InnerEditor);
		}

		/// <summary>
		/// Virtual, so a derived control can build its field wrapper differently. The wrapper's
		/// changing and changed events are routed to the inner editor through
		/// OnFieldsCollectionChanging and OnFieldsCollectionChanged.
		/// </summary>
		internal virtual void InitFields()
		{
			// The cast gives null if the editor's Fields is not a
			// GrapeCity.Win.Views.MaskFieldCollection, and the wrapper then receives null.
			_fields = new GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFieldCollection(this.InnerEditor.Fields as GrapeCity.Win.Views.MaskFieldCollection);
			this._fields.CollectionChanging += new CollectionChangeEventHandler(OnFieldsCollectionChanging);
			this._fields.CollectionChanged += new CollectionChangeEventHandler(OnFieldsCollectionChanged);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.InnerEditor != null)
                {
                    // Removing a new delegate still detaches the handler, because delegates with
                    // the same target and method compare equal.
                    this.InnerEditor.ValueChanged -= new EventHandler(InnerEditor_ValueChanged);
                }
            }

            base.Dispose(disposing);
        }

        #region Events definition
        /// <summary>
        /// Key object for this event in the control's EventHandlerList, so no delegate field is
        /// needed per instance.
        /// </summary>
        private static readonly object EventValueChanged = new object();

        /// <summary>
        /// value change event in mask object.
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("GcMask.ValueChanged")]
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

        /// <summary>
        /// Raised from InnerEditor_ValueChanged. While Initializing is true the notification is
        /// dropped, so setting values during deserialization or setup does not fire ValueChanged.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (Initializing)
            {
                return;
            }

            var valueChanged = (EventHandler)Events[EventValueChanged];
            if (valueChanged != null)
            {
                valueChanged(this, e);
            }
        }
        #endregion

        //definitions of inner objects

        private MaskView MaskView
        {
            // The top-level element comes from CreateTopLevelElement, which returns a MaskView, so
            // this cast succeeds for this class.
            get { return (this.TopLevelElement as MaskView); }
        }
        internal MaskEditor InnerEditor
        {
            get { return this.MaskView.Editor; }
        }

		/// <summary>
		/// Lets the base control work with the mask editor through the ITextEditor interface.
		/// </summary>
		internal override ITextEditor TextEditor
		{
			get { return this.InnerEditor; }
		}

        #region Properties - Appearance
        /// <summary>
        /// AlternateText property in the GcMask class 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.Field")]
        [SRDescription("GcMask.AlternateText")]
        public MaskAlternateText AlternateText
        {
            get { return _maskAlternateText; }
        }
        #endregion
        #region Properties - Button Settings
        /// <summary>
        /// SideButtons property in the GcMask class 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.Button")]
        [SRDescription("GcMask.SideButtons")]
        public SideButtonCollection SideButtons
        {
            get { return this.MaskView.SideButtons; }
        } 
        #endregion
        #region Properties - Behavior

        //AcceptsCrLf
        /// <summary>
        /// AcceptsCrLf property in the GcMask class 
        /// </summary>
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
                // Enum.IsDefined rejects integer casts that name no CrLfMode member, for example
                // (CrLfMode)99, before they reach the editor.
                if (!Enum.IsDefined(typeof(CrLfMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(CrLfMode));
                }

                this.InnerEditor.AcceptsCrLf = value;

            }
        }

        //AcceptsTabChar
        /// <summary>
        /// AcceptsTabChar property in the GcMask class 
        /// </summary>
        [DefaultValue(TabCharMode.NoControl)]
        [SRCategory("Category.Behavior")]
        [SRDescription("EditBase.AcceptsTabChar")]
        public TabCharMode AcceptsTabChar
        {
            get { return this.InnerEditor.AcceptsTabChar; }
            set
            {
                // Same check as AcceptsCrLf: only defined TabCharMode members are passed on.
                if (!Enum.IsDefined(typeof(TabCharMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(TabCharMode));
                }
                this.InnerEditor.AcceptsTabChar = value;
            }
        }

        /// <summary>
        /// PasswordRevelationMode property in the GcMask class 
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcMask.PasswordRevelationMode")]
        [DefaultValue(GrapeCity.Win.Spread.InputMan.CellType.PasswordRevelationMode.None)]
        public PasswordRevelationMode PasswordRevelationMode
        {
            get { return this.InnerEditor.PasswordRevelationMode; }
            // Forwarded without validation, unlike AcceptsCrLf and AcceptsTabChar.
            set { this.InnerEditor.PasswordRevelationMode = value; }
        }

        //AutoConvert
        /// <summary>
        /// AutoConvert is set or not.
        /// </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[SRCategory("Category.Behavior")]
		[SRDescription("GcMask.AutoConvert")]
		public virtual bool AutoConvert
		{
			get { return this.InnerEditor.AutoConvert; }
			set { this.InnerEditor.AutoConvert = value; }
		}
		#endregion
        #region Properties - Fields
        /// <summary>
        /// Fields property in the GcMask class 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcMaskFieldsEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        [SRCategory("Category.Field")]
        [SRDescription("GcMask.Fields")]
        [MergableProperty(false)]
        public GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskFieldCollection Fields
        {
            get { return _fields; }
        }

        //ActiveField
        /// <summary>
        /// ActiveField property in the GcMask class 
        /// </summary>
        [Browsable(false)]
        public MaskField ActiveField
        {
            get
            {
                // Maps the editor's internal field to its wrapper by position. If the active field
                // sits at index 2 of InnerEditor.Fields, Fields[2] is returned. Null comes back
                // when no field is active, when it is not in the collection, or when the wrapper
                // has fewer entries.
                GrapeCity.Win.Views.Field activeField = this.InnerEditor.ActiveField;
                if (activeField != null)
                {
                    int index = this.InnerEditor.Fields.IndexOf(activeField);
                    if (index >= 0 && index < this.Fields.Count)
                    {
                        return this.Fields[index];
                    }
                }
                return null;
            }
        }

        //DefaultActiveField
        /// <summary>
        /// DefaultActiveField property in the GcMask class 
        /// </summary>
        [DefaultValue(null)]
        [TypeConverter(typeof(GcMaskDefaultActiveFieldTypeConverter))]
        [SRDescription("GcMask.DefaultActiveField")]
        [SRCategory("Category.Behavior")]
        public MaskField DefaultActiveField
        {
            get
            {
                // Same index mapping as ActiveField, but only a missing field (index -1) is
                // guarded; there is no upper-bound check against Fields.Count.
                GrapeCity.Win.Views.Field activeField = this.InnerEditor.DefaultActiveField;
                if (activeField != null)
                {
                    int index = this.InnerEditor.Fields.IndexOf(activeField);
					if(-1 != index)
					{
						return this.Fields[index];
					}
                }
                return null;
            }
            set
            {
                // Null clears the editor's default active field.
                if (value == null)
                {
                    this.InnerEditor.DefaultActiveField = null;
                    return;
                }

                // Literal fields are fixed text and cannot take focus, so they are refused as the
                // default active field.
                if (value is GrapeCity.Win.Spread.InputMan.CellType.Fields.MaskLiteralField)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldNotBe", "MaskLiteralField"));
                }

                //This exception is caused during deserializing other properties before creating GcMask.Fields.
                if (!this.Initializing && !this.InnerEditor.Fields.Contains(value.FieldImp))
                {
                    throw new ArgumentException(SR.GetString("FieldsEditor.DefaultActiveField"));
                }
                // The editor stores the underlying field object (FieldImp), not the wrapper; the
                // getter rebuilds the wrapper by index.
                this.InnerEditor.DefaultActiveField = value.FieldImp;
            }
        }
        #endregion
        #region Properties - Behavior

        //Spin
        /// <summary>
        /// Spin property in the GcMask class 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcMask.Spin")]
        public Spin Spin
        {
            get { return this.InnerEditor.Spin; }
        }

        /// <summary>
        /// PreferredHeight property in the GcMask class 
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [SRCategory("Category.Layout")]
        [SRDescription("EditBase.PreferredHeight")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get
            {
                // Reads the height from the base PreferredSize, so it follows the base class's
                // layout rules.
                return base.PreferredSize.Height;
            }
        }

        internal bool IsDesignMode
        {
            get
            {
                // Exposes the protected DesignMode flag to code in this assembly.
                return this.DesignMode;
            }
        }
        #endregion
        #region Properties - RecommendedValue
        //ShowRecommendedValue
        /// <summary>
        /// ShowRecommendedValue property in the GcMask class 
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcMask.ShowRecommendedValue")]
        [DefaultValue(false)]
        public bool ShowRecommendedValue
        {
            get { return this.InnerEditor.ShowRecommendedValue; }
            set { this.InnerEditor.ShowRecommendedValue = value; }
        }

        //RecommendedValue
        /// <summary>
        /// RecommendedValue property in the GcMask class 
        /// </summary>
        [SRCategory("Category.Behavior")]
		[SRDescription("GcMask.RecommendedValue")]
		[DefaultValue("")]
		public string RecommendedValue
		{
			// The recommended value is applied by ApplyRecommendedValue, which Ctrl+Enter calls by
			// default (see GetDefaultShortcuts).
			get { return this.InnerEditor.RecommendedValue; }
			set { this.InnerEditor.RecommendedValue = value; }
        }
        
        #endregion
        #region Properties - Value
		//Value
        /// <summary>
        /// GcMask文字
        /// </summary>
        [DefaultValue("")]
        [Bindable(true)]
        [SRCategory("Category.Value")]
        [SRDescription("GcMask.Value")]
        [RefreshProperties(RefreshProperties.All)]
        public string Value
        {
            // Forwarded to the editor; RefreshProperties.All makes the designer re-read every
            // property after a change, since Text and other values follow from it.
            get { return this.InnerEditor.Value; }
            set { this.InnerEditor.Value = value; }
        }

        /// <summary>
        /// Text property in the GcMask class 
        /// </summary>
        [Browsable(true)]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            // Overridden only to change the designer attributes: it is bindable but not
            // serialized, and Value is serialized instead.
            get { return base.Text; }
            set { base.Text = value; }
        } 
        #endregion
 
        public void AboutBox()
        {
            // Shows the splash form modally, so the call blocks until the form closes.
            SplashForm dlg = new SplashForm();
            dlg.ShowDialog();
        }

        #region event handlers

        /// <summary>
        /// ShortcutAction methods can be bound to keys. The four navigation actions move focus
        /// between fields; the ThenControl versions are named for leaving the control when there is
        /// no field left to move to.
        /// </summary>
        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PreviousField()
        {
            this.InnerEditor.PreviousField();
        }

        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void NextField()
        {
            this.InnerEditor.NextField();
        }

        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PreviousFieldThenControl()
        {
            this.InnerEditor.PreviousFieldThenControl();
        }

        [ShortcutAction]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void NextFieldThenControl()
        {
            this.InnerEditor.NextFieldThenControl();
        }

		[ShortcutAction]
		public void ApplyRecommendedValue()
		{
			// Does nothing on a read-only control, so the shortcut cannot change its value.
			if (this.ReadOnly)
			{
				return;
			}
			this.InnerEditor.ApplyRecommendedValue();
		}
		#endregion

        #region subclasses and inner classes

		private void InnerEditor_ValueChanged(object sender, EventArgs e)
		{
			// Re-raises the editor's change through OnValueChanged, which applies the Initializing
			// check.
			OnValueChanged(e);
		}

		private void OnFieldsCollectionChanging(object sender, CollectionChangeEventArgs e)
		{
			// Lets the editor react before the wrapper collection changes its contents.
			this.InnerEditor.OnFieldsCollectionChanging(sender, e);
		}

		private void OnFieldsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Passes the completed change to the editor.
			this.InnerEditor.OnFieldsCollectionChanged(sender, e);
		}

		internal override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateTopLevelElement()
		{
			// Called by the base to create the root view; MaskView and InnerEditor depend on it
			// being a MaskView.
			return new MaskView();
		}

        
        #endregion

        #region Serialization 
        private bool ShouldSerializeAlternateText()
        {
            // AlternateText is serialized only when its null text or display-null text differs
            // from the default.
            return this.AlternateText.ShouldSerializeNull() || this.AlternateText.ShouldSerializeDisplayNull();
        }

        private bool ShouldSerializeSpin()
        {
            // Serialized when any spin setting differs from its default: AllowSpin, SpinOnKeys,
            // Wrap and SpinOnWheel true and Increment 1. For example, Increment 5 with every other
            // setting at its default gives true.
            return !this.Spin.AllowSpin || this.Spin.Increment != 1 || !this.Spin.SpinOnKeys || !this.Spin.Wrap || !this.Spin.SpinOnWheel;
        }

        private bool ShouldSerializeSideButtons()
        {
            // An empty side-button collection is left out of serialization.
            return SideButtons.Count > 0;
        }

        private bool ShouldSerializeFields()
        {
            // True when the wrapper has not been built yet or holds at least one field; an empty
            // collection is not written.
            return _fields == null || _fields.Count > 0;
        }

        #endregion Serialization

        #region ime support

        internal override void UpdateImeEnabled()
        {
            // IME is off on a read-only control and while the selected segment shows a password
            // character, so composition input cannot go into a password field.
            ImeEnable = !ReadOnly && !InnerEditor.Segments.SelectedPasswordChar;
            NotifyImeRestrictedModeChanged();
        }
        #endregion



        /// <summary>
        /// Checks fields in order and stops at the first one that is a drop-down and currently
        /// open. Fields that do not implement IDropDown are skipped.
        /// </summary>
        private bool IsAnyFieldDropped()
        {
            var ret = false;
            for (int i = 0; i < this.Fields.Count; i++)
            {
                var dropDown = this.Fields[i] as IDropDown;
                if (dropDown != null && dropDown.DroppedDown)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        internal override bool ProcessEnterKeyForIsInputKeyMethod() {
            bool ret;
            // While a field's drop-down is open, Enter is reported as an input key so the control
            // receives it instead of form-level processing such as a default button. Otherwise the
            // base decides.
            if (this.IsAnyFieldDropped())
            {
                ret = true;
            }
            else
            {
                ret = base.ProcessEnterKeyForIsInputKeyMethod();
            }
            return ret;
        }

        internal override bool ProcessEscapeKeyForIsInputKeyMethod()
        {
            bool ret;
            // Same rule for Escape: an open drop-down keeps the key, so it goes to the control
            // rather than being handled as a cancel by the form.
            if (this.IsAnyFieldDropped())
            {
                ret = true;
            }
            else
            {
                ret = base.ProcessEscapeKeyForIsInputKeyMethod();
            }
            return ret;
        }

        internal override void InitializeAdorning()
        {
            base.InitializeAdorning();
            // Called after the base adorning setup. The widget is registered for this control with
            // a null second argument.
            CustomizeDefaultHelper.AddWidget(this, null);
        }

        /// <summary>
        /// Hook for derived controls; this class supplies no default fields.
        /// </summary>
        protected internal virtual MaskField[] GetDefaultFields()
        {
            return null;
        }

        /// <summary>
        /// Hook for derived controls; this class supplies no default side-button types.
        /// </summary>
        protected internal virtual List<Type> GetDefaultSideButtonTypes()
        {
            return null;
        }

        /// <summary>
        /// Empty hook; derived controls can configure the default side buttons here.
        /// </summary>
        protected internal virtual void InitializeDefaultSideButtons(SideButtonBase[] defaultSideButtons)
        {
        }

        protected internal override Dictionary<Keys, string> GetDefaultShortcuts()
        {
            // F2 maps to the "ShortcutClear" action and Ctrl+Enter to ApplyRecommendedValue. The
            // string values are action names, such as the ShortcutAction methods above.
            var defaultShortcuts = new Dictionary<Keys, string>();
            defaultShortcuts.Add(Keys.F2, "ShortcutClear");
            defaultShortcuts.Add(Keys.Control | Keys.Enter, "ApplyRecommendedValue");
            return defaultShortcuts;
        }

        #region privated support class
        /// <summary>
        /// Accessibility object: it reports password and read-only states, blocks reading the value
        /// of a password control, and lists the side buttons as its children.
        /// </summary>
        private class GcMaskAccessibleObject : GcControlAccessibleObject
        {
            public GcMaskAccessibleObject(GcMask mask) : base(mask) { }

            private GcMask GcMask
            {
                get { return Owner as GcMask; }
            }

            public override AccessibleStates State
            {
                get
                {
                    var state = base.State;
                    // A password field anywhere in the control marks the whole control as
                    // Protected to accessibility clients.
                    if (this.GcMask.UsePasswordInFiled())
                    {
                        state |= AccessibleStates.Protected;
                    }
                    if (this.GcMask.ReadOnly)
                    {
                        state |= AccessibleStates.ReadOnly;
                    }
                    return state;
                }
            }

            public override string Value
            {
                get
                {
                    // While a password field exists, reading the accessible value throws instead
                    // of returning the text. Setting the value still writes to Text.
                    if (this.GcMask.UsePasswordInFiled())
                    {
                        throw new UnauthorizedAccessException();
                    }
                    return this.GcMask.Text;
                }
                set
                {
                    this.GcMask.Text = value;
                }
            }

            protected override AccessibleRole GetAccessibleRoleImpl()
            {
                // The control is presented as a text box to accessibility clients, whatever its
                // fields and buttons are.
                return AccessibleRole.Text;
            }
            
            public override int GetChildCount()
            {
                // Only side buttons count as children; fields are not exposed as accessible
                // children.
                return this.GcMask.SideButtons.Count;
            }

            protected override AccessibleObject GetChildCore(int index)
            {
                // Indexes outside the side-button range return null.
                if (index >= 0 && index < this.GcMask.SideButtons.Count)
                {
                    var control = this.GcMask.SideButtons[index].InnerButton as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

                    if (control is SpinButtonView)
                    {
                        // Spin buttons get a name made from the owner's name and the button index,
                        // so a control named mask1 with a spin button at index 2 gives mask1_2.
                        control.AccessibilityObject.Name = this.Owner.Name + "_" + index.ToString(CultureInfo.InvariantCulture);
                    }

                    // A side button whose inner button is not a view Control has no accessible
                    // object and yields null.
                    if (control != null)
                        return control.AccessibilityObject;
                }
                return null;
            }
        }
        #endregion
        [System.Reflection.Obfuscation(Exclude = true)]
        internal void UpdateIsNullPasswordWhenFocusFlag()
        {
            // Passes the check to the editor, which tracks whether a password field is empty when
            // focus arrives.
            this.InnerEditor.CheckIsEmptyPasswordWhenFocus();
        }
        internal bool UsePasswordInFiled()
        {
            // True when the editor reports at least one password field. UpdatePasswordMode,
            // UpdateImeEnabled's siblings and the accessible object all use this check.
            return this.InnerEditor.IsPasswordFieldExist();
        }
    }
}
