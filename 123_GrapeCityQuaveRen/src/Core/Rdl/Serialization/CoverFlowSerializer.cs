/*
 * Reads and writes the XML body of a CoverFlow item, whose only handled children are Slider and
 * NavigationItem, each passed to the serializer's named-surrogate methods under its element name.
 * On read, the callback assigns whichever of the two appears and answers false for any other child
 * name. On write, NavigationItem is emitted before Slider, whatever order they were read in, and
 * unset children are left out.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class CoverFlowSerializer : ReportElementSerializer<CoverFlow>
    {
        public CoverFlowSerializer(SerializationContext manager)
            : base(manager, nameof(CoverFlow))
        {
        }

        protected override void ReadItemContent2(
            NamespaceMappingXmlReader reader, CoverFlow item)
        {
            ReadAttributesAndChildren(reader, item,
                (coverFlow, childReader, serializer) =>
                {
                    switch(childReader.LocalName)
                    {
                        case "Slider":
                            coverFlow.Slider = serializer.ReadSurrogateNamed<Slider>(childReader.LocalName,
                                childReader);
                            break;
                        case "NavigationItem":
                            coverFlow.NavigationItem = serializer.ReadSurrogateNamed<NavigationItem>(childReader.LocalName,
                                childReader);
                            break;
                        default:
                            // Any other child name yields false here; only Slider and
                            // NavigationItem reach the return of true below.
                            return false;
                    }

                    return true;
                }, null);
        }

        protected override void WriteItemContent2(
            XmlWriter writer, CoverFlow item)
        {
            WriteNode(writer, "CoverFlow", item, (itemWriter, coverFlow, serializer) =>
            {
                // A null child writes nothing, so a CoverFlow with neither child set produces no
                // nested surrogate output.
                if (coverFlow.NavigationItem != null)
                {
                    serializer.WriteSurrogateNamed(coverFlow.NavigationItem,
                        "NavigationItem", itemWriter);
                }

                if (coverFlow.Slider != null)
                {
                    serializer.WriteSurrogateNamed(coverFlow.Slider,
                        "Slider", itemWriter);
                }
            });
        }
    }
}
