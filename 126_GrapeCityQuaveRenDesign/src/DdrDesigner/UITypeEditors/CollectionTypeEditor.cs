/*
 * Provides a collection editor for IDesignCollectionInternal collections, built on the standard
 * CollectionEditor dialog. EditValue resolves the collection and then runs the base editor through
 * a CollectionContext. That context routes service requests to the collection's site and turns
 * edits into component-change notifications for the collection. CreateCollectionForm customizes
 * the dialog and attaches handlers, which are detached again when it closes. The dialog size is
 * kept in preferences, and item types, creation, destruction and removal rules come from the
 * collection when one is found.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using GrapeCity.QuaveRen.Design.ArDesigner;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
    using GrapeCity.QuaveRen.Design.Resources.Ddr;
    using GrapeCity.QuaveRen.Viewer.Win;

    internal class CollectionTypeEditor : CollectionEditor
    {
        private const string PreferenceKeyHeight = "CollectionTypeEditor.Height";

        private const string PreferenceKeyWidth = "CollectionTypeEditor.Width";

        /// <summary>
        /// Set at the start of every EditValue call; both CreateCollectionForm and
        /// EditValueInternal read it.
        /// </summary>
        private IDesignCollectionInternal _collection;

        /// <summary>
        /// The context given to the base editor for one edit. It keeps a snapshot of the
        /// collection's components and, when a change service exists, notifies only if the sequence
        /// really changed. It must be disposed so that it detaches from ComponentChanged.
        /// </summary>
        private sealed class CollectionContext : ITypeDescriptorContext, System.IDisposable
        {
            private IComponentChangeService _changeService;
            private readonly ITypeDescriptorContext _context;
            private object[] _oldValue;

            public CollectionContext(IDesignCollectionInternal collection, ITypeDescriptorContext context)
            {
                if (collection == null)
                {
                    throw new ArgumentNullException("collection");
                }

                if (context == null)
                {
                    throw new ArgumentNullException("context");
                }

                Collection = collection;
                _context = context;
                Container = context.Container;
                Instance = context.Instance;
                PropertyDescriptor = context.PropertyDescriptor;
                _oldValue = Collection.Components.ToArray();
                _changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (_changeService != null)
                {
                    _changeService.ComponentChanged += OnComponentChanged;
                }
            }

            /// <summary>
            /// The caller's context is asked first, and the collection's site is asked when that
            /// returns null. For IUIService the site is always asked, and its result wins.
            /// </summary>
            public object GetService(Type serviceType)
            {
                var result = _context.GetService(serviceType);
                if (result == null || serviceType == typeof(IUIService))
                {
                    var site = Collection.Site;
                    if (site != null)
                    {
                        return site.GetService(serviceType) ?? result;
                    }
                }

                return result;
            }

            public IContainer Container { get; private set; }

            public IDesignCollectionInternal Collection { get; private set; }

            public object Instance { get; private set; }

            public PropertyDescriptor PropertyDescriptor { get; private set; }

            public bool OnComponentChanging()
            {
                _oldValue = Collection.Components.ToArray();
                return true;
            }

            /// <summary>
            /// Compares the snapshot with the current items by reference and position, then stores
            /// the current items as the new snapshot. For example, [A, B] becoming [B, A] or [A]
            /// raises a change, while [A, B] staying unchanged raises nothing.
            /// </summary>
            public void OnComponentChanged()
            {
                if (_changeService == null)
                    return;
                var oldValue = _oldValue ?? new object[0];
                var newValue = Collection.Components.ToArray();
                _oldValue = newValue;
                if (oldValue.Length != newValue.Length
                    || !oldValue.Select((item, index) => item == newValue[index]).All(x => x))
                {
                    _changeService.OnComponentChanged(Collection, PropertyDescriptor, oldValue, newValue);
                }
            }

            /// <summary>
            /// When another component changes, a change is reported for the collection's first
            /// item. The handler detaches itself around that call, because the call raises
            /// ComponentChanged again and would otherwise re-enter this handler without end.
            /// </summary>
            private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
            {
                if (e.Component == Collection || Collection.Count == 0)
                    return;
                try
                {
                    _changeService.ComponentChanged -= OnComponentChanged;
                    _changeService.OnComponentChanged(Collection[0], null, null, null);
                }
                finally
                {
                    _changeService.ComponentChanged += OnComponentChanged;
                }
            }

            public void Dispose()
            {
                if (_changeService != null)
                {
                    _changeService.ComponentChanged -= OnComponentChanged;
                    _changeService = null;
                }
            }
        }

        /// <summary>
        /// Set to true when the dialog is created and cleared only by the accept button, so it
        /// shows whether the last dialog closed without being accepted.
        /// </summary>
        public bool IsCancelled { get; private set; }

        public CollectionTypeEditor(Type type) : base(type)
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _collection = value as IDesignCollectionInternal ?? GetCollection(context);
            Component component = context.Instance as Component;
            // When the instance is a Component, the whole edit runs inside one ComponentUpdate
            // scope.
            if (component != null)
            {
                using (new ComponentUpdate(component))
                {
                    return EditValueInternal(context, provider, value);
                }
            }

            return EditValueInternal(context, provider, value);
        }

        protected override bool CanRemoveInstance(object value)
        {
            return GetCollection(Context).CanRemove(value);
        }

        protected override CollectionForm CreateCollectionForm()
        {
            IsCancelled = true;
            var result = base.CreateCollectionForm();
            // Without an IARDesignerService, the newest open CollectionForm becomes the owner,
            // which keeps a nested editor above its parent.
            if (GetService(typeof(IARDesignerService)) == null)
            {
                result.Owner = Application.OpenForms.OfType<CollectionForm>().LastOrDefault();
            }

            // The title resource key is the prefix plus the item type name plus
            // "_CollectionEditorTitle". The default title is kept when the lookup is empty or just
            // returns the key.
            string resourceName = _collection.Prefix + CollectionItemType.Name + "_CollectionEditorTitle";
            string title = Resources.ResourceManager.GetString(resourceName);
            if (!string.IsNullOrEmpty(title) && title != resourceName)
            {
                result.Text = title;
            }

            result.HelpButton = false;
            result.Closing += OnCollectionFormClosing;
            if (result.AcceptButton is Button acceptButton)
            {
                acceptButton.Click += OnCollectionFormAcceptButtonClick;
            }

            var propertyGrid = result.Controls[0].Controls.OfType<PropertyGrid>().FirstOrDefault();
            if (propertyGrid != null)
            {
                propertyGrid.HelpVisible = true;
                // When the item type's converter is OrderedExpandableObjectConverter, the grid
                // keeps the properties in unsorted order.
                var converterAttribute = CollectionItemType.GetCustomAttributes(typeof(TypeConverterAttribute), false).FirstOrDefault() as TypeConverterAttribute;
                if (converterAttribute != null && Type.GetType(converterAttribute.ConverterTypeName) == typeof(OrderedExpandableObjectConverter))
                {
                    propertyGrid.PropertySort = PropertySort.NoSort;
                }
            }

            var listBox = result.Controls[0].Controls.OfType<ListBox>().FirstOrDefault();
            if (listBox != null)
            {
                listBox.SelectedIndexChanged += OnListSelectionIndexChanged;
            }

            result.Shown += OnCollectionFormShown;
            result.Font = DefaultFontFactory.DefaultWinFormsFont;
            RestorePreferredSize(result);
            return result;
        }

        /// <summary>
        /// Keeps the edited value in step with the list box, whose entries wrap their items in a
        /// "Value" property that is read by reflection. An empty list over a non-empty collection
        /// means every item was removed. Otherwise the values are written back only if they are all
        /// distinct and at least one entry differs from the item at its index. Each write-back
        /// notifies through the CollectionContext.
        /// </summary>
        protected virtual void OnListSelectionIndexChanged(object sender, EventArgs e)
        {
            var listBox = (ListBox)sender;
            var form = (CollectionForm)listBox.FindForm();
            if (form == null)
            {
                return;
            }

            var items = GetItems(form.EditValue);
            if (items.Length > listBox.Items.Count && listBox.Items.Count == 0) // all items were removed
            {
                SetItems(form.EditValue, new object[0]);
                ((CollectionContext)Context).OnComponentChanged();
            }
            else if (items.Length >= listBox.Items.Count)
            {
                var names = new object[listBox.Items.Count];
                var obtained = false;
                for (var i = 0; i < names.Length; ++i)
                {
                    var item = listBox.Items[i];
                    names[i] = item.GetType().GetProperty("Value").GetValue(item, null);
                    if (item != items[i])
                        obtained = true;
                }

                if (names.Distinct().Count() == names.Length && obtained)
                {
                    SetItems(form.EditValue, names);
                    ((CollectionContext)Context).OnComponentChanged();
                }
            }

            SelectedItem = listBox.SelectedItem?.GetType().GetProperty("Value")?.GetValue(listBox.SelectedItem, null);
        }

        protected object SelectedItem { get; set; }

        /// <summary>
        /// Reapplies the size that RestorePreferredSize recorded.
        /// </summary>
        private void OnCollectionFormShown(object sender, EventArgs e)
        {
            (sender as Form).Size = prefferedSize;
        }

        /// <summary>
        /// Detaches the handlers attached in CreateCollectionForm and saves the form's final size.
        /// </summary>
        private void OnCollectionFormClosing(object sender, EventArgs eventArgs)
        {
            var form = (Form)sender;
            var listBox = form.Controls[0].Controls.OfType<ListBox>().FirstOrDefault();
            if (listBox != null)
            {
                listBox.SelectedIndexChanged -= OnListSelectionIndexChanged;
            }

            if (form.AcceptButton is Button acceptButton)
            {
                acceptButton.Click -= OnCollectionFormAcceptButtonClick;
            }

            SavePreferredSize(form);
        }

        private void OnCollectionFormAcceptButtonClick(object sender, EventArgs e)
        {
            IsCancelled = false;
        }

        /// <summary>
        /// Item types, creation and destruction are delegated to the collection when one is found;
        /// otherwise the base defaults are used.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            var collection = GetCollection(Context);
            if (collection != null)
            {
                return collection.ItemTypes;
            }

            return base.CreateNewItemTypes();
        }

        protected override object CreateInstance(Type itemType)
        {
            var collection = GetCollection(Context);
            if (collection != null)
            {
                return collection.CreateInstance(itemType);
            }

            return base.CreateInstance(itemType);
        }

        protected override void DestroyInstance(object instance)
        {
            var collection = GetCollection(Context);
            if (collection != null)
            {
                collection.DestroyInstance(instance);
            }

            base.DestroyInstance(instance);
        }

        /// <summary>
        /// An IDesignCollectionInternal that cannot be found through the property descriptor yields
        /// null.
        /// </summary>
        protected static IDesignCollectionInternal GetCollection(ITypeDescriptorContext context)
        {
            var contextMy = context as CollectionContext;
            if (contextMy != null)
            {
                return contextMy.Collection;
            }

            return context.PropertyDescriptor.GetValue(context.Instance) as IDesignCollectionInternal;
        }

        private Size prefferedSize;

        /// <summary>
        /// Stored sizes are clamped to the screen's working area; for example, a width of 2500 on a
        /// 1920-pixel working area becomes 1920. When no preference is stored, the current
        /// dimension is kept.
        /// </summary>
        private void RestorePreferredSize(Form form)
        {
            var screen = Screen.FromControl(form);
            var width = PreferenceService.Instance.GetPreference(PreferenceKeyWidth);
            if (width != null)
                form.Width = Math.Min((int)width, screen.WorkingArea.Width);
            var height = PreferenceService.Instance.GetPreference(PreferenceKeyHeight);
            if (height != null)
                form.Height = Math.Min((int)height, screen.WorkingArea.Height);
            prefferedSize = form.Size;
        }

        private void SavePreferredSize(Form form)
        {
            PreferenceService.Instance.SetPreferenceValue(PreferenceKeyWidth, form.Width);
            PreferenceService.Instance.SetPreferenceValue(PreferenceKeyHeight, form.Height);
        }

        /// <summary>
        /// Disposing the context detaches its ComponentChanged handler once the base editor
        /// returns.
        /// </summary>
        private object EditValueInternal(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (var newContext = new CollectionContext(_collection, context))
            {
                return base.EditValue(newContext, provider, value);
            }
        }
    }
}
