/*
 * Holds one ColorEditor, created with the service, and hands that same instance to every caller.
 */
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.Services
{
	internal sealed class ColorEditorService : IColorEditorService
	{
		private readonly ColorEditor _editor;

		public ColorEditorService()
		{
			_editor = new ColorEditor();
		}

		public ColorEditor Editor
		{
			get { return _editor; }
		}
	}
}
