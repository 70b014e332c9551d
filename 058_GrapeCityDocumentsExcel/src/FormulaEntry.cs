using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// One formula of a sheet: the stored formula (Body, with its id in the formula table) and the
    /// cells that hold it. The ranges the formula reads from each sheet (its bindings) are worked
    /// out for these cells on first use and kept until the cells change (Reset).
    /// </summary>
    internal class FormulaEntry
    {
        private IList<ReferenceBinding> bindings;

        public FormulaEntry(int id, FormulaBody body)
        {
            Id = id;
            Body = body;
        }

        public int Id { get; }

        public FormulaBody Body { get; }

        public IntervalList Cells { get; set; } = new IntervalList();

        /// <summary>A volatile formula depends on every change.</summary>
        public bool IsVolatile
        {
            get { return Body != null && Body.HasSpecialFunctions; }
        }

        /// <summary>The cells of source that the formula, placed on calcSheet, reads; null when none.</summary>
        public IntervalList GetScope(IWorksheet3 calcSheet, IWorksheet3 source)
        {
            if (bindings == null)
                bindings = FormulaEngine.GetReferenceBindings(calcSheet, Cells, Body);
            foreach (ReferenceBinding binding in bindings)
            {
                if (binding.boundSheet == (object)source)
                    return binding.binding;
            }
            return null;
        }

        public void SetBindings(IList<ReferenceBinding> value)
        {
            bindings = value;
        }

        public void Reset()
        {
            bindings = null;
        }
    }
}
