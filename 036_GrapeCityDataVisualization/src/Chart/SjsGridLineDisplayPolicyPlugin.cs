/*
 * Acts as both a grid-line display policy and its own builder. _buildGridLineDisplayPolicy hands
 * back this same instance. The policy shows grid lines exactly when the render context is
 * rendering labels.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class SjsGridLineDisplayPolicyPlugin : IGridLineDisplayPolicy, IGridLineDisplayPolicyBuilder
    {
        public SjsGridLineDisplayPolicyPlugin()
        {
            this.name = "SjsGridLineDisplayPolicyPlugin";
            this.type = PlotSeriesClassNames.GridLineDisplayPolicyBuilder;
            this.priority = 0;
        }

        #region IGridLineDisplayPolicy

        public bool _shouldDisplay(Options.AxisPosition axisPosition, IRenderContext context)
        {
            // The axis position is ignored, so every axis gets the same answer from the context
            // flag.
            return (context._renderLabel) ? true : false;
        }

        #endregion IGridLineDisplayPolicy

        #region IGridLineDisplayPolicyPlugin

        public IGridLineDisplayPolicy _buildGridLineDisplayPolicy()
        {
            // No new object is created, so every caller receives this one instance.
            return this;
        }

        #endregion IGridLineDisplayPolicyPlugin

        #region Plugin

        public string name
        {
            get;
            private set;
        }

        public string type
        {
            get;
            private set;
        }

        public double priority
        {
            get;
            private set;
        }

        public IQueryInterface queryInterface(string name)
        {
            // Only the policy interface is answered; any other name, including the builder
            // interface, returns null.
            if (name == QueryInterface.IGridLineDisplayPolicy)
            {
                return this;
            }

            return null;
        }

        #endregion Plugin
    }
}
