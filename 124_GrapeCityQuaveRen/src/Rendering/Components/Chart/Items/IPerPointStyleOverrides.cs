// Moved unchanged out of ../ChartContracts.cs (from BarCodes/_ar_.cs): it names the chart items' DataPointStyle.
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal interface IPerPointStyleOverrides
	{
		/// <summary>
		/// Style override for point i.
		/// </summary>
		DataPointStyle GetPointStyle( int i );
	}
}
