/*
 * Holds the fields of a MaskEditor and accepts only MaskField instances. Owner tracking, relayout
 * and refresh on each change are inherited from FieldCollection.
 */
using System;
using System.Collections;
using Collections = System.Collections.ObjectModel;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// MaskFieldのコレクションです。
    /// </summary>
    internal class MaskFieldCollection : FieldCollection
    {
        /// <summary>
        /// MaskFieldCollectionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="owner">IMフィールドのフィールドエディタ</param>
        public MaskFieldCollection(MaskEditor owner)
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
            // Base validation runs first. Then any other Field subclass, including fields meant
            // for other editors, is refused with a localized ArgumentException.
            if (!(value is MaskField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "MaskField"));
            }
        }
    }
}
