using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rdl.Persistence
{
    /// <summary>
    /// Represent the factory of report components.
    /// </summary>
    public class ReportComponentFactory : IReportComponentFactory
    {
        /// <summary>
        /// The default instance.
        /// </summary>
        public static ReportComponentFactory Instance = new ReportComponentFactory();

        /// <summary>
        /// Creates the component if exists.
        /// </summary>
        /// <param name="componentType"> The type of cresting component. </param>
        /// <returns> The created component. </returns>
        IComponent IReportComponentFactory.CreateComponent(Type componentType) => (IComponent)Activator.CreateInstance(componentType);
    }
}
