using System;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// Marks a class as a scheduled task the PCS service can find in a plug-in assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ScheduledTask2Attribute : Attribute
    {
        public ScheduledTask2Attribute(string strName, string strDescription = null, bool blnIsAsync = false, bool dryRunSupported = false)
        {
            Name = strName;
            Description = strDescription;
            IsAsync = blnIsAsync;
            SupportsDryRun = dryRunSupported;
        }

        public string Name { get; }

        public string Description { get; }

        public bool IsAsync { get; }

        public bool SupportsDryRun { get; }
    }
}
