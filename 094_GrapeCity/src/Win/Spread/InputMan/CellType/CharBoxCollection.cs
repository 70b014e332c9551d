using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The boxes of a char mask editor, in display order. Adding or removing a box raises
    /// CollectionChanged (the editor adds or removes the box's view) and tells the editor before
    /// ("Item{Add}", "Item{Remove}", "Item{Clear}") and after ("Items{Reset}") the change; a box's
    /// own setting change reaches the editor as "index.Property".
    /// </summary>
    public class CharBoxCollection : Collection<CharBox>
    {
        /// <summary>
        /// The editor the boxes belong to.
        /// </summary>
        internal Win.Views.CharMaskEditor Owner { get; set; }

        public event CollectionChangeEventHandler CollectionChanged;

        /// <summary>
        /// Adds the boxes as one change: the editor takes the text and selection to the new boxes once.
        /// </summary>
        public void AddRange(CharBox[] charBoxes)
        {
            if (charBoxes == null)
                throw new ArgumentNullException("charBoxes");
            if (Owner != null)
                Owner.ProcessCharBoxesChanging();
            foreach (CharBox charBox in charBoxes)
                Add(charBox);
            if (Owner != null)
                Owner.ProcessCharBoxesChanged();
        }

        protected override void InsertItem(int index, CharBox item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            NotifyChanging("Item{Add}");
            base.InsertItem(index, item);
            item.Owner = this;
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
            NotifyChanged();
        }

        protected override void SetItem(int index, CharBox item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            NotifyChanging("Item{Set}");
            CharBox old = this[index];
            old.Owner = null;
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, old));
            base.SetItem(index, item);
            item.Owner = this;
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
            NotifyChanged();
        }

        protected override void RemoveItem(int index)
        {
            NotifyChanging("Item{Remove}");
            CharBox old = this[index];
            base.RemoveItem(index);
            old.Owner = null;
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, old));
            NotifyChanged();
        }

        protected override void ClearItems()
        {
            NotifyChanging("Item{Clear}");
            foreach (CharBox charBox in this)
                charBox.Owner = null;
            base.ClearItems();
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            NotifyChanged();
        }

        protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        /// <summary>
        /// A box's setting changed: the editor lays out or repaints for it ("index.Property").
        /// </summary>
        internal void OnItemPropertyChanged(CharBox charBox, string propertyName)
        {
            if (Owner == null)
                return;
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(IndexOf(charBox) + "." + propertyName);
            Owner.OnCharBoxCollectionPropertyChanging(e);
            Owner.OnCharBoxCollectionPropertyChanged(e);
        }

        private void NotifyChanging(string propertyName)
        {
            if (Owner != null)
                Owner.OnCharBoxCollectionPropertyChanging(new PropertyChangedEventArgs(propertyName));
        }

        private void NotifyChanged()
        {
            if (Owner != null)
                Owner.OnCharBoxCollectionPropertyChanged(new PropertyChangedEventArgs("Items{Reset}"));
        }
    }
}
