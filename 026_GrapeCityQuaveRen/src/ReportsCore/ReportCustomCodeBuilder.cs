/*
 * Compiles a report's embedded code, code modules and class instances through CustomCodeService,
 * and always adds a ReportProxy class instance named Report. When parameters are supplied, a
 * wrapping factory hands out one shared ReportProxy built on those lazy parameters and passes
 * every other type to the caller's factory.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.Remote;
using GrapeCity.QuaveRen.Loader;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.ReportsCore
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ReportCustomCodeBuilder
	{
		public static object Build(Report report, IInstanceFactory instanceFactory, IAssemblyLoader assemblyLoader, Lazy<Parameters> parameters)
		{
			// Returns null when the report has no code text, no modules and no classes.
			// Whitespace-only code passes this test but produces empty Code below.
			if (string.IsNullOrEmpty(report.Code) && report.CodeModules.Count == 0 && report.Classes.Count == 0)
			{
				return null;
			}

			// The Report property declaration is appended only to non-blank code; its type and
			// name match the ReportProxy instance added to ClassInstances.
			var code = !string.IsNullOrWhiteSpace(report.Code) ?
				report.Code + "\r\nPublic Property Report As ReportProxy"
				: string.Empty;
			var customCode = new CustomCode
			{
				Code = code,
				CodeModules = report.CodeModules.Cast<string>().ToArray(),
				ClassInstances = report.Classes.Select(t => new CodeClassInstance(t.ClassName, t.InstanceName)).Concat(
					new[] { new CodeClassInstance(typeof(ReportProxy).AssemblyQualifiedName, "Report") }).ToArray()
			};
			return CustomCodeService.Build(assemblyLoader, customCode,
				parameters == null ? instanceFactory : new ReportProxyInstanceFactory(instanceFactory, parameters));
		}

		private sealed class ReportProxyInstanceFactory : MarshalByRefObject, IInstanceFactory
		{
			private readonly IInstanceFactory _instanceFactory;
			private readonly Lazy<Parameters> _parameters;
			private object _proxy;

			public ReportProxyInstanceFactory(IInstanceFactory instanceFactory, Lazy<Parameters> parameters)
			{
				_instanceFactory = instanceFactory;
				_parameters = parameters;
			}

			public object CreateInstance(Type type)
			{
				if (type == typeof(ReportProxy))
				{
					// The proxy is created on first request and cached, so later requests for
					// ReportProxy return the same object.
					return _proxy ?? (_proxy = new ReportProxy(_parameters));
				}
				return _instanceFactory?.CreateInstance(type);
			}
		}
	}
}
