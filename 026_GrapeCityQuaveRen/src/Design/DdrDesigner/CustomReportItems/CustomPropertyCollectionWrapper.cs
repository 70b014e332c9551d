/*
 * Presents a report's custom property definitions as a designer-editable list of name and value
 * wrappers. The wrapper list is rebuilt from the wrapped definition collection on construction and
 * by Synchronize. Inserting a wrapper appends a matching definition, and clearing the list clears
 * the definitions. Each wrapper serializes through an InstanceDescriptor for its parameterless
 * constructor and picks its own display label.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.CustomReportItems
{
    public sealed class CustomPropertyCollectionWrapper : CollectionBase
    {
        private readonly CustomPropertyDefinitionCollection _collection;

        public CustomPropertyCollectionWrapper(CustomPropertyDefinitionCollection wrappedCollection)
        {
            if (wrappedCollection == null)
                throw new ArgumentNullException("wrappedCollection");

            _collection = wrappedCollection;
            Synchronize();
        }

        public CustomPropertyWrapper this[int index]
        {
            get { return (CustomPropertyWrapper)InnerList[index]; }
        }

        internal void Synchronize()
        {
            // Clearing InnerList rather than the public list skips OnClearComplete, so rebuilding
            // never wipes the wrapped definitions.
            InnerList.Clear();

            if (_collection == null)
                return;

            foreach (CustomPropertyDefinition def in _collection)
            {
                // Null definitions are skipped, so a wrapper's index can be lower than its
                // definition's index once a null entry precedes it.
                if (def != null)
                {
                    var wrapper = new CustomPropertyWrapper
                    {
                        Name = def.Name,
                        Value = def.Value,
                    };

                    // Adding through InnerList bypasses OnInsertComplete; going through the public
                    // list would append a duplicate definition for every existing one.
                    InnerList.Add(wrapper);
                }
            }
        }

        protected override void OnClearComplete()
        {
            _collection.Clear();
        }

        protected override void OnInsertComplete(int index, object value)
        {
            var cp = (CustomPropertyWrapper)value;
            // The definition copies the wrapper's name and value at insertion time and is appended
            // at the end whatever the insertion index.
            var def = new CustomPropertyDefinition(cp.Name, cp.Value);
            _collection.Add(def);
        }
    }

    [TypeConverter(typeof(CustomPropertyWrapper.Converter))]
    public sealed class CustomPropertyWrapper
    {
        public class Converter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
            {
                if (destType == typeof(InstanceDescriptor))
                    return true;

                return base.CanConvertTo(context, destType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo info,
                                            object value, Type destType)
            {
                if (destType == typeof(InstanceDescriptor))
                    return new InstanceDescriptor(typeof(CustomPropertyWrapper).GetConstructor(Type.EmptyTypes), null, false);

                return base.ConvertTo(context, info, value, destType);
            }
        }

        private const string DefaultName = "CustomProperty";

        private string _name;
        private ExpressionInfo _value;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [TypeConverter(typeof(StringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override string ToString()
        {
            // The label falls back in order: a non-empty name, then a non-empty expression
            // converted to string, then the default text, so a wrapper with neither shows
            // "CustomProperty".
            if (_name != null && _name.Length > 0)
            {
                return _name;
            }

            if (_value != null && _value.Expression != null && _value.Expression.Length > 0)
            {
                return (string)_value;
            }

            return DefaultName;
        }
    }
}
