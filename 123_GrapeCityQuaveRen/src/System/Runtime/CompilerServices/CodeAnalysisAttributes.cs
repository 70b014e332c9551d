/*
 * Declares internal attribute classes under the namespaces and names the C# compiler looks for
 * when marking readonly types, embedded attributes, nullable annotations and ref safety rules.
 */
namespace System.Runtime.CompilerServices
{
	internal sealed class IsReadOnlyAttribute : Attribute
	{
	}
}
namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : global::System.Attribute
	{
		public EmbeddedAttribute()
		{
		}
	}
}
namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
	internal sealed class NullableAttribute : Attribute
	{
		/// <summary>
		/// Holds one flag per annotated type position. The single-byte constructor wraps its flag
		/// in a one-element array.
		/// </summary>
		public readonly byte[] NullableFlags;

		public NullableAttribute(byte flag)
		{
			NullableFlags = new byte[1] { flag };
		}

		public NullableAttribute(byte[] flags)
		{
			NullableFlags = flags;
		}
	}


	[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed class RefSafetyRulesAttribute : Attribute
	{
		/// <summary>
		/// Stores the constructor argument unchanged.
		/// </summary>
		public readonly int Version;

		public RefSafetyRulesAttribute(int version)
		{
			this.Version = version;
		}
	}


	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
	internal sealed class NullableContextAttribute : Attribute
	{
		/// <summary>
		/// Holds a single flag that sets the nullable context for the whole annotated type or
		/// member.
		/// </summary>
		public readonly byte Flag;

		public NullableContextAttribute(byte flag)
		{
			Flag = flag;
		}
	}


}
