/*
 * Holds a named paper size whose width and height are Length values, either given directly or
 * derived from a System.Drawing printing PaperSize. Printer dimensions are rounded to the
 * precision of the requested unit, then stored as twips in that unit. ToPageDesignSize hands the
 * name and both lengths to a PageDesignSize, and ToString shows the name.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DesignPaperSize
	{
		private const int TwipsPerInch = 1440;
		private const float CmPerInch = 2.54f;
		private const float TwipsPerCm = 566.92914f;// 1440 / CmPerInch;

		public DesignPaperSize(string name, Length width, Length height)
		{
			Name = name;
			Width = width;
			Height = height;
		}

		public DesignPaperSize(System.Drawing.Printing.PaperSize paperSize, Length.Unit unit)
		{
			Name = paperSize.PaperName;

			// PaperSize reports hundredths of an inch, so 850 becomes 8.5 inches.
			var widthInInches = paperSize.Width / 100f;
			var heightInInches = paperSize.Height / 100f;

			float widthInTwips, heightInTwips;

			if (unit == Length.Unit.cm)
			{
				// Centimetres are rounded to one decimal before conversion: 827 gives 8.27 in,
				// which is 21.0058 cm, rounded to 21.0, then 21.0 × 566.929 ≈ 11905 twips.
				widthInTwips = TwipsPerCm * (float)Math.Round(widthInInches * CmPerInch, 1);
				heightInTwips = TwipsPerCm * (float)Math.Round(heightInInches * CmPerInch, 1);
			}
			else
			{
				// Inches keep two decimals, so 8.5 in becomes 8.5 × 1440 = 12240 twips.
				widthInTwips = TwipsPerInch * (float)Math.Round(widthInInches, 2);
				heightInTwips = TwipsPerInch * (float)Math.Round(heightInInches, 2);
			}

			Width = Length.FromTwips(widthInTwips, unit);
			Height = Length.FromTwips(heightInTwips, unit);
		}

		[Browsable(false)]
		public string Name { get; private set; }

		public Length Width { get; set; }

		public Length Height { get; set; }

		public PageDesignSize ToPageDesignSize()
		{
			return new PageDesignSize(Name, Width, Height);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
