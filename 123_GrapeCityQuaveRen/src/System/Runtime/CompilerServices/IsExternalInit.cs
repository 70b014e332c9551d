namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Lets the compiler emit init accessors (records) for .NET Framework, which lacks this type.
	/// </summary>
	internal static class IsExternalInit
	{
	}
}
