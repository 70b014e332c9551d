namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	/// <summary>
	/// Names the product's other assemblies for loading by full name: they ship with the version,
	/// culture and key of the designer's own assembly.
	/// </summary>
	internal static class AssemblyNameResolver
	{
		public static string GetAssemblyFullName(string assemblyName)
		{
			var name = typeof(AssemblyNameResolver).Assembly.GetName();
			name.Name = assemblyName;
			return name.FullName;
		}
	}
}
