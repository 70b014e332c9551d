using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates.Common;

namespace GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts
{
	/// <summary>
	/// Builds the surrogate for a parts library reference, written as a "Library" element with a
	/// Name attribute and a Path child, and the surrogate for the "Libraries" list that wraps those
	/// elements and writes nothing when it is empty.
	/// </summary>
	internal static  class PartsLibraryReferenceSurrogate
	{
		public static SurrogateBase Create(Manager manager)
		{
			return SurrogateBuilder.Class<PartsLibraryReference>("Library", manager.GetArNamespace())
				.Attr("Name", x => x.Name)
				.Prop("Path", x => x.Path)
				.End()
				.Invoke(manager);
		}

		public static SurrogateBase Collection(Manager manager)
		{
			return SurrogateBuilder.Collection<LibrariesCollection, PartsLibraryReference>(manager, "Libraries", manager.GetArNamespace());
		}
	}
}
