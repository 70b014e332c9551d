/*
 * Extension helpers for designer data access: one builds a DbProviderFactory from a provider's
 * assembly-qualified type name, the other reads a constant expression as a string.
 */
using System;
using System.Data.Common;
using System.Globalization;
using GrapeCity.QuaveRen.Aspnet.Designer;
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using DataProviderInfo = GrapeCity.QuaveRen.Aspnet.Designer.DataProviderInfo;

namespace GrapeCity.QuaveRen.Web.Designer
{
	internal static class DataProviderInfoExtensions
	{
		/// <summary>
		/// Gets DBProviderFactory instance to use in designer backend services.
		/// </summary>
		internal static DbProviderFactory GetDataProviderFactory(this DataProviderInfo info)
		{
			// With throwOnError set, an unresolvable name throws from GetType, so the null check
			// below is a second guard.
			var providerType = Type.GetType(info.AssemblyQualifiedName, throwOnError: true);
			if (providerType == null)
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The provider type '{0}' associated with provider name '{1}' could not be resolved.", info.AssemblyQualifiedName, info.InvariantName), "providerName");
			// Prefers the value GetStaticVal returns for the static Instance member and otherwise
			// creates an instance through the parameterless constructor. A type that is not a
			// DbProviderFactory gives null and reaches the exception below.
			var providerFactory = providerType.GetStaticVal<DbProviderFactory>("Instance") ?? (Activator.CreateInstance(providerType) as DbProviderFactory);
			if (providerFactory != null)
				return providerFactory;

			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The provider type '{0}' associated with provider name '{1}' could not be initialized or does not implement '{2}'.", info.AssemblyQualifiedName, info.InvariantName, typeof(DbProviderFactory).FullName), "providerName");
		}
	}

	internal static class ExpressionInfoExtensions
	{
		/// <summary>
		/// Only a constant expression is evaluated; a null or non-constant expression, or a
		/// constant evaluating to null, gives an empty string.
		/// </summary>
		public static string EvaluateAsString(this ExpressionInfo expression)
		{
			if (expression != null && expression.IsConstant)
			{
				return (expression.EvalConst(false) ?? string.Empty).ToString();
			}

			return string.Empty;
		}
	}
}
