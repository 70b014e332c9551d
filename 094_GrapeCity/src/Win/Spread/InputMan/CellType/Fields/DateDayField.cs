/*
 * Editable day field whose one constructor installs a Views.DateDayField; Value, PromptChar and
 * spinning all come through DateInputField forwarding to that object.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// <para>日情報を取得/表示する入力フィールドです。入力のみで表示専用では無ありません。</para>
    /// </summary>
    public class DateDayField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateDayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateDayField()
            : base()
        {
            this.FieldImp = new Views.DateDayField();
        }
        #endregion
    }
}
