/*
 * Runs an XPath query over XML and returns the matched nodes as a data reader. The XML comes from
 * inline text, from a URI opened through the connection's resource locator, or, when neither is
 * set, from the object returned by LocateDataSource. An XSLT sheet, given by URI or as text, can
 * transform the first two sources. The command text is cleaned by a fixed regex, compiled with
 * namespaces taken from the document element, and must evaluate to a node set.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using GrapeCity.QuaveRen.Core.DataProviders.Support;

namespace GrapeCity.BI.Data.DataProviders.Xml { 
[System.ComponentModel.ToolboxItem(false)] 
public sealed class XmlCommand : GrapeCity.BI.Data.DataProviders.TextProvidersBase.TextDbCommand, GrapeCity.BI.Data.DataProviders.IExDbCommand { 
	/// <summary>
	/// Compiled once for all instances. Every match is removed from CommandText before it is
	/// compiled as XPath.
	/// </summary>
	private static readonly Regex cleanupRegex = new Regex(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5310), RegexOptions.Compiled); 
	/// <summary>
	/// ResourceLocator is read from Connection on every access. It is null when the connection
	/// lacks IResourceLocatorEnabled or has no locator set.
	/// </summary>
	private readonly Uri xsltUri; private readonly Uri commandUri; private readonly string xsltData; private readonly string xmlData; private Func<object> locateDataSource; private Func<string, Stream> ResourceLocator { 
		get { 
			return ((object)Connection as IResourceLocatorEnabled)?.ResourceLocator; 
		} 
	} 
	internal XmlCommand(string commandText, string xsltText) { 
		xmlData = commandText; 
		xsltData = xsltText; 
	} 
	internal XmlCommand(string commandText, Uri xsltUri = null) { 
		xmlData = commandText; 
		this.xsltUri = xsltUri; 
	} 
	/// <summary>
	/// A null URI is rejected here because a null commandUri, together with empty inline XML, means
	/// UsesDataSourceLocator is true.
	/// </summary>
	internal XmlCommand(Uri commandUri, Uri xsltUri = null) { 
		if (commandUri == null) { 
			throw new ArgumentNullException(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5337)); 
		} 
		this.commandUri = commandUri; 
		this.xsltUri = xsltUri; 
	} 
	/// <summary>
	/// An XSLT URI takes precedence over XSLT text; with neither, the source reader is returned
	/// untransformed. Transform output is buffered whole in a MemoryStream, rewound to position 0,
	/// and read back through a new XmlReader.
	/// </summary>
	private XmlReader CreateXmlReader() { 
		if (xsltUri != (Uri)null) { 
			XmlUrlResolver resolver = new XmlUrlResolver(); 
			XsltSettings settings = XsltSettings.Default; 
			XslCompiledTransform xslTransform = new XslCompiledTransform(); 
			if (ResourceLocator != null) { 
				var stream = ResourceLocator.Invoke(xsltUri.ToString()); 
				if (stream == null) throw XmlDataProviderException.CreateResourceNotFoundException(xsltUri); 
				using (var x = new XmlTextReader(stream) { XmlResolver = null }) { 
					xslTransform.Load(x, settings, resolver); 
				} 
			} else { 
				xslTransform.Load(xsltUri.LocalPath, settings, resolver); 
			} 
			XmlTextReader reader = CreateSourceReader(); 
			MemoryStream stream1 = new MemoryStream(); 
			xslTransform.Transform(new XPathDocument(reader), new XsltArgumentList(), stream1); 
			stream1.Seek(0, SeekOrigin.Begin); 
			return XmlReader.Create(stream1); 
		} 
		if (xsltData != null) { 
			XmlUrlResolver resolver = new XmlUrlResolver(); 
			XsltSettings settings = XsltSettings.Default; 
			XslCompiledTransform xslTransform = new XslCompiledTransform(); 
			XmlReader x1 = XmlReader.Create(new StringReader(xsltData)); 
			xslTransform.Load(x1, settings, resolver); 
			XmlTextReader reader = CreateSourceReader(); 
			MemoryStream stream1 = new MemoryStream(); 
			xslTransform.Transform(new XPathDocument(reader), new XsltArgumentList(), stream1); 
			stream1.Seek(0, SeekOrigin.Begin); 
			return XmlReader.Create(stream1); 
		} 
		return CreateSourceReader(); 
	} 
	/// <summary>
	/// Inline XML wins. Otherwise the locator is asked for the absolute URI, or for the original
	/// string if the URI is relative. With neither, InvalidOperationException is thrown.
	/// </summary>
	private XmlTextReader CreateSourceReader() { 
		if (xmlData != null) { 
			return new NoNamespaceXmlReader(new StringReader(xmlData)); 
		} 
		if (ResourceLocator != null) { 
			Stream x = ResourceLocator.Invoke(commandUri.IsAbsoluteUri ? commandUri.AbsoluteUri : commandUri.OriginalString); 
			if (x == null) { 
				throw XmlDataProviderException.CreateResourceNotFoundException(commandUri); 
			} 
			return new NoNamespaceXmlReader(x); 
		} 
		throw new InvalidOperationException(); 
	} 
	/// <summary>
	/// Collects namespace nodes of the root node's first child into a manager, created only when a
	/// namespace is found, so the result can be null. The two MoveToParent calls return the
	/// navigator to the root.
	/// </summary>
	private static XmlNamespaceManager CollectNamespaces(XPathNavigator nav) { 
		XmlNamespaceManager xmlNamespaces = null; 
		if (!nav.HasChildren) { 
			return xmlNamespaces; 
		} 
		nav.MoveToFirstChild(); 
		if (nav.MoveToFirstNamespace()) { 
			do { 
				if (xmlNamespaces == null) xmlNamespaces = new XmlNamespaceManager(nav.NameTable); 
				xmlNamespaces.AddNamespace(nav.LocalName, nav.Value); 
			} while (nav.MoveToNextNamespace()); 
			nav.MoveToParent(); 
		} 
		nav.MoveToParent(); 
		return xmlNamespaces; 
	} 
	protected override System.Data.Common.DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { 
		if (CommandText.Length == 0) { 
			throw XmlDataProviderException.EmptyCommandTextError; 
		} 
		XmlReader reader; 
		// This path uses neither XSLT setting. XmlDocument is tested before IXPathNavigable
		// because it also implements that interface; any other type throws NotSupportedException.
		if (UsesDataSourceLocator) { 
			if (LocateDataSource == null) { 
				throw XmlDataProviderException.UnexpectedStateError; 
			} 
			object source = LocateDataSource(); 
			if (source == null) { 
				throw XmlDataProviderException.InvalidStateError; 
			} 
			if (source is XmlReader xmlReader) { 
				reader = xmlReader; 
			} else if (source is XmlDocument xmlDocument) { 
				reader = new XmlNodeReader(xmlDocument); 
			} else if (source is IXPathNavigable xPathNavigable) { 
				reader = new NoNamespaceXmlReader(new StringReader(xPathNavigable.CreateNavigator().InnerXml)); 
			} else { 
				throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5345), source.GetType().Name)); 
			} 
		} else { 
			reader = CreateXmlReader(); 
		} 
		XPathDocument document = new XPathDocument(reader); 
		XPathNavigator navigator = document.CreateNavigator(); 
		XmlNamespaceManager xmlNamespaces = CollectNamespaces(navigator); 
		string expression = cleanupRegex.Replace(CommandText, string.Empty); 
		XPathExpression query = navigator.Compile(expression); 
		query.SetContext(xmlNamespaces); 
		var result = navigator.Evaluate(query); 
		// A query yielding a number, string or boolean is not a node set, so it ends in an
		// XmlException that quotes the cleaned expression.
		if (result is XPathNodeIterator nodeIterator) { 
			return new XPathDataReader(nodeIterator, xmlNamespaces); 
		} 
		throw new XmlException(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5278) + expression + GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5308)); 
	} 
	/// <summary>
	/// True only when there is no command URI and the inline XML is null or empty; an empty string
	/// counts as absent.
	/// </summary>
	private bool UsesDataSourceLocator { 
		get { 
			return commandUri == (Uri)null && string.IsNullOrEmpty(xmlData); 
		} 
	} 
	public Func<object> LocateDataSource { 
		get { 
			return locateDataSource; 
		} 
		set { 
			locateDataSource = value; 
		} 
	} 
	/// <summary>
	/// Data from LocateDataSource comes from a delegate called on each execution, so such commands
	/// report that they cannot be cached.
	/// </summary>
	public bool CanBeCached { 
		get { 
			return !UsesDataSourceLocator; 
		} 
	} 
} 

} 
