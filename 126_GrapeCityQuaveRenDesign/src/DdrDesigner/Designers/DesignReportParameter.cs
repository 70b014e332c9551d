/*
 * Wraps one report-model parameter so the designer can edit it through a bindable list. Each
 * setter returns early on an unchanged value, applies the change inside a ComponentUpdate scope
 * built from the owning collection's report and property descriptor, and then asks that collection
 * to raise ItemChanged for this wrapper. Some setters keep related flags consistent: a data type
 * change clears the format and the blank and multiline options, and turning multi-value on turns
 * off blank, nullable and multiline. The prompt goes through the report's localization helpers,
 * keyed by the parameter name. An explicit cast exposes the wrapped model object, which the
 * collection uses to keep its model list in step.
 */
using DC = GrapeCity.QuaveRen.PageReportModel.DefaultValue;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Besides the wrapped ReportParameter it keeps only the read-only flag, the new flag, the
    /// report and the owning collection; every exposed value is read live from the wrapped object.
    /// </summary>
    internal sealed class DesignReportParameter
    {
        /// <summary>
        /// The model object that every property reads and writes; both constructors assign one, so
        /// it is never null.
        /// </summary>
        private ReportParameter _realReportParameter;
        private bool _isReadonly;
        /// <summary>
        /// Only the Prompt getter and setter use this for localization lookups; the other setters
        /// use owner.Report instead.
        /// </summary>
        private Report _report;
        private bool isNew;
        private readonly DesignReportParameterCollection owner;
        public const string DisplayMemberPropertyName = "Name";

        /// <summary>
        /// Leaves owner and _report null; of the setters only DisplayFormat checks for a missing
        /// owner, so the others need a wrapper built with the constructor below.
        /// </summary>
        public DesignReportParameter()
        {
            _realReportParameter = new ReportParameter();
            _isReadonly = false;
        }

        /// <summary>
        /// A null reportParameter marks the wrapper as new and wraps a new parameter. The owner is
        /// required because most setters reach owner.Report and owner.PropertyDescriptor.
        /// </summary>
        public DesignReportParameter(Report report, DesignReportParameterCollection owner, ReportParameter reportParameter, bool isReadOnly)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException("owner");
            }

            this.owner = owner;
            _report = report;
            if (reportParameter != null)
            {
                isNew = false;
                _realReportParameter = reportParameter;
            }
            else
            {
                isNew = true;
                _realReportParameter = new ReportParameter();
            }

            _isReadonly = isReadOnly;
        }

        public bool IsReadonly
        {
            get { return _isReadonly; }
            // The flag is only stored and reported; no setter in this class checks it.
            set { _isReadonly = value; }
        }

        public bool IsNew
        {
            get { return isNew; }
        }

        public string Name
        {
            get { return _realReportParameter.Name; }
            set
            {
                // Equal values return early, so no ComponentUpdate scope is opened and no
                // ItemChanged is raised.
                if (_realReportParameter.Name != value)
                {
                    // The model is changed inside the scope, and the notification is raised only
                    // after the scope is disposed.
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Name = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        [Editor(typeof(DateFormatUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DisplayFormat
        {
            get { return _realReportParameter.DisplayFormat; }
            set
            {
                if (_realReportParameter.DisplayFormat != value)
                {
                    // Unlike the other setters, this one accepts a missing owner and then writes
                    // the value directly, with no scope and no notification.
                    if (owner != null)
                    {
                        using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                        {
                            _realReportParameter.DisplayFormat = value;
                        }
                        RaiseItemChanged();
                    }
                    else
                    {
                        _realReportParameter.DisplayFormat = value;
                    }
                }
            }
        }

        public bool AllowBlank
        {
            get { return _realReportParameter.AllowBlank; }
            set
            {
                if (_realReportParameter.AllowBlank != value)
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.AllowBlank = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        /// <summary>
        /// Maps the model type plus its DateOnly flag to one designer type list in which Date and
        /// DateTime are separate entries; for example, DateTime with dateOnly true gives Date. Any
        /// other model type falls back to String.
        /// </summary>
        internal static ReportParameterDesignDataType
            ConvertFromParameterDataType(ReportParameterDataType dataType, bool dateOnly)
        {
            switch (dataType)
            {
                case ReportParameterDataType.Boolean:
                    return ReportParameterDesignDataType.Boolean;
                case ReportParameterDataType.Float:
                    return ReportParameterDesignDataType.Float;
                case ReportParameterDataType.Integer:
                    return ReportParameterDesignDataType.Integer;
                case ReportParameterDataType.String:
                    return ReportParameterDesignDataType.String;
                case ReportParameterDataType.DateTime:
                    return dateOnly
                               ? ReportParameterDesignDataType.Date
                               : ReportParameterDesignDataType.DateTime;
                default:
                    return ReportParameterDesignDataType.String;
            }
        }

        /// <summary>
        /// This is the inverse of ConvertFromParameterDataType: dateOnly starts true and only the
        /// DateTime entry sets it false, so Date maps to DateTime with dateOnly true, and non-date
        /// types also report true.
        /// </summary>
        private ReportParameterDataType ConvertToParameterDataType(
            ReportParameterDesignDataType designDataType, out bool dateOnly)
        {
            dateOnly = true;
            switch (designDataType)
            {
                case ReportParameterDesignDataType.Boolean:
                    return ReportParameterDataType.Boolean;
                case ReportParameterDesignDataType.Integer:
                    return ReportParameterDataType.Integer;
                case ReportParameterDesignDataType.String:
                    return ReportParameterDataType.String;
                case ReportParameterDesignDataType.Float:
                    return ReportParameterDataType.Float;
                case ReportParameterDesignDataType.Date:
                    return ReportParameterDataType.DateTime;
                case
                   ReportParameterDesignDataType.DateTime:
                    dateOnly = false;
                    return ReportParameterDataType.DateTime;
                default:
                    return ReportParameterDataType.String;
            }
        }

        public ReportParameterDesignDataType DataType
        {
            get
            {
                return ConvertFromParameterDataType(_realReportParameter.DataType, _realReportParameter.DateOnly);
            }
            set
            {
                bool dateOnly;
                ReportParameterDataType newDatatype = ConvertToParameterDataType(value, out dateOnly);
                // Both parts are compared because Date and DateTime share one model type;
                // switching from Date to DateTime changes only DateOnly.
                if ((_realReportParameter.DataType != newDatatype) || (_realReportParameter.DateOnly != dateOnly))
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.DataType = newDatatype;
                        _realReportParameter.DateOnly = dateOnly;
                        // The format is kept only while the model type stays DateTime, so
                        // switching between Date and DateTime preserves it.
                        if (newDatatype != ReportParameterDataType.DateTime)
                        {
                            _realReportParameter.DisplayFormat = null;
                        }
                        // AllowBlank and Multiline survive only for String. These writes go
                        // straight to the model, so the one ItemChanged below covers them.
                        if (newDatatype != ReportParameterDataType.String)
                            _realReportParameter.AllowBlank = _realReportParameter.Multiline = false;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public DC DefaultValue
        {
            get { return _realReportParameter.DefaultValue; }
        }

        public bool MultiValue
        {
            get { return _realReportParameter.MultiValue; }
            set
            {
                if (_realReportParameter.MultiValue != value)
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.MultiValue = value;
                        // Turning multi-value on forces the three flags off through their own
                        // setters, so each flag that changes opens a nested ComponentUpdate and
                        // raises its own ItemChanged before the final one; turning it off leaves
                        // them as they are.
                        if (value)
                        {
                            AllowBlank = false;
                            Nullable = false;
                            Multiline = false;
                        }
                    }
                    RaiseItemChanged();
                }
            }
        }

        public bool Multiline
        {
            get { return _realReportParameter.Multiline; }
            set
            {
                if (_realReportParameter.Multiline != value)
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Multiline = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public bool Hidden
        {
            get { return _realReportParameter.Hidden; }
            set
            {
                if (_realReportParameter.Hidden != value)
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Hidden = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public bool Nullable
        {
            get { return _realReportParameter.Nullable; }
            set
            {
                if (_realReportParameter.Nullable != value)
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Nullable = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        [TypeConverter(typeof(AnyStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Prompt
        {
            get
            {
                // The key is the parameter name plus ".Prompt", so a parameter named Year uses
                // "Year.Prompt", and renaming the parameter changes the key.
                string key = _realReportParameter.Name + ".Prompt";
                // The stored Prompt is passed as the fallback, and a null result is replaced with
                // ExpressionInfo.EmptyString.
                return RomUtils.GetLocalizedValue<ExpressionInfo>(_report, key, _realReportParameter.Prompt,
                                                                  ExpressionInfo.FromString) ??
                       ExpressionInfo.EmptyString;
            }
            set
            {
                // Text forms are compared rather than the objects themselves, so two null prompts
                // count as equal and cause no update.
                if (_realReportParameter.Prompt?.ToString() == value?.ToString())
                    return;

                using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                {
                    string key = _realReportParameter.Name + ".Prompt";

                    // The model's own Prompt is written when SetLocalizedValue returns false or
                    // when the model has no prompt text yet; after a successful localized write,
                    // an existing non-empty model prompt is left alone.
                    if (!RomUtils.SetLocalizedValue(_report, key, value) ||
                        string.IsNullOrEmpty((string) _realReportParameter.Prompt))
                        _realReportParameter.Prompt = value;
                }
                RaiseItemChanged();
            }
        }

        [TypeConverter(typeof(StringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo SelectAllValue
        {
            get { return _realReportParameter.SelectAllValue; }
            set
            {
                // Uses != on the expressions, unlike Prompt, which compares their text forms.
                if (_realReportParameter.SelectAllValue != value)
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.SelectAllValue = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public ReportParameterUsedInQuery UsedInQuery
        {
            get { return _realReportParameter.UsedInQuery; }
            set
            {
                if (_realReportParameter.UsedInQuery != value)
                {
                    using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.UsedInQuery = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public ValidValues ValidValues
        {
            get { return _realReportParameter.ValidValues; }
        }

        /// <summary>
        /// Hands this wrapper to the collection, which finds its index and raises ItemChanged;
        /// without an owner nothing happens.
        /// </summary>
        private void RaiseItemChanged()
        {
            if (owner != null)
            {
                owner.NotifyListItemChanged(this);
            }
        }

        /// <summary>
        /// Returns the wrapped model instance itself, so edits made through it bypass
        /// ComponentUpdate and notifications; the collection uses this cast to fill and rebuild its
        /// model list.
        /// </summary>
        public static explicit operator ReportParameter(DesignReportParameter designReportParameter)
        {
            return designReportParameter._realReportParameter;
        }
    }
}
