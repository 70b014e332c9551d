using GrapeCity.QuaveRen.Document;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Win
{
    /// <summary>
    /// Provides way to call export from SectionDocument External assemblies are loaded if user requests this.
    /// </summary>
   public static class SectionDocumentExtension
    {
        /// <summary>
        /// Loaded on first use and then cached for the process; stays null until a copy is
        /// requested.
        /// </summary>
        private static Assembly _asmRTFExport;
        private static Assembly _asmTextExport;
        /// <summary>
        /// Gets rtf export from the external assembly. 
        /// </summary>
        private static Assembly ExportRTF
        {
            get
            {
                // The null check is not synchronized, so two threads may both load the assembly;
                // the load result is the same either way.
                if (null == _asmRTFExport)
                    _asmRTFExport = Assembly.Load(Internal.AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Word"));
                return _asmRTFExport;
            }
        }
        /// <summary>
        /// Gets text export from the external assembly.
        /// </summary>
        private static Assembly ExportText
        {
            get
            {
                if (null == _asmTextExport)
                    _asmTextExport = Assembly.Load(Internal.AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Xml"));
                return _asmTextExport;
            }
        }
        /// <summary>
        /// Copies a fragment of the document to the Clipboard.  The fragment is defined by firstPageIndex and count 
        /// The function can be used in Windows Forms applications 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="firstPageIndex">Zero-based index of the first page to copy</param>
        /// <param name="count">Count of pages to copy</param>        
        public static void CopyToClipboard(this SectionDocument doc, int firstPageIndex, int count)
        {
            SectionDocument that = doc;
            // Locks on the document so the page range is read and exported as one step against
            // other users of the same lock.
            lock (that)
            {
                DataObject data = new DataObject();
                // Either stream may be null when the export type or its Export method is not
                // found; the data object still receives the entry.
                MemoryStream streamRTF = SetClipboard(doc, ExportRTF, "GrapeCity.QuaveRen.Export.Word.Section.RtfExport", firstPageIndex, count);
                data.SetData(DataFormats.Rtf, false, streamRTF);

                MemoryStream baseStream = SetClipboard(doc, ExportText, "GrapeCity.QuaveRen.Export.Xml.Section.TextExport", firstPageIndex, count);

                data.SetData(DataFormats.UnicodeText, false, baseStream);
                try
                {
                    // The second argument keeps the data on the clipboard after the application
                    // exits. Failures such as a clipboard held by another process are ignored, so
                    // the copy is silently skipped.
                    Clipboard.SetDataObject(data, true);
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Copies a fragment of the document to the Clipboard.
        /// </summary>
        /// <param name="doc">Section Document</param>
        /// <param name="asmExport">External assembly</param>
        /// <param name="strType">Export type</param>
        /// <param name="firstPageIndex">Zero-based index of the first page to copy</param>
        /// <param name="count">Count of pages to copy</param>
        /// <returns></returns>
        private static MemoryStream SetClipboard(SectionDocument doc, Assembly asmExport, string strType, int firstPageIndex, int count)
        {
            if (null != asmExport)
            {
                Type type = asmExport.GetType(strType);
                if (null != type)
                {
                    // Only an Export overload taking exactly (SectionDocument, MemoryStream) is
                    // accepted; any other signature makes the method return null.
                    MethodInfo Export = type.GetMethod("Export", new Type[] { typeof(SectionDocument), typeof(MemoryStream) });
                    if (null != Export)
                    {
                        var exporter = Activator.CreateInstance(type);
                        if (exporter != null)
                        {
                            object[] methodParams = new object[2];
                            MemoryStream ms = new MemoryStream();
                            // Clamps the range to the end of the document, e.g. 10 pages, start 8,
                            // count 5 gives count 2. A start beyond the end gives a negative count
                            // and the loop copies nothing.
                            if (firstPageIndex + count > doc.Pages.Count)
                                count = doc.Pages.Count - firstPageIndex;
                            SectionDocument sd = new SectionDocument();
                            for (int i = firstPageIndex; i < firstPageIndex + count; i++)
                                sd.Pages.Add(doc.Pages[i].Clone() as Section.Page);
                            sd.UserPreferences = doc.UserPreferences;
                            methodParams[0] = sd;
                            methodParams[1] = ms;
                            try
                            {
                                // Optional exporter properties are set only when the type exposes
                                // them, so either export type can pass through this path.
                                var piEmbedding = type.GetProperty("EnableShapes");
                                if (piEmbedding != null)
                                    piEmbedding.SetValue(exporter, true, null);
                                var piCopy = type.GetProperty("Encoding");
                                if (piCopy != null)
                                    piCopy.SetValue(exporter, System.Text.Encoding.Unicode, null);

                                Export.Invoke(exporter, methodParams);
                            }
                            catch (NotSupportedException) { }//it's OK just don't copy to clipboard 
                            // After a NotSupportedException the stream is returned as it stands,
                            // possibly empty or partly written.
                            return ms;
                        }
                    }
                }

            }
            return null;
        }
    }
}
