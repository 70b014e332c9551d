/*
 * Serializes a dataset's parameter list as a DatasetParameters element with one Parameter child
 * per entry. Each Parameter holds a Name and, when not empty, a Value. Writing goes through
 * WriteCollection and reading through ReadCollection. A lambda in each handles the fields of a
 * single parameter.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;
using R = GrapeCity.QuaveRen.Rdl.ReportStructure;
using PM = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Handles serialization/deserialization of Dataset Parameters.
    /// </summary>
    internal sealed class ParametersSurrogate : SurrogateBase<List<PM.Parameter>>
    {
        /// <summary>
        /// Surrogate's object constructor.
        /// </summary>
        /// <param name="manager">Manager instance</param>
        public ParametersSurrogate(Manager manager) : base(manager, R.Element.DatasetParameters) { }

        /// <summary>
        /// Write dataset parameters.
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="parameters">Data parameters to write</param>
        protected override void WriteElement(XmlWriter writer, List<PM.Parameter> parameters)
        {
            // A null or empty list writes nothing, not even an empty DatasetParameters wrapper.
            if (parameters == null || parameters.Count == 0)
                return;

            // DatasetParameters is the container element and Parameter the per-item element; the
            // lambda writes each item's children.
            WriteCollection(writer, R.Element.DatasetParameters, R.Element.Parameter, parameters,
                (w, parameter) =>
                {
                    w.WriteElementString(R.Element.Name, parameter.Name);
                    // Value is left out when IsEmptyString. On read, that parameter keeps whatever
                    // Value it was created with.
                    if (!parameter.Value.IsEmptyString)
                    {
                        w.WriteElementString(R.Element.Value, parameter.Value);
                    }
                });
        }

        /// <summary>
        /// Reads dataset parameters.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="list">Data parameters to fill</param>
        protected override void ReadElement(ManagedXmlReader reader, List<PM.Parameter> list)
        {
            // ReadCollection fills the list from Parameter elements. The lambda receives the
            // parameter being filled and handles one child element at a time.
            ReadCollection(reader, list, R.Element.Parameter,
                (parameter, r, s) =>
                {
                    // The switch reads the captured reader rather than r, while the values
                    // themselves are read through r.
                    switch (reader.LocalName)
                    {
                        case R.Element.Name:
                            parameter.Name = r.ReadString();
                            break;
                        case R.Element.Value:
                            parameter.Value = r.ReadString();
                            break;
                        default:
                            // Any other child name returns false, and ReadCollection decides how
                            // to treat it.
                            return false;
                    }
                    return true;
                });
        }
    }
}
