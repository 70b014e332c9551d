using GrapeCity.QuaveRen.ArsClient;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
	/// <summary>
	/// A report model that loads from the report server: ArsDocumentLoader hands it the report it resolved.
	/// </summary>
	interface ILoadableFromRemote
	{
		void LoadFromRemote(RemoteReportDescriptor remoteReport);
	}
}
