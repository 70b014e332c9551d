/*
 * Defines a fixed sequence of named layout-analysis stages, each carrying a name, a description
 * and an order number. The static instances are the only stages created here, and All lists them
 * in order 0 through 7. Four empty subclasses put each stage into a category, and the category is
 * told apart only by its runtime type.
 */
namespace GrapeCity.Documents.OpenType
{
    internal abstract class ProcessingStage2
    {
        public readonly string Name;
        public readonly string Description;
        /// <summary>
        /// Position of the stage in the sequence; each shipped instance's Order equals its index in
        /// All.
        /// </summary>
        public readonly int Order;

        public ProcessingStage2(string name, string description, int order)
        {
            Name = name;
            Description = description;
            Order = order;
        }

        /// <summary>
        /// Static initializers run in textual order, so these fields must stay above All; moved
        /// below it, All would capture nulls.
        /// </summary>
        public static readonly TokenStage TokenRelations = new TokenStage("Token relations created", "Initialized relations between nearest text tokens", 0);

        public static readonly LineStage LinesCreated = new LineStage("Lines created", "Nearest tokens with same base line and font size merged into text lines", 1);
        public static readonly LineStage LinesMerged = new LineStage("Lines merged", "Nearest lines merged using relations between tokens", 2);

        public static readonly LineStage DropCapProcessed = new LineStage("Drop-cap processed", "Handled drop-cap cases", 3);

        public static readonly ClusterStage ClustersCreated = new ClusterStage("Clusters created", "Text lines grouped into text clusters", 4);

        public static readonly ClusterStage InterlineChange = new ClusterStage("Interline change", "Text clusters are split if distance between lines changed", 5);

        public static readonly FlowStage PageReadingOrder = new FlowStage("Page reading order", "Clusters and images are sorted in page reading order", 6);

        public static readonly FlowStage ParagraphsCreated = new FlowStage("Paragraphs created", "Text clusters are split in paragraphs", 7);

        /// <summary>
        /// Ordered by Order, so All[i].Order == i holds for every entry.
        /// </summary>
        public static readonly ProcessingStage2[] All = new ProcessingStage2[]
        {
            TokenRelations, LinesCreated, LinesMerged, DropCapProcessed, ClustersCreated, InterlineChange, PageReadingOrder, ParagraphsCreated
        };
    }

    /// <summary>
    /// Adds no members; code can only tell this category from the others with a type check such as
    /// "is TokenStage".
    /// </summary>
    internal class TokenStage : ProcessingStage2
    {
        public TokenStage(string name, string description, int order) : base(name, description, order)
        {

        }
    }

    internal class LineStage : ProcessingStage2
    {
        public LineStage(string name, string description, int order) : base(name, description, order)
        {

        }
    }

    internal class ClusterStage : ProcessingStage2
    {
        public ClusterStage(string name, string description, int order) : base(name, description, order)
        {

        }
    }

    internal class FlowStage : ProcessingStage2
    {
        public FlowStage(string name, string description, int order) : base(name, description, order)
        {

        }
    }
}
