/*
 * Serializable holder for a report's code text, code modules and class instances, which
 * ScriptHostFactory checks before loading.
 */
using System;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
    [Serializable]
    internal sealed class CustomCode
    {
        public string Code { get; set; }

        public string[] CodeModules { get; set; }

        public CodeClassInstance[] ClassInstances { get; set; }

        /// <summary>
        /// Example: Code "", CodeModules new string[0] and ClassInstances null count as empty, so
        /// Build returns null.
        /// </summary>
        public bool IsEmpty => String.IsNullOrEmpty(Code)
            && (CodeModules == null || CodeModules.Length == 0)
            && (ClassInstances == null || ClassInstances.Length == 0);
    }
}
