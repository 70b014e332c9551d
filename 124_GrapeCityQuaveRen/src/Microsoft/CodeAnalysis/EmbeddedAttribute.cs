namespace Microsoft.CodeAnalysis
{
	// ReSharper disable once ClassNeverInstantiated.Global
	internal sealed class EmbeddedAttribute : System.Attribute
	{
	}
}
