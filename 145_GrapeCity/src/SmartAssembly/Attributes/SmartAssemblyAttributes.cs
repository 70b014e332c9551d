/*
 * Declares five marker attributes with no members, each limited by its AttributeUsage to the
 * targets listed on it. The two that take a string name discard it in their constructors. None of
 * these attributes carries data at run time; only their presence in metadata can matter to tools
 * that read it.
 */
#region Using directives

using System;

#endregion

namespace SmartAssembly.Attributes {
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
	public sealed class DoNotObfuscateAttribute : Attribute {
		public DoNotObfuscateAttribute() { }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
	public sealed class DoNotObfuscateTypeAttribute : Attribute {
		public DoNotObfuscateTypeAttribute() { }
	}

	/// <summary>
	/// Has the widest target list here, adding constructors, properties, events and parameters to
	/// the others.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate)]
	public sealed class DoNotPruneAttribute : Attribute {
		public DoNotPruneAttribute() { }
	}

	/// <summary>
	/// Not sealed, unlike the first three attributes, so it can be subclassed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface)]
	public class ObfuscateToAttribute : Attribute {
		/// <summary>
		/// newName is accepted but never stored.
		/// </summary>
		public ObfuscateToAttribute(string newName) { }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
	public class ObfuscateNamespaceToAttribute : Attribute {
		public ObfuscateNamespaceToAttribute(string newName) { }
	}
}
