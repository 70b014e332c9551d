/*
 * Holds the fields of an IPAddressEditor. It accepts numeric and literal IP address fields alike,
 * since both derive from IPAddressField, and inherits owner tracking, relayout and refresh from
 * FieldCollection.
 */
using System;
using System.Collections;
using Collections = System.Collections.ObjectModel;
using GC = GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// IPAddressFieldのコレクションです。
    /// </summary>
    internal class IPAddressFieldCollection : FieldCollection
    {
        /// <summary>
        /// IPAddressFieldCollectionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="owner">IMフィールドのフィールドエディタ</param>
        public IPAddressFieldCollection(GC.IPAddressEditor owner)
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
            // The type test follows base validation. Any field outside the IP address family is
            // refused with a localized ArgumentException.
            if (!(value is IPAddressField))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "IPAddressField"));
            }
        }
    }
}
