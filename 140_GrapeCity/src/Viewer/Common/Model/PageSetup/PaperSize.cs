/*
 * Describes a named paper format with its unit and dimensions. It converts the size to inches,
 * orders formats by width and height after bringing both into one unit, and treats two sizes as
 * equal only when name, unit and size all match.
 */
using System;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	/// <summary>
	/// Represents size of paper.
	/// </summary>
	public struct PaperSize:IComparable<PaperSize>
	{
		public PaperSize(string name, PaperSizeUnit unit, Size size)
		{
			// Clears the backing fields of every auto-property first, so the struct is fully
			// assigned before the property setters run.
			this = default(PaperSize);
			Name = name;
			Units = unit;
			Size = size;
		}
		public string Name { get; private set; }
		public PaperSizeUnit Units { get; private set; }
		public Size Size { get; private set; }

		public bool IsEmpty => string.IsNullOrEmpty(Name) && Size == Size.Empty;

		public Size GetSizeIn()
		{
			// Metric sizes are in millimetres, so A4 at 210x297 becomes about 8.27x11.69.
			return (Units == PaperSizeUnit.Metric) ? Size * (1 / 25.4) : Size;
		}

		public int CompareTo(PaperSize other)
		{
			var units = this.Units;
			var size = other.Size;
			if (other.Units != units)
				size = other.Units == PaperSizeUnit.Metric ? other.Size * (1 / 25.4) : other.Size * 25.4;
			var wComp = this.Size.Width.CompareTo(size.Width);
			var hComp = this.Size.Height.CompareTo(size.Height);
			if (hComp == 0 && wComp == 0)
				return 0;
			// Returns -1 when either dimension is smaller, even if the other is larger, so 210x297
			// against 216x279 gives -1.
			if (hComp < 0 || wComp < 0)
				return -1;
			return 1;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (obj.GetType() != typeof(PaperSize)) return false;
			return Equals((PaperSize) obj);
		}

		public bool Equals(PaperSize other)
		{
			if (object.Equals(other.Name, Name))
				if (object.Equals(other.Units, Units))
					return other.Size.Equals(Size);
			return false;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (Name != null ? Name.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ Units.GetHashCode();
				hashCode = (hashCode*397) ^ Size.GetHashCode();
				return hashCode;
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
