/*
 * Builds DbParameter lists for a data set's command, either from the query parameters declared in
 * the report or, for stored procedures, by asking the provider to derive them from the database.
 * SchemaProvider uses the derived list only when the report declares none.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.QueryParser;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using TextDbCommand = GrapeCity.BI.Data.DataProviders.TextProvidersBase.TextDbCommand;

namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
	internal static class ParameterHelper
	{
		public static IEnumerable<DbParameter> GetStoredProcedureParameters(DbProviderFactory dbFactory, DbConnection connection, string procName)
		{
			using (var @params = connection.CreateCommand())
			{
				@params.CommandText = procName;
				@params.CommandType = CommandType.StoredProcedure;
				var commandBuilder = dbFactory.CreateCommandBuilder();
				if (commandBuilder != null)
				{
					// DeriveParameters is looked up by reflection as a public static method on the
					// provider's command builder type, as SqlCommandBuilder has; providers without
					// such a builder or method get an empty list.
					var deriveParametersMethod = commandBuilder.GetType().GetMethod("DeriveParameters", BindingFlags.Static | BindingFlags.Public);
					if (deriveParametersMethod != null)
					{
						try
						{
							deriveParametersMethod.Invoke(null, new object[] { @params });
						}
						catch (TargetInvocationException ex)
						{
							// Unwraps the reflection wrapper so callers see the provider's own
							// exception.
							throw ex.InnerException;
						}
						// Keeps named parameters, drops return-value parameters and Binary or
						// Object types, and copies each into a fresh factory parameter with a
						// placeholder value. Binary and Object are the two DbType values TypeMap
						// has no CLR type for, so ResolveDefaultValue can look up every remaining
						// one.
						return @params.Parameters.OfType<DbParameter>()
						.Where(x => x.ParameterName != null && IsSupportedType(x.DbType) && x.ParameterName.IndexOf("RETURN_VALUE", StringComparison.Ordinal) < 0)
						.Select(p =>
						{
							var param = dbFactory.CreateParameter();
							param.IsNullable = p.IsNullable;
							param.Value = ResolveDefaultValue(p);
							param.DbType = p.DbType;
							param.ParameterName = p.ParameterName;
							return param;
						});
					}
				}
				return Enumerable.Empty<DbParameter>();
			}
		}

		/// <summary>
		/// Placeholders: a nullable parameter gets DBNull; DateTime gets the current time; other
		/// value types get their default, for example Int32 becomes 0; string types such as Xml get
		/// an empty string.
		/// </summary>
		private static object ResolveDefaultValue(DbParameter param)
		{
			if (param.IsNullable)
			{
				return DBNull.Value;
			}
			var type = TypeMap.GetSystemType(param.DbType);
			if (type == typeof(DateTime))
			{
				return DateTime.Now;
			}
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			return string.Empty;
		}

		public static IEnumerable<DbParameter> GetQueryParameters(DbProviderFactory dbFactory, DataSet dataSet)
		{
			try
			{
                // ToList forces evaluation inside the try, so a NotSupportedException from any
                // parameter yields an empty list rather than a partial one.
                return dataSet.Query.QueryParameters.Select(p =>
				{
					var param = dbFactory.CreateParameter();
					if (param == null)
						return null;

					param.ParameterName = p.Name;
					// A constant that evaluates to null is sent as DBNull.
					param.Value = p.Value.EvalConst(false) ?? DBNull.Value;
					return param;
				}).Where(p => p != null).ToList();
			}
			catch (NotSupportedException)
			{
			}
            return Enumerable.Empty<DbParameter>();
        }

		private static bool IsSupportedType(DbType paramType)
		{
			return paramType != DbType.Binary && paramType != DbType.Object;
		}
	}
}
