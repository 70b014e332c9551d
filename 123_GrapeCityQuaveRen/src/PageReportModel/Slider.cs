namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The Slider element specifies if the slider is visible on the report. 
    /// (A slider displays thumbnails of report pages and allow the user to navigate the report.) 
    /// </summary>
    public class Slider
    {
        /// <summary>
        /// Whether the slider is hidden.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// The LabelData information contains the report information that is displayed in the slider positioning label. 
        /// </summary>
        public LabelData LabelData { get; set; }
    }
}
