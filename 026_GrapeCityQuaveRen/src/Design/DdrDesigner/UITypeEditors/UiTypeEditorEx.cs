using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
	/// <summary>
	/// Drop-down editor of a file name: first the action that opens a file dialog with the options'
	/// title and filter, then the files with the options' extension in the report's folder.
	/// </summary>
	internal abstract class UiTypeEditorEx : ActionDropDownTypeEditor
	{
		/// <summary>Resource key suffixes of the dialog's title and filter, after the provider's name.</summary>
		protected const string TitleSuffix = "FileTypeEditor_OpenFileTitle";
		protected const string FilterSuffix = "FileTypeEditor_Filter";

		protected abstract Options GetOptions(ITypeDescriptorContext context);

		protected override IEnumerable<TypeEditorAction> GetActions(ITypeDescriptorContext context, IServiceProvider provider)
		{
			var options = GetOptions(context);
			var actions = new List<TypeEditorAction>
			{
				new OpenFromFileTypeEditorAction(CommonResources.OpenFileEditorAction, options.OpenDialogTitle, options.OpenDialogFilter)
			};
			var folder = ReportFolder(context);
			if (folder != null && !string.IsNullOrEmpty(options.DropDownFilesExtension))
			{
				actions.AddRange(Directory.GetFiles(folder)
					.Where(file => string.Equals(Path.GetExtension(file), "." + options.DropDownFilesExtension, StringComparison.OrdinalIgnoreCase))
					.Select(file => Path.GetFileName(file))
					.Select(name => new SimpleTypeEditorAction(name, (c, p, value) => name)));
			}
			return actions;
		}

		/// <summary>The folder of the report being designed; null while the report has no file.</summary>
		internal static string ReportFolder(ITypeDescriptorContext context)
		{
			var host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var path = (host?.GetDesigner(host.RootComponent) as ReportDesigner)?.DocData?.Path;
			return string.IsNullOrEmpty(path) ? null : Path.GetDirectoryName(path);
		}

		protected sealed class Options
		{
			public string OpenDialogTitle { get; set; }

			public string OpenDialogFilter { get; set; }

			public string DropDownFilesExtension { get; set; }
		}
	}
}
