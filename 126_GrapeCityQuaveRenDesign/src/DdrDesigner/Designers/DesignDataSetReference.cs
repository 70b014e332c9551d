/*
 * Wraps a DataSetReference model object so a property grid can edit its data set name and value
 * field, each through a property descriptor that carries a type converter. The value field's
 * converter asks this wrapper for the current data set name, so the fields it offers depend on the
 * data set chosen in the same object.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters;
using DataSetReference = GrapeCity.QuaveRen.PageReportModel.DataSetReference;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class DesignDataSetReference : ItemDesignerBase<DataSetReference>
    {
        private readonly PropertyDescriptor _nameProperty;
        private readonly PropertyDescriptor _fieldProperty;

        public DesignDataSetReference(DataSetReference component) : base(component)
        {
            // Both properties read and write through these descriptors rather than through the
            // model's members directly, so the attached converters apply to every edit made
            // through this wrapper.
            _fieldProperty = ComponentProperty(x => x.ValueField, new TypeConverterAttribute(typeof(FieldNameTypeConverter)));
            _nameProperty = ComponentProperty(x => x.DataSetName, new TypeConverterAttribute(typeof(Tools.DataSetNameConverter)));
        }

        public string DataSetName
        {
            get { return (string)_nameProperty.GetValue(Component); }
            set { _nameProperty.SetValue(Component, value); }
        }

        public string ValueField
        {
            get { return (string)_fieldProperty.GetValue(Component); }
            set { _fieldProperty.SetValue(Component, value); }
        }

        private sealed class FieldNameTypeConverter : DataSetFieldTypeConverterBase
        {
            /// <summary>
            /// Returns null when the grid's context instance is not a DesignDataSetReference,
            /// because of the as-cast followed by the null-conditional access.
            /// </summary>
            protected override string GetDataSetName(ITypeDescriptorContext context) => (context.Instance as DesignDataSetReference)?.DataSetName;
        }
    }
}
