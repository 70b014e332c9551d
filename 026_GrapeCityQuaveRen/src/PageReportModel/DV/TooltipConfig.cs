namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Tooltip settings holding a template string.
	/// </summary>
	public class TooltipConfig
	{
		public string Template { get; set; } = string.Empty;

		/// <summary>
		/// Sets nothing; it exists so PlotConfig.SetDefault can treat tooltip and text alike.
		/// </summary>
		public TooltipConfig SetDefault()
		{
			return this;
		}
	}
}
