using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using FarPoint.Win.Spread;
using Ns.Utility.Provider.Common;
using Xunit;

namespace Ns.Tests
{
    public class DbCommonTests
    {
        private static DataTable Codes(params string[] codes)
        {
            var table = new DataTable();
            table.Columns.Add("CODE");
            foreach (string code in codes)
                table.Rows.Add(code);
            return table;
        }

        [Fact]
        public void DuplicateChecksAllowNewCodesAndAnImportedRowItself()
        {
            Assert.True(DBCommon.CheckDuplication(Codes("01", "02"), "CODE", "03"));
            Assert.False(DBCommon.CheckDuplication(Codes("01", "02"), "CODE", "02"));
            Assert.False(DBCommon.CheckDuplication(Codes("01"), "NAME", "03"));
            // an imported table holds the row being checked once: only a second one is a duplicate
            Assert.True(DBCommon.CheckDuplicationImportData(Codes("01", "02"), "CODE", "02"));
            Assert.False(DBCommon.CheckDuplicationImportData(Codes("02", "01", "02"), "CODE", "02"));
        }

        [Fact]
        public void GridColumnsAreFoundByHeaderTextOrTag()
        {
            var sheet = new SheetView { ColumnCount = 3 };
            sheet.Columns[0].Label = "事業所名";
            sheet.Columns[2].Tag = "事業所SEQ";
            Assert.Equal(0, DBCommon.GetTargetIndexFromColumnName(sheet, "事業所名"));
            Assert.Equal(2, DBCommon.GetTargetIndexFromColumnName(sheet, "事業所SEQ"));
            Assert.Equal(-1, DBCommon.GetTargetIndexFromColumnName(sheet, "住所"));
        }

        [Fact]
        public async Task QueriesNeedAnOpenConnection()
        {
            var db = new DBCommon();
            await Assert.ThrowsAsync<ArgumentNullException>(() => db.GetDataAsync("SELECT 1", new Dictionary<string, object>()));
        }

        [Fact]
        public void FirstEntryOfAnEmptyGridIsNoDuplicate()
        {
            Assert.True(DBCommon.CheckDuplication(Codes(), "CODE", "01"));
        }
    }
}
