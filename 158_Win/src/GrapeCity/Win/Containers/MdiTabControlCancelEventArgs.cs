/*
 * Carries the data for a cancelable MDI tab change: the kind of change, the affected child form
 * and its tab index, plus the Cancel flag inherited from CancelEventArgs. The constructor fixes
 * all three values and read-only properties expose them, so a handler can change only Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Containers
{
	/// <summary>
	/// キャンセル可能なMDIタブ切り替えイベントのイベントデータを提供します。
	/// </summary>
    public class MdiTabControlCancelEventArgs : CancelEventArgs
	{
        #region 宣言
        private TabControlAction _action;
        /// <summary>
        /// The -1 initializer never survives, because the only constructor always overwrites it
        /// with its index argument.
        /// </summary>
        private int _index = -1;
        private Form _form;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// MdiTabControlCancelEventArgsクラスのコンストラクタです。
        /// </summary>
        public MdiTabControlCancelEventArgs(TabControlAction action, Form form, int index, bool cancel) : base(cancel)
        {
            // The cancel argument goes to the base constructor and sets the starting value of
            // Cancel. The other values are stored as given, with no null or range check.
            this._action = action;
            this._form = form;
            this._index = index;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// MDIフォームの選択状態の変化のタイプを取得します。
        /// </summary>
        public TabControlAction Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// MDIフォームの選択状態の変化によって影響を受けるタブ項目のインデックスを取得します。
        /// </summary>
        /// <remarks>
        /// この値は、MDIフォームの選択状態の変化によってタブがコレクションに追加されたか、
        /// または削除されたかに依存し、可能な値は"0"～"MdiChildren.Length - 1"までです。
        /// この値が"-1"の場合、追加したタブがコントロールに含まれていません。
        /// </remarks>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// TabControlイベントを生成したMDIフォームを取得します。
        /// </summary>
        public Form Form
        {
            get
            {
                return this._form;
            }
        }
        #endregion
    }
}
