/*
 * Groups the common style properties an item can expose: backdrop, border line, line, marker and
 * tooltip label. Every property carries the same three attributes, which keep it out of graph XML
 * output, hide it from property grids and stop designers from writing it into generated code.
 */
using System.ComponentModel;
using System.Drawing;
using Backdrop = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Chart
{
    internal interface StandardProperties
    {
        [GraphXmlNonSerializable]
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Backdrop Backdrop
        {
            get;
            set;
        }

        /// <summary>
        /// Line is written with its full namespace here and in the next property, so it resolves to
        /// the Graphics type and not to any other Line in scope.
        /// </summary>
        [GraphXmlNonSerializable]
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        GrapeCity.QuaveRen.Chart.Graphics.Line BorderLine
        {
            get;
            set;
        }

        [GraphXmlNonSerializable]
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        GrapeCity.QuaveRen.Chart.Graphics.Line Line
        {
            get;
            set;
        }

        [GraphXmlNonSerializable]
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Marker Marker
        {
            get;
            set;
        }

        [GraphXmlNonSerializable]
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        LabelInfo Tooltip
        {
            get;
            set;
        }
    }
}
