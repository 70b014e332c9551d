/*
 * Binds one property of a component to an edit control that a factory picks for it, with an
 * optional label, and keeps the two in step in both directions. All constructors chain into the
 * five-argument one. That constructor builds the edit control, lays out the label, loads the
 * property's current value and, for observable properties, listens for outside changes. Input
 * arrives through IPresenter.SetValueFromUI, which converts it with the property's TypeConverter,
 * writes it if it changed, raises ValueChanged and converts the stored value back for display. The
 * Value setter does the same in the other direction. Errors become text through
 * IErrorMessageProvider, or the exception message, and are shown through IUserMessageProvider.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
#pragma warning disable S101

	/// <summary>
	/// Acts as the IPresenter that its edit control calls back for conversion, standard values, UI
	/// type editors and error reporting.
	/// </summary>
	internal class TypedValueEditor : DesignerActionContainer, IPresenter
	{
		[Description]
		private readonly LayoutStyle _layoutStyle;
		private readonly LabelEx _label;
		private readonly IEditControlView _editControl;
		private readonly Panel _editContainer;
		private readonly AssociatedControlGroup _associatedControlContainer;
		private readonly IUserMessageProvider _userMessageProvider;
		private readonly IContainer _components;
		private IServiceProvider _serviceProvider;
		private ComponentProperty _componentProperty;
		private readonly string _labelText;
		private readonly string _parentPropertyName;
		/// <summary>
		/// Turns an exception into the text shown to the user; it falls back to the exception's own
		/// Message when no IErrorMessageProvider is registered.
		/// </summary>
		private readonly Func<Exception, string> _errorMessageObtainer;

		/// <summary>
		/// Built lazily by TypeDescriptorContext and set back to null when ComponentProperty is
		/// replaced, so a new context wraps the new property.
		/// </summary>
		private ITypeDescriptorContext _typeDescriptorContext;

		/// <summary>The rendering info of the editor's label (its spacing gives the indent step).</summary>
		public ReportViewerWinForms.UI.ControlInfo ControlInfo => _label.ControlInfo;

		public TypedValueEditor(IServiceProvider serviceProvider,
			LayoutStyle layoutStyle, string labelText, object component, string propertyName)
			: this(serviceProvider, layoutStyle, labelText, component, propertyName, null)
		{
		}

		/// <summary>
		/// Wraps the parent as a nested ComponentProperty and passes a null parent property name,
		/// so SetValueFromUI writes directly through componentProperty.SetValue rather than by
		/// cloning the parent.
		/// </summary>
		public TypedValueEditor(IServiceProvider serviceProvider,
			LayoutStyle layoutStyle, string labelText, object component, string propertyName, object parentComponent,
			string parentPropertyName)
			: this(serviceProvider,
				layoutStyle,
				labelText,
				ComponentProperty.Create(
					component,
					propertyName,
					null,
					ComponentProperty.Create(parentComponent, parentPropertyName)),
				null)
		{
		}

		/// <summary>
		/// A non-empty parentPropertyName sends UI writes through GetValueFromParent and
		/// SetParentToValue.
		/// </summary>
		public TypedValueEditor(IServiceProvider serviceProvider, LayoutStyle layoutStyle, string labelText,
			object component,
			string propertyName, string parentPropertyName)
			: this(serviceProvider, layoutStyle, labelText, ComponentProperty.Create(component, propertyName),
				parentPropertyName)
		{
		}

		public TypedValueEditor(IServiceProvider serviceProvider, LayoutStyle layoutStyle,
			string labelText, ComponentProperty componentProperty)
			: this(serviceProvider, layoutStyle, labelText, componentProperty, null)
		{
		}

		public TypedValueEditor(IServiceProvider serviceProvider, LayoutStyle layoutStyle, string labelText,
			ComponentProperty componentProperty, string parentPropertyName)
			: base(serviceProvider, false)
		{
			this._parentPropertyName = parentPropertyName;
			// A null provider becomes an empty ServiceContainer, so the GetService lookups below
			// just return null.
			_serviceProvider = serviceProvider ?? new ServiceContainer();
			_componentProperty = componentProperty;
			_userMessageProvider = _serviceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
			_labelText = labelText;
			_components = new System.ComponentModel.Container();
			_layoutStyle = layoutStyle;
			_label = new LabelEx(_serviceProvider, null);
			// This must follow the assignment of _componentProperty, because TypeDescriptorContext
			// builds its context from it. TrimStart removes leading mnemonic ampersands, so
			// "&Name" is passed on as "Name".
			_editControl = TypedValueEditControlFactory.CreateControl(this, TypeDescriptorContext, _componentProperty, labelText.TrimStart('&'));

            // A strict subclass of CheckBoxEx shows the caption itself. The text moves into the
            // control and the separate label is left empty, so the caption is not shown twice.
            if (_editControl.GetType().IsSubclassOf(typeof(CheckBoxEx)))
            {
                _editControl.Control.Text = _labelText;
                _labelText = string.Empty;
            }

            // Only the LabelAbove style creates this group; in other styles the field stays null,
            // and InitializeComponent and DoLayout touch it only for LabelAbove.
            if (LayoutStyle == LayoutStyle.LabelAbove)
            {
                _associatedControlContainer = new AssociatedControlGroup(_label, _editControl.Control, _serviceProvider);
                _associatedControlContainer.AccessibleName = "Container_" + _labelText;
            }
            _editContainer = new PanelEx();
            InitializeComponent(_labelText);

            // Setting Value to the property's own value causes no write, because ObjectEqual finds
            // it equal; the call only fills the control and clears any message.
            if ((_componentProperty.Property != null)
                && (_componentProperty.Component != null))
                Value = _componentProperty.GetValue();

            // When the property is observable, OnComponentChanged refreshes the display on outside
            // edits; Dispose removes the handler again.
            if (componentProperty.Property.IsObservable)
            {
                var svc =
                    ServiceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (svc != null)
                {
                    svc.ComponentChanged +=
                        new ComponentChangedEventHandler(OnComponentChanged);
                }
            }
            var errorMessageProvider = _serviceProvider.GetService(typeof(IErrorMessageProvider)) as IErrorMessageProvider;
            _errorMessageObtainer = errorMessageProvider != null
                ? errorMessageProvider.GetErrorMessage
                : (ex => ex.Message);
        }

		public void SetEnabled(bool value)
		{
			_label.Enabled = value;
			_editControl.Control.Enabled = value;
			// When disabled, the edit control takes this container's back colour; OnEnabledChanged
			// toggles Enabled but leaves the colour alone.
			_editControl.Control.BackColor = value ? Color.White : BackColor;
		}

		/// <summary>
		/// Rereads the stored value and pushes it through the Value setter; since it equals what is
		/// stored, only the display and the message are refreshed.
		/// </summary>
		public void UpdateValue()
		{
			Value = ComponentProperty.GetValue();
		}
		/// <summary>
		/// Ignores changes to other components. For this component, e.Member may match either the
		/// property's Member or the property descriptor itself.
		/// </summary>
		void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e.Component == ComponentProperty.Component)
			{
				if (Equals(ComponentProperty.Property.Member, e.Member) ||
					Equals(ComponentProperty.Property, e.Member))
				{
					UpdateValue();
				}
			}
		}

		/// <summary>
		/// Rebuilds the child controls from scratch. The fixed locations and sizes are only
		/// starting values, because DoLayout recomputes them. The label is added before the edit
		/// container, and TopControl and BottomControl depend on that child order.
		/// </summary>
		void InitializeComponent(string labelText)
		{
			using (SuspendLayoutTransaction.Create(this))
			using (SuspendLayoutTransaction.Create(_editContainer))
			{
				Controls.Clear();
				_editContainer.Controls.Clear();

				_label.Text = labelText;
				_label.TextAlign = ContentAlignment.BottomLeft;
				_label.TabIndex = 2;

                if (LayoutStyle == LayoutStyle.LabelAbove)
                {
                    Controls.Add(_associatedControlContainer);
                }
                else
                {
                    _label.Location = new Point(8, 0);
                    _label.Size = new Size(28, 18);
                    _editControl.Control.Location = new Point(2, 1);
                    _editControl.Control.TabIndex = 0;
                    _editContainer.Controls.Add(_editControl.Control);
                    _editContainer.Location = new Point(64, 0);
                    _editContainer.Size = new Size(280, 24);
                    _editContainer.TabIndex = 3;

                    if (LayoutStyle != LayoutStyle.NoLabel)
                    {
                        Controls.Add(_label);
                    }

                    Controls.Add(_editContainer);
                }
			}
		}

		/// <summary>
		/// The change-service handler is removed even when disposing is false; the message handler
		/// and components are released only on a managed dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			var svc =
				ServiceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (svc != null)
			{
				svc.ComponentChanged -=
					new ComponentChangedEventHandler(OnComponentChanged);
			}
			if (disposing)
			{
				if (_userMessageProvider != null)
					_userMessageProvider.MessageClosed -= OnMessageClosed;
				if (_components != null)
					_components.Dispose();
			}
			base.Dispose(disposing);
		}

		public ComponentProperty ComponentProperty
		{
			get { return _componentProperty; }
			// The edit control was built for the original descriptor's converter and editor, so a
			// different descriptor only logs a warning. The cached context is dropped, and the
			// display is refreshed once the edit control exists.
			set
			{
				if ((object)_componentProperty.Property != (object)value.Property)
					Trace.TraceWarning("Expected PropertyDescriptor to be the same. TypeConverters, etc may not be updated!");
				_componentProperty = value;
				_typeDescriptorContext = null;
				if (_editControl != null)
					Value = _componentProperty.GetValue();
			}
		}
		internal TypeConverter TypeConverter
		{
			get { return ComponentProperty.TypeConverter; }
		}

		internal IEditControlView EditControl
		{
			get { return _editControl; }
		}

		/// <summary>
		/// Returns the input unchanged when there is no converter, or when the input already has
		/// the property's type and ForceConvert is off. Otherwise it converts with the current
		/// culture. For example, "12" for an int property gives 12. A failure such as "abc" returns
		/// "abc" with a non-empty errorMessage; an empty errorMessage means success.
		/// </summary>
		public object ConvertFromSafely(object value, out string errorMessage)
		{
			if (TypeConverter == null)
			{
				errorMessage = "";
				return value;
			}
			else if ((value != null) && (value.GetType() == ComponentProperty.PropertyType) && (!_componentProperty.ForceConvert))
			{
				errorMessage = "";
				return value;
			}
			try
			{
				errorMessage = "";
				return TypeConverter.ConvertFrom(TypeDescriptorContext, CultureInfo.CurrentCulture, value);
			}
			catch (Exception exception)
			{
				errorMessage = _errorMessageObtainer(exception);
				return value;
			}
		}

		/// <summary>
		/// Mirrors ConvertFromSafely towards the control's display type, but a failed conversion
		/// just returns the input without a message.
		/// </summary>
		public object ConvertToSafely(object value, Type destinationType)
		{
			if (TypeConverter == null)
			{
				return value;
			}
			else if ((value != null) && (value.GetType() == destinationType) && (!_componentProperty.ForceConvert))
			{
				return value;
			}
			try
			{
				return TypeConverter.ConvertTo(TypeDescriptorContext, CultureInfo.CurrentCulture, value, destinationType);
			}
			catch (Exception)
			{
				return value;
			}
		}

		string IPresenter.GetUILabel()
		{
			return LabelText;
		}

		/// <summary>
		/// Returns true only when a write succeeded. A null converted value writes nothing.
		/// ObjectEqual skips writes that would not change anything, so ValueChanged is not raised
		/// for them.
		/// </summary>
		bool IPresenter.SetValueFromUI(IEditControlView sender, ref object newValue, out bool errorOccured)
		{
			ComponentProperty componentProperty = ComponentProperty;
			bool valueChanged = false;

			string errorMessage;
			object value = ConvertFromSafely(newValue, out errorMessage);
			// On a conversion error the control is handed back the stored value, so the rejected
			// text is replaced.
			if (!string.IsNullOrEmpty(errorMessage))
			{
				newValue = componentProperty.GetValue();
			}
			else if (value != null)
			{
				if (!string.IsNullOrEmpty(_parentPropertyName))
				{
					object original = null;
					try
					{
						original = GetValueFromParent(componentProperty.Property.Name, _parentPropertyName);
					}
					catch (Exception ex)
					{
						// A read failure leaves original null, so the comparison below usually
						// still attempts the write.
						System.Diagnostics.Trace.TraceError("Error getting property value (this shouldn't really happen, but can probably be safely ignored).");
						errorMessage = _errorMessageObtainer(ex);
					}

					if (!ObjectEqual(original, value))
					{
						try
						{
							// The parent path reads and writes through the parent object held by
							// the context's instance, not through componentProperty.
							SetParentToValue(componentProperty.Property.Name, value, _parentPropertyName);
							OnValueChanged();
							valueChanged = true;
						}
						catch (Exception ex)
						{
							errorMessage = _errorMessageObtainer(ex);
						}
					}
				}
				else
				{
					object original = null;
					try
					{
						original = componentProperty.GetValue();
					}
					catch (Exception ex)
					{
						Trace.TraceError("Error getting property value (this shouldn't really happen, but can probably be safely ignored).");
						errorMessage = _errorMessageObtainer(ex);
					}

					if (!ObjectEqual(original, value))
					{
						try
						{
							componentProperty.SetValue(value);
							OnValueChanged();
							valueChanged = true;
						}
						catch (Exception ex)
						{
							errorMessage = _errorMessageObtainer(ex);
						}
					}
				}
			}
			// Only on success is the displayed value reformatted. An inherited marker such as
			// "Inherit" is first replaced by the property's stored value, so the display shows
			// what was actually stored.
			if (string.IsNullOrEmpty(errorMessage))
			{
				errorOccured = false;
				if (componentProperty.TypeConverter != null)
				{
					if (HasInheritedValue(value))
						value = componentProperty.GetValue();
					newValue = ConvertToSafely(value, sender.DisplayedUIValueType);
				}
			}
			else
			{
				errorOccured = true;
			}
			((IPresenter)this).SetErrorMessage(errorMessage);
			return valueChanged;
		}

		void IPresenter.SetErrorMessage(Exception ex)
		{
			((IPresenter)this).SetErrorMessage(_errorMessageObtainer(ex));
		}

		/// <summary>
		/// An empty message is posted as MessageKind.None. The MessageClosed handler is removed
		/// before it is added, so repeated calls leave exactly one subscription.
		/// </summary>
		void IPresenter.SetErrorMessage(string errorMessage)
		{
			if (_userMessageProvider == null)
				return;
			MessageKind kind = MessageKind.None;
			if (errorMessage.Length > 0)
				kind = MessageKind.Error;
			UserMessage msg = new UserMessage(kind, errorMessage, _editControl.Control, true);
			_userMessageProvider.SetMessage(msg);
			_userMessageProvider.MessageClosed -= OnMessageClosed;
			_userMessageProvider.MessageClosed += OnMessageClosed;
		}

		private void OnMessageClosed(object sender, EventArgs e)
		{
			// Clears the edit control's error state when the user closes the message.
			_editControl.SetErrorState(false);
		}

		IServiceProvider IPresenter.GetServiceProvider()
		{
			return ServiceProvider;
		}

		/// <summary>
		/// Hands the value to the property's UITypeEditor, using this editor's context; without an
		/// editor the value comes back unchanged.
		/// </summary>
		object IPresenter.UITypeEditorEditValue(IServiceProvider serviceProvider, object value)
		{
			if (ComponentProperty.UITypeEditor != null)
				return ComponentProperty.UITypeEditor.EditValue(TypeDescriptorContext,
					serviceProvider, value);
			return value;
		}

		System.ComponentModel.TypeConverter.StandardValuesCollection IPresenter.GetStandardValues()
		{
			if (TypeConverter != null)
				return TypeConverter.GetStandardValues(TypeDescriptorContext);
			// Without a converter the control gets an empty list rather than null.
			return new System.ComponentModel.TypeConverter.StandardValuesCollection(new object[0]);
		}

		bool IPresenter.GetStandardValuesExclusive()
		{
			return (TypeConverter != null)
				&& TypeConverter.GetStandardValuesExclusive(TypeDescriptorContext);
		}

		bool IPresenter.GetStandardValuesSupported()
		{
			return (TypeConverter != null)
				&& TypeConverter.GetStandardValuesSupported(TypeDescriptorContext);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			_label.Enabled = Enabled;
			_editControl.Control.Enabled = Enabled;
		}

		public object Value
		{
			// Converts the control's current content to the property type. The error text is
			// discarded, so a failed conversion returns the raw displayed value.
			get
			{
				var displayedUIValue = _editControl.DisplayedUIValue;
				string errorMessage;
				return ConvertFromSafely(displayedUIValue, out errorMessage);
			}
			set
			{
				var errorMessage = string.Empty;
				bool valueChanged = false;
				object oldValue = _componentProperty.GetValue();
				// Null is never written. On a failed write the display reverts to the old value
				// and the error is shown.
				if ((value != null) && !ObjectEqual(value, oldValue))
				{
					try
					{
						_componentProperty.SetValue(value);
						valueChanged = true;
					}
					catch (Exception ex)
					{
						value = oldValue;
						errorMessage = _errorMessageObtainer(ex);
					}
				}
				((IPresenter)this).SetErrorMessage(errorMessage);

				var typeOnControl = _editControl.DisplayedUIValueType;
				object displayedUIValue;
				// The display value is chosen in three ways. A value already of the control's type
				// is used directly, unless ForceConvert is set. Otherwise it is converted when the
				// converter supports the control's type. Failing both, the control keeps what it
				// shows.
				if ((value != null) && (value.GetType() == typeOnControl) && (!_componentProperty.ForceConvert))
				{
					displayedUIValue = value;
				}
				else if ((TypeConverter != null) && (TypeConverter.CanConvertTo(TypeDescriptorContext, typeOnControl)))
				{
					displayedUIValue = TypeConverter.ConvertTo(TypeDescriptorContext, CultureInfo.CurrentCulture,
						value, typeOnControl);
				}
				else
				{
					displayedUIValue = _editControl.DisplayedUIValue;
				}

				((IEditControlView)_editControl).DisplayedUIValue = displayedUIValue;

				// ValueChanged is raised only after the control has been updated, so handlers see
				// the new display.
				if (valueChanged)
					OnValueChanged();
			}
		}

		public ExpressionInfo ValueAsExpression
		{
			// Yields an empty Variant expression when the value is not an ExpressionInfo.
			get { return (Value as ExpressionInfo) ?? ExpressionInfo.Parse("", ExpressionResultType.Variant); }
			set { Value = value; }
		}

		public IServiceProvider ServiceProvider
		{
			get { return _serviceProvider; }
			// Replacing the provider does not reset a context that was already built with the
			// earlier one.
			set { _serviceProvider = value; }
		}

		public virtual LayoutStyle LayoutStyle
		{
			get { return _layoutStyle; }
		}

		public string LabelText
		{
			get { return _label.Text; }
		}

		public string ControlText
		{
			get { return _editControl.Control.Text; }
			set { _editControl.Control.Text = value; }
		}
		public event EventHandler ValueChanged;
		protected virtual void OnValueChanged()
		{
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Reads instance.parent.name through TypeDescriptor. It returns null when the context's
		/// instance is not an IComponent or the parent value is null.
		/// </summary>
		private object GetValueFromParent(string name, string parentPropertyName)
		{
			var svc =
				TypeDescriptorContext.Instance as IComponent;
			if (svc != null)
			{
				var targetObject = TypeDescriptor.GetProperties(svc)[parentPropertyName].GetValue(svc);
				if (targetObject == null)
				{
					return null;
				}
				var property = TypeDescriptor.GetProperties(targetObject)[name];
				return property.GetValue(targetObject);
			}
			return null;
		}

		/// <summary>
		/// Changes a clone of the parent object and assigns the clone back through the parent
		/// descriptor, so the change goes through the component's own setter. A parent that is not
		/// ICloneable makes the cast throw, and SetValueFromUI turns that into an error message.
		/// </summary>
		private void SetParentToValue(string name, object value, string parentPropertyName)
		{
			var svc =
				TypeDescriptorContext.Instance as IComponent;
			if (svc != null)
			{

				var parentProperty = TypeDescriptor.GetProperties(svc)[parentPropertyName];
				var targetObject = parentProperty.GetValue(svc);
				if (targetObject == null)
				{
					return;
				}
				targetObject = ((ICloneable) targetObject).Clone();
				TypeDescriptor.GetProperties(targetObject)[name].SetValue(targetObject, value);
				parentProperty.SetValue(svc, targetObject);
			}
		}

		/// <summary>
		/// The base layout is not invoked, so DoLayout alone positions the children.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			// match our layout to our width
			DoLayout(Width);
		}

		/// <summary>
		/// A width change forces the height to the content's height. For example, resizing to width
		/// 300 when DoLayout returns 300 by 27 makes the height 27, even if a different height was
		/// requested.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// adjust our layout to our width:
			if (width != Width)
			{
				// autosize our height to match our width:
				Size desired = DoLayout(width);
				if (desired.Height != height)
				{
					height = desired.Height;
					specified |= BoundsSpecified.Height;
				}
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}
		/// <summary>
		/// IComparable values are compared with Comparer.Default. Anything else, including a null
		/// x, falls back to reference equality, so two separate objects with equal content count as
		/// different.
		/// </summary>
		private static bool ObjectEqual(object x, object y)
		{
			if (x is IComparable)
				return Comparer.Default.Compare(x, y) == 0;
			else
				return x == y;
		}

		public ITypeDescriptorContext TypeDescriptorContext
		{
			get
			{
				if (_typeDescriptorContext == null)
					_typeDescriptorContext = new TypeEditorTypeDescriptorContext(_serviceProvider, _componentProperty);
				return _typeDescriptorContext;
			}
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout(Width);
		}

		/// <summary>
		/// NoLabel stretches the edit control to the full width at its DesiredHeight, and
		/// LabelAbove takes the group's desired height. Other styles keep the current Height and
		/// the container's fixed position. The result adds Padding.Bottom. For example, NoLabel at
		/// width 200 with DesiredHeight 21 returns 200 by 21 plus Padding.Bottom.
		/// </summary>
		private Size DoLayout(int width)
		{
			Size clientSize;
			int height = Height;
			using (new SuspendLayoutTransaction(this, true))
			{
				switch (LayoutStyle)
				{
					case LayoutStyle.NoLabel:
						_editControl.Control.Location = new Point(0, 0);
						_editControl.Control.SetBounds(0, 0, width, _editControl.DesiredHeight, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						_editContainer.Width = width;
						height = _editControl.Control.Height;
						_editContainer.Height = height;
						_editContainer.Left = 0;
						_editContainer.Top = 0;
						break;
					case LayoutStyle.LabelAbove:
                        clientSize = _associatedControlContainer.GetDesiredSize(new Size(width, height));
						height = clientSize.Height;
						break;
				}
				if (LayoutStyle != LayoutStyle.LabelAbove)
				{
					_editControl.Control.Width = _editContainer.ClientSize.Width;
					_editControl.Control.Height = height;
				}
				else
				{
					_associatedControlContainer.Size = new Size(width, height);
				}
				clientSize = new Size(width, height + Padding.Bottom);
			}
			return clientSize;
		}

		/// <summary>
		/// A string matches "Inherit" ignoring case. A border colour, style or width counts as
		/// inherited when its default or any single side is inherited.
		/// </summary>
		private bool HasInheritedValue(object value)
		{
			if (value == null) return false;
			if (value is string)
			{
				return string.Equals(value.ToString(), "Inherit", StringComparison.InvariantCultureIgnoreCase);
			}
			else if (value is ExpressionInfo)
			{
				return ((ExpressionInfo)value).IsInheritedValue();
			}
			else if (value is BorderColorDesigner)
			{
				var colorValue = value as BorderColorDesigner;
				return colorValue.Default.IsInheritedValue() ||
					   colorValue.Left.IsInheritedValue() ||
					   colorValue.Top.IsInheritedValue() ||
					   colorValue.Bottom.IsInheritedValue() ||
					   colorValue.Right.IsInheritedValue();
			}
			else if (value is BorderStyleDesigner)
			{
				var styleValue = value as BorderStyleDesigner;
				return styleValue.Default.IsInheritedValue() ||
					   styleValue.Left.IsInheritedValue() ||
					   styleValue.Top.IsInheritedValue() ||
					   styleValue.Bottom.IsInheritedValue() ||
					   styleValue.Right.IsInheritedValue();
			}
			else if (value is BorderWidthDesigner)
			{
				var widthValue = value as BorderWidthDesigner;
				return widthValue.Default.IsInheritedValue() ||
					   widthValue.Left.IsInheritedValue() ||
					   widthValue.Top.IsInheritedValue() ||
					   widthValue.Bottom.IsInheritedValue() ||
					   widthValue.Right.IsInheritedValue();
			}
			return false;
		}


		/// <summary>
		/// When the first child is an IPanelEx with children, its first inner control is returned
		/// instead of the panel.
		/// </summary>
		public override Control TopControl
		{
			get
			{
				if (Controls.Count > 0)
				{
					var ctrl = Controls[0];
					if (ctrl is IPanelEx && ctrl.Controls.Count > 0)
						return ctrl.Controls[0];
				}
				return base.TopControl;
			}
		}

		/// <summary>
		/// Likewise, when the last child is an IPanelEx with children, its last inner control is
		/// returned.
		/// </summary>
		public override Control BottomControl
		{
			get
			{
				int lastCtrlIndex = Controls.Count - 1;
				if (lastCtrlIndex >= 0)
				{
					var ctrl = Controls[lastCtrlIndex];
					int lastEditCtrlIndex = ctrl.Controls.Count - 1;
					if (ctrl is IPanelEx && lastEditCtrlIndex >= 0)
						return ctrl.Controls[lastEditCtrlIndex];
				}
				return base.BottomControl;
			}
		}
	}
#pragma warning restore S101
}
