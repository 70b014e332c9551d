using System.Collections.Generic;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>AR Map Engine Map Element View class, which represents an element in an existing map that will be used as a template. 
	///  This element is used for creation of collected maps.</summary>
	public sealed class MapElementView : MapView
	{
		/// <summary>
		/// The list instance never changes, so callers add and remove pairs through the property
		/// rather than replacing the collection.
		/// </summary>
		private readonly IList<MapBindingFieldPair> _mapBindingFieldPairs = new Collection<MapBindingFieldPair>();

		/// <summary> Initializes a new instance of the MapElementView class</summary>
		public MapElementView()
		{
		}

		/// <summary>Gets or sets the LayerName element.</summary>
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LayerName { get; set; }

		/// <summary>Gets the MapBindingFieldPair element.</summary>
		public IList<MapBindingFieldPair> MapBindingFieldPairs => _mapBindingFieldPairs;

		/// <summary>
		/// Yields base expressions first, then every binding pair's, then LayerName last; LayerName
		/// is yielded even when it is null.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			foreach( var value in base.GetExpressions() )
			{
				yield return value;
			}

			foreach( var pair in MapBindingFieldPairs )
			{
				foreach( var value in pair.GetExpressions() )
				{
					yield return value;
				}
			}

			yield return LayerName;
		}
	}
}
