/*
 * Editable minute field whose constructor installs a Views.DateMinuteField; Value, PromptChar and
 * spinning come from DateInputField.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// <para>分情報を取得/表示する入力フィールドです。入力のみで表示専用では無ありません。</para>
    /// </summary>
    public class DateMinuteField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateMinuteField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateMinuteField()
            : base()
        {
            this.FieldImp = new Views.DateMinuteField();
        }
        #endregion
    }
}
