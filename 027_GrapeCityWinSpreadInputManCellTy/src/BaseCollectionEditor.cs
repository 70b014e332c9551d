using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.ComponentModel.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Provides a UI for the Collection Editor of a specified collection.
    /// </summary>
    public class BaseCollectionEditor<T>:CollectionEditor, ITraceEditorCancelState where T: class
    {
        /// <summary>
        /// Represent the Editor Form.
        /// </summary>
        protected CollectionEditor.CollectionForm _editorForm;
        /// <summary>
        /// Set by CancelChanges and cleared when each new form is created, so it describes only the
        /// most recent edit session.
        /// </summary>
        private bool _editCanceled;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseCollectionEditor&lt;T&gt;" /> class.
        /// </summary>
        public BaseCollectionEditor():base(typeof(T))
        {
        }
        /// <summary>
        /// gets the Collection Form preferred size.
        /// </summary>
        /// <value>The size of the default collection form.</value>
        public Size DefautCollectionFormSize
        {
            // Default dialog size in pixels, 575 by 388; CreateCollectionForm still enforces a
            // minimum of 550 by 400.
            get{return new Size(575, 388);}
        }
        /// <summary>
        /// Gets the prefer size when collectionform create.
        /// </summary>
        /// <value>The size of the get collection form preferred.</value>
        public virtual Size GetCollectionFormPreferSize
        {
            get{return this.DefautCollectionFormSize;}
        }
        /// <summary>
        /// Cancels any changes that have been made to the collection.
        /// </summary>
        protected override void CancelChanges()
        {
            base.CancelChanges();
            _editCanceled = true;
        }
        /// <summary>
        /// Creates a new instance of the specified collection item type.
        /// </summary>
        /// <param name="itemType"><see cref="Type" /> of the item.</param>
        /// <returns>
        /// A new instance of the specified object.
        /// </returns>
        public object CreateInstance(Type itemType)
        {
            return base.CreateInstance(itemType);
        }

        /// <summary>
        /// Resotres the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        protected virtual string[] ResotreProperties
        {
            // Null means no properties of the context instance are saved and restored around
            // SetItems.
            get { return null; }
        }

        /// <summary>
        /// Sets the specified array of items as the items of the collection.
        /// </summary>
        /// <param name="editValue">The collection to edit.</param>
        /// <param name="value">An array of objects to set as the collection items.</param>
        /// <returns>The newly created collection object.</returns>
        protected override object SetItems(object editValue, object[] value)
        {
            Dictionary<string, object> values = null;

            object obj = this.Context == null ? null : this.Context.Instance;
            string[] properties = ResotreProperties;
            // Saves the listed properties of the edited instance before the collection is
            // replaced. Each name has to be a public property on the instance, or GetProperty
            // returns null and the lookup throws.
            if (obj != null && properties != null && properties.Length > 0)
            {
                values = new Dictionary<string, object>(properties.Length);
                foreach (string s in properties)
                {
                    values.Add(s, obj.GetType().GetProperty(s).GetValue(obj, null));
                }
            }

            try
            {
                if (editValue != null)
                {
                    // When AddRange is enabled, a CollectionBase<T> is refilled in place with
                    // Clear and AddRange; otherwise the base editor sets the items.
                    if (AddRangeForCollectionBase && editValue is CollectionBase<T>)
                    {
                        CollectionBase<T> collection = editValue as CollectionBase<T>;
                        if (collection != null)
                        {
                            collection.Clear();
                            // Every item has to be a T; ToArray throws InvalidCastException
                            // otherwise.
                            collection.AddRange(new ArrayList(value).ToArray(typeof(T)) as T[]);
                        }
                    }
                    else
                    {
                        return base.SetItems(editValue, value);
                    }
                }
                // A null editValue is returned as null without any items being set.
                return editValue;
            }
            finally
            {
                // Runs even if SetItems throws, so the saved property values are always written
                // back. Failures on individual properties are ignored so the rest are still
                // restored.
                if (values != null)
                {
                    foreach (KeyValuePair<string, object> item in values)
                    {
                        try
                        {
                            obj.GetType().GetProperty(item.Key).SetValue(obj, item.Value, null);
                        }
                        catch
                        { }
                    }
                }
            }
        }
        /// <summary>
        /// Destroys the specified instance of the object.
        /// </summary>
        /// <param name="instance"><see cref="Object" /> to destroy.</param>
        public void DestroyInstance(object instance)
        {
            base.DestroyInstance(instance);
        }
        /// <summary>
        /// Gets the items of this collection.
        /// </summary>
        /// <returns>The items of the collection.</returns>
        public virtual object[] Items
        {
            get
            {
                // Items are available only while the editor form is the default
                // FieldInfosCollectionEditorForm; with another form the getter returns null and
                // the setter does nothing.
                FieldInfosCollectionEditorForm form = this._editorForm as FieldInfosCollectionEditorForm;
                if(form != null)
                    return form.Items;
                return null;
            }
            set
            {
                FieldInfosCollectionEditorForm form = this._editorForm as FieldInfosCollectionEditorForm;
                if(form != null)
                    form.Items = value;
            }
        }

        /// <summary>
        /// Creates the collection form.
        /// </summary>
        /// <returns>Represent the collection form.</returns>
        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            // The cancel flag is reset here because each edit session builds a new form.
            this._editCanceled = false; 
            this._editorForm =this.GetForm();
            this._editorForm.StartPosition = FormStartPosition.CenterScreen;
            this._editorForm.Size = this.GetCollectionFormPreferSize;
            this._editorForm.Text = this.GetFormText();
            // The minimum size is applied after Size, so a preferred size smaller than 550 by 400
            // is enlarged.
            this._editorForm.MinimumSize = new Size(550, 400);
            return this._editorForm;
        }
        /// <summary>
        /// Gets the form text.you can override this function to set the text you want.
        /// </summary>
        /// <returns>Represent the text.</returns>
        public virtual string GetFormText()
        {
            Type type = typeof(T);
            // Generic item types contribute no name, so the title then holds just the localized
            // suffix after a space.
            return (type.IsGenericType ? "" : type.Name) +" "+  SR.GetString("BaseCollectionEditor.CollectionEditor");
        }
        /// <summary>
        /// Returns the requested service.
        /// </summary>
        /// <param name="type"><see cref="Type" /> of the service to retrieve.</param>
        /// <returns>
        /// <see cref="Object" /> which implements the requested service.
        /// </returns>
        public object GetService(Type type)
        {
            return base.GetService(type);
        }
        /// <summary>
        /// Gets the <see cref="ITypeDescriptorContext" /> of this collection.
        /// </summary>
        /// <value>The property descriptor context.</value>
        public ITypeDescriptorContext Context
        {
            get { return base.Context; }
        }
        /// <summary>
        /// Gets a value indicating whether the AddRange function of <see cref="CollectionBase&lt;T&gt;"/> will be used.
        /// </summary>
        /// <value>
        /// A value to determine whether AddRange function of <see cref="CollectionBase&lt;T&gt;"/> will be used.
        /// </value>
        public virtual bool AddRangeForCollectionBase
        {
            get { return false; }
        }
        /// <summary>
        /// create the CollectionFrom
        /// </summary>
        protected virtual CollectionEditor.CollectionForm GetForm()
        {
            return new FieldInfosCollectionEditorForm(this);
        }
        bool ITraceEditorCancelState.GetEditorCanceledState()
        {
            return this._editCanceled;
        }
        /// <summary>
        /// Edits the value.
        /// </summary>
        /// <param name="context">The description context.</param>
        /// <param name="provider">The provider.</param>
        /// <param name="value">The value.</param>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object oldValue = value;

            // A cloneable value is edited as a copy, so cancelling leaves the original untouched.
            if (value is ICloneable)
            {
                value = ((ICloneable)value).Clone();
            }

            // EditValue reads _editorForm after this call, so the base editor must have created
            // the form through CreateCollectionForm.
            base.EditValue(context, provider, value);
           
            if(_editorForm.DialogResult == DialogResult.OK)
            {
                // After OK, a NumberFieldsInfo result is replaced by a fresh clone of the original
                // value.
                if (oldValue is NumberFieldsInfo && oldValue is ICloneable)
                {
                    value = ((ICloneable)oldValue).Clone();
                }
                return value;
            }
            else
            {
                return oldValue;
            }
        }



        /// <summary>
        /// Skips the clone and the OK/cancel handling in EditValue and returns nothing.
        /// </summary>
        internal  void CallEditValueDirectly(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            base.EditValue(context, provider, value);
        }


        /// <summary>
        /// Provides a default UI for the Collection Editor of a specified collection.
        /// </summary>
        protected class FieldInfosCollectionEditorForm : CollectionEditor.CollectionForm
        {
            private CollectionEditorControl<T> userControl11;
            private Button button1;
            private Button button2;
            BaseCollectionEditor<T> _owner;

            #region contructors
            public FieldInfosCollectionEditorForm(BaseCollectionEditor<T> owner)
                : base(owner)
            {
                if (owner == null)
                    throw new ArgumentNullException("owner");
                this._owner = owner;
                this.InitializeComponent();
            }
            #endregion

            #region methods

            #region private

            #region form design code
            private void InitializeComponent()
            {
                this.userControl11 = new CollectionEditorControl<T>();
                this.button1 = new Button();
                this.button2 = new Button();
                this.SuspendLayout();
                // 
                // userControl11
                // 
                this.userControl11.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
                this.userControl11.Location = new System.Drawing.Point(12, 12);
                this.userControl11.Name = "userControl11";
                this.userControl11.Size = new System.Drawing.Size(558, 329);
                this.userControl11.TabIndex = 0;
                // 
                // button1
                // 
                this.button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.button1.Location = new System.Drawing.Point(405, 352);
                this.button1.Name = "button1";
                this.button1.Size = new System.Drawing.Size(75, 23);
                this.button1.TabIndex = 1;
                this.button1.Text = "OK";
                this.button1.UseVisualStyleBackColor = true;
                // 
                // button2
                // 
                this.button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.button2.Location = new System.Drawing.Point(486, 352);
                this.button2.Name = "button2";
                this.button2.Size = new System.Drawing.Size(75, 23);
                this.button2.TabIndex = 2;
                this.button2.Text = "Cancel";
                this.button2.UseVisualStyleBackColor = true;
                // 
                // Form1
                //                
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
                this.AutoScaleMode = AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(584, 385);
                this.AcceptButton = this.button1;
                this.CancelButton = this.button2;
                this.Controls.Add(this.button2);
                this.Controls.Add(this.button1);
                this.Controls.Add(this.userControl11);
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "Form1";
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.Text = "Collection Editor";
                this.ResumeLayout(false);
            }
            #endregion

            /// <summary>
            /// Raises the Load event.
            /// </summary>
            /// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
            protected override void OnLoad(EventArgs e)
            {
                if (Items != null)
                {
                    // Number fields are loaded from the cell type in the context instance, not
                    // from Items.
                    if (typeof(T) == typeof(GrapeCity.Win.Spread.InputMan.CellType.Fields.NumberFieldInfo))
                    {
                        userControl11.SetUpContent(
                            NumberFieldTypesBuilder.GetFieldsAsArray<T>(_owner.Context.Instance as GcNumberCellType));
                    }
                    else
                    {
                        // Every item has to be a T, or ToArray throws.
                        T[] fields = new ArrayList(Items).ToArray(typeof(T)) as T[];
                        userControl11.SetUpContent(fields);
                    }
                }
                userControl11.Editor = this._owner;
                userControl11.FieldsCollectionChanged += new FieldsCollectionChangeHandler<T>(OnFieldInfosCollectionChanged);
                userControl11.FieldsCollectionChanging += new FieldsCollectionChangeHandler<T>(OnFieldInfosCollectionChanging);
                userControl11.FieldsChanged += new FieldsChangeHandler<T>(userControl11_FieldInfosChanged);
                userControl11.UpdateMenu += new UpdateMenuHandler(OnUpdateMenu);
               
                this.button1.Text = SR.GetString("DialogEditor.OkButton");
                this.button2.Text = SR.GetString("DialogEditor.CancelButton");

                // Cancel notifies the owner so that the cancel state can be read afterwards
                // through ITraceEditorCancelState.
                this.button2.Click += new EventHandler(OnCancelButtonClick);

                base.OnLoad(e);
            }
            private void OnCancelButtonClick(object sender, EventArgs e)
            {
                if (this._owner != null)
                {
                    this._owner.CancelChanges();
                }
            }
            private void userControl11_FieldInfosChanged(object sender, FieldsChangeEventArgs<T> e)
            {
                // Change notifications are sent only when the edited value is not an IList.
                if (!(this.EditValue is IList))
                {
                    if (this.ComponentChangeService != null)
                    {
                        this.ComponentChangeService.OnComponentChanged(this.Context.Instance, null, null, null);
                    }
                }
            }
            /// <summary>
            /// Gets the component change service.
            /// </summary>
            /// <value>
            /// The component change service.
            /// </value>
            public IComponentChangeService ComponentChangeService
            {
                get { return this.GetService(typeof(IComponentChangeService)) as IComponentChangeService; }
            }
            internal virtual void OnFieldInfosCollectionChanging(object sender, FieldsCollectionChangeEventArgs<T> e)
            {
                if (!(this.EditValue is IList))
                {
                    if (this.ComponentChangeService != null)
                    {
                        this.ComponentChangeService.OnComponentChanging(this.Context.Instance, null);
                    }
                }
            }

            /// <summary>
            /// Removing the handlers added in OnLoad keeps the control from referencing the
            /// disposed form.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (this.userControl11 != null)
                    {
                        this.userControl11.UpdateMenu -= new UpdateMenuHandler(OnUpdateMenu);
                        this.userControl11.FieldsCollectionChanged -= new FieldsCollectionChangeHandler<T>(OnFieldInfosCollectionChanged);
                        this.userControl11.FieldsCollectionChanging -= new FieldsCollectionChangeHandler<T>(OnFieldInfosCollectionChanging);
                        this.userControl11.FieldsChanged -= new FieldsChangeHandler<T>(userControl11_FieldInfosChanged);
                    }
                    if (this.button2 != null)
                    {
                        this.button2.Click -= new EventHandler(OnCancelButtonClick);
                    }
                }
                base.Dispose(disposing);
            }
            #endregion

            #region internal or protetced
            internal virtual void OnUpdateMenu(ToolStripMenuItem menu, UpdateMenuEventArgs e)
            {

            }
            internal virtual void OnFieldInfosCollectionChanged(object sender, FieldsCollectionChangeEventArgs<T> e)
            {
                if (! (this.EditValue is IList))
                {
                    if (this.ComponentChangeService != null)
                    {
                        this.ComponentChangeService.OnComponentChanged(this.Context.Instance, null, null, null);
                    }
                }
                else
                {
                       // For an IList value, the form's items are replaced with the fields from
                       // the event.
                       UpdateValue(e.Fields);                 
                }
            }

            private void UpdateValue(T[] FieldInfo)
            {
                if (this.EditValue is IList)
                {
                    this.Items = FieldInfo;
                }
            }

            /// <summary>
            /// Left empty, so changes to EditValue do not reset the items shown by the form.
            /// </summary>
            protected override void OnEditValueChanged()
            {               
            }
            #endregion
            #endregion

            #region properties
            public object[] Items
            {
                get { return base.Items; }
                set { base.Items = value; }
            }
            #endregion
        }
       
    }
}
