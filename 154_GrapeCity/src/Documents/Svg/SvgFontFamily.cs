using System;
using System.Text;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;

#if SVG_OBJECT_MODEL
using GrapeCity.Documents.Drawing;
using DrawingX = GrapeCity.Documents.Drawing;
#elif FORMATTING
using GrapeCity.Documents.Imaging;
#else
using System.Drawing;

#endif

namespace GrapeCity.Documents.Svg
{
	/// <summary>
	/// Represents values of properties that take font family names,
	/// which is specified by a list of one or more font names, or a font family desription
	/// like 'serif'.
	/// </summary>
	/// <remarks>
	/// Font names that begin with a number or a character invalid for an identifier
	/// must be quoted.
	/// <p>For example, the CSS <c>font-family</c> value <c>'Times New Roman', Times, serif</c>
	/// will have the value of the first element in the list modeled as
	/// <c>SvgFontFamily('Times New Roman', true)</c>, and the second element as
	/// <c>SvgFontFamily('Times', false)</c>.</p>
	/// <p>Note that generic font family names and font family names, e.g.,
	/// <c>serif</c>, <c>cursive</c>, <c>monospace</c> <c>sans-serif</c> etc.,
	/// are unquoted. To distinguish for instance between the generic font family
	/// <c>serif</c> and a font named <c>serif</c>, you can compare the value of
	/// <see cref="Quoted"/> with <c>false</c>.</p>
	/// </remarks>
	public class SvgFontFamily : IEquatable<SvgFontFamily>
	{
		#region Static, generic
		/// <summary>
		/// A specific <see cref="SvgFontFamily"/> element representing a generic font family
		/// named <c>serif</c>.
		/// </summary>
		public static readonly SvgFontFamily Serif = new SvgFontFamily(SvgFontFamilyType.Serif);

		/// <summary>
		/// A specific <see cref="SvgFontFamily"/> element representing a generic font family
		/// named <c>sans-serif</c>.
		/// </summary>
		public static readonly SvgFontFamily SansSerif = new SvgFontFamily(SvgFontFamilyType.SansSerif);

		/// <summary>
		/// A specific <see cref="SvgFontFamily"/> element representing a generic font family
		/// named <c>cursive</c>.
		/// </summary>
		public static readonly SvgFontFamily Cursive = new SvgFontFamily(SvgFontFamilyType.Cursive);

		/// <summary>
		/// A specific <see cref="SvgFontFamily"/> element representing a generic font family
		/// named <c>fantasy</c>.
		/// </summary>
		public static readonly SvgFontFamily Fantasy = new SvgFontFamily(SvgFontFamilyType.Fantasy);

		/// <summary>
		/// A specific <see cref="SvgFontFamily"/> element representing a generic font family
		/// named <c>monospace</c>.
		/// </summary>
		public static readonly SvgFontFamily Monospace = new SvgFontFamily(SvgFontFamilyType.Monospace);
		
		internal static readonly List<SvgFontFamily> DefaultFamilies=new List<SvgFontFamily>()
		{Serif};

		private static readonly string[] _GenericFontFamilyNames = new string[] {
			"serif", "sans-serif", "cursive", "fantasy", "monospace", "inherit", "default", "initial"
		};
		#endregion

		#region Private stuff
		private readonly string _FontName;
		private readonly SvgFontFamilyType _FamilyType;
		private readonly bool _Quoted;

		private SvgFontFamily(SvgFontFamilyType type)
		{
			_FamilyType = type;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Constructs a specific <see cref="SvgFontFamily"/> element.
		/// </summary>
		/// <param name="fontName">
		/// A non-null reference to a string. This is either an unquoted
		/// font family name (<c>quoted</c> is <c>false</c>), a quoted font family name
		/// (<c>quoted</c> is <c>true</c>) or a generic font family name (one of
		/// <c>serif</c>, <c>cursive</c>, <c>fantasy</c>, <c>monospace</c>,
		/// <c>sans-serif</c>).
		/// </param>
		/// <param name="quoted">
		/// <c>true</c> if the font name should be quoted, even if it is a specific generic
		/// font family name. <c>false</c> otherwise.
		/// </param>
		/// <remarks>
		/// This method never quotes the font name. When <paramref name="fontName"/>
		/// contains whitespace characters, it is split into words and then concatenated
		/// as if those words were specified by multiple arguments.
		/// <p>If <paramref name="quoted"/> is <c>false</c>
		/// and the font name is one of generic font family names, then the constructed
		/// instance represents that family unquoted. To prevent that, specify
		/// <paramref name="fontName"/> and <c>true</c>.</p>
		/// </remarks>
		public SvgFontFamily(string fontName, bool quoted = false)
		{
			if (fontName == null)
				throw new ArgumentNullException(nameof(fontName));

			if (!quoted)
			{
				var name = fontName.Trim();
				if (name.Length == 0)
					throw SvgException.EmptyFontFamilyName();

				fontName = null;
				if (string.Equals(name, "serif", StringComparison.OrdinalIgnoreCase))
					this._FamilyType = SvgFontFamilyType.Serif;
				else
				if (string.Equals(name, "sans-serif", StringComparison.OrdinalIgnoreCase))
					this._FamilyType = SvgFontFamilyType.SansSerif;
				else
				if (string.Equals(name, "cursive", StringComparison.OrdinalIgnoreCase))
					this._FamilyType = SvgFontFamilyType.Cursive;
				else
				if (string.Equals(name, "fantasy", StringComparison.OrdinalIgnoreCase))
					this._FamilyType = SvgFontFamilyType.Fantasy;
				else
				if (string.Equals(name, "monospace", StringComparison.OrdinalIgnoreCase))
					this._FamilyType = SvgFontFamilyType.Monospace;
				else
				{
					var words = NumberFormatter.SplitOnWhitespace(name);
					int wordsCount = words.Length;

					switch (wordsCount)
					{
						case 1:
							fontName = words[0];
							break;
						case 2:
							fontName = words[0] + ' ' + words[1];
							break;
						case 3:
							fontName = words[0] + ' ' + words[1] + ' ' + words[2];
							break;
						default:
							var sb = new StringBuilder();

							sb.Append(words[0]);
							for (int i = 1; i < words.Length; i++)
							{
								sb.Append(' ');
								sb.Append(words[i]);
							}

							fontName = sb.ToString();
							break;
					}
				}
			}

			_FontName = fontName;
			_Quoted = quoted;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the type of this font family, which specifies whether
		/// this instance represents a specific font family or one of generic
		/// ones.
		/// </summary>
		public SvgFontFamilyType FamilyType => this._FamilyType;

		/// <summary>
		/// If this instance represents a generic font family, returns
		/// a <c>null</c> reference.
		/// If this instance represents a specific font family, gets its name without
		/// quotes.
		/// </summary>
		/// <remarks>
		/// To determine if the value of this property is null because this instance
		/// represents a generic font family, compare the value of <see cref="FamilyType"/>
		/// with <see cref="SvgFontFamilyType.Specific"/>.
		/// </remarks>
		public string FontName => this._FontName;

		/// <summary>
		/// If this instance represents a generic font family, returns <c>false</c>.
		/// If this instance represents a specific font family, returns <c>true</c>
		/// when its name is quoted, and <c>false</c> when it is unquoted.
		/// </summary>
		public bool Quoted => this._Quoted;
		#endregion

		#region Overrides (public stuff)

		public override string ToString()
		{
			switch (this._FamilyType)
			{
				case SvgFontFamilyType.Serif:
					return "serif";
				case SvgFontFamilyType.SansSerif:
					return "sans-serif";
				case SvgFontFamilyType.Cursive:
					return "cursive";
				case SvgFontFamilyType.Fantasy:
					return "fantasy";
				case SvgFontFamilyType.Monospace:
					return "monospace";
				default:
					if (this._Quoted)
						return '\'' + this._FontName + '\'';
					else
						return this._FontName;
			}
		}

		public override int GetHashCode()
		{
			var t = this._FamilyType;
			if (t != SvgFontFamilyType.Specific)
				return (int)t;

			return StringComparer.OrdinalIgnoreCase.GetHashCode(this._FontName);
		}
		#endregion

		#region IEquatable<SvgFontFamily> Members
		/// <summary>
		/// Compares this instance with another <see cref="SvgFontFamily"/> instance.
		/// The comparison is case insensitive.
		/// </summary>
		/// <param name="other">
		/// A reference to a <see cref="SvgFontFamily"/> instance to compare with this instance.
		/// </param>
		/// <returns>
		/// <c>true</c> if the instances represent the same font family. <c>false</c> otherwise.
		/// </returns>
		public bool Equals(SvgFontFamily other)
		{
			var t = this._FamilyType;
			return (other != null
					&& t == other._FamilyType
					&& ((t != SvgFontFamilyType.Specific)
						 || (string.Equals(this._FontName, other._FontName, StringComparison.OrdinalIgnoreCase) && this._Quoted == other._Quoted)));
		}
		#endregion

		#region Object.Equals() Override
		/// <summary>
		/// Compares this instance with another object reference (possibly <c>null</c>).
		/// </summary>
		/// <param name="value">
		/// A possibly null reference to an instance of a reference type, to compare
		/// with this instance.
		/// </param>
		/// <returns>
		/// <c>true</c> if the specified reference points to a <see cref="SvgFontFamily"/> instance
		/// and its value is equal to this instance's value. <c>false</c> otherwise.
		/// </returns>
		public override bool Equals(object value)
		{
			return Equals(value as SvgFontFamily);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Determines whether the specified font name must be quoted
		/// when written in a font family list.
		/// </summary>
		internal static bool RequiresQuoting(string fontName)
		{
			int len = fontName.Length;

			// quote leading and trailing space characters.
			if (char.IsWhiteSpace(fontName, 0) || char.IsWhiteSpace(fontName, len - 1))
			{
				return true;
			}

			foreach (var name in _GenericFontFamilyNames)
			{
				if (string.Equals(fontName, name, StringComparison.OrdinalIgnoreCase))
					return true;
			}

			var code = (int)fontName[0];
			if (code == '-')
			{
				if (len == 1)
					return false;

				code = fontName[1];
				if (code == '-' || code >= '0' && code < ('9' + 1))
					return true;
			}
			else
			if (code >= '0' && code < ('9'+1) ||
			   ((code | 32) < 'a' || (code | 32) >= ('z' + 1) && (code != '_' && code < 128)))
				return true;

			for (int i = 1; i < len; i++)
			{
				code = (int)fontName[i];
				if ((code | 32) < 'a' || (code | 32) >= ('z' + 1))
				{
					if (code >= '9' + 1 || code < '0')
					{
						if (code != '_' && code < 128)
							return true;
					}
				}
			}

			return false;
		}
		#endregion
	}
}
