/*
 * A chart element with no extra fields whose Clone only narrows the base copy's type.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartFloor : ChartElement2
	{
		public new ChartFloor Clone()
		{
			return (ChartFloor)base.Clone();
		}
	}
}
