using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
    /// <summary>
    /// Factory for creating an object
    /// </summary>
    public class ReportComponentFactory : IReportComponentFactory
    {
        /// <summary>
        /// Create an instance of the specified type
        /// </summary>
        IComponent IReportComponentFactory.CreateComponent(Type componentType)
        {
            // Throws when the type lacks a parameterless constructor or does not implement
            // IComponent.
            return (IComponent)Activator.CreateInstance(componentType);
        }

        /// <summary>
        /// The singleton instance of the factory
        /// </summary>
        public static ReportComponentFactory Instance = new ReportComponentFactory();
    }
}
