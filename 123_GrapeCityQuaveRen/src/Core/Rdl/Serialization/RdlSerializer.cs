/*
 * Base for per-type RDL serializers: subclasses supply the element name and model type and
 * implement ReadCore and WriteCore, while Read and Write check arguments before delegating. Read
 * restores the shared SerializationContext's Context stack to its entry size, even when ReadCore
 * throws. Helper methods hand nested objects to surrogates from the context's registry, found by
 * element name and namespace or by runtime type. IsAtNamedElement steps the reader to the next
 * child element in a recognised namespace, letting ReadCore loop over children. A static flag
 * shared by every instance changes how cell-contained items are treated.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System;
    using System.Xml;

    internal abstract class RdlSerializer
    {
        /// <summary>
        /// Static, so setting it changes behaviour for all serializers in the process at once, not
        /// for one context.
        /// </summary>
        private static bool _skipCellProcessing;
        private readonly SerializationContext _manager;

        protected RdlSerializer(SerializationContext manager)
        {
            if (manager == null)
                throw new ArgumentNullException(nameof(manager));
            _manager = manager;
        }
        public abstract Type ObjectType { get; }

        public object Read(NamespaceMappingXmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            int startDepth = reader.Depth;
            // Entry size of the context stack: anything ReadCore leaves pushed is popped in
            // finally, e.g. entering with 3 entries and failing with 5 pops 2, so a broken nested
            // read does not corrupt later reads.
            int stackSize = Manager2.Context.Count;
            object result = null;
            try
            {
                result = ReadCore(reader);
            }
            finally
            {
                while (Manager2.Context.Count > stackSize)
                    Manager2.Context.Pop();
            }
            int finalDepth = reader.Depth;
            return result;

        }

        protected abstract object ReadCore(NamespaceMappingXmlReader reader);

        public abstract string ElementName { get; }

        internal SerializationContext Manager2 => _manager;

        // The name some serializers give the context.
        internal SerializationContext RdlContext => _manager;

        public string NamespaceURI => _manager.NamespaceUri;

        public bool IsRdl2008 => _manager.IsRdl2008;
        public bool IsBaseRdl2008 => _manager.IsBaseRdl2008;

        public void Write(object reportObject, XmlWriter writer)
        {
            if (reportObject == null)
                throw new ArgumentNullException(nameof(reportObject));
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            WriteCore(reportObject, writer);
        }

        protected abstract void WriteCore(object item, XmlWriter writer);

        /// <summary>
        /// Gets or sets whether should skip cell processing during serialization/deserialization.
        /// </summary>
        public static bool SkipCellProcessing
        {
            get { return _skipCellProcessing; }
            set { _skipCellProcessing = value; }
        }

        /// <summary>
        /// Gets check value for report item is in a table cell or in a matrix cell and process cell width logic if result is true.
        /// </summary>
        /// <param name="reportItem">Report item for width check.</param>
        /// <returns>True if width check is done in a containing cell, false if not.</returns>
        protected static bool ShouldSkipCellProcessing(GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem)
        {
            // When SkipCellProcessing is set, every item gets false without its parent being
            // inspected.
            if (_skipCellProcessing)
                return false;

            // Only the immediate Parent is tested against these table, matrix and tablix container
            // types.
            return reportItem.Parent is GrapeCity.QuaveRen.PageReportModel.TableCell ||
                   reportItem.Parent is GrapeCity.QuaveRen.PageReportModel.MatrixCell ||
                   reportItem.Parent is GrapeCity.QuaveRen.PageReportModel.DynamicColumnsRows ||
                   reportItem.Parent is GrapeCity.QuaveRen.PageReportModel.Corner ||
                   reportItem.Parent is GrapeCity.QuaveRen.PageReportModel.StaticRowColumn ||
                   reportItem.Parent is GrapeCity.QuaveRen.PageReportModel.Subtotal ||
                   reportItem.Parent is GrapeCity.QuaveRen.PageReportModel.Tablix;
        }

        /// <summary>
        /// Resets the dimensions of the specific report item.
        /// </summary>
        /// <param name="reportItem">Report item with its dimensions.</param>
        protected static void ResetGeometry(GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem)
        {
            reportItem.Left = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
            reportItem.Width = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
            reportItem.Top = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
            reportItem.Height = GrapeCity.QuaveRen.PageReportModel.Length.Empty;
        }
        #region Helper methods

        internal T0 ReadSurrogateNamed<T0>(string elementName, NamespaceMappingXmlReader reader)
            where T0 : class
        {
            // Lookup uses the element name plus the context's current namespace. A missing
            // surrogate gives null, and so does a surrogate result of another type, through the as
            // cast.
            var surrogate = Manager2.Surrogates.GetSurrogate(elementName, Manager2.NamespaceUri);

            return surrogate != null ? surrogate.Read(reader) as T0 : null;
        }

        internal T0 ReadSurrogate<T0>(NamespaceMappingXmlReader reader)
            where T0 : class
        {
            // The element name is the CLR type name, so ReadSurrogate<Style> looks up the
            // surrogate for "Style".
            return ReadSurrogateNamed<T0>(typeof(T0).Name, reader);
        }

        internal T0 ReadSurrogateOrDefault<T0>(NamespaceMappingXmlReader reader, T0 defaultValue)
            where T0 : class
        {
            string elementName = typeof(T0).Name;

            var surrogate = Manager2.Surrogates.GetSurrogate(elementName, Manager2.NamespaceUri);
            // defaultValue is used only when no surrogate is registered. If one exists but returns
            // an object that is not T0, the result is null, not defaultValue.
            return surrogate == null ? defaultValue : surrogate.Read(reader) as T0;
        }

        internal void WriteSurrogateNamed(object obj, string elementName, XmlWriter writer)
        {
            var surrogate = Manager2.Surrogates.GetSurrogate(elementName, NamespaceURI);
            // With no surrogate registered for the name, nothing is written and no error is
            // raised.
            surrogate?.Write(obj, writer);
        }

        internal void WriteSurrogate(object item, XmlWriter writer)
        {
            if (item == null)
                return;
            // Found by the object's runtime type, not a name. Null items and unregistered types
            // produce no output.
            var surrogate = Manager2.Surrogates.GetSurrogate(item.GetType());
            surrogate?.Write(item, writer);
        }

        protected bool IsAtOwnElement(NamespaceMappingXmlReader reader)
        {
            return IsAtNamedElement(reader, ElementName);
        }

        protected bool IsAtNamedElement(NamespaceMappingXmlReader reader, string elementName)
        {
            // An empty element with this name has no children and no end tag, so reading on would
            // wander into following siblings; return false immediately.
            if (reader.IsEmptyElement && elementName == reader.LocalName)
                return false;

            // Each call advances the reader. It returns true positioned on the next element whose
            // namespace is empty, RDL or the extension namespace, skipping other nodes. It returns
            // false at an end tag with this local name or at the end of input.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && (string.IsNullOrEmpty(reader.NamespaceURI) || Manager2.IsRdlNamespace(reader.NamespaceURI) || Manager2.IsDDRdlExtensionNamespace(reader.NamespaceURI))) //xmlns="xxx" vs xmlns:dd="xxx"
                    return true;
                if (reader.NodeType == XmlNodeType.EndElement && elementName == reader.LocalName)
                    break;
            }
            return false;
        }

        protected void WriteNonEmptyValue<T0>(XmlWriter writer, T0 item)
            where T0 : class
        {
            // Null values and values whose ToString is empty are skipped; others are written by
            // the surrogate named after T0.
            if ((object)item != null)
                if (((object)item).ToString() != string.Empty)
                {
                    string name = typeof(T0).Name;
                    WriteSurrogateNamed(item, name, writer);
                }
        }
        #endregion
    }
}
