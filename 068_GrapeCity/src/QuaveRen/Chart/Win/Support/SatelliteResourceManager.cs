using System;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	/// <summary>
	/// Gives a strongly typed resource class a manager that also finds the culture-specific texts
	/// embedded in the assembly when no satellite assembly holds them.
	/// </summary>
	internal static class SatelliteResourceManager
	{
		public static void AssignResourceManager(Type type) => LocalizedResourceManager.InitializeResourceManager(type);
	}
}
