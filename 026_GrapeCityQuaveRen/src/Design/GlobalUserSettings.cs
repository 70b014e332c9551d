/*
 * Keeps per-user string, integer and boolean settings as registry values under
 * HKCU\Software\company\application\version, with the three names fixed once by the static
 * constructor. Setters create that key path level by level and write into it. Getters only open
 * the path and return the caller's default when any level or the value is missing.
 */
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Design
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public static class GlobalUserSettings
	{
		private class UserSettings
		{
			public readonly string CompanyName;
			public readonly string ApplicationName;
			public readonly string ApplicationVersion;

			public UserSettings(string companyName, string applicationName, string applicationVersion)
			{
				CompanyName = companyName;
				ApplicationName = applicationName;
				ApplicationVersion = applicationVersion;
			}
		}

		private static UserSettings _userSettings;

		/// <summary>
		/// Runs before any member is used, so _userSettings is always set when GetRootKey reads it.
		/// </summary>
		static GlobalUserSettings()
		{
			Initialize("GrapeCity", "QuaveRen", "v14");
		}

		/// <summary>
		/// Keeps the first set of names. A later call leaves them unchanged.
		/// </summary>
		private static void Initialize(string companyName, string applicationName, string applicationVersion)
		{
			if (_userSettings == null)
			{
				_userSettings = new UserSettings(companyName, applicationName, applicationVersion);
			}
		}

		/// <summary>
		/// With bCreate, each level is created (or opened if present) and the writable version key
		/// is returned. Without it, the path is walked read-only and null is returned at the first
		/// missing level.
		/// </summary>
		private static RegistryKey GetRootKey(bool bCreate)
		{
			var CUkey = Registry.CurrentUser.OpenSubKey("Software");

			if (bCreate)
			{
				Registry.CurrentUser.CreateSubKey(@"Software\" + _userSettings.CompanyName);
				Registry.CurrentUser.CreateSubKey(@"Software\" + _userSettings.CompanyName + @"\" + _userSettings.ApplicationName);
				return Registry.CurrentUser.CreateSubKey(@"Software\" + _userSettings.CompanyName + @"\" + _userSettings.ApplicationName + @"\" +
														 _userSettings.ApplicationVersion);
			}
			var cpName = CUkey.OpenSubKey(_userSettings.CompanyName);
			if (cpName == null)
			{
				return null;
			}

			var appName = cpName.OpenSubKey(_userSettings.ApplicationName);
			if (appName == null)
			{
				return null;
			}
			return appName.OpenSubKey(_userSettings.ApplicationVersion);
		}

		public static void Set(string propertyName, string value)
		{
			var rootKey = GetRootKey(true);
			rootKey.SetValue(propertyName, value);
		}

		internal static void Set(string propertyName, int value)
		{
			var rootKey = GetRootKey(true);
			rootKey.SetValue(propertyName, value);
		}

		internal static void Set(string propertyName, bool value)
		{
			var rootKey = GetRootKey(true);
			// Booleans are written as the integers 1 or 0, which GetBool reads back.
			rootKey.SetValue(propertyName, value == true ? 1 : 0);
		}

		/// <summary>
		/// The stored value is cast to string, so a name written with Set(int) would throw
		/// InvalidCastException here.
		/// </summary>
		public static string GetString(string propertyName, string defaultValue)
		{
			var rootKey = GetRootKey(false);
			var value = rootKey?.GetValue(propertyName);
			if (value != null)
				return (string)value;
			return defaultValue;
		}

		internal static int GetInt32(string propertyName, int defaultValue)
		{
			var rootKey = GetRootKey(false);
			object value = null;
			if (rootKey != null)
			{
				value = rootKey.GetValue(propertyName);
			}
			if (value != null)
				return (int)value;
			return defaultValue;
		}

		internal static bool GetBool(string propertyName, bool defaultValue)
		{
			var rootKey = GetRootKey(false);
			object value = null;
			if (rootKey != null)
			{
				value = rootKey.GetValue(propertyName);
			}
			// Only the integer 1 reads as true, so a stored 2 yields false.
			if (value != null)
				return ((int)value == 1 ? true : false);
			return defaultValue;
		}
	}
}
