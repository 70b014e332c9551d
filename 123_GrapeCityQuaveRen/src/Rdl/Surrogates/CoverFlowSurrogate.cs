/*
 * Maps a CoverFlow model object to and from its XML element, and hands each of its two child
 * objects, Slider and NavigationItem, to the surrogate that the shared manager uses for that type.
 * Reading picks a child by its element name inside the ReadNode callback. Writing emits the
 * children in a fixed order and leaves out any child that is null.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class CoverFlowSurrogate : SurrogateBase<CoverFlow>
    {
        public CoverFlowSurrogate(Manager manager):base(manager, "CoverFlow")
        {
        }

        protected override void ReadElement(ManagedXmlReader rdr, CoverFlow elem)
        {
            ReadNode(rdr, elem, (coverFlow, reader, surr) =>
            {
                // The callback returns true only for the two child names it consumes; for any
                // other name it returns false and leaves that element to ReadNode.
                switch (reader.LocalName)
                {
                    case "Slider":
                        coverFlow.Slider = surr.ReadUsingSurrogate<Slider>(reader.LocalName, reader);
                        break;
                    case "NavigationItem":
                        coverFlow.NavigationItem = surr.ReadUsingSurrogate<NavigationItem>(reader.LocalName, reader);
                        break;
                    default:
                        return false;
                }

                return true;
            });
        }

        protected override void WriteElement(XmlWriter writer, CoverFlow coverFlow)
        {
            WriteNode(writer, "CoverFlow", coverFlow, (w, cf, s) =>
            {
                // NavigationItem is written before Slider, but reading matches children by name,
                // so either order reads back the same.
                if (cf.NavigationItem != null)
                {
                    s.WriteUsingSurrogate(cf.NavigationItem, "NavigationItem", w);
                }
                if (cf.Slider != null)
                {
                    s.WriteUsingSurrogate(cf.Slider, "Slider", w);
                }
            });
        }
    }
}
