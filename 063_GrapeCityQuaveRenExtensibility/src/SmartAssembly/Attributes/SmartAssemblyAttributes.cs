/*
 * Declares five marker attributes that hold no data and are read only from metadata. They differ
 * in the program elements their AttributeUsage allows, and the last two take a string argument.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
	public sealed class DoNotObfuscateAttribute : Attribute
	{
		public DoNotObfuscateAttribute()
		{ }
	}

	/// <summary>
	/// Allowed only on classes, structs, enums and interfaces, unlike the previous attribute, which
	/// also accepts assemblies, modules, methods, fields and delegates.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
	public sealed class DoNotObfuscateTypeAttribute : Attribute
	{
		public DoNotObfuscateTypeAttribute()
		{ }
	}

	/// <summary>
	/// The widest usage set here, adding constructors, properties, events and parameters.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate)]
	public sealed class DoNotPruneAttribute : Attribute
	{
		public DoNotPruneAttribute()
		{ }
	}

	/// <summary>
	/// Unsealed, unlike the first three, so other attributes may derive from it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface)]
	public class ObfuscateToAttribute : Attribute
	{
		public ObfuscateToAttribute(string newName)
		{ }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
	public class ObfuscateNamespaceToAttribute : Attribute
	{
		public ObfuscateNamespaceToAttribute(string newName)
		{ }
	}
}
