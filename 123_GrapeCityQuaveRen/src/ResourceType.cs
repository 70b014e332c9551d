namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// The kind of resource a <see cref="ResourceInfo"/> asks a <see cref="ResourceLocator"/> for.
	/// </summary>
	public enum ResourceType
	{
		Unknown,
		Other,
		Report,
		MasterReport,
		SharedDataSet,
		Image,
		Data,
		Json,
		Csv,
		File
	}
}
