using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// A border line style drawn in place of the built-in one of the same BorderLineStyle
	/// (PdfSaveOptions.BorderOptions): its own dash and gap lengths and line weight. Written from
	/// BorderStyleProvider.GetBorderStyle, which starts from the built-in pattern and applies this.
	/// </summary>
	public class CustomBorderStyle
	{
		/// <summary>Dash and gap lengths in turn, in line widths; none keeps the built-in dashes.</summary>
		public IList<double> Dashes { get; set; }

		/// <summary>The line weight in strokes; 0 keeps the built-in weight.</summary>
		public int Weight { get; set; }

		internal void ApplyTo(LinePattern pattern)
		{
			if (Dashes != null && Dashes.Count > 0)
				pattern.SecondarySegments = new DoubleList(Dashes);
			if (Weight > 0)
				pattern.Weight = Weight;
		}
	}
}
