/*
 * Moves AcroForm field values between the document and FDF, XFDF, a plain XML layout and in-memory
 * key/value arrays, and also holds license handling, the evaluation watermark and a few low-level
 * write helpers. Every import first builds a tree of FieldValueNode entries (key, value list,
 * optional rich text, children) from its source, then hands that tree to ApplyImportedValues,
 * which walks it alongside the document's field tree, matching names level by level. Exports
 * gather a FormFieldNode tree with CollectFormFields and serialize it: the FDF export writes the
 * catalog as object 1 and the field objects after it, and the two XML exports write element trees.
 * The Stream overloads do the work; the file-name overloads only open a FileStream and delegate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;

using LicenseManager = GrapeCity.Documents.Core.LicenseManager;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// 表示PDF文档。
    /// </summary>
    public partial class EldeRaDocument
    {
        #region PublicMethod
        #region 表单数据导入输出
        /// <summary>
        /// Recursively copies a parsed value tree onto a field tree: each node is matched by its
        /// Key against the Name of fields at the same level only. A node whose key matches nothing
        /// is skipped together with its whole subtree, so a wrong parent name hides all of its
        /// children.
        /// </summary>
        private void ApplyImportedValues(IList<Field> fields, List<FieldValueNode> nodes)
        {
            foreach (var node in nodes)
            {
                // Takes the first field with this name; a second sibling with the same name never
                // receives values from this node.
                Field field = fields.FirstOrDefault(f => f.Name == node.Key);
                if (field == null)
                {
                    continue;
                }
                // When the values cannot be parsed for this field type, PdfValue keeps its old
                // value, but the rich-text step below still runs.
                if (field.TryParseValues(node.Values, out IPdfObject pdfValue))
                {
                    field.PdfValue = pdfValue;
                }
                // Text fields always get RichTextValue overwritten, including with null when the
                // source carried no rich text.
                if (field is TextField textField)
                {
                    textField.RichTextValue = node.Value;
                }
                // Recursing on the matched pair keeps the lookup scoped: a child node is only ever
                // compared with the children of the field that matched its parent.
                ApplyImportedValues(field.Children, node.Children);
            }
        }

        /// <summary>
        /// Turns XFDF field elements into value nodes. An element without a non-empty name
        /// attribute is dropped along with any nested fields, and a named element is kept only if
        /// it has at least one value, rich-text or nested field element.
        /// </summary>
        void ParseXfdfFields(XmlNodeList fields, List<FieldValueNode> fieldNameValue, XmlNamespaceManager namespaceManager)
        {
            foreach (XmlNode field in fields)
            {
                XmlAttribute attrName = field.Attributes.GetNamedItem("name") as XmlAttribute;
                if (attrName != null && !string.IsNullOrEmpty(attrName.Value))
                {
                    // All three queries use the "x" prefix bound to the XFDF namespace by the
                    // caller; unprefixed names would not match elements in that default namespace.
                    XmlNodeList values = field.SelectNodes("x:value", namespaceManager);
                    XmlNodeList fieldNodes = field.SelectNodes("x:field", namespaceManager);
                    XmlNodeList richtextValue = field.SelectNodes("x:value-richtext", namespaceManager);
                    if ((values != null && values.Count > 0) || ((richtextValue != null && richtextValue.Count > 0) 
                                || (fieldNodes != null && fieldNodes.Count > 0)))
                    {
                        FieldValueNode nameValue = new FieldValueNode();
                        nameValue.Key = attrName.Value;
                        if (values != null)
                        {
                            // Each value element becomes one entry, so a multi-select list
                            // exported as several value elements comes back as several values in
                            // document order.
                            foreach (XmlNode valueNode in values)
                            {
                                nameValue.Values.Add(valueNode.InnerText);
                            }
                        }
                        // Rich text is taken only when there is exactly one value-richtext
                        // element; two or more are ignored entirely.
                        if (richtextValue != null && richtextValue.Count == 1)
                        {
                            string richText = richtextValue[0].InnerXml;
                            // The stored rich text always begins with the XmlDeclaration constant,
                            // prepended only if the inner XML does not already start with it.
                            if (!richText.StartsWith(XmlDeclaration))
                            {
                                richText = XmlDeclaration + richText;
                            }
                            nameValue.Value = richText;
                        }
                        if (fieldNodes != null)
                        {
                            ParseXfdfFields(fieldNodes, nameValue.Children, namespaceManager);
                        }
                        fieldNameValue.Add(nameValue);
                    }
                }
            }
        }

        /// <summary>
        /// Turns elements of the plain XML format into value nodes. Unlike the XFDF parser it keeps
        /// every element, even one with no text, so an empty element yields a node with one
        /// empty-string value.
        /// </summary>
        void ParseXmlFields(XmlNodeList nodes, List<FieldValueNode> fieldNameValue, XmlNamespaceManager namespaceManager)
        {
            foreach (XmlNode node in nodes)
            {
                FieldValueNode fnv = new FieldValueNode();
                // The key comes from the original attribute in the xfdf-transition namespace when
                // present, because that attribute carries the field name when it could not be used
                // as an element name; otherwise the element name itself is the key.
                XmlAttribute idAttr = node.Attributes.GetNamedItem("original", "http://ns.adobe.com/xfdf-transition/") as XmlAttribute;
                if (idAttr != null)
                {
                    fnv.Key = idAttr.Value;
                }
                else
                {
                    fnv.Key = node.Name;
                }
                // Value child elements take priority: if any exist, the element's other content is
                // not examined.
                var valNode = node.SelectNodes("value");
                if (valNode != null && valNode.Count > 0)
                {
                    foreach (XmlNode val in valNode)
                    {
                        fnv.Values.Add(val.InnerText);
                    }
                }
                else
                {
                    // An element whose first child is an element is treated as a parent field and
                    // recursed into; otherwise its whole inner text is a single value.
                    if (node.HasChildNodes && node.FirstChild is XmlElement)
                    {
                        ParseXmlFields(node.ChildNodes, fnv.Children, namespaceManager);
                    }
                    else
                    {
                        fnv.Values.Add(node.InnerText);
                    }
                }
                fieldNameValue.Add(fnv);
            }
        }

        /// <summary>
        /// Builds value nodes from an FDF Fields array: T supplies the key, V the values, RV the
        /// rich text and Kids the children.
        /// </summary>
        static void ParseFdfFields(IPdfArray fields, List<FieldValueNode> fieldNameValue)
        {
            for (int i = 0; i < fields.Count(); i++)
            {
                if (fields.TryGet(i, out IPdfDict fieldDict, true))
                {
                    if (fieldDict.TryGet(PdfName.Std.T, out IPdfString fieldName, false))
                    {
                        string name = fieldName.AsString();
                        if (!string.IsNullOrEmpty(name))
                        {
                            FieldValueNode nameValue = new FieldValueNode() { Key = name };
                            if (fieldDict.TryGet(PdfName.Std.V, out IPdfObject val, true))
                            {
                                // An array V, as for a multi-select list, contributes one string
                                // per element; any other V object contributes exactly one string.
                                if (val is IPdfArray valArray)
                                {
                                    foreach (var item in valArray.Array)
                                    {
                                        nameValue.Values.Add(PdfObjectToString(item));
                                    }
                                }
                                else
                                {
                                    nameValue.Values.Add(PdfObjectToString(val));
                                }
                            }
                            // RV is read unconditionally and stays null when absent.
                            nameValue.Value = fieldDict.GetString(PdfName.Std.RV, null);

                            if (fieldDict.TryGet(PdfName.Std.Kids, out IPdfArray kidsArray, true))
                            {
                                ParseFdfFields(kidsArray, nameValue.Children);
                            }
                            // A node is kept only when it has values or children; a field carrying
                            // only RV is dropped, so its rich text is not imported.
                            if (nameValue.Values.Count > 0 || nameValue.Children.Count > 0)
                            {
                                fieldNameValue.Add(nameValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将表单字段数据导出到指定的流，导出文件类型是 FDF（Forms Data Format）。
        /// </summary>
        /// <param name="stream">导出目标流。</param>
        /// <param name="options">导出可配置项的集合。</param>
        public void ExportFormDataToFDF(Stream stream, ExportFormDataOptions options = null)
        {
            // A null options argument falls back to the shared default options.
            options = options ?? ExportFormDataOptions.Default;
            // The FDF is written from scratch: incremental update is switched off and the
            // cross-reference table cleared before any object is emitted, which also changes this
            // document's state for later saves.
            IsIncrementalUpdate = false;
            CrossReferenceTable.Reset();

            FormDataWriter writer = new FormDataWriter(this, stream);

            // Header、大于127的四个字符
            writer.Write(@"%FDF-1.2" + "\r\n");
            // Second header line as required by the file layout; it is a comment line of four
            // characters above 127.
            writer.Write(string.Format("%{0}{1}{2}{3}\r\n", (char)226, (char)227, (char)207, (char)211));

            // The catalog is object number 1; the trailer's Root reference below points at this
            // same number, so both must change together.
            var catalogBeginPos = 1;
            writer.SetEntryBeginPos(catalogBeginPos);
            writer.BeginDict();
            writer.AddDictEntry(PdfName.Std.Type, PdfName.Std.Catalog);
            writer.BeginDictEntry(PdfName.Std.FDF);

            // FDF数据
            List<FormFieldNode> fieldsInfo = new List<FormFieldNode>();
            // The final false argument differs from the XML exports, which pass true.
            CollectFormFields(AcroForm.Fields, fieldsInfo, options, false);
            var fieldsDataDic = new List<IPdfObject>();
            if (fieldsInfo.Count > 0)
            {
                // 写当前目录下的Fields：23 0 obj ... endobj，obj .. endobj的内容同下
                WriteFormFields(writer, fieldsInfo, PdfName.Std.Fields, fieldsDataDic);
            }
            // 写ID：   4 0 obj [<4241ECF492BEC5FE56B4B355B67B7C10><4241ECF492BEC5FE56B4B355B67B7C10>] endobj
            writer.AddDictEntry(PdfName.Std.ID, fileId);
            // The FDF dictionary and then the catalog dictionary are closed before WriteEntry
            // finishes object 1.
            writer.EndDictEntry();
            writer.EndDict();
            writer.WriteEntry();
            // 写obj ... endobj
            for (int i = 0; i < fieldsDataDic.Count; i++)
            {
                // Field objects are numbered from 2 upward, right after the catalog: index 0
                // becomes object 2, index 4 becomes object 6.
                var setPos = i + 1 + 1;
                writer.SetEntryBeginPos(setPos);
                fieldsDataDic[i].Write(writer);
                writer.WriteEntry();
            }
            // trailer...
            writer.Write(PdfTokens.Trailer);
            writer.Write(PdfTokens.WHITESPACE);
            writer.BeginDict();
            writer.AddDictEntryObjRef(PdfName.Std.Root, catalogBeginPos);
            writer.EndDict();
            writer.Write(PdfTokens.WHITESPACE);
            writer.Write("%%EOF");
            writer.Write(PdfTokens.WHITESPACE);
        }

        /// <summary>
        /// 将表单字段数据导出到指定的 FDF 文件。导出文件类型是 FDF（Forms Data Format）。
        /// </summary>
        /// <param name="fileName">导出目标文件名。</param>
        /// <param name="options">导出可配置项的集合。</param>
        public void ExportFormDataToFDF(string fileName, ExportFormDataOptions options = null)
        {
            using(FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                ExportFormDataToFDF(stream, options);
            }
        }

        /// <summary>
        /// 将表单字段数据导出到指定的流。导出文件类型是 XFDF（XML Forms Data Format）。
        /// </summary>
        /// <param name="stream">导出目标流。</param>
        /// <param name="options">导出可配置项的集合。</param>
        public void ExportFormDataToXFDF(Stream stream, ExportFormDataOptions options = null)
        {
            // A null options argument falls back to the shared default options.
            options = options ?? ExportFormDataOptions.Default;
            XmlWriterSettings writerSetting = new XmlWriterSettings();
            writerSetting.Indent = true;
            // CloseOutput is false so disposing the XmlWriter flushes but leaves the caller's
            // stream open.
            writerSetting.CloseOutput = false;
            writerSetting.Encoding = System.Text.Encoding.UTF8;
            using (XmlWriter xmlWriter = XmlWriter.Create(stream, writerSetting))
            {
                xmlWriter.WriteStartElement("xfdf", "http://ns.adobe.com/xfdf/");
                // xml:space="preserve" on the root tells readers to keep whitespace inside field
                // values.
                xmlWriter.WriteAttributeString("xml", "space", null, "preserve");
                
                // 写FDF数据
                List<FormFieldNode> fieldsInfo = new List<FormFieldNode>();
                CollectFormFields(AcroForm.Fields, fieldsInfo, options, true);
                // With no collected fields the fields element is omitted entirely, leaving an xfdf
                // element that may contain only ids.
                if (fieldsInfo.Count > 0)
                {
                    xmlWriter.WriteStartElement("fields");
                    //写单个域信息
                    foreach(var item in fieldsInfo)
                    {
                        WriteXmlField(xmlWriter, item);
                    }
                    xmlWriter.WriteEndElement();  //</fields>
                }

                // The ids element is written only when the document has a file identifier; both
                // attributes are filled from the same PermanentID bytes as hex.
                if (fileId != null)
                {
                    xmlWriter.WriteStartElement("ids");
                    xmlWriter.WriteAttributeString("original", DocumentUtils.BytesToHex(fileId.PermanentID));   // <ids original=*/>
                    xmlWriter.WriteAttributeString("modified", DocumentUtils.BytesToHex(fileId.PermanentID));   // <ids modified=*/>
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();  //</xfdf>
            }
        }

        /// <summary>
        /// 将表单字段数据导出到指定文件。导出文件类型是 XFDF（XML Forms Data Format）。
        /// </summary>
        /// <param name="fileName">导出目标文件名。</param>
        /// <param name="options">导出可配置项的集合。</param>
        public void ExportFormDataToXFDF(string fileName, ExportFormDataOptions options = null)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                ExportFormDataToXFDF(stream, options);
            }
        }

        /// <summary>
        /// 将表单字段数据导出到指定的流。导出文件类型是 XML。
        /// </summary>
        /// <param name="stream">导出目标流。</param>
        /// <param name="options">导出可配置项的集合。</param>
        public void ExportFormDataToXML(Stream stream, ExportFormDataOptions options = null)
        {
            // A null options argument falls back to the shared default options.
            options = options ?? ExportFormDataOptions.Default;
            XmlWriterSettings writerSetting = new XmlWriterSettings();
            writerSetting.Indent = true;
            writerSetting.CloseOutput = false;
            writerSetting.Encoding = System.Text.Encoding.UTF8;
            using (XmlWriter xmlWriter = XmlWriter.Create(stream, writerSetting))
            {

                List<FormFieldNode> fieldsInfo = new List<FormFieldNode>();
                CollectFormFields(AcroForm.Fields, fieldsInfo, options, true);
                // When no fields are collected, no element at all is written, so the output has no
                // root element.
                if (fieldsInfo.Count > 0)
                {
                    xmlWriter.WriteStartElement("fields");
                    // Declares the xfdf prefix for the transition namespace on the root, so field
                    // elements can use the original attribute without repeating the declaration.
                    xmlWriter.WriteAttributeString("xmlns", "xfdf", null, "http://ns.adobe.com/xfdf-transition/");

                    // One set is shared by all top-level calls, so WriteXfdfField sees the names
                    // used anywhere in this export, not only among siblings.
                    HashSet<string> idCollection = new HashSet<string>();
                    //写FDF数据
                    foreach (var item in fieldsInfo)
                    {
                        WriteXfdfField(xmlWriter, item, idCollection);
                    }
                    xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// 将表单字段数据导出到指定的 XML 文件。导出文件类型是 XML。
        /// </summary>
        /// <param name="fileName">导出目标文件名。</param>
        /// <param name="options">导出可配置项的集合。</param>
        public void ExportFormDataToXML(string fileName, ExportFormDataOptions options = null)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                ExportFormDataToXML(stream, options);
            }
        }

        /// <summary> 
        /// 从指定的 XFDF（XML Forms Data Format） 数据源填充表单域。 
        /// </summary>
        /// <remarks>先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。</remarks>
        /// <param name="stream">XFDF 数据流。</param>
        public void ImportFormDataFromXFDF(Stream stream)
        {
            // XmlResolver is set to null before loading so no external DTDs or entities are
            // fetched while parsing the input.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);
            var namespaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
            // XPath has no default namespace, so the XFDF namespace must be bound to a prefix for
            // the query below to match anything.
            namespaceManager.AddNamespace("x", "http://ns.adobe.com/xfdf/");
            // Only top-level fields are selected here; nested field elements are reached by the
            // recursion in ParseXfdfFields.
            var fieldNodes = xmlDoc.SelectNodes("/x:xfdf/x:fields/x:field", namespaceManager);
            if (fieldNodes != null && fieldNodes.Count > 0)
            {
                List<FieldValueNode> fieldNameValue = new List<FieldValueNode>();
                ParseXfdfFields(fieldNodes, fieldNameValue, namespaceManager);
                ApplyImportedValues(AcroForm.Fields, fieldNameValue);
            }
        }

        /// <summary> 
        /// 从指定的 XFDF（XML Forms Data Format） 数据源填充表单域。 
        /// </summary>
        /// <remarks>先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。</remarks>
        /// <param name="fileName">XFDF 数据文件名。</param>
        public void ImportFormDataFromXFDF(string fileName)
        {
            // The file is opened read-only with read sharing, so other readers may keep it open at
            // the same time.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ImportFormDataFromXFDF(stream);
            } 
        }

        /// <summary> 
        /// 从指定的 XML 数据源填充表单域。 
        /// </summary>
        /// <param name="stream">XML 数据流。</param>
        /// <remarks>先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。</remarks>
        public void ImportFormDataFromXML(Stream stream)
        {
            // External resolution is disabled before Load, as in the XFDF import.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);
            var namespaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
            // This prefix binding is passed along but the lookups below use unprefixed names,
            // since the plain XML format puts its elements in no namespace.
            namespaceManager.AddNamespace("xfdf", "http://ns.adobe.com/xfdf-transition/");
            // The root element must be named fields; any other root makes the import do nothing.
            XmlNode fieldsNode = xmlDoc.SelectSingleNode("/fields");
            if (fieldsNode != null && fieldsNode.HasChildNodes)
            {
                List<FieldValueNode> fnvl = new List<FieldValueNode>();
                ParseXmlFields(fieldsNode.ChildNodes, fnvl, namespaceManager);
                ApplyImportedValues(AcroForm.Fields, fnvl);
            }
        }

        /// <summary> 
        /// 从指定的 XML 数据源填充表单域。 
        /// </summary>
        /// <param name="fileName">XML 数据文件名。</param>
        /// <remarks>先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。</remarks>
        public void ImportFormDataFromXML(string fileName)
        {
            // The file is opened read-only with read sharing.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ImportFormDataFromXML(stream);
            }
        }

        /// <summary> 
        /// 从指定的 FDF 数据源填充表单域。 
        /// </summary>
        /// <param name="stream">FDF 数据流。</param>
        /// <remarks>先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。</remarks>
        public void ImportFormDataFromFDF(Stream stream)
        {
            // If Load fails or the FDF dictionary or its Fields array is missing, the method
            // returns without changing any field.
            FdfReader raw = new FdfReader(stream);

            if (raw.Load() && raw.Trailer.TryGet(PdfName.Std.FDF, out IPdfDict fdfCatalog, true) &&
                fdfCatalog.TryGet(PdfName.Std.Fields, out IPdfArray fields, true))
            {
                List<FieldValueNode> fieldNameValue = new List<FieldValueNode>();
                ParseFdfFields(fields, fieldNameValue);
                ApplyImportedValues(AcroForm.Fields, fieldNameValue);
            }
        }

        /// <summary> 
        /// 从指定的 FDF 数据去填充表单域。 
        /// </summary>
        /// <param name="fileName">FDF 数据文件名。</param>
        /// <remarks>先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。</remarks>
        public void ImportFormDataFromFDF(string fileName)
        {
            // The file is opened read-only with read sharing.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ImportFormDataFromFDF(stream);
            }
        }

        /// <summary> 
        /// 从指定的 IDictionary 数据源填充表单域。 
        /// </summary>
        /// <remarks>
        /// 先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。
        /// </remarks>
        /// <param name="fieldValues"> 用于填充表单域的数据源。键为域名称字符串。可检索域树中的字段(FullName)，或者检索域树中的子域(SubFieldName) 由KeyValuePair 碎片组成的数组中的键与数值。值为一维数组，当字段类型为列表框或组合框时，列表框和组合框允许选择的项目值大于 1，数组对象即返回选择的所有项目，并按元素顺序排列，反正输入数组中第一个；复选框填写方式也类似；当字段为文本、单选钮时，只有数组第一项可以。如：
        /// <code>
        /// Dictionary&lt;string, string[]&gt; dic = new Dictionary&lt;string, string[]&gt;();
        /// dic.Add("selects", new[] { "1", "2" });
        /// dic.Add("text", new[] { "abc" });
        /// dic.Add("check", new[] { "Check" });
        /// dic.Add("radio", new[] { "2" });
        /// document.ImportFormDataFromCollection(dic);
        /// </code>
        /// </param>
        public void ImportFormDataFromCollection(KeyValuePair<string, IList<string>>[] fieldValues)
        {
            // 导出时使用SubFieldName来做字段名，所以这里需要支持导入时根据SubFieldName来赋值，支持该情况
            // 也可以使用层级结构
            var findFields = new List<Field>();
            // Value nodes are merged into one tree keyed by the full parent chain, so several keys
            // resolving to fields under the same parent share one parent node.
            List<FieldValueNode> nameValues = new List<FieldValueNode>();
            List<string> fieldNames = new List<string>();
            foreach (var fieldValue in fieldValues)
            {
                findFields.Clear();
                // FindFields may return several fields for one key, and each found field receives
                // the same values.
                AcroForm.Fields.FindFields(fieldValue.Key, findFields);
                foreach(var field in findFields)
                {
                    fieldNames.Clear();
                    fieldNames.Add(field.Name);
                    // Builds the name path from root to field by walking Parent links and
                    // inserting at the front; a field named text under p1 yields ["p1", "text"].
                    Field fieldLevel = field.Parent;
                    while (fieldLevel != null)
                    {
                        fieldNames.Insert(0, fieldLevel.Name);
                        fieldLevel = fieldLevel.Parent;
                    }
                    List<FieldValueNode> valueList = nameValues;
                    // Walks the path, creating missing levels as it goes, and ends with valueList
                    // pointing at the children of the leaf node.
                    for (int i = 0; i < fieldNames.Count; ++ i)
                    {
                        var findFieldName = valueList.FirstOrDefault(s => s.Key == fieldNames[i]);
                        if (findFieldName == null)
                        {
                            findFieldName = new FieldValueNode() { Key = fieldNames[i] };
                            valueList.Add(findFieldName);
                            // Values are attached only when the leaf node is created here; if an
                            // earlier key already produced this leaf, the earlier values win and
                            // these are dropped.
                            if (i == fieldNames.Count - 1)
                            {
                                findFieldName.Values.AddRange(fieldValue.Value);
                            }
                        }
                        valueList = findFieldName.Children;
                    }
                }
            }
            ApplyImportedValues(AcroForm.Fields, nameValues);
        }

        /// <summary> 
        /// 从指定的 IDictionary 数据源填充表单域。 
        /// </summary>
        /// <param name="fieldValues">用于填充表单域的数据源。键为域名称所对应层级连接成的一维数组（由域的单一名称(SingleName)构成的层级，也可以是子域名称(SubFieldName)构成的层级，不可混用）。值为一维数组，当字段类型为列表框或组合框时，列表框和组合框允许选择的项目值大于 1，数组对象即返回选择的所有项目，并按元素顺序排列，反正输入数组中第一个；复选框填写方式也类似；当字段为文本、单选钮时，只有数组第一项可以。如：
        /// <code>
        /// Dictionary&lt;string[], string[]&gt; dic = new Dictionary&lt;string[], string[]&gt;();
        /// dic.Add(new string[] { "selects" }, new[] { "1", "2" });
        /// dic.Add(new string[] { "parent1", "text" }, new[] { "abc" });
        /// dic.Add(new string[] { "parent2", "subParent", "check" }, new[] { "Check" });
        /// dic.Add(new string[] { "radio" }, new[] { "2" });
        /// document.ImportFormDataFromCollection(dic);
        /// </code>
        /// </param>
        /// <remarks>
        /// 先后对同一数据源多次调用该方法，或对同一数据源交替调用其它“输入”方法，将各执行一次导入操作，其结果是表单字段的输入会叠加覆盖。
        /// </remarks>
        public void ImportFormDataFromCollection(KeyValuePair<IList<string>, IList<string>>[] fieldValues)
        {
            // Same tree building as the other overload, but the caller supplies the name path
            // directly instead of resolving it through FindFields.
            List<FieldValueNode> nameValues = new List<FieldValueNode>();
            foreach (var fieldValue in fieldValues)
            {
                IList<string> filedNames = fieldValue.Key;
                List<FieldValueNode> valueList = nameValues;
                int i = 0;
                // An empty name list creates no node, so its values are silently dropped.
                while (i < filedNames.Count)
                {
                    var findFieldName = valueList.FirstOrDefault(s => s.Key == filedNames[i]);
                    if (findFieldName == null)
                    {
                        findFieldName = new FieldValueNode() { Key = filedNames[i] };
                        valueList.Add(findFieldName);
                        // Values go only onto a newly created leaf: a later entry with the same
                        // path, or a path already created as another entry's parent, adds no
                        // values.
                        if (i == filedNames.Count - 1)
                        {
                            findFieldName.Values.AddRange(fieldValue.Value);
                        }
                    }
                    valueList = findFieldName.Children;
                    ++ i;
                }
            }
            ApplyImportedValues(AcroForm.Fields, nameValues);
        }
        #endregion

        #endregion

        #region PrivateProperty
        /// <summary>
        /// Alias for LicenseContext, used by every license check in this class.
        /// </summary>
        internal LicenseManager2 LicenseState => LicenseContext;
        #endregion

        #region license
        /// <summary>
        /// 获取当前是否已使用有效的许可证。
        /// </summary>
        /// <remarks>
        /// 试用版遇到某些情况可能会给出警告，详细内容可以查看官方文档
        /// </remarks>
        [Browsable(false)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLicensed { get => LicenseState.IsLicensed; }
        /// <summary>
        /// Draws the evaluation notice only when unlicensed and the license state returns non-empty
        /// text; isBehindPage chooses between stamping every page and stamping only the first page.
        /// </summary>
        private void StampEvaluationWatermark()
        {
            if(!LicenseState.IsLicensed)
            {
                //添加试用版水印信息
                string warningInfo = LicenseState.GetWarningInfo(out bool isBehindPage);
                if (!string.IsNullOrEmpty(warningInfo))
                {
                    var pages = Catalog.CatalogCache.PageCollection;
                    int pageCount = isBehindPage ? pages.Count : 1;
                    for (int i = 0; i < pageCount; ++i)
                    {
                        this.DrawWatermarkText(pages[i].Graphics, warningInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Lays out the text in 9-point orange-red Helvetica, centered within the canvas minus
        /// 18-point margins on both sides, so a 612-wide page gives MaxWidth 576.
        /// </summary>
        internal void DrawWatermarkText(EldeRaGraphics graphics, string warningInfo)
        {
            var font = StandardFonts.Helvetica;
            TextLayout tlEvaluation = graphics.CreateTextLayout();
            tlEvaluation.MaxWidth = graphics.CanvasSize.Width - 18F - 18F;
            // A null MaxHeight lets the layout grow downward for as many lines as the text needs.
            tlEvaluation.MaxHeight = null;
            tlEvaluation.TextAlignment = TextAlignment.Center;
            tlEvaluation.DefaultFormat.Font = font;
            tlEvaluation.DefaultFormat.FontSize = 9F;
            tlEvaluation.DefaultFormat.ForeColor = Color.OrangeRed;
            tlEvaluation.Append(warningInfo);
            tlEvaluation.PerformLayout(true);
            // The soft mask is reset before drawing so a mask left active on the graphics does not
            // fade or hide the notice; this changes the graphics state for any later drawing.
            graphics.SoftMask = Graphics.SoftMaskBase.None;
            graphics.DrawTextLayout(tlEvaluation, new PointF(18F, 10F));
        }

        /// <summary>
        /// 设置本程序集的许可证密钥。
        /// </summary>
        /// <param name="key">许可证密钥。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLicenseKey(string key)
        {
            // NoInlining on this method keeps GetCallingAssembly returning the assembly that
            // called SetLicenseKey instead of one further up the stack.
            Assembly assm = Assembly.GetCallingAssembly();
            bool verificationRequired = LicenseManager.IsVerificationRequired(assm, true);
            LicenseManager.VerifyKey(verificationRequired, key, true);

            // A runtime key goes into runtimeLicenseKey and any other non-null key into
            // evaluationLicenseKey; only a null key clears both stored keys.
            if (LicenseManager.IsRuntimeKey(key))
                runtimeLicenseKey = key;
            else if (key != null)
                evaluationLicenseKey = key;
            else
            {
                evaluationLicenseKey = null;
                runtimeLicenseKey = null;
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Integer arithmetic, multiplication first: version 2 gives 22 + 64 / 8 = 30, and version
        /// 3 gives 22 + 96 / 8 = 34.
        /// </summary>
        private int ComputeObjectSize(int version)
        {
            return 22 + version * 32 / 8;
        }
        /// <summary>
        /// Has the predicate shape ObjectFilter expects; returns false for Page objects so they are
        /// excluded while the filter is set.
        /// </summary>
        private bool IsNotPage(RawObjectWriter ctx, IPdfObject cosObj)
        {
            return !(cosObj is Page);
        }

        /// <summary>
        /// Same predicate shape as IsNotPage, excluding Field objects instead.
        /// </summary>
        private bool IsNotFormField(RawObjectWriter ctx, IPdfObject cosObj)
        {
            return !(cosObj is Field);
        }

        /// <summary>
        /// Sets the page-excluding filter, writes the catalog and populates the new writer, then
        /// clears the filter; without the final reset every later write through ctx would keep
        /// skipping pages.
        /// </summary>
        private ObjectWriter CreateObjectWriter(RawObjectWriter ctx, OutlineRoot outline)
        {
            ctx.ObjectFilter = IsNotPage;
            ObjectWriter objectWriter = new ObjectWriter(ctx);
            Catalog.Write(Writer);
            objectWriter.Populate(ctx);
            ctx.ObjectFilter = null;
            return objectWriter;
        }

        /// <summary>
        /// Writes big-endian, most significant byte first: 0x01020304 becomes bytes 01 02 03 04,
        /// and the uint cast keeps the bit pattern so -1 becomes FF FF FF FF.
        /// </summary>
        private static void WriteInt32(System.IO.Stream os, int i)
        {
            uint n = (uint)i;
            os.WriteByte((byte)(n >> 24));
            os.WriteByte((byte)((n >> 16) & 0xFF));
            os.WriteByte((byte)((n >> 8) & 0xFF));
            os.WriteByte((byte)(n & 0xFF));
        }

        /// <summary>
        /// Big-endian two-byte form of the same scheme: 0x1234 becomes 12 34.
        /// </summary>
        private static void WriteInt16(System.IO.Stream os, short i)
        {
            ushort n = (ushort)i;
            os.WriteByte((byte)((n >> 8) & 0xFF));
            os.WriteByte((byte)(n & 0xFF));
        }

        /// <summary>
        /// Emits four big-endian 32-bit fields in order: the size looked up by the writer's object
        /// count, the start position relative to offset, the generation, and the length.
        /// </summary>
        private void WriteXrefEntry(ObjectWriter e, Stream os, int[] fieldSizes, long offset)
        {
                WriteInt32(os, fieldSizes[e.ObjectCount]);
                WriteInt32(os, (int)(e.StartPosition - offset));
                WriteInt32(os, e.Generation);
                WriteInt32(os, (int)e.Length);
        }

        /// <summary>
        /// Adds to result the resource objects of resources that other lacks, and grows size by the
        /// full counts of all seven collections. With 3 fonts of which other already holds 1, size
        /// grows by 3 while result gains 2.
        /// </summary>
        void CollectReferencedObjects(PageResources resources, PageResources other,
            System.Collections.Generic.HashSet<IPdfObject> result, ref int size)
        {
            // Nothing is counted for a missing set or for a set compared with itself.
            if (resources == null)
                return;
            if (resources == other)
                return;

            size += resources.Fonts.Count() + resources.PdfWrapperBases.Count() +
                resources.Formatters.Count() + resources.FileSpecifications.Count() +
                resources.Annotations.Count() + resources.RenderingIntents.Count() +
                resources.PdfDictWrappers.Count();

            // Contains uses the array's default equality, and result being a HashSet means an
            // object already collected is added only once.
            foreach (var item in resources.Fonts.Array.Where(s => !other.Fonts.Array.Contains(s)))
            {
                result.Add(item);
            }
            foreach (var item in resources.PdfWrapperBases.Array.Where(s => !other.PdfWrapperBases.Array.Contains(s)))
            {
                result.Add(item);
            }
            foreach (var item in resources.Formatters.Array.Where(s => !other.Formatters.Array.Contains(s)))
            {
                result.Add(item);
            }
            foreach (var item in resources.FileSpecifications.Array.Where(s => !other.FileSpecifications.Array.Contains(s)))
            {
                result.Add(item);
            }
            foreach (var item in resources.Annotations.Array.Where(s => !other.Annotations.Array.Contains(s)))
            {
                result.Add(item);
            }
            foreach (var item in resources.RenderingIntents.Array.Where(s => !other.RenderingIntents.Array.Contains(s)))
            {
                result.Add(item);
            }
            foreach(var item in resources.PdfDictWrappers.Array.Where(s => !other.PdfDictWrappers.Array.Contains(s)))
            {
                result.Add(item);
            }
        }
        #endregion
    }
}
