/*
 * Configures the file-open dialog for a file-source property: the title, filter and drop-down
 * extension are chosen from the builder's provider type.
 */
using System.ComponentModel;

using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	/// <summary>
	/// XML/JSON file source UI editor.
	/// </summary>
	internal sealed class FileUiTypeEditor : UiTypeEditorEx
	{
		/// <summary>
		/// Gets UI editor options.
		/// </summary>
		protected override Options GetOptions(ITypeDescriptorContext context)
		{
			// Unlike `EmbedUiTypeEditor`, the edited instance here is the builder itself; any
			// other instance type throws `InvalidCastException`.
			var provider = ((XmlAndJsonConnectionBuilder)context.Instance).ProviderType;

			var resourceManager = new System.Resources.ResourceManager(typeof(CommonResources));

			var options = new Options
			{
				OpenDialogTitle = resourceManager.GetString(provider + TitleSuffix),
				OpenDialogFilter = resourceManager.GetString(provider + FilterSuffix),
				DropDownFilesExtension = provider.ToString()
			};

			return options;
		}
	}
}
