/*
 * Looks up strings by id in the assembly's embedded Strings resources through one shared
 * ResourceManager, which uses the current UI culture.
 */
using System.Reflection;
using System.Resources;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal class StringResources
	{
		#region GetString

		private static readonly ResourceManager Manager = new ResourceManager("GrapeCity.QuaveRen.Core.Export.Word.AssemblyResources.Strings", Assembly.GetExecutingAssembly());

		public static string GetString(string id)
		{
			return Manager.GetString(id);
		}

		#endregion
	}
}
