/*
 * Public display field that, when constructed, installs a Views.DateADDisplayField as its display
 * implementation, so that object handles everything it shows and every inherited setting such as
 * PromptChar.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>西暦を表示する表示フィールドを表します。</summary>
    public class DateADDisplayField : DateInputDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateADDisplayField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateADDisplayField()
            : base()
        {
            this.DisplayFieldImp = new Views.DateADDisplayField();
        }
        #endregion
    }
}
