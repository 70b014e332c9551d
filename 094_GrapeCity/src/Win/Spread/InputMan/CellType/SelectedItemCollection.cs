/*
 * Wraps the list of selected ListItem objects so callers can count, index, search and enumerate
 * the current selection without copying it. Only the list reference passed in is kept, so every
 * member reads that same list's present contents.
 */
using System;
using System.Collections.Generic;

using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// 選択されているアイテムのコレクション
    /// </summary>
    internal partial class SelectedItemCollection
        : ListCollectionBase<ListItem>
    {
        #region コンストラクタ

        /// <summary>
        /// SelectedItemCollection クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="selectedItemCollection">選択されているアイテムのコレクション</param>
        internal SelectedItemCollection(List<ListItem> selectedItemCollection)
        {
            // GcListBox builds this once from ListSelector.SelectedItems and returns the cached
            // instance on later reads.
            this._selectedItemCollection = selectedItemCollection;
        }

        #endregion

        #region プロパティ

        #region Count

        /// <summary>
        /// 選択されているアイテムの数を取得します。
        /// </summary>
        public override int Count
        {
            get
            {
                return this._selectedItemCollection.Count;
            }
        }

        #endregion

        #endregion

        #region IndexOfメソッドの同期

        /// <summary>
        /// 指定したアイテムのインデックスを検索します。
        /// </summary>
        /// <param name="item">指定するアイテム。</param>
        /// <returns>ListItem が見つかった場合はそのインデックス。
        /// それ以外の場合は -1。</returns>
        public override int IndexOf(ListItem item)
        {
            // List<T>.IndexOf compares with the default equality comparer for ListItem. The result
            // is a position in the selection, or -1 when the item is not selected.
            return this._selectedItemCollection.IndexOf(item);
        }
        #endregion


        #region IList（読み取り専用部分）の実装

        #region Item

        /// <summary>
        /// 指定したインデックスの選択されているアイテムを取得します。
        /// </summary>
        /// <param name="index">取得するアイテムの 0 から始まるインデックス。</param>
        /// <returns>選択されているアイテム。</returns>
        public override ListItem this[int index]
        {
            get
            {
                // Positions outside 0 to Count - 1 raise ArgumentOutOfRangeException from List<T>.
                return this._selectedItemCollection[index];
            }
        }
        #endregion

        #region IEnumerable

        /// <summary>
        /// SelectedItemCollection オブジェクトを反復処理できる列挙子を返します。
        /// </summary>
        /// <returns>ICollection を反復処理するために使用できる IEnumerator。</returns>
        public override IEnumerator<ListItem> GetEnumerator()
        {
            // Changing the selection while enumerating makes the List<T> enumerator throw
            // InvalidOperationException.
            return this._selectedItemCollection.GetEnumerator();
        }

        #endregion IEnumerable

        #endregion IList（読み取り専用部分）の実装

        #region メンバ変数

        /// <summary>
        /// 選択されているアイテムのコレクション
        /// </summary>
        private List<ListItem> _selectedItemCollection;

        #endregion

    }
}
