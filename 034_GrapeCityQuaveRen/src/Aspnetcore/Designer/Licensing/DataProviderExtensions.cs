/*
 * Turns a DataProviderInfo into a usable DbProviderFactory. The type is loaded by its
 * assembly-qualified name, and a factory object is then obtained from it. Any failure becomes an
 * ArgumentException reported against "providerName".
 */
using System;
using System.Data.Common;
using System.Globalization;
using GrapeCity.QuaveRen.Web.Designer;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	internal static class DataProviderExtensions
	{
		internal static DbProviderFactory CreateProviderFactory(this DataProviderInfo info)
		{
			var type = Type.GetType(info.AssemblyQualifiedName, true);
			if (type == null)
			{
				throw new ArgumentException(string.Format(
					CultureInfo.InvariantCulture,
					"The provider type '{0}' associated with provider name '{1}' could not be resolved.",
					info.AssemblyQualifiedName,
					info.InvariantName), "providerName");
			}

			// GetStaticVal is asked for a value named "Instance" first. If that gives null, a new
			// instance is made through the parameterless constructor. The "as" cast yields null
			// for a type that is not a DbProviderFactory, which leads to the second exception.
			var val = type.GetStaticVal<DbProviderFactory>("Instance")
				?? Activator.CreateInstance(type) as DbProviderFactory;

			if (val == null)
			{
				throw new ArgumentException(string.Format(
					CultureInfo.InvariantCulture,
					"The provider type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.",
					info.AssemblyQualifiedName,
					info.InvariantName,
					typeof(DbProviderFactory).FullName), "providerName");
			}

			return val;
		}
	}
}
