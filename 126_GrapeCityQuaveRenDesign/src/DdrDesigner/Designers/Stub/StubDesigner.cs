/*
 * A report item designer hidden from the toolbox by ToolboxItem(false), whose style properties are
 * always one shared empty array.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.SectionReportModel.Table;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Stub
{
	[ToolboxItem(false)]
	public sealed class StubDesigner : ReportItemDesigner
	{
		public StubDesigner()
		{
		}

		private static readonly Styles[] StylesArray = new Styles[0];

		/// <inheritdoc />
		public override Styles[] StyleProperties => StylesArray;
	}
}
