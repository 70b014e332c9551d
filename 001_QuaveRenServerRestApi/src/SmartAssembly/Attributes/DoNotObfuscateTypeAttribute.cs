/*
 * Sealed marker attribute with no members, limited to enums, structs, classes and interfaces.
 */
using System;

namespace SmartAssembly.Attributes{


    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class DoNotObfuscateTypeAttribute: Attribute{}
}
