using System.ComponentModel;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
	/// <summary>
	/// Helpers of the page designer's type editors (written from their callers): services of the editing context and
	/// whether the editor drops down from the framework's own property grid (the host's themes apply only there).
	/// </summary>
	internal static class UiTypeEditorHelper
	{
		/// <summary>True when the editor service is the view of the framework's <see cref="System.Windows.Forms.PropertyGrid"/>.</summary>
		public static bool IsSystemPropertyGridView(IWindowsFormsEditorService editorService)
		{
			return editorService != null
				&& editorService.GetType().Assembly == typeof(System.Windows.Forms.PropertyGrid).Assembly;
		}

		/// <summary>The file's path relative to the folder of the report being designed; the path as given while the report has no file.</summary>
		public static string GetRelativePath(this string path, ITypeDescriptorContext context)
		{
			var folder = context == null ? null : UiTypeEditorEx.ReportFolder(context);
			return string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(path) ? path : Utils.GetPathRelativeTo(path, folder);
		}

		/// <summary>The service of the context, its designer host or the edited component's site.</summary>
		public static T GetService<T>(ITypeDescriptorContext context)
		{
			return context == null ? default(T) : StyleTypeConverterExtension.GetService<T>(context);
		}
	}
}
