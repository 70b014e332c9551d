/*
 * Builds the DbParameter lists used when a dataset query is prepared. They come either from the
 * query's declared parameters, with constant-evaluated values, or from having the provider derive
 * a stored procedure's parameters and copying the supported ones with placeholder values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionExtensions;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
	static class ParameterHelper
	{
		public static IEnumerable<DbParameter> GetStoredProcedureParameters(DbProviderFactory dbFactory, DbConnection connection, string procName)
		{
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandText = procName;
				cmd.CommandType = CommandType.StoredProcedure;
				var cb = dbFactory.CreateCommandBuilder();
				if (cb != null)
				{
					// DeriveParameters is a public static method on concrete builders rather than
					// on DbCommandBuilder, hence the reflection lookup. Without a builder or that
					// method, the result is empty.
					var mi = cb.GetType().GetMethod("DeriveParameters", BindingFlags.Static | BindingFlags.Public);
					if (mi != null)
					{
						try
						{
							mi.Invoke(null, new DbCommand[] { cmd });
						}
						catch (TargetInvocationException ex)
						{
							// Rethrowing the inner exception lets callers see the provider's own
							// error instead of the reflection wrapper.
							throw ex.InnerException;
						}

						//should remove RETURN_VALUE & unsupported types
						return cmd.Parameters.OfType<DbParameter>()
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
		/// Gives the placeholder for a derived parameter: DBNull if nullable, the current time for
		/// DateTime, the default for other value types (e.g. 0 for Int32), otherwise an empty
		/// string. GetSystemType throws for a DbType it does not map.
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

		/// <summary>
		/// Parameters for which the factory returns null are dropped, and a value whose constant
		/// evaluation gives null becomes DBNull.
		/// </summary>
		public static IEnumerable<DbParameter> GetQueryParameters(DbProviderFactory dbFactory, DataSet dataSet)
		{
			try
			{
				return dataSet.Query.QueryParameters
					.Select(p =>
					{
						var param = dbFactory.CreateParameter();
						if (param == null)
						{
							return null;
						}
						param.ParameterName = p.Name;
						param.Value = p.Value.EvalConst() ?? DBNull.Value;
						return param;
					})
					.Where(p => p != null)
					.ToList();
			}
			catch (NotSupportedException)
			{
				//We cannot work with query parameters (e.g. text provider)
			}
			return Enumerable.Empty<DbParameter>();
		}

		private static bool IsSupportedType(DbType paramType)
		{
			// Binary-not supported; Object - not supported
			if (paramType == DbType.Binary || paramType == DbType.Object)
			{
				return false;
			}
			return true;
		}
	}
}
