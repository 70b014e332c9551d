using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Contains the positional settings of a floating table.
    /// </summary>
    /// <seealso cref="Table.Position" />
    public class TablePosition : FormattingBag
    {
        //Contains the positional settings of a floating table
        internal TablePosition(IFormattingSource2 parent, string rootKey, TableFormat tableFormat) : base(parent, rootKey)
        {
            // Kept so the horizontal position settings, created lazily later, can be tied to the
            // owning table format.
            this.parentTableFormat = tableFormat;
        }

        /// <summary>
        /// Specifies the positional settings for a floating table. If this property is True,
        /// then the table can be rendered as an overlapping element with another table containing this same
        /// attribute value if the tables would otherwise overlap when displayed.
        /// If this property is False, then this table shall never overlap another table (regardless
        /// of the value of their allowOverlap attributes).
        /// </summary>
        /// <seealso cref="Table.Position" />
        public bool AllowOverlap
        {
            // With no stored value, overlap is allowed by default.
            get => this.GetPropertyFormatting<bool>(true);
            set => this.SetPropertyFormatting(value);
        }

        /// <summary>
        /// Contains distance settings for floating tables.
        /// </summary>
        [ApiMember]
        public CellPadding Distance
        {
            get
            {
                // Created on first access and cached, so every read returns the same instance;
                // once created, HasDirectCellPadding reports true.
                if (distance == null)
                {
                    distance = new CellPadding(this.Store, this.RootKey);
                }
                return distance;
            }
        }

        /// <summary>
        /// Contains settings used to calculate the horizontal position of a floating table.
        ///
        /// </summary>
        [ApiMember]
        public TableHorizontalPosition Horizontal
        {
            get
            {
                if (horizontalPosition == null)
                {
                    // Only the horizontal settings receive the table format; the distance and
                    // vertical settings are built from the store and root key alone.
                    horizontalPosition = new TableHorizontalPosition (this.Store, this.RootKey, this.parentTableFormat);
                }
                return horizontalPosition;
            }
        }

        /// <summary>
        /// Contains settings used to calculate the vertical position of a floating table.
        /// </summary>
        [ApiMember]
        public TableVerticalPosition Vertical
        {
            get
            {
                if (verticalPosition == null)
                {
                    verticalPosition = new TableVerticalPosition(this.Store, this.RootKey);
                }
                return verticalPosition;
            }
        }

        /// <summary>
        /// Formatting is copied into the new parent, not into this instance, so the returned
        /// sibling reads the copied values through that parent.
        /// </summary>
        internal TablePosition CreateSibling(IFormattingSource2 parent, string rootKey, TableFormat tableFormat)
        {
            var ret = new TablePosition(parent, rootKey, tableFormat);
            this.CopyFormattingsTo(parent);
            return ret;
        }

        internal bool HasDirectAllowOverlap => this.HasDirectPropertyFormatting("HasDirectAllowOverlap");

        CellPadding distance;
        TableHorizontalPosition horizontalPosition;
        TableVerticalPosition verticalPosition;
        private readonly TableFormat parentTableFormat;
        /// <summary>
        /// A cached settings object counts as direct formatting even if nothing was ever set on it.
        /// </summary>
        internal bool HasDirectCellPadding => this.distance != null || this.HasDirectFormatting(RootKey, "CellPadding");
        internal bool HasDirectHorizontalPosition => this.horizontalPosition != null || this.HasDirectFormatting(RootKey, "TableHorizontalPosition");
        internal bool HasDirectVerticalPosition => this.verticalPosition != null || this.HasDirectFormatting(RootKey, "TableVerticalPosition");

        /// <summary>
        /// Hides the base member and reads the overlap flag under its own key, defaulting to true.
        /// </summary>
        internal bool DirectAllowOverlap => this.GetDirectPropertyFormatting<bool>(true, "DirectAllowOverlap");
    }
}
