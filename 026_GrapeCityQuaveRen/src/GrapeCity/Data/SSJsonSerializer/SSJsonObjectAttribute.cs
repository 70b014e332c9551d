using System;

namespace GrapeCity.Data.SSJsonSerializer
{
	/// <summary>
	/// Marks a class whose public fields make up its serialized state (the section layout's pieces
	/// and section data).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
	internal sealed class SSJsonObjectAttribute : Attribute
	{
	}
}
