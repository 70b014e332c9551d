namespace Infragistics.Documents.Excel
{
    using System;

    /// <summary>
    /// Represents a named style, defined by its styling attributes. Corresponds to the Excel cell styles feature.
    /// </summary>
    public abstract class WorkbookStyle
    {
        #region Constants

        internal const Int32 MaxNameLength = 255;

        #endregion // Constants
    
        #region ChangeInfos

        private const int CellFormatValueChangedID = 0;
        private const int NextID = CellFormatValueChangedID + 1;
        /// <summary>
        /// Indexed by the ID constants, and NextID sizes the array. A new ID must be declared
        /// before NextID and populated in CreateChangeInfos.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        private static ChangeInfo CreateChangeInfo<TValue>(
            string name,
            Func<StyleChangeContext, TValue> getter,
            Action<StyleChangeContext, TValue> setter,
            Action<StyleChangeContext, TValue> setterCore = null,
            bool isUndoable = false,
            bool isTransactional = false,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
        {
            return new ChangeInfo<StyleChangeContext, TValue>(
                name, ExcelChangeAction.WorkbookStyleCellFormat,
                getter, setter, setterCore, isUndoable, permissionsRequired,
                isTransactional);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            var infos = new ChangeInfo[NextID];
            ChangeInfo.PopulateArray(infos, CellFormatValueChangedID,
                CreateChangeInfo<WorkbookStyle>(
                    "CellFormatValueChanged",
                    d => d.Source as WorkbookStyle,
                    null));
            return infos;
        }

        /// <summary>
        /// Context for change notifications raised by a style. Sheet is always null because a style
        /// belongs to the workbook, not to a sheet.
        /// </summary>
        private struct StyleChangeContext : IChangeInfoContext
        {
            private readonly WorkbookStyle _style;

            internal StyleChangeContext(WorkbookStyle style)
            {
                this._style = style;
            }

            public Workbook Workbook
            { get { return _style.Workbook; } }

            public Sheet Sheet
            { get { return null; } }

            public object Source
            { get { return _style; } }
        }

        #endregion // ChangeInfos

        #region Fields

        private bool _isHidden;
        private int _referenceCount;
        private WorksheetCellFormatData _styleFormat;
        private Workbook _workbook;

        #endregion // Fields

        #region Constructor

        // Made internal instead of protected.  Only Workbook styles can have a custom WorkbookStyle.
        internal WorkbookStyle(Workbook workbook, IWorksheetCellFormat styleFormat)
        {
            _workbook = workbook;

            // A WorksheetCellFormatData is used as given, a proxy yields its underlying element,
            // and any other implementation has its settings copied onto the workbook's default
            // element.
            WorksheetCellFormatData fmtData = styleFormat as WorksheetCellFormatData;
            if (fmtData == null)
            {
                WorksheetCellFormatProxy proxy = styleFormat as WorksheetCellFormatProxy;
                if (proxy != null)
                    fmtData = proxy.Element;
                else
                {
                    // We should create a new WorksheetCellFormatData and copy the formatting into it.
                    // Note, we do not add it to the CellFormats collection.  Mainly because we cannot
                    // guarantee that the CellFormat would not be added elsewhere and also
                    // because, if we did, the cell format would not be removed from the cell 
                    // formats collection (which it should be).  Currently when the data is 
                    // saved or copied, we check for the ReferenceCount on the cell format data and 
                    // if its 0, it's ignored.
                    //
                    fmtData = workbook.CellFormats.DefaultElement;
                    fmtData.SetFormatting(styleFormat);
                }
            }

            // The cell format must be a new object, unless the cell format is already
            // belonging to this workbook AND is not attached to anything else.
            // We need to check that it is not attached to something else because we manipulate
            // that the underlying cell format of the style in various ways and this could alter
            // the formatting of another cell irrecoverably.
            //
            if (fmtData.ReferenceCount != 0 || _workbook != fmtData.Workbook)
            {
                fmtData = fmtData.CloneInternal(workbook);
            }

            _styleFormat = fmtData;

            // Set after any clone, so the type lands on the instance the style actually keeps.
            _styleFormat.Type = WorksheetCellFormatType.StyleFormat;

            // Edits made through StyleFormat call back here, so sheet-level border state can be
            // refreshed.
            _styleFormat.ValueChangeCallback = this.OnCellFormatValueChanged;
        }

        #endregion // Constructor

        #region Methods

        #region Internal

        /// <summary>
        /// Must be paired with OnRemovedFromCollection to keep the format's reference count
        /// balanced.
        /// </summary>
        internal void OnAddedToCollection()
        {
            _styleFormat.IncrementReferenceCount();
        }

        /// <summary>
        /// Does nothing if the style has no workbook. Only border changes touch sheets, but every
        /// change made with a workbook ends by raising the change notification.
        /// </summary>
        internal virtual void OnCellFormatValueChanged(
            WorksheetCellFormatOptions associatedStyleOption)
        {
            Workbook workbook = _workbook;
            if (workbook != null)
            {
                if ((associatedStyleOption & WorksheetCellFormatOptions.ApplyBorderFormatting) != 0)
                {
                    // Style (Normal) is what determines the thickness of a row top and bottom.
                    // We don't want to mass-update rows unless we really need to.
                    if (this.IsNormalStyle)
                    {
                        // Thick on either edge makes both flags true; Medium on either edge, with
                        // no Thick, sets only the bottom flag; anything else clears both. For
                        // example, top Medium and bottom Thin give top false, bottom true.
                        bool default_has_thick_top, default_has_thick_bottom;
                        Infragistics.Documents.Excel.BorderThickness topBdrThickness = Utilities.GetThickness(this.StyleFormat.TopBorderStyle);
                        Infragistics.Documents.Excel.BorderThickness bottomBdrThickness = Utilities.GetThickness(this.StyleFormat.BottomBorderStyle);
                        
                        if (topBdrThickness == Infragistics.Documents.Excel.BorderThickness.Thick ||
                            bottomBdrThickness == Infragistics.Documents.Excel.BorderThickness.Thick)
                        {
                            default_has_thick_top = true;
                            default_has_thick_bottom = true;
                        }
                        else if (topBdrThickness == Infragistics.Documents.Excel.BorderThickness.Medium ||
                            bottomBdrThickness == Infragistics.Documents.Excel.BorderThickness.Medium)
                        {
                            default_has_thick_top = false;
                            default_has_thick_bottom = true;
                        }
                        else
                        {
                            default_has_thick_top = false;
                            default_has_thick_bottom = false;
                        }

                        // Set the default row thickness
                        foreach (Worksheet ws in workbook.Worksheets)
                        {
                            ws.DefaultRowHasThickTop = default_has_thick_top;
                            ws.DefaultRowHasThickBottom = default_has_thick_bottom;
                        }
                    }

                    // Mark all rows as updated.
                    // We need to do this to ensure that information cached at the
                    // WorksheetRow level is updated.  The row-level cached values are
                    // updated on a lazy basis.
                    foreach (Worksheet ws in workbook.Worksheets)
                    {
                        // Runs for a border change on any style, not only Normal, so it costs one
                        // pass over every row in every sheet's Rows collection.
                        foreach (var row in ws.Rows)
                        {
                            row.DirtyThicknesses(false, true);
                        }
                    }
                }

                // Raised after the rows are marked, so listeners see row state that has already
                // been invalidated.
                ChangeInfo info = _ChangeInfos[CellFormatValueChangedID];
                info.OnChangeProcessed(new StyleChangeContext(this), this, this);
            }
        }

        /// <summary>
        /// Counts child formats attached to this style. ShouldSaveIn2003 and ShouldSaveIn2007
        /// depend on it, so a style with no attached formats is not saved by default.
        /// </summary>
        internal void OnChildFormatAttached()
        {
            _referenceCount++;
        }

        internal void OnChildFormatDetached()
        {
            _referenceCount--;
        }

        internal void OnRemovedFromCollection()
        {
            _styleFormat.DecrementReferenceCount();
        }


        public abstract void Reset();

        #endregion // Internal
        #endregion // Methods

        #region Properties

        #region Public

        /// <summary>
        /// Returns a flag indicating whether this is a built in style or a custom one.
        /// </summary>
        public abstract bool IsBuiltIn { get; }

        /// <summary>
        /// Returns or sets a value that represents the name of an object.
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// Returns the formatting associated with the Style.  Style formatting settings can be modified.   
        /// </summary>
        public IWorksheetCellFormat StyleFormat { get { return this.StyleFormatInternal; } }

        #endregion // Public

        #region Internal

        internal abstract StyleCategory Category { get; }

        internal virtual bool IsAutomatic
        {
            get { return false; }
        }

        internal abstract bool IsNormalStyle { get; }

        internal bool IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        /// <summary>
        /// A base style is saved only while at least one child format references it.
        /// </summary>
        internal virtual bool ShouldSaveIn2003
        {
            get { return _referenceCount > 0; }
        }

        internal virtual bool ShouldSaveIn2007
        {
            get { return _referenceCount > 0; }
        }

        internal WorksheetCellFormatData StyleFormatInternal
        {
            get { return _styleFormat; }
        }

        internal Workbook Workbook
        {
            get { return _workbook; }
        } 
	    #endregion // Internal

        #endregion // Properties
    }
}
