/*
 * Two converters fill property-grid drop-downs with the names of resources available to the report
 * being designed. ReportNameTypeConverter lists files with the .rdl and .rdlx extensions, and
 * SharedReferenceTypeConverter lists files with the .rds extension. Both take the
 * IReportResourceProvider service from the descriptor context and ask it for resources with those
 * extensions relative to the report's base URI. They return the resource names in enumeration
 * order. A missing context, container, service or resource collection gives null, and the last two
 * cases are also written to the trace as errors.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class ReportNameTypeConverter: StringExpressionInfoConverter
	{
		public ReportNameTypeConverter() : base()
		{
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				if (context.Container != null)
				{
					var reportResourceProviderService = 
						Utils.GetServiceFromTypeDescriptorContext(typeof(IReportResourceProvider), context) as IReportResourceProvider;
					if (reportResourceProviderService == null)
					{
						Trace.TraceError("IReportResourceProvider service is unavailable.");
						return null;
					}

					var component = context.Instance as IComponent;
					PageReport rep = Utils.GetReportDefinition(component);
					// Without a report definition, the base URI is null and the provider is asked
					// for resources with no base.
					Uri uriBaseResource = rep != null ? rep.ResourceLocator.BaseUri : null;
					var resourcesCol = reportResourceProviderService.GetResources(uriBaseResource, new [] { ".rdl", ".rdlx" });
					if (resourcesCol == null)
					{
						Trace.TraceError("ResourceCollection is null");
						return null;
					}

					// The array is sized from Count before the loop fills it with one name per
					// resource.
					var resources = new string[resourcesCol.Count];
					int index = 0;
					foreach (IReportResource resource in resourcesCol)
					{
						resources[index++] = resource.Name;
					}
					return new StandardValuesCollection(resources);
				}
			}
			return null;
		}
	}

	internal class SharedReferenceTypeConverter : StringConverter
	{
		public SharedReferenceTypeConverter() : base()
		{
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				if (context.Container != null)
				{
					var reportRescourceProviderService = 
						Utils.GetServiceFromTypeDescriptorContext(typeof(IReportResourceProvider), context) as IReportResourceProvider;
					if (reportRescourceProviderService == null)
					{
						Trace.TraceError("IReportResourceProvider service is unavailable.");
						return null;
					}

					var component = context.Instance as IComponent;
					PageReport rep =Utils.GetReportDefinition(component);
					// This is the same base-URI lookup as in the report name converter; only the
					// extension filter differs.
					Uri uriBaseResource = rep != null ? rep.ResourceLocator.BaseUri : null;
					var resourcesCol = reportRescourceProviderService.GetResources(uriBaseResource, new []{".rds"});
					if (resourcesCol == null)
					{
						Trace.TraceError("ResourceCollection is null");
						return null;
					}

					var resources = new string[resourcesCol.Count];
					int index = 0;
					foreach (IReportResource resource in resourcesCol)
					{
						resources[index++] = resource.Name;
					}
					return new StandardValuesCollection(resources);
				}
			}
			return null;
		}
	}

}
