/*
 * Type converters for the designer's property editing. ClsNameTypeConverter accepts text only if
 * it passes IsValidCLRIdentifier and throws ArgumentException for an empty or invalid name before
 * handing off to StringConverter. DataSetFieldTypeConverterBase lists the fields of a data set,
 * which subclasses choose, as standard values and validates input against that list.
 * FilteredEnumConverter lists an enum's values with the Obsolete ones left out.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters
{
  class ClsNameTypeConverter : StringConverter
  {
    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
            return value is string name &&
                   name.IsValidCLRIdentifier();
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var v = value as string;

            if (v != null)
            {
                // v is non-null here, so this only catches the empty string; values that are not
                // strings skip both checks and go straight to the base conversion.
                if (String.IsNullOrEmpty(v))
                    throw new ArgumentException(Resources.CommonResources.Error_NullOrEmptyIdentifier);

                if (!IsValid(context, v))
                    throw new ArgumentException(string.Format(Resources.CommonResources.Error_InvalidIdentifier, v));
            }

      return base.ConvertFrom(context, culture, value);
    }
  }

  internal abstract class DataSetFieldTypeConverterBase : StringExpressionInfoConverter
  {
    protected abstract string GetDataSetName(ITypeDescriptorContext context); 

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      var dataSetName = GetDataSetName(context);
        // With no data set name, or no data set of that name, a collection built from null is
        // returned rather than null itself.
        if (string.IsNullOrEmpty(dataSetName))
            return new StandardValuesCollection(null);

        var service = typeof(IDesignerHost).GetServiceFromTypeDescriptorContext(context) as IDesignerHost;
      var report = service.GetReportFromServiceProvider();
      var ds = report.DataSets.FirstOrDefault(x => x.Name == dataSetName);
        if (ds == null)
            return new StandardValuesCollection(null);

      // A field is hidden when another data set in the report names this data set as its parent
      // (case-insensitive) and that field as its parent field. For example, if data set B has
      // parent A and parent field "Id", A's list omits "Id".
      var hiddenFields = report.DataSets.Where(x => dataSetName.Equals(x.GetParentDataSetName(), StringComparison.InvariantCultureIgnoreCase))
        .Select(x => x.GetParentFieldName()).ToArray();
      return new StandardValuesCollection(ds.Fields.Select(f => f.Name).Where(x => Array.IndexOf(hiddenFields, x) < 0).ToArray());
    }

    public override bool IsValid(ITypeDescriptorContext context, object value)
    {
      var validValues = GetStandardValues(context);
        if (validValues == null)
            return base.IsValid(context, value);
      // The value is turned into an invariant-culture string and matched case-sensitively against
      // the listed field names.
      return validValues.OfType<string>().Contains(Convert.ToString(value, CultureInfo.InvariantCulture));
    }

  }

  class FilteredEnumConverter : EnumConverter
  {
    private readonly StandardValuesCollection _values;

    public FilteredEnumConverter(Type type) : base(type) 
    {
      var values = new ArrayList();
      foreach (var value in type.GetEnumValues())
      {
        var v = value;
        // Each value's member is found by its name, and members marked Obsolete are skipped; the
        // list is built once here and returned on every GetStandardValues call.
        if (type.GetMember(v.ToString())[0].GetCustomAttributes(typeof(ObsoleteAttribute), false).Length != 0) 
          continue;
        values.Add(value);
      }
      _values = new StandardValuesCollection(values);
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return _values;
    }
  }
}
