using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <summary>
	/// The font the viewer's and designer's dialogs start from (ArDesigner's report settings dialog): the
	/// platform's default Windows Forms font.
	/// </summary>
	internal static class DefaultFontFactory
	{
		public static Font DefaultWinFormsFont => Control.DefaultFont;
	}
}
