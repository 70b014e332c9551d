using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The box settings of a char mask cell type, in display order. A change of the list raises
    /// CollectionChanged, a change of a box's setting FieldPropertyChanged; the list is pushed onto
    /// an editor's boxes by InitializeEditingControl and InitializePaintHelper.
    /// </summary>
    [TypeConverter(typeof(CharBoxInfoCollectionTypeConverter))]
    public class CharBoxInfoCollection : Collection<CharBoxInfo>, ICloneable
    {
        public delegate void FieldPropertyChangeEventHandler(object sender, PropertyChangedEventArgs e);

        /// <summary>
        /// Set once the list itself was changed after it was filled by its constructor.
        /// </summary>
        private bool _changed;

        public CharBoxInfoCollection()
        {
        }

        public CharBoxInfoCollection(CharBoxInfo[] charBoxInfos)
        {
            if (charBoxInfos != null)
                AddRange(charBoxInfos);
            _changed = false;
        }

        public event CollectionChangeEventHandler CollectionChanged;

        public event FieldPropertyChangeEventHandler FieldPropertyChanged;

        public void AddRange(CharBoxInfo[] charBoxInfos)
        {
            if (charBoxInfos == null)
                throw new ArgumentNullException("charBoxInfos");
            foreach (CharBoxInfo info in charBoxInfos)
                Add(info);
        }

        /// <summary>
        /// Whether the list was changed (added to, removed from, cleared) after it was made.
        /// </summary>
        internal bool ShouldSerializeSelf()
        {
            return _changed;
        }

        /// <summary>
        /// A copy holding copies of the settings.
        /// </summary>
        public CharBoxInfoCollection Clone()
        {
            CharBoxInfoCollection result = new CharBoxInfoCollection();
            foreach (CharBoxInfo info in this)
                result.Add((CharBoxInfo)info.Clone());
            result._changed = _changed;
            return result;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Makes the editor's boxes those of these settings: when the count or a box's kind
        /// differs, the boxes are made again from the settings as one change; then each box takes
        /// its settings.
        /// </summary>
        internal void InitializeEditingControl(CharBoxCollection charBoxes)
        {
            EnsureBoxes(charBoxes);
            for (int i = 0; i < Count; i++)
                this[i].InitializeEditingControl(charBoxes[i]);
        }

        internal void InitializePaintHelper(CharBoxCollection charBoxes, bool forText, bool isGrayScale)
        {
            EnsureBoxes(charBoxes);
            for (int i = 0; i < Count; i++)
                this[i].InitializePaintHelper(charBoxes[i], forText, isGrayScale);
        }

        private void EnsureBoxes(CharBoxCollection charBoxes)
        {
            bool same = charBoxes.Count == Count;
            for (int i = 0; same && i < Count; i++)
                same = charBoxes[i].GetType() == this[i].CreateEditingControlObject().GetType();
            if (same)
                return;
            if (charBoxes.Owner != null)
                charBoxes.Owner.ProcessCharBoxesChanging();
            charBoxes.Clear();
            for (int i = 0; i < Count; i++)
                charBoxes.Add(this[i].CreateEditingControlObject());
            if (charBoxes.Owner != null)
                charBoxes.Owner.ProcessCharBoxesChanged();
        }

        protected override void InsertItem(int index, CharBoxInfo item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            base.InsertItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
        }

        protected override void SetItem(int index, CharBoxInfo item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, item));
        }

        protected override void RemoveItem(int index)
        {
            CharBoxInfo old = this[index];
            old.PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, old));
        }

        protected override void ClearItems()
        {
            foreach (CharBoxInfo info in this)
                info.PropertyChanged -= Item_PropertyChanged;
            base.ClearItems();
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            _changed = true;
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (FieldPropertyChanged != null)
                FieldPropertyChanged(sender, e);
        }
    }
}
