namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// 日付に関する入力フィールドのベースクラスです。
    /// </summary>
    public abstract class DateField : Field
    {
        #region コンストラクタ
        /// <summary>
        /// <see cref="DateField"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// コンストラクタを通常使用する事はありません。<see cref="DateField"/>を継承したクラスを使用して下さい。
        /// </remarks>
        protected DateField()
            : base()
        {
        }
        #endregion
    }
}
