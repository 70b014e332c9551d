/*
 * Abstract factory that supplies the Windows spreadsheet's own object types in place of the base
 * Factory's. Some members return concrete Spread types directly (data manager, layout manager,
 * axis and style storage, sort, sub-worksheet and conditional-format rules). Others pass straight
 * through to the base Factory. Several virtual hooks return null here, leaving it to a subclass
 * whether a table, name manager, extend data or style compositors are produced. Where a null hook
 * result is handled, as with GetNameManager, the caller falls back to the base implementation.
 */
using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using Filter = GrapeCity.Spreadsheet.Filter;
using Table = GrapeCity.Spreadsheet.Table;
using GrapeCity.Spreadsheet.Win;

namespace GrapeCity.Spreadsheet.Win
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class SpreadsheetFactoryBridge : Factory
    {
        #region DataManager

        internal override DataManager GetDataManager(Worksheet worksheet)
        {
            return new DataManager(worksheet);
        }

        #endregion

        #region Table

        internal override Table GetTable()
        {
            return base.GetTable();
        }

        /// <summary>
        /// Hook for subclasses; this base builds no table from these arguments and returns null.
        /// </summary>
        internal virtual Table GetTable(string name, int row, int column, int row2, int column2, bool headerVisible, bool totalsRowVisible)
        {
            return null;
        }

        internal override Tables GetTables(Worksheet worksheet)
        {
            return base.GetTables(worksheet);
        }
        #endregion

        #region AutoFilter


        /// <summary>
        /// Dispatches on the owner's runtime type, checking Table first, to the overridable
        /// GetAutoFilterInternal overloads. The range must be a RangeReference, or the cast throws.
        /// Any other owner goes to the base factory.
        /// </summary>
        internal override GrapeCity.Spreadsheet.AutoFilter GetAutoFilter(IAutoFilterOwner container, Reference range, IndexBitmap hiddenBitmap)
        {
            if (container is Table)
            {
                return this.GetAutoFilterInternal((Table)container, (RangeReference)range, hiddenBitmap);
            }

            if (container is Worksheet)
            {
                return this.GetAutoFilterInternal((Worksheet)container, (RangeReference)range, hiddenBitmap);
            }
            return base.GetAutoFilter(container, range, hiddenBitmap);
        }

        internal virtual GrapeCity.Spreadsheet.AutoFilter GetAutoFilterInternal(Worksheet container, RangeReference range, IndexBitmap hiddenBitmap)
        {
            return base.GetAutoFilter(container, (Reference)range, hiddenBitmap);
        }

        internal virtual GrapeCity.Spreadsheet.AutoFilter GetAutoFilterInternal(Table container, RangeReference range, IndexBitmap hiddenBitmap)
        {
            return base.GetAutoFilter(container, (Reference)range, hiddenBitmap);
        }

        #endregion

        #region DataValidation

        internal override DataValidations GetDataValidations(Worksheet worksheet)
        {
            return base.GetDataValidations(worksheet);
        }

        #endregion

        #region Style

        protected internal override Styles GetStyles(Workbook workbook, bool legacyMode)
        {
            return base.GetStyles(workbook, legacyMode);
        }
        #endregion

        #region Names

        /// <summary>
        /// Because this method is sealed, subclasses can change names only through GetNameManager.
        /// A null from that hook means the base Names object is used.
        /// </summary>
        internal sealed override Names GetNames(WorkbookBase workbook)
        {
            return this.GetNameManager(workbook) ?? base.GetNames(workbook);
        }

        internal virtual SpreadNameManager GetNameManager(WorkbookBase workbook)
        {
            return null;
        }

        #endregion

        #region Filter

        /// <summary>
        /// Routes every filter request through the overridable GetSpreadFilter, whose default is
        /// the base behavior.
        /// </summary>
        internal override T GetFilter<T>(IAutoFilter filter)
        {
            return this.GetSpreadFilter<T>(filter);
        }

        internal virtual T GetSpreadFilter<T>(IAutoFilter owner)
            where T : Filter
        {
            return base.GetFilter<T>(owner);
        }
        #endregion

        #region CF Rule

        /// <summary>
        /// Three rule types get dedicated rule classes. Every other value is cast unchanged to
        /// ClassicCfRuleType and built by CreateClassicRule.
        /// </summary>
        internal override BuiltInCfRule GetRule(BaseFormatConditionType ruleType)
        {
            BuiltInCfRule instance;
            switch (ruleType)
            {
                case BaseFormatConditionType.ColorScale:
                    instance = this.CreateColorScaleRule();
                    break;
                case BaseFormatConditionType.Databar:
                    instance = this.CreateDataBarRule();
                    break;
                case BaseFormatConditionType.IconSet:
                    instance = this.CreateIconSetRule();
                    break;
                default:
                    instance = this.CreateClassicRule((ClassicCfRuleType)ruleType);
                    break;
            }
            return instance;
        }

        internal virtual BuiltInCfRule CreateColorScaleRule()
        {
            return new SpreadColorCfRule(2);
        }

        internal virtual BuiltInCfRule CreateDataBarRule()
        {
            return new SpreadDataBarCfRule(true);
        }

        internal virtual BuiltInCfRule CreateIconSetRule()
        {
            return new SpreadIconSetCfRule(IconSetType.ThreeTrafficLights1, true);
        }

        internal virtual BuiltInCfRule CreateClassicRule(ClassicCfRuleType ruleType)
        {
            return new SpreadClassicRule(ruleType);
        }
        #endregion

        #region Properties
        internal virtual ISpreadWinNumberFormatExtendData CreateNumberFormatExtendData(IFormatProvider formatInfo,
            string formatString)
        {
            return null;
        }

        /// <summary>
        /// Starts from CreateExtendData(-1) and uses the result directly, so it needs a subclass
        /// whose override returns an instance. A given cellType serves as both editor and renderer;
        /// otherwise the extend data is updated from the number format's own _cellType.
        /// </summary>
        internal SpreadWinExtendData CreateExtendDataBaseOnNumberFormat(NumberFormat numberFormat,
            object cellType = null)
        {
            SpreadWinExtendData extendData = this.CreateExtendData(-1);
            if (cellType != null)
                extendData.UpdateEditorRenderer(cellType, cellType);
            else
                extendData.UpdateFromFormatter(numberFormat._cellType);
            return extendData;
        }

        internal virtual SpreadWinExtendData CreateExtendData(int alterIndex)
        {
            return null;
        }

        /// <summary>
        /// Null here means no customized style compositors.
        /// </summary>
        internal virtual BaseStyleCompositor[] GetCustomizeStyleCompositors(bool forExport = false, bool lightCompose = true)
        {
            return null;
        }
        #endregion
        internal override LayoutManager CreateLayoutManager(Worksheet worksheet)
        {
            return new SpreadWinLayoutManager(worksheet, this);
        }

        internal override WorksheetAxisStorage GetWorksheetAxisStorage(Worksheet worksheet, int defaultSize)
        {
            return new SpreadWorksheetAxisStorage(worksheet, defaultSize);
        }

        internal override WorksheetStyleStorage GetWorksheetStyleStorage(Worksheet worksheet, int sheetStyleID)
        {
            return new SpreadWinBaseWorksheetStyleStorage(worksheet, sheetStyleID);
        }

        internal override Sort GetSort(ISortOwner owner)
        {
            return new SpreadSort(owner);
        }

        internal override SubWorksheet GetSubWorksheet(Worksheet worksheet, WorksheetSubType type)
        {
            return new SubWorksheetBridge(worksheet, type, this);
        }

        internal override IExtendedData CreateRowAxisExtendData()
        {
            return base.CreateRowAxisExtendData();
        }

        /// <summary>
        /// Because the field is ThreadStatic, it starts null on every thread. It is therefore
        /// created lazily in CreateDrawingContext, since a static initializer would run on only one
        /// thread.
        /// </summary>
        [ThreadStatic]
        static System.Drawing.Graphics _measuringGraphics;

        /// <summary>
        /// The context 154 lays out, measures and hit-tests shapes, charts and form controls with: the GDI+ surface
        /// over a measuring Graphics (of a 1x1 bitmap, one a thread) at zoom 1; no caller passes a graphics.
        /// </summary>
        internal override GrapeCity.Drawing.IDrawingContext CreateDrawingContext(Workbook workbook, GrapeCity.Native.WindowsGraphics graphics = null, bool measuing = false)
        {
            _measuringGraphics ??= System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(1, 1));
            return new GdiDrawingContext(_measuringGraphics, workbook, 1.0);
        }
    }
}
