using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies the formatting and layout characteristics of a table cell (<see cref="Cell.Format"/>).
    /// </summary>
    public class CellFormat : FormattingBag
    {
        /// <summary>
        /// The cell's TableFormatBase is created on demand and holds only the Shading and Padding
        /// exposed here.
        /// </summary>
        PreferredWidth _preferredWidth = null;
        CellBorderCollection _borders = null;
        TableFormatBase _tableFormat = null;
        CellFormatFlags _textFlowDirectionVerInRL;
        AdjustValueCollection _leftMarkState;
        AdjustValueCollection _rightMarkState;
        AdjustValueCollection _topMarkState;
        AdjustValueCollection _bottomMarkState;

        internal CellFormat(IFormattingSource2 doc, string parentKey) : base(doc, parentKey) { }

        /// <summary>
        /// Gets the borders of the cell.<br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        [ApiMember]
        public CellBorderCollection Borders =>
            _borders ?? (_borders = new CellBorderCollection(Store, ConcateKeys(ParentKey, BaseKey)));

        /// <summary>
        /// Specifies whether text within the cell is to be fit to the width of the cell, specifying whether additional space is added to
        /// the edges of the cell.<br/>
        /// Inheritable property.
        /// </summary>
        public bool FitText
        {
            get { return GetPropertyFormatting<bool>(false, nameof(FitText)); }
            set { SetPropertyFormatting(value, nameof(FitText)); }
        }

        /// <summary>
        /// Gets or sets whether the cell is merged horizontally with adjacent cells.<br/>
        /// Inheritable property.
        /// </summary>
        public CellMerge HorizontalMerge
        {
            get { return GetPropertyFormatting<CellMerge>(CellMerge.None, nameof(HorizontalMerge)); }
            set { SetPropertyFormatting(value, nameof(HorizontalMerge)); }
        }

        /// <summary>
        /// Gets the inner cell margins.
        /// <br/>
        /// Inheritable property (inherited from the <see cref="TableStyle.Conditionals"/> with <see cref="TableStyleOverride.WholeTable"/> value).
        /// </summary>
        [ApiMember]
        public CellPadding Padding => TableFormat.Padding;

        /// <summary>
        /// Gets the preferred width for this cell.
        /// </summary>
        [ApiMember]
        public PreferredWidth PreferredWidth => _preferredWidth ?? (_preferredWidth = new PreferredWidth(Store, RootKey));

        /// <summary>
        /// Gets or sets how the text in a cell or a row of cell flows within the cell or row, horizontally and vertically.<br/>
        /// Inheritable property.
        /// </summary>
        public TextFlowDirection TextFlowDirection
        {
            get { return GetPropertyFormatting<TextFlowDirection>(TextFlowDirection.LefToRightTopToBottom, nameof(TextFlowDirection)); }
            set
            {
                SetPropertyFormatting(value, nameof(TextFlowDirection));
            }
        }

        /// <summary>
        /// Gets the shading applied to the cell.<br/>
        /// Inheritable property
        /// </summary>
        [ApiMember]
        public Shading Shading => TableFormat.Shading;

        /// <summary>
        /// Gets or sets how the cell’s text shall be aligned vertically.
        /// Inheritable property.
        /// </summary>
        public CellVerticalAlignment VerticalAlignment
        {
            get { return GetPropertyFormatting<CellVerticalAlignment>(CellVerticalAlignment.Top, nameof(VerticalAlignment)); }
            set { SetPropertyFormatting(value, nameof(VerticalAlignment)); }
        }

        /// <summary>
        /// Gets or sets a value that indicates how this cell is merged vertically with adjacent cells in the same column.<br/>
        /// Inheritable property.
        /// </summary>
        public CellMerge VerticalMerge
        {
            get { return GetPropertyFormatting<CellMerge>(CellMerge.None, nameof(VerticalMerge)); }
            set { SetPropertyFormatting(value, nameof(VerticalMerge)); }
        }

        /// <summary>
        /// Gets or sets a value that specifies whether text beyond the cell margins can wrap across multiple lines (default)
        /// or if it should be clipped by the cell size.<br/>
        /// Inheritable property.
        /// </summary>
        public bool WordWrap
        {
            get { return GetPropertyFormatting<bool>(true, nameof(WordWrap)); }
            set { SetPropertyFormatting(value, nameof(WordWrap)); }
        }

        /// <summary>
        /// Gets the number of grid column this cell spans.
        /// </summary>
        [Navigation]
        public uint GridSpan
        {
            // Fallback is 1, meaning one grid column when no span is stored.
            get { return GetPropertyFormatting<uint>(1, nameof(GridSpan)); }
            set { SetPropertyFormatting(value, nameof(GridSpan)); }
        }

        /// <summary>
        /// Removes all direct formatting.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
            // Shading and padding sit outside this bag's own keys, so they must be removed
            // separately or they survive the clear.
            if (HasShadingOrPadding)// 只同步继承的属性
            {
                TableFormat.Padding.ClearFormatting();
                TableFormat.RemoveDirectFormatting("Shading");
            }
            // Flags are held in a plain field, not in the store, so ClearFormatting has to reset
            // them itself.
            FormatFlags = default(CellFormatFlags);
        }

        /// <summary>
        /// Returns a new CellFormat under pKey in doc, copying this bag's formatting and, when
        /// used, its shading and padding into doc.
        /// </summary>
        internal CellFormat CreateCopy(IFormattingSource2 doc, string pKey)
        {
            CellFormat clone = new CellFormat(doc, pKey);
            CopyFormattingsTo(doc);
            if (HasShadingOrPadding)
            {
                TableFormat.Shading.CopyFormattingsTo(doc);
                TableFormat.Padding.CopyFormattingsTo(doc);
            }
            return clone;
        }

        internal CellFormatFlags FormatFlags
        {
            get => _textFlowDirectionVerInRL;
            set
            {
                _textFlowDirectionVerInRL = value;
            }
        }

        // 以下与Borders一样
        internal bool HasBorders => _borders != null || HasDirectFormatting(ConcateKeys(ParentKey, BaseKey), BorderCollection.BordersKey);

        // direct formatting
        internal bool HasDirectFitText => HasDirectPropertyFormatting("HasDirectFitText");
        internal bool HasDirectHorizontalMerge => HasDirectPropertyFormatting("HasDirectHorizontalMerge");

        // tableformat属性需要判断
        internal bool HasTablePadding => HasShadingOrPadding && TableFormat.HasDirectPadding;

        internal bool HasPreferredWidth => _preferredWidth != null || HasDirectFormatting(RootKey, "PreferredWidth");
        internal bool HasDirectTextFlowDirection => HasDirectPropertyFormatting("HasDirectTextFlowDirection");

        internal bool HasTableMerge => HasShadingOrPadding && TableFormat.HasDirectShading;
        internal bool HasDirectVerticalAlignment => HasDirectPropertyFormatting("HasDirectVerticalAlignment");
        internal bool HasDirectVerticalMerge => HasDirectPropertyFormatting("HasDirectVerticalMerge");
        internal bool HasDirectWordWrap => HasDirectPropertyFormatting("HasDirectWordWrap");

        /// <summary>
        /// True once the table-format bag object exists, even if empty, or when stored shading or
        /// padding entries are found.
        /// </summary>
        internal bool HasShadingOrPadding => _tableFormat != null || 
            HasDirectFormatting(ConcateKeys(ParentKey, TableFormatBase.TableFormatKey), "Shading") || 
            HasDirectFormatting(ConcateKeys(ParentKey, TableFormatBase.TableFormatKey), "Padding");
        internal bool HasDirectGridSpan => HasDirectPropertyFormatting("HasDirectGridSpan");

        internal bool DirectFitText => GetDirectPropertyFormatting<bool>(false, nameof(DirectFitText));
        internal CellMerge DirectHorizontalMerge => GetDirectPropertyFormatting<CellMerge>(CellMerge.None, nameof(DirectHorizontalMerge));
        internal TextFlowDirection DirectTextFlowDirection => GetDirectPropertyFormatting<TextFlowDirection>(TextFlowDirection.LefToRightTopToBottom, nameof(DirectTextFlowDirection));
        internal CellVerticalAlignment DirectVerticalAlignment => GetDirectPropertyFormatting<CellVerticalAlignment>(CellVerticalAlignment.Top, nameof(DirectVerticalAlignment));
        internal CellMerge DirectVerticalMerge => GetDirectPropertyFormatting<CellMerge>(CellMerge.None, nameof(DirectVerticalMerge));
        internal bool DirectWordWrap => GetDirectPropertyFormatting<bool>(true, nameof(DirectWordWrap));
        internal uint DirectGridSpan => GetDirectPropertyFormatting<uint>(1, nameof(DirectGridSpan));

        // Hide Marks
        internal AdjustValueCollection HideMark
        {
            // Reads only this object's own stored value, not inherited ones; null when nothing is
            // set.
            get => GetDirectFormatting<AdjustValueCollection>("HideMark", null);
            set => SetPropertyFormatting(value, "HideMark");
        }

        internal AdjustValueCollection LeftMarkState
        {
            get => _leftMarkState;
            set => _leftMarkState = value;
        }

        internal AdjustValueCollection RightMarkState
        {
            get => _rightMarkState;
            set => _rightMarkState = value;
        }

        internal AdjustValueCollection TopMarkState
        {
            get => _topMarkState;
            set => _topMarkState = value;
        }

        internal AdjustValueCollection BottomMarkState
        {
            get => _bottomMarkState;
            set => _bottomMarkState = value;
        }

        // 未公开为CellFormat中的属性, 原因是混淆用户的行为.
        protected internal TableFormatBase TableFormat =>
            _tableFormat ?? (_tableFormat = new TableFormatBase(Store, ParentKey));
    }
}
