/*
 * Event data carrying a theme name and, in the derived class, an associated object; both values
 * are set only by the constructors and exposed through read-only properties.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using C1.Win;

namespace C1.Win.C1Themes
{
	public class ThemeEventArgs : EventArgs
	{
		private string _themeName;
		public ThemeEventArgs(string themeName)
		{
			_themeName = themeName;
		}

		public string ThemeName
		{
			get
			{
				return _themeName;
			}
		}
	}

	public class ObjectThemeEventArgs : ThemeEventArgs
	{
		private object _obj;

		/// <summary>
		/// The theme name goes to the base constructor; neither argument is checked for null.
		/// </summary>
		public ObjectThemeEventArgs(object obj, string themeName) 
			: base(themeName)
		{
			_obj = obj;
		}

		public object Object
		{
			get
			{
				return _obj;
			}
		}
	}
}
