/*
 * Reads an XML data source's file location and recordset pattern from a designer object and builds
 * a field tree from that data on a worker thread. ThreadProc first builds the tree from the loaded
 * document, or from a node list when there is no document. It then runs the recordset pattern
 * against the document and marks the matching nodes as iterators. Errors are recorded with
 * SetException, and the base ThreadProc runs afterwards in every case.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.ReportExplorer;
using GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper;
using System.Linq.Expressions;
using System.Linq;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Represents a class for EXTENDED XML datasource.
	/// </summary>
	class AsyncXmlFieldInfo : AsyncFieldInfo
	{
		/// <summary>
		/// Creates a new instance of AsyncXmlFieldInfo.
		/// </summary>
		public AsyncXmlFieldInfo(object dataSource)
		{
			XMLDataSource ds = null;
			// Only FileURL and RecordsetPattern are copied from the given object; the new
			// XMLDataSource is built from those two values.
			_dataSource = new XMLDataSource(dataSource.GetPropertyValue((XMLDataSource _) => ds.FileURL), dataSource.GetPropertyValue((XMLDataSource _) => ds.RecordsetPattern));
		}

		/// <summary>Fields are built here.</summary>
		public override void ThreadProc()
		{
			try
			{
				XmlTreeBuilder = new XmlFieldTreeBuilder();
				// With no Document, the data is a fragment, so the tree comes from NodeList and no
				// recordset pattern is evaluated.
				if (_dataSource.Document == null) // parse Xml fragment
				{
					XmlTreeBuilder.BuildFieldTree(_dataSource.NodeList);
				}
				else
				{
					XmlTreeBuilder.BuildFieldTree(_dataSource.Document.DocumentElement);
					XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(_dataSource.Document.NameTable);

					try {
						// getting all namespaces and prefixes
						if (_dataSource.Document.DocumentElement != null)
						{
							// Only attributes with the xmlns prefix are registered, so the pattern
							// can use prefixes declared on the root element.
							foreach (XmlAttribute attrNs in _dataSource.Document.DocumentElement.Attributes.Cast<XmlAttribute>().
							Where(attrib => attrib.Prefix == "xmlns"))
							{
								xmlNamespaceManager.AddNamespace(attrNs.LocalName, attrNs.Value);
							}
						}
						// evaluating the rs:recordset pattern
						XmlNodeList selectedNodes = _dataSource.Document.SelectNodes(_dataSource.RecordsetPattern, xmlNamespaceManager);
						// An empty match is reported as an error, but MarkAllIterators still runs
						// with the empty or null result.
						if (selectedNodes == null || selectedNodes.Count == 0)
							SetException(string.Format(Design.Resources.CommonResources.RecordsetPatternIncorrect, _dataSource.RecordsetPattern));
						XmlTreeBuilder.MarkAllIterators(selectedNodes);						
					} catch(Exception)
					{
						// syntax error in recordset pattern, just ignore exception
					}
				}
			}
			catch (Exception ex)
			{
				SetException(ex);
			}
			finally
			{
				// Runs after success and after failure.
				base.ThreadProc();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				XmlTreeBuilder = null;
			}
		}

		readonly XMLDataSource _dataSource;

		public XmlFieldTreeBuilder XmlTreeBuilder { get; private set; }
	}
}
