namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Printing;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.QuaveRen.PageReportModel;

	/// <summary>
	/// PaperSize with size in Report units. Will be used in ReportDefinitionPage.
	/// </summary>
	internal sealed class DesignPaperSize
	{
		#region Inch to Twips Coefftcients

		/// <summary>
		/// Twips are 1/1440 inch; both branches below convert to twips before building the Length.
		/// </summary>
		private const int TwipsPerInch = 1440;

		#endregion

		#region Cm to Inch Coefficient

		private const float CmPerInch = (float)2.54;

		#endregion

		#region Cm to Twips Coefficient

		private const float TwipsPerCm = 566.92914F;
		// => 1440/CmPerInch

		#endregion

		public DesignPaperSize(string name, Length width, Length height)
		{
			this.Name = name;
			this.Width = width;
			this.Height = height;
		}

		/// <summary>
		/// Converts a printer PaperSize, given in hundredths of an inch, into report units rounded
		/// to the unit's precision.
		/// </summary>
		public DesignPaperSize(PaperSize paperSize, Length.Unit unit)
		{
			this.Name = paperSize.PaperName;
			// PaperSize.Width/Height are expressed in Inches*100
			var w = ((float)paperSize.Width) / 100; // Inches
			var h = ((float)paperSize.Height) / 100;// Inches

			float w2, h2;
			// Rounding happens in the target unit so the displayed value is exact, e.g. Letter 850
			// becomes 8.5 in, 21.59 cm, rounded to 21.6 cm, then 21.6 * 566.93 twips.
			if (unit == Length.Unit.Centimeters)
			{
				// We make rounding to 0.1 in the unit it will convert to
				w2 = DesignPaperSize.TwipsPerCm *
						 ((float)Math.Round(w * DesignPaperSize.CmPerInch, 1));
				h2 = DesignPaperSize.TwipsPerCm *
						 ((float)Math.Round(h * DesignPaperSize.CmPerInch, 1));
			}
			else
			{
				// We make rounding to 0.01 in the unit it will convert to
				w2 = DesignPaperSize.TwipsPerInch * (float)Math.Round(w, 2);
				h2 = DesignPaperSize.TwipsPerInch * (float)Math.Round(h, 2);
			}
			this.Width = Length.FromTwips(w2, unit);
			this.Height = Length.FromTwips(h2, unit);
		}

		[Browsable(false)]
		public string Name { get; private set; }

		/// <summary>
		/// The width of the paper, in the units of <see cref="PageReport.Report"/> size.
		/// </summary>
		public Length Width { get; set; }

		/// <summary>
		/// The height of the paper, in the units of <see cref="PageReport.Report"/> size.
		/// </summary>
		public Length Height { get; set; }

		public DesignSize ToDesignSize()
		{
			return new DesignSize(this.Width, this.Height);
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
