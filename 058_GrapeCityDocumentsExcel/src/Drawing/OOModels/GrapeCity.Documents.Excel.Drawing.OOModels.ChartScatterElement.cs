/*
 * A chart element with no extra fields whose Clone only narrows the base copy's type.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartScatterElement : ChartElement2
	{
		public new ChartScatterElement Clone()
		{
			return (ChartScatterElement)base.Clone();
		}
	}
}
