using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        private SparklineContainer sparklineContainer;

        /// <summary>The sheet's sparklines, held by its worksheet (SheetView.AsWorksheet()); the grid does not paint them.</summary>
        public SparklineContainer SparklineContainer => sparklineContainer ?? (sparklineContainer = new SparklineContainer(this));
    }

    /// <summary>Finds the sparklines of a sheet in its worksheet.</summary>
    public class SparklineContainer
    {
        private readonly SheetView sheet;

        internal SparklineContainer(SheetView sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>The sparkline at the cell and its group; false (both null) where the cell has none.</summary>
        public bool GetSparkline(int row, int column, out ISparklineGroup group, out ISparkline sparkline)
        {
            var worksheet = (Worksheet)sheet.AsWorksheet();
            var groups = worksheet.Sparklines._sparklineGroups;
            for (int index = 0; index < groups._size; index++)
            {
                SparklineGroup sparklineGroup = groups._innerArray[index];
                for (int item = 0; item < sparklineGroup.Count; item++)
                {
                    Sparkline line = sparklineGroup[item];
                    if (line.Row == row && line.Column == column)
                    {
                        group = sparklineGroup;
                        sparkline = line;
                        return true;
                    }
                }
            }
            group = null;
            sparkline = null;
            return false;
        }
    }
}
