/*
 * Gives read-only access to the indices of selected items by wrapping a List<int> handed in by the
 * owner. Only the list's reference is kept, so Count, the indexer, IndexOf and enumeration all
 * read the present contents of that same list object rather than a snapshot. Nothing here changes
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// 選択されているアイテムのインデックスのコレクション
    /// </summary>
    /// <remarks>
    /// <para><see cref="GcListBox.SelectedIndices"/> プロパティによって、
    /// リストボックスで選択されている項目のインデックス値が格納されたコレクションが返されます。</para>
    /// </remarks>
    public partial class SelectedIndexCollection 
        : IndexCollectionBase
    {
        #region コンストラクタ

        /// <summary>
        /// SelectedIndexCollection クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="selectedIndices">選択されているアイテムのインデックスのコレクション</param>
        internal SelectedIndexCollection(List<int> selectedIndices)
        {
            // Stored without copying. GcListBox creates this once from the selector's
            // SelectedIndices list and keeps the wrapper in a field.
            this._selectedIndices = selectedIndices;
        }

        #endregion

        #region プロパティ

        #region Count
        /// <summary>
        /// 選択されている項目のインデックスの数を取得します。
        /// </summary>
        public override int Count
        {
            get
            {
                return this._selectedIndices.Count;
            }
        }

        #endregion

        #endregion

        #region IndexOfメソッドの同期

        /// <summary>
        /// 指定したアイテムのインデックスを検索します。
        /// </summary>
        /// <param name="item">指定するアイテムのインデックス</param>
        /// <returns>Integer が見つかった場合はそのインデックス。
        /// それ以外の場合は -1。</returns>
        public override int IndexOf(int item)
        {
            // Returns a position within the selection, not an item index. For example, with
            // selected indices [2, 5], IndexOf(5) is 1 and IndexOf(3) is -1.
            return this._selectedIndices.IndexOf(item);
        }

        #endregion

        #region IList（読み取り専用部分）の実装

        #region Item

        /// <summary>
        /// 指定したインデックスのアイテムのインデックスを取得します。
        /// </summary>
        /// <param name="index">取得するアイテムインデックスの 0 から始まるインデックス。</param>
        /// <returns>SelectedIndexCollection で返されたコレクションで指定したインデックスの SelectedIndex。</returns>
        public override int this[int index]
        {
            get
            {
                // The argument is a position in the selection; List<int> throws
                // ArgumentOutOfRangeException outside 0 to Count - 1.
                return this._selectedIndices[index];
            }
        }
        #endregion

        #region IEnumerable
        /// <summary>
        /// SelectedIndexCollection オブジェクトを反復処理できる列挙子を返します。
        /// </summary>
        /// <returns>ICollection を反復処理するために使用できる IEnumerator。</returns>
        public override IEnumerator<int> GetEnumerator()
        {
            // The List<int> enumerator throws InvalidOperationException if the selection list is
            // modified while enumeration is in progress.
            return this._selectedIndices.GetEnumerator();
        }
        #endregion IEnumerable



        #endregion IList（読み取り専用部分）の実装

        #region メンバ変数

        /// <summary>
        /// 選択されているアイテムのインデックスのコレクション
        /// </summary>
        private List<int> _selectedIndices;

        #endregion
    }
}
