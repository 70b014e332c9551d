/*
 * Builds a WinForms component-editor page that ties child controls to properties by name and
 * copies edits onto a preview component. Designers give each child control a property name and a
 * localizable flag through the extender Get/Set methods, and EndInit then sets localized label
 * text at run time. LoadComponent reads each named property from the preview component into its
 * control and hooks change events on first activation; four listed property names read their
 * first-activation value from the edit component instead. OnValueChanged writes an edited value
 * back to the preview, refreshes other unfocused reloadable controls and marks the page dirty.
 * SaveComponent only clears the changed-control list inside a designer transaction.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Reflection;
using System.ComponentModel;
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// ProvideProperty pairs with the GetSelectedPropertyName/SetSelectedPropertyName and
    /// GetLocalizable/SetLocalizable methods below, so every Control on the page shows these two
    /// extra properties in the designer.
    /// </summary>
    [Designer(typeof(PropertyPageBaseDesigner), typeof(IRootDesigner))]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(System.Windows.Forms.TableLayoutPanel))]
    [ProvideProperty("SelectedPropertyName", typeof(Control))]
    [ProvideProperty("Localizable", typeof(Control))]
    internal class PropertyPageBase : ComponentEditorPage, IExtenderProvider, ISupportInitialize
    { 
        /// <summary>
        /// Owns the lazily created ErrorProvider, so Dispose releases it along with this container.
        /// </summary>
        private IContainer components;
        private ErrorProvider _errorProvider = null; 
        /// <summary>
        /// Holds the component that edits are shown on; LoadComponent reads values from it and
        /// OnValueChanged writes them to it.
        /// </summary>
        private object _previewComponent = null;
        /// <summary>
        /// Stays null until EditComponent is assigned, and the getter then falls back to the
        /// component given to SetComponent.
        /// </summary>
        private object _editComponent = null;
        /// <summary>
        /// Maps each bound Control to the property name it edits; LoadComponent, OnValueChanged and
        /// the reload loops all walk or index this table.
        /// </summary>
        private Hashtable _selectedPropertyNames = new Hashtable();
        /// <summary>
        /// Holds each control whose value changed since the last save, added once per control in
        /// OnValueChanged and cleared in SaveComponent.
        /// </summary>
        protected List<Control> _changedControls = new List<Control>();       
        /// <summary>
        /// OnValueChanged returns at once while this flag is true.
        /// </summary>
        private bool ValueIsReloading = false;
        /// <summary>
        /// Maps each Control to its boxed localizable flag; StartLocalize only walks the keys, so a
        /// control set to false is still localized.
        /// </summary>
        private Hashtable _localizableControls = new Hashtable();
        /// <summary>
        /// Lists the property names whose first-activation value comes from the edit component
        /// rather than the preview; GetValueFromEditComponent checks this list.
        /// </summary>
        private List<string> _filterPropertes = new List<string>();

        public PropertyPageBase()
        {
            // With CommitOnDeactivate false, switching away from this page does not commit its
            // changes; they wait for an explicit apply.
            base.CommitOnDeactivate = false;
            components = new Container();
            this.Size = new System.Drawing.Size(530, 355);
            _filterPropertes.Add("PasswordChar");
            _filterPropertes.Add("UseSystemPasswordChar");
            _filterPropertes.Add("ImeMode");
            _filterPropertes.Add("ReadOnly");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the provider on first use inside the components container, so it is disposed
        /// with the page.
        /// </summary>
        public ErrorProvider ErrorProvider
        {
            get
            {
                if (_errorProvider == null)
                {
                    _errorProvider = new ErrorProvider(components);
                }
                return _errorProvider;
            }
        }

        internal virtual object PreviewComponent
        {
            set
            { 
                // The null check makes the setter run even when both old and new values are null,
                // so assigning null twice calls OnPreviewComponentChanged each time; an equal
                // non-null reference is ignored.
                if (_previewComponent == null || _previewComponent != value)
                { 
                    _previewComponent = value; 
                    OnPreviewComponentChanged();
                }                                
            }
            get
            {
                return _previewComponent;
            }
        }

        /// <summary>
        /// Edit component or edit component types
        /// </summary>
        internal virtual object EditComponent
        {
            set
            {
                _editComponent = value;
                
            }
            get
            {
                // Until a value is assigned, the page edits the component passed to SetComponent.
                if (_editComponent == null)
                {
                    return this.Component;
                }
                else
                {
                    return _editComponent;
                }
            }
        }

        /// <summary>
        /// Forwards to the base PageSite; DefaultValue(null) lets the designer skip serializing the
        /// property while it is null.
        /// </summary>
        [DefaultValue(null)]
        public new IComponentEditorPageSite PageSite
        {
            set 
            {
                base.PageSite = value;
            }
            get
            {
                return base.PageSite;
            }
        }

        /// <summary>
        /// Filled by SetComponent from the component's site; null when the component has no site,
        /// which makes the transaction helpers do nothing.
        /// </summary>
        internal IDesignerHost DesignerHost
        {
            set
            { 
                _designerHost = value;                
            }
            get
            {
                return _designerHost;
            }
        }

        /// <summary>
        /// Empty hook for derived pages.
        /// </summary>
        public virtual void SetPreviewComponent()
        { 
        }

        /// <summary>
        /// 预览组件改变重新set相应的信息
        /// </summary>
        public virtual void OnPreviewComponentChanged()
        {
        }

        public override void SetComponent(IComponent component)
        { 
            base.SetComponent(component);
            // A component without a site leaves DesignerHost at its previous value.
            if (component.Site != null)
            {
                DesignerHost = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            }
        }

        /// <summary>
        /// Holds the transaction most recently opened by BeginDesignerTransaction;
        /// CommitDesignerTransaction commits it.
        /// </summary>
        private DesignerTransaction _designerTransaction;
        private IDesignerHost _designerHost;

        /// <summary>
        /// Opens a designer transaction only when a designer host is known; otherwise the field
        /// keeps any earlier transaction.
        /// </summary>
        public void BeginDesignerTransaction()
        {
            if (DesignerHost != null)
            {
                _designerTransaction = DesignerHost.CreateTransaction();
            }
        }

        /// <summary>
        /// Commits the transaction opened last; it does nothing when none was ever opened.
        /// </summary>
        public void CommitDesignerTransaction()
        { 
            if (_designerTransaction != null)
            {
                _designerTransaction.Commit();
            }
        }

        /// <summary>
        /// Returns the control type the page edits; the base returns Control and
        /// GenerallyPropertyPage returns its type argument.
        /// </summary>
        internal virtual Type GetEidtControlType()
        {
            return typeof(System.Windows.Forms.Control);
        }

        #region Component Editor Page methods

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);

            // The page may not yet sit on a form when its handle is created, in which case the
            // cancel button is left as it is.
            Form parentForm = FindForm();
            if (parentForm != null)
            {
                Button cancelButton = parentForm.CancelButton as Button;
                if (cancelButton != null)
                {
                    // Turning validation off on the cancel button lets the dialog close without
                    // first running Validating/Validated on a control holding bad input, such as a
                    // NumericUpDown.
                    cancelButton.CausesValidation = false;
                }
            }
        }

        /// <summary>
        /// Runs each time the page is activated. Handlers are attached only while IsFirstActivate
        /// is true, so repeated loads never subscribe the same handler twice.
        /// </summary>
        protected override void LoadComponent()
        {
            if (DesignMode)
            {//design mode do not operate.
                return;
            }  
          
            // Any early return here leaves the page disabled and no controls loaded.
            if (EditComponent == null)
            {
                Enabled = false;
                return;
            }

            if (PageSite == null)
            {
                Enabled = false;
                return;
            }
            //Inheritance level
            InheritanceAttribute ia = (InheritanceAttribute)TypeDescriptor.GetAttributes(this.EditComponent)[typeof(InheritanceAttribute)]; 
            // An inherited read-only component disables the page, but loading still goes on so the
            // controls show the current values.
            if (ia.InheritanceLevel == InheritanceLevel.InheritedReadOnly)
            {
                this.Enabled = false;
            }

            //根据PropertyName load value.
            foreach (Control control in _selectedPropertyNames.Keys)
            {
                // The table may hold a null key, which is skipped.
                if (control != null)
                {
                    // The property is always looked up on the preview component, even when its
                    // value is later read from the edit component.
                    PropertyDescriptor prop = TypeDescriptor.GetProperties(PreviewComponent)[_selectedPropertyNames[control].ToString()];
                    //如果预览控件本身不存在对应的属性，那么出错
                    if (prop == null)
                    {
                        // A name missing on the preview shows an error beside the control and
                        // skips it, so no handlers are attached to it.
                        SetError(control, SR.GetString("PropertyPageBase.PropertyNull", _selectedPropertyNames[control].ToString()));
                        continue;
                    }

                    //提供了 IPropertyBindable 接口的控件，按此接口加载数据。
                    if (control is IPropertyBindable)
                    { 
                        IPropertyBindable bindingControl = control as IPropertyBindable;
                        bool Support = false;
                        // Matching needs exact type equality: a control that lists typeof(object)
                        // will not bind to a string property.
                        foreach (Type type in bindingControl.CanBindTypes)
                        {
                            if (type.Equals(prop.PropertyType))
                            {
                                Support = true;
                                break;
                            }
                        }
                        if (Support)
                        {
                            // Filtered properties read the edit component only on first
                            // activation; on later loads the control keeps what the user typed
                            // instead of re-reading.
                            if (GetValueFromEditComponent(_selectedPropertyNames[control].ToString()))
                            {
                                if (IsFirstActivate())
                                {
                                    bindingControl.Value = prop.GetValue(this.EditComponent);
                                }
                            }
                            else
                            {
                                // Every other property is re-read from the preview on each
                                // activation.
                                bindingControl.Value = prop.GetValue(PreviewComponent);
                            }
                            
                            if (IsFirstActivate())
                            {
                                bindingControl.ValueChanged += OnValueChanged;
                                // Leave lets RestoreAndReloadValue roll back a value that left an
                                // error showing when focus moves away.
                                control.Leave += RestoreAndReloadValue;
                            }
                        }
                        else
                        {
                            SetError(control, SR.GetString("PropertyPageBase.TypeNonsupport", prop.PropertyType.Name));
                            continue;
                        }

                        // ReadOnly is set both ways here, so it follows the property on every
                        // load.
                        if (prop.IsReadOnly)
                        {
                            bindingControl.ReadOnly = true;
                        }
                        else
                        {
                            bindingControl.ReadOnly = false;
                        }
                    }
                    //兼容老的binding方式。对可以bind的属性，自动按照控件类型绑定。
                    else if (CanBindProperty(control.GetType(), prop.PropertyType))
                    {
                        // This path goes through LoadValue, which both fills the control and hooks
                        // its change event on first activation.
                        if (GetValueFromEditComponent(_selectedPropertyNames[control].ToString()))
                        {
                            if (IsFirstActivate())
                            {
                                LoadValue(this.EditComponent, control, _selectedPropertyNames[control].ToString());
                            }
                        }
                        else
                        {
                            LoadValue(PreviewComponent, control, _selectedPropertyNames[control].ToString());
                        }
                    }
                    else
                    {
                        // Controls that neither implement IPropertyBindable nor pass
                        // CanBindProperty get an error and no handlers.
                        this.SetError(control, "PropertyPageBase.NotImplemented");
                        continue;
                    }

                    // Error events are hooked once, after the value has been loaded, for any bound
                    // control that raises its own errors.
                    if (IsFirstActivate() && control is IInnerError)
                    {
                        IInnerError innerErr = control as IInnerError;
                        if (innerErr != null)
                        {
                            innerErr.ErrorRaised += innerError_ErrorRaised;
                            innerErr.ErrorDisappered += innerError_ErrorDisappered;
                        }
                    }

                }
               
            }
        }

        /// <summary>
        /// Returns true only for the names in _filterPropertes; for example "ReadOnly" gives true
        /// and "Text" gives false.
        /// </summary>
        private bool GetValueFromEditComponent(string property)
        {
            if (_filterPropertes.Contains(property))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// When a control's own error clears, its value is treated as a fresh edit and pushed to
        /// the preview.
        /// </summary>
        void innerError_ErrorDisappered(object sender, EventArgs e)
        {
            OnValueChanged(sender, e);
        }

        void innerError_ErrorRaised(object sender, ErrorEventArgs e)
        {
            // Shows the raised exception's message beside the sending control.
            this.ErrorProvider.SetError(sender as Control, e.GetException().Message);
        }

        /// <summary>
        /// Copies preview values into every unfocused IReloadValue control, so a change in one
        /// property shows up in others that depend on it.
        /// </summary>
        protected virtual void ReLoadComponent()
        {
            //根据PropertyName load value.
            foreach (Control control in _selectedPropertyNames.Keys)
            {
                // The focused control is skipped so the value being typed is not overwritten while
                // OnValueChanged runs.
                if (control is IReloadValue && !control.Focused)
                {

                    PropertyDescriptor prop = TypeDescriptor.GetProperties(PreviewComponent)[_selectedPropertyNames[control].ToString()];

                    if (prop != null)
                    {
                        (control as IReloadValue).ReloadValue= prop.GetValue(PreviewComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Handles Leave for bound controls: if the control left with an error showing, its
        /// restored value is put back and pushed to the preview, and the error is cleared.
        /// </summary>
        private void RestoreAndReloadValue(object sender, EventArgs e)
        {
            IPropertyBindable bindingControl = sender as IPropertyBindable;

            // A control with no error text is left alone, so valid edits survive the loss of
            // focus.
            if (bindingControl != null && this.ErrorProvider.GetError(sender as Control) != string.Empty)
            {
                bindingControl.Value = bindingControl.RestoredValue;
                SetPreviewControlValue(_selectedPropertyNames[sender] as string, bindingControl.Value);   // bindingControl.Value
                ErrorProvider.SetError(sender as Control, string.Empty);
            }
        }
        
        /// <summary>
        /// Calls FoucsPageSelector on the hosting form before the base apply when the page sits in
        /// a PreviewPropertyPageForm; other hosts go straight to the base apply.
        /// </summary>
        public override void ApplyChanges()
        {
            // set preview focus
            PreviewPropertyPageForm previewPropertyPageForm = FindForm() as PreviewPropertyPageForm;
            if (previewPropertyPageForm != null)
            {
                previewPropertyPageForm.FoucsPageSelector();
            }

            base.ApplyChanges();
        }

        /// <summary>
        /// Called by the base page on apply. The guards match LoadComponent except that a null
        /// preview component, not a null edit component, disables the page.
        /// </summary>
        protected override void SaveComponent()
        {
            if (DesignMode)
            {//design mode do not operate.
                return;
            }

            if (PreviewComponent == null)
            {
                Enabled = false;
                return;
            }

            if (PageSite == null)
            {
                Enabled = false;
                return;
            }

            //1. transaction start.
            BeginDesignerTransaction();

            // No property values are written between begin and commit; the only step inside the
            // transaction is resetting the changed-control list.
            _changedControls.Clear();

            CommitDesignerTransaction();            
            
        }

        /// <summary>
        /// Value Changed.
        /// </summary>
        protected virtual void OnValueChanged(object sender, EventArgs e)
        {
            // Also stops events fired while values are being reloaded from being treated as user
            // edits.
            if (ValueIsReloading)
            {
                return;
            }

            //重新装载数据的时候，会触发
            //SelectedIndexChanged这个事件，会导致控件
            //的错误被清除，在此，还原被清除的错误
            Control changedControl = sender as Control;
            // Senders that are not Controls cannot be found in the property table, so they are
            // ignored.
            if (changedControl == null)
            {
                return;
            }

            // Reloading a ComboBox raises its change event even when the value did not change. If
            // the preview already holds the selected text, ignoring case, the event is dropped so
            // the page is not marked dirty.
            if (changedControl is ComboBox)
            {
                ComboBox combox = changedControl as ComboBox;
                try
                {
                    PropertyDescriptor prop = TypeDescriptor.GetProperties(PreviewComponent)[_selectedPropertyNames[changedControl].ToString()];
                    if (prop != null && prop.GetValue(PreviewComponent).ToString().Equals(combox.SelectedItem.ToString(),StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the comparison, such as a null SelectedItem, is shown as an
                    // error, and the edit is still processed below.
                    SetError(changedControl, ex.Message);
                }
            }

            //将修改过值的控件加入_changedControls 集中，作判断撤销时使用。
            if (!_changedControls.Contains(changedControl))
            {
                // The control is added at most once, however many times its value changes.
                _changedControls.Add(changedControl);
            }

            // Clears any earlier error before the write, so only a failure from this write stays
            // shown.
            ErrorProvider.SetError(changedControl, string.Empty);

            if (PreviewComponent != null)
            {
                //提供了 IPropertyBindable 接口的控件，按此接口加载数据。
                if (changedControl is IPropertyBindable)
                {
                    IPropertyBindable bindingControl = changedControl as IPropertyBindable;
                    try
                    {
                        // A setter exception on the preview, such as a value out of range, is
                        // caught and shown beside the control instead of reaching the event
                        // source.
                        SetPreviewControlValue(_selectedPropertyNames[changedControl].ToString(), bindingControl.Value);         
                    }
                    catch (Exception ex)
                    {
                        SetError(changedControl, ex.Message);
                    } 
                }
                //兼容老的binding方式。对可以bind的属性，自动按照控件类型绑定。
                else
                {
                    try
                    {
                        // SaveValue is given the preview component here, so edits from older-style
                        // controls also go to the preview rather than the edit component.
                        SaveValue(PreviewComponent, changedControl, _selectedPropertyNames[changedControl].ToString());
                    }
                    catch (Exception ex)
                    {
                        SetError(changedControl, ex.Message);
                    }
                }
            }

            // Refreshes the other controls after the write, because setting one preview property
            // can change others.
            ReLoadComponent();

            //设置Dirty属性，其他任何属性页修改以后，设置字符串隐藏属性将被启用。
            SetDirty();
        }

        /// <summary>
        /// Writes one named property on the preview; if the name is missing, the error is shown
        /// against the preview component cast to Control, or against null when it is not a Control.
        /// </summary>
        public virtual void SetPreviewControlValue(string propertyName, object value)
        {
            if (PreviewComponent != null)
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(PreviewComponent)[propertyName];
                if (prop != null)
                {
                    prop.SetValue(PreviewComponent, value);
                }
                else
                {
                    SetError(PreviewComponent as Control, SR.GetString("PropertyPageBase.PreviewControlPropertyNull", propertyName));
                }
            }
        }

        /// <summary>
        /// Every error on the page goes through this method, so derived pages can override it to
        /// route or filter messages.
        /// </summary>
        protected virtual void SetError(Control control, string value)
        {
            ErrorProvider.SetError(control, value);
        }

        /// <summary>
        /// Builds the lookup key from the page name and the control name; for example a page named
        /// "NumberPage" and a control "label1" give "NumberPage.label1".
        /// </summary>
        protected virtual void StartLocalize()
        { 
            foreach(Control localizableControl in _localizableControls.Keys)
            {
                if (localizableControl != null)
                {
                   string localizationText = SR.GetString(this.Name + "." + localizableControl.Name);

                   // A null or blank result leaves the designer text and colors the control red
                   // instead.
                   if (localizationText != null && localizationText.Trim() != string.Empty)
                   {
                       localizableControl.Text = localizationText; 
                   }
                   else
                   {
                       localizableControl.ForeColor = Color.Red;
                   }
                   // Each localized control is sent to the back of the z-order whether or not text
                   // was found.
                   localizableControl.SendToBack();
                }
            }
        }

        /// <summary>
        /// Lists the five control types that CanBindProperty, LoadValue and SaveValue each handle
        /// by name.
        /// </summary>
        internal virtual Type[] SupportControls
        {
            get
            {
                return (new Type[] 
                       { 
                           typeof(System.Windows.Forms.TextBox), 
                           typeof(System.Windows.Forms.ComboBox),
                           typeof(System.Windows.Forms.CheckBox),
                           typeof(System.Windows.Forms.NumericUpDown), 
                           typeof(System.Windows.Forms.DateTimePicker)});
            }
        }

        /// <summary>
        /// Matches by exact full type name, so a class derived from TextBox falls through and
        /// returns false. For example, NumericUpDown with Int32 gives true and TextBox with Int32
        /// gives false.
        /// </summary>
        protected virtual bool CanBindProperty(Type controlType, Type propertyType)
        { 
            switch (controlType.FullName.Trim())
            { 
                case "System.Windows.Forms.TextBox":
                {
                    if (propertyType.FullName.Trim() == "System.String" || propertyType.FullName.Trim() == "System.Char")
                    {
                        return true;
                    }
                    break;
                }

                case "System.Windows.Forms.ComboBox":
                {
                    // add for string
                    if (propertyType.IsEnum || propertyType.FullName.Trim() == "System.String")
                    {
                        return true;
                    }
                    break;
                }

                case "System.Windows.Forms.CheckBox":
                {
                    if (propertyType.FullName.Trim() == "System.Boolean")
                    { 
                        return true;
                    }
                    break;
                }

                case "System.Windows.Forms.NumericUpDown":
                {
                    // System.Object is accepted so that object-typed numeric properties can still
                    // use a NumericUpDown; SaveValue then stores a decimal.
                    if ((propertyType.FullName.Trim() == "System.Int32") ||
                        (propertyType.FullName.Trim() == "System.Single") ||
                        (propertyType.FullName.Trim() == "System.Double") ||
                        (propertyType.FullName.Trim() == "System.Decimal") ||
                        (propertyType.FullName.Trim() == "System.Object"))
                    {
                        return true;
                    }
                    break;
                }
                
                case "System.Windows.Forms.DateTimePicker":
                {
                    if (propertyType.FullName.Trim() == "System.DateTime")
                    {
                        return true;
                    }
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the same loop as ReLoadComponent, setting ReloadValue on unfocused IReloadValue
        /// controls from the preview.
        /// </summary>
        protected virtual void ReLoadValue()
        {
            //根据PropertyName load value.
            foreach (Control control in _selectedPropertyNames.Keys)
            {
                if (control is IReloadValue && !control.Focused)
                {

                    PropertyDescriptor prop = TypeDescriptor.GetProperties(PreviewComponent)[_selectedPropertyNames[control].ToString()];

                    if (prop != null)
                    {
                        (control as IReloadValue).ReloadValue = prop.GetValue(PreviewComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Fills one control from the named property of the given component and, on first
        /// activation, subscribes it to OnValueChanged. The match on the exact control type name
        /// mirrors SaveValue, so both must change together.
        /// </summary>
        protected virtual void LoadValue(object previewControl, Control control, string propertyName)
        {
            if (previewControl == null)
            { 
                return;
            }

            //装载属性值。
            PropertyDescriptor prop = TypeDescriptor.GetProperties(previewControl)[propertyName];
            
            // A missing property shows an error and leaves the control untouched.
            if (prop == null)
            {
                this.SetError(control, SR.GetString("PropertyPageBase.PropertyNull", propertyName));
                return;
            }

            string controlType = control.GetType().FullName.Trim();

            switch (controlType)
            {
                case "System.Windows.Forms.TextBox":
                {
                    TextBox textBox = control as TextBox;
                    // Convert.ToString turns a null value into an empty string rather than
                    // throwing.
                    textBox.Text = Convert.ToString(prop.GetValue(previewControl));
                    if (IsFirstActivate())
                    {
                        textBox.TextChanged += OnValueChanged;
                    }
                    // A char property limits the text box to one character, matching SaveValue,
                    // which stores only the first character.
                    if (prop.PropertyType.FullName == "System.Char")
                    {
                        textBox.MaxLength = 1;
                    }

                    // ReadOnly is only ever set to true here; a control that was made read-only
                    // stays that way on later loads.
                    if (prop.IsReadOnly)
                    {
                        textBox.ReadOnly = true;
                    }

                    break;
                }

                case "System.Windows.Forms.ComboBox":
                {
                    //add property check
                    ComboBox combox = control as ComboBox;
                    // Enum properties get a fixed list; string properties get an editable list;
                    // any other type leaves the ComboBox unfilled and unhooked.
                    if (prop.PropertyType.IsEnum)
                    {
                        if (IsFirstActivate())
                        {
                            // The item list is built only on first activation, so later loads just
                            // reselect the current value.
                            combox.DropDownStyle = ComboBoxStyle.DropDownList;

                            combox.Items.Clear();
                            //combox-item塞入item值之后，具体数值显示，不太正确，必须明示反复设定显示才能得到效果
                            TypeConverter converter = prop.Converter;
                            // Standard values from the property's converter are added as strings
                            // so that Enum.GetName below can match them; without them, every enum
                            // name is added.
                            if (converter != null && converter.GetStandardValuesSupported())
                            {
                                object[] values = new object[converter.GetStandardValues().Count];
                                converter.GetStandardValues().CopyTo(values, 0);

                                for (int i = 0; i < values.Length; i++)
                                {
                                    combox.Items.Add(values[i].ToString());
                                }
                            }
                            else
                            {
                                combox.Items.AddRange(Enum.GetNames(prop.PropertyType));
                            }
                        }  
                        // Selects by the name of the current value; for example a value named Left
                        // selects the item "Left". A value with no single name gives null, which
                        // leaves nothing selected.
                        combox.SelectedItem = Enum.GetName(prop.PropertyType, prop.GetValue(previewControl));
                        if (IsFirstActivate())
                        {
                            combox.SelectedIndexChanged += OnValueChanged;
                        }
                    }
                    else if (prop.PropertyType.FullName.Trim() == "System.String")
                    {
                        if (IsFirstActivate())
                        {
                            // DropDown style lets the user type a string that is not in the list.
                            combox.DropDownStyle = ComboBoxStyle.DropDown;

                            combox.Items.Clear();
                            //combox-item塞入item值之后，具体数值显示，不太正确，必须明示反复设定显示才能得到效果
                            TypeConverter converter = prop.Converter;
                            if (converter != null && converter.GetStandardValuesSupported())
                            {
                                object[] values = new object[converter.GetStandardValues().Count];
                                converter.GetStandardValues().CopyTo(values, 0);
                                // These standard values are added as objects, not strings, unlike
                                // the enum branch.
                                combox.Items.AddRange(values);
                            }
                        }
                        // The current value must not be null here, since ToString is called on it
                        // directly.
                        combox.Text = prop.GetValue(previewControl).ToString();
                        if (IsFirstActivate())
                        {
                            combox.TextChanged += OnValueChanged;
                        }
                    }

                    // Read-only properties disable the ComboBox rather than making it read-only,
                    // since a ComboBox has no ReadOnly property.
                    if (prop.IsReadOnly)
                    {
                        combox.Enabled = false;
                    }

                    break;
                }

                case "System.Windows.Forms.CheckBox":
                {
                    CheckBox chkBox = control as CheckBox;
                    // The unboxing cast needs a non-null bool value.
                    chkBox.Checked = (bool)(prop.GetValue(previewControl));
                    if (IsFirstActivate())
                    {
                        chkBox.CheckedChanged += OnValueChanged;
                    }

                    if (prop.IsReadOnly)
                    {
                        chkBox.Enabled = false;
                    }
 
                    break;
                }

                case "System.Windows.Forms.NumericUpDown":
                {
                    NumericUpDown numericUpDown = control as NumericUpDown;
                    try
                    {
                        //if value is Negative the exception is error;
                        if (prop.GetValue(previewControl) == null)
                        {
                            // A null value shows as zero.
                            numericUpDown.Value = 0;
                        }
                        else
                        {
                            // The value is parsed from its text form; setting NumericUpDown.Value
                            // outside Minimum and Maximum throws ArgumentOutOfRangeException,
                            // which the catch shows as an error.
                            numericUpDown.Value = decimal.Parse(prop.GetValue(previewControl).ToString());
                        }
                        
                    }
                    catch(Exception exception)
                    {
                        SetError(numericUpDown,exception.Message);
                    }
                    if (IsFirstActivate())
                    {
                        numericUpDown.ValueChanged += OnValueChanged;
                        // Validated restores the displayed text after the user leaves the box
                        // blank or starting with a minus sign.
                        numericUpDown.Validated += OnValidated;
                    }

                    if (prop.IsReadOnly)
                    {
                        numericUpDown.ReadOnly = true;
                    }
 
                    break;
                }

                case "System.Windows.Forms.DateTimePicker":
                {
                    DateTimePicker dateTimePicker = control as DateTimePicker;
                    // The unboxing cast needs a non-null DateTime value.
                    dateTimePicker.Value = (DateTime)(prop.GetValue(previewControl));
                    if (IsFirstActivate())
                    {
                        dateTimePicker.ValueChanged += OnValueChanged;
                    }

                    if (prop.IsReadOnly)
                    {
                        dateTimePicker.Enabled = false;
                    }
                    break;
                }

                default:
                {
                    // Reached for any control type not listed above, including subclasses of the
                    // listed types.
                    this.SetError(control, SR.GetString("PropertyPageBase.LoadValueError", propertyName));
                    break;
                }
            }
        }

        /// <summary>
        /// Handles Validated only for NumericUpDown senders; other senders are ignored.
        /// </summary>
        protected virtual void OnValidated(object sender,EventArgs e)
        {
            if (sender is NumericUpDown)
            {
                NumericUpDown numericUpDown = sender as NumericUpDown;
                if (numericUpDown != null)
                {
                    // Text that is blank or starts with '-' is replaced by the control's current
                    // Value; for example "-5" typed while Value is 3 shows "3" again.
                    if (numericUpDown.Text == null || numericUpDown.Text.Trim() == string.Empty ||
                        numericUpDown.Text[0] == '-')
                    {
                        numericUpDown.Text = numericUpDown.Value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one control's value into the named property of the given component;
        /// OnValueChanged passes the preview component.
        /// </summary>
        protected virtual void SaveValue(object editComponent, Control control, string propertyName)
        {
            if (editComponent == null)
            {//预览控件为空，不操作
                return;
            }

            //装载属性值。
            PropertyDescriptor prop = TypeDescriptor.GetProperties(editComponent)[propertyName];

            // A missing property shows an error; a read-only one below is skipped without an
            // error.
            if (prop == null)
            {
                this.SetError(control, SR.GetString("PropertyPageBase.PropertyNull", propertyName));
                return;
            }

            //if property readonly;
            if (prop.IsReadOnly)
            { 
                return;
            }

            // Unlike LoadValue, this name is not trimmed; type full names carry no spaces, so both
            // give the same result.
            string controlType = control.GetType().FullName;

            switch (controlType)
            {
                case "System.Windows.Forms.TextBox":
                {
                    TextBox textBox = control as TextBox;
                    switch (prop.PropertyType.FullName)
                    {
                        case "System.String":
                        {
                            prop.SetValue(editComponent, textBox.Text);
                            break;
                        }

                        case "System.Char":
                        {
                            // Stores only the first character, or '\0' for empty text; for example
                            // "abc" stores 'a'.
                            prop.SetValue(editComponent, textBox.Text != string.Empty ? textBox.Text.ToCharArray()[0] : '\0');
                            break;
                        }
                    }
                    break;
                }

                case "System.Windows.Forms.ComboBox":
                {
                    ComboBox comboBox = control as ComboBox;
                    if (prop.PropertyType.IsEnum)
                    {
                        // A SelectedIndex of -1 means nothing is selected, so the property is left
                        // unchanged.
                        if (comboBox.SelectedIndex != -1)
                        {
                            // Enum.Parse works because LoadValue filled the items with enum names
                            // or the converter's string forms.
                            prop.SetValue(editComponent, Enum.Parse(prop.PropertyType, comboBox.SelectedItem.ToString()));
                        }
                    }
                    else if (prop.PropertyType.FullName.Trim() == "System.String")
                    {
                        prop.SetValue(editComponent, comboBox.Text);
                    }
                    break;
                }

                case "System.Windows.Forms.CheckBox":
                {
                    CheckBox chkBox = control as CheckBox;
                    prop.SetValue(editComponent, chkBox.Checked);
                    break;
                }

                case "System.Windows.Forms.NumericUpDown":
                {
                    NumericUpDown numericUpDown = control as NumericUpDown;
                    try
                    {
                        switch (prop.PropertyType.FullName)
                        {
                            case "System.Int32":
                                {
                                    // The decimal-to-int cast truncates toward zero, so 3.7 stores
                                    // 3, and a value outside the Int32 range throws an
                                    // OverflowException, which the catch shows.
                                    prop.SetValue(editComponent, (Int32)numericUpDown.Value);
                                    break;
                                }

                            case "System.Single":
                                {
                                    // The decimal-to-float and decimal-to-double casts may lose
                                    // precision but do not throw.
                                    prop.SetValue(editComponent, (Single)numericUpDown.Value);
                                    break;
                                }

                            case "System.Double":
                                {
                                    prop.SetValue(editComponent, (Double)numericUpDown.Value);
                                    break;
                                }

                            case "System.Decimal":
                                {
                                    prop.SetValue(editComponent, numericUpDown.Value);
                                    break;
                                }
                            // An object-typed property receives the decimal value itself.
                            case "System.Object":
                                {
                                    prop.SetValue(editComponent, numericUpDown.Value);
                                    break;
                                }
                        }
                    }
                    catch(Exception exception)
                    {
                        SetError(numericUpDown, exception.Message);
                    }
                    
                    break;
                }

                case "System.Windows.Forms.DateTimePicker":
                {
                    DateTimePicker dateTimePicker = control as DateTimePicker;
                    // Types not listed in the inner switches above write nothing and show no
                    // error.
                    prop.SetValue(editComponent, dateTimePicker.Value);
                    break;
                }

                default:
                {
                    // The error message names the property that could not be saved.
                    this.SetError(control, SR.GetString("PropertyPageBase.SaveValueError", propertyName));
                    break;
                }
            }
        }

        #region Extender Stuffs

        /// <summary>
        /// Getter for the SelectedPropertyName extender property; a control with no name set
        /// returns an empty string.
        /// </summary>
        [DefaultValue("")]
        [DisplayName("SelectedPropertyName")]
        public virtual string GetSelectedPropertyName(Control control)
        {
            string name = (string)_selectedPropertyNames[control];

            if (name != null)
            {
                return name;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Sets the selected property name to the specified control.
        /// </summary>
        public virtual void SetSelectedPropertyName(Control control, string property)
        {
            // Setting the same control again replaces its property name; a null property name
            // stays in the table and later ToString calls on it fail.
            _selectedPropertyNames[control] = property;
        }

        /// <summary>
        /// Every non-null Control can take the two extender properties; other objects cannot.
        /// </summary>
        public virtual bool CanExtend(object target)
        {
            if (target != null && target is System.Windows.Forms.Control)
            {
                return true;
            }
           
            return false;
        }

        /// <summary>
        /// Getter for the Localizable extender property; a control never set returns false.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(false)]
        [DisplayName("Localizable")]
        [Description("Retrieves the selected property associated with the specified control.")]
        public virtual bool GetLocalizable(Control control)
        {
            // The indexer returns null for a missing key, which is read as false.
            if (_localizableControls[control] == null)
            {
                return false;
            }
            else
            {
                return (bool)_localizableControls[control];
            }
        }

        /// <summary>
        /// set control localizable
        /// </summary>
        public virtual void SetLocalizable(Control control, bool localizable)
        {
            // The value is stored boxed and read back with an unboxing cast in GetLocalizable.
            _localizableControls[control] = localizable;
        }

        /// <summary>
        /// Nothing is needed before the designer sets properties.
        /// </summary>
        public void BeginInit()
        { 

        }

        /// <summary>
        /// Runs after the designer-generated code has set the extender values, so the localizable
        /// table is complete when StartLocalize walks it.
        /// </summary>
        public void EndInit()
        {
            // Localization is skipped in the designer, so design-time text is not replaced.
            if (!DesignMode)
            {
                StartLocalize();
            }
        }

        #endregion
         
        #endregion
    }
}
