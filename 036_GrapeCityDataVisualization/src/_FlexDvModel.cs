/*
 * Model view that exposes a control slot and answers interface queries for itself before passing
 * them to its base view.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

internal class _FlexDvModel : _DvView, IFlexDvModel, IDvModel, IViewModel, IModel, IQueryInterface
{
    private IControl controlValue;

    public IControl control
    {
        get { return this.controlValue; }
        private set { this.controlValue = value; }
    }

    public _FlexDvModel(IDvDefinition definition, IHeaderViewBuilderCallback headerViewBuilderCallback, IFooterViewBuilderCallback footerViewBuilderCallback)
        : base(definition, headerViewBuilderCallback, footerViewBuilderCallback)
    {
        // control starts null and has only a private setter, so no code outside this class can
        // assign it.
        control = null;
    }

    /// <summary>
    /// A query with the matching name returns this model itself. Every other name goes to the base
    /// view's lookup.
    /// </summary>
    public override IQueryInterface queryInterface(string name)
    {
        if (name == "")
        {
            return this;
        }

        return base.queryInterface(name);
    }
}
