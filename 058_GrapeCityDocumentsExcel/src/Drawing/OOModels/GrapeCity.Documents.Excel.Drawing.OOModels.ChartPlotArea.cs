namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	/// <summary>
	/// Clone is hidden with new to return this type; the cast holds because MemberwiseClone keeps
	/// the runtime type.
	/// </summary>
	internal class ChartPlotArea : ChartElement2
	{
		public new ChartPlotArea Clone()
		{
			return (ChartPlotArea)base.Clone();
		}
	}
}
