/*
 * Display-only seconds field. The constructors create a Views.DateSecondDisplayField, optionally
 * with the leading-zero flag, and ShowLeadingZero reads and writes the setting held by that
 * object.
 */
using System.ComponentModel;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 秒情報を取得/表示する表示専用の入力フィールドです。表示専用で入力はできません。
    /// </summary>
    public class DateSecondDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateSecondDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateSecondDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateSecondDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateSecondDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="showLeadingZero">1桁の場合は、先行ゼロを表示する場合はtrue。
        /// それ以外はfalse</param>
        public DateSecondDisplayField(bool showLeadingZero)
        {
            // ShowLeadingZero declares DefaultValue(false), so an instance constructed with true
            // is treated by the designer as changed, and the property is written out.
            this.DisplayFieldImp = new Views.DateSecondDisplayField(showLeadingZero);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 一桁の値の前にゼロを付加するかどうかの情報を取得または設定します。
        /// </summary>
        /// <returns>
        /// 一桁の値の前にゼロを付加する場合はtrue。それ以外はfalse。
        /// </returns>
        [SRDescription("DateSecondDisplayField.ShowLeadingZero")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowLeadingZero
        {
            get { return this.DisplayFieldImp.ShowLeadingZero; }
            // The wrapper keeps no copy; every read returns the implementation's current setting.
            set { this.DisplayFieldImp.ShowLeadingZero = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateSecondDisplayField DisplayFieldImp
        {
            // The as-cast yields null if the inherited slot holds another type; both constructors
            // store a Views.DateSecondDisplayField.
            get { return base.DisplayFieldImp as Views.DateSecondDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
