/*
 * Converts a PlayAxis between its object form and XML: a DockingOption string and an optional
 * Slider. The Slider is read and written through the ReadUsingSurrogate and WriteUsingSurrogate
 * helpers under the element name "Slider". OnRead loops until the PlayAxis end tag and skips
 * unknown children with a warning. OnWrite always writes DockingOption first, then the Slider if
 * one is set.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class PlayAxisSurrogate : SurrogateBase
    {
        public PlayAxisSurrogate(Manager manager)
            : base(manager)
        {
            ;
        }

        public override string ElementName
        {
            get { return "PlayAxis"; }
        }

        public override Type ObjectType
        {
            get { return typeof(PlayAxis); }
        }

        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin PlayAxis surrogate OnRead");

            // Created with new, not through Manager.CreateComponent.
            PlayAxis playAxis = new PlayAxis();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "Slider":
                                // The helper's result is assigned as it is, with no null check or
                                // error logging such as NavigationItem does.
                                playAxis.Slider = ReadUsingSurrogate<Slider>(reader.LocalName, reader); 
                                break;
                            case "DockingOption":
                                playAxis.DockingOption = reader.ReadString();
                                break;
                            default:
                                Manager.RegisterWarning("Unexpected node for PlayAxis: {0},", reader.LocalName);
                                // Unknown children are skipped whole, so their nested elements
                                // draw no further warnings.
                                reader.Skip();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.LocalName == ElementName)
                            goto End;
                        break;
                }
            }
        End:
            Manager.RegisterVerbose("End PlayAxis surrogate OnRead");
            return playAxis;
        }

        protected override void OnWrite(object playAxisObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin PlayAxis surrogate OnWrite");
            var playAxis = playAxisObject as PlayAxis;

            if (playAxis == null)
            {
                Manager.RegisterVerbose("PlayAxis object passing in is null.");
                return;
            }

            writer.WriteStartElement("PlayAxis");
            // DockingOption is written whether or not it has a value, and always before the
            // Slider.
            writer.WriteElementString("DockingOption", playAxis.DockingOption);

            // A null Slider is simply left out, so the read side keeps the Slider at the value a
            // new PlayAxis starts with.
            if (playAxis.Slider != null)
            {
                WriteUsingSurrogate(playAxis.Slider, "Slider", writer);
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End PlayAxis surrogate OnWrite");
        }
    }
}
