/*
 * Copies a page range of a SectionDocument to the Windows clipboard as RTF and as Unicode text.
 * The two export assemblies are loaded by name on first use and cached in static fields. Their
 * exporter types are found and driven only through reflection, so this code needs no compile-time
 * reference to them. For each format, SetClipboard builds a new document from cloned pages and has
 * the exporter write into a MemoryStream. CopyToClipboard places both streams on one DataObject.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Win.Internal;

namespace GrapeCity.QuaveRen
{
    public static class SectionDocumentExtension
    {
        private static Assembly _asmRTFExport;
        private static Assembly _asmTextExport;

        public static void CopyToClipboard(this SectionDocument doc, int firstPageIndex, int count)
        {
            // Holds the document's monitor for both exports, so other code that locks the same
            // document waits until copying is finished.
            lock (doc)
            {
                IDataObject iData = new DataObject();
                MemoryStream ms = SetClipboard(doc, ExportRTF, "GrapeCity.QuaveRen.Export.Word.Section.RtfExport", firstPageIndex, count);
                iData.SetData(DataFormats.Rtf, false, ms);

                ms = SetClipboard(doc, ExportText, "GrapeCity.QuaveRen.Export.Xml.Section.TextExport", firstPageIndex, count);
                iData.SetData(DataFormats.UnicodeText, false, ms);

                // Any exception from setting the clipboard, such as another process holding it
                // open, is ignored. Passing true keeps the data on the clipboard after the
                // application exits.
                try
                {
                    Clipboard.SetDataObject(iData, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns null when the assembly, the type or an Export(SectionDocument, MemoryStream)
        /// method is not found, or when creating the exporter yields null. Otherwise it returns the
        /// stream even if the export threw NotSupportedException.
        /// </summary>
        private static MemoryStream SetClipboard(SectionDocument doc, Assembly asmExport, string strType, int firstPageIndex, int count)
        {
            if (null != asmExport)
            {
                Type ExportType = asmExport.GetType(strType);
                if (null != ExportType)
                {
                    MethodInfo miExport = ExportType.GetMethod("Export", new Type[] { typeof(SectionDocument), typeof(MemoryStream) });
                    if (miExport != null)
                    {
                        object objExport = Activator.CreateInstance(ExportType);
                        if (objExport != null)
                        {
                            object[] parameters = new object[2];
                            MemoryStream result = new MemoryStream();
                            // Clips the range at the last page. With 10 pages, firstPageIndex 8
                            // and count 5, count becomes 2, so pages 8 and 9 are copied.
                            if (firstPageIndex + count > doc.Pages.Count)
                                count = doc.Pages.Count - firstPageIndex;
                            // Exporting a new document built from page clones leaves the source
                            // document's page list unchanged, while its user preferences are
                            // carried over.
                            SectionDocument dbCopy = new SectionDocument();
                            for (int i = firstPageIndex; i < firstPageIndex + count; i++)
                                dbCopy.Pages.Add((Page)doc.Pages[i].Clone());
                            dbCopy.UserPreferences = doc.UserPreferences;
                            parameters[0] = dbCopy;
                            parameters[1] = result;

                            try
                            {
                                // Both properties are set only if the exporter declares them:
                                // shapes are turned on, and the output is UTF-16 to match
                                // DataFormats.UnicodeText.
                                var propertyInfoShapes = ExportType.GetProperty("EnableShapes");
                                if (propertyInfoShapes != null)
                                {
                                    propertyInfoShapes.SetValue(objExport, true, null);
                                }
                                var propertyInfoEncoding = ExportType.GetProperty("Encoding");
                                if (propertyInfoEncoding != null)
                                {
                                    propertyInfoEncoding.SetValue(objExport, Encoding.Unicode, null);
                                }
                                miExport.Invoke(objExport, parameters);
                            }
                            catch (NotSupportedException)
                            {
                            }

                            return result;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the Word export assembly on first use and caches it. If Assembly.Load throws, the
        /// field stays null and the next call tries again.
        /// </summary>
        private static Assembly ExportRTF
        {
            get
            {
                if (null == _asmRTFExport)
                    _asmRTFExport = Assembly.Load(AssemblyInfo.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Word"));
                return _asmRTFExport;
            }
        }

        /// <summary>
        /// Loads and caches the XML export assembly the same way; it provides the plain-text
        /// exporter.
        /// </summary>
        private static Assembly ExportText
        {
            get
            {
                if (null == _asmTextExport)
                    _asmTextExport = Assembly.Load(AssemblyInfo.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Xml"));
                return _asmTextExport;
            }
        }
    }
}
