/*
 * Wraps one fill part; Clone copies the object and replaces a present fill with its own Clone
 * result, leaving a null fill null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class PlotAreaOptions
	{
		private EdgeValues fill;

		public EdgeValues Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}

		public PlotAreaOptions Clone()
		{
			PlotAreaOptions clone = (PlotAreaOptions)base.MemberwiseClone();
			if (fill != null)
			{
				clone.fill = fill.Clone();
			}
			return clone;
		}
	}
}
