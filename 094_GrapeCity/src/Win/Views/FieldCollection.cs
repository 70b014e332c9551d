/*
 * Base for the editor-specific field lists. It keeps the owning FieldsEditor and, through the
 * collection hooks, points each stored field at that editor while it is in the list, then clears
 * that pointer once the field leaves. After each add, insert, remove, replace or clear completes,
 * the base hook runs and then the editor is laid out again and redrawn, so the display follows the
 * list. Subclasses narrow the accepted field type by overriding OnValidate.
 */
using System;
using System.Collections;
using Collections = System.Collections.ObjectModel;
using GC = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// セルフィールドのためのコレクションです。
    /// </summary>
    internal abstract class FieldCollection : GC.CollectionBase<Field>
    {
        /// <summary>
        /// Set once at construction and never null, so the hooks below can call PerformLayout and
        /// Refresh without checking it.
        /// </summary>
        private FieldsEditor _owner;

        /// <summary>
        /// FieldCollectionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="owner">IMフィールドのフィールドエディタ</param>
        public FieldCollection(FieldsEditor owner)
        {
            // A collection without an editor is refused at once rather than failing later inside a
            // hook.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            _owner = owner;
        }

        /// <summary>
        /// このエディタの所有者を取得します。
        /// </summary>
        internal FieldsEditor Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnAddRangeComplete(object[])"/>
        /// </summary>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnAddRangeComplete(object[])"/></param>
        protected override void OnAddRangeComplete(object[] value)
        {
            // Each added field is attached before the base hook and the relayout, so layout
            // already sees the new fields as owned by this editor.
            for (int n = 0; n < value.Length; n++)
            {
                ((Field)value[n]).Owner = this.Owner;
            }
            base.OnAddRangeComplete(value);
            this.Owner.PerformLayout();
            this.Owner.Refresh();
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnInsertComplete(int, object)"/>
        /// </summary>
        /// <param name="index"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnInsertComplete(int, object)"/></param>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnInsertComplete(int, object)"/></param>
        protected override void OnInsertComplete(int index, object value)
        {
            ((Field)value).Owner = this.Owner;
            // The field was attached on the line above, before the base hook and the layout pass
            // run.
            base.OnInsertComplete(index, value);
            this.Owner.PerformLayout();
            this.Owner.Refresh();
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnRemoveComplete(int, object)"/>
        /// </summary>
        /// <param name="index"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnRemoveComplete(int, object)"/></param>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnRemoveComplete(int, object)"/></param>
        protected override void OnRemoveComplete(int index, object value)
        {
            ((Field)value).Owner = null;
            // The removed field was detached on the line above, so it no longer refers to this
            // editor when the layout is recomputed.
            base.OnRemoveComplete(index, value);
            this.Owner.PerformLayout();
            this.Owner.Refresh();
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/>
        /// </summary>
        /// <param name="index"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/></param>
        /// <param name="oldValue"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/></param>
        /// <param name="newValue"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/></param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            ((Field)oldValue).Owner = null;
            ((Field)newValue).Owner = this.Owner;
            // Both fields have their owner updated before notification. If old and new are the
            // same object it ends up attached, because the second assignment wins.
            base.OnSetComplete(index, oldValue, newValue);
            this.Owner.PerformLayout();
            this.Owner.Refresh();
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnClear()"/>
        /// </summary>
        protected override void OnClear()
        {
            base.OnClear();
            // The fields are detached while they can still be reached through List. Layout and
            // redraw wait for OnClearComplete.
            foreach (Field value in this.List)
            {
                value.Owner = null;
            }
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnClearComplete()"/>
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            this.Owner.PerformLayout();
            this.Owner.Refresh();
        }

        /// <summary>Enumerates the fields in order, typed as fields.</summary>
        public new System.Collections.Generic.IEnumerator<Field> GetEnumerator()
        {
            // Hides the base enumerator so that foreach yields Field directly. Count and the
            // indexer are read on each step, so the loop follows the list as it is at that moment
            // and yields nothing when it is empty.
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }
}
