namespace GrapeCity.QuaveRen.Export.Word.AR
{
	/// <summary>
	/// The Word and RTF exports' resource table is not in the sources: each string is its key.
	/// </summary>
	internal static class RtfResources
	{
		public static string CreatedBy => nameof(CreatedBy);
	}
}
