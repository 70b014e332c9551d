/*
 * Walks a page report model to gather the expressions in it that are evaluated against data, and
 * maps report filter operators onto the data engine's operator enum. The Fields overloads reduce
 * report items, styles, actions, visibility, page breaks, groupings and custom properties to
 * ExpressionInfo values through Exprs. They then pass each value through Fields(ExpressionInfo),
 * which drops empty, constant and non-data-time expressions. GetScopeItems separately lists the
 * report items that share a scope, descending into nested containers but not into data regions.
 * Results are built with LINQ, so most of the traversal runs only when the returned sequence is
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder {
    public static partial class ReportBuilder {
        /// <summary>
        /// Translates each page report filter operator one-to-one onto the data engine enum; any
        /// value without a case falls out of the switch and throws ArgumentOutOfRangeException.
        /// </summary>
        static Definitions.FilterOperator MapOp( PageReportModel.FilterOperator op ) {
            switch( op ) {
                case PageReportModel.FilterOperator.Equal:
                    return Definitions.FilterOperator.Equal;
                case PageReportModel.FilterOperator.Like:
                    return Definitions.FilterOperator.Like;
                case PageReportModel.FilterOperator.NotEqual:
                    return Definitions.FilterOperator.NotEqual;
                case PageReportModel.FilterOperator.GreaterThan:
                    return Definitions.FilterOperator.GreaterThan;
                case PageReportModel.FilterOperator.GreaterThanOrEqual:
                    return Definitions.FilterOperator.GreaterThanOrEqual;
                case PageReportModel.FilterOperator.LessThan:
                    return Definitions.FilterOperator.LessThan;
                case PageReportModel.FilterOperator.LessThanOrEqual:
                    return Definitions.FilterOperator.LessThanOrEqual;
                case PageReportModel.FilterOperator.TopN:
                    return Definitions.FilterOperator.TopN;
                case PageReportModel.FilterOperator.BottomN:
                    return Definitions.FilterOperator.BottomN;
                case PageReportModel.FilterOperator.TopPercent:
                    return Definitions.FilterOperator.TopPercent;
                case PageReportModel.FilterOperator.BottomPercent:
                    return Definitions.FilterOperator.BottomPercent;
                case PageReportModel.FilterOperator.In:
                    return Definitions.FilterOperator.In;
                case PageReportModel.FilterOperator.Between:
                    return Definitions.FilterOperator.Between;
            }
            throw new System.ArgumentOutOfRangeException( "op" );
        }

        /// <summary>
        /// A grouping counts as detail only when it exists and has no group expressions; a null
        /// grouping returns false rather than throwing.
        /// </summary>
        static bool IsDetail( this PageReportModel.Grouping g ) {
            return g != null && g.GroupExpressions.Count == 0;
        }

        static IEnumerable<PageReportModel.ReportItem> GetScopeItems( IEnumerable<PageReportModel.ReportItem> items ) {
            return items.SelectMany( GetScopeItems );
        }

        /// <summary>
        /// Flatten's selector decides which children to descend into. A custom item without
        /// CustomData gives its nested ReportItems plus its AltReportItem when set. Other
        /// containers give their ReportItems unless they are data regions, so a data region's
        /// contents stay out of this scope. Any other item gives no children.
        /// </summary>
        static IEnumerable<PageReportModel.ReportItem> GetScopeItems( PageReportModel.ReportItem item ) {
            return item.Flatten( t => { 
                var custom = t as PageReportModel.CustomReportItem;
                if( custom != null && custom.CustomData == null ) {
                    IEnumerable<PageReportModel.ReportItem> alt = custom.AltReportItem == null ? Enumerable.Empty<PageReportModel.ReportItem>() : new[] { custom.AltReportItem };
                    return GetScopeItems( custom.ReportItems ).Concat( alt );
                }
                var container = t as PageReportModel.IRdlContainer;
                // The custom == null test keeps a custom item that has CustomData from being
                // walked as an ordinary container, so it yields no children.
                if( container != null && !( container is PageReportModel.DataRegion ) && custom == null ) 
                    return GetScopeItems( container.ReportItems );
                return Enumerable.Empty<PageReportModel.ReportItem>();
            } );
        }

        /// <summary>
        /// Drops null arguments so optional containers can be passed directly; for example
        /// Containers(body, null, header) yields only body and header.
        /// </summary>
        static IEnumerable<PageReportModel.IRdlContainer> Containers( params PageReportModel.IRdlContainer[] containers ) {
            return containers.Where( t => t != null );
        }

        /// <summary>
        /// A null grouping yields nothing. The label's fields are always taken, and LevelExpr's
        /// fields are added only when Parent is non-empty.
        /// </summary>
        static IEnumerable<ExpressionInfo> GroupFields( PageReportModel.Grouping grouping ) {
            if( grouping == null )
                return Enumerable.Empty<ExpressionInfo>();
            return Concat(
                ReportBuilder.Fields( grouping.Label ),
                grouping.Parent.IsNullOrEmpty() ? Enumerable.Empty<ExpressionInfo>() : ReportBuilder.Fields( LevelExpr )
            );
        }

        static IEnumerable<ExpressionInfo> Fields( PageReportModel.Style style ) {
            return ReportBuilder.Fields( Exprs( style ) );
        }

        static IEnumerable<ExpressionInfo> Fields( PageReportModel.Action action ) {
            return ReportBuilder.Fields( Exprs( action ) );
        }

        static IEnumerable<ExpressionInfo> Fields( PageReportModel.Visibility v ) {
            return ReportBuilder.Fields( Exprs( v ) );
        }

        /// <summary>
        /// A null property list is treated as empty; each property's Value is reduced through
        /// Fields, and the result selector keeps only the field.
        /// </summary>
        static IEnumerable<ExpressionInfo> CustomPropsFields( IEnumerable<PageReportModel.CustomPropertyDefinition> properties ) {
            return ( properties ?? Enumerable.Empty<PageReportModel.CustomPropertyDefinition>() ).SelectMany( p => ReportBuilder.Fields( p.Value ), ( p, f ) => f );
        }

        /// <summary>
        /// Null action info yields nothing; otherwise the fields of each action in Actions are
        /// joined in order.
        /// </summary>
        static IEnumerable<ExpressionInfo> Fields( PageReportModel.ActionInfo action ) {
            if( action == null )
                return Enumerable.Empty<ExpressionInfo>();
            return action.Actions.SelectMany( a => ReportBuilder.Fields( a ), ( a, f ) => f );
        }

        /// <summary>
        /// A null page break yields nothing; otherwise the fields of Disabled come first, then
        /// those of ResetPageNumber.
        /// </summary>
        static IEnumerable<ExpressionInfo> Fields( PageReportModel.PageBreak pbr ) {
            if( pbr == null )
                return Enumerable.Empty<ExpressionInfo>();
            return Enumerable.Concat(
                Fields( pbr.Disabled ),
                Fields( pbr.ResetPageNumber )
                );
        }

        static IEnumerable<ExpressionInfo> Fields( PageReportModel.Report report ) {
            return ReportBuilder.Fields( Exprs( report ) );
        }

        /// <summary>
        /// Starts from the item's own expressions, then recurses into children. A custom item
        /// without CustomData adds its custom property values and nested items, while Container and
        /// FixedPage add their nested items. The first matching branch returns, so an item that
        /// matches several of these types is handled by the earliest one.
        /// </summary>
        static IEnumerable<ExpressionInfo> Fields( PageReportModel.ReportItem item ) {
            var flds = ReportBuilder.Fields( Exprs( item ) );
            var customReportItem = item as PageReportModel.CustomReportItem;
            if( customReportItem != null && customReportItem.CustomData == null ) {
                return Concat(
                    flds,
                    CustomPropsFields( customReportItem.CustomProperties ),
                    ReportBuilder.Fields( customReportItem.ReportItems ) );
            }
            var container = item as PageReportModel.Container;
            if( container != null ) {
                return Concat(
                    flds,
                    ReportBuilder.Fields( container.ReportItems ) );
            }
            var fpage = item as PageReportModel.FixedPage;
            if( fpage != null ) {
                return Concat(
                    flds,
                    ReportBuilder.Fields( fpage.ReportItems ) );
            }
            return flds;
        }

        static IEnumerable<ExpressionInfo> Fields( IEnumerable<PageReportModel.ReportItem> items ) {
            return items.SelectMany( it => ReportBuilder.Fields( it ), ( it, f ) => f );
        }

        static IEnumerable<ExpressionInfo> Fields( IEnumerable<ExpressionInfo> expressions ) {
            return expressions.SelectMany( ReportBuilder.Fields );
        }

        /// <summary>
        /// Accepts a null array and treats it as no expressions; each element still goes through
        /// the single-expression filter below.
        /// </summary>
        static IEnumerable<ExpressionInfo> Fields( params ExpressionInfo[] expressions ) {
            return ( expressions ?? Enumerable.Empty<ExpressionInfo>() ).SelectMany( ReportBuilder.Fields );
        }

        /// <summary>
        /// Keeps only expressions that are non-empty, non-constant and evaluated at data time. An
        /// expression that uses the row number but is not RowNumberExpr itself yields Exprs(e)
        /// followed by RowNumberExpr, while RowNumberExpr alone yields only Exprs(e), so
        /// RowNumberExpr is not appended to itself.
        /// </summary>
        static IEnumerable<ExpressionInfo> Fields( ExpressionInfo e ) {
            if( e.IsNullOrEmpty() || e.IsConstant || !e.IsDataTime() )
                return Enumerable.Empty<ExpressionInfo>();
            var xflds = GrapeCity.QuaveRen.Rdl.Tools.ExpressionInfoExtensions.ContainsRowNumber(e) && !Equals( e, RowNumberExpr ) ? Exprs( e ).Concat( new[] { RowNumberExpr } ) : Exprs( e );
            return xflds;
        }

        /// <summary>
        /// A null report yields nothing; otherwise the body, page footer and page header
        /// expressions are joined in that order.
        /// </summary>
        static IEnumerable<ExpressionInfo> Exprs( PageReportModel.Report report ) {
            if( report == null )
                return Enumerable.Empty<ExpressionInfo>();
            return Concat(
                Exprs( report.Body ),
                Exprs( report.PageFooter ),
                Exprs( report.PageHeader ) );
        }

        static IEnumerable<ExpressionInfo> Exprs( PageReportModel.PageHeaderFooter pageHeaderFooter ) {
            // The loop has no increment and returns on its first pass, so it acts as a null check.
            // A null header or footer gives nothing, a null Style gives nothing, and otherwise the
            // style's expressions are returned.
            for( PageReportModel.PageHeaderFooter hf = pageHeaderFooter; hf != null; ) {
                if( pageHeaderFooter.Style == null )
                    return Enumerable.Empty<ExpressionInfo>();
                return Exprs( pageHeaderFooter.Style );
            }
            return Enumerable.Empty<ExpressionInfo>();
        }

        /// <summary>
        /// Uses the same single-pass pattern as the header and footer overload. Only the body's
        /// Style is inspected, and a null body or a null Style yields nothing.
        /// </summary>
        static IEnumerable<ExpressionInfo> Exprs( PageReportModel.Body body ) { 
            for( PageReportModel.Body hf = body; hf != null; )
            {
                if( body.Style == null )
                    return Enumerable.Empty<ExpressionInfo>();
                return Exprs( body.Style );
            }
            return Enumerable.Empty<ExpressionInfo>();
        }
    }
}
