using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	/// <summary>
	/// Makes a tool strip dispose its text boxes, and the edit controls they host, when it is
	/// disposed itself, so their system-event handlers go with them.
	/// </summary>
	internal static class ToolStripTextBoxDisposeHelper
	{
		/// <summary>
		/// Covers the text boxes the strip holds now; call it once its items are added.
		/// </summary>
		public static void CreateToolStripDisposeHelpers(this ToolStrip toolStrip)
		{
			foreach (var textBox in toolStrip.Items.OfType<ToolStripTextBox>().ToList())
			{
				var item = textBox;
				toolStrip.Disposed += (sender, args) =>
				{
					item.Control.Dispose();
					item.Dispose();
				};
			}
		}
	}
}
