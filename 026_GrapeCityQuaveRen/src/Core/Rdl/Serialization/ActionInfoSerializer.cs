/*
 * Reads and writes report XML for action info, single actions (hyperlinks, bookmark links and
 * drillthroughs with parameters) and band layout options, each as an element surrogate bound to
 * its element name. ActionInfoSerializer hands each Action to whatever surrogate is resolved under
 * the name "Action". ActionSerializer reads and writes its nested drillthrough and parameter lists
 * itself, through private helpers it reaches by casting the surrogate argument back to its own
 * type. BandLayoutOptionsSerializer handles the two counts directly and passes tab strip, cover
 * flow and play axis to their own surrogates.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class ActionInfoSerializer : ElementSurrogate<ActionInfo>
	{
		public ActionInfoSerializer(RdlManager manager) : base(manager, "ActionInfo")
		{
		}

		override protected void ReadContent(ReportXmlReader reader, ActionInfo actionInfo)
		{
			// Clearing first means that reading into an ActionInfo that already has actions
			// replaces them rather than appending to them.
			actionInfo.Actions.Clear();
			ReadKnownList(
				reader,
				ElementName,
				() =>
				{
					// Only an Actions child is consumed here; returning false for any other
					// element leaves it to ReadKnownList's own handling.
					if( reader.LocalName != "Actions" )
						return false;
					ReadList(
						reader,
						actionInfo.Actions,
						"Action",
						( r, surr ) => surr.ReadSurrogate<Action>( "Action", r ),
						false
					);
					return true;
				}
				);
			// An ActionInfo read with no Action elements still ends up holding one default Action,
			// so after a read Actions always has at least one entry.
			if( actionInfo.Actions.Count == 0 )
				actionInfo.Actions.Add( new Action( ) );
		}

		override protected void WriteStart( XmlWriter writer, ActionInfo actionInfo )
		{
			// A null or empty ActionInfo produces no element at all, not even an empty one; only a
			// verbose message is registered.
			if( actionInfo == null || actionInfo.Actions.Count == 0 )
			{
				this.Manager.RegisterVerbose( "Empty ActionInfo" );
			}
			else
			{
				WriteGeneric( writer, "ActionInfo", actionInfo, ( w, info, surr ) => surr.WriteList( w, "Actions", info.Actions, action =>
						{
							// Null entries in the list are skipped rather than written as empty
							// Action elements.
							if( action != null )
								surr.WriteSurrogate( action, "Action", w );
						}
				) );
			}
		}
	}

	internal sealed class ActionSerializer : ElementSurrogate<Action>
	{
		public ActionSerializer(RdlManager manager) : base(manager, "Action")
		{
		}

		override protected void ReadContent(ReportXmlReader reader, Action action)
		{
			ReadMany(
				reader,
				action,
				( a, r, s) =>
				{
					var m = r.LocalName;
					switch( m )
					{
						case "Drillthrough":
							( (ActionSerializer)s ).ReadDrillthrough( r, a.Drillthrough );
							return true;
						case "Hyperlink":
							a.Hyperlink = StringValueOrFormula( r );
							return true;
						case "BookmarkLink":
							a.BookmarkLink = StringValueOrFormula( r );
							return true;
						default:
							return false;
					}
				},
				null
			);
		}

		void ReadDrillthrough(ReportXmlReader reader, Drillthrough parent)
		{
			ReadMany(
				reader,
				parent,
				( p, r, s ) =>
				{
					var m = r.LocalName;
					switch( m )
					{
						case "ReportName":
							p.ReportName = StringValueOrFormula( r );
							return true;
						case "Parameters":
							// Parameters are appended with AddRange, so a Drillthrough that
							// already holds parameters keeps them and gains the ones just read.
							p.Parameters.AddRange( ( (ActionSerializer)s ).ReadParameters( r ) );
							return true;
						default:
							return false;
					}
				},
				null
			);
		}

		System.Collections.Generic.ICollection<Parameter> ReadParameters(ReportXmlReader reader)
		{
			return ReadList(
				reader, 
				new System.Collections.Generic.List<Parameter>( ),
				"Parameter",
				( p, r, s ) =>
				{
					var m = r.LocalName;
					switch( m )
					{
						case "Value":
							p.Value = StringValueOrFormula( r );
							return true;
						case "Omit":
							p.Omit = BooleanValueOrFormula( r );
							return true;
						default:
							return false;
					}
				},
				( p, r ) =>
				{
					// This second callback takes Name from an attribute, while Value and Omit come
					// from child elements through the first callback.
					p.Name = r.GetAttribute( "Name" );
				},
				false
			);
		}

		override protected void WriteStart(XmlWriter writer, Action action)
		{
			// per MSFT: The interactivity specification MUST contain either a Hyperlink element, or a BookmarkLink, or a DrillThrough.
			// non-conformant RDL files will generate an ERROR.
			if( ( action.BookmarkLink.IsEmptyString && action.Hyperlink.IsEmptyString && action.Drillthrough.ReportName.IsEmptyString ) )
				return;

			// Reaching this point means at least one of bookmark link, hyperlink or drillthrough
			// report name is non-empty; children are written in the order BookmarkLink,
			// Drillthrough, Hyperlink.
			writer.WriteStartElement( "Action" );
			WriteNonEmpty( writer, "BookmarkLink", action.BookmarkLink, IsNotEmpty );
			// A drillthrough is written only when it names a report; parameters without a report
			// name are not enough.
			if( !action.Drillthrough.ReportName.IsEmptyString )
				WriteDrillthrough( action.Drillthrough, writer );
			WriteNonEmpty( writer, "Hyperlink", action.Hyperlink, IsNotEmpty );
			writer.WriteEndElement( );
		}

		void WriteDrillthrough(Drillthrough drillthrough, XmlWriter writer)
		{
			WriteGeneric( writer, "Drillthrough", drillthrough, ( w, d, surr ) =>
				{
					// Parameters are written before ReportName inside the Drillthrough element.
					if( d.Parameters != null )
						( (ActionSerializer)surr ).WriteParameters( d.Parameters, w );
					w.WriteElementString( "ReportName", (string)d.ReportName );
				}
		 );
		}

		void WriteParameters(ParameterCollection parameters, XmlWriter writer)
		{
			Manager.RegisterVerbose( "Begin WriteParameters" );
			if( parameters == null || parameters.Count == 0 )
			{
				Manager.RegisterVerbose( "Parameters passed in is null" );
				return;
			}
			// Only the first parameter's name is checked: if it is empty the whole list is
			// dropped, even when later parameters have names.
			if( parameters[0].Name.Length == 0 )
			{
				Manager.RegisterVerbose( "Parameter passed in is empty" );
				return;
			}
			WriteList( writer, "Parameters", "Parameter", parameters, ( w, parameter ) =>
			{
				w.WriteAttributeString( "Name", parameter.Name );
				// Omit is written only when its expression is non-empty and not the literal
				// "false", so the default of not omitting stays implicit.
				if( parameter.Omit.Expression.Length > 0 && parameter.Omit.Expression != "false" )
					w.WriteElementString( "Omit", (string)parameter.Omit );
				// An empty-string Value still yields an empty Value element, so every written
				// Parameter carries a Value child.
				w.WriteElementString( "Value", parameter.Value != ExpressionInfo.EmptyString ? (string)parameter.Value : "" );
			}
		);
			Manager.RegisterVerbose( "End WriteParameters" );
		}
	}

	internal sealed class BandLayoutOptionsSerializer : ElementSurrogate<BandLayoutOptions>
	{
		public BandLayoutOptionsSerializer(RdlManager manager) : base(manager, "BandLayoutOptions")
		{
		}

		override protected void ReadContent(ReportXmlReader reader, BandLayoutOptions element)
		{
			ReadMany( reader, element, ( options, r, surr ) =>
				{
					string member = r.LocalName;
					switch( member )
					{
						case "RowCount":
							// Both counts go through GetIntValue with the bounds 0 and
							// Int32.MaxValue, so only non-negative values fall in range.
							options.RowCount = GetIntValue( r, 0, Int32.MaxValue );
							return true;
						case "ColumnCount":
							options.ColumnCount = GetIntValue( r, 0, Int32.MaxValue );
							return true;
						case "TabStrip":
							options.TabStrip = surr.ReadSurrogate<TabStrip>( "TabStrip", r );
							return true;
						case "CoverFlow":
							options.CoverFlow = surr.ReadSurrogate<CoverFlow>( "CoverFlow", r );
							return true;
						case "PlayAxis":
							options.PlayAxis = surr.ReadSurrogate<PlayAxis>( "PlayAxis", r );
							return true;
						default:
							return false;
					}
				},
				null
			);
		}

		override protected void WriteStart(XmlWriter writer, BandLayoutOptions bandLayoutOptions)
		{
			WriteGeneric( writer, "BandLayoutOptions",  bandLayoutOptions, ( w, options, surr ) =>
				{
					// The counts are always written, using the invariant culture so the digits do
					// not depend on the machine locale; the three optional children are written
					// only when set, in the order CoverFlow, PlayAxis, TabStrip.
					w.WriteElementString("ColumnCount", options.ColumnCount.ToString(CultureInfo.InvariantCulture));
					w.WriteElementString("RowCount", options.RowCount.ToString(CultureInfo.InvariantCulture));
					if( options.CoverFlow != null )
						surr.WriteSurrogate( options.CoverFlow, "CoverFlow", w );
					if( options.PlayAxis != null )
						surr.WriteSurrogate( options.PlayAxis, "PlayAxis", w );
					if( options.TabStrip != null )
						surr.WriteSurrogate( options.TabStrip, "TabStrip", w );
				}
			);
		}
	}
}
