using System.Globalization;
using System.Reflection;

namespace C1.Win.Input.Pickers.Localization
{
	internal static class DesignStrings
	{
		#region Culture and Resources

		static System.Resources.ResourceManager _rm;
		static System.Globalization.CultureInfo _ci;
	
		/// <summary>
		/// Gets or sets the ResourceManager used for localization.
		/// </summary>
		public static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				return _rm;
			}
			set
			{
				_rm = value;
			}
		}
	
		/// <summary>
		/// Gets or sets the culture used to localize control.
		/// </summary>
		public static CultureInfo UICulture
		{
			get 
			{
				if (_ci == null) _ci = CultureInfo.CurrentUICulture;
				return _ci;
			}
		}
		#endregion

		/// <summary>
		/// The font picker control.
		/// </summary>
		public static class FontPicker
		{
			/// <summary>
			/// Currently selected font family name.
			/// </summary>
			public static string SelectedFontFamily
			{
				get
				{
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Currently selected font family name.");
				}
			}

			/// <summary>
			/// Invalid font
			/// </summary>
			public static string InvalidFontFamilyText
			{
				get
				{
					return C1.Win.Localization.StringsManager.GetString(MethodBase.GetCurrentMethod(), "Invalid font");
				}
			}
		}
	}
}
