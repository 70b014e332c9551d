/*
 * Marker attribute with no members, allowed on assemblies, modules, classes, structs, interfaces,
 * enums, delegates, fields and methods.
 */
using System;

namespace SmartAssembly.Attributes
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class DoNotObfuscateAttribute : Attribute
    {
    }
}
