using System;
using System.ComponentModel;
using System.Reflection;
using System.IO;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Helper class to handle the Interop assembly functionality.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class InteropAssembly
	{   
		private const string _namespace = "GrapeCity.QuaveRen.Interop";
		private const string UOleObject = "UOleObject";
		private const string _assemblyName = "GrapeCity.QuaveRen.Interop";
		private const string _assemblyFullName = "GrapeCity.QuaveRen.Interop, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
		private const string _dllName = "GrapeCity.QuaveRen.Interop.dll";

		private Assembly _assembly;

		#region Instance handling
		/// <summary>
		/// Created lazily without locking, so concurrent first access can build more than one
		/// instance.
		/// </summary>
		private static InteropAssembly _instance;
		/// <summary>
		/// Gets the instance of the class responsible for the Interop assembly.
		/// </summary>
		public static InteropAssembly Instance
		{
			get
			{
				if (_instance == null)
					_instance = new InteropAssembly();
				return _instance;
			}
		}

		private InteropAssembly()
		{
			try
			{
				// A load failure leaves _assembly null, which makes Initialized false and
				// GreateOleHandler return null.
				_assembly = InteropAssembly.LoadAssembly();
			}
			catch (Exception)
			{ }
		}
		#endregion

		/// <summary>
		/// Creates the OLE handler.
		/// </summary>
		/// <returns>The OLE handler instance.</returns>
		public object GreateOleHandler()
		{
			if (_assembly == null)
				return null;
			try
			{
				var userOleType = _assembly.GetType(_namespace + "." + UOleObject);
				if (userOleType == null)
					return null;
				return Activator.CreateInstance(userOleType);
			}
			catch (TargetInvocationException te)
			{
				// A failing type initializer will fail again on every try, so the assembly is
				// dropped and later calls return null at once.
				if (te.InnerException is TypeInitializationException)
					_assembly = null;
			}
			catch (Exception)
			{ }
			return null;
		}

		/// <summary>
		/// Returns whether the instance of the <see cref="InteropAssembly"/> class is initialized.
		/// </summary>
		public bool Initialized => _assembly != null;

		private static Assembly LoadAssembly()
		{
			// Reuses an Interop assembly already in the app domain, matched by simple name without
			// regard to case or version.
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				if (string.Compare(assembly.GetName().Name, _assemblyName, StringComparison.InvariantCultureIgnoreCase) == 0)
					return assembly;
		    try
		    {
		        // The full strong name is tried first; the copy next to this assembly is only a
		        // fallback, and an exception from it reaches the constructor.
		        return Assembly.Load(_assemblyFullName);
		    }
		    catch (Exception)
		    {
                //should try to load first and only then fallback to the same directory
		        return Assembly.LoadFrom(
		            Path.Combine(
		                Path.GetDirectoryName(
		                    new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), _dllName));
		    }
        }
	}
}
