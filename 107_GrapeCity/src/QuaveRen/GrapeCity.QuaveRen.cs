using System;
using System.ComponentModel;
using System.Reflection;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provide methods to load dll dynamically and create common instances. You should not use it unless 
	/// you need to explicitly load dll with ole embedding and convert objects. 
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class InteropAssembly
	{
		private static InteropAssembly _instance;
		private Assembly _assembly;

		/// <summary>
		/// Return the instance of this class,
		/// </summary>
		public static InteropAssembly Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new InteropAssembly();
				}
				return _instance;
			}
		}


		private InteropAssembly()
		{
		}

		/// <summary>
		/// Return handler of the UOleObject instance.
		/// </summary>
		/// <returns>The handler of the UOleObject instance</returns>
		public object GreateOleHandler()
		{
			if (_assembly == null)
			{
				return null;
			}

			try
			{
				var clsType = _assembly.GetType("GrapeCity.QuaveRen.Interop.UOleObject");
				if (clsType == null)
				{
					return null;
				}
				return Activator.CreateInstance(clsType);
			}
			catch (TargetInvocationException ex)
			{
				// A failed type initializer fails again on every later use, so the assembly is
				// dropped and Initialized reports false from then on.
				if (ex.InnerException is TypeInitializationException)
				{
					_assembly = null;
				}
			}
			catch (Exception) { }
			// Any other failure also yields null but keeps the assembly, so a later call can try
			// again.
			return null;
		}

		/// <summary>
		/// Determine whether the ole objet can be loaded properly.
		/// </summary>
		/// <returns>True if loaded properly,otherwise false</returns>
		public bool Initialized
		{
			get { return _assembly != null; }
		}

		private static Assembly LoadAssembly()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach (var a in assemblies)
			{
				// An already loaded copy is reused; the name match ignores case and version.
				if (string.Compare(a.GetName().Name, "GrapeCity.QuaveRen.Interop", StringComparison.InvariantCultureIgnoreCase) == 0)
					return a;
			}

			try
			{
				return Assembly.Load("GrapeCity.QuaveRen.Interop, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff");
			}
			catch (Exception)
			{
				// Fallback to the DLL beside this assembly; errors from this load propagate to the
				// caller.
				return Assembly.LoadFrom(System.IO.Path.Combine(
					System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath),
					"GrapeCity.QuaveRen.Interop.dll"));
			}
		}
	}

}
