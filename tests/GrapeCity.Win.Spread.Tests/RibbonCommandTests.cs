using System;
using System.Reflection;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.WinForms.Ribbon;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>
    /// The ribbon's commands on the grid. The ribbon's constructor cannot run under Mono (see RibbonTests), so the
    /// bar is made without it and attached to the grid by its field; the commands read nothing else of the bar.
    /// </summary>
    public class RibbonCommandTests
    {
        private static RibbonBar Attach(RalraNo spread)
        {
            var bar = (RibbonBar)FormatterServices.GetUninitializedObject(typeof(RibbonBar));
            GC.SuppressFinalize(bar);
            typeof(RibbonBar).GetField("spreadControl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bar, spread);
            return bar;
        }

        private static object Run(RibbonBar bar, string method, Type[] types, params object[] args)
        {
            return typeof(RibbonBar).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, types, null).Invoke(bar, args);
        }

        // a cell type chosen for a block of cells with the legacy cell type editing on
        [Fact]
        public void CellTypeIsAppliedToTheSelectedBlock()
        {
            using (var spread = new RalraNo(LegacyBehaviors.GCEditCellType))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.AddSelection(1, 1, 2, 2);
                var cellType = new TextCellType();
                Run(Attach(spread), "ApplyCellType", new[] { typeof(SheetView), typeof(ICellType), typeof(bool) }, sheet, cellType, false);
                Assert.Same(cellType, sheet.Cells[2, 2].CellType);
            }
        }

        // Increase Font Size with the legacy style behaviour, only an active cell and no selected block
        [Fact]
        public void FontSizeGrowsForTheActiveCellWithoutSelection()
        {
            using (var spread = new RalraNo(LegacyBehaviors.Style))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.SetActiveCell(1, 1);
                float before = sheet.Cells[1, 1].Font.SizeInPoints;
                Run(Attach(spread), "ChangeFontSize", new[] { typeof(BuiltInCommands), typeof(object) }, BuiltInCommands.IncreaseFontSize, null);
                Assert.Equal(before + 1, sheet.Cells[1, 1].Font.SizeInPoints);
            }
        }
    }
}
