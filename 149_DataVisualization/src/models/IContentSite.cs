/*
 * Supplies a template, a default property and literal tokens, and maps a token and an index to a
 * value.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	public interface IContentSite
	{
		string template { get; }
		string defaultProperty { get; }
		List<LiteralToken> literalTokens { get; }
		object fromToken(string token, double index);
	}
}
