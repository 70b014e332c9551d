/*
 * Sealed marker attribute with no members, allowed on types, delegates, methods, fields, modules
 * and assemblies.
 */
using System;


namespace SmartAssembly.Attributes{

    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Module | AttributeTargets.Assembly) ]
    public sealed class DoNotObfuscateAttribute: Attribute{}
}
