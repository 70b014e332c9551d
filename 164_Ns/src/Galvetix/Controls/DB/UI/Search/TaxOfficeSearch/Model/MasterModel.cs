namespace Galvetix.Controls.DB.UI.Search.TaxOfficeSearch.Model
{
	/// <summary>
	/// マスタモデルクラス
	/// </summary>
	public class MasterModel
	{
		/// <summary>
		/// 都道府県コード
		/// </summary>
		public string 都道府県コード { get; set; }
	}
}
