/*
 * Serializable pair that names a class to instantiate and the name under which the resulting
 * object is exposed to report code.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Remote
{
    using System;

    [Serializable]
    internal struct CodeClassInstance
    {
        internal CodeClassInstance(string className, string instanceName)
        {
            ClassName = className;
            InstanceName = instanceName;
        }
        public string ClassName { get; set; }
        public string InstanceName { get; set; }
    }
}
