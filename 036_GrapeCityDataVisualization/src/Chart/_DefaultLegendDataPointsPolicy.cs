/*
 * Shared default data-points policy that also serves as its own builder. It accepts single and
 * merged legend data models. For a legend, it gathers the point views of every related plot view
 * into one list sorted by data index.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart
{
    ///<summary>
    ///Class _DefaultLegendDataPointsPolicy.
    ///<para>全名：GrapeCity.DataVisualization.Chart._DefaultLegendDataPointsPolicy。</para>
    ///</summary>
    public class _DefaultLegendDataPointsPolicy : ILegendDataPointsPolicy, IQueryInterface, ILegendDataPointsPolicyBuilder
    {
        /// <summary>
        /// The one shared instance, which the builder collection also returns as its fallback.
        /// </summary>
        public static readonly _DefaultLegendDataPointsPolicy _legendDataPointsPolicy = new _DefaultLegendDataPointsPolicy();

        public ILegendDataPointsPolicy _buildDataPointsPolicy(ILegendDataModel legendDataModel)
        {
            // Returns itself for single or merged models; combined and other models get null.
            if (!(!(legendDataModel is ISingleLegendDataModel)) || !(!(legendDataModel is IMergedLegendDataModel)))
            {
                return this;
            }

            return null;
        }

        public List<IPointView> _getPointViews(IPlotAreaView plotArea, ILegendDataModel legendDataModel)
        {
            var pointViews = new List<IPointView>();

            foreach (var plotView in legendDataModel._findRelatedPlotViews(plotArea))
            {
                foreach (var pointView in plotView._getPointViews())
                {
                    pointViews.push(pointView);
                }
            }

            // Sorts ascending by _dataIndex, which interleaves points from different plot views;
            // for example, indexes 2 and 0 from one view and 1 from another end up as 0, 1, 2.
            pointViews.sort((a, b) => a._dataIndex - b._dataIndex);

            return pointViews;
        }

        /// <summary>
        /// Answers for both the policy and the builder interface names, and gives null for any
        /// other name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == "ILegendDataPointsPolicy")
            {
                return this;
            }

            if (name == "ILegendDataPointsPolicyBuilder")
            {
                return this;
            }

            return null;
        }
    }
}
