/*
 * Base for functions whose parsed Result carries entries that child operands are fetched from by
 * key and then bound, so one parse can fill several operands.
 */
namespace GrapeCity.Documents.OpenType
{
    internal abstract class ArgumentFunction : FormulaOperand
    {
        /// <summary>
        /// ORs in allowsSubpropsWithoutValue, so IsSecret is true for every subclass whatever flags
        /// it passes.
        /// </summary>
        protected ArgumentFunction(string propertyName, SvgFontFlags attr = SvgFontFlags.None) : base(propertyName, attr | SvgFontFlags.allowsSubpropsWithoutValue)
        {
        }

        /// <summary>
        /// Returns null when CreateFromArray returns null, otherwise that result's Code.
        /// </summary>
        public string Evaluate(FormulaOperand[] operands) => this.Evaluator.CreateFromArray(operands)?.Code;

        public void BindArguments(FormulaOperand[] operands)
        {
            foreach (var prop in operands)
            {
                // Result must already be set, or Fetch is called on null and throws; run TryBind
                // on this function first. A child whose TryBind fails keeps its old Result and
                // IsHidden, and only bound children copy this function's IsHidden.
                var definition = this.Result.Fetch(prop.Key);
                if (prop.TryBind(definition))
                    prop.IsHidden = this.IsHidden;
            }
        }
    }
}
