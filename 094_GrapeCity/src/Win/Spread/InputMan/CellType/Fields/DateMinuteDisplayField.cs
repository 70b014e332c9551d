/*
 * Display-only minute field. The constructors create a Views.DateMinuteDisplayField, optionally
 * with the leading-zero flag, and ShowLeadingZero reads and writes the setting held by that
 * object.
 */
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 分情報を取得/表示する表示専用の入力フィールドです。表示専用で入力はできません。
    /// </summary>
    public class DateMinuteDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateMinuteDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateMinuteDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateMinuteDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateMinuteDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        public DateMinuteDisplayField(bool showLeadingZero)
        {
            // ShowLeadingZero declares DefaultValue(false), so constructing with true makes the
            // designer treat the property as changed and write it out.
            this.DisplayFieldImp = new Views.DateMinuteDisplayField(showLeadingZero);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateMinuteDisplayField.ShowLeadingZero")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowLeadingZero
        {
            get { return this.DisplayFieldImp.ShowLeadingZero; }
            // The wrapper stores no copy; reads always return the implementation's current
            // setting.
            set { this.DisplayFieldImp.ShowLeadingZero = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateMinuteDisplayField DisplayFieldImp
        {
            // The as-cast yields null if the inherited slot holds another type; both constructors
            // store a Views.DateMinuteDisplayField.
            get { return base.DisplayFieldImp as Views.DateMinuteDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
