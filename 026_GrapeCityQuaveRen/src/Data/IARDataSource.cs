namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// A data source that a section report layout (.rpx) stores in its DataSources element: the
	/// OLE DB, ODBC, SQL, XML and CSV sources, which read and write their own settings.
	/// </summary>
	internal interface IARDataSource : IXmlSerializable
	{
	}
}
