/*
 * Exposes a page break's location and disabled flag in the property grid, both registered on the
 * page break itself so edits apply to it directly; no reference to it is kept in a field.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class PageBreakDesigner : ItemDesignerBase
	{
		public PageBreakDesigner(PageBreak pageBreak)
		{
			AddProperty(pageBreak, x=>x.BreakLocation,
				new DisplayNameAttribute(CommonResources.PropertyPageBreakLocation),
				new DescriptionAttribute(CommonResources.PropertyPageBreakDescription)
				);
			AddProperty(pageBreak, x => x.Disabled,
				new DisplayNameAttribute(CommonResources.PropertyPageBreakDisabled),
				new DescriptionAttribute(CommonResources.PageBreakDisabledDescription)
				);
		}
	}
}
