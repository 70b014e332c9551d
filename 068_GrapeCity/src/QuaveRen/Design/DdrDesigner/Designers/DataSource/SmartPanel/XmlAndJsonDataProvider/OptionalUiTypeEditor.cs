/*
 * A file-picking type editor whose dialog title, dialog filter and drop-down file extension come
 * from an attribute on the edited property rather than being fixed. The attribute stores resource
 * keys, and GetOptions resolves them against the CommonResources resource manager each time the
 * editor asks for its options.
 */
using System;
using System.Linq;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal sealed class OptionalUiTypeEditorOptionsAttribute : Attribute
	{
		public string OpenDialogTitleResourceKey { get; private set; }
		public string OpenDialogFilterResourceKey { get; private set; }
		public string DropDownFilesExtension { get; private set; }

		/// <summary>
		/// Takes resource key names rather than display text; only dropDownFilesExtension is used
		/// as given.
		/// </summary>
		public OptionalUiTypeEditorOptionsAttribute(string openDialogTitleResourceKey, string openDialogFilterResourceKey, string dropDownFilesExtension)
		{
			OpenDialogTitleResourceKey = openDialogTitleResourceKey;
			OpenDialogFilterResourceKey = openDialogFilterResourceKey;
			DropDownFilesExtension = dropDownFilesExtension;
		}
	}

	internal sealed class OptionalUiTypeEditor : UiTypeEditorEx
	{
		protected override Options GetOptions(ITypeDescriptorContext context)
		{
			var r = new System.Resources.ResourceManager(typeof(CommonResources));
			// First() throws if the edited property lacks OptionalUiTypeEditorOptionsAttribute, so
			// every property using this editor must also carry the attribute.
			var attribute = context.PropertyDescriptor.Attributes.OfType<OptionalUiTypeEditorOptionsAttribute>().First();
			var fileTypeEditorOptions = new Options
			{
				OpenDialogTitle = r.GetString(attribute.OpenDialogTitleResourceKey),
				OpenDialogFilter = r.GetString(attribute.OpenDialogFilterResourceKey),
				DropDownFilesExtension = attribute.DropDownFilesExtension
			};
			return fileTypeEditorOptions;
		}
	}
}
