/*
 * Stores Low and High long values with no ordering check. Because every field is a value, Clone's
 * memberwise copy is independent.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoLongRangeC
	{
		private long low;
		private long high;
		public long Low
		{
			get => low;
			set => low = value;
		}
		public long High
		{
			get => high;
			set => high = value;
		}

		public OoLongRangeC Clone()
		{
			return (OoLongRangeC)MemberwiseClone();
		}
	}
}
