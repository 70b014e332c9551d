namespace System.Runtime.CompilerServices
{
	/// <summary>
	///  Reserved to be used by the compiler for tracking readonly return
	/// </summary>
	// ReSharper disable once ClassNeverInstantiated.Global
	internal sealed class IsReadOnlyAttribute : Attribute
	{
	}
}
