/*
 * Wraps a worksheet region as a calculation reference, so formulas can treat a block of cells as
 * one array value. A nested proxy holds the region, and the name, the row and column containment
 * and intersection checks, and the value all read the region through it. Equality compares the
 * regions, and the hash code is taken from the region once, at construction. A subset is found by
 * shifting relative indexes by the region's top-left corner and asking the worksheet for a cached
 * region.
 */
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel.FormulaUtilities.CalcEngine
{
    internal sealed class RegionCalcReference : RegionCalcReferenceBase
    {
        #region Member Variables

        /// <summary>
        /// Set only in the constructor, from the same region the proxy holds, so it stays in step
        /// with the region-based equality below.
        /// </summary>
        private int cachedHashCode;
        private RegionArrayProxy regionArrayProxy;

        #endregion // Member Variables

        #region Constructor

        public RegionCalcReference(WorksheetRegion region)
        {
            this.regionArrayProxy = new RegionArrayProxy(region);
            this.cachedHashCode = region.GetHashCode();
        }

        #endregion // Constructor

        #region Base class overrides

        public sealed override string ElementName
        {
            get
            {
                return this.regionArrayProxy.Region.ToString(CellReferenceMode.A1, true);
            }
        }

        internal override bool ContainsColumnsOverride(short firstColumn, short lastColumn)
        {
            return this.Region.Address.ContainsColumns(firstColumn, lastColumn);
        }

        internal override bool ContainsRowsOverride(int firstRow, int lastRow)
        {
            return this.Region.Address.ContainsRows(firstRow, lastRow);
        }

        internal override bool IntersectsWithColumnsOverride(short firstColumn, short lastColumn)
        {
            return this.Region.Address.IntersectsWithColumns(firstColumn, lastColumn);
        }

        internal override bool IntersectsWithRowsOverride(int firstRow, int lastRow)
        {
            return this.Region.Address.IntersectsWithRows(firstRow, lastRow);
        }

        protected override bool EqualsReferenceHelper(IExcelCalcReference resolvedReference)
        {
            // Only another RegionCalcReference can match; any other reference type compares
            // unequal.
            RegionCalcReference template = resolvedReference as RegionCalcReference;
            if (template == null)
                return false;

            // Equality is decided by the == operator applied to the two regions.
            return this.Region == template.Region;
        }

        public override int GetHashCode()
        {
            return this.cachedHashCode;
        }

        #endregion // Base class overrides

        #region Internal properties

        protected sealed override ExcelCalcValue ValueInternal
        {
            get
            {
                // Each read builds a new value around the same proxy, so callers see the region as
                // an array.
                return new ExcelCalcValue(this.regionArrayProxy);
            }
        }

        #endregion // Internal properties

        #region Public properties

        public override WorksheetRegion Region
        {
            get { return this.regionArrayProxy.Region; }
        }

        #endregion // Public properties

        #region RegionArrayProxy class

        internal class RegionArrayProxy : RegionArrayProxyBase
        {
            private WorksheetRegion region;

            public RegionArrayProxy(WorksheetRegion region)
            {
                this.region = region;
            }

            public override WorksheetRegion Region
            {
                get { return this.region; }
            }

            /// <summary>
            /// The indexes are relative to this region's top-left cell, so they are shifted into
            /// worksheet coordinates.
            /// </summary>
            internal override ArrayProxy GetSubset(int firstRow, int firstColumn, int lastRow, int lastColumn)
            {
                WorksheetRegionAddress regionAddress = this.Region.Address;
                short firstColumnIndex = regionAddress.FirstColumnIndex;
                int firstRowIndex = regionAddress.FirstRowIndex;

                // For example, a region starting at row 4, column 2 with subset rows 1 to 2 and
                // columns 0 to 1 gives worksheet rows 5 to 6 and columns 2 to 3.
                WorksheetRegion worksheetRegion = this.Region.Worksheet.GetCachedRegion(firstRow + firstRowIndex, firstColumn + firstColumnIndex, lastRow + firstRowIndex, lastColumn + firstColumnIndex);

                RegionArrayProxy regionArrayProxy = new RegionArrayProxy(worksheetRegion);
                return regionArrayProxy;
            }
        }

        #endregion RegionArrayProxy class
    }
}
