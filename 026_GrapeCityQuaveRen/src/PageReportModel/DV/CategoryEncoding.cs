using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Sets the sorting of either the ValueEncoding or ColorEncoding. 
	/// </summary>
	/// <remarks>
	/// Sort is specified within a CategoryEncoding element. This element accepts the valid value None, Ascending, or Descending with Ascending being the default. 
	/// Within CategoryEncoding, the Ascending and Descending keywords sorts data based upon the value encoding only.
	/// Using Ascending and Descending keywords in conjunction with element SortByColor can sort data via color encoding.
	/// When not specified in the CategoryEncoding element, the sort can only be controlled in the DetailEncoding and SortingField elements.
	/// </remarks>
	public class CategoryEncoding : Encoding
	{
		/// <summary>
		/// Gets or sets a Sort Type.
		/// </summary>
		public SortType Sort { get; set; }
		/// <summary>
		/// Gets or sets a field name that is used for sorting data within the report.
		/// </summary>
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo SortingField { get; set; } = ExpressionInfo.EmptyString;
	}
}
