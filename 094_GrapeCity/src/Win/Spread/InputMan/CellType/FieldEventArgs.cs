using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// <see cref="Field"/> UI を表すクラスが発生させるイベント引数の基底クラスを表します。
    /// </summary>
    public class FieldEventArgs : EventArgs
    {
        /// <summary>
        /// Never null, because the constructor rejects null, so handlers can use Field without
        /// checking.
        /// </summary>
        private readonly Field _field;

        /// <summary>
        /// <see cref="FieldEventArgs"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="field">イベントが発生したアイテムを表す <see cref="Field"/>。</param>
        /// <exception cref="ArgumentNullException"><paramref name="field"/> が <c>null</c> です。</exception>
        public FieldEventArgs(Field field)
        {
            // Rejecting null here lets every derived event rely on a field being present.
            if (field == null)
            {
                throw new ArgumentNullException(nameof(field));
            }

            _field = field;
        }

        /// <summary>
        /// 取得します。イベントが発生したアイテムを表す <see cref="Field"/> を取得します。
        /// </summary>
        /// <value><see cref="Field"/>。<see cref="FieldEventArgs"/> クラスのコンストラクタのパラメータで指定した値です。</value>
        public Field Field
        {
            get { return _field; }
        }
    }
}
