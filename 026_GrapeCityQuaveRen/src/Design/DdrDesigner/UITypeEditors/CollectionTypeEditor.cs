using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
    /// <summary>
    ///     Implements the collection editor that allows users to invoke standard collection dialog
    ///     from designer. @see System.ComponentModel.Design.CollectionEditor
    /// </summary>
    internal class CollectionTypeEditor : System.ComponentModel.Design.CollectionEditor
    {
        private const string PreferenceKeyHeight = "CollectionTypeEditor.Height";
        private const string PreferenceKeyWidth = "CollectionTypeEditor.Width";

        private IDesignCollectionInternal _collection;

        private Size prefferedSize;

        public CollectionTypeEditor(Type type) : base(type)
        {
        }

        /// <summary>
        ///     Edits the value of the specified object using the editor style indicated by <see cref="M:System.ComponentModel.Design.CollectionEditor.GetEditStyle" />.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that can be used to gain additional context information.</param>
        /// <param name="provider">An <see cref="T:System.IServiceProvider" /> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>
        ///     The new value of the object. If the value of the object has not changed, this should return the same object it was passed.
        /// </returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A value that is not a design collection falls back to the collection read from the
            // property.
            _collection = value as IDesignCollectionInternal ?? GetCollection(context);

            // The wrapper context exists only during editing; disposing it unhooks the change
            // event.
            using (var cc = new CollectionContext(_collection, context))
            {
                return base.EditValue(cc, provider, value);
            }
        }

        /// <summary>
        ///     Overrides CollectionEditor.CanRemoveInstance.
        ///     Called from the editor form to determine whether the user should be able to remove an instance.
        ///     Requesting collection to filter instances to prevent removal of instances that are not owned by report.
        /// </summary>
        protected override bool CanRemoveInstance(object value)
        {
            return GetCollection(Context).CanRemove(value);
        }

        protected override System.ComponentModel.Design.CollectionEditor.CollectionForm CreateCollectionForm()
        {
            var form = base.CreateCollectionForm();
            // Outside the report designer service the dialog is parented to the last open
            // collection form, so nested editors stay on top.
            if (GetService(typeof(IARDesignerService)) == null)
            {
                form.Owner = (Form)Application.OpenForms.OfType<System.ComponentModel.Design.CollectionEditor.CollectionForm>().LastOrDefault();
            }

            // A title is looked up as prefix + item type name + "_CollectionEditorTitle"; when the
            // resource lookup returns nothing or the key itself, the default title stays.
            var titleKey = _collection.Prefix + CollectionItemType.Name + "_CollectionEditorTitle";
            var formTitle = Resources.Ddr.Resources.GetString(titleKey);
            if (!string.IsNullOrEmpty(formTitle) && formTitle != titleKey)
            {
                form.Text = formTitle;
            }

            form.HelpButton = false;
            form.Closing += OnCollectionFormClosing;
            // The base form keeps its list box and property grid inside its first control.
            var pg = form.Controls[0].Controls.OfType<PropertyGrid>().FirstOrDefault();
            if (pg != null)
            {
                pg.HelpVisible = true;
                var ocaTypeConverter =
                    CollectionItemType.GetCustomAttributes(typeof(TypeConverterAttribute), false).FirstOrDefault()
                        as TypeConverterAttribute;
                // Items using OrderedExpandableObjectConverter keep their declared property order
                // instead of alphabetical sorting.
                if (ocaTypeConverter != null &&
                    Type.GetType(ocaTypeConverter.ConverterTypeName) ==
                    typeof (OrderedExpandableObjectConverter))
                {
                    pg.PropertySort = PropertySort.NoSort;
                }
            }
            var listBox = form.Controls[0].Controls.OfType<ListBox>().FirstOrDefault();
            if (listBox != null)
                listBox.SelectedIndexChanged += OnListSelectionIndexChanged;

            form.Shown += form_Shown;
            // The restored size is reapplied on Shown because the form can resize itself between
            // creation and display.
            RestorePreferredSize(form);

            return form;
        }

        private void form_Shown(object sender, EventArgs e)
        {
            (sender as Form).Size = prefferedSize;
        }

        private void OnListSelectionIndexChanged(object sender, EventArgs e)
        {
            var listBox = (ListBox) sender;
            var collectionEditorForm = (CollectionForm) listBox.FindForm();
            if (collectionEditorForm == null)
                return;

            var editedItems = GetItems(collectionEditorForm.EditValue);
            // An emptied list box with items still in the edited value means all items were
            // removed, so the collection is cleared at once.
            if (editedItems.Length > listBox.Items.Count && listBox.Items.Count == 0)
            {
                SetItems(collectionEditorForm.EditValue, new object[0]);
                ((CollectionContext)Context).OnComponentChanged();
            }
            else if (editedItems.Length >= listBox.Items.Count)
            {
                var values = new object[listBox.Items.Count];
                var hasChanged = false;
                for (var i = 0; i < values.Length; i++)
                {
                    var item = listBox.Items[i];
                    // List box entries are wrappers; the real item is read through their Value
                    // property by reflection.
                    values[i] = item.GetType().GetProperty("Value").GetValue(item, null);

                    if (item != editedItems[i])
                    {
                        hasChanged = true;
                    }
                }

                // Items are written back only when order changed and no item appears twice, so a
                // transient duplicate state is not stored.
                if (values.Distinct().Count() == values.Length &&
                    hasChanged)
                {
                    SetItems(collectionEditorForm.EditValue, values);
                    ((CollectionContext)Context).OnComponentChanged();
                }
            }
        }

        private void OnCollectionFormClosing(object sender, EventArgs eventArgs)
        {
            var collectionEditorForm = (Form)sender;
            // The selection handler is detached here so a closed form leaves no handler behind.
            var listBox = collectionEditorForm.Controls[0].Controls.OfType<ListBox>().FirstOrDefault();
            if (listBox != null)
                listBox.SelectedIndexChanged -= OnListSelectionIndexChanged;

            SavePreferredSize(collectionEditorForm);
        }

        /// <summary>
        ///     Creates the new item types that this collection editor can contain.
        /// </summary>
        /// <returns>
        ///     An array of data types that this collection can contain.
        /// </returns>
        protected override Type[] CreateNewItemTypes()
        {
            var collection = GetCollection(Context);
            if (collection != null)
                return collection.ItemTypes;
            return base.CreateNewItemTypes();
        }

        /// <summary>
        ///     Overriden to provide collection item through collection.
        /// </summary>
        /// <param name="itemType">The item type.</param>
        /// <returns>The instance of the specified type <see cref="T:System.Type" />.</returns>
        protected override object CreateInstance(Type itemType)
        {
            var collection = GetCollection(Context);
            if (collection != null)
                return collection.CreateInstance(itemType);
            return base.CreateInstance(itemType);
        }

        protected override void DestroyInstance(object instance)
        {
            var collection = GetCollection(Context);
            if (collection != null)
                collection.DestroyInstance(instance);

            // The collection is given a chance to clean up first; the base destroy always runs
            // too.
            base.DestroyInstance(instance);
        }

        /// <summary>
        ///     Gets the collection from <see cref="CollectionTypeEditor" /> context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The collection from the specified <see cref="ITypeDescriptorContext" />.</returns>
        protected static IDesignCollectionInternal GetCollection(ITypeDescriptorContext context)
        {
            var collectionContext = context as CollectionContext;
            if (collectionContext != null)
                return collectionContext.Collection;
            // Outside an editing session the collection is read from the property on the edited
            // instance.
            return context.PropertyDescriptor.GetValue(context.Instance) as IDesignCollectionInternal;
        }


        private void RestorePreferredSize(Form form)
        {
            var prefService = GetService(typeof(IPreferenceService)) as IPreferenceService;
            // Saved sizes are clipped to the working area of the screen showing the form, so a
            // size saved on a larger monitor still fits.
            var currentScreen = Screen.FromControl(form);

            //Setting PreferenceKeyWidth key value.
            var dialogWidthPreferenceKeyValue = prefService.GetPreference(PreferenceKeyWidth);
            if (dialogWidthPreferenceKeyValue != null)
            {
                form.Width = Math.Min((int) dialogWidthPreferenceKeyValue, currentScreen.WorkingArea.Width);
            }

            //Setting PreferenceKeyHeight key value.
            object dialogHeightPreferenceKeyValue = prefService.GetPreference(PreferenceKeyHeight);
            if (dialogHeightPreferenceKeyValue != null)
            {
                form.Height = Math.Min((int) dialogHeightPreferenceKeyValue, currentScreen.WorkingArea.Height);
            }

            // This size is kept for the Shown handler.
            prefferedSize = form.Size;
        }

        private void SavePreferredSize(Form form)
        {
            var prefService = GetService(typeof(IPreferenceService)) as IPreferenceService;

            //Setting PreferenceKeyWidth key value.
            prefService.SetPreferenceValue(PreferenceKeyWidth, form.Width);

            //Setting PreferenceKeyHeight key value.
            prefService.SetPreferenceValue(PreferenceKeyHeight, form.Height);
        }

        private sealed class CollectionContext : ITypeDescriptorContext, IDisposable
        {
            private IComponentChangeService _changeService;

            private readonly ITypeDescriptorContext _context;

            private object[] _oldValue;

            public CollectionContext(IDesignCollectionInternal collection, ITypeDescriptorContext context)
            {
                if (collection == null)
                    throw new ArgumentNullException("collection");
                if (context == null)
                    throw new ArgumentNullException("context");

                Collection = collection;
                _context = context;
                Container = context.Container;
                Instance = context.Instance;
                PropertyDescriptor = context.PropertyDescriptor;

                // A snapshot of the items is taken so the first change event can report what the
                // collection held before.
                _oldValue = Collection.Components.ToArray();

                _changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (_changeService != null)
                    _changeService.ComponentChanged += OnComponentChanged;
            }

            /// <summary>
            ///     Gets the collection.
            /// </summary>
            /// <value>The collection.</value>
            public IDesignCollectionInternal Collection { get; private set; }

            #region ITypeDescriptorContext Members

            /// <summary>
            ///     Gets the container representing this <see cref="T:System.ComponentModel.ITypeDescriptorContext" />.
            /// </summary>
            /// <value></value>
            /// <returns>
            ///     The container object that represents this <see cref="T:System.ComponentModel.ITypeDescriptorContext" />. This can return 
            ///     null if the container object cannot be determined.
            /// </returns>
            public IContainer Container { get; private set; }

            /// <summary>
            ///     Gets the object that is being edited.
            /// </summary>
            /// <value></value>
            /// <returns>
            ///     The object that is being edited. If <see cref="P:System.ComponentModel.ITypeDescriptorContext.PropertyDescriptor" /> is
            ///     null, the return value is the object that is being browsed. If <see cref="P:System.ComponentModel.ITypeDescriptorContext.PropertyDescriptor" />
            ///     is not null, the
            ///     return value is the object that exposes the property represented by
            ///     <see cref="P:System.ComponentModel.ITypeDescriptorContext.PropertyDescriptor" />. This method returns null if there is no associated
            ///     object.
            /// </returns>
            public object Instance { get; private set; }

            /// <summary>
            ///     Raises the <see cref="ComponentChanging" />.
            /// </summary>
            /// <returns>
            ///     True if this object can be changed; otherwise, false.
            /// </returns>
            public bool OnComponentChanging()
            {
                _oldValue = Collection.Components.ToArray();
                return true;
            }

            /// <summary>
            ///     Gets the property descriptor that is associated with the object represented by <see cref="P:System.ComponentModel.ITypeDescriptorContext.Instance" />.
            /// </summary>
            /// <value></value>
            /// <returns>
            ///     The <see cref="T:System.ComponentModel.PropertyDescriptor" /> that described the property being browsed. 
            ///     This method returns null if the object described by <see cref="P:System.ComponentModel.ITypeDescriptorContext.Instance" /> is not a 
            ///     property on its parent container.
            /// </returns>
            public PropertyDescriptor PropertyDescriptor { get; private set; }

            #endregion

            #region IServiceProvider Members

            /// <summary>
            ///     Gets the service object of the specified type.
            /// </summary>
            /// <param name="serviceType">The type of the service.</param>
            /// <returns>A service object of type <paramref name="serviceType"></paramref>. -or-
            /// null if there is no service object of serviceType.</returns>
            public object GetService(Type serviceType)
            {
                object rv = _context.GetService(serviceType);
                // The UI service is always looked up on the collection's site first, with the
                // outer context's one as fallback.
                if (rv != null && serviceType != typeof(IUIService))
                    return rv;

                var site = Collection.Site;
                if (site != null)
                    return site.GetService(serviceType) ?? rv;
                return rv;
            }

            #endregion

            /// <summary>
            ///     Raises the <see cref="ComponentChanged" /> event.
            /// </summary>
            public void OnComponentChanged()
            {
                if (_changeService == null)
                    return;

                object[] oldValue = _oldValue ?? new object[0];
                object[] newValue = Collection.Components.ToArray();
                // The new snapshot becomes the baseline for the next change.
                _oldValue = newValue;

                // Items are compared by reference at each position; an event is raised only on a
                // real change in count, order or identity.
                if (oldValue.Length != newValue.Length || !oldValue.Select((item, index) => item == newValue[index]).All(x => x))
                {
                    _changeService.OnComponentChanged(Collection, PropertyDescriptor, oldValue, newValue);
                }
            }

            /// <summary>
            ///     Raises OnComponentChanged event for parent if redself.
            /// </summary>
            private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
            {
                // Changes to items inside the collection are re-raised as a change of its first
                // item; changes of the collection itself are skipped.
                if (ReferenceEquals(e.Component, Collection) || Collection.Count == 0)
                    return;
                try
                {
                    // The handler is unhooked while raising so its own event does not recurse back
                    // into it.
                    _changeService.ComponentChanged -= OnComponentChanged;
                    _changeService.OnComponentChanged(Collection[0], null, null, null);
                }
                finally
                {
                    _changeService.ComponentChanged += OnComponentChanged;
                }
            }

            #region IDisposable Members

            /// <summary>
            ///     Performs application-defined tasks associated with freeing, releasing, 
            ///     or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
                if (_changeService != null)
                {
                    _changeService.ComponentChanged -= OnComponentChanged;
                    _changeService = null;
                }
            }

            #endregion
        }
    }
}
