namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents option parameters for <see cref="EldeRaDocument.OptimizeFonts(OptimizeFontsOptions)"/>.
    /// </summary>
    public class OptimizeFontsOptions
    {
        /// <summary>
        /// Initialize options with default values.
        /// </summary>
        public OptimizeFontsOptions()
        {
        }

        /// <summary>
        /// Static instance with default options.
        /// <para>
        /// Use this instance for better performance if you don't need options.
        /// </para>
        /// </summary>
        internal static readonly OptimizeFontsOptions Default = new OptimizeFontsOptions();


        /// <summary>
        /// Defaults to true.
        /// </summary>
        bool mergeSubsets = true;

        /// <summary>
        /// Indicates whether font subsets should be merged into one font.
        /// The default value is true.
        /// </summary>
        public bool MergeSubsets
        {
            get
            {
                return mergeSubsets;
            }
            set
            {
                mergeSubsets = value;
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        bool removeUnusedGlyphs = true;

        /// <summary>
        /// Indicates whether glyphs not referenced in PDF document should be removed from
        /// font programs during font optimization.
        /// The default value is true.
        /// </summary>
        public bool RemoveUnusedGlyphs
        {
            get
            {
                return removeUnusedGlyphs;
            }
            set
            {
                removeUnusedGlyphs = value;
            }
        }
    } // class OptimizeFontsOptions
} // namespace GrapeCity.Documents.Pdf
