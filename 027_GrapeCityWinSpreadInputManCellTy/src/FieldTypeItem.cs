using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// A row of the collection editor's field list (CollectionEditorControl): either a field type that can be
    /// added (from a types builder) or a field instance of the edited collection.
    /// </summary>
    internal class FieldTypeItem<T> : ListViewItem where T : class
    {
        public FieldTypeItem(System.Type type)
            : base(type.Name)
        {
            Type = type;
        }

        public FieldTypeItem(T instance)
            : base(instance.GetType().Name)
        {
            Instance = instance;
            Type = instance.GetType();
        }

        /// <summary>The field type; a new field is created from it.</summary>
        public System.Type Type { get; }

        /// <summary>The field the row stands for, or null for a row of the add menu.</summary>
        public T Instance { get; }

        /// <summary>Set when a new field is to be a copy of <see cref="Instance"/>; a row built from a type creates a new field.</summary>
        public bool NeedClone { get; set; }

        public FieldToolStripMenuItem<T> BuildToolStripMenuItem()
        {
            return new FieldToolStripMenuItem<T>(this);
        }
    }

    /// <summary>
    /// The add menu's entry for a field type; its click handler creates a field of <see cref="FieldTypeItem"/>'s type.
    /// </summary>
    internal class FieldToolStripMenuItem<T> : ToolStripMenuItem where T : class
    {
        public FieldToolStripMenuItem(FieldTypeItem<T> item)
            : base(item.Text)
        {
            FieldTypeItem = item;
        }

        public FieldTypeItem<T> FieldTypeItem { get; }
    }
}
