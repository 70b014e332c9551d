/*
 * Singleton DbProviderFactory whose connections are EmbeddedTextConnection objects; the private
 * constructor makes Instance the only way to reach it. Only connection creation is overridden, so
 * the other factory members keep the DbProviderFactory base behaviour.
 */
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.QuaveRen.Core.DataProviders.Support;

namespace GrapeCity.BI.Data.DataProviders.Testing
{
	public sealed class TestingDataProviderFactory : DbProviderFactory
	{
		private TestingDataProviderFactory() { }
		private static readonly TestingDataProviderFactory instance = new TestingDataProviderFactory();
		public static TestingDataProviderFactory Instance { get { return instance; } }
		public override DbConnection CreateConnection()
		{
			return new EmbeddedTextConnection();
		}
	}
}
