namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The slider is visible in Adobe Reader after you generate your report. 
    /// The LabelData element in the report definition determines what information is displayed in positioning label for the slider. 
    /// Although your users view the report in HTML, they view the slider in Adobe Reader.
    /// </summary>
    public class LabelData
    {
        /// <summary>
        /// Gets or sets DataSet from which the Label should be obtained.
        /// </summary>
        public string DataSetName { get; set; }
        /// <summary>
        /// Gives the key used for display in the slider. 
        /// The key is a field that is common to all rows in the report and 
        /// can be numeric or alphanumeric. If the key is too long to display, then only top and bottom values are shown in the slider.
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Specifies a label that is displayed next to the Key in the slider.
        /// </summary>
        public string Label { get; set; }
    }
}
