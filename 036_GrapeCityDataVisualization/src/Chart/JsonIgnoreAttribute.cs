using System;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represents a class that can be ignored when a class is serialized into JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class JsonIgnoreAttribute : Attribute { }
}
