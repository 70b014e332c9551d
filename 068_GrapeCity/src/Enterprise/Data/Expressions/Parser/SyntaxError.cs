using System;

namespace GrapeCity.Enterprise.Data.Expressions.Parser
{
	/// <summary>
	/// An error the parser found, with where it stands in the expression text.
	/// </summary>
	public sealed class SyntaxError
	{
		public SyntaxError(string message, Span span)
		{
			Message = message;
			Span = span;
		}

		public string Message { get; }
		public Span Span { get; }

		public override string ToString() => Message + " " + Span;
	}
}
