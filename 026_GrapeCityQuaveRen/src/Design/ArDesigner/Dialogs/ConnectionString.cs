using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// A connection string read into its keyword and value pairs, so that the string built by the
	/// Windows connection dialog (an OLE DB string) can be written again with only the keywords
	/// another provider takes (SqlDbKeywords: those of the SQL Server client).
	/// </summary>
	internal sealed partial class ConnectionString
	{
		private readonly DbConnectionStringBuilder _pairs;

		public ConnectionString(string connectionString)
		{
			_pairs = new DbConnectionStringBuilder { ConnectionString = connectionString ?? string.Empty };
		}

		/// <summary>The keywords the SQL Server client accepts.</summary>
		public ICollection<string> SqlDbKeywords =>
			new HashSet<string>(new SqlConnectionStringBuilder().Keys.Cast<string>(), StringComparer.OrdinalIgnoreCase);

		/// <summary>The pairs whose keyword is one of the given ones, in their order.</summary>
		public string ToStringUsing(ICollection<string> keywords)
		{
			var result = new DbConnectionStringBuilder();
			foreach (string key in _pairs.Keys)
			{
				if (keywords.Contains(key))
					result[key] = _pairs[key];
			}
			return result.ConnectionString;
		}
	}
}

namespace GrapeCity.QuaveRen
{
	internal static partial class UnsafeNativeMethods
	{
		/// <summary>
		/// Opens the Windows data link dialog (the OLE DB service components' DataLinks object) over
		/// the owner window; true with the built string when the user confirms. Where the dialog is
		/// not installed (not Windows), nothing opens and the result is false.
		/// </summary>
		public static bool BuildConnectionString(IntPtr owner, ref string connectionString)
		{
			var type = Type.GetTypeFromProgID("DataLinks");
			if (type == null)
				return false;
			var dataLinks = Activator.CreateInstance(type);
			type.InvokeMember("hWnd", BindingFlags.SetProperty, null, dataLinks, new object[] { owner.ToInt32() });
			var connection = type.InvokeMember("PromptNew", BindingFlags.InvokeMethod, null, dataLinks, null);
			if (connection == null)
				return false;
			connectionString = (string)connection.GetType().InvokeMember("ConnectionString", BindingFlags.GetProperty, null, connection, null);
			return true;
		}
	}
}
