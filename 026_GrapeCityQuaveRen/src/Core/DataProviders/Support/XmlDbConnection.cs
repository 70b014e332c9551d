/*
 * XML connection that turns its connection string into an XmlCommand. It also carries an optional
 * resource locator, which the command reads back through IResourceLocatorEnabled to open XML and
 * XSLT streams.
 */
using System.Data.Common;
using System;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders.Xml;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support { 
internal sealed class XmlDbConnection : TextDbConnection, GrapeCity.BI.Data.DataProviders.IResourceLocatorEnabled { 
	private Func<string, System.IO.Stream> resourceLocator; public XmlDbConnection() : base() { } 
	protected override System.Data.Common.DbCommand CreateDbCommand() { 
		// A data URI wins. Otherwise inline XSLT text is paired with the inline data. Otherwise
		// the inline data is paired with the XSLT URI, which is null when none is given.
		var cs = GrapeCity.BI.Data.DataProviders.Xml.XmlConnectionString.FromString(ConnectionString); 
		var xsltUri = string.IsNullOrEmpty(cs.XsltUri) ? null : new Uri(cs.XsltUri, UriKind.RelativeOrAbsolute); 
		if (!string.IsNullOrEmpty(cs.Uri)) { 
			return new XmlCommand(new Uri(cs.Uri, UriKind.RelativeOrAbsolute), xsltUri) { Connection = this }; 
		} else if (!string.IsNullOrEmpty(cs.XsltData)) { 
			return new XmlCommand(cs.Data, cs.XsltData) { Connection = this }; 
		} else { 
			return new XmlCommand(cs.Data, xsltUri) { Connection = this }; 
		} 
	} 
	public Func<string, System.IO.Stream> ResourceLocator { 
		get { 
			return resourceLocator; 
		} 
		set { 
			resourceLocator = value; 
		} 
	} 
} 
} 
