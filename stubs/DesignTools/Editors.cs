// Stand-in for the server-side collection editors of the designer SDK (Microsoft.DotNet.DesignTools.Editors):
// an editor exported by name makes a view model over the edited collection, which the client's dialog drives
// through requests; setting Items writes the edited list back into the collection.
using System;
using System.Collections;
using System.Composition;

namespace Microsoft.DotNet.DesignTools.Editors
{
    public abstract class CollectionEditor
    {
        protected CollectionEditor(IServiceProvider serviceProvider, Type collectionType)
        {
            ServiceProvider = serviceProvider;
            CollectionType = collectionType;
        }

        public IServiceProvider ServiceProvider { get; }
        public Type CollectionType { get; }

        protected abstract CollectionEditorViewModel CreateCollectionViewModel();
        internal CollectionEditorViewModel CreateViewModel() => CreateCollectionViewModel();

        protected virtual string GetDisplayText(object value) => value?.ToString() ?? string.Empty;
        internal string DisplayText(object value) => GetDisplayText(value);

        /// <summary>The types that Add may create: by default the collection's item type.</summary>
        protected virtual Type[] CreateNewItemTypes()
        {
            var indexer = CollectionType?.GetProperty("Item", new[] { typeof(int) });
            return new[] { indexer?.PropertyType ?? typeof(object) };
        }

        protected internal virtual void DestroyInstance(object instance)
        {
            if (instance is IDisposable disposable) disposable.Dispose();
        }

        protected object GetService(Type serviceType) => ServiceProvider?.GetService(serviceType);
    }

    public abstract class CollectionEditorViewModel
    {
        private object _editValue;

        protected CollectionEditorViewModel(CollectionEditor editor) => Editor = editor ?? throw new ArgumentNullException(nameof(editor));

        public CollectionEditor Editor { get; }

        public object EditValue
        {
            get => _editValue;
            set
            {
                _editValue = value;
                OnEditValueChanged();
            }
        }

        protected virtual void OnEditValueChanged() { }

        protected virtual string GetDisplayText(object value) => Editor.DisplayText(value);

        /// <summary>The edited items: setting them replaces the content of the edited collection.</summary>
        public object[] Items
        {
            get
            {
                var list = new ArrayList();
                if (EditValue is IEnumerable items)
                    foreach (var item in items) list.Add(item);
                return list.ToArray();
            }
            set
            {
                if (!(EditValue is IList list)) return;
                list.Clear();
                foreach (var item in value) list.Add(item);
            }
        }

        protected object GetService(Type serviceType) => Editor.ServiceProvider?.GetService(serviceType);
    }

    public abstract class CollectionEditorFactory
    {
        protected abstract CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType);

        internal CollectionEditorViewModel CreateViewModel(IServiceProvider serviceProvider, Type collectionType)
            => CreateCollectionEditor(serviceProvider, collectionType).CreateViewModel();
    }

    [MetadataAttribute, AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportCollectionEditorFactoryAttribute : ExportAttribute
    {
        public ExportCollectionEditorFactoryAttribute(string editorName) : base(typeof(CollectionEditorFactory)) => EditorName = editorName;
        public string EditorName { get; }
    }
}
