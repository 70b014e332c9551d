#nullable disable
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Defines the string data.
    /// </summary>
    internal class FilterCriterion
    {
        private bool hasWildcard;
        private bool isLiteral;
        private FilterComparison comparison;
        private string text;
        private string pattern;

        /// <summary>
        /// Gets or sets a value indicating whether the criterion contains wildcards.
        /// </summary>
        public bool HasWildcard
        {
            get => this.hasWildcard;
            set => this.hasWildcard = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pattern is matched literally.
        /// </summary>
        public bool IsLiteral
        {
            get => this.isLiteral;
            set => this.isLiteral = value;
        }

        /// <summary>
        /// Gets or sets the comparison operator.
        /// </summary>
        public FilterComparison Operator
        {
            get => this.comparison;
            set => this.comparison = value;
        }

        /// <summary>
        /// Gets or sets the criterion text.
        /// </summary>
        public string Text
        {
            get => this.text;
            set => this.text = value;
        }

        /// <summary>
        /// Gets or sets the wildcard pattern.
        /// </summary>
        public string Pattern
        {
            get => this.pattern;
            set => this.pattern = value;
        }

        /// <summary>
        /// Creates a shallow copy of this instance.
        /// </summary>
        /// <returns></returns>
        public FilterCriterion Copy()
        {
            return (FilterCriterion) this.MemberwiseClone();
        }
    }
}
