/*
 * Carries the insert-or-overwrite editing mode for an EditStatusChanged event as a flag fixed when
 * the arguments are built.
 */
using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// EditStatusChanged用イベント引数を提供します。
    /// </summary>
    public class EditStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so handlers all read the same mode.
        /// </summary>
        private readonly bool _overwrite;
        /// <summary>
        /// Overwrite(改行挿入/上書き挿入モード)の状態取得します。
        /// </summary>
        public bool Overwrite
        {
            get { return _overwrite; }
        }

        /// <summary>
        /// EditStatusChangedイベント引数クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="overwrite">Overwrite状態</param>
        public EditStatusChangedEventArgs(bool overwrite)
        {
            _overwrite = overwrite;
        }
    }

}
