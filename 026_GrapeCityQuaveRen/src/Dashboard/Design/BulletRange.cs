using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
  ///<summary>
  /// Describes the bullet range element.
  ///</summary>
  [TypeConverter(typeof(RangeConverter))]
  internal sealed class BulletRange : CompoundType
  {
    #region class RangeConverter

    internal class RangeConverter : CompoundTypeConverter
    {
      public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
      {
        if (destinationType == typeof(string))
        {
          // The designer shows the range by its substitution name rather than its property values.
          return value.ToString();
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }
    }

    #endregion
    private readonly string _name;
    private string _defaultBackdrop;

    private const string BoundValuePropertyName = "Bound";
    private const string BackdropPropertyName = "Backdrop";

    /// <summary>
    /// Bound value expression
    /// </summary>
    public ExpressionInfo BoundValue
    {
      get
      {
        return (ExpressionInfo)CustomProperties[BoundValuePropertyName].GetValue(CustomReportItem);
      }
      set
      {
        CustomProperties[BoundValuePropertyName].SetValue(CustomReportItem, value);
      }
    }

    /// <summary>
    ///   Color or image for background.
    /// </summary>
    public DesignFillStyle Backdrop
    {
      get
      {
        return (DesignFillStyle)CustomProperties[BackdropPropertyName].GetValue(CustomReportItem);
      }
    }

    /// <summary>
    /// Construct a bullet range.
    /// </summary>
    /// <param name="reportItem">Report item containing this bullet range.</param>
    /// <param name="substitution">Substitution name to identify this particular range inside the report item.</param>
    /// <param name="defaultValue">Default "value" of the range backdrop.</param>
    public BulletRange(CustomReportItem reportItem, string substitution, string defaultValue)
      : base(reportItem, defaultValue)
    {
      _name = substitution;
      // The stored property name is prefixed with the substitution, so each range in the same
      // report item keeps its own Bound value.
      CustomProperties.Add(Design.Properties.CustomProperty.Create(BoundValuePropertyName, Utils.CombinePropertyName(substitution, BoundValuePropertyName), typeof(ExpressionInfo), new Attribute[] { new DefaultValueAttribute((string)ExpressionInfo.FromString("")), new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)), new TypeConverterAttribute(typeof(StringExpressionInfoConverter)) }));
      // Reads _defaultBackdrop after base(reportItem, defaultValue) has run, so InitDefaultValues
      // is expected to have set it by now, or the fill gets a null default.
      CustomProperties.Add(CompoundProperty.Create(BackdropPropertyName, new DesignFillStyle(CustomReportItem, substitution, _defaultBackdrop)));
    }

    protected override void InitDefaultValues(string[] defaultValues)
    {
      const int total = 3;
      var settings = new[] { "None", "Gray", "White" };
      // Missing entries keep the defaults "None", "Gray", "White"; entries past the third are
      // ignored.
      for (int i = 0; i < total && i < defaultValues.Length; i++)
      {
        settings[i] = defaultValues[i].Trim();
      }
      //when the Style defaults to "None" set other properties accordingly
      if (settings[0] == "None")
      {
        _defaultBackdrop = string.Format("{0}, {1}", settings[0], settings[1]);
        return;
      }
      _defaultBackdrop = string.Format("{0}, {1}, {2}", settings[0], settings[1], settings[2]);
    }

    /// <summary>
    ///   Text representation of this bullet range in the designer UI.
    /// </summary>
    public override string ToString()
    {
      // The substitution name, such as "Ranges[2]", is unique per index within the report item.
      return _name;
    }
  }
}
