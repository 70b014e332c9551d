using C1.Framework;
using System.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    // The spreadsheet engine's (154) Color and Font in the enclosing namespace would hide System.Drawing's.
    using Color = System.Drawing.Color;
    using Font = System.Drawing.Font;

	/// <summary>
	/// Defines a Flexible Vector Format icon. This icon can be used in conjunction with many ribbon objects.
	/// </summary>
	public sealed class Icon
	{
		#region ** fields

		private C1Icon _c1Icon;
		#endregion

		#region ** constructors

		/// <summary>
		/// Every public factory wraps exactly one native icon, which stays fixed afterwards because
		/// the setter is private.
		/// </summary>
		internal Icon(C1Icon c1Icon)
		{
			NativeIcon = c1Icon;
		}
		#endregion

		#region ** object mode
		internal C1Icon NativeIcon
		{
			get
			{
				return this._c1Icon;
			}
			private set
			{
				this._c1Icon = value;
			}
		}
		#endregion ** object model

		#region ** methods
		/// <summary>
		/// Creates a <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.Icon"/> object from a geometry path.
		/// </summary>
		/// <param name="size">Default <see cref="Size"/> for the icon, when no replacement sizes are specified.</param>
		/// <param name="color">Default <see cref="Color"/> for the icon, when no replacement colors are specified.</param>
		/// <param name="data">A string of geometry commands that can be used to draw the icon.
		/// Supported commands are: 'M', 'L', 'T', 'S', 'R', 'H', 'V', 'Z'.
		/// </param>
		/// <returns>The <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.Icon"/> created.</returns>
		public static Icon FromVector(Size size, Color color, string data)
		{
			// The first argument is passed as null; size and color serve as the defaults when no
			// replacement sizes or colors are set.
			C1VectorIcon c1Icon = new C1PathIcon(null, size, color, data);
			return new Icon(c1Icon);
		}

		/// <summary>
		/// Creates a <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.Icon"/> object from an <see cref="Image"/> object.
		/// </summary>
		/// <param name="size">Default <see cref="Size"/> for the icon, when no replacement sizes are specified.</param>
		/// <param name="color">Default <see cref="Color"/> for the icon, when no replacement colors are specified.</param>
		/// <param name="image">An <see cref="Image"/> to be displayed.</param>
		/// <returns>The <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.Icon"/> created.</returns>
		public static Icon FromImage(Size size, Color color, Image image)
		{
			// Public images always stretch to fill the icon size; other stretch modes are only
			// reachable internally through FromBitmap.
			return FromBitmap(size, color, image, Stretch.Fill);
		}

		internal static Icon FromBitmap(Size size, Color color, Image image, Stretch stretch)
		{
			C1BitmapIcon c1Icon = new C1BitmapIcon(null, size, color, image);
			// Stretch is set after construction because the bitmap icon constructor takes no
			// stretch argument.
			c1Icon.Stretch = stretch;
			return new Icon(c1Icon);
		}

		/// <summary>
		/// Creates a <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.Icon"/> object using text represented by font family and character number.
		/// </summary>
		/// <param name="size">Default <see cref="Size"/> for the icon, when no replacement sizes are specified.</param> 
		/// <param name="color">Default <see cref="Color"/> for the icon, when no replacement colors are specified.</param>
		/// <param name="text">Character number within the specified font family (32bit integer).</param>
		/// <param name="font">A font family name.</param>
		/// <returns>The <see cref="GrapeCity.Spreadsheet.WinForms.Ribbon.Icon"/> created.</returns>
		public static Icon FromFont(Size size, Color color, string text, Font font)
		{
			// The text is passed through as a string together with the font, and null is again
			// given as the first argument.
			C1FontIcon c1Icon = new C1FontIcon(null, size, color, text, font);
			return new Icon(c1Icon);
		}
		#endregion ** methods
	}
}
