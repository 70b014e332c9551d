namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    using System;

    /// <summary>
    /// Enumerates features that engine and extensions could support,
    /// as well as values describing profesional edition features.
    /// </summary>
    [CLSCompliant(true)]
    public enum Features
    {
        /// <summary>
        /// Process splitting report items to more than one page
        /// </summary>
        FeaturePagination = 0x00000001,

        /// <summary>
        /// Process al kind of header which may span over more than one page
        /// </summary>
        FeatureHeader = 0x00000002,

        /// <summary>
        /// Process al kind of footer which may span over more than one page.
        /// </summary>
        FeatureFooter = 0x00000003,

        /// <summary>
        /// Process interactive features: bookmarks, drill-throughs, hyperlinks 
        /// </summary>
        FeatureInteractivity = 0x00000004,

        /// <summary>
        /// Process reports with arbitrary resolution
        /// </summary>
        FeatureResoluton = 0x00000005,

        /// <summary>
        /// Process orthogonal layout, arbitrary number of columns per page
        /// </summary>
        FeatureColumns = 0x00000006,

        /// <summary>
        /// Process sorting of data and result report
        /// </summary>
        FeatureInteractiveSorting = 0x00000007,

        /// <summary>
        /// Marks features that require the Professional edition.
        /// </summary>
        ProfessionalEditionRequired = 0x00000010
    }

    /// <summary>
    /// Result of a hit-test on a layout page or area.
    /// </summary>
    public enum HitTestResult
    {
        /// <summary>
        /// Nothing was hit.
        /// </summary>
        NoWhere = 0,

        /// <summary>
        /// An interactive area was hit.
        /// </summary>
        InteractiveArea = 1,

        /// <summary>
        /// A non-interactive area was hit.
        /// </summary>
        NonIteractiveArea = 2
    }
}
