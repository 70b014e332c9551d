/*
 * Editable 12-hour field. The constructor installs Views.DateShortHourField, and Hour12Mode
 * forwards to it. Value, PromptChar and spinning come from DateInputField.
 */
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 時情報を取得/表示する入力フィールドです。表示専用フィールドではありません。
    /// </summary>
    public class DateShortHourField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateShortHourField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateShortHourField()
            : base()
        {
            this.FieldImp = new Views.DateShortHourField();
        }
        #endregion

        #region プロパティ

        /// <summary>12時間表示時の0時の表示方法を取得または設定します。</summary>
        /// <returns>12時間表示で0時を12時と表示する場合はHour0As12。
        /// 0時と表示する場合はHour0Asm0。</returns>
        [SRDescription("DateShortHourField.Hour12Mode")]
        [DefaultValue(Hour12Mode.Hour0As12)]
        public Hour12Mode Hour12Mode
        {
            get { return this.FieldImp.Hour12Mode; }
            // Unlike the display variant, no constructor takes the mode, so it is set only through
            // this property. Designer output includes it only when it differs from Hour0As12.
            set { this.FieldImp.Hour12Mode = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateShortHourField FieldImp
        {
            // The as-cast returns null if the slot holds another type.
            get { return base.FieldImp as Views.DateShortHourField; }
            set { base.FieldImp = value; }
        }
        #endregion
    }
}
