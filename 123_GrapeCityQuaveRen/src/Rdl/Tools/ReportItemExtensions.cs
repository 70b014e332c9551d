/*
 * Helpers for single report items: a display type name, an overlap test on item rectangles, and a
 * deep Clone. Clone prefers the item's own ICloneable implementation. Otherwise it writes the item
 * to XML in memory through the serialization surrogate for its runtime type, then reads that XML
 * back through the same surrogate with ReadObject.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
    /// <summary>
    /// ReportItem Extensions 
    /// </summary>
    public static class ReportItemExtensions
    {
        /// <summary>
        /// Convert the ReportItem type to a string.
        /// </summary>
        /// <param name="item">ReportItem of any type.</param>
        /// <returns>A string for the type.</returns>
        public static string GetReportItemTypeName(this ReportItem item)
        {
            var customReportItem = item as CustomReportItem;
            // A custom report item gives its Type string, and every other item gives its runtime
            // class name.
            if (customReportItem == null) { return item.GetType().Name; }
            return customReportItem.Type;
        }

        internal static bool AreItemsOverlapped(ReportItem firstItem, ReportItem secondItem)
        {
            // Lines and containers never count as overlapping, whatever their positions.
            if (firstItem is Line || firstItem is Container ||
                secondItem is Line || secondItem is Container)
                return false;
            var firstItemWidth = firstItem.Width.ToTwips();
            var firstItemHeight = firstItem.Height.ToTwips();
            // A negative size is allowed because the edges are swapped. For example, Left 200 with
            // Width -50 twips gives the span 150 to 200.
            var utleft1 = firstItemWidth > 0 ? firstItem.Left.ToTwips() : (firstItem.Left.ToTwips() + firstItemWidth);
            var utop1 = firstItemHeight > 0 ? firstItem.Top.ToTwips() : (firstItem.Top.ToTwips() + firstItemHeight);
            var lbright1 = firstItemWidth > 0 ? (firstItem.Left.ToTwips() + firstItemWidth) : firstItem.Left.ToTwips();
            var lbbottom1 = firstItemHeight > 0 ? (firstItem.Top.ToTwips() + firstItemHeight) : firstItem.Top.ToTwips();

            var secondItemWidth = secondItem.Width.ToTwips();
            var secondItemHeight = secondItem.Height.ToTwips();
            var utleft2 = secondItemWidth > 0 ? secondItem.Left.ToTwips() : (secondItem.Left.ToTwips() + secondItemWidth);
            var utop2 = secondItemHeight > 0 ? secondItem.Top.ToTwips() : (secondItem.Top.ToTwips() + secondItemHeight);
            var lbright2 = secondItemWidth > 0 ? (secondItem.Left.ToTwips() + secondItemWidth) : secondItem.Left.ToTwips();
            var lbbottom2 = secondItemHeight > 0 ? (secondItem.Top.ToTwips() + secondItemHeight) : secondItem.Top.ToTwips();
            // The comparisons are strict, so items that only share an edge are not overlapped. For
            // example, one spanning 0 to 100 twips and another starting at 100 do not overlap.
            return lbright1 > utleft2 && utleft1 < lbright2 && lbbottom1 > utop2 && utop1 < lbbottom2;
        }

        /// <summary>
        /// Creates a deep copy of the <see cref="ReportItem"/>.
        /// </summary>
        /// <param name="item">ReportItem of any type.</param>
        /// <returns>A deep copy of the ReportItem</returns>
        public static TItem Clone<TItem>(this TItem item) where TItem : IReportComponent
        {
            // An item that implements ICloneable is copied by its own Clone and never serialized.
            if (item is ICloneable cloneable)
            {
                return (TItem) cloneable.Clone();
            }

            var manager = new SerializationContext();
            // Looked up by runtime type, so a derived item uses its own surrogate even when TItem
            // is a base type.
            var surrogate = manager.Surrogates.GetSurrogate(item.GetType());
            if (surrogate == null) { throw new Exception("Surrogate not found for the: " + typeof(TItem).Name); }

            MemoryStream ms = new MemoryStream();
            // Disposing the writer flushes it, so ms holds the complete XML before ToArray copies
            // it into a fresh stream for reading.
            using (XmlWriter wr = XmlWriter.Create(ms))
            {
                surrogate.Write(item, wr);
            }

            return surrogate.ReadObject<TItem>(new MemoryStream(ms.ToArray()));
        }

        private static T ReadObject<T>(this RdlSerializer surrogate, Stream masterFile)
        {
            // The reader is set up with the surrogate's Manager2 context and the schemas that
            // context returns.
            var manager = surrogate.Manager2;

            var schema = manager.GetSchemas();
            var masterReader = new NamespaceMappingXmlReader(new XmlTextReader(masterFile), manager, schema);

            //advancing the reader into the child level
            masterReader.Read();
            masterReader.Read();

            return (T)surrogate.Read(masterReader);
        }
    }
}
