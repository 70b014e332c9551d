namespace GrapeCity.QuaveRen.Licensing.Tools
{
	using System;
	using System.Reflection;
	using System.Security;
	using System.Text;

	internal static class AssemblyExtensions
	{
		/// <summary>
		/// Gets <code>AssemblyFileVersionAttribute</code> attribute value of the specified assembly.
		/// </summary>
		/// <param name="assembly">The assembly.</param>
		/// <returns>The <code>AssemblyFileVersionAttribute</code> attribute value if it is defined in the <paramref name="assembly"/>, correct assembly version otherwise, or empty string in case of failure.</returns>
		internal static string GetAssemblyFileVersion(this Assembly assembly)
		{
			if (assembly != null)
			{
				var attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
				if (attributes.Length > 0)
				{
					var fvAttribute = attributes[0] as AssemblyFileVersionAttribute;
				
					if (fvAttribute != null)
					{
						return fvAttribute.Version;
					}
				}

				// Reading the assembly name can raise SecurityException under restricted trust;
				// that case falls through to the empty result.
				try
				{
					return assembly.GetName().Version.ToString();
				}
				catch (SecurityException)
				{
				}
			}

			return string.Empty;
		}

		internal static string GetAssemblyName(this Assembly assembly)
		{
			// The first comma-separated part of the full name is the simple name.
			return assembly.FullName.Split(',')[0];
		}

		/// <summary>
		/// Returns the 8-byte token as 16 lowercase hex digits, or empty when the assembly is
		/// unsigned.
		/// </summary>
		public static string GetPublicKeyToken(this Assembly assembly)
		{
			byte[] data = assembly.GetName().GetPublicKeyToken();
			if (data == null || data.Length != 8)
				return string.Empty;
			var sBuilder = new StringBuilder(16);

			foreach (var t in data)
				sBuilder.AppendFormat("{0:x2}", t);

			return sBuilder.ToString();
		}
	}
}
