/*
 * Returns fixed, already loaded assemblies to the runtime when it cannot resolve them itself. Each
 * constructor subscribes to the current AppDomain's AssemblyResolve event and Dispose
 * unsubscribes, so an instance answers requests only until it is disposed.
 */
using System;
using System.Reflection;

namespace GrapeCity.QuaveRen.VisualStudio
{
	/// <summary>
	/// Summary description for ManualAssemblyResolver.
	/// </summary>
	internal class ManualAssemblyResolver : IDisposable
	{
		private readonly Assembly[] _assemblies;

		public ManualAssemblyResolver(Assembly assembly)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException("assembly");
			}

			_assemblies = new[] { assembly };

			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
		}

		public ManualAssemblyResolver(params Assembly[] assemblies)
		{
			if (assemblies == null)
			{
				throw new ArgumentNullException("assemblies");
			}

			if (assemblies.Length == 0)
			{
				throw new ArgumentException("Assemblies should be not empty.", "assemblies");
			}

			_assemblies = assemblies;

			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
		}

		public void Dispose()
		{
			AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
		}

		private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			foreach (var assembly in _assemblies)
			{
				// Plain string equality, so a request with a partial name or a different version,
				// culture or key falls through to null.
				if (args.Name == assembly.FullName)
				{
					return assembly;
				}
			}

			return null;
		}
	}
}
