/*
 * Member-less marker attribute limited to classes, structs, enums and interfaces.
 */
using System;

namespace SmartAssembly.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class DoNotObfuscateTypeAttribute : Attribute
    {
    }
}
