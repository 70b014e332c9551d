/*
 * Editable hour field. The constructor installs Views.DateHourField, and MidnightAs24 forwards to
 * it. Value entry, spinning and PromptChar come from DateInputField.
 */
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 時情報を取得/表示する入力フィールドです。入力のみで表示専用フィールドではありません。
    /// </summary>
    public class DateHourField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateHourField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateHourField()
            : base()
        {
            this.FieldImp = new Views.DateHourField();
        }
        #endregion

        #region プロパティ

        /// <summary>0時を24時表示にするかどうかの情報を取得または設定します。</summary>
        /// <returns>0時を24時と表示する場合はtrue。0時と表示する場合はfalse。</returns>
        [SRDescription("DateHourField.MidnightAs24")]
        [DefaultValue(false)]
        public bool MidnightAs24
        {
            get { return this.FieldImp.MidnightAs24; }
            // Unlike DateHourDisplayField, no constructor here takes this flag, so it changes only
            // through this property after construction.
            set { this.FieldImp.MidnightAs24 = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateHourField FieldImp
        {
            // The as-cast returns null if the slot holds another type.
            get { return base.FieldImp as Views.DateHourField; }
            set { base.FieldImp = value; }
        }
        #endregion
    }
}
