/*
 * Writes a custom report item and its custom data as XML, and predicts beforehand whether it would
 * write anything. The hint counts the item as non-empty when it has a DataElementValue or when any
 * data member in its row or column groupings, at any depth, carries custom properties. Render
 * writes an optional wrapping element with a DataElementValue attribute, then walks both groupings
 * through RenderDataGrouping and RenderDataMember. Those two recurse into member children and
 * write each member's custom properties as attributes. Loops check the context's cancellation
 * token.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Xml.Page {
    internal sealed class CustomReportItemRenderer : ReportItemXmlRenderer {
        private const string DataElementValueAttribute = "DataElementValue";

        /// <summary>
        /// Without custom data the hint depends only on DataElementValue; with custom data it is
        /// XmlElement unless both groupings are empty and there is no value.
        /// </summary>
        public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem) {
            if(reportItem.DataElementOutput == DataElementOutput.ContentsOnly) {
                return DataElementOutputResults.NoContent;
            }

            var customReportItem = reportItem as ICustomReportItem;
            if(customReportItem == null) {
                return DataElementOutputResults.NoContent;
            }

            var hasValue = !string.IsNullOrEmpty(customReportItem.DataElementValue);

            if(customReportItem.CustomData == null) {
                return hasValue
                    ? DataElementOutputResults.XmlElement
                    : DataElementOutputResults.NoContent;
            }
            
            var rowIsempty = GroupingIsEmpty((customReportItem.CustomData.DataRowGroupings), context.Cancel);
            var columnIsEmpty = GroupingIsEmpty((customReportItem.CustomData.DataColumnGroupings), context.Cancel);

            return rowIsempty && columnIsEmpty && hasValue == false
                ? DataElementOutputResults.NoContent
                : DataElementOutputResults.XmlElement;
        }

        /// <summary>
        /// A grouping is a collection of groups of data members; it is non-empty as soon as any
        /// member, or any descendant reached through Children, has at least one custom property.
        /// Null groupings and members without properties count as empty.
        /// </summary>
        private static bool GroupingIsEmpty(DataGroupingCollection groupings, System.Threading.CancellationToken cancel) {
            if(groupings == null) {
                return true;
            }

            for (var i = 0; i < groupings.Count; i++) {
                cancel.ThrowIfCancellationRequested();
                foreach(var dataMember in groupings[i]) {
                    cancel.ThrowIfCancellationRequested();
                    if (!GroupingIsEmpty(dataMember.Children, cancel)) {
                        return false;
                    }

                    if(dataMember.CustomProperties != null && dataMember.CustomProperties.Count > 0) {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The wrapper is written when the item or the context's RenderType is Output, the same
        /// rule the banded list renderer uses. The DataElementValue attribute goes right after the
        /// start element, before any child content, because XmlWriter only accepts attributes
        /// before content.
        /// </summary>
        public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem) {
            if(reportItem == null || (reportItem.DataElementOutput == DataElementOutput.ContentsOnly)) {
                return DataElementOutputResults.NoContent;
            }

            var customReportItem = (reportItem as ICustomReportItem);
            if(customReportItem == null) {
                return DataElementOutputResults.NoContent;
            }

            var retVal = DataElementOutputResults.NoContent;
            var writeElement =
                reportItem.DataElementOutput == DataElementOutput.Output ||
                context.RenderType == DataElementOutput.Output;

            if(writeElement) {
                retVal |= DataElementOutputResults.XmlElement;
                context.Writer.WriteStartElement(reportItem.DataElementName);
                if(!string.IsNullOrEmpty(customReportItem.DataElementValue)) {
                    context.Writer.WriteAttributeString(DataElementValueAttribute, customReportItem.DataElementValue);
                }
            }

            CustomData customData = customReportItem.CustomData;
            if(customData != null) {
                // Row groupings are written before column groupings, into the wrapper or, without
                // it, into the enclosing element.
                retVal |= RenderDataGrouping(context, customData.DataRowGroupings);
                retVal |= RenderDataGrouping(context, customData.DataColumnGroupings);
            }
            
            if(writeElement) {
                context.Writer.WriteEndElement();
            }
            return retVal;
        }

        /// <summary>
        /// Each property becomes an attribute on the element currently open, its name passed
        /// through Utils.XmlEncode and its value through the context's ToXmlString; every property
        /// written adds the XmlAttribute flag.
        /// </summary>
        private static DataElementOutputResults RenderProperties(XmlExportContext context, CustomPropertyCollection properties) {
            if(properties == null) {
                return DataElementOutputResults.NoContent;
            }

            var retVal = DataElementOutputResults.NoContent;
            for(int i = 0; i < properties.Count; i++) {
                context.Cancel.ThrowIfCancellationRequested();

                var property = properties[i];
                context.Writer.WriteAttributeString(Utils.XmlEncode(property.Name), context.ToXmlString(property.Value));
                retVal |= DataElementOutputResults.XmlAttribute;
            }

            return retVal;
        }

        /// <summary>
        /// A hidden member is skipped along with its whole subtree; visible members are written in
        /// grouping order, then member order.
        /// </summary>
        private static DataElementOutputResults RenderDataGrouping(XmlExportContext context, DataGroupingCollection groupings) {
            if(groupings == null) {
                return DataElementOutputResults.NoContent;
            }

            var retVal = DataElementOutputResults.NoContent;
            for(int i = 0; i < groupings.Count; i++) {
                context.Cancel.ThrowIfCancellationRequested();

                foreach(var dataMember in groupings[i]) {
                    context.Cancel.ThrowIfCancellationRequested();
                    if(!dataMember.Hidden) {
                        retVal |= RenderDataMember(context, dataMember);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// A null or ContentsOnly member writes nothing, children included. Only Output opens an
        /// element, named DataMember when DataElementName is null or empty; for any other setting
        /// the properties and children land in the enclosing element.
        /// </summary>
        private static DataElementOutputResults RenderDataMember(XmlExportContext context, DataMember dataMember) {
            if(dataMember == null || (dataMember.DataElementOutput == DataElementOutput.ContentsOnly)) {
                return DataElementOutputResults.NoContent;
            }

            var write = (dataMember.DataElementOutput == DataElementOutput.Output);
            var retVal = DataElementOutputResults.NoContent;
            if(write) {
                retVal |= DataElementOutputResults.XmlElement;
                var name = dataMember.DataElementName;
                context.Writer.WriteStartElement(string.IsNullOrEmpty(name) ? "DataMember" : name);
            }

            // Properties come before children because attributes must be written on the open
            // element before any child element.
            retVal |= RenderProperties(context, dataMember.CustomProperties);
            retVal |= RenderDataGrouping(context, dataMember.Children);

            if(write) {
                context.Writer.WriteEndElement();
            }
            return retVal;
        }
    }
}
