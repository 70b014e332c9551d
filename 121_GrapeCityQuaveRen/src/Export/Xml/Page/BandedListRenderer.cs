/*
 * Writes a banded list report item as XML, and predicts beforehand whether it would write
 * anything. GetRenderResultHint walks the header, footer, detail bands and the group tree through
 * BandIsEmpty, DetailsIsEmpty and GroupsIsEmpty, which ask the context for the hint of each child
 * item and stop at the first one with content. Render writes an optional wrapping element, then
 * the header, details, groups and footer in that order. RenderGroupsCollection and RenderGroup
 * recurse into subgroups, and RenderBand hands each band's items back to the context to render.
 * Result flags are combined with bitwise OR, and each loop checks the context's cancellation
 * token.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

namespace GrapeCity.QuaveRen.Export.Xml.Page {
    internal sealed class BandedListRenderer : ReportItemXmlRenderer {
        /// <summary>
        /// Appended to the list's or group's DataElementName to name header and footer elements, so
        /// a list named List1 gets List1_Header and List1_Footer.
        /// </summary>
        private const String HeaderSuffix = "_Header";
        private const String FooterSuffix = "_Footer";
        /// <summary>
        /// Fixed element name for every detail band, whatever list or group the band belongs to.
        /// </summary>
        private const String DetailsElementName = "Detail";

        /// <summary>
        /// Predicts output without writing. A ContentsOnly item or an item that is not a banded
        /// list yields NoContent; otherwise the result is XmlElement as soon as any of the four
        /// parts holds an item whose own hint is not NoContent.
        /// </summary>
        public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem) {
            if(reportItem.DataElementOutput == DataElementOutput.ContentsOnly) {
                return DataElementOutputResults.NoContent;
            }

            var bandedList = reportItem as IBandedList;
            if(bandedList == null) {
                return DataElementOutputResults.NoContent;
            }

            // All four checks run even when an earlier one has already found content, and each may
            // throw when cancellation is requested.
            var headerIsEmpty = BandIsEmpty(context, bandedList.Header);
            var footerIsEmpty = BandIsEmpty(context, bandedList.Footer);
            var detailsIsEmpty = DetailsIsEmpty(context, bandedList.Details);
            var groupsIsEmpty = GroupsIsEmpty(context, bandedList.Groups);

            return headerIsEmpty && footerIsEmpty && detailsIsEmpty && groupsIsEmpty
                ? DataElementOutputResults.NoContent
                : DataElementOutputResults.XmlElement;
        }

        /// <summary>
        /// Returns true when there are no groups, when the first group is ContentsOnly, or when no
        /// group has a non-empty header, footer, details or subgroups. The subgroup check recurses
        /// down the whole group tree and returns false at the first content it finds.
        /// </summary>
        private static Boolean GroupsIsEmpty(XmlExportContext context, IItemCollection<IBandedListGroup> groups) {
            // If we don't have any group we are done
            if(groups == null || groups.Count == 0) {
                return true;
            }

            // If the first group does not want data we are done.
            if(groups[0].DataElementOutput == DataElementOutput.ContentsOnly) {
                return true;
            }

            foreach(var group in groups) {
                context.Cancel.ThrowIfCancellationRequested();

                // If we have any content we are not empty.
                if(!BandIsEmpty(context, group.GroupHeader)) {
                    return false;
                }

                if(!BandIsEmpty(context, group.GroupFooter)) {
                    return false;
                }

                if(!DetailsIsEmpty(context, group.Details)) {
                    return false;
                }

                if(!GroupsIsEmpty(context, group.SubGroups)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null collection counts as empty, as does one with no bands; otherwise the result is
        /// true only when every detail band is empty under BandIsEmpty.
        /// </summary>
        private static Boolean DetailsIsEmpty(XmlExportContext context, IItemCollection<IBand> details) {
            if(details == null) {
                return true;
            }

            foreach(var detailBand in details) {
                context.Cancel.ThrowIfCancellationRequested();

                if(BandIsEmpty(context, detailBand) == false) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A band is empty when it is null, has no item collection, or every item in it reports
        /// NoContent through the context's GetRenderResultHint, so nested items are judged by their
        /// own hints and not by this class.
        /// </summary>
        private static Boolean BandIsEmpty(XmlExportContext context, IReportItemContainer band) {
            if(band == null) {
                return true;
            }

            if(band.ReportItems == null) {
                return true;
            }

            foreach(var reportItem in band.ReportItems) {
                context.Cancel.ThrowIfCancellationRequested();

                if((context.GetRenderResultHint(reportItem) != DataElementOutputResults.NoContent)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the list; a ContentsOnly item or an item that is not a banded list writes
        /// nothing. Without the wrapping element, the header, detail, group and footer elements are
        /// written directly into the parent element.
        /// </summary>
        public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem) {
            if(reportItem.DataElementOutput == DataElementOutput.ContentsOnly) {
                return DataElementOutputResults.NoContent;
            }

            var bandedList = (reportItem as IBandedList);
            if(bandedList == null) {
                return DataElementOutputResults.NoContent;
            }

            var retVal = DataElementOutputResults.NoContent;
            // An item whose own setting is neither Output nor ContentsOnly still gets its wrapper
            // when the context's RenderType is Output.
            var writeElement =
                reportItem.DataElementOutput == DataElementOutput.Output ||
                context.RenderType == DataElementOutput.Output;

            if(writeElement) {
                // This start element is paired with the WriteEndElement below under the same
                // condition, which keeps the writer's nesting balanced.
                context.Writer.WriteStartElement(reportItem.DataElementName);
                retVal |= DataElementOutputResults.XmlElement;
            }
            // Write grouping header
            retVal |= RenderBand(context, bandedList.Header, reportItem.DataElementName + HeaderSuffix);

            // Write all last instance items.
            retVal |= RenderDetails(context, bandedList.Details);


            // Groups come after the list's own details and before its footer.
            retVal |= RenderGroupsCollection(context, bandedList.Groups);

            // Write grouping footer
            retVal |= RenderBand(context, bandedList.Footer, reportItem.DataElementName + FooterSuffix);

            if(writeElement) {
                context.Writer.WriteEndElement();
            }

            return retVal;
        }

        /// <summary>
        /// Writes all groups inside one collection element named after the first group's
        /// DataCollectionName. The collection is skipped entirely when it is null, has no groups,
        /// or GroupsIsEmpty judges it empty, so no bare collection element is written.
        /// </summary>
        private static DataElementOutputResults RenderGroupsCollection(XmlExportContext context, IItemCollection<IBandedListGroup> bandedListGroups) {
            if(bandedListGroups == null) {
                return DataElementOutputResults.NoContent;
            }

            if(bandedListGroups.Count == 0) {
                return DataElementOutputResults.NoContent;
            }

            if(GroupsIsEmpty(context, bandedListGroups)) {
                return DataElementOutputResults.NoContent;
            }

            var returnValue = DataElementOutputResults.NoContent;
            var group = bandedListGroups[0];

            // Only the first group's DataCollectionName names the shared wrapper; each group then
            // writes its own DataElementName inside it.
            context.Writer.WriteStartElement(group.DataCollectionName);
            foreach(var g in bandedListGroups) {
                context.Cancel.ThrowIfCancellationRequested();
                // The flags gathered so far are passed in as RenderGroup's starting result, so
                // each call returns them OR-ed with its own.
                returnValue |= RenderGroup(context, g, returnValue);
            }

            context.Writer.WriteEndElement();

            return DataElementOutputResults.NoContent;
        }

        /// <summary>
        /// Writes one group element named by its DataElementName, holding header, details,
        /// subgroups and footer in that order. A ContentsOnly group is dropped entirely, bands
        /// included, and returns NoContent; in every other case the group element is written.
        /// </summary>
        private static DataElementOutputResults RenderGroup(XmlExportContext context, IBandedListGroup group, DataElementOutputResults result) {
            if(group.DataElementOutput == DataElementOutput.ContentsOnly) {
                return DataElementOutputResults.NoContent;
            }

            context.Writer.WriteStartElement(group.DataElementName);

            // Write grouping header
            result |= RenderBand(context, group.GroupHeader, group.DataElementName + HeaderSuffix);

            // Write all instance items of this group.
            result |= RenderDetails(context, group.Details);

            // Recursion into subgroups sits between details and footer, so nested group elements
            // appear before this group's footer.
            result |= RenderGroupsCollection(context, group.SubGroups);

            // Write grouping footer
            result |= RenderBand(context, group.GroupFooter, group.DataElementName + FooterSuffix);


            context.Writer.WriteEndElement();
            return result;
        }

        /// <summary>
        /// Writes each detail band as its own Detail element, in collection order; a null or empty
        /// collection writes nothing.
        /// </summary>
        private static DataElementOutputResults RenderDetails(XmlExportContext context, IItemCollection<IBand> detailBandCollection) {
            if(detailBandCollection == null || detailBandCollection.Count == 0) {
                return DataElementOutputResults.NoContent;
            }

            var returnValue = DataElementOutputResults.NoContent;
            foreach(var band in detailBandCollection) {
                context.Cancel.ThrowIfCancellationRequested();
                returnValue |= RenderBand(context, band, DetailsElementName);
            }

            return returnValue;
        }

        /// <summary>
        /// Writes elementName around the band's items even when every item renders nothing, so an
        /// empty band still yields an empty element; only a null band or a null item collection is
        /// skipped. The flags come from the context's RenderChildren.
        /// </summary>
        private static DataElementOutputResults RenderBand(XmlExportContext context, IReportItemContainer band, string elementName) {
            if(band == null || (band.ReportItems == null)) {
                return DataElementOutputResults.NoContent;
            }

            context.Writer.WriteStartElement(elementName);
            var returnValue = context.RenderChildren(band.ReportItems);
            context.Writer.WriteEndElement();

            return returnValue;
        }
    }

}
