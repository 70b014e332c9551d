/*
 * Loads assemblies, lists them and creates remote objects inside a separate application domain.
 * The CustomAppDomain property creates that domain through GetAppDomain on first use, and every
 * later interface call reuses it. The new domain copies the current domain's evidence and setup
 * and gets an unrestricted permission set. When IsRunInVs reports the development host, the
 * application base is moved to this assembly's folder.
 */
namespace GrapeCity.QuaveRen.Core.Scripting
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Security;
	using System.Security.Permissions;
	using System.Security.Policy;

	[Serializable]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class AssemblyLoader : IAssemblyLoader, IDisposable
	{
		private AppDomain _customAppDomain;

		private AppDomain CustomAppDomain
		{
			get
			{
				return _customAppDomain ?? GetAppDomain();
			}
		}

		Assembly IAssemblyLoader.LoadFromAssemblyName(AssemblyName assemblyName)
		{
			return CustomAppDomain.Load(assemblyName);
		}

		Assembly IAssemblyLoader.LoadFromStream(Stream rawAssembly)
		{
			var assemblyData = new byte[rawAssembly.Length];
			// The buffer is sized from Length, so the stream must report a length, and it is read
			// from its current position before the bytes are loaded into the custom domain.
			rawAssembly.Read(assemblyData, 0, assemblyData.Length);
			return CustomAppDomain.Load(assemblyData);
		}

		IEnumerable<Assembly> IAssemblyLoader.GetAssemblies()
		{
			return CustomAppDomain.GetAssemblies();
		}

		object IAssemblyLoader.CreateInstanceAndUnwrap(string assemblyName, string typeName, object[] args = null)
		{
			// The type name is matched case-sensitively with default binding, and args are passed
			// to the matching constructor.
			return CustomAppDomain.CreateInstanceAndUnwrap(assemblyName, typeName, false, BindingFlags.Default, null, args, null, null);
		}

		private AppDomain GetAppDomain()
		{
			if(_customAppDomain == null)
			{
				var currentAppDomain = AppDomain.CurrentDomain;
				var appSetup = currentAppDomain.SetupInformation;
				var evidence = currentAppDomain.Evidence;

				if(IsRunInVs())
				{
					// EscapedCodeBase is a URI, so its path is unescaped before the directory of
					// this assembly is taken as the new application base.
					var uri = new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase);
					var path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.AbsolutePath));
					appSetup = new AppDomainSetup
					{
						ApplicationBase = path,
						ApplicationName = appSetup.ApplicationName,
						ConfigurationFile = appSetup.ConfigurationFile,
						PrivateBinPath = appSetup.PrivateBinPath
					};
				}
				_customAppDomain = AppDomain.CreateDomain(
					String.Format("Restricted Domain: {0:x}", DateTime.Now.Ticks),
					evidence,
					appSetup,
					new PermissionSet(PermissionState.Unrestricted),
					new StrongName[] { });
			}

			return _customAppDomain;
		}

		private static bool IsRunInVs()
		{
			try
			{
				new PermissionSet(PermissionState.Unrestricted).Demand();
				// The step sets manager to null, so the body runs at most once and checks only the
				// current domain manager's type name.
				for(var manager = AppDomain.CurrentDomain.DomainManager; manager != null; manager = null)
				{
					if(string.Equals(manager.GetType().Name, "VsAppDomainManager", StringComparison.InvariantCultureIgnoreCase))
					{
						return true;
					}
				}
				if(AppDomain.CurrentDomain.BaseDirectory.ToLower().Contains(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLower() + @"\microsoft\visualstudio\"))
					return true;
				return Process.GetCurrentProcess().ProcessName == "devenv";
			}
			catch { }
			return false;
		}

		public void Dispose()
		{
			if(_customAppDomain != null)
			{
				AppDomain.Unload(_customAppDomain);
				// Clearing the field means a later call through CustomAppDomain creates a new
				// domain.
				_customAppDomain = null;
			}
		}
	}
}
