/*
 * Extension methods that read identity details from an Assembly. One returns the file version
 * attribute or, failing that, the assembly version, and returns empty for null or a security
 * exception. Another returns the simple name before the first comma of FullName. The last returns
 * the public key token as 16 lowercase hex digits, or empty unless it has exactly 8 bytes.
 */
namespace GrapeCity.QuaveRen.Licensing.Tools
{
	using System;
	using System.Reflection;
	using System.Text;

	internal static class AssemblyExtensions
	{
		internal static string GetAssemblyFileVersion( this Assembly assembly )
		{
			if ( assembly != null )
			{
				var attribs = assembly.GetCustomAttributes( typeof( AssemblyFileVersionAttribute ), true );
				if ( attribs.Length > 0 )
				{
					var fileVersionAttribute = attribs[ 0 ] as AssemblyFileVersionAttribute;
					if ( fileVersionAttribute != null )
					{
						return fileVersionAttribute.Version;
					}
				}

				// no file version attribute, get the assembly version
				try
				{
					return assembly.GetName().Version.ToString();
				}
				catch ( System.Security.SecurityException )
				{
				}
			}
			return string.Empty;
		}

		internal static string GetAssemblyName( this Assembly assembly )
		{
			return assembly.FullName.Split( new char[] { ',' } )[ 0 ];
		}

		public static string GetPublicKeyToken( this Assembly assembly )
		{
			var bytes = assembly.GetName().GetPublicKeyToken();

			if ( bytes == null || bytes.Length != 8 )
			{
				return string.Empty;
			}

			var sb = new StringBuilder( 16 );
			foreach ( var b in bytes )
			{
				// Two lowercase hex digits per byte, e.g. 0x0A becomes "0a".
				sb.AppendFormat( "{0:x2}", b );
			}

			return sb.ToString();
		}
	}
}
