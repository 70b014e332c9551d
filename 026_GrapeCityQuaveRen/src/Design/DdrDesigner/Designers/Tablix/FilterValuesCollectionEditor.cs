/*
 * Captions filter values in a collection editor by their designer names, such as FilterValue2; an
 * item of any other type fails the cast.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class FilterValuesCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public FilterValuesCollectionEditor(Type type)
			: base(type) {}

		protected override string GetDisplayText(object value)
		{
			return ((FitlerValueExpressionDesigner) value).Name;
		}
	}
}
