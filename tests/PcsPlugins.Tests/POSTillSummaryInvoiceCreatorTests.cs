using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.POSTillSummaryInvoiceCreator;
using Xunit;

namespace PcsPlugins.Tests
{
    public class POSTillSummaryInvoiceCreatorTests
    {
        private static Dictionary<string, string> Parameters(string strMappings) => new Dictionary<string, string>
        {
            ["StartDateFormula"] = "Today() - NewTimeSpan(1, 0, 0, 0)", ["EndDateFormula"] = "", ["CompanyCode"] = "POS", ["PaymentTypeProductCodes"] = strMappings
        };

        [Theory]
        [InlineData("CASH=P1; OVERUNDER=P2;SURCHARGE=P3")]
        [InlineData("CASH=P1;OVERUNDER=P2;SURCHARGE=P3;")]
        public async Task TillSummaryTaskEvaluatesItsDateFormulaAndReadsTheTakingsFromPcs(string strMappings)
        {
            using (TestHost host = new TestHost())
            {
                Exception ex = await host.RunAsync(typeof(POSTillSummaryInvoiceCreatorTask).Assembly, "POSTillSummaryInvoiceCreatorTask", Parameters(strMappings));

                Assert.IsType<SqlException>(ex);
                Assert.Contains("Starting POS Till Summary Invoice Creator Task", host.Output.ToString());
            }
        }

        [Fact]
        public async Task PaymentTypeWithoutProductCodeStopsTheRunBeforeAnyDatabaseWork()
        {
            using (TestHost host = new TestHost())
            {
                Exception ex = await host.RunAsync(typeof(POSTillSummaryInvoiceCreatorTask).Assembly, "POSTillSummaryInvoiceCreatorTask", Parameters("CASH=P1;EFTPOS"));

                Assert.IsType<ArgumentOutOfRangeException>(ex);
                Assert.DoesNotContain("Starting", host.Output.ToString());
            }
        }
    }
}
