/*
 * Supplies two drop-down font editors that differ only in their item lists, font family names and
 * font sizes, both read from ReportDesigner.VsPackageIntegrationService.
 */
namespace GrapeCity.QuaveRen.Design.Controls
{
	internal sealed class FontFamilyNameEditor : BaseFontEditor
	{
		protected override object[] DropDownObjects
		{
			get
			{
				return Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontNames;
			}
		}
	}
	internal sealed class FontFamilySizeEditor : BaseFontEditor
	{
		protected override object[] DropDownObjects
		{
			get
			{
				return Design.ArDesigner.ReportDesigner.VsPackageIntegrationService.FontSizeArray;
			}
		}
	}
}
