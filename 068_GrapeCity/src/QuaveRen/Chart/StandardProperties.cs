/*
 * Declares five shared styling properties, each hidden from property grids and from designer code
 * generation.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart {
    internal interface StandardProperties {
        /// <summary>
        /// Browsable(false) keeps the property off the property grid, Hidden stops designer code
        /// serialization, and the GraphXmlNonSerializable marker is added; the same trio of
        /// attributes repeats on each property below.
        /// </summary>
        [GraphXmlNonSerializable]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Graphics.Backdrop Backdrop { get; set; }

        [GraphXmlNonSerializable]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Graphics.Line BorderLine { get; set; }

        [GraphXmlNonSerializable]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Graphics.Line Line { get; set; }

        [GraphXmlNonSerializable]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Marker Marker { get; set; }

        [GraphXmlNonSerializable]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        LabelInfo Tooltip { get; set; }
    }
}
