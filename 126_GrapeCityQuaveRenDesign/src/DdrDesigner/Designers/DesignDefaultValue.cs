/*
 * Wraps a DefaultValue model so its literal value list and its data set reference appear as
 * editable child properties, and sorts the default into none, predefined or from a query. Type
 * checks the data set reference first, so a query source wins even when literal values are also
 * present. Reset clears both sources so the default returns to an unset state.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class DesignDefaultValue : ItemDesignerBase<DefaultValue>
    {
        public DesignDefaultValue(DefaultValue component) : base(component)
        {
            // Both wrappers are built over the component's own collection and reference object, so
            // edits made through them change the model.
            Values = new GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.DesignExpressionCollection(component.Values);
            DataSetReference = new DesignDataSetReference(component.DataSetReference);
            this.AddProperty(this, x => x.DataSetReference);
            this.AddProperty(this, x => x.Values);
        }

        public DefaultValueType Type
        {
            get
            {
                if (Component == null)
                    return DefaultValueType.None;
                if (IsFromQuery(Component))
                    return DefaultValueType.FromQuery;
                // For example, with all three reference fields empty and two values in the list
                // the result is Predefined; with an empty list it is None.
                return Component.Values.Count > 0 ? DefaultValueType.Predefined : DefaultValueType.None;
            }
        }

        public DesignDataSetReference DataSetReference { get; }

        public GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.DesignExpressionCollection Values { get; }

        /// <summary>
        /// Any one of the three reference fields being non-empty is enough to count the default as
        /// query-based.
        /// </summary>
        private static bool IsFromQuery(GrapeCity.QuaveRen.PageReportModel.DefaultValue defaultValue) =>
            defaultValue.DataSetReference.DataSetName != string.Empty
            || defaultValue.DataSetReference.LabelField != string.Empty
            || defaultValue.DataSetReference.ValueField != string.Empty;

        public void Reset()
        {
            // LabelField is set on the model object directly because the reference wrapper only
            // exposes DataSetName and ValueField.
            Values.ClearWithNotify();
            DataSetReference.ValueField = null;
            DataSetReference.Component.LabelField = null;
            DataSetReference.DataSetName = null;
        }
    }
}
