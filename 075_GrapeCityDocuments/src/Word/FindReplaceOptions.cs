using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents find and replace options.
    /// </summary>
    public class FindReplaceOptions : FindOptions
    {
        /// <summary>
        /// Creates a new FindReplaceOptions instance.
        /// </summary>
        /// <param name="document">The document.</param>
        public FindReplaceOptions(DocumentBase document) : base(document)
        {
        }

        /// <summary>
        /// Allows to get inside the find-and-replace process, decide what to do and take necessary actions (optional).
        /// </summary>
        public System.Func<ReplacingArgs, ReplaceAction> ReplacingCallback { get; set; }

        /// <summary>
        /// Allows to get inside the find-and-replace process, take necessary actions (optional).
        /// </summary>
        public System.Action<ReplacedArgs> ReplacedCallback { get; set; }

        /// <summary>
        /// Determines whether empty Runs after replace will be deleted.
        /// </summary>
        public bool RemoveEmptyRuns { get; set; }
    }
}
