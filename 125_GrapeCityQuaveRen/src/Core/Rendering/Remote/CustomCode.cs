/*
 * Serializable bundle of report code text, module assembly names and named class instances, where
 * IsEmpty is true only when all three are null or empty.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Remote
{
    using System;

    [Serializable]
    internal sealed class CustomCode
    {
        public string Code { get; set; }
        public string[] CodeModules { get; set; }
        public CodeClassInstance[] ClassInstances { get; set; }
        public bool IsEmpty => string.IsNullOrEmpty(Code) && (CodeModules == null || CodeModules.Length == 0) && (ClassInstances == null || ClassInstances.Length == 0);
    }
}
