/*
 * Turns an optional bar width option into a number. A shared instance is held in _policy.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BuildInBarWidthOptionPolicy : IBarWidthOptionPolicy
    {
        public double buildBarWidthOption(IPlotModel plot, System.Nullable<double> barWidth)
        {
            // A missing or NaN width falls back to cy.d(43). Any other width above cy.a(1) is
            // lowered to cy.a(1), and any width below cy.d(0) is raised to cy.d(0).
            if (!barWidth.HasValue || GrapeCity.DataVisualization.TypeScript.Functions.isNaN(barWidth)) {
                return cy.d(43);
            }
            if (barWidth.Value > cy.a(1)) {
                barWidth = new System.Nullable<double>(cy.a(1));
            }
            if (barWidth.Value < cy.d(0)) {
                barWidth = new System.Nullable<double>(cy.d(0));
            }
            return barWidth.Value;
        }
        public static readonly _BuildInBarWidthOptionPolicy _policy = new _BuildInBarWidthOptionPolicy();
    }
}
