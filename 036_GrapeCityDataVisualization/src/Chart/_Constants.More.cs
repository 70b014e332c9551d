using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names read by key; their text is hidden, so each holds its key. The node sizes are hidden
    /// numbers with no key: 0.
    /// </summary>
    public partial class _Constants
    {
        public const string lqd = "lqd";
        public const string lqe = "lqe";
        public const string lqf = "lqf";
        public const string lqg = "lqg";
        public const string ltab = "ltab";
        public const string ltj = "ltj";
        public const string ltk = "ltk";
        public const string ltl = "ltl";
        public const string ltm = "ltm";
        public const string ltn = "ltn";
        public const string lto = "lto";
        public const string ltq = "ltq";
        public const string ltr = "ltr";
        public const string lts = "lts";
        public const string ltt = "ltt";
        public const string ltu = "ltu";
        public const string ltx = "ltx";
        public const string lty = "lty";
        public const string ltz = "ltz";
        public const string tdl = "tdl";
        public const string ROOT = "ROOT";
        public const string IDonutShapeName = "IDonutShapeName";
        public const string IPolygonalLineShapeName = "IPolygonalLineShapeName";
        public const double _DEFAULT_NODE_GAP = 0;
        public const double _DEFAULT_NODE_WIDTH = 0;
    }
}
