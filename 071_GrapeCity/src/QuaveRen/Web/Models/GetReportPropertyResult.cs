namespace GrapeCity.QuaveRen.Web.Models
{
    /// <summary>
    /// Represents the result of a report property request.
    /// </summary>
    public class GetReportPropertyResult : RetValueBase
    {
        /// <summary>
        /// Represents the value of the requested report property.
        /// </summary>
        public object PropertyValue;
    }
}
