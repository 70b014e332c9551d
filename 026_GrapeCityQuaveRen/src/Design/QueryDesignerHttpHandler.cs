namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Represents HTTP handler for Query Designer associated with it in web.config file.
    /// </summary>
    public class QueryDesignerHttpHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryDesignerHttpHandler" /> class.
        /// </summary>
        public QueryDesignerHttpHandler()
        {

        }
    }
}
