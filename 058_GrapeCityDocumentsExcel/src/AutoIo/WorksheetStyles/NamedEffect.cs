/*
 * Holds an effect's level, decoration, fill, name and description. Clone makes a deep copy, and
 * Equals and GetHashCode compare by value over the same five properties, so a clone equals its
 * source and hashes alike until either one is changed.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.WorksheetStyles
{
	internal class NamedEffect : ICopyable<NamedEffect>
	{
		private int? level;

		private IntegerValue decoration;

		private FontKey fill;

		private string name;

		private string description;

		public int? Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}

		public IntegerValue Decoration
		{
			get
			{
				return decoration;
			}
			set
			{
				decoration = value;
			}
		}

		public FontKey Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public NamedEffect Clone()
		{
			// MemberwiseClone copies level, name and description directly, which is enough because
			// int? is a value type and strings are immutable. Fill and Decoration are then
			// replaced with their own clones, so changing the copy's fill leaves the original
			// untouched. A null stays null through ?.
			NamedEffect copy = (NamedEffect)MemberwiseClone();
			copy.Fill = Fill?.Clone();
			copy.Decoration = Decoration?.Clone();
			return copy;
		}

		public override bool Equals(object obj)
		{
			NamedEffect other = obj as NamedEffect;
			return other != null
				&& Level == other.Level
				&& EqualityComparer<IntegerValue>.Default.Equals(Decoration, other.Decoration)
				&& EqualityComparer<FontKey>.Default.Equals(Fill, other.Fill)
				&& Name == other.Name
				&& Description == other.Description;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// unchecked lets the multiplication wrap around instead of throwing if overflow
				// checking is on. A null Name or Description adds 0.
				const int multiplier = -1521134295;
				int hash = -2060306988;
				hash = hash * multiplier + Level.GetHashCode();
				hash = hash * multiplier + EqualityComparer<IntegerValue>.Default.GetHashCode(Decoration);
				hash = hash * multiplier + EqualityComparer<FontKey>.Default.GetHashCode(Fill);
				hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Name);
				hash = hash * multiplier + EqualityComparer<string>.Default.GetHashCode(Description);
				return hash;
			}
		}
	}
}
