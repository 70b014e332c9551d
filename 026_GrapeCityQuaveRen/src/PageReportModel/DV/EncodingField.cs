namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Base for an encoding's field; Type tells callers which concrete class to cast to.
	/// </summary>
	public abstract class EncodingField
	{
		public enum FieldType
		{
			Simple,
			Complex
		}

		public abstract FieldType Type { get; }
	}
}
