/*
 * Reads the child elements that every report item shares from an XML reader into a ReportItem
 * object. TryReadReportItemElement is static and takes the concrete serializer as a parameter, so
 * each derived serializer can call it first and then fall back to its own element handling. It
 * chooses a branch from the reader's current local name and returns true only when one of its
 * cases handled the element.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization {
    using GrapeCity.QuaveRen.PageReportModel;
    
    
    /// <summary>
    /// Abstract base for serializers of report item types, and T must have a parameterless
    /// constructor.
    /// </summary>
    internal abstract class ReportItemSurrogate<T> : ElementSerializer<T> where T: new () {
        
        protected ReportItemSurrogate(SerializationContext manager, string elementName) : 
                base(manager, elementName) {
        }
        
        /// <summary>
        /// The surr argument supplies the instance readers wuv and wuw for Visibility, Custom and
        /// Style, which a static method cannot reach on its own.
        /// </summary>
        protected static bool TryReadReportItemElement(XmlElementReader reader, ReportItem reportItem, ElementSerializer<T> surr) {
            // Only the local name is compared, so an element with one of these names matches
            // whatever its namespace is.
            string localName = reader.LocalName;
            switch (localName) {
                case "Left":
                    reportItem.Left = wvi(reader, 0F, 160F);
                    return true;
                case "Top":
                    reportItem.Top = wvi(reader, 0F, 160F);
                    return true;
                case "Height":
                    reportItem.Height = wvi(reader, 0F, 160F);
                    return true;
                case "Width":
                    reportItem.Width = wvi(reader, 0F, 160F);
                    return true;
                case "Visibility":
                    reportItem.Visibility = surr.wuv<Visibility>("Visibility", reader);
                    return true;
                case "DataElementName":
                    reportItem.DataElementName = reader.ReadString();
                    return true;
                case "DataElementOutput":
                    // The item's current DataElementOutput value is passed to ReadEnum along with
                    // the reader.
                    reportItem.DataElementOutput = EnumReader.ReadEnum<DataElementOutput>(reader, reportItem.DataElementOutput, false);
                    return true;
                case "DocumentMapLabel":
                // DocumentMapLabel and Label both set Label, so if both appear, the one read last
                // wins.
                case "Label":
                    reportItem.Label = wvh(reader);
                    return true;
                case "Bookmark":
                    reportItem.Bookmark = wvh(reader);
                    return true;
                case "Style":
                    reportItem.Style = surr.wuw<GrapeCity.QuaveRen.PageReportModel.Style>(reader);
                    return true;
                case "ToolTip":
                    reportItem.ToolTip = wvh(reader);
                    return true;
                case "ZIndex":
                    // ZIndex goes through wvf with integer arguments 0 and int.MaxValue, not
                    // through wvi like the four position fields.
                    reportItem.ZIndex = wvf(reader, 0, int.MaxValue);
                    return true;
                case "Custom":
                    reportItem.Custom = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Custom>("Custom", reader);
                    return true;
            }
            // Returning false leaves the item untouched and tells the caller the element is its
            // own to read.
            return false;
        }
    }
}
