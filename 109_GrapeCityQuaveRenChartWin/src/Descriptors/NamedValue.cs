/*
 * A name paired with an int value that displays as its name. Two instances are equal only when
 * both name and value match, and the hash mixes both to stay consistent with that.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	internal sealed class NamedValue
	{
		public string Name;
		public int Value;

		public NamedValue(string name, int value)
		{
			Name = name;
			Value = value;
		}

		public override string ToString()
		{
			return Name;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is NamedValue other))
			{
				return false;
			}
			if (other.Value == Value)
			{
				return other.Name == Name;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode() ^ Name.GetHashCode();
		}
	}
}
