using System;
using System.Globalization;

namespace GrapeCity.Enterprise.Data.Expressions.Parser
{
	/// <summary>
	/// A stretch of expression text, from Start to Finish, Finish being the position just after it.
	/// </summary>
	[Serializable]
	public struct Span
	{
		public static readonly Span Empty = new Span();

		public Span(Location start, Location finish)
		{
			Start = start;
			Finish = finish;
		}

		public Location Start { get; }
		public Location Finish { get; }

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} - {1}", Start, Finish);
	}
}
