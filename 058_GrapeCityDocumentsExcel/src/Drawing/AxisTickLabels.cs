/*
 * Adapts an AxisNumberFormat to ITickLabels. Font, number format, the linked flag (the model's
 * IsAuto) and offset pass straight through, while Orientation and Direction translate between a
 * rotation direction and a numeric Interval.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class AxisTickLabels : ExtensionFactory, ITickLabels
	{
		private AxisNumberFormat Labels => owner as AxisNumberFormat;

		public IFontFormat Font => Labels.Font;

		public string NumberFormat
		{
			get
			{
				return Labels.Text;
			}
			set
			{
				Labels.Text = value;
			}
		}

		public bool NumberFormatLinked
		{
			get
			{
				return Labels.IsAuto;
			}
			set
			{
				Labels.IsAuto = value;
			}
		}

		public int Offset
		{
			get
			{
				return Labels.Offset;
			}
			set
			{
				Labels.Offset = value;
			}
		}

		public IAxis Parent => GetOrCreateExtension<ChartAxis2>(Labels.Axis);

		/// <summary>
		/// Rotate90 reads as 90 and Rotate270 reads as -90, and any other direction reports
		/// Interval. A set is stored in Interval only while Direction is Horizontal; otherwise it
		/// is ignored.
		/// </summary>
		public int Orientation
		{
			get
			{
				if (Labels.Direction == TextDirection.Rotate90)
				{
					return 90;
				}
				if (Labels.Direction == TextDirection.Rotate270)
				{
					return -90;
				}
				return Labels.Interval;
			}
			set
			{
				if (Labels.Direction == TextDirection.Horizontal)
				{
					Labels.Interval = value;
				}
			}
		}

		public TextDirection Direction
		{
			get
			{
				// Mirrors Orientation: a Horizontal label whose Interval is 90 reads as Rotate90,
				// so setting Orientation to 90 makes Direction report Rotate90.
				if (Labels.Direction == TextDirection.Horizontal)
				{
					if (Labels.Interval == 90)
					{
						return TextDirection.Rotate90;
					}
					if (Labels.Interval == -90)
					{
						return TextDirection.Rotate270;
					}
				}
				return Labels.Direction;
			}
			set
			{
				Labels.Direction = value;
			}
		}
	}
}
