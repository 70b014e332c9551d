/*
 * Exposes a DisplayUnitLabel as IDisplayUnitLabel, passing font, format, text frame, text and
 * Delete straight through, and wraps its Axis in a ChartAxis2 for Parent.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class AxisDisplayUnitLabel : ExtensionFactory, IDisplayUnitLabel
	{
		private DisplayUnitLabel Label => owner as DisplayUnitLabel;

		public IAxis Parent => GetOrCreateExtension<ChartAxis2>(Label.Axis);

		public IFontFormat Font => Label.Font;

		public IChartFormat Format => Label.Format;

		public string Text
		{
			get
			{
				return Label.Text;
			}
			set
			{
				Label.Text = value;
			}
		}

		public ITextFrame TextFrame => Label.Frame;

		public void Delete()
		{
			Label.Delete();
		}
	}
}
