/*
 * Holds a per-column description for XML data (map kind, compiled XPath expression, target type
 * and name). Also defines a DbProviderFactory singleton whose only override creates
 * XmlDbConnection objects.
 */
using System.Data.Common;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support { 
/// <summary>
/// The fields are assigned only in the constructor and exposed only through getters, so a
/// descriptor does not change after construction.
/// </summary>
internal struct XmlColumnDescriptor { 
	private GrapeCity.BI.Data.DataProviders.Xml.OrdinalMapKind mapKind; private System.Xml.XPath.XPathExpression expression; private System.Type targetType; private string name; 
	public XmlColumnDescriptor(GrapeCity.BI.Data.DataProviders.Xml.OrdinalMapKind mapKind, System.Xml.XPath.XPathExpression expression, System.Type targetType, string name) : this() { 
		this.mapKind = mapKind; 
		this.expression = expression; 
		this.targetType = targetType; 
		this.name = name; 
	} 
	public GrapeCity.BI.Data.DataProviders.Xml.OrdinalMapKind MapKind { 
		get { 
			return mapKind; 
		} 
	} 
	public System.Xml.XPath.XPathExpression Expression { 
		get { 
			return expression; 
		} 
	} 
	public System.Type TargetType { 
		get { 
			return targetType; 
		} 
	} 
	public string Name { 
		get { 
			return name; 
		} 
	} 
} 

} 

namespace GrapeCity.BI.Data.DataProviders { 
public sealed class XmlDataProviderFactory : System.Data.Common.DbProviderFactory { 
	static readonly XmlDataProviderFactory instance = new XmlDataProviderFactory(); 
	/// <summary>
	/// Shared instance returned by DataProvidersFactory.GetFactory. The public constructor still
	/// allows separate instances.
	/// </summary>
	public static new XmlDataProviderFactory Instance { 
		get { 
			return instance; 
		} 
	} 
	public XmlDataProviderFactory() : base() { } 
	/// <summary>
	/// Only connection creation is overridden; the other DbProviderFactory create methods keep
	/// their base behavior.
	/// </summary>
	public override System.Data.Common.DbConnection CreateConnection() { 
		return new GrapeCity.QuaveRen.Core.DataProviders.Support.XmlDbConnection(); 
	} 
} 

} 
