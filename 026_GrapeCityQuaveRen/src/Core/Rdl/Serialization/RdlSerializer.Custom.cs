/*
 * Reads and writes the report Visibility element for a Visibility object. Reading sets Hidden,
 * which is checked as a boolean expression, and ToggleItem. Writing leaves the element out
 * entirely when Hidden is false or empty and no toggle item is set.
 */
using System.Xml;
using GrapeCity.Enterprise.Data.Projects;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.DataProvider;
using GrapeCity.QuaveRen.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.QueryDesign;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	#region Visibility
	internal sealed class VisibilitySerializer : ElementSurrogate<Visibility>
	{
		public VisibilitySerializer( RdlManager manager ) : base( manager, "Visibility" )
		{
		}

		protected override void ReadContent( ReportXmlReader reader, Visibility visibility )
		{
			// The callback returns false for any child name other than Hidden or ToggleItem,
			// leaving that element to DefaultParse.
			DefaultParse( reader, visibility, ( v, r, s ) =>
			{
				switch ( r.LocalName )
				{
					case "Hidden":
						v.Hidden = ValueValidator.ValidateBooleanExpression( r.ReadString(), "Hidden", r.LineNumber, r.LinePosition );
						break;
					case "ToggleItem":
						v.ToggleItem = r.ReadString();
						break;
					default:
						return false;
				}
				return true;
			}, null );
		}

		protected override void OnWrite( XmlWriter writer, Visibility visibility )
		{
			string h = visibility.Hidden.ToString();
			// The comparison ignores case, so "False" and "FALSE" both count as false here.
			if ( string.Compare( h, bool.FalseString, true, System.Globalization.CultureInfo.InvariantCulture ) == 0
				|| visibility.Hidden == ExpressionInfo.EmptyString )
			{
				if ( visibility.ToggleItem.Length == 0 )
					return;//don't write visibility at all in this case
			}
			writer.WriteStartElement( "Visibility" );
			// Reached with a false Hidden only when ToggleItem is set, so the element then holds
			// just ToggleItem.
			if ( string.Compare( h, bool.FalseString, true, System.Globalization.CultureInfo.InvariantCulture ) == 0 )
			{
				//don't write Hidden
			}
			else if ( string.Compare( h, bool.TrueString, true, System.Globalization.CultureInfo.InvariantCulture ) == 0 )
			{
				// Any casing of "True" is written as lowercase "true".
				writer.WriteElementString( "Hidden", "true" );
			}
			else
			{
				// Any other value, such as an expression, is written unchanged.
				writer.WriteElementString( "Hidden", ( string ) visibility.Hidden );
			}
			if ( visibility.ToggleItem.Length > 0 )
			{
				writer.WriteElementString( "ToggleItem", visibility.ToggleItem );
			}
			writer.WriteEndElement();
		}
	}
	#endregion
}
