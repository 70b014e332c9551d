using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using Xunit;

namespace PcsPlugins.Tests
{
    public class PosExoSaleExportTests
    {
        private static readonly Dictionary<string, string> PARAMETERS = new Dictionary<string, string> { ["ExoBranchNo"] = "2", ["ExoDebtorCodeType"] = "AlphaCode", ["SaleIDs"] = "1,2" };

        [Fact]
        public async Task ExportIsBuiltWithTheHostServicesAndOpensThePcsDatabase()
        {
            using (TestHost host = new TestHost("Sms.MYOBEXOConnectionString=Server=127.0.0.1,1;Database=EXO;Connect Timeout=2", "Pcs.DefaultSaleTax=0.15"))
            {
                Assert.IsType<SqlException>(await host.RunAsync(typeof(PosExoSaleExportTask).Assembly, "PosExoSaleExportTask", PARAMETERS));
            }
        }

        [Fact]
        public async Task ExportRefusesToStartWithoutItsConfig()
        {
            using (TestHost host = new TestHost("Sms.MYOBEXOConnectionString=Server=127.0.0.1,1;Database=EXO", "Pcs.DefaultSaleTax=fifteen"))
            {
                System.Exception ex = await host.RunAsync(typeof(PosExoSaleExportTask).Assembly, "PosExoSaleExportTask", PARAMETERS);
                Assert.Equal("PCS config value \"DefaultSaleTax\" is not set or is not a valid decimal value", ex.Message);
            }
        }
    
        [Fact]
        public void SchemaSourceSuppliesTheSalesColumnsTheExportWrites()
        {
            Valtatia.DatabaseUpgrade.Database dbSchema = Valtatia.DatabaseUpgrade.Schema.LoadSchemaFromString(new DatabaseSchemaSource().GetPcsDatabaseSchemaXml());

            Valtatia.DatabaseUpgrade.Table tSales = Assert.Single(dbSchema.Tables);
            Assert.Equal("Sales", tSales.TableName);
            Assert.Equal(new[] { "fldSaleID", "fldSaleExported", "ExternalSaleID" }, tSales.Columns.Select(c => c.FieldName));
            Assert.Null(new DatabaseSchemaSource().GetSmsDatabaseSchemaXml());
        }
    }
}
