using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections;
namespace GrapeCity.QuaveRen.PageReportModel
{
	///<summary>
	///Contains information about the rendering of the subtype MapElementLine.
	///</summary>
	sealed public class MapElementView : MapView
	{
		/// <summary>
		/// Created once and never replaced, so the list is never null; callers add pairs to this
		/// same instance through the property.
		/// </summary>
		readonly IList<MapBindingFieldPair> _mapBindingFieldPairs = new Collection<MapBindingFieldPair>();
		public MapElementView( )
			: base( )
		{
		}

        /// <summary>
        /// Contains the name of the field or parameter on which the map layer was defined.
        /// Optional expression; if no expression is specified, </Value> is used.
        /// If an expression is specified and is the empty string, the map layer is unnamed.
        /// </summary>
        [ExpressionBaseType( typeof( string ) )]
        public ExpressionInfo LayerName{ get; set; }

        /// <summary>
        /// Defines associations that will be made between data fields and analytical data sets
        /// included in MapVectorLayers
        /// Optional element; if not specified, no analytical associations are assumed.
        /// </summary>
        public IList<MapBindingFieldPair> MapBindingFieldPairs
        {
            get { return _mapBindingFieldPairs; }
        }

		/// <summary>
		/// Yields lazily in a fixed order: inherited expressions, then each pair's expressions in
		/// list order, then LayerName. Changing the pairs while enumerating throws.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			foreach( var expr in base.GetExpressions() )
				yield return expr;
			foreach( var binding in MapBindingFieldPairs )
			{
				foreach ( var expr in binding.GetExpressions() )
					yield return expr;
			}

			yield return LayerName;
        }
    }
}
