/*
 * Lets a string property declare, through an attribute, the dialog title, file filter and
 * drop-down extension that its file editor uses. OptionalUiTypeEditor reads the attribute from the
 * property being edited, looks both keys up in CommonResources and passes the extension through
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal sealed class OptionalUiTypeEditorOptionsAttribute : Attribute
	{

		public string OpenDialogTitleResourceKey { get; private set; }

		public string OpenDialogFilterResourceKey { get; private set; }

		public string DropDownFilesExtension { get; private set; }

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
			var resources = new ResourceManager(typeof(CommonResources));
			// First throws InvalidOperationException when the edited property has no such
			// attribute, and GetString returns null for a key it cannot find. Example:
			// TransformationDoc in XmlConnectionBuilder passes two XSLT resource keys and the
			// extension xslt.
			var optionsAttr = context.PropertyDescriptor.Attributes.OfType<OptionalUiTypeEditorOptionsAttribute>().First();
			return new Options
			{
				OpenDialogTitle = resources.GetString(optionsAttr.OpenDialogTitleResourceKey),
				OpenDialogFilter = resources.GetString(optionsAttr.OpenDialogFilterResourceKey),
				DropDownFilesExtension = optionsAttr.DropDownFilesExtension
			};
		}
	}
}
