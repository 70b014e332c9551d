/*
 * Exposes an XPath node set as rows of a data reader, one row per record node. The constructor
 * discovers columns eagerly by walking every record's elements and attributes. GetOrdinal
 * discovers them lazily when it receives an unknown name, which it compiles as an XPath expression
 * against the current record. Both paths append to the same ordinal-to-descriptor and
 * name-to-ordinal maps, so ordinals follow discovery order and FieldCount can grow while reading.
 * Values come from evaluating a column's compiled expression on the current record, and element
 * columns with children yield nested readers over the selected nodes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using GrapeCity.BI.Data.DataProviders.DataProviders;
using GrapeCity.BI.Data.DataProviders.Xml;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
    internal sealed class XPathDataReader : TextDbDataReader
    {
        private readonly XPathNodeIterator _records;
        /// <summary>
        /// This is the record that column expressions are evaluated against. Null means there is no
        /// record, and the accessors then return defaults instead of throwing.
        /// </summary>
        private XPathNavigator _current;
        /// <summary>
        /// True only when a namespace manager was supplied; InitMapping then binds it so that
        /// prefixed names in field expressions resolve.
        /// </summary>
        private readonly bool _hasSource;
        private readonly XmlNamespaceManager _nsMgr;
        private readonly bool _hasRows;
        /// <summary>
        /// Maps ordinals to column descriptors. Every new column takes key _iMap.Count, so the keys
        /// stay 0 to FieldCount-1 with no gaps.
        /// </summary>
        private readonly IDictionary<int, XmlColumnDescriptor> _iMap = new Dictionary<int, XmlColumnDescriptor>();
        /// <summary>
        /// Maps names to ordinals, keyed by an element's local name, '@' plus an attribute name, or
        /// the raw expression passed to GetOrdinal.
        /// </summary>
        private readonly IDictionary<string, int> _sMap = new Dictionary<string, int>();

        public XPathDataReader(XPathNodeIterator records, XmlNamespaceManager nsMgr)
        {
            if (records == null) throw new ArgumentNullException(ResourceStrings.XmlProvider_DataReaderRecordsIsNull);
            if (nsMgr != null)
            {
                _hasSource = true;
                _nsMgr = nsMgr;
                Trace.TraceInformation(ResourceStrings.XmlProvider_DataReaderxmlNamespaceManagerIsNull);
            }
            _records = records;

            // Peeks at the first record through a clone, so _current is set before any Read and
            // GetName and GetOrdinal work up front.
            var checkForEmpty = records.Clone();
            if (checkForEmpty.MoveNext()) _current = checkForEmpty.Current;  

            _hasRows = _current != null;

            // Each record adds only the columns not already seen, so the schema is the union over
            // all records in first-seen order.
            foreach (XPathNavigator item in records)
            {
                ConstructRecordMapping(item, string.Empty, true);
            }
        }

        private void ConstructRecordMapping(XPathNavigator rec, string parentPath, bool isRoot)
        {
            if (rec == null)
                return;
            // rPath is the slash-terminated path from the record to rec's parent. It is empty for
            // the record itself and for its direct children.
            string rPath = string.IsNullOrEmpty(parentPath) ? "" : parentPath + "/";

            var children = rec.SelectChildren(XPathNodeType.Element);
            // Columns are keyed by local name only, so an element name already mapped at any
            // depth, or in an earlier record, keeps its first descriptor.
            if (_sMap.ContainsKey(rec.LocalName) == false)
            {
                // Leaf elements become simple values typed as string, since Value is a string.
                // Elements with child elements become nested-reader columns.
                var map = (children.Count == 0)
                              ? new XmlColumnDescriptor(OrdinalMapKind.SimpleValue, rec.Compile(isRoot ? "." : rPath + rec.LocalName),
                                               rec.Value.GetType(), rec.LocalName)
                              : new XmlColumnDescriptor(OrdinalMapKind.DataReader, rec.Compile(isRoot ? "." : rPath + rec.LocalName),
                                               typeof(IDataReader), rec.LocalName);

                _iMap[_iMap.Count] = map;
                _sMap[rec.LocalName] = _iMap.Count - 1;
            }

            // Captured before the navigator moves onto attributes, where LocalName would report
            // the attribute's name instead.
            string parentPath1 = rec.LocalName;
            if (rec.MoveToFirstAttribute())
            {
                do
                {
                    if (rec.LocalName == "xmlns")
                        continue;
                    // The '@' prefix keeps attribute keys apart from an element of the same name.
                    // Below the record, attribute paths are rPath plus the element name plus
                    // /@name, e.g. Item/@code.
                    string atrPath = "@" + rec.LocalName;
                    //No support for repeatable attributes yet.
                    if (_sMap.ContainsKey(atrPath))
                        continue;
                    _iMap[_iMap.Count] = new XmlColumnDescriptor(OrdinalMapKind.SimpleValue,
                                                        rec.Compile(isRoot ? "@" + rec.LocalName : rPath + parentPath1 + "/@" + rec.LocalName),
                                                        rec.Value.GetType(), atrPath);
                    _sMap[atrPath] = _iMap.Count - 1;
                }
                while (rec.MoveToNextAttribute());
                // Moves the navigator back to the element, because rec.LocalName is used again
                // when recursing into children.
                rec.MoveToParent();
            }
            foreach (XPathNavigator child in children)
            {
                if (child != null && !string.IsNullOrEmpty(child.LocalName) && child.LocalName != "xsl:stylesheet")
                {
                    // Children of the record itself get an empty parent path; deeper children
                    // extend the path by this element's name.
                    if (isRoot)
                    {
                        ConstructRecordMapping(child, rPath, false);
                    }
                    else
                    {
                        ConstructRecordMapping(child, rPath + rec.LocalName, false);
                    }
                }
            }
        }

        public override bool Read()
        {
            bool m = _records.MoveNext();
            // Keeps _current in step with the iterator, so every accessor evaluates against the
            // row just moved to.
            _current = _records.Current;
            return m;
        }

        public override Type GetFieldType(int fieldIndex)
        {
            // With no current record the map is not consulted and object is reported.
            if (_current == null) return typeof (object);
            XmlColumnDescriptor map;
            if (_iMap.TryGetValue(fieldIndex, out map) == false)
                throw new ArgumentOutOfRangeException(ResourceStrings.XmlProvider_XmlDataReaderFieldIndexOutOfRange,
                                                      ResourceStrings.ErrorMessage_InvalidFieldOrdinal);
            return map.TargetType;
        }

        public override string GetName(int fieldIndex)
        {
            if (_current == null)
            {
                Trace.TraceInformation(ResourceStrings.XmlProvider_FieldNameEmpty);
                return "";
            }
            XmlColumnDescriptor map;
            if (_iMap.TryGetValue(fieldIndex, out map) == false)
                throw new ArgumentOutOfRangeException(ResourceStrings.XmlProvider_GetNameOutOfRange,
                                                      ResourceStrings.ErrorMessage_InvalidFieldOrdinal);
            return map.Name;
        }

        public override int GetOrdinal(string fieldName)
        {
            if (_current == null)
            {
                const string message = "Current record is null";
                Trace.TraceInformation(message);
                // Returns -1 to signal no record. Nothing is cached, so the same name is resolved
                // again once a record exists.
                return -1;
            }

// ReSharper disable ConditionIsAlwaysTrueOrFalse
            if (fieldName == null)
// ReSharper restore ConditionIsAlwaysTrueOrFalse
                throw new ArgumentNullException(ResourceStrings.SystemData_NotAllowedNullFieldName);

            int ordinal;
            // Cached names, including element names found by the constructor, return at once. Any
            // other name is compiled as XPath and becomes a new column, and a name that is not
            // valid XPath makes Compile throw.
            if (_sMap.TryGetValue(fieldName, out ordinal)) return ordinal;
            
            ordinal = InitMapping(fieldName);
            // Caching uses the exact string, so two spellings of one path get two ordinals.
            _sMap[fieldName] = ordinal;
            return ordinal;
        }

        private int InitMapping(string fieldName)
        {
            // The column's kind and type come from whichever record is current when the name is
            // first asked for.
            XPathExpression path = _current.Compile(fieldName);
            if (_hasSource)
            {
                path.SetContext(_nsMgr);
            }
            // Non-node results keep their runtime type; for example, "count(Item)" gives a double
            // and "Item = 'x'" gives a bool.
            object target = _current.Evaluate(path);

            if (target is XPathNodeIterator == false)
            {
                var prop = new XmlColumnDescriptor(OrdinalMapKind.SimpleValue, path, target.GetType(), fieldName);
                _iMap[_iMap.Count] = prop;
                return _iMap.Count - 1;
            }
            var selection = (XPathNodeIterator) target;
            if (selection.Count == 0)
            {
				if (fieldName.IndexOf(":", StringComparison.Ordinal) == -1)
				{
					Trace.TraceWarning("Empty selection for a field: {0}", fieldName);
				}
                // XPathNavigator.Value is a string, so an empty selection still yields a string
                // column.
                var prop = new XmlColumnDescriptor(OrdinalMapKind.SimpleValue, path, selection.Current.Value.GetType(), fieldName);
                _iMap[_iMap.Count] = prop;
                return _iMap.Count - 1;
            }

            // Only the first selected node decides the kind: with no children of its own node type
            // it is a value, otherwise it is a nested reader.
            selection.MoveNext();

            if (selection.Current.SelectChildren(selection.Current.NodeType).Count == 0)
            {
                var prop = new XmlColumnDescriptor(OrdinalMapKind.SimpleValue, path, selection.Current.Value.GetType(), fieldName);
                _iMap[_iMap.Count] = prop;
                
            }
            else
            {
                var prop = new XmlColumnDescriptor(OrdinalMapKind.DataReader, path,typeof(IDataReader), fieldName);
                _iMap[_iMap.Count] = prop;
                
            }
            return _iMap.Count - 1;
        }

        public override int FieldCount
        {
            // Counts every column found so far, including those GetOrdinal added, so the count can
            // rise during reading.
            get { return _iMap.Count; }
        }

        public override bool HasRows
        {
            get { return _hasRows; }
        }

        protected override DbDataReader GetDbDataReader(int fieldIndex)
        {
            if (_current == null)
            {
                const string message = "Current is null";
                Trace.TraceInformation(message);
                return null;
            }

            XmlColumnDescriptor map;
            if (_iMap.TryGetValue(fieldIndex, out map) == false)
                throw new ArgumentOutOfRangeException(ResourceStrings.XmlProvider_XmlDataReaderFieldIndexOutOfRange,
                                                      ResourceStrings.ErrorMessage_InvalidFieldOrdinal);
            if (map.MapKind != OrdinalMapKind.DataReader)
                throw new InvalidOperationException(
                    ResourceStrings.XmlProvider_XmlDataReaderItemOutOfBounds);

            // Selects relative to the current record and passes the namespace manager on. The
            // nested reader therefore resolves the same prefixes and builds its own columns from
            // the selected nodes.
            return new XPathDataReader(_current.Select(map.Expression), _nsMgr);

        }

        public override object GetValue(int fieldIndex)
        {
            if (_current == null)
            {
                Trace.TraceInformation(ResourceStrings.XmlProvider_DataReaderValueIsNull);
                return null;
            }
            XmlColumnDescriptor map;
            if (_iMap.TryGetValue(fieldIndex, out map) == false)
                throw new ArgumentOutOfRangeException(ResourceStrings.XmlProvider_XmlDataReaderFieldIndexOutOfRange,
                                                      ResourceStrings.ErrorMessage_InvalidFieldOrdinal);

            return EvaluateValue(map.Expression);
        }

        
        public object EvaluateValue(XPathExpression path)
        { 
            // Element columns also come through here. A node set returns only its first node's
            // string value, and an empty node set gives null.
            object target = _current.Evaluate(path);

            var selection = target as XPathNodeIterator;
            if (selection == null)
                return target;
            if (selection.Count == 0)
                return null;

            selection.MoveNext();

            return selection.Current.Value;

        }


        /// <summary>
        /// Replaces the base Close, which throws, so callers can close this reader without an
        /// exception.
        /// </summary>
        public override void Close()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // After disposal, accessors fall back to their no-record results: null, -1, an empty
            // name or typeof(object).
            _current = null;
        }

    }
}
