/*
 * Layout contracts: an indent count, containers with top and bottom controls, controls carrying
 * ControlInfo, and elements that give a desired size for an available size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public interface ILayoutIndentable
	{
		int Indentions { get; set; }
	}

	public interface ILayoutContainer : ILayoutIndentable
	{
		Control TopControl { get; }
		Control BottomControl { get; }
	}

	public interface ILayoutControl : ILayoutIndentable
	{
		ControlInfo ControlInfo { get; }
	}

	public interface ILayoutElement
	{
		Size GetDesiredSize(Size availableSize);
	}
}
