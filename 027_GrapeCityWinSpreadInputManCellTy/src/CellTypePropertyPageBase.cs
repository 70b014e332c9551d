/*
 * Provides a base user control for design-time property pages that ties child editor controls to
 * named properties of an edited component through TypeDescriptor. As an extender provider it
 * attaches a SelectedPropertyName and a Localizable value to child controls, and keeps each in a
 * hashtable keyed by control. On load, LoadComponent reads each mapped property into its control
 * and subscribes change handlers. OnValueChanged then writes edits back, through
 * SetPreviewControlValue for IPropertyBindable controls or SaveValue for the standard WinForms
 * controls, and afterwards refreshes unfocused IReloadValue controls. Errors appear through a
 * lazily created ErrorProvider, and EndInit replaces control texts outside design mode.
 * EditComponent must be assigned before the control loads, or the page disables itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// ページ基本クラスコントロールです。
    /// </summary>
    [Designer(typeof(PropertyPageBaseDesigner), typeof(IRootDesigner))]
    [ToolboxItem(true), ToolboxBitmap(typeof(TableLayoutPanel))]
    [ProvideProperty("SelectedPropertyName", typeof(Control))]
    [ProvideProperty("Localizable", typeof(Control))]
    internal class CellTypePropertyPageBase : UserControl, IExtenderProvider, ISupportInitialize
    {
        #region フィールド

        /// <summary>
        /// コンポーネントです。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing field for the ErrorProvider property, which creates it on first use; read it
        /// through the property because the field can still be null.
        /// </summary>
        private ErrorProvider _errorProvider;
        /// <summary>
        /// Object whose properties the page edits; every read and write of it goes through
        /// TypeDescriptor property descriptors looked up by name.
        /// </summary>
        private object _editComponent;

        /// <summary>
        /// While true, OnValueChanged returns at once, so control updates do not record changes or
        /// write back to EditComponent.
        /// </summary>
        private bool ValueIsReloading = false;
        /// <summary>
        /// Set by BeginDesignerTransaction and committed by CommitDesignerTransaction; it stays
        /// null while no DesignerHost is available, which makes the commit a no-op.
        /// </summary>
        private DesignerTransaction _designerTransaction;
        /// <summary>
        /// Used here only to create the designer transaction.
        /// </summary>
        private IDesignerHost _designerHost;

        /// <summary>
        /// Maps each child control to the name of the EditComponent property it edits; filled
        /// through the SelectedPropertyName extender and walked by LoadComponent and
        /// ReLoadComponent.
        /// </summary>
        private Hashtable _selectedPropertyNames = new Hashtable();
        /// <summary>
        /// 変更された場所
        /// </summary>
        protected List<Control> _changedControls = new List<Control>();

        /// <summary>
        /// Maps a control to its boxed Localizable flag; a control without an entry reads as false.
        /// </summary>
        private Hashtable _localizableControls = new Hashtable();
        /// <summary>
        /// Property names filled in the constructor and consulted only by
        /// GetValueFromEditComponent.
        /// </summary>
        private List<string> _filterPropertes = new List<string>();

        #endregion

        #region コンストラクタ
        /// <summary>
        /// 初期化です。
        /// </summary>
        public CellTypePropertyPageBase()
            : base()
        {
            // The container must exist before the ErrorProvider is created, because the
            // ErrorProvider registers in it and is disposed with it.
            this.components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(549, 380);
            // These four names are the only ones for which GetValueFromEditComponent returns true.
            _filterPropertes.Add("PasswordChar");
            _filterPropertes.Add("UseSystemPasswordChar");
            _filterPropertes.Add("ImeMode");
            _filterPropertes.Add("ReadOnly");
        }
        #endregion

        #region メソッド

        /// <summary>
        /// クリーンアップする前に通常 Object で使用される解放されていないリソースを解放します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、マネージ リソース再度的に解放する場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the ErrorProvider, since it was created inside
            // this container.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        public System.Windows.Forms.ErrorProvider ErrorProvider
        {
            get 
            { 
                // Created on first access and added to components, so Dispose releases it together
                // with the page.
                if (_errorProvider == null)
                {
                    _errorProvider = new ErrorProvider(this.components);
                }

                return _errorProvider;
            }
        }

        /// <summary>
        /// Virtual so derived pages can react when the edited object is assigned; LoadComponent
        /// reads it during OnLoad.
        /// </summary>
        internal virtual object EditComponent
        {
            get { return _editComponent; }
            set 
            {
                _editComponent = value;
            }
        }

        /// <summary>
        /// Must be set before BeginDesignerTransaction is called; otherwise no transaction is
        /// created.
        /// </summary>
        internal System.ComponentModel.Design.IDesignerHost DesignerHost
        {
            get { return _designerHost; }
            set { _designerHost = value; }
        }

        /// <summary>
        /// デザインタイムのトランザクションを開始します。
        /// </summary>
        public void BeginDesignerTransaction()
        {
            // Without a host nothing is created, and any transaction stored earlier remains in the
            // field.
            if (this.DesignerHost != null)
            {
                _designerTransaction = this.DesignerHost.CreateTransaction();
            }
        }

        /// <summary>
        /// デザインタイムのトランザクションをコミットします。
        /// </summary>
        public void CommitDesignerTransaction()
        {
            // Does nothing when BeginDesignerTransaction never created a transaction.
            if (_designerTransaction != null)
            {
                _designerTransaction.Commit();
            }
        }

        /// <summary>
        /// Returns the base Control type here; derived pages may override it with the type they
        /// edit.
        /// </summary>
        internal virtual Type GetEidtControlType()
        {
            return typeof(Control);
        }

        /// <summary>
        /// OnHandleCreatedを処理します。
        /// </summary>
        /// <param name="e">argument</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // When the page sits on a form with a Cancel button, that button stops causing
            // validation, so the dialog can still be cancelled while a child control holds a value
            // that fails validation.
            Form form = this.FindForm();
            if (form != null)
            {
                Button btn = form.CancelButton as Button;
                if (btn != null)
                {
                    btn.CausesValidation = false;
                }
            }
        }

        /// <summary>
        /// コンポーネント情報をゲットします。
        /// </summary>
        protected virtual void LoadComponent()
        {
            // In the designer nothing is bound, so the page shows its layout without reading any
            // component.
            if (this.DesignMode)
            {
                return;
            }

            // With nothing to edit, the whole page is disabled and no handlers are attached.
            if (EditComponent == null)
            {
                Enabled = false;
                return;
            }

            // A component inherited as read-only disables the page, but binding still continues
            // below so its current values are still shown.
            InheritanceAttribute att = (InheritanceAttribute)TypeDescriptor.GetAttributes(EditComponent)[typeof(InheritanceAttribute)];
            if (att.InheritanceLevel == InheritanceLevel.InheritedReadOnly)
            {
                Enabled = false;
            }

            // Each mapped control is handled on its own; a problem with one control sets an error
            // on it and the loop moves on to the next control.
            foreach (Control control in _selectedPropertyNames.Keys)
            {
                if (control != null)
                {
                    // Looks up the mapped property by name on the component; if no such property
                    // exists, the control gets a PropertyNull error instead of a value.
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(EditComponent)[_selectedPropertyNames[control].ToString()];
                    if (pd == null)
                    {
                        SetError(control, SR.GetString("PropertyPageBase.PropertyNull", new object[] { _selectedPropertyNames[control].ToString() }));
                        continue;
                    }

                    // ReloadValue
                    if (control is IPropertyBindable)
                    {
                        IPropertyBindable bind = control as IPropertyBindable;
                        // The property type must equal one of CanBindTypes exactly by Type.Equals;
                        // for example, CanBindTypes holding only typeof(int) against a long
                        // property leaves find false and yields a TypeNonsupport error.
                        bool find = false;
                        foreach (Type t in bind.CanBindTypes)
                        {
                            if (t.Equals(pd.PropertyType))
                            {
                                find = true;
                                break;
                            }
                        }

                        if (find)
                        {
                            // The initial value is assigned before ValueChanged is subscribed, so
                            // loading itself does not run OnValueChanged or mark the control as
                            // changed.
                            bind.Value = pd.GetValue(EditComponent);
                            bind.ValueChanged += new EventHandler(this.OnValueChanged);
                            // When focus leaves the control, RestoreAndReloadValue reverts the
                            // value if the control still shows an error.
                            control.Leave += new EventHandler(this.RestoreAndReloadValue);
                        }
                        else
                        {
                            SetError(control, SR.GetString("PropertyPageBase.TypeNonsupport", new object[] { pd.PropertyType.Name }));
                            continue;
                        }

                        // ReadOnly is set in both directions, so the control always mirrors the
                        // descriptor's read-only state.
                        if (pd.IsReadOnly)
                        {
                            bind.ReadOnly = true;
                        }
                        else
                        {
                            bind.ReadOnly = false;
                        }
                    }
                    else
                    {
                        // Standard controls bind only when CanBindProperty accepts the pair of
                        // control type and property type; LoadValue then fills the control and
                        // subscribes its change event.
                        if (CanBindProperty(control.GetType(), pd.PropertyType))
                        {
                            LoadValue(EditComponent, control, _selectedPropertyNames[control].ToString());
                        }
                        else
                        {
                            SetError(control, "PropertyPageBase.NotImplemented");
                            continue;
                        }
                    }

                    // Controls that report their own errors get two extra handlers: a raised error
                    // is shown on the ErrorProvider, and a cleared error is treated as a value
                    // change.
                    if (control is IInnerError)
                    {
                        IInnerError innerError = control as IInnerError;
                        if (innerError != null)
                        {
                            innerError.ErrorRaised += new EventHandler<System.IO.ErrorEventArgs>(innerError_ErrorRaised);
                            innerError.ErrorDisappered += new EventHandler(innerError_ErrorDisappered);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// OnLoadを処理します。
        /// </summary>
        /// <param name="e">argument</param>
        protected override void OnLoad(EventArgs e)
        {
            // Binding runs before base.OnLoad, so handlers of the page's Load event already see
            // the controls filled with component values.
            this.LoadComponent();
            base.OnLoad(e);
        }

        /// <summary>
        /// Returns true only for the four names added in the constructor; List.Contains compares
        /// them case-sensitively.
        /// </summary>
        private bool GetValueFromEditComponent(string property)
        {
            if (_filterPropertes.Contains(property))
            {
                return true;
            }

            return false;
        }

        private void innerError_ErrorDisappered(object sender, EventArgs e)
        {
            // クリア時にもプロパティの変更通知を行う
            OnValueChanged(sender, e);
        }

        private void innerError_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            // Shows the exception message next to the control that raised it; the value is not
            // written back.
            ErrorProvider.SetError(sender as Control, e.GetException().Message);
        }

        /// <summary>
        /// ReLoadComponentを処理します。
        /// </summary>
        protected virtual void ReLoadComponent()
        {
            // Runs after each change handled by OnValueChanged: each mapped IReloadValue control
            // re-reads its property, so values that depend on other properties update; the focused
            // control is skipped so the value being typed is not overwritten.
            foreach (Control control in _selectedPropertyNames.Keys)
            {
                if ((control is IReloadValue) && !control.Focused)
                {
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(EditComponent)[_selectedPropertyNames[control].ToString()];
                    // Properties that cannot be found are skipped silently here, unlike
                    // LoadComponent, which reports them.
                    if (pd != null)
                    {
                        (control as IReloadValue).ReloadValue = pd.GetValue(EditComponent);
                    }
                }
            }
        }

        private void RestoreAndReloadValue(object sender, EventArgs e)
        {
            IPropertyBindable bind = sender as IPropertyBindable;
            // Only a control that still shows an error when focus leaves is reverted to its
            // RestoredValue and has its error cleared; a control without an error keeps its value.
            if (bind != null && !(ErrorProvider.GetError(sender as Control) == string.Empty))
            {
                bind.Value = bind.RestoredValue;
                ErrorProvider.SetError(sender as Control, string.Empty);
            }
        }

        /// <summary>
        /// OnValueChangedを処理します。
        /// </summary>
        /// <param name="sender">argument</param>
        /// <param name="e">argument</param>
        protected virtual void OnValueChanged(object sender, EventArgs e)
        {
            // Processing order: skip during reload, skip unchanged combo values, record the
            // control, clear its error, write the value, then refresh the other controls.
            if (ValueIsReloading)
            {
                return;
            }

            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            // 現在の状態と同じだったらコマンドを発行しない
            ComboBox combox = control as ComboBox;
            // For a ComboBox, a selection that matches the component's current value, compared as
            // strings ignoring case, does nothing; for example, value Left with selected item
            // "left" returns here without recording a change.
            if (combox != null)
            {
                // If the lookup or comparison throws, for example because nothing is selected, the
                // message is shown on the control and processing continues as for a real change.
                try
                {
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(EditComponent)[_selectedPropertyNames[control].ToString()];
                    if (pd != null)
                    {
                        if (pd.GetValue(EditComponent).ToString().Equals(combox.SelectedItem.ToString(), StringComparison.CurrentCultureIgnoreCase))
                        {
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    SetError(control, ex.Message);
                }
            }

            // 変更した場所を記録する
            if (!_changedControls.Contains(control))
            {
                // Each control is recorded once, in the order of its first change; the list is
                // protected so derived pages can see which controls were edited.
                _changedControls.Add(control);
            }

            // The old error is cleared before writing, so afterwards the control shows only an
            // error raised by this write, if any.
            ErrorProvider.SetError(control, string.Empty);
            if (this.EditComponent != null)
            {
                // IPropertyBindable controls pass their Value directly to SetPreviewControlValue;
                // standard controls go through SaveValue, which converts the control state to the
                // property type; exceptions from either path become errors on the control.
                if (control is IPropertyBindable)
                {
                    IPropertyBindable bind = control as IPropertyBindable;
                    try
                    {
                        SetPreviewControlValue(_selectedPropertyNames[control].ToString(), bind.Value);
                    }
                    catch (Exception ex)
                    {
                        SetError(control, ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        SaveValue(EditComponent, control, _selectedPropertyNames[control].ToString());
                    }
                    catch (Exception ex)
                    {
                        SetError(control, ex.Message);
                    }
                }
            }

            // Runs after every recorded change, whether or not the write succeeded, so the other
            // controls show the component's current state.
            ReLoadComponent();
        }

        /// <summary>
        /// SetPreviewControlValueを処理します。
        /// </summary>
        /// <param name="propertyName">propertyName</param>
        /// <param name="value">value</param>
        public virtual void SetPreviewControlValue(string propertyName, object value)
        {
            // Does nothing when there is no component or no property with that name; virtual so
            // derived pages can add side effects or redirect the write.
            if (this.EditComponent != null)
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(EditComponent)[propertyName];
                if (pd != null)
                {
                    pd.SetValue(EditComponent, value);
                }
            }
        }

        /// <summary>
        /// SetErrorを処理します。
        /// </summary>
        /// <param name="control">argument</param>
        /// <param name="value">argument</param>
        protected virtual void SetError(Control control, string value)
        {
            // All errors on this page pass through here, so a derived page can change how they are
            // shown by overriding this one method.
            ErrorProvider.SetError(control, value);
        }

        /// <summary>
        /// StartLocalizeを処理します。
        /// </summary>
        protected virtual void StartLocalize()
        {
            // Visits every control that has a Localizable entry, whatever its flag value; the
            // resource key is the page Name with each "CellType" removed, a dot, and the control
            // Name, so page "TextCellTypePage" with control "lblFormat" gives
            // "TextPage.lblFormat".
            foreach (Control control in _localizableControls.Keys)
            {
                if (control != null)
                {
                    string name = this.Name;
                    name = name.Replace("CellType", "");
                    string localizedString = SR.GetString(name + "." + control.Name);
                    // A missing or blank resource keeps the designer text and turns it red, which
                    // makes untranslated controls easy to spot at run time.
                    if (localizedString != null && localizedString.Trim() != string.Empty)
                    {
                        control.Text = localizedString;
                    }
                    else
                    {
                        control.ForeColor = Color.Red;
                    }

                    // Each processed control is moved to the back of its parent's z-order.
                    control.SendToBack();
                }
            }
        }


        internal virtual Type[] SupportControls
        {
            get
            {
                // The same five control types that CanBindProperty, LoadValue and SaveValue
                // handle.
                return new Type[] { typeof(TextBox), typeof(ComboBox), typeof(CheckBox), typeof(NumericUpDown), typeof(DateTimePicker) };
            }
        }

        /// <summary>
        /// CanBindPropertyを処理します。
        /// </summary>
        /// <param name="controlType">controlType</param>
        /// <param name="propertyType">propertyType</param>
        /// <returns>returns</returns>
        protected virtual bool CanBindProperty(Type controlType, Type propertyType)
        {
            // Matching uses the exact full type name, so a class derived from one of these
            // controls reaches the default branch and returns false. Accepted pairs: TextBox with
            // String or Char, ComboBox with any enum or String, CheckBox with Boolean,
            // NumericUpDown with Int32, Single, Double, Decimal or Object, and DateTimePicker with
            // DateTime.
            switch (controlType.FullName.Trim())
            {
                case "System.Windows.Forms.TextBox":
                    if (propertyType.FullName.Trim() == "System.String" || propertyType.FullName.Trim() == "System.Char")
                    {
                        return true;
                    }

                    break;
                case "System.Windows.Forms.ComboBox":
                    if (propertyType.IsEnum || propertyType.FullName.Trim() == "System.String")
                    {
                        return true;
                    }

                    break;
                case "System.Windows.Forms.CheckBox":
                    if (propertyType.FullName.Trim() == "System.Boolean")
                    {
                        return true;
                    }

                    break;
                case "System.Windows.Forms.NumericUpDown":
                    if (propertyType.FullName.Trim() == "System.Int32" ||
                        propertyType.FullName.Trim() == "System.Single" ||
                        propertyType.FullName.Trim() == "System.Double" ||
                        propertyType.FullName.Trim() == "System.Decimal" ||
                        propertyType.FullName.Trim() == "System.Object")
                    {
                        return true;
                    }

                    break;
                case "System.Windows.Forms.DateTimePicker":
                    if (propertyType.FullName.Trim() == "System.DateTime")
                    {
                        return true;
                    }

                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// LoadValueを処理します。
        /// </summary>
        /// <param name="previewControl">previewControl</param>
        /// <param name="control">argument</param>
        /// <param name="propertyName">propertyName</param>
        protected virtual void LoadValue(object previewControl, Control control, string propertyName)
        {
            // A null component returns silently; the control keeps its designer value and gets no
            // handler.
            if (previewControl == null)
            {
                return;
            }

            PropertyDescriptor pd = TypeDescriptor.GetProperties(previewControl)[propertyName];
            if (pd == null)
            {
                SetError(control, SR.GetString("PropertyPageBase.PropertyNull", new object[] { propertyName }));
                return;
            }

            // In every branch the initial value is assigned before OnValueChanged is subscribed,
            // so filling the control does not count as a user change.
            switch (control.GetType().FullName.Trim())
            {
                case "System.Windows.Forms.TextBox":
                    TextBox txtbox = control as TextBox;
                    txtbox.Text = pd.GetValue(previewControl).ToString();
                    txtbox.TextChanged += new EventHandler(OnValueChanged);
                    // A Char property is limited to one character, matching SaveValue, which
                    // writes only the first character.
                    if (pd.PropertyType.FullName == "System.Char")
                    {
                        txtbox.MaxLength = 1;
                    }

                    if (pd.IsReadOnly)
                    {
                        txtbox.ReadOnly = true;
                    }

                    break;
                case "System.Windows.Forms.ComboBox":
                    ComboBox combox = control as ComboBox;
                    if (pd.PropertyType.IsEnum)
                    {
                        // Enum properties use DropDownList so only listed names can be chosen; the
                        // items come from the converter's standard values as strings, or from
                        // Enum.GetNames when the converter offers none.
                        combox.DropDownStyle = ComboBoxStyle.DropDownList;
                        combox.Items.Clear();
                        TypeConverter converter = pd.Converter;
                        if (converter != null && converter.GetStandardValuesSupported())
                        {
                            object[] objects = new object[converter.GetStandardValues().Count];
                            converter.GetStandardValues().CopyTo(objects, 0);
                            for (int i = 0; i < objects.Length; i++)
                            {
                                combox.Items.Add(objects[i].ToString());
                            }
                        }
                        else
                        {
                            combox.Items.AddRange(Enum.GetNames(pd.PropertyType));
                        }

                        // Enum.GetName returns null for a value with no single named constant,
                        // such as a combination of flags, and then nothing is selected.
                        combox.SelectedItem = Enum.GetName(pd.PropertyType, pd.GetValue(previewControl));
                        combox.SelectedIndexChanged += new EventHandler(OnValueChanged);
                    }
                    else if (pd.PropertyType.FullName.Trim() == "System.String")
                    {
                        // String properties use DropDown, so free text is allowed and any standard
                        // values serve as suggestions; TextChanged fires on each keystroke, so
                        // each edit is written back at once.
                        combox.DropDownStyle = ComboBoxStyle.DropDown;
                        combox.Items.Clear();
                        TypeConverter converter = pd.Converter;
                        if (converter != null && converter.GetStandardValuesSupported())
                        {
                            object[] objects = new object[converter.GetStandardValues().Count];
                            converter.GetStandardValues().CopyTo(objects, 0);
                            combox.Items.AddRange(objects);
                        }

                        combox.Text = pd.GetValue(previewControl).ToString();
                        combox.TextChanged += new EventHandler(OnValueChanged);
                    }

                    // Read-only properties disable the ComboBox, whereas TextBox and NumericUpDown
                    // use their ReadOnly property instead.
                    if (pd.IsReadOnly)
                    {
                        combox.Enabled = false;
                    }

                    break;

                case "System.Windows.Forms.CheckBox":
                    CheckBox chkbox = control as CheckBox;
                    // The value is unboxed directly, so the property must hold a bool.
                    chkbox.Checked = (bool)pd.GetValue(previewControl);
                    chkbox.CheckedChanged += new EventHandler(OnValueChanged);

                    if (pd.IsReadOnly)
                    {
                        chkbox.Enabled = false;
                    }

                    break;
                case "System.Windows.Forms.NumericUpDown":
                    NumericUpDown numeric = control as NumericUpDown;
                    try
                    {
                        // A null value shows 0; any other value goes through its string form into
                        // decimal.Parse, for example 1.5 becomes "1.5" and then 1.5m. A parse
                        // failure or a value outside Minimum and Maximum is shown as an error, and
                        // the handlers are still attached.
                        if (pd.GetValue(previewControl) == null)
                        {
                            numeric.Value = 0;
                        }
                        else
                        {
                            numeric.Value = decimal.Parse(pd.GetValue(previewControl).ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        this.SetError(numeric, ex.Message);
                    }

                    numeric.ValueChanged += new EventHandler(OnValueChanged);
                    // OnValidated repairs blank or negative-looking text once validation has
                    // passed.
                    numeric.Validated += new EventHandler(OnValidated);

                    if (pd.IsReadOnly)
                    {
                        numeric.ReadOnly = true;
                    }

                    break;

                case "System.Windows.Forms.DateTimePicker":
                    DateTimePicker dtp = control as DateTimePicker;
                    // The value is unboxed directly, so the property must hold a DateTime.
                    dtp.Value = (DateTime)pd.GetValue(previewControl);
                    dtp.ValueChanged += this.OnValueChanged;

                    if (pd.IsReadOnly)
                    {
                        dtp.Enabled = false;
                    }

                    break;

                default:
                    // Control types that are not handled by one of the cases get a LoadValueError
                    // message naming the property.
                    SetError(control, SR.GetString("PropertyPageBase.LoadValueError", new object[] { propertyName }));
                    break;
            }
        }

        /// <summary>
        /// OnValidatedを処理します。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        protected virtual void OnValidated(object sender, EventArgs e)
        {
            if(sender is NumericUpDown)
            {
                NumericUpDown num = (sender as NumericUpDown);
                if (num != null)
                {
                    // After validation, empty text or text starting with '-' is rewritten from
                    // Value; for example, a cleared box whose Value is 5 shows "5" again.
                    if (num.Text == null || num.Text.Trim() == string.Empty || num.Text[0]=='-')
                    {
                        num.Text = num.Value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// SaveValueを処理します。
        /// </summary>
        /// <param name="editComponent">editComponent</param>
        /// <param name="control">control</param>
        /// <param name="propertyName">propertyName</param>
        protected virtual void SaveValue(object editComponent, Control control, string propertyName)
        {
            // Null component, missing property and read-only property all end the method without
            // writing; only the missing property also shows an error.
            if (editComponent == null)
            {
                return;
            }

            PropertyDescriptor pd = TypeDescriptor.GetProperties(editComponent)[propertyName];
            if (pd == null)
            {
                SetError(control, SR.GetString("PropertyPageBase.PropertyNull", new object[] { propertyName }));
                return;
            }

            if (pd.IsReadOnly)
            {
                return;
            }

            switch (control.GetType().FullName)
            {
                case "System.Windows.Forms.TextBox":
                    TextBox txtbox = control as TextBox;
                    switch (pd.PropertyType.FullName)
                    {
                        case "System.String":
                            pd.SetValue(editComponent, txtbox.Text);
                            break;
                        case "System.Char":
                            // Writes the first character, so "ab" stores 'a', and empty text
                            // stores '\0'.
                            pd.SetValue(editComponent, txtbox.Text != string.Empty ? txtbox.Text.ToCharArray()[0] : '\0');
                            break;
                        default:
                            // Any other property type bound to a TextBox is left unchanged.
                            return;
                    }

                    break;

                case "System.Windows.Forms.ComboBox":
                    ComboBox combox = control as ComboBox;
                    if (pd.PropertyType.IsEnum)
                    {
                        // With nothing selected, nothing is written; otherwise the selected name
                        // is parsed back into the enum type.
                        if (combox.SelectedIndex == -1)
                        {
                            return;
                        }

                        pd.SetValue(editComponent, Enum.Parse(pd.PropertyType, combox.SelectedItem.ToString()));
                    }
                    else if (pd.PropertyType.FullName.Trim() == "System.String")
                    {
                        // Uses Text rather than SelectedItem, so typed values not in the list are
                        // written too.
                        pd.SetValue(editComponent, combox.Text);
                    }

                    break;

                case "System.Windows.Forms.CheckBox":
                    CheckBox chkbox = control as CheckBox;
                    pd.SetValue(editComponent, chkbox.Checked);
                    break;
                case "System.Windows.Forms.NumericUpDown":
                    NumericUpDown numer = control as NumericUpDown;
                    try
                    {
                        // Converts the decimal to the property's type: the int cast truncates
                        // toward zero, so 2.7m stores 2, and values beyond the int range throw
                        // OverflowException, which is caught and shown. Object properties receive
                        // a boxed decimal, and unlisted types are not written.
                        switch (pd.PropertyType.FullName)
                        {
                            case "System.Int32":
                                pd.SetValue(editComponent, (int)numer.Value);
                                break;
                            case "System.Single":
                                pd.SetValue(editComponent, (float)numer.Value);
                                break;
                            case "System.Double":
                                pd.SetValue(editComponent, (double)numer.Value);
                                break;
                            case "System.Decimal":
                                pd.SetValue(editComponent, numer.Value);
                                break;
                            case "System.Object":
                                pd.SetValue(editComponent, numer.Value);
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.SetError(numer, ex.Message);
                    }
                    break;

                case "System.Windows.Forms.DateTimePicker":
                    DateTimePicker dtp = control as DateTimePicker;
                    pd.SetValue(editComponent, dtp.Value);
                    break;

                default:
                    // Control types that are not handled by one of the cases get a SaveValueError
                    // message naming the property.
                    SetError(control, SR.GetString("PropertyPageBase.SaveValueError", new object[] { propertyName }));
                    break;
            }
        }

        /// <summary>
        /// SelectedPropertyName の値を返します。
        /// </summary>
        /// <param name="control">該当するコントロール</param>
        /// <returns>選択プロパティ</returns>
        [DefaultValue("")]
        [DisplayName("SelectedPropertyName")]
        public virtual string GetSelectedPropertyName(Control control)
        {
            // A control with no entry gives a null lookup and therefore an empty string, which
            // matches the DefaultValue of "".
            string s = (string)_selectedPropertyNames[control];
            if (s != null)
            {
                return s;
            }

            return String.Empty;
        }

        /// <summary>
        /// SelectedPropertyName の値を設定します。
        /// </summary>
        /// <param name="control">該当するコントロール</param>
        /// <param name="property">選択プロパティ</param>
        public virtual void SetSelectedPropertyName(Control control, string property)
        {
            // Overwrites any earlier name for the control; the mapping takes effect only on the
            // next LoadComponent.
            _selectedPropertyNames[control] = property;
        }

        /// <summary>
        /// Extenderの状態を返します。
        /// </summary>
        /// <param name="target">Extenderの状態</param>
        /// <returns>Extenderの状態</returns>
        public virtual bool CanExtend(object target)
        {
            // Offers SelectedPropertyName and Localizable to every Control and to no other
            // component.
            if (target != null && target is Control)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Localizable の値を返します。
        /// </summary>
        /// <param name="control">該当するコントロール</param>
        /// <returns>Localizable の値</returns>
        [Localizable(true)]
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.ComponentModel.DisplayNameAttribute("Localizable")]
        [System.ComponentModel.DescriptionAttribute("Retrieves the selected property associated with the specified control.")]
        public virtual bool GetLocalizable(Control control)
        {
            // A control with no entry reports false, which matches the declared default.
            if (_localizableControls[control] == null)
            {
                return false;
            }

            return (bool)_localizableControls[control];
        }

        /// <summary>
        /// Localizable の値を設定します。
        /// </summary>
        /// <param name="control">該当するコントロール</param>
        /// <param name="localizable">Localizable の値</param>
        public virtual void SetLocalizable(Control control, bool localizable)
        {
            // The entry stays in the table even when set to false, so StartLocalize still visits
            // that control.
            _localizableControls[control] = localizable;
        }

        #endregion

        #region ISupportInitialize メンバ

        /// <summary>
        /// 初期化されるオブジェクトの初期化の開始を通知します。
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// 初期化の終了を通知します。
        /// </summary>
        public void EndInit()
        {
            // デザイン時、ローカライズしない（初期段階のプロパティを表示するため）
            // ランタイム時、ローカライズする。
            if (!DesignMode)
            {
                // Localization depends on the host calling EndInit; it runs once per call and
                // replaces texts only where a resource string exists.
                this.StartLocalize();
            }
        }

        #endregion
    }
}
