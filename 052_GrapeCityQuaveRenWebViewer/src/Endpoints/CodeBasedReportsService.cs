/*
 * Creates a report object from a type in the given assembly, found by id, ignoring case. It tries
 * the id under the default namespace first, then as a full type name.
 */
using System;
using System.Reflection;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal class CodeBasedReportsService : IReportProvider
    {
        private readonly Assembly _assembly;
        private readonly string _defaultNamespace;
        public CodeBasedReportsService(Assembly assembly, string defaultNamespace)
        {
            _assembly = assembly;
            _defaultNamespace = defaultNamespace;
        }

        public object GetReport(string reportId)
        {
            var type = _assembly.GetType(_defaultNamespace + "." + reportId, false, true) ?? _assembly.GetType(reportId, false, true);
            // Returns null if neither lookup finds a type. Activator.CreateInstance needs a public
            // parameterless constructor.
            return type is null ? null : Activator.CreateInstance(type);
        }
    }
}
