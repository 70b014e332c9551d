namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Encoding with an aggregate function; its expressions come from the base.
	/// </summary>
	public class AggregateEncoding : Encoding
	{
		/// <summary>
		/// Sets a string specifying the aggregate function.
		/// </summary>
		public AggregateType Aggregate { get; set; }
	}
}
