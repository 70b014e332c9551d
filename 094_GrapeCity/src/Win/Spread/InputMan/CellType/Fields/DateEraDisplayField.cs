/*
 * Display-only era field over Views.DateEraDisplayField. The constructors create it with or
 * without an EraPattern, and the Pattern property reads and writes the setting stored in that
 * object.
 */
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>年号を表示する表示フィールドを表します。</summary>
    public class DateEraDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateEraDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateEraDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateEraDisplayField();
        }

        /// <summary>
        /// 指定した値で<see cref="DateEraDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">年号の取得方法を設定する、<see cref="EraPattern"/>の値。</param>
        public DateEraDisplayField(EraPattern pattern)
        {
            // Pattern carries DefaultValue(EraName), so the designer writes it out only when the
            // value passed here, or set later, is something else.
            this.DisplayFieldImp = new Views.DateEraDisplayField(pattern);
        }
        #endregion

        #region プロパティ

        /// <summary>年号の取得方法を取得または設定します。</summary>
        /// <returns><see cref="EraPattern"/>の値。</returns>
        [SRDescription("DateEraDisplayField.Pattern")]
        [DefaultValue(EraPattern.EraName)]
        public EraPattern Pattern
        {
            get { return this.DisplayFieldImp.Pattern; }
            // Any EraPattern value, including an undefined numeric one, is forwarded without a
            // check in this wrapper.
            set { this.DisplayFieldImp.Pattern = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateEraDisplayField DisplayFieldImp
        {
            // The as-cast yields null if the inherited slot holds another type; both constructors
            // store a Views.DateEraDisplayField.
            get { return base.DisplayFieldImp as Views.DateEraDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
    }
}
