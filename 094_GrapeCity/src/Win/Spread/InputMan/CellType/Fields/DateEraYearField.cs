/*
 * Editable era-year field whose constructor installs a Views.DateEraYearField, with all behaviour
 * inherited from DateInputField.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>年号を利用した和暦の年を示す入力フィールドを表します。</summary>
    public class DateEraYearField : DateInputField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateEraYearField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateEraYearField()
            : base()
        {
            this.FieldImp = new Views.DateEraYearField();
        }
        #endregion
    }
}
