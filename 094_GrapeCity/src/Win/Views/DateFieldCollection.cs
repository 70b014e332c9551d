/*
 * Holds the fields of a DateEditor and refuses anything that is not a DateField. Attaching fields
 * to the editor, relayout and refresh on each change all come from FieldCollection, so this class
 * only narrows what may be stored.
 */
using System;
using System.Collections;
using Collections = System.Collections.ObjectModel;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// DateFieldのコレクションです。
    /// </summary>
    internal class DateFieldCollection : FieldCollection
    {
        /// <summary>
        /// DateFieldCollectionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="owner">IMフィールドのフィールドエディタ</param>
        public DateFieldCollection(DateEditor owner)
            : base(owner)
        {
        }

        /// <summary>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnValidate(object)"/>
        /// </summary>
        /// <param name="value"><seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CollectionBase{Field}.OnValidate(object)"/></param>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // Base validation runs first. After it, a value of any other Field subclass is refused
            // with a localized ArgumentException.
            if (!(value is DateField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "DateField"));
            }
        }
    }
}
