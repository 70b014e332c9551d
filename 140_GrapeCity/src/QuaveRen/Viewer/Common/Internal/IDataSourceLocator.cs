
/*
 * Internal contract exposing separate events for locating data sources and their credentials.
 */
namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal interface IDataSourceLocator
	{
		event LocateDataSourceEventHandler LocateDataSource;
		event LocateCredentialsEventHandler LocateCredentials;
	}
}
