/*
 * Turns a report item container into a flow-laid canvas group that sits at the container's
 * position and size, moving each child by the container's offset.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal class ContainerConverter
	{
		public static LayoutItem2 Convert(IReportItemContainer reportItemContainer)
		{
			return Convert(reportItemContainer, CancellationToken.None);
		}

		public static LayoutItem2 Convert(IReportItemContainer reportItemContainer, CancellationToken cancel)
		{
			// The cast assumes the container is also a report item; otherwise it throws
			// InvalidCastException.
			IReportItem reportItem = (IReportItem)reportItemContainer;
			CanvasGroup group = PageLayout.LayoutAsFlow(reportItemContainer.ReportItems, cancel);
			foreach (LayoutItem2 item in group.Items)
			{
				// Each child is shifted by the container's Left and Top, so a child at Left 1in
				// inside a container at 2in ends up at 3in.
				item.Left += reportItem.Left;
				item.Top += reportItem.Top;
			}
			group.Left = reportItem.Left;
			group.Top = reportItem.Top;
			group.Height = reportItem.Height;
			group.Width = reportItem.Width;
			return group;
		}
	}
}
