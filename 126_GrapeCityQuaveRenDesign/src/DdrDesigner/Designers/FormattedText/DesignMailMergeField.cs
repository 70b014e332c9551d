/*
 * Wraps a CustomPropertyDefinition so a designer can edit its name and expression value. Each
 * setter changes the wrapped definition inside a ComponentUpdate scope built from the owner's
 * report item and property descriptor, then calls the owner's NotifyListItemChanged with this
 * wrapper.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
    internal sealed class DesignMailMergeField
    {
        private CustomPropertyDefinition _realField;
        private DesignMailMergeFields _owner;

        public DesignMailMergeField(CustomPropertyDefinition realField, DesignMailMergeFields owner)
        {
            _realField = realField;
            _owner = owner;
        }

        public string Name
        {
            get { return _realField.Name; }
            set
            {
                using (new ComponentUpdate((IComponent)_owner.ReportItem, _owner.PropertyDescriptor))
                {
                    _realField.Name = value;
                }
                // The owner is notified only after the using block has disposed the update scope.
                _owner.NotifyListItemChanged(this);
            }
        }

        /// <summary>
        /// These attributes let a property grid show the expression as a string and edit it with
        /// the expression editor.
        /// </summary>
        [TypeConverter(typeof(StringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Value
        {
            get { return _realField.Value; }
            set
            {
                using (new ComponentUpdate((IComponent)_owner.ReportItem, _owner.PropertyDescriptor))
                {
                    _realField.Value = value;
                }
                _owner.NotifyListItemChanged(this);
            }
        }

        /// <summary>
        /// Returns the wrapped definition itself, so changes made through it skip ComponentUpdate
        /// and owner notification.
        /// </summary>
        public static explicit operator CustomPropertyDefinition(DesignMailMergeField field)
        {
            return field._realField;
        }
    }
}
