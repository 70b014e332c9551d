/*
 * Holds one line's section span, end points, name and appearance as plain public fields. The
 * constructor makes it visible, solid, black and zero-sized, with empty section names, an empty
 * name and a new Border. LineWeight keeps its default of zero.
 */
using System.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
	class CrystalLineConversion
	{
		public string SectionStart;
		public string SectionEnd;
		public float X1;
		public float X2;
		public float Y1;
		public float Y2;
		public string Name;
		public bool Visible;
		public float LineWeight;
		public Color LineColor;
		public LineStyle LineStyle;
		public Border Border;
		public bool GrowToSection;
		public float Height;

		public CrystalLineConversion()
		{
			SectionStart = "";
			SectionEnd = "";
			X1 = 0;
			X2 = 0;
			Y1 = 0;
			Y2 = 0;
			Name = "";
			Visible = true;
			LineColor = Color.Black;
			Border = new Border();
			LineStyle = LineStyle.Solid;
			GrowToSection = false;
			Height = 0;
		}
	}
}
