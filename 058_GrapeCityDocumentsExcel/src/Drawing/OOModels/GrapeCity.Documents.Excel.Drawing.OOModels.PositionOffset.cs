/*
 * Wraps a single long exposed as Value, and Clone is a MemberwiseClone that copies that long.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class PositionOffset
	{
		private long offset;

		public long Value
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		public PositionOffset Clone()
		{
			return (PositionOffset)base.MemberwiseClone();
		}
	}
}
