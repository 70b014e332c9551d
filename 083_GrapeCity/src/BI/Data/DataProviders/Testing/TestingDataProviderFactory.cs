/*
 * Makes the testing command and connection types available through the DataProviderFactory
 * overrides. Each call returns a new instance, so callers share nothing.
 */
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.BI.Data.DataProviders.Testing
{
    class TestingDataProviderFactory : DataProviderFactory
    {
        public TestingDataProviderFactory()
        {
        }

        public override IDbCommand CreateCommand()
        {
            return new TestingCommand();
        }

        public override IDbConnection CreateConnection()
        {
            return new TestingConnection();
        }
    }
}
