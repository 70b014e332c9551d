using System;
using System.Collections.Generic;
using System.Linq;
using Valtatia.DatabaseUpgrade;
using Xunit;

namespace Valtatia.Net.Tests
{
    public class SchemaTests
    {
        private const string Current = @"<Database><Tables>
  <Table name=""tblOrder"" hasChangeTracking=""False"" hasChangeDataCapture=""False"">
    <Columns>
      <Column name=""ID"" type=""int"" nullable=""False"" identity=""True"" />
      <Column name=""Code"" type=""nvarchar"" param1=""50"" nullable=""True"" identity=""False"" />
      <Column name=""Ref"" type=""uniqueidentifier"" nullable=""True"" identity=""False"" />
    </Columns>
    <PrimaryKeys><Key>ID</Key></PrimaryKeys>
  </Table>
</Tables><Views /></Database>";

        private const string Required = @"<Database><Tables>
  <Table name=""tblOrder"" hasChangeTracking=""False"" hasChangeDataCapture=""False"">
    <Columns>
      <Column name=""ID"" type=""int"" nullable=""False"" identity=""True"" />
      <Column name=""Code"" type=""nvarchar"" param1=""100"" nullable=""True"" identity=""False"" />
      <Column name=""Total"" type=""decimal"" param1=""18"" param2=""2"" nullable=""False"" identity=""False"" default=""(0)"" defaultConstraint=""DF_tblOrder_Total"" />
    </Columns>
    <PrimaryKeys><Key>ID</Key></PrimaryKeys>
    <Indexes><Index Name=""IX_Code"" Unique=""1""><Columns><Column>Code</Column></Columns></Index></Indexes>
  </Table>
  <Table name=""tblLine"" hasChangeTracking=""False"" hasChangeDataCapture=""False"">
    <Columns><Column name=""Note"" type=""nvarchar"" param1=""-1"" nullable=""True"" identity=""False"" /></Columns>
  </Table>
</Tables><Views /></Database>";

        [Fact]
        public void SchemaXmlSavesAndLoadsBackEqual()
        {
            Database required = Schema.LoadSchemaFromString(Required);
            Column total = required.GetTable("tblorder").GetField("TOTAL");
            Assert.Equal(new int?[] { 18, 2 }, new[] { total.FieldTypeParam1, total.FieldTypeParam2 });
            Assert.Equal("(0)", total.DefaultValue);
            Assert.False(total.IsNullable);

            Database reloaded = Schema.LoadSchemaFromString(Schema.SaveSchemaXmlString(required).TrimStart('\uFEFF'));
            Assert.Equal(required, reloaded);

            reloaded.GetTable("tblLine").GetField("Note").FieldTypeParam1 = 200;
            Assert.NotEqual(required, reloaded);
        }

        [Fact]
        public void UpgradeScriptsAlterAddAndCreate()
        {
            var changeLog = new List<string>();
            List<string> scripts = Schema.GenerateUpgradeScripts(Schema.LoadSchemaFromString(Current), Schema.LoadSchemaFromString(Required), changeLog);

            Assert.Equal(new[]
            {
                "ALTER TABLE [tblOrder] ALTER COLUMN [Code] [NVARCHAR](100) NULL;",
                "ALTER TABLE [tblOrder] ADD [Total] [DECIMAL](18,2) NOT NULL DEFAULT ((0));",
                "CREATE UNIQUE INDEX [IX_Code] ON [tblOrder] ([Code] ASC) ON [PRIMARY];",
                "CREATE TABLE [tblLine] ([Note] [NVARCHAR](MAX) NULL);",
            }, scripts);
            Assert.Equal(new[] { "TBLORDER.CODE", "TBLORDER.TOTAL", "TBLLINE" }, changeLog);
            Assert.Empty(Schema.GenerateUpgradeScripts(Schema.LoadSchemaFromString(Required), Schema.LoadSchemaFromString(Required)));
        }

        [Fact]
        public void SmsOrdersSchemasUpgradeADatabaseThatLacksTheirTablesAndColumns()
        {
            Database sms = Schema.LoadSchemaFromString(Valtatia.SMSOrders.DatabaseSchemaSource.GetSmsDatabaseSchemaXml());
            Database pcs = Schema.LoadSchemaFromString(Valtatia.SMSOrders.DatabaseSchemaSource.GetPcsDatabaseSchemaXml());
            Assert.True(sms.GetTable("Orders").GetField("OrderID").IsIdentity);
            Assert.Equal(25, pcs.GetTable("Product").GetField("fldProductCode").FieldTypeParam1);

            Database current = Schema.LoadSchemaFromString(Valtatia.SMSOrders.DatabaseSchemaSource.GetSmsDatabaseSchemaXml());
            current.Tables.Remove(current.GetTable("OrdersDelivery"));
            current.GetTable("OrdersDetails").Columns.Remove(current.GetTable("OrdersDetails").GetField("ExternalOrderLineID"));
            List<string> scripts = Schema.GenerateUpgradeScripts(current, sms);

            Assert.Equal(2, scripts.Count);
            Assert.Contains("ALTER TABLE [OrdersDetails] ADD [ExternalOrderLineID] [VARCHAR](MAX) NULL;", scripts);
            Assert.StartsWith("CREATE TABLE [OrdersDelivery] ([OrderID] [INT] NOT NULL, [OnlineOrderID] [BIGINT] NULL,", scripts.Single(s => s.StartsWith("CREATE")));
            Assert.Empty(Schema.GenerateUpgradeScripts(pcs, Schema.LoadSchemaFromString(Valtatia.SMSOrders.DatabaseSchemaSource.GetPcsDatabaseSchemaXml())));
        }

        [Fact]
        public void IdentityChangeRecreatesTableAndCopiesData()
        {
            Database required = Schema.LoadSchemaFromString(Current);
            required.GetTable("tblOrder").GetField("ID").IsIdentity = false;

            List<string> scripts = Schema.GenerateUpgradeScripts(Schema.LoadSchemaFromString(Current), required);

            string script = Assert.Single(scripts);
            Assert.Contains("SELECT CAST([ID] AS [INT]), CAST([Code] AS [NVARCHAR](50)), CAST([Ref] AS [UNIQUEIDENTIFIER]) FROM [tblOrder]", script);
            Assert.Contains("DROP TABLE [tblOrder];", script);
            Assert.DoesNotContain("IDENTITY_INSERT", script);
        }

        [Fact]
        public void RecreatedTableGetsItsForeignKeysBack()
        {
            const string Lines = @"<Database><Tables>
  <Table name=""tblOrder""><Columns><Column name=""ID"" type=""int"" nullable=""False"" identity=""True"" /></Columns><PrimaryKeys><Key>ID</Key></PrimaryKeys></Table>
  <Table name=""tblLine""><Columns><Column name=""ID"" type=""int"" nullable=""False"" identity=""False"" /><Column name=""OrderID"" type=""int"" nullable=""False"" identity=""False"" /></Columns>
    <ForeignKeys><ForeignKey name=""FK_Line_Order"" referenced=""tblOrder""><Reference child=""OrderID"" referenced=""ID"" /></ForeignKey></ForeignKeys></Table>
</Tables><Views /></Database>";
            Database required = Schema.LoadSchemaFromString(Lines);
            required.GetTable("tblLine").GetField("ID").IsIdentity = true;

            string script = string.Join("\n", Schema.GenerateUpgradeScripts(Schema.LoadSchemaFromString(Lines), required));

            Assert.Contains("DROP TABLE [tblLine];", script);
            Assert.Contains("ALTER TABLE [tblLine] ADD CONSTRAINT [FK_Line_Order] FOREIGN KEY ([OrderID]) REFERENCES [tblOrder] ([ID])", script);
        }

        [Fact]
        public void DataCopyBetweenIncompatibleTypesThrows()
        {
            Table source = Schema.LoadSchemaFromString(Current).GetTable("tblOrder");
            Table dest = source.Clone();
            dest.GetField("Ref").FieldType = "int";

            Exception ex = Assert.Throws<Exception>(() => Sql.GenerateTableDataCopy(source, dest, false));
            Assert.Contains("tblOrder.Ref", ex.Message);
        }
    }
}
