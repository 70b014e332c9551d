using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies the XML content of an element that can has custom XML content.
    /// </summary>
    [Serializable]
    public sealed class Custom
    {
        /// <summary>
        /// Never null: the setter maps null to "", so readers can use the string without a null
        /// check.
        /// </summary>
        private string _innerxml = "";

        ///<summary>
        /// Default constructor
        ///</summary>
        public Custom()
        {}

        /// <summary>
        /// Specifies the XML content.
        /// </summary>
        public string InnerXML
        {
            get { return _innerxml; }
            set
            {
                // Null is normalised to the empty string instead of being rejected.
                if (value == null)
                    value = "";
                _innerxml = value; }
        }     
   }
}
