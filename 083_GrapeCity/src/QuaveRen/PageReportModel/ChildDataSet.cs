using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.Common.UDMTypeDescriptor;
using GrapeCity.Enterprise.Data.Common.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Common;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.QueryDefinition;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A data set nested in another data set, with its own fields and child data sets.
    /// </summary>
    [System.Serializable]
    internal sealed class ChildDataSet : IChildDataSet, IBaseDataSet, IValidateable
    {
        /// <summary>
        /// Both collections are created when the object is built and have no setters, so they are
        /// never null.
        /// </summary>
        private FieldCollection _fields = new FieldCollection();

        private CaseSensitivity _caseSensitivity = CaseSensitivity.Auto;
        /// <summary>
        /// Collation and Name default to an empty string, and their setters turn null into an empty
        /// string, so Validate can read Length without a null check.
        /// </summary>
        private string _collation = "";
        private KanatypeSensitivity _kanatypeSensitivity = KanatypeSensitivity.Auto;
        private WidthSensitivity _widthSensitivity = WidthSensitivity.Auto;
        private AccentSensitivity _accentSensitivity = AccentSensitivity.Auto;
        private string _name = "";
        private ChildDataSetCollection _childDataSets = new ChildDataSetCollection();

        public ChildDataSet()
        {
        }

        #region Public properties

        public ChildDataSetCollection ChildDataSets { get { return _childDataSets; } }

        #region RDL 2008 Property
        /// <summary>
        /// Gets collection of fields for the child <see cref="DataSet"/>.
        /// </summary>
        public FieldCollection Fields { get { return _fields; } }

        /// <summary>
        /// Gets or sets the case sensitivity setting for the data engine, either dependent on the collation or not.
        /// </summary>
        /// <value>One of the <see cref="GrapeCity.QuaveRen.PageReportModel.CaseSensitivity"/> enumeration values. Set to <b>CaseSensitivity.Auto</b> (default) to have the data engine decide.</value>
        public CaseSensitivity CaseSensitivity
        {
            get { return this._caseSensitivity; }
            set
            {
                // Each sensitivity setter validates the value against its enum before storing it,
                // so an undefined value is never written to the field.
                ValidationUtils.ValidateEnum(value, typeof(CaseSensitivity));
                this._caseSensitivity = value;
            }
        }

        /// <summary>
        /// Gets or sets the collation setting for the data engine.
        /// </summary>
        /// <value>A string containing the Collation to use.</value>
        public string Collation
        {
            get { return this._collation; }
            set
            {
                if (value == null)
                    value = "";
                this._collation = value;
            }
        }

        /// <summary>
        /// Gets or sets the accent sensitivity setting for the data engine, either dependent on the collation or not.
        /// </summary>
        /// <value>One of the <see cref="AccentSensitivity"/> enumeration values. Leave the value as AccentSensitivity.Auto(default) to have the data engine decide.</value>
        public AccentSensitivity AccentSensitivity
        {
            get { return this._accentSensitivity; }
            set
            {
                ValidationUtils.ValidateEnum(value, typeof(AccentSensitivity));
                this._accentSensitivity = value;
            }
        }

        /// <summary>
        /// Gets or sets the kanatype (半角カタカナ versus 全角カタカナ) sensitivity setting for the data engine, either dependent on the collation or not.
        /// </summary>
        /// <value>One of the <see cref="KanatypeSensitivity"/> enumeration values. Leave the value as KanatypeSensitivity.Auto(default) to have the data engine decide.</value>
        public KanatypeSensitivity KanatypeSensitivity
        {
            get { return this._kanatypeSensitivity; }
            set
            {
                ValidationUtils.ValidateEnum(value, typeof(KanatypeSensitivity));
                this._kanatypeSensitivity = value;
            }
        }

        /// <summary>
        /// Gets or sets the width sensitivity (半角 versus 全角) setting for the data engine, either dependent on the collation or not.
        /// </summary>
        /// <value>One of the <see cref="WidthSensitivity"/> enumeration values. Leave the value as WidthSensitivity.Auto(default) to have the data engine decide.</value>
        public WidthSensitivity WidthSensitivity
        {
            get { return this._widthSensitivity; }
            set
            {
                ValidationUtils.ValidateEnum(value, typeof(WidthSensitivity));
                this._widthSensitivity = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of the <see cref="ChildDataSet"/>.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set
            {
                if (value == null) value = "";
                this._name = value;
            }
        }
        #endregion
        #endregion

        #region Validation

        /// <summary>
        /// Validates the property values for the <see cref="ChildDataSet"/> and its sub-items.
        /// </summary>
        /// <param name="context">A <see cref="ValidationContext"/> containing context information used for validation.</param>
        /// <returns>An array of <see cref="ValidationEntry"/> messages.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            List<ValidationEntry> list = new List<ValidationEntry>();


            StringCollection fieldNames = new StringCollection();
            // An empty name adds the missing-name error and skips the name-rule check.
            if (Name.Length == 0)
            {
                string text = DdrResources.GetString(
                    DdrResources.ResourceKey.RequiredPropertyNotSpecified,
                    "ChildDataSet", "Name");
                list.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
            }
            else if (Name.Length > 0 && !context.NameValidator.ValidateName(Name, NameType.DataSet))
            {
                string text = DdrResources.GetString(
                    DdrResources.ResourceKey.InvalidName,
                    Name);
                list.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
            }


            foreach (Field field in Fields)
            {
                // Fields with no name are reported but not validated further and not recorded for
                // the duplicate check.
                if (field.Name.Length == 0)
                {
                    string text = DdrResources.GetString(
                        DdrResources.ResourceKey.MissingFieldName);
                    list.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
                }
                else
                {
                    // Each repeat of a name adds one error, which carries the data set's name
                    // rather than the field's; the repeat is still validated like the first.
                    if (fieldNames.Contains(field.Name))
                    {
                        string text = DdrResources.GetString(
                            DdrResources.ResourceKey.DuplicateFieldOrParameterName,
                            Name);
                        list.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
                    }
                    fieldNames.Add(field.Name);
                    list.AddRange(field.Validate(context));
                }
            }


            // Nested data sets are validated recursively, each checking duplicate field names only
            // among its own fields.
            foreach (ChildDataSet childDataSet in ChildDataSets)
            {
                list.AddRange(childDataSet.Validate(context));
            }

            return list.ToArray();
        }
        #endregion Validation
    }
}
