/*
 * Holds plus and minus amounts, read as doubles but set through nullable parameters, and an
 * optional join value.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IVariability
    {
        double plus { get; }

        double minus { get; }

        double? join { get; set; }

        void setPlus(double? value);

        void setMinus(double? value);
    }
}
