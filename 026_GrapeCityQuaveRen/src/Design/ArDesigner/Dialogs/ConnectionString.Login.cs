using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal sealed partial class ConnectionString
	{
		private static readonly string[] IntegratedKeywords = { "Integrated Security", "Trusted_Connection" };
		private static readonly string[] UserKeywords = { "User ID", "UID", "User" };
		private static readonly string[] PasswordKeywords = { "Password", "PWD" };

		/// <summary>The user name the string carries (the page designer's credentials resolver), or empty.</summary>
		public string UserName => Find(UserKeywords);

		/// <summary>The password the string carries, or empty.</summary>
		public string Password => Find(PasswordKeywords);

		private string Find(string[] keys)
		{
			foreach (var key in keys)
			{
				object value;
				if (_pairs.TryGetValue(key, out value))
					return Convert.ToString(value);
			}
			return string.Empty;
		}

		/// <summary>
		/// Whether the string carries its login, for the visual query designer's prompt: True with
		/// integrated security or a user name, False without either, NotSupported for providers
		/// other than the SQL and OLE DB ones the dialog connects with.
		/// </summary>
		public HasLoginResult HasLoginInformation(string provider)
		{
			if (!string.Equals(provider, "SQL", StringComparison.OrdinalIgnoreCase) && !string.Equals(provider, "OLEDB", StringComparison.OrdinalIgnoreCase))
				return HasLoginResult.NotSupported;
			foreach (var key in IntegratedKeywords)
			{
				object value;
				if (_pairs.TryGetValue(key, out value) && Array.IndexOf(new[] { "true", "yes", "sspi" }, Convert.ToString(value).ToLowerInvariant()) >= 0)
					return HasLoginResult.True;
			}
			foreach (var key in UserKeywords)
			{
				object value;
				if (_pairs.TryGetValue(key, out value) && !string.IsNullOrEmpty(Convert.ToString(value)))
					return HasLoginResult.True;
			}
			return HasLoginResult.False;
		}
	}
}
