/*
 * Event data naming a field and one of its properties. Both values are stored exactly as given,
 * with no null checks, and are exposed read-only so handlers cannot change them.
 */
using System;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Spread.InputMan.CellType;

    /// <summary>
    /// IMクラスの独自の機能を拡張するとき用のクラスです。
    /// </summary>
    internal class FieldPropertyChangedEventArgs : EventArgs
    {
        private Field _field;

        private string _propertyName;

        /// <summary>
        /// FieldPropertyChangedEventArgsクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="field">セルフィールド</param>
        /// <param name="propertyName">プロパティ名</param>
        public FieldPropertyChangedEventArgs(Field field, string propertyName)
        {
            _field = field;
            // The property is identified only by this plain string, so handlers must compare it by
            // text.
            _propertyName = propertyName;
        }

        /// <summary>
        /// セルフィールドを取得します。
        /// </summary>
        public Field Field
        {
            get
            {
                return _field;
            }
        }

        /// <summary>
        /// プロパティ名を取得します。
        /// </summary>
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
        }
    }
}
