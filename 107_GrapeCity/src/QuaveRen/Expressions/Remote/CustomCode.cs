using GrapeCity.QuaveRen.Globalization;
#if !EXCLUDE_CS_ASSEMBLYLOADER
using System;
#endif

namespace GrapeCity.QuaveRen.Expressions.Remote
{
#if !EXCLUDE_CS_ASSEMBLYLOADER
    [Serializable]
    internal sealed class CustomCode
    {
        public CustomCode()
        { }

        public CodeClassInstance[] ClassInstances { get; set; }
        public string[] CodeModules { get; set; }
        public string Code { get; set; }
        public bool IsEmpty => string.IsNullOrEmpty(Code) && (CodeModules == null || CodeModules.Length == 0) && (ClassInstances == null || ClassInstances.Length == 0);
    }

    [Serializable]
    internal struct CodeClassInstance
    {
        internal CodeClassInstance(string className, string instanceName) : this()
        {
            ClassName = className;
            InstanceName = instanceName;
        }
        public string ClassName { get; set; }
        public string InstanceName { get; set; }
    }
#endif
}
