/*
 * Moves AcroForm field values between the document and FDF, XFDF and plain XML files, and also
 * holds licensing, watermark, cross-reference and resource-collection helpers. Each export calls
 * CollectFormFields to build a FormFieldNode tree and then walks it with a format-specific writer.
 * Each import parses its input into a FieldValueNode tree, with Key, Values, Title and Children,
 * and passes that tree to ApplyFormValues, which matches it against AcroForm.Fields level by
 * level. The XML and XFDF readers undo what their writers do: renamed tags and stripped rich-text
 * declarations are restored on read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using System.Collections;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
using M = System.Diagnostics.CodeAnalysis.SuppressMessageAttribute;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf
{
	public partial class EldeRaDocument
	{
        #region FDF/XML IO
        /// <summary>
        /// Writes one field element named after the field and recurses into child nodes. Only a
        /// leaf writes values: an array gives one value element per item, and a scalar gives a
        /// single value. A non-empty Name2 is emitted as value-richtext.
        /// </summary>
        private void WriteFieldXfdf(XmlWriter writer, FormFieldNode node)
		{
            writer.WriteStartElement("field");
            writer.WriteAttributeString("name", node.Field.Name);

            if (node.Children.Count > 0)
            {
                foreach (var child in node.Children)
                    WriteFieldXfdf(writer, child);
            }
            else
            {
                if (node.Object is IPdfArray arr)
                {
                    for (int i = 0, cnt = arr.Count(); i < cnt; i++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(ObjectToString(arr.Get<IPdfObject>(i, true)));
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    if (node.Object != null)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(ObjectToString(node.Object));
                        writer.WriteEndElement();
                    }
                    if (!string.IsNullOrEmpty(node.Name2))
                    {
                        writer.WriteStartElement("value-richtext");
                        var richTextValue = DocumentUtilities.WrapInBodyElement(node.Name2);
                        // An XML declaration may only appear at the start of a document, so it is
                        // removed before the markup is written raw inside an element.
                        // ReadFieldsXfdf adds it back on import.
                        richTextValue = richTextValue.Replace(XmlDeclaration, "");
                        writer.WriteRaw(richTextValue);
                        writer.WriteEndElement();
                    }
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Null or empty text counts as valid. Otherwise it returns false at the first char that
        /// XmlConvert.IsXmlChar rejects. Each UTF-16 char is tested alone, so a surrogate half
        /// fails the check.
        /// </summary>
        private static bool IsValidXmlText(string text)
		{
            if (string.IsNullOrEmpty(text))
                return true;

            foreach (char ch in text)
                if (!XmlConvert.IsXmlChar(ch))
                    return false;

            return true;
		}

        /// <summary>
        /// Turns a field name into a unique NCName tag for its sibling set and records it in
        /// tagNames. Whitespace is dropped, and so is any char that cannot start or continue a
        /// name. For example, "1st Name" becomes "stName". An empty result becomes "field".
        /// </summary>
        private static string SanitizeFieldName(string name, HashSet<string> tagNames)
        {
            var sb = new StringBuilder();

            foreach (var ch in name)
                if (!XmlConvert.IsWhitespaceChar(ch))
                {
                    if (sb.Length == 0 ? XmlConvert.IsStartNCNameChar(ch) : XmlConvert.IsNCNameChar(ch))
                        sb.Append(ch);
                }

            name = sb.ToString();
            if (string.IsNullOrEmpty(name))
                name = "field";

            // On a clash the first free numeric suffix is appended. If "stName" and "stName1" are
            // already taken, the result is "stName2".
            if (tagNames.Contains(name))
            {
                int i = 1;
                for (; tagNames.Contains(name + i.ToString()); i++) ;
                name += i.ToString();
            }

            tagNames.Add(name);
            return name;
        }

        /// <summary>
        /// Writes the field under its sanitized tag. When the tag differs from the real name, the
        /// real name is kept in the xfdf:original attribute so ReadFieldsXml can restore the key.
        /// The xfdf prefix must already be declared on an enclosing element, which
        /// ExportFormDataToXML does on the root.
        /// </summary>
        private void WriteFieldXml(XmlWriter writer, FormFieldNode node, HashSet<string> tagNames)
        {
            string tagName = SanitizeFieldName(node.Field.Name, tagNames);
            writer.WriteStartElement(tagName);
            if (tagName != node.Field.Name)
                writer.WriteAttributeString("xfdf", "original", null, node.Field.Name);

            if (node.Children.Count > 0)
            {
                // Uniqueness is only needed among siblings, so each level of children gets a fresh
                // name set.
                var names = new HashSet<string>();
                foreach (var child in node.Children)
                    WriteFieldXml(writer, child, names);
            }
            else
            {
                if (node.Object is IPdfArray arr)
                {
                    for (int i = 0, cnt = arr.Count(); i < cnt; i++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(ObjectToString(arr.Get<IPdfObject>(i, true)));
                        writer.WriteEndElement();
                    }
                }
                else if (node.Object != null)
                    writer.WriteString(ObjectToString(node.Object));
            }
            writer.WriteEndElement();            
        }

        /// <summary>
        /// Matches each entry to the first field whose name equals the key, ignoring case. Entries
        /// with no matching field are skipped along with their whole subtree. Child entries are
        /// matched only against that field's children.
        /// </summary>
        private void ApplyFormValues(IList<Field> fields, List<FieldValueNode> list)
        {
            foreach (var entry in list)
            {
                Field field = fields.FirstOrDefault(f => string.Equals(f.Name, entry.Key, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                    continue;

                // The value is set only when TryGetExportValue can turn the string values into a
                // PDF object. Otherwise the field keeps its current value.
                if (field.TryGetExportValue(entry.Values, out IPdfObject fv))
                    field.PdfValue = fv;

                // For text fields the rich-text value is replaced by Title even when Title is
                // null, which happens when the source had no rich text.
                if (field is TextField tf)
                    tf.RichTextValue = entry.Title;

                ApplyFormValues(field.Children, entry.Children);
            }
        }

        /// <summary>
        /// Reads XFDF field elements into entries. An element is kept only if it has a non-empty
        /// name attribute and at least one value, value-richtext or child field. Elements without a
        /// name are dropped together with their children.
        /// </summary>
        private void ReadFieldsXfdf(XmlNodeList nodeList, List<FieldValueNode> list, XmlNamespaceManager xmlNameSpaceMgr)
        {
            foreach (XmlNode node in nodeList)
            {
                var nameAttr = node.Attributes.GetNamedItem("name") as XmlAttribute;
                if (nameAttr != null && !string.IsNullOrEmpty(nameAttr.Value))
                {
                    var valueList = node.SelectNodes("x:value", xmlNameSpaceMgr);
                    var childFieldList = node.SelectNodes("x:field",xmlNameSpaceMgr);
                    var valuesTextList = node.SelectNodes("x:value-richtext", xmlNameSpaceMgr);
                    if ((valueList != null && valueList.Count > 0) || (valuesTextList!=null && valuesTextList.Count>0 ) || (childFieldList != null && childFieldList.Count > 0))
                    {
                        var entry = new FieldValueNode();
                        entry.Key = nameAttr.Value;
                        if (valueList != null)
                        {
                            foreach (XmlNode valueNode in valueList)
                            {
                                entry.Values.Add(valueNode.InnerText);
                            }
                        }
                        // Rich text is taken only when exactly one value-richtext element is
                        // present. With two or more, Title stays unset.
                        if (valuesTextList != null && valuesTextList.Count==1)
                        {
                            var rsvalue = valuesTextList[0].InnerXml;
                            if (!rsvalue.StartsWith(XmlDeclaration))
                                rsvalue = XmlDeclaration + rsvalue;

                            entry.Title = rsvalue;
                        }

                        if (childFieldList!=null)
                        {
                            ReadFieldsXfdf(childFieldList, entry.Children, xmlNameSpaceMgr);
                        }

                        list.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Reads elements written by WriteFieldXml. The key comes from the original attribute when
        /// present, otherwise from the tag name. Every element becomes an entry, even one with no
        /// text; for example, an empty element adds an empty-string value.
        /// </summary>
        private void ReadFieldsXml(XmlNodeList nodeList, List<FieldValueNode> list, XmlNamespaceManager xmlNameSpaceMgr)
        {
            foreach (XmlNode node in nodeList)
            {
                var entry = new FieldValueNode();

                var nameAttr = node.Attributes.GetNamedItem("original", "http://ns.adobe.com/xfdf-transition/") as XmlAttribute;
                if (nameAttr != null)
                    entry.Key = nameAttr.Value;
                else
                    entry.Key = node.Name;

                var valueList = node.SelectNodes("value");
                if (valueList != null && valueList.Count > 0)
                {
                    foreach (XmlNode valueNode in valueList)
                    {
                        entry.Values.Add(valueNode.InnerText);
                    }
                }
                else
                {
                    // With no value children, an element whose first child is an element is
                    // treated as a parent field. Otherwise its inner text is the single value.
                    if (node.HasChildNodes && node.FirstChild is XmlElement)
                    {
                        ReadFieldsXml(node.ChildNodes, entry.Children, xmlNameSpaceMgr);
                    }
                    else
                        entry.Values.Add(node.InnerText);
                }

                list.Add(entry);
            }
        }

        /// <summary>
        /// Reads the FDF Fields array. An item counts only if it is a dictionary with a non-empty T
        /// string. V gives either one value or one value per array item, RV gives Title, and Kids
        /// is read recursively.
        /// </summary>
        private static void ReadFieldsFdf(IPdfArray pdfList, List<FieldValueNode> list)
        {
            var cnt = pdfList.Count();
            for (int i = 0; i < cnt; i++)
            {
                if (pdfList.TryGet(i, out IPdfDict fieldPdf, true) && fieldPdf.TryGet(PdfName.Std.T, out IPdfString name, false))
                {
                    var fieldName = name.AsString();
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        var entry = new FieldValueNode();
                        entry.Key = fieldName;
                        if (fieldPdf.TryGet(PdfName.Std.V, out IPdfObject objValue, true))
                        {
                            if (objValue is IPdfArray valuesArr)
                            {
                                foreach (var value in valuesArr.Array)
                                {
                                    entry.Values.Add(ObjectToString(value));
                                }
                            }
                            else
                                entry.Values.Add(ObjectToString(objValue));
                        }

                        entry.Title = fieldPdf.GetString(PdfName.Std.RV, null);

                        if (fieldPdf.TryGet(PdfName.Std.Kids, out IPdfArray kidsList, true))
                        {
                            ReadFieldsFdf(kidsList, entry.Children);
                        }

                        // An entry that has only RV and neither values nor children is not kept.
                        if (entry.Values.Count > 0 || entry.Children.Count > 0)
                            list.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the catalog as object 1. Its FDF dictionary holds Fields and ID. Then each object
        /// gathered in list is written, and finally a trailer whose Root points to object 1.
        /// </summary>
        public void ExportFormDataToFDF(Stream stream, ExportFormDataOptions options = null)
		{
            if (options == null)
                options = ExportFormDataOptions.Default;

			// Incremental-update mode is turned off and the object table is reset before writing,
			// so FdfWriter starts numbering from a clean state.
			IsIncrementalUpdate = false;
            ObjectTableValue.InitializeForLoad();

			var s = new FdfWriter(this, stream);
			s.Write("%FDF-1.2\r\n");
			s.Write(string.Format("%{0}{1}{2}{3}\r\n", (char)226, (char)227, (char)207, (char)211));// need to append 4 binary char in order to let Acrobate recognize FDF file

			int objNum = 1;// start writing to the object #1 here
			s.WriteXRefEntry(objNum);
			s.BeginDict();
			s.AddDictEntry(PdfName.Std.Type, PdfName.Std.Catalog);
			s.BeginDictEntry(PdfName.Std.FDF);
			var pdfList = new List<FormFieldNode>();
			CollectFormFields(this.AcroForm.Fields, pdfList, options, false);
			var list = new List<IPdfObject>();
			if (pdfList.Count > 0)
                WriteFormFields(s, pdfList, PdfName.Std.Fields, list);
            s.AddDictEntry(PdfName.Std.ID, FileIdentifier);

			s.EndDictEntry();
			s.EndDict();

			s.WriteEndMarker();

			for (var i = 0; i < list.Count; i++)
			{
				// Numbers continue after the catalog: list[0] becomes object 2 and list[1] becomes
				// object 3.
				s.WriteXRefEntry(i + 2);
				list[i].Write(s);
				s.WriteEndMarker();
			}

			s.Write(PdfTokens.Trailer);
			s.Write(PdfTokens.NewLine);
			s.BeginDict();
			s.AddDictEntryObjRef(PdfName.Std.Root, objNum);
			s.EndDict();
			s.Write(PdfTokens.NewLine);
			s.Write(PdfTokens.EofMarker);
			s.Write(PdfTokens.NewLine);
		}
		
        public void ExportFormDataToFDF(string fileName, ExportFormDataOptions options = null)
        {
            // FileMode.Create overwrites an existing file of that name.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                ExportFormDataToFDF(fs,options);
            }
        }

		/// <summary>
		/// Writes an xfdf root with xml:space set to preserve. A fields element is written only
		/// when fields were collected, and an ids element only when FileIdentifier is set.
		/// CloseOutput is false, so the caller's stream stays open after the writer is disposed.
		/// </summary>
		public void ExportFormDataToXFDF(Stream stream, ExportFormDataOptions options=null)
		{
            if (options == null)
                options = ExportFormDataOptions.Default;

            var setting = new XmlWriterSettings();
            setting.Indent = true;
            setting.CloseOutput = false;
            setting.Encoding = Encoding.UTF8;

            using (XmlWriter writer = XmlWriter.Create(stream, setting))
            {
                writer.WriteStartElement("xfdf", "http://ns.adobe.com/xfdf/");
                writer.WriteAttributeString("xml", "space", null, "preserve");
                var pdfList = new List<FormFieldNode>();
                CollectFormFields(this.AcroForm.Fields, pdfList, options, true);
                if (pdfList.Count > 0)
                {
                    writer.WriteStartElement("fields");

                    foreach (var child in pdfList)
                        WriteFieldXfdf(writer, child);

                    writer.WriteEndElement();
                }

                if (FileIdentifier != null)
                {
                    writer.WriteStartElement("ids");
                    // Both the original and modified attributes are written from PermanentID as
                    // hex.
                    writer.WriteAttributeString("original", DocumentUtilities.BytesToHex(FileIdentifier.PermanentID));
                    writer.WriteAttributeString("modified", DocumentUtilities.BytesToHex(FileIdentifier.PermanentID));
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

		public void ExportFormDataToXFDF(string fileName, ExportFormDataOptions options=null)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                ExportFormDataToXFDF(fs,options);
            }
        }

        /// <summary>
        /// Writes a fields root that declares the xfdf prefix used by WriteFieldXml. When no fields
        /// are collected, no element is written at all.
        /// </summary>
        public void ExportFormDataToXML(Stream stream, ExportFormDataOptions options = null)
        {
            if (options == null)
                options = ExportFormDataOptions.Default;

            var setting = new XmlWriterSettings();
            setting.Indent = true;
            setting.CloseOutput = false;
            setting.Encoding = Encoding.UTF8;

            using (XmlWriter writer = XmlWriter.Create(stream, setting))
            {
                var pdfList = new List<FormFieldNode>();
                CollectFormFields(this.AcroForm.Fields, pdfList, options, true);
                if (pdfList.Count > 0)
                {
                    writer.WriteStartElement("fields");
                    writer.WriteAttributeString("xmlns", "xfdf", null, "http://ns.adobe.com/xfdf-transition/");

                    // Top-level fields share one name set, so two fields that sanitize to the same
                    // tag get distinct tags.
                    var names = new HashSet<string>();
                    foreach (var child in pdfList)
                        WriteFieldXml(writer, child, names);

                    writer.WriteEndElement();
                }
            }
        }

        public void ExportFormDataToXML(string fileName, ExportFormDataOptions options = null)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                ExportFormDataToXML(fs,options);
            }
        }

		/// <summary>
		/// Loads the XFDF with XmlResolver set to null, so external DTDs and entities are not
		/// fetched. The x prefix is mapped to the XFDF namespace because XPath needs a prefix to
		/// match namespaced elements.
		/// </summary>
		public void ImportFormDataFromXFDF(Stream stream)
		{
			var doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(stream);
			var xmlNameSpaceMgr = new XmlNamespaceManager(doc.NameTable);
			xmlNameSpaceMgr.AddNamespace("x", "http://ns.adobe.com/xfdf/");

			var fieldsNodes = doc.SelectNodes("/x:xfdf/x:fields/x:field", xmlNameSpaceMgr);
			if (fieldsNodes != null && fieldsNodes.Count > 0)
			{
				var list = new List<FieldValueNode>();
                ReadFieldsXfdf(fieldsNodes, list, xmlNameSpaceMgr);
                ApplyFormValues(this.AcroForm.Fields, list);
			}//end if fields info
		}

        public void ImportFormDataFromXFDF(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ImportFormDataFromXFDF(fs);
            }
        }

        /// <summary>
        /// Expects a document element named fields with no namespace. Its child elements are read
        /// recursively and then applied.
        /// </summary>
        public void ImportFormDataFromXML(Stream stream)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            var xmlNameSpaceMgr = new XmlNamespaceManager(doc.NameTable);
            xmlNameSpaceMgr.AddNamespace("xfdf", "http://ns.adobe.com/xfdf-transition/");

            var fieldsNode = doc.SelectSingleNode("/fields");
            if (fieldsNode != null)
            {
                if (fieldsNode.HasChildNodes)
                {
                    var list = new List<FieldValueNode>();
                    ReadFieldsXml(fieldsNode.ChildNodes, list, xmlNameSpaceMgr);
                    ApplyFormValues(this.AcroForm.Fields, list);
                }
            }//end if fields info
        }

        public void ImportFormDataFromXML(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ImportFormDataFromXML(fs);
            }
        }

        /// <summary>
        /// Parses the stream as a PDF-syntax file and applies values only when the catalog holds an
        /// FDF dictionary with a Fields array. If SkipWhitespace returns false, nothing is read.
        /// </summary>
        public void ImportFormDataFromFDF(Stream stream)
        {
            var reader = new PdfDocumentReader(stream);
            if (reader.SkipWhitespace())
            {
                var catalog = reader.catalog;
                if (catalog.TryGet(PdfName.Std.FDF, out IPdfDict fdfDict, true) && fdfDict.TryGet(PdfName.Std.Fields, out IPdfArray fields,true))
                {
                    var list = new List<FieldValueNode>();
                    ReadFieldsFdf(fields, list);
                    ApplyFormValues(this.AcroForm.Fields, list);
                }
            }
        }

        public void ImportFormDataFromFDF(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ImportFormDataFromFDF(fs);
            }
        }
        
        /// <summary>
        /// For each key, every field that CollectFieldsByPath finds is located by the chain of
        /// names from its root ancestor down to the field. That path is merged into one shared
        /// entry tree, and the whole tree is applied once at the end.
        /// </summary>
        public void ImportFormDataFromCollection(KeyValuePair<string, IList<string>>[] fieldValues)
        {
            List<Field> candidateFields = new List<Field>();
            List<FieldValueNode> listEntry = new List<FieldValueNode>();
            var path = new List<string>();
            foreach (var field in fieldValues)
            {
                candidateFields.Clear();
                this.AcroForm.Fields.CollectFieldsByPath(field.Key, candidateFields);
                foreach (var matchedField in candidateFields)
                {
                    path.Clear();
                    path.Add(matchedField.Name);

                    // The path is built by walking Parent and inserting at the front. For example,
                    // field "addr" under "person" gives ["person", "addr"].
                    Field tempField = matchedField.Parent;
                    while (tempField != null)
                    {                   
                        path.Insert(0, tempField.Name);
                        tempField = tempField.Parent;
                    }

                    var currentLevelEntry = listEntry;
                    for (int i = 0; i < path.Count; i++)//search the field entry recursively
                    {
                        // Keys are compared here with case, while ApplyFormValues ignores case.
                        var currEntry = currentLevelEntry.FirstOrDefault(entry => entry.Key.Equals(path[i]));
                        if (currEntry == null)
                        {
                            currEntry = new FieldValueNode()
                            {
                                Key = path[i]
                            };
                            currentLevelEntry.Add(currEntry);
                            // Values are attached only when the leaf entry is newly created, so a
                            // later pair that resolves to the same field adds nothing.
                            if (i==path.Count-1)
                                currEntry.Values.AddRange(field.Value);
                        }

                        currentLevelEntry = currEntry.Children;
                    }
                }
            }
            ApplyFormValues(this.AcroForm.Fields, listEntry);
        }

        /// <summary>
        /// Same merge as the overload above, but the caller supplies each path directly as a list
        /// of names from root to leaf. An empty path adds nothing.
        /// </summary>
        public void ImportFormDataFromCollection(KeyValuePair<IList<string>, IList<string>>[] fieldValues)
        {           
            List<FieldValueNode> listEntry = new List<FieldValueNode>();            
            foreach (var field in fieldValues)
            {
                var path = field.Key;
                var currentLevelEntry = listEntry;
                for (int i = 0; i < path.Count; i++)//search the field entry recursively
                {
                    var currEntry = currentLevelEntry.FirstOrDefault(entry =>
                    {
                        return entry.Key.Equals(path[i]);
                    });
                    if (currEntry == null)
                    {
                        currEntry = new FieldValueNode()
                        {
                            Key = path[i]
                        };
                        currentLevelEntry.Add(currEntry);
                        if (i == path.Count - 1)
                            currEntry.Values.AddRange(field.Value);
                    }
                    currentLevelEntry = currEntry.Children;
                }
            }
            ApplyFormValues(this.AcroForm.Fields, listEntry);
        }
        #endregion

        #region Licensing
        internal PdfLicenseInfo License => LicenseContextValue;

        /// <summary>
        /// Hidden from designers, the debugger and editor completion.
        /// </summary>
        [Browsable(false), DebuggerBrowsable(DebuggerBrowsableState.Never), EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLicensed => License.IsValid;

        /// <summary>
        /// When the license is invalid and ResolveLicenseKey returns text, that text is drawn as a
        /// watermark. It goes only on the first page when isPlus is set, and on every page
        /// otherwise.
        /// </summary>
        private void ApplyUnlicensedWatermark()
        {
            if (!License.IsValid)
            {
                var text = License.ResolveLicenseKey(out var isPlus);
                if (!string.IsNullOrEmpty(text))
                {
                    var pages = Core.Pages.Pages;
                    var cnt = isPlus ? 1 : pages.Count;
                    for (int i = 0; i < cnt; i++)
                        DrawWatermark(pages[i].Graphics, text);
                }
            }
        }

        /// <summary>
        /// Inlining is blocked so that GetCallingAssembly reports the method's real caller and not
        /// the caller of an inlined copy.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public static void SetLicenseKey(string key)
		{
            var callingAsm = Assembly.GetCallingAssembly();
            var fromSpread = LicenseValidator2.IsGrapeCityAssembly(callingAsm, true);

            LicenseValidator2.ValidateLicense(fromSpread, key, true);
            // A key that the validator treats as internal goes to InternalLicenseKey, and any
            // other non-null key goes to TrialLicenseKey. Null clears both.
            if (LicenseValidator2.IsInternalLicenseKey(key))
            {
                InternalLicenseKey = key;
            }
            else if (key != null)
            {
                TrialLicenseKey = key;
            }
            else
            {
                TrialLicenseKey = null;
                InternalLicenseKey = null;
            }
		}

		/// <summary>
		/// Lays out the text right-aligned in 9 pt OrangeRed Helvetica, with an 18-point margin on
		/// each side. For a 612-wide canvas the maximum width is 576, and the text is drawn at (18,
		/// 10).
		/// </summary>
		internal void DrawWatermark(EldeRaGraphics graphics, string text)
		{
			var font = StandardFonts.Helvetica;
			var layout = graphics.CreateTextLayout();
			layout.MaxWidth = graphics.CanvasSize.Width - 18 - 18;
			layout.MaxHeight = null;
			layout.TextAlignment = TextAlignment.Trailing;
			layout.DefaultFormat.Font = font;
			layout.DefaultFormat.FontSize = 9;
			layout.DefaultFormat.ForeColor = System.Drawing.Color.OrangeRed;
			layout.Append(text);
			layout.PerformLayout(true);
			// The soft mask is cleared so that any active mask does not change the watermark.
			graphics.SoftMask = SoftMaskBase.None;
			graphics.DrawTextLayout(layout, new System.Drawing.PointF(18, 10));
		}
		#endregion

		#region Written XRef

		/// <summary>
		/// Adds 4 bytes per t2Bytes unit to a base of 22. For example, t2Bytes 3 gives 22 + 96 / 8
		/// = 34.
		/// </summary>
		private int XrefEntryOffset( int t2Bytes ) => 22 + t2Bytes * 32 / 8;

		/// <summary>
		/// Returns true for every object except a Page. It is used as the visitor's object filter
		/// in WriteObjectGraph.
		/// </summary>
		private bool IsNonPageObject( IObjectVisitor osw, IPdfObject obj )
		{
			return !(obj is Page);
		}

        private bool IsNonFieldObject(IObjectVisitor osw, IPdfObject obj)
        {
            return !(obj is Field);
        }

        /// <summary>
        /// The page-excluding filter is set only while Core is written and the tracker captures
        /// positions. It is reset to null afterwards so later writes through the visitor are not
        /// filtered.
        /// </summary>
        private StreamPositionTracker WriteObjectGraph(IObjectVisitor osw, ObjectGraph graph)
		{
			osw.ObjectFilter = this.IsNonPageObject;
			var xrefRes = new StreamPositionTracker(osw);
			Core.Write(streamWriter);
			xrefRes.Capture(osw);
			osw.ObjectFilter = null;
			return xrefRes;
		}

		/// <summary>
		/// Writes the most significant byte first. 0x01020304 gives 01 02 03 04. The cast to uint
		/// keeps the bit pattern, so -1 gives FF FF FF FF.
		/// </summary>
		private static void WriteInt32BigEndian(Stream s, int x)
		{
			uint ux = (uint)x;
			s.WriteByte((byte)(ux >> 24));
			s.WriteByte((byte)((ux >> 16) & 0xff));
			s.WriteByte((byte)((ux >> 8) & 0xff));
			s.WriteByte((byte)((ux >> 0) & 0xff));
		}

		private static void WriteInt16BigEndian(Stream s, short x)
		{
			ushort ux = (ushort)x;
			s.WriteByte((byte)((ux >> 8) & 0xff));
			s.WriteByte((byte)((ux >> 0) & 0xff));
		}

		/// <summary>
		/// Writes four big-endian 32-bit values: the table entry indexed by the tracker's Count,
		/// the start offset relative to startPos, the stream count and the length.
		/// </summary>
		private void WriteXrefEntry(StreamPositionTracker xboi, Stream s, int[] sizeToType2Bytes, long startPos)
		{
			WriteInt32BigEndian(s, sizeToType2Bytes[xboi.Count]);
			WriteInt32BigEndian(s, (int)(xboi.Start - startPos));// offset in the actual PDF file
			WriteInt32BigEndian(s, xboi.StreamCount);
			WriteInt32BigEndian(s, (int)xboi.Length);
		}
		#endregion

		#region Resources
		/// <summary>
		/// Adds the total item count of all seven resource collections to count, including items
		/// also present in baseResources. Only items missing from baseResources are added to
		/// objsToSign. Nothing is done when resources is null or is the same instance as
		/// baseResources.
		/// </summary>
		private void CollectReferencedObjects(PageResources resources, PageResources baseResources, HashSet<IPdfObject> objsToSign, ref int count)
		{
			if (resources == null)
				return;
			if (resources == baseResources)
				return;

			count += resources.Fonts.GetCount() + resources.XObjects.GetCount() + resources.ExtGStates.GetCount() + resources.Patterns.GetCount()
				+ resources.ColorSpaces.GetCount() + resources.ColorSpaces2.GetCount() + resources.Properties.GetCount();
			// With no base, every item qualifies. For example, a page with fonts A and B over a
			// base holding A adds 2 to count but adds only B to the set.
			foreach (var fo in resources.Fonts.Items.Where(_ => baseResources == null || !baseResources.Fonts.Items.Contains(_)))
				objsToSign.Add(fo);
			foreach (var xo in resources.XObjects.Items.Where(_ => baseResources == null || !baseResources.XObjects.Items.Contains(_)))
				objsToSign.Add(xo);
			foreach (var gs in resources.ExtGStates.Items.Where(_ => baseResources == null || !baseResources.ExtGStates.Items.Contains(_)))
				objsToSign.Add(gs);
			foreach (var pt in resources.Patterns.Items.Where(_ => baseResources == null || !baseResources.Patterns.Items.Contains(_)))
				objsToSign.Add(pt);
			foreach (var cs in resources.ColorSpaces.Items.Where(_ => baseResources == null || !baseResources.ColorSpaces.Items.Contains(_)))
				objsToSign.Add(cs);
			foreach (var cs2 in resources.ColorSpaces2.Items.Where(_ => baseResources == null || !baseResources.ColorSpaces2.Items.Contains(_)))
				objsToSign.Add(cs2);
			foreach (var pr in resources.Properties.Items.Where(_ => baseResources == null || !baseResources.Properties.Items.Contains(_)))
				objsToSign.Add(pr);
		}
		#endregion
	}
}
