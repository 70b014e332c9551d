/*
 * Base for chart sub-objects. Each one keeps an owner reference and finds its chart, sheet,
 * worksheet and workbook by walking up through that owner. Property setters in derived classes go
 * through SetProperty, which checks that the workbook supports charts, runs an optional validator,
 * and hands the change to the ChangeInfo that the derived class returns from GetChangeInfo for the
 * property id. It then stores the value and raises OnPropertyChanged up to the owning chart. The
 * explicit IChartObject members forward to internal virtual Impl methods whose default bodies do
 * nothing or return false or null, so subclasses override only what they need.
 */
using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsb;
using Infragistics.Documents.Excel.Charts.Serialization;
using Infragistics.Documents.Shared.Style;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// ChartObject class that act as a base for all chart sub-objects such as axes, series, display options, etc.
    /// </summary>
    public abstract class ChartObject : IChartObject, ISheetProvider, IWorkbookProvider, IChangeInfoContext
    {
        #region Private Members

        /// <summary>
        /// May be null; every accessor below checks for that, and Initialize can replace it after
        /// construction.
        /// </summary>
        private IChartObject _owner;

        #endregion Private Members

        internal ChartObject(IChartObject owner)
        {
            _owner = owner;
        }

        #region Public Properties

        /// <summary>
        /// Gets the owning Chart object that have this object as a property
        /// </summary>
        /// <value>The parent WorksheetChart object.</value>
        /// <remarks>
        /// <p class="body">
        /// The <b>Chart</b> property returns the <b>WorksheetChart</b> object that has this object as a property.
        /// </p>
        /// </remarks>
        public WorksheetChart Chart
        {
            get 
            {
                // A detached object reports no chart instead of throwing, so Sheet, Worksheet,
                // Workbook and IsInitializing all treat it as unattached.
                if (_owner == null)
                    return null;

                return _owner.Chart; 
            }
        }

        /// <summary>
        /// Gets the chart object that owns this object.
        /// </summary>
        /// <value>The owning ChartObject, or null if the owner is not a ChartObject.</value>
        public ChartObject Owner
        {
            get { return _owner as ChartObject; }
        }

        /// <summary>
        /// Gets the <see cref="Sheet"/> object located in the worksheet or chartsheet.
        /// </summary>
        public Sheet Sheet
        {
            get
            {
                // A null chart yields a null sheet, which in turn makes Workbook null.
                WorksheetChart chart = ((IChartObject)this).Chart;
                if (chart == null)
                    return null;

                return chart.Sheet;
            }
        }

        /// <summary>
        /// Gets the <see cref="Workbook"/> object located in the workbook.
        /// </summary>
        public Workbook Workbook
        {
            get
            {
                // The chain is owner, chart, sheet, workbook, and a null at any link gives null
                // here.
                return ((ISheetProvider)this).Sheet == null ? null : ((ISheetProvider)this).Sheet.Workbook;
            }
        }
        /// <summary>
        /// Gets the <see cref="Worksheet"/> object located in the chart object.
        /// </summary>
        public Worksheet Worksheet
        {
            get
            {
                WorksheetChart chart = ((IChartObject)this).Chart;
                if (chart == null)
                    return null;

                return chart.Worksheet;
            }
        }

        object IChangeInfoContext.Source
        {
            // Change infos receive this object itself as the source of a change.
            get { return this; }
        }

        #endregion //Public Properties

        #region Internal Properties
        internal bool IsInitializing
        {
            // SetProperty passes this as the last argument of ChangeInfo.UpdateField, so a
            // detached object counts as initializing.
            get { return Chart == null || Chart.IsInitializing; }
        }
        internal IChartObject OwnerResolved
        {
            get 
            {
                // OnFontPropertyChanged uses this to decide whom to notify.
                return _owner ?? Chart;
            }
        }
        #endregion //Internal Properties

        #region Private/Internal Methods

        internal void Initialize(IChartObject owner)
        {
            // Lets an object built with one owner, or none, be attached elsewhere after
            // construction.
            _owner = owner;
        }

        internal virtual WorkbookFontProxy CreateFont(Workbook wb)
        {
            // The default supplies no font; subclasses that have one override this.
            return null;
        }

        internal WorkbookFontProxy GetWorkbookFont(Workbook workbook, bool registerPropChange = true)
        {
            // Prefers this object's own workbook and uses the argument only while detached. If
            // both are null, the result is null.
            Workbook chartWorkbook = this.Workbook;
            if (chartWorkbook == null)
            {
                chartWorkbook = workbook;
            }

            WorkbookFontProxy font = null;

            if (chartWorkbook != null)
            {
                // Builds a proxy over new font data that is tied to the workbook's non-shared font
                // collection.
                font = new WorkbookFontProxy(new WorkbookFontData(chartWorkbook), chartWorkbook.NonSharedFonts);
                // ChartTitle passes false for its internal defaults font, so filling in those
                // defaults raises no change notifications.
                if (registerPropChange)
                {
                    font.InitPropChangeCallback(this.OnFontPropertyChanged);
                }
            }

            return font;
        }

        void OnFontPropertyChanged(WorkbookFontProxy.PropertyIds propId)
        {
            // The property id is ignored. Any font change is reported as a change of the resolved
            // owner, which bubbles up to the chart.
            IChartObject owner = this.OwnerResolved;

            if (owner != null)
            {
                owner.OnPropertyChanged();
            }
        }

        internal virtual ChangeInfo GetChangeInfo(int index)
        {
            // Each subclass maps its own ids and forwards smaller ids to its base. For example,
            // ChartTitle handles ids from 15 upward and passes 14 and below down.
            throw new NotImplementedException($"must be overriden by each class that calls {nameof(SetProperty)}");
        }

        internal void SetProperty<TContext, T>(TContext context, int propId, ref T existingValue, T newValue, Action<T> validate = null)
            where TContext : IChangeInfoContext
        {
            // Order matters here. The chart-support check runs first, then the validator, so
            // either can throw before any state changes. UpdateField then sees the old value by
            // reference, the field is assigned, and only then is the chart notified. Callers
            // compare old and new values themselves before calling.
            this.VerifyIsMutable();
            if (validate != null)
                validate(newValue);

            this.GetChangeInfo(propId).UpdateField<TContext,T>(context, ref existingValue, newValue, IsInitializing);
            // The field is set here explicitly, so it ends up holding newValue whatever
            // UpdateField does with the reference.
            existingValue = newValue;

            ((IChartObject)this).OnPropertyChanged();
        }

        internal void SetProperty<T>(int propId, ref T existingValue, T newValue, Action<T> validate = null)
        {
            // Uses this object as the change context.
            this.SetProperty(this, propId, ref existingValue, newValue, validate);
        }

        internal void SetEnumProperty<T>(int propId, ref T existingValue, T newValue) where T : struct
        {
            this.SetEnumProperty(this, propId, ref existingValue, newValue);
        }

        internal void SetEnumProperty<TContext, T>(TContext context, int propId, ref T existingValue, T newValue)
            where TContext : IChangeInfoContext
            where T : struct
        {
            // The validator rejects values that Utilities.VerifyEnumValue does not accept before
            // anything is stored.
            SetProperty(context, propId, ref existingValue, newValue, (v) =>
            {
                Utilities.VerifyEnumValue(v);
            });
        }

        internal void VerifyIsMutable()
        {
            // Does nothing while detached. Otherwise Workbook.VerifyChartSupport decides whether
            // changes are allowed.
            var workbook = this.Workbook;
            if (workbook != null)
                workbook.VerifyChartSupport();
        }

        internal object OnTransactionalChangeBegin(ExcelChangeAction changeType)
        {
            var workbook = this.Workbook;
            // Begins a transaction only for a workbook with an owner. Otherwise it returns null,
            // which OnTransactionalChangeEnd treats as nothing to end, so the returned value must
            // be passed back unchanged.
            if (workbook != null && workbook.HasOwner)
            {
                return workbook.OnTransactionalChangeBegin(this.Sheet, changeType, null);
            }
            return null;
        }

        internal void OnTransactionalChangeEnd(object beginReturnValue)
        {
            if (beginReturnValue != null)
            {
                var workbook = this.Workbook;
                if (workbook != null)
                {
                    workbook.OnTransactionalChangeEnd(beginReturnValue);
                }
            }
        }

        internal void VerifyChartTypeIsModifiable()
        {
            WorksheetChart chart = this.Chart;
            // Checks only when attached, passing the sheet and the chart's current type to
            // WorksheetChart.VerifyChartType.
            if (chart != null)
                WorksheetChart.VerifyChartType(this.Sheet, chart.ChartType);
        }

        internal static void VerifyOwner(IChartObject thatOne, IChartObject thisOne)
        {
            // Throws only when both objects and both of their charts are non-null and the charts
            // differ. An object with no chart passes against any other object.
            if (thisOne == null || thatOne == null)
                return;

            if (thatOne.Chart != null && thisOne.Chart != null && thisOne.Chart != thatOne.Chart)
            {
                throw new ArgumentException(Infragistics.Documents.Excel.Utilities.GetString("LE_ChartObject_DifferentChart"));
            }
        }
        #endregion //Private/Internal Methods

        #region IChartObject Implementation
        bool IChartObject.IsReferencingAnythingInRegion(Worksheet ws, WorksheetRegionAddress region)
        {
            // This and the other explicit interface members forward to the virtual Impl methods
            // below.
            return this.IsReferencingAnythingInRegionImpl(ws, region);
        }

        internal virtual bool IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
        {
            return false;
        }

        void IChartObject.IterateFormulas(Action<Sheet,Formula> callback)
        {
            this.IterateFormulasImpl(callback);
        }

        internal virtual void IterateFormulasImpl(Action<Sheet,Formula> callback)
        {
        }

        void IChartObject.OnPropertyChanged()
        {
            // Bubbles the notification to the chart's own handler. A detached object drops it.
            WorksheetChart chart = this.Chart;
            if (chart != null)
                ((IChartObject)chart).OnPropertyChanged();
        }

        void IChartObject.OnShiftRegion(Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            // The default implementation does no shifting. UndoShiftImpl returns null, and the
            // formula hooks do nothing unless overridden.
            this.OnShiftRegionImpl(callback, shiftOperation, operationOverride);
        }

        internal virtual void OnShiftRegionImpl(Action<IChartObject, object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
        }

        object IChartObject.UndoShift(object context)
        {
            return this.UndoShiftImpl(context);
        }

        internal virtual object UndoShiftImpl(object context)
        {
            return null;
        }

        void IChartObject.VerifyFormulas(Worksheet removedWorksheet)
        {
            this.VerifyFormulasImpl(removedWorksheet);
        }

        internal virtual void VerifyFormulasImpl(Worksheet removedWorksheet)
        {
        }
        #endregion //IChartObject Implementation
    }
}
