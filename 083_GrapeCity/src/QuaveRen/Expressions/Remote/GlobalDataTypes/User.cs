/*
 * Describes the user for report expressions, exposing an ID and a language as properties and
 * through a case-insensitive indexer. MarshalByRefObject lets it be used by reference across
 * application domains.
 */
using System;
using System.Globalization;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Represents the current logged-in user.
	/// </summary>
	public sealed class User : System.MarshalByRefObject
	{
		private string _userID;

		/// <summary>
		/// Language defaults to the current culture name, such as en-US.
		/// </summary>
		internal User() { Language = CultureInfo.CurrentCulture.Name; }

		internal User(string id, string lang) { _userID = id; Language = lang; }

		internal static string GetUserID()
		{
			var domainName = string.Empty;
			// Each part is read only if its environment permission assert succeeds; otherwise it
			// stays empty, giving results such as DOMAIN\ or a lone backslash.
			AssertionHelper.ExecuteWithAssert(new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERDOMAIN"), asserted => { if (asserted) domainName = Environment.UserDomainName; });

			var userName = string.Empty;
			AssertionHelper.ExecuteWithAssert(new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME"), asserted => { if (asserted) userName = Environment.UserName; });
			return domainName + "\\" + userName;
		}

		/// <summary>
		/// Gets the ID.
		/// </summary>
		public string UserID
		{
			get
			{
				// GetUserID always returns a string containing a backslash, so the ID is computed
				// once and then kept.
				if (string.IsNullOrEmpty(_userID))
					_userID = GetUserID();

				return _userID;
			}
		}

		/// <summary>
		/// Gets the language.
		/// </summary>
		public string Language { get; private set; }

		/// <summary>
		/// Gets the value of the current <see href="GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.User" /> by name. Case-insensitive.
		/// </summary>
		public string this[string name]
		{
			get
			{
				if (string.Equals(name, "UserID", StringComparison.OrdinalIgnoreCase)) return this.UserID;
				if (string.Equals(name, "Language", StringComparison.OrdinalIgnoreCase)) return this.Language;
				// Any other name yields null rather than throwing.
				return null;
			}
		}
	}
}
