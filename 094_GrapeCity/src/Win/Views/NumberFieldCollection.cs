/*
 * Holds the fields of a NumberEditor. It overrides each completion hook of FieldCollection without
 * calling the base versions, so here these hooks neither set nor clear field owners and do not lay
 * out or refresh the editor. Each one only raises a collection change notification: adds and
 * inserts report Add, removals report Remove, and replacements and clears report Refresh. Clearing
 * a locked collection is refused, and only NumberField instances are accepted.
 */
using System;
using System.Collections;
using Collections = System.Collections.ObjectModel;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// NumberFieldのコレクションです。
    /// </summary>
    internal class NumberFieldCollection : FieldCollection
    {
        /// <summary>
        /// NumberFieldCollectionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="owner">IMフィールドのフィールドエディタ</param>
        public NumberFieldCollection(NumberEditor owner)
            : base(owner)
        {
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnAddRangeComplete(object[])"/>
        /// </summary>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnAddRangeComplete(object[])"/></param>
        protected override void OnAddRangeComplete(object[] value)
        {
            // The whole added array is passed as the event element, so a listener receives an
            // object[] rather than a single field.
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, value));
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnInsertComplete(int, object)"/>
        /// </summary>
        /// <param name="index"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnInsertComplete(int, object)"/></param>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnInsertComplete(int, object)"/></param>
        protected override void OnInsertComplete(int index, object value)
        {
            // An insert is reported like an add, and the index is not included in the event.
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, value));
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnRemoveComplete(int, object)"/>
        /// </summary>
        /// <param name="index"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnRemoveComplete(int, object)"/></param>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnRemoveComplete(int, object)"/></param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // The event carries the removed field, but its index is dropped.
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Remove, value));
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/>
        /// </summary>
        /// <param name="index"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/></param>
        /// <param name="oldValue"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/></param>
        /// <param name="newValue"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnSetComplete(int, object, object)"/></param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // A replacement is reported as Refresh with the new field only, so listeners learn
            // neither which field was replaced nor at which index.
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, newValue));
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnClear()"/>
        /// </summary>
        protected override void OnClear()
        {
            // The lock check sits in the pre-clear hook, so a locked collection throws
            // InvalidOperationException before the changing notification is raised.
            if (this.IsLocked)
            {
                throw new InvalidOperationException(SR.GetString("CollectionEx.OnClear"));
            }
            // Listeners are told of the coming clear by a Changing event with Refresh and no
            // element. The matching Changed event follows in OnClearComplete.
            this.OnCollectionChanging(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnClearComplete()"/>
        /// </summary>
        protected override void OnClearComplete()
        {
            // Completes the pair started in OnClear, using the same Refresh action and null
            // element.
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnValidate(object)"/>
        /// </summary>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnValidate(object)"/></param>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // After base validation, anything that is not a NumberField is refused with a
            // localized ArgumentException.
            if (!(value is NumberField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "NumberField"));
            }
        }
    }
}
