using GrapeCity.QuaveRen.Configuration;
using GrapeCity.BI.Data.DataProviders;
using System;
using System.Data;
using System.Reflection;

namespace GrapeCity.QuaveRen.Internal
{
	internal static class DbCommandExtensions
	{
		/// <summary>
		/// Checks whether command is from assembly of particular data provider.
		/// This method is not bulletproof and can't handle cases when user replaced assemblies. We ignore this exotic case
		/// for now.
		/// </summary>
		public static bool IsFromAssemblyOf(this IDbCommand command, DataProviderInfo dataProvider)
		{
			Assembly commandAssembly = command.GetType().Assembly;
			var providerAssembly = Type.GetType(dataProvider.AssemblyQualifiedName, true).Assembly;
			return commandAssembly == providerAssembly;
		}
	}
}
