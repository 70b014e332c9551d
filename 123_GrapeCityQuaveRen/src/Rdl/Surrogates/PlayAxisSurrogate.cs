/*
 * Serializes a PlayAxis, a docking option and an optional slider, under a DD element name. Reading
 * maps the two child elements in any order, parsing the slider through its own surrogate. Writing
 * always emits DockingOption, then the slider only when one is set.
 */
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;
using R = GrapeCity.QuaveRen.Rdl.ReportStructure;
using PM = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Handles serialization/deserialization of PlayAxis.
    /// </summary>
    internal sealed class PlayAxisSurrogate : SurrogateBase<PM.PlayAxis>
    {

        /// <summary>
        /// Surrogate's object constructor.
        /// </summary>
        /// <param name="manager">Manager instance</param>
        public PlayAxisSurrogate(Manager manager) : base(manager, R.DDElement.PlayAxis) { }

        /// <summary>
        /// Reads play axis.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        /// <param name="playAxis">Play axis.</param>
        protected override void ReadElement(ManagedXmlReader reader, PM.PlayAxis playAxis)
        {
            ReadNode(reader, playAxis, ReadPlayAxisProp);
        }

        /// <summary>
        /// Returns true for Slider and DockingOption and false for any other name, leaving those to
        /// ReadNode.
        /// </summary>
        private static bool ReadPlayAxisProp(PM.PlayAxis playAxis, ManagedXmlReader reader, SurrogateBase<PM.PlayAxis> surr)
        {
            switch (reader.LocalName)
            {
                case R.Element.Slider:
                    // The slider surrogate is chosen by the current element name, which here is
                    // Slider.
                    playAxis.Slider = surr.ReadUsingSurrogate<PM.Slider>(reader.LocalName, reader);
                    break;
                case R.Element.DockingOption:
                    playAxis.DockingOption = reader.ReadString();
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes play axis.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        /// <param name="playAxis">Play axis.</param>
        protected override void WriteElement(XmlWriter writer, PM.PlayAxis playAxis)
        {
            // The element is opened directly with R.DDElement.PlayAxis, the same name passed to
            // the base constructor.
            writer.WriteStartElement(R.DDElement.PlayAxis);
            // DockingOption is written even when it is null or empty.
            writer.WriteElementString(R.Element.DockingOption, playAxis.DockingOption);
            // A null Slider produces no Slider element, so reading that file back leaves Slider
            // unset.
            if(playAxis.Slider != null)
            {
                WriteUsingSurrogate(playAxis.Slider, R.Element.Slider, writer);
            }
            writer.WriteEndElement();
        }
    }
}
