/*
 * Holds a chart border element set, and the constructor sets ClassId to a fixed identifier string.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoBorderModel : OoModelBase
	{
		private ChartElementSet border;
		public OoBorderModel()
		{
			ClassId = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}";
		}

		public ChartElementSet Border
		{
			get => border;
			set => border = value;
		}
	}
}
