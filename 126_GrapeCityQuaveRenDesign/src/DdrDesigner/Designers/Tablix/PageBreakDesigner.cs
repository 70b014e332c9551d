/*
 * Exposes a page break's location and disabled flag as designer properties with localized display
 * names and descriptions, and adds its new-page setting for rows only.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using ddR = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using Resources = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class PageBreakDesigner : ItemDesignerBase
	{
		public PageBreakDesigner(PageBreak pageBreak, bool isRow)
		{
			AddProperty(pageBreak, x => x.BreakLocation, new DisplayNameAttribute(Resources.PropertyPageBreakLocation),
				new DescriptionAttribute(Resources.PropertyPageBreakDescription));
			// Column page breaks get no NewPage property; only row breaks register it, between
			// location and disabled.
			if (isRow)
			{
				AddProperty(pageBreak, x => x.NewPage, new DisplayNameAttribute(ddR.PropertyNewPage),
					new DescriptionAttribute(ddR.PropertyNewPageDescription));
			}

			AddProperty(pageBreak, x => x.Disabled, new DisplayNameAttribute(Resources.PropertyPageBreakDisabled),
				new DescriptionAttribute(Resources.PageBreakDisabledDescription));
		}
	}
}
