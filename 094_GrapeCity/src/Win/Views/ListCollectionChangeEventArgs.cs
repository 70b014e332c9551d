using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// 指定されたコレクションに対して、指定したアクションを実行するためのリストの項目の操作を表します。
    /// </summary>
    internal class ListCollectionChangeEventArgs
    {
        /// <summary>
        /// 実行する操作を取得します。
        /// </summary>
        internal readonly ListCollectionChangeAction Action;
        /// <summary>
        /// 実行する操作が現在行われているインデックスを取得します。
        /// </summary>
        internal readonly int Index;
        /// <summary>
        /// 実行される操作が影響を与えている項目の数を取得します。
        /// </summary>
        internal readonly int Length;

        /// <summary>
        /// リストの項目において複数の項目を操作する操作をによって<see cref="ListCollectionChangeEventArgs"/> クラスの新規インスタンスを生成します。
        /// </summary>
        /// <param name="action">実行する操作。</param>
        /// <param name="index">実行する操作が現在行われているインデックス。</param>
        /// <param name="length">実行される操作が影響を与えている項目の数。</param>
        public ListCollectionChangeEventArgs(ListCollectionChangeAction action, int index, int length)
        {
            // Length is how many items the action affects, starting at Index.
            this.Action = action;
            this.Index = index;
            this.Length = length;
        }

        /// <summary>
        /// リストの項目において 1 つの項目を操作する操作をによって<see cref="ListCollectionChangeEventArgs"/> クラスの新規インスタンスを生成します。
        /// </summary>
        /// <param name="action">実行する操作。</param>
        /// <param name="index">実行する操作が現在行われているインデックス。</param>
        public ListCollectionChangeEventArgs(ListCollectionChangeAction action, int index)
        {
            // The single-item form; Length is always 1.
            this.Action = action;
            this.Index = index;
            this.Length = 1;
        }
    }
}
