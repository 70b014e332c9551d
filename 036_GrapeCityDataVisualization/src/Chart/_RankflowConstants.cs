/*
 * Shared names and numbers for rankflow plots: the text scope keys that tag title, flow and rank
 * labels, the minimum sizes for rank views and nodes, a default separation space, and the fill and
 * text colors for rank labels.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowConstants
    {
        public const string _TitleTextScope = "OverallColumn";

        public const string _FlowTitleTextScope = "OverallItem";

        public const string _FlowHeadRankTextScope ="OverallRank";

        public const string _FlowLeftRankTextScope = "LeftRank";

        public const string _FlowRightRankTextScope = "RightRank";

        public const string _CategoryTitleTextScope = "FlowColumn";

        public const double _MinFlowRankViewWidth = 12;

		public const double _MinRankflowNodeSize = 12;

        public const double _DefaultSeparationSpace = 20;

        public const string _FlowHeadRankViewFill = "#575856";

        public const string _FlowRankViewFill ="#929497";

        public const string _FlowLabelViewTextFill = "#ffffff";
    }
}
