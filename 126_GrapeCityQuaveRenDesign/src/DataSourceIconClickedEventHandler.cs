/*
 * Handler signature carrying DataSourceIconClickedEventArgs for a completed data source icon
 * click.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void DataSourceIconClickedEventHandler(object sender, DataSourceIconClickedEventArgs e);
}
