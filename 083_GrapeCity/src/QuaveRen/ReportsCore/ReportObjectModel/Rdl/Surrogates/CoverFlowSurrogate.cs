/*
 * Reads and writes a CoverFlow element whose only recognised children are Slider and
 * NavigationItem, each handed to the surrogate for its type through ReadUsingSurrogate and
 * WriteUsingSurrogate. Any other child is reported with a warning and skipped as a whole subtree.
 * On write, each child is emitted only when it is set.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class CoverFlowSurrogate:SurrogateBase
    {
        public CoverFlowSurrogate(Manager manager) : base(manager) {}

        public override string ElementName => "CoverFlow";

        public override Type ObjectType => typeof(CoverFlow);

        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin CoverFlow surrogate OnRead");
            var coverFlow = new CoverFlow();

            while (reader.Read())
            {
                // Testing for the end tag first lets the loop stop at the closing CoverFlow tag
                // before any element handling.
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == ElementName)
                    break;
                if (reader.NodeType != XmlNodeType.Element)
                    continue;

                switch (reader.LocalName)
                {
                    case "Slider":
                        coverFlow.Slider = ReadUsingSurrogate<Slider>(reader.LocalName, reader);
                        // continue jumps past the warning and Skip below, which apply only to
                        // children that match no case.
                        continue;
                    case "NavigationItem":
                        coverFlow.NavigationItem = ReadUsingSurrogate<NavigationItem>(reader.LocalName, reader);
                        continue;
                }

                Manager.RegisterWarning("Unexpected node for CoverFlow: {0},", reader.LocalName);
                // Skip moves past the whole unknown subtree, so its descendants are not warned
                // about one by one.
                reader.Skip();
            }

            Manager.RegisterVerbose("End CoverFlow surrogate OnRead");
            return coverFlow;
        }

        protected override void OnWrite(object coverFlowObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin CoverFlow surrogate OnWrite");
            var coverFlow = coverFlowObject as CoverFlow;
            if (coverFlow == null)
            {
                Manager.RegisterVerbose("CoverFlow object passing in is null.");
                return;
            }

            writer.WriteStartElement("CoverFlow");
            // NavigationItem is written before Slider. OnRead matches children by name, so either
            // order reads back the same way.
            if (coverFlow.NavigationItem != null)
                WriteUsingSurrogate(coverFlow.NavigationItem, "NavigationItem", writer);
            if (coverFlow.Slider != null)
               WriteUsingSurrogate(coverFlow.Slider, "Slider", writer);
            writer.WriteEndElement(); 
            Manager.RegisterVerbose("End CoverFlow surrogate OnWrite");
        }
    }
}
