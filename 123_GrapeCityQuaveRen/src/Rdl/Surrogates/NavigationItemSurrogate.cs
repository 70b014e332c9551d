/*
 * Maps a NavigationItem to and from its XML element, which holds a nested report item and a report
 * item reference. Reading hands each child element to ReadElementProp through the base ReadNode
 * loop. Writing emits the nested item first, then the reference.
 */
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Handles serialization/deserialization of NavigationItems.
    /// </summary>
    internal sealed class NavigationItemSurrogate : SurrogateBase<NavigationItem>
    {
        /// <summary>
        /// Surrogate's object constructor.
        /// </summary>
        /// <param name="manager">Manager instance</param>
        public NavigationItemSurrogate(Manager manager) : base(manager, ReportStructure.Element.NavigationItem) { }

        /// <summary>
        /// Reads navigation item.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="navigationItem">Navigation item</param>
        protected override void ReadElement(ManagedXmlReader reader, NavigationItem navigationItem)
        {
            // ReadNode calls ReadElementProp for each child element, with the reader placed on
            // that child.
            ReadNode(reader, navigationItem, ReadElementProp);
        }

        /// <summary>
        /// Returns true when it consumed the current child. For any other local name it returns
        /// false, and ReadNode decides what to do with that element.
        /// </summary>
        private static bool ReadElementProp(NavigationItem navigationItem, ManagedXmlReader reader, SurrogateBase<NavigationItem> surr)
        {
            switch (reader.LocalName)
            {
                case ReportStructure.Element.ReportItemReference:
                    navigationItem.ReportItemReference = reader.ReadString();
                    break;
                case ReportStructure.Element.ReportItem:
                    // The nested report item is read by the surrogate registered for the element's
                    // own name.
                    var reportItem = surr.ReadUsingSurrogate<ReportItem>(reader.LocalName, reader);
                    // A null result leaves any ReportItem already on the model unchanged, rather
                    // than clearing it.
                    if (reportItem != null)
                    {
                        navigationItem.ReportItem = reportItem;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes navigation item.
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="navigationItem">Navigation item</param>
        protected override void WriteElement(XmlWriter writer, NavigationItem navigationItem)
        {
            WriteNode(writer, ElementName, navigationItem, (w, item, surr) =>
            {
                // The surrogate is looked up from the runtime object. If none is registered, the
                // `?.` skips the item and no element is written for it.
                if (item.ReportItem != null)
                {
                    surr.Manager.Surrogates.GetSurrogate(item.ReportItem)?.Write(item.ReportItem, w);
                }
                // The reference is written whether or not a ReportItem was written above.
                w.WriteElementString(ReportStructure.Element.ReportItemReference, item.ReportItemReference);
            });
        }
    }
}
