using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Supplies the data for a child data set in a report.
    /// A DataSet references a specific DataSource.
    /// This class represents a recursive data set in a dataset hierarchy.
    /// It represents sub-datasets at a specific level.
    /// </summary>
    [Serializable]
    internal sealed class ChildDataSet : IChildDataSet
    {
        /// <summary>
        /// Never null. Child datasets are validated recursively, so the hierarchy must not contain
        /// cycles.
        /// </summary>
        private ChildDataSetCollection _childDataSets = new ChildDataSetCollection(); //at least an empty list

        /// <summary>
        /// Initializes a new instance of the ChildDataSet class.
        /// </summary>
        public ChildDataSet()
        {
        }

        public ChildDataSetCollection ChildDataSets => _childDataSets;

        /// <summary>
        /// Hierarchy of fields referred to by the the dataset
        /// </summary>
        private FieldCollection _fields = new FieldCollection();

        public FieldCollection Fields => _fields;

        private CaseSensitivity _caseSensitivity = CaseSensitivity.Auto;

        public CaseSensitivity CaseSensitivity { get => _caseSensitivity; set { Validator2.ValidateEnum(value, typeof(CaseSensitivity)); _caseSensitivity = value; } }

        /// <summary>
        /// The collation or sort order to use for string comparisons in case
        /// insensitive lookup.
        /// </summary>
        private string _collation = "";

        public string Collation
        {
            get => _collation;

            set
            {
                if (value == null)
                {
                    value = "";
                }
                _collation = value;
            }
        }

        /// <summary>
        /// Indicates whether accent sensitive string comparisons should be used
        /// in case insensitive lookups. Values are Auto, True, or False.
        /// Used for hierarchical data path expressions and lookups.
        /// Default value is Auto.
        /// See spec in _Row doc.
        /// </summary>
        private AccentSensitivity _accentSensitivity = AccentSensitivity.Auto;

        public AccentSensitivity AccentSensitivity { get => _accentSensitivity; set { Validator2.ValidateEnum(value, typeof(AccentSensitivity)); _accentSensitivity = value; } }

        /// <summary>
        /// Indicates whether to perform kanatype sensitive string comparisons
        /// in case insensitive lookups. Values are Auto, True, or False.
        /// Used for hierarchical data path expressions and lookups.
        /// Default value is Auto.
        /// See spec in _Row doc.
        /// </summary>
        private KanatypeSensitivity _kanatypeSensitivity = KanatypeSensitivity.Auto;

        public KanatypeSensitivity KanatypeSensitivity { get => _kanatypeSensitivity; set { Validator2.ValidateEnum(value, typeof(KanatypeSensitivity)); _kanatypeSensitivity = value; } }

        /// <summary>
        /// Indicates whether to perform width sensitive string comparisons
        /// in case insensitive lookups. Values are Auto, True, or False.
        /// Used for hierarchical data path expressions and lookups.
        /// Default value is Auto.
        /// See spec in _Row doc.
        /// </summary>
        private WidthSensitivity _widthSensitivity = WidthSensitivity.Auto;

        public WidthSensitivity WidthSensitivity { get => _widthSensitivity; set { Validator2.ValidateEnum(value, typeof(WidthSensitivity)); _widthSensitivity = value; } }

        /// <summary>
        /// The ChildData name.
        /// Optional.
        /// Name is required when the dataset is a child of a hierarchy dataset
        /// or has filters.
        /// </summary>
        private string _name = "";

        /// <summary>
        /// Null is stored as an empty string, so the Length check in Validate never sees null.
        /// </summary>
        public string Name
        {
            get => _name;

            set
            {
                if (value == null)
                {
                    value = "";
                }
                _name = value;
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="context">
        /// validation context information
        /// </param>
        /// <returns>Returns an empty array if the object is valid, otherwise containing
        /// the validation entries for each problem detected.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // Unlike a top-level DataSet, a child dataset must also pass the DataSet naming rules.
            // It has no query or filters to check.
            if (context == null)
            {
                throw new System.ArgumentNullException(nameof(context));
            }

            List<ValidationEntry> entries = new List<ValidationEntry>();
            System.Collections.Specialized.StringCollection fieldNames = new System.Collections.Specialized.StringCollection();

            // An empty name is reported alone. The naming rules are applied only to a non-empty
            // name.
            if (Name.Length == 0)
            {
                string error = string.Format(Rdl.AssemblyResources.Resources.bciq, "ChildDataSet", "Name");
                entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
            }
            else if (!context.NameValidator.ValidateName(Name, NameType.DataSet))
            {
                string error = string.Format(Rdl.AssemblyResources.Resources.bcea, Name);
                entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
            }

            // Same field rules as DataSet: empty names are reported and skipped, and each
            // case-sensitive repeat of a name is reported.
            foreach (Field field in Fields)
            {
                if (field.Name.Length == 0)
                {
                    string error = Rdl.AssemblyResources.Resources.bcin;
                    entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
                }
                else
                {
                    if (fieldNames.Contains(field.Name))
                    {
                        string error = string.Format(Rdl.AssemblyResources.Resources.bcck, field.Name);
                        entries.Add(new ValidationEntry(Severity.Error, error, new System.InvalidOperationException(error), this));
                    }

                    fieldNames.Add(field.Name);
                    entries.AddRange(field.Validate(context));
                }
            }
            // Recursion depth follows the depth of the dataset hierarchy.
            foreach (ChildDataSet childDataSet in ChildDataSets)
            {
                entries.AddRange(childDataSet.Validate(context));
            }

            return entries.ToArray();
        }
    }
}
