/*
 * Chooses the chart axis, X (0) or Y (1), to act on.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal enum TargetAxis
	{
		X = 0,
		Y = 1
	}
}
