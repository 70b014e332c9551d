using System;
using System.Globalization;

namespace GrapeCity.Enterprise.Data.Expressions.Parser
{
	/// <summary>
	/// A position in expression text: Index counts characters from 0, Line and Column count from 1.
	/// </summary>
	[Serializable]
	public struct Location
	{
		public Location(int index, int line, int column)
		{
			Index = index;
			Line = line;
			Column = column;
		}

		public int Index { get; }
		public int Line { get; }
		public int Column { get; }

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", Line, Column);
	}
}
