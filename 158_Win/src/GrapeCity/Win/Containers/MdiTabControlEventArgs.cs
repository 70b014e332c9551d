/*
 * Defines TabControlAction, the four kinds of MDI selection change shared with
 * MdiTabControlCancelEventArgs, and MdiTabControlEventArgs, the non-cancelable event data for such
 * a change. The event data holds an action, the affected child form and a tab index, all set once
 * in the constructor and read back through read-only properties. Unlike the cancelable class, it
 * has no Cancel flag for handlers to set.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Containers
{
    /// <summary>
    /// MDIフォーム表示状態の変化を示すキーワードを表します。
    /// </summary>
    public enum TabControlAction
    {
        /// <summary>
        /// The members have no explicit values, so they number 0 to 3 in declaration order.
        /// </summary>
        Selecting,
        Selected,
        Deselecting,
        Deselected,
    }

    /// <summary>
    /// MDIタブ切り替えイベントのイベントデータを提供します。
    /// </summary>
    public class MdiTabControlEventArgs : EventArgs
    {
        #region 宣言
        private TabControlAction _action;
        /// <summary>
        /// As in the cancelable class, the constructor always replaces this -1 with its index
        /// argument.
        /// </summary>
        private int _index=-1;
        private Form _form;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// MdiTabControlEventArgs クラスのコンストラクタです。
        /// </summary>
        /// <param name="action">MDIフォームの表示状態の変化のタイプを決定するTabControlActionの値</param>
        /// <param name="form">MDIフォームの表示状態の変化の影響を受けるか、影響を与えるForm</param>
        /// <param name="index">MDIフォームの表示状態の変化によって影響を受ける項目のインデックス</param>
        public MdiTabControlEventArgs(TabControlAction action, Form form, int index)
        {
            // Values are stored unchecked, so handlers receive a null form or an out-of-range
            // index exactly as passed.
            this._action = action;
            this._form = form;
            this._index = index;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// MDIフォームの表示状態の変化のタイプを取得します。
        /// </summary>
        public TabControlAction Action
        {
            get
            {
                return this._action;
            }
        }

        /// <summary>
        /// MDIフォームの表示状態の変化によって影響を受けるタブ項目のインデックスを取得します。
        /// </summary>
        /// <remarks>
        /// この値は、MDIフォームの表示状態の変化に伴ってタブがコレクションに追加されたか、
        /// または削除されたかに依存し、可能な値は"0"～"MdiChildren.Length - 1"までです。
        /// この値が"-1"の場合、カレントタブの情報がありません。
        /// </remarks>
        public int Index
        {
            get
            {
                return this._index;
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
