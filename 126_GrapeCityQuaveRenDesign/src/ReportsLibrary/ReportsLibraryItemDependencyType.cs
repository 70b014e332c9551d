/*
 * Kinds of report parts a library item can depend on, from data sources through calculated fields.
 */
namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	internal enum ReportsLibraryItemDependencyType
	{
		DataSource,
		DataSet,
		EmbeddedImage,
		EmbeddedStylesheet,
		ReportParameter,
		BoundedField,
		CalculatedField
	}
}
