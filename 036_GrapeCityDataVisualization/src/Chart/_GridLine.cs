/*
 * Lists the grid line models from a fixed list of grid line views, keeping only the visible views
 * that answer to the grid line model interface.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _GridLine : IGridLine, IQueryInterface
    {
        readonly List<IGridLineView> _gridLineViews;
        public _GridLine(List<IGridLineView> gridLineViews)
        {
            this._gridLineViews = gridLineViews;
        }

        public List<IGridLineModel> gridLines()
        {
            var models = new List<IGridLineModel>();

            // The result follows the order of the views; hidden views and views without a model
            // are skipped, so the list may be shorter than the input or empty.
            foreach (var gridLineView in this._gridLineViews)
            {
                if (!gridLineView._visible)
                {
                    continue;
                }

                var model = gridLineView.queryInterface(Interfaces.IGridLineModel);
                if (model != null)
                {
                    models.push(model as IGridLineModel);
                }
            }

            return models;
        }

        /// <summary>
        /// Answers to no interface name, not even its own, so queries on this object always return
        /// null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
}
