/*
 * A tool window that can reload and raises events to locate data sources and credentials.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal interface ICorePreview : ICoreToolWindow
	{
		void Reload();
		event LocateDataSourceEventHandler LocateDataSource;
		event LocateCredentialsEventHandler LocateCredentials;
	}
}
