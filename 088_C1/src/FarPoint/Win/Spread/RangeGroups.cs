using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Model
{
    public enum GroupState { Expanded, Collapsed }

    /// <summary>One group of rows (or columns): from Start to End, at Level (1 for the outermost).</summary>
    public class RangeGroupInfo
    {
        internal RangeGroupInfo(int start, int end, int level, GroupState state)
        {
            Start = start;
            End = end;
            Level = level;
            State = state;
        }

        public int Start { get; }

        public int End { get; }

        public int Length => End - Start + 1;

        public int Level { get; }

        public GroupState State { get; }
    }

    /// <summary>A sheet whose rows and columns are grouped in levels.</summary>
    public interface IRangeGroupSupport
    {
        int GetRangeGroupLevels(bool rows);

        /// <summary>The groups of the level (1 for the outermost), or null when it has none.</summary>
        RangeGroupInfo[] GetRangeGroupInfo(int level, bool rows);
    }
}

namespace FarPoint.Win.Spread
{
    /// <summary>The sheet's row and column groups are the worksheet's outlines.</summary>
    public partial class SheetView : IRangeGroupSupport
    {
        private Outline GetOutline(bool rows)
        {
            LayoutManager layout = ((Worksheet)AsWorksheet())._layoutManager;
            return rows ? layout?._rowOutline : layout?._columnOutline;
        }

        /// <summary>Groups the rows (or columns) from the index on, one level deeper.</summary>
        public void AddRangeGroup(int index, int count, bool rows)
        {
            IRange range = rows ? AsWorksheet().Cells[index, 0, index + count - 1, 0] : AsWorksheet().Cells[0, index, 0, index + count - 1];
            (rows ? range.EntireRow : range.EntireColumn).Group();
        }

        /// <summary>Shows (expand) or hides the rows (or columns) of the group of the level (1 for the outermost) that holds the index.</summary>
        public void ExpandRangeGroup(int level, int index, bool rows, bool expand)
        {
            foreach (RangeGroupInfo group in GetRangeGroupInfo(level, rows) ?? new RangeGroupInfo[0])
                if (group.Start <= index && index <= group.End)
                {
                    IRange range = rows ? AsWorksheet().Cells[group.Start, 0, group.End, 0] : AsWorksheet().Cells[0, group.Start, 0, group.End];
                    (rows ? range.EntireRow : range.EntireColumn).Hidden = !expand;
                }
        }

        public int GetRangeGroupLevels(bool rows) => GetOutline(rows)?.MaxOutlineLevel ?? 0;

        public RangeGroupInfo[] GetRangeGroupInfo(int level, bool rows)
        {
            var groups = new List<RangeGroupInfo>();
            GetOutline(rows)?.DumpGroups(level, false, (start, end, groupLevel, collapsed) => groups.Add(new RangeGroupInfo(start, end, groupLevel, collapsed ? GroupState.Collapsed : GroupState.Expanded)));
            return groups.Count == 0 ? null : groups.ToArray();
        }
    }
}
