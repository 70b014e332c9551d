namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Report generator features
    /// </summary>
    public enum Features
    {
        ///<summary>Defines presence of Pagination feature</summary>
        FeaturePagination = 1,
        ///<summary>Defines presence of Header processing feature</summary>
        FeatureHeader = 2,
        ///<summary>Defines presence of Footer processing feature</summary>
        FeatureFooter = 3,
        /// <summary>Defines presense of Interactivity feature</summary>
        FeatureInteractivity = 4,
        /// <summary>
        /// Defines report resolution feature 
        /// </summary>
        FeatureResoluton = 5,
        /// <summary>
        /// Defines report columns feature 
        /// </summary>
        FeatureColumns = 6,
        /// <summary>
        /// Defines interactive sorting feature
        /// </summary>
        FeatureInteractiveSorting = 7,


        /// <summary>
        /// Professional edition required
        /// </summary>
        ProfessionalEditionRequired = 16,

        /// <summary>
        /// Special feature that indicates output target for the layout
        /// </summary>
        TargetDevice = 17
    }
}
