using System.Collections.Generic;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a map field and binding expression pair.
	/// </summary>
	/// <remarks>
	/// <para> 
	///   The <see cref="MapBindingFieldPair"/> class represents a pair consisting of a map field and a binding expression.
	/// </para>
	/// <para>
	///   The <see cref="Map.MapFieldDefinitions"/> member defines which fields should be included in the analytical 
	///   dataset for the map. The analytical dataset is derived from columns in <see cref="Map.DataSetName"/> member value.
	/// </para>
	/// <para>
	/// Expressions provided for the <see cref="FieldName"/> and <see cref="BindingExpression"/> members 
	/// must evaluate to a valid <see cref="!:System.String"/> value.
	/// </para>
	/// </remarks>
	public class MapBindingFieldPair
	{
		/// <summary>
		/// Gets or sets the <see cref="!:string"/> value of the field created in the <see cref="Map.MapFieldDefinitions"/> collection.
		/// </summary>
		/// <remarks>
		/// The <see cref="FieldName"/> property cannot be an empty <see cref="!:string"/>.
		/// </remarks>
		public ExpressionInfo FieldName { get; set; }

		/// <summary>
		/// Gets or sets the binding expression (an <see cref="!:string"/> value) that binds a value 
		/// from the <see cref="Map.DataSetName"/> data set to the <see cref="FieldName"/> field.
		/// </summary>
		/// <remarks>
		///   The <see cref="BindingExpression"/> property cannot be an empty <see cref="!:string"/>.
		/// </remarks>
		public ExpressionInfo BindingExpression { get; set; }

		/// <summary>
		/// Lists both expressions so the report engine evaluates them. Either may be null when
		/// unset, because nothing here assigns them, so callers must tolerate null entries.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			// Field name comes first and binding expression second; callers relying on position
			// get the pair in that order.
			yield return FieldName;
			yield return BindingExpression;
		}
	}
}
