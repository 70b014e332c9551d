/*
 * Copies a range of pages from a SectionDocument to the Windows clipboard as both RTF and Unicode
 * text. CopyToClipboard asks SetClipboard once per format. SetClipboard finds an exporter type by
 * name in an assembly loaded on first use through ExportRTF or ExportText, builds a new document
 * from cloned pages, and has the exporter write into a fresh MemoryStream. Both streams go into
 * one DataObject that is then put on the clipboard.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Document;
using System.Reflection; 

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Summary description for SectionDocument Extension.
	/// </summary>
	public static class SectionDocumentExtension
	{
		/// <summary>
		/// Copy page content to clip board with rtf and text format
		/// </summary>
		public static void CopyToClipboard(this SectionDocument doc, int firstPageIndex, int count)
		{
			// The lock is held across both exports, so the pages are cloned twice from the same
			// document state.
			lock (doc)
			{
				DataObject dataObj = new DataObject(); 
				MemoryStream ms;
				ms = SetClipboard(doc, ExportRTF, "GrapeCity.QuaveRen.Export.Word.Section.RtfExport", firstPageIndex, count);
				dataObj.SetData(DataFormats.Rtf, false, ms);
				ms = SetClipboard(doc, ExportText, "GrapeCity.QuaveRen.Export.Xml.Section.TextExport", firstPageIndex, count); 
				dataObj.SetData(DataFormats.UnicodeText, false, ms);

				try
				{
					// The true argument keeps the data on the clipboard after the application
					// exits; any exception here is swallowed, so a failed copy is silent.
					Clipboard.SetDataObject(dataObj, true);
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Returns null if the assembly, the type, a public Export(SectionDocument, MemoryStream)
		/// method or the instance is missing.
		/// </summary>
		private static MemoryStream SetClipboard(SectionDocument doc, Assembly asmExport, string strType, int firstPageIndex, int count)
		{
			if(null != asmExport)
			{
				Type t = asmExport.GetType(strType); 
				if(null != t)
				{
					MethodInfo mi = t.GetMethod("Export", new Type[] {typeof(SectionDocument), typeof(MemoryStream)});
					if (null != mi)
					{
						object obj = Activator.CreateInstance(t);
						if(null != obj)
						{
							object[] objPara = new object[2];
							MemoryStream outStream = new MemoryStream(); 

							// The count is clamped to the pages that exist: with 10 pages,
							// firstPageIndex 8 and count 5, count becomes 2 and pages 8 and 9 are
							// cloned.
							if(firstPageIndex+count>doc.Pages.Count)
							{
								count = doc.Pages.Count - firstPageIndex; 
							}
							
							SectionDocument partDoc = new SectionDocument();
							for(int i =firstPageIndex; i<firstPageIndex+count; ++i)
							{
								partDoc.Pages.Add((GrapeCity.QuaveRen.Document.Section.Page)doc.Pages[i].Clone());
							}
							partDoc.UserPreferences = doc.UserPreferences; // preserve userpreferences
							
							objPara[0] = partDoc; 
							objPara[1] = outStream; 

							try 
							{
								// EnableShapes and Encoding are set only on exporters that expose
								// them.
								PropertyInfo pi = t.GetProperty("EnableShapes");
								if(pi != null)
								{
									pi.SetValue(obj, true, null);
								}
						
								pi = t.GetProperty("Encoding");
								if(pi != null)
								{
									pi.SetValue(obj, System.Text.Encoding.Unicode, null);
								}
						
								mi.Invoke(obj, objPara);
							}
							catch (NotSupportedException)
							{
							}
							return outStream;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The assembly is loaded once and kept in a static field; Assembly.Load throws if the
		/// assembly cannot be found.
		/// </summary>
		private static Assembly ExportRTF 
		{
			get
			{
				if(null == _asmRTFExport)
				{
					_asmRTFExport = Assembly.Load(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Word"));
				}
				return _asmRTFExport;
			}
		}

		private static Assembly ExportText 
		{
			get
			{
				if(null == _asmTextExport)
				{
					_asmTextExport = Assembly.Load(AssemblyNames.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Xml")); 
				}
				
				return _asmTextExport;
			}
		}

		static private Assembly _asmRTFExport = null;
		static private Assembly _asmTextExport = null; 
	}
}
