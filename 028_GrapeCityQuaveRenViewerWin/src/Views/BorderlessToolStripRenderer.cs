/*
 * Renders tool strips in the professional style, minus the outer border and rounded corners.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal class BorderlessToolStripRenderer : ToolStripProfessionalRenderer
	{
		public BorderlessToolStripRenderer() { RoundedEdges = false; }
		/// <summary>
		/// Leaving this override empty skips the base class's border painting.
		/// </summary>
		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
			// Do not render
		}
	}
}
