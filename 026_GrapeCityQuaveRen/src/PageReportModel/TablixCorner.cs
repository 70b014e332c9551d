/*
 * Checks that a tablix corner's grid matches the header layout of its owning tablix, and exposes
 * its rows as components. Validate reads the parent's column and row hierarchies.
 * GetHierarchyLevels and the recursive CollectDistances count the distinct header levels in each,
 * and those counts are compared with the corner's row count and each row's cell count. The cells
 * are then walked in row order against an occupation grid, so that cells hidden under an earlier
 * span are found. Every problem is gathered into one returned array instead of stopping at the
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Schema;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A rectangle that defines the upper left corner of a tablix.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TablixCorner : ReportComponent, IReportComponentContainer, IValidateable
    {
        /// <summary>
        /// Created once in the constructor, passing this corner, and never reassigned.
        /// </summary>
        private readonly TablixItems<TablixCornerRow> _tablixCornerRows;

        /// <summary>
        /// The <see cref="TablixCorner"/> constructor.  Class initialization.
        /// </summary>
        public TablixCorner()
        {
            _tablixCornerRows = new TablixItems<TablixCornerRow>(this);
        }

        /// <summary>
        /// Get a collection of <see cref="TablixCornerRow"/> properties.
        /// </summary>
        public TablixItems<TablixCornerRow> TablixCornerRows
        {
            get { return _tablixCornerRows; }
        }

        /// <summary>
        /// Initiates its validation procedure and returns a validation results
        /// </summary>
        /// <param name="context">Validation context</param>
        /// <returns>Returns an array of <see cref="ValidationEntry"/> containing discovered errors</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            var ret = new ArrayList();

            // Validation assumes the corner's Parent is a Tablix; the explicit cast throws
            // InvalidCastException for any other type.
            var tablix = (Tablix)Parent;
            var columnCellCount = GetHierarchyLevels(tablix.TablixColumnHierarchy.TablixMembers);
            // The level map has one key per distinct header start plus one for the end, so Count -
            // 1 is the number of header levels; e.g. column headers starting at 0 and 0.25in give
            // {0: 0, 1: 0.25in, 2: end}, which requires two corner rows.
            if (TablixCornerRows.Count != columnCellCount.Count - 1)
            {
                string errorString = Resources.InvalidTablixCornerRowsCount;
                ret.Add(new ValidationEntry(Severity.Error, errorString,
                    new InvalidOperationException(errorString), this));
            }

            var rowCellCount = GetHierarchyLevels(tablix.TablixRowHierarchy.TablixMembers);
            // Likewise, every corner row needs one cell per row-header level.
            if (TablixCornerRows.Any(r => r.TablixCornerCell.Count != rowCellCount.Count - 1))
            {
                string errorString = Resources.InvalidTablixCornerCellCount;
                ret.Add(new ValidationEntry(Severity.Error, errorString,
                    new InvalidOperationException(errorString), this));
            }

            int rows = TablixCornerRows.Count;
            // Grid width comes from the first row; rows with fewer cells are handled by the second
            // bound in the inner loop.
            int cols = rows > 0 ? TablixCornerRows[0].TablixCornerCell.Count : 0;
            var occupation = new bool[rows, cols];

            for (int r = 0; r < rows; r++)
            {
                var row = TablixCornerRows[r];
                for (int c = 0; c < cols && c < row.TablixCornerCell.Count; c++)
                {
                    var cell = row.TablixCornerCell[c];
                    // A cell covered by an earlier span must be empty, so any content in it is an
                    // error.
                    if (occupation[r, c])
                    {
                        if (cell.CellContents != null)
                        {
                            string errorString = Resources.InvalidTablixCornerCellCoveredBySpan;
                            ret.Add(new ValidationEntry(Severity.Error, errorString,
                                new InvalidOperationException(errorString), cell));
                        }
                    }
                    else if (cell.CellContents != null)
                    {
                        // Populate occupation array for subsequent entries
                        for (int rowspan = 1; rowspan < cell.CellContents.RowSpan && r + rowspan < rows; rowspan++) occupation[r + rowspan, c] = true;
                        // Together with the loop above, this marks the cells below in column c and
                        // to the right in row r, clipped to the grid; e.g. RowSpan 2, ColSpan 3 at
                        // (0,0) marks (1,0), (0,1) and (0,2).
                        for (int colspan = 1; colspan < cell.CellContents.ColSpan && c + colspan < cols; colspan++) occupation[r, c + colspan] = true;

                        // Page breaks inside corner contents only raise a warning, not an error.
                        if (ReportValidationHelpers.HasPageBreakInDataRegion(cell.CellContents))
                        {
                            string errorString = Resources.InvalidTablixPageBreaksIgnored;
                            ret.Add(new ValidationEntry(Severity.Warning, errorString, cell));
                        }
                    }
                }
            }

            return (ValidationEntry[])ret.ToArray(typeof(ValidationEntry));
        }

        private static Dictionary<int, Length> GetHierarchyLevels(IEnumerable<TablixMember> members)
        {
            // Tracks the furthest header edge over all top-level members; it stays zero when no
            // member has a header.
            var end = Length.Zero;
            var levels = new HashSet<Length>();

            foreach (var member in members)
            {
                var head = CollectDistances(member, Length.Zero, levels);
                if (head > end)
                {
                    end = head;
                }
            }

            // Sorted offsets are numbered from 0 and the end offset is appended at key Count, so
            // the keys run 0..n without gaps.
            var result = levels.OrderBy(d => d).Select((d, i) => new { Distance = d, Index = i }).ToDictionary(a => a.Index, a => a.Distance);
            result.Add(result.Count, end);

            return result;
        }

        private static Length CollectDistances(TablixMember member, Length start, HashSet<Length> distances)
        {
            var headerWidth = member.TablixHeader != null ? member.TablixHeader.Size : Length.Zero;
            // An offset within 5 twips of one already recorded counts as the same level, so small
            // rounding differences in header sizes add no level; the first offset recorded is the
            // one kept.
            const float tolerance = 5.0f;
            bool Predicate(Length d) => Math.Abs(d.ToTwips() - start.ToTwips()) < tolerance;

            if (member.TablixHeader != null && !distances.Any(Predicate)) distances.Add(start);

            // A member without a header has no end of its own; only its descendants can push the
            // end past zero.
            Length end = member.TablixHeader != null ? start + member.TablixHeader.Size : Length.Zero;

            foreach (var tablixMember in member.TablixMembers)
            {
                // Children start after this member's header, or at the same offset when it has
                // none.
                var tablixEnd = CollectDistances(tablixMember, start + headerWidth, distances);
                if (tablixEnd > end)
                {
                    end = tablixEnd;
                }
            }
            return end;
        }
        /// <summary>
        /// Get a collection of all report items contained by the corner.
        /// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                // The collection is built from the corner rows themselves, not from the report
                // items inside their cells.
                IReportComponent[] a = TablixCornerRows.ToArray();
                var ret = new ReportComponentCollection(a);
                return ret;
            }
        }
    }
}
