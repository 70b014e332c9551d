/*
 * Defines an attribute whose constructor parses a hexadecimal string argument into the integer
 * exposed as Index.
 */
using System;

namespace GrapeCity.Documents.Core
{
	internal class HexValueAttribute : Attribute
	{
		/// <summary>
		/// Parses with HexNumber and invariant culture, so "1A" gives 26; non-hex text makes
		/// int.Parse throw FormatException.
		/// </summary>
		public HexValueAttribute(string args) { Index = int.Parse(args, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture); }
		public int Index
		{
			get { return _index; }
			private set { _index = value; }
		}
		private int _index;
	}

}
