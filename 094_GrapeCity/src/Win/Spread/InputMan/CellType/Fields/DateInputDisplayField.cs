/*
 * Abstract base for date display fields that adds PromptChar on top of DateDisplayField.
 * Subclasses store their implementation in the inherited slot, and this class reaches that object
 * through a re-typed DisplayFieldImp.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>日付に関する入力表示フィールドのベースクラスです。</summary>
    public abstract class DateInputDisplayField : DateDisplayField
    {
        #region プロパティ

        /// <summary>
        /// 未入力文字として表示する<see cref="System.Char"/>を取得または設定します。
        /// </summary>
        /// <returns>未入力文字として表示する<see cref="System.Char"/>を表します。</returns>
        [SRDescription("DateInputDisplayField.PromptChar")]
        public char PromptChar
        {
            // PromptChar has no DefaultValue attribute, so ShouldSerializePromptChar and
            // ResetPromptChar below decide its designer behaviour.
            get { return this.DisplayFieldImp.PromptChar; }  
            set { this.DisplayFieldImp.PromptChar = value; }
        }
        #endregion
        #region プロパティ（内部）
        /// <summary>
        /// 内部で使用するクラスを取得または設定します。
        /// </summary>
        internal new Views.DateInputDisplayField DisplayFieldImp
        {
            // Subclasses hide this property again with narrower types, but all of them go through
            // the same base slot, so one stored object serves every level. This cast succeeds only
            // if that object is a Views.DateInputDisplayField.
            get { return base.DisplayFieldImp as Views.DateInputDisplayField; }
            set { base.DisplayFieldImp = value; }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateInputDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected DateInputDisplayField()
            : base()
        {
        }
        #endregion
        #region メソッド（内部）
        /// <summary>
        /// The designer finds this by name; the comparison with the default prompt character is
        /// done by the implementation.
        /// </summary>
        internal bool ShouldSerializePromptChar()
        {
            return this.DisplayFieldImp.ShouldSerializePromptChar();
        }

        internal void ResetPromptChar()
        {
            this.DisplayFieldImp.ResetPromptChar();
        }
        #endregion
    }
}
