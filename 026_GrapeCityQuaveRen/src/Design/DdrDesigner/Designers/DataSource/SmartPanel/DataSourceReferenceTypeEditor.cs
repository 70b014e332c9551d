namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	using System.ComponentModel;
	using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
	using GrapeCity.QuaveRen.Design.Resources;

	/// <summary>
	/// Editor of a data source's shared reference: a shared data source file picked in a file dialog
	/// or among the .rdsx files beside the report.
	/// </summary>
	internal sealed class DataSourceReferenceTypeEditor : UiTypeEditorEx
	{
		protected override Options GetOptions(ITypeDescriptorContext context)
		{
			return new Options
			{
				OpenDialogTitle = DataSourceSmartPanel.DataSourceSharedReferenceFileDialogTitle,
				OpenDialogFilter = DataSourceSmartPanel.DataSourceSharedReferenceFileDialogFilter,
				DropDownFilesExtension = "rdsx"
			};
		}
	}
}
