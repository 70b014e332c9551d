/*
 * Handler signature carrying DataSourceIconClickEventArgs for data source icon clicks.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void DataSourceIconClickEventHandler(object sender, DataSourceIconClickEventArgs e);
}
