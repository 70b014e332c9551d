/*
 * Editable seconds field whose constructor installs a Views.DateSecondField; Value, PromptChar and
 * spinning come from DateInputField.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// <para>秒情報を取得/表示する入力フィールドです。入力のみで表示専用では無ありません。</para>
    /// </summary>
    public class DateSecondField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateSecondField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateSecondField()
            : base()
        {
            this.FieldImp = new Views.DateSecondField();
        }
        #endregion
    }
}
