/*
 * Exposes workbook-level option groups through ExcelOptions, which builds one FormulaOptions and
 * one DataOptions on first access of Formulas or Data and returns the same instance afterwards.
 * FormulaOptions keeps no state of its own: each property reads or writes straight through to the
 * workbook model, so every wrapper over the same workbook sees the same values. DataOptions keeps
 * its pivot date-grouping flag in a local field that starts true, and also pushes each assigned
 * value to the workbook model.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ExcelOptions : IExcelOptions
    {
        /// <summary>
        /// The only state both option objects read through; all their values live behind it.
        /// </summary>
        private readonly Workbook workbook;
        private FormulaOptions formulaOptions;
        private DataOptions dataOptions;

        public IFormulaOptions Formulas
        {
            get
            {
                // Created once and cached, so repeated reads of Formulas return the same wrapper.
                if (this.formulaOptions == null)
                {
                    this.formulaOptions = new FormulaOptions(this.workbook);
                }
                return this.formulaOptions;
            }
        }

        public IDataOptions Data
        {
            get
            {
                if (this.dataOptions == null)
                {
                    this.dataOptions = new DataOptions(this.workbook);
                }
                return this.dataOptions;
            }
        }

        internal ExcelOptions(Workbook workbook)
        {
            this.workbook = workbook;
        }
    }

    internal class FormulaOptions : IFormulaOptions
    {
        private readonly Workbook workbook;

        public bool EnableIterativeCalculation
        {
            get { return this.workbook.WorkbookModel.CalculationEngine.DefaultManualCalc; }
            set { this.workbook.WorkbookModel.CalculationEngine.DefaultManualCalc = value; }
        }

        /// <summary>
        /// Values pass to the calculation engine unchanged; no range check is made here.
        /// </summary>
        public int MaximumIterations
        {
            get { return this.workbook.WorkbookModel.CalculationEngine.IterationLimit; }
            set { this.workbook.WorkbookModel.CalculationEngine.IterationLimit = value; }
        }

        public double MaximumChange
        {
            get { return this.workbook.WorkbookModel.CalculationEngine.IterationDelta; }
            set { this.workbook.WorkbookModel.CalculationEngine.IterationDelta = value; }
        }

        public CalculationMode CalculationMode
        {
            get { return this.workbook.WorkbookModel.Styles.CalculationMode; }
            set { this.workbook.WorkbookModel.Styles.CalculationMode = value; }
        }

        internal FormulaOptions(Workbook workbook)
        {
            this.workbook = workbook;
        }
    }

    internal class DataOptions : IDataOptions
    {
        private readonly Workbook workbook;
        /// <summary>
        /// Starts true and is never read back from the workbook model, so a new DataOptions over
        /// the same workbook reports true again.
        /// </summary>
        private bool automaticGroupDateTime = true;

        public bool AutomaticGroupDateTimeInPivotTable
        {
            get { return automaticGroupDateTime; }
            set { automaticGroupDateTime = value; workbook.WorkbookModel.IsWriteEnabled = value; }
        }

        internal DataOptions(Workbook workbook)
        {
            this.workbook = workbook;
        }

    }
}
