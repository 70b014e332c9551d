using System;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// Declares one parameter of a scheduled task: its group, name, type, whether it is required
    /// and what it means.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ScheduledTask2ParamAttribute : Attribute
    {
        public ScheduledTask2ParamAttribute(string strGroup, string strName, Type tType, bool blnIsRequired, string strDescription)
        {
            Group = strGroup;
            Name = strName;
            Type = tType;
            IsRequired = blnIsRequired;
            Description = strDescription;
        }

        public string Group { get; }

        public string Name { get; }

        public Type Type { get; }

        public bool IsRequired { get; }

        public string Description { get; }
    }
}
