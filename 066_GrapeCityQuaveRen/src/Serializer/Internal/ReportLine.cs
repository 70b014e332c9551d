/*
 * Mutable record of a report line: its section span, end coordinates, name, visibility and stroke
 * appearance. The constructor sets empty names, zero coordinates and height, a visible solid black
 * line and a new Border.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class ReportLine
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
		public System.Drawing.Color LineColor;
		public GrapeCity.QuaveRen.SectionReportModel.LineStyle LineStyle;
		public Border Border;
		public bool GrowToSection;
		public float Height;
		public ReportLine()
		{
			SectionStart = "";
			SectionEnd = "";
			X1 = 0;
			X2 = 0;
			Y1 = 0;
			Y2 = 0;
			Name = "";
			Visible = true;
			LineColor = System.Drawing.Color.Black;
			Border = new Border();
			LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle.Solid;
			GrowToSection = false;
			Height = 0;
		}
	}
}
