/*
 * Shows a chart rule's property entries in a property grid, where each entry's value row changes
 * its editor, converter and default to fit the chosen target. RulePropertyDesigner wraps one
 * RuleProperty and registers a TargetProperty row plus a value row chosen from that target.
 * Changing the target clears the stored value and rebuilds the value row. RulePropertyCollection
 * creates one designer per entry and hands each the owning Rule, which the designer uses to number
 * itself. RulePropertyCollectionEditor labels collection items with the same one-based numbering.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
  internal class RulePropertyDesigner : ItemDesignerBase<RuleProperty>
  {
    /// <summary>
    /// Read only by ToString, to find this entry's position among the parent rule's properties.
    /// </summary>
    private Rule _parent;

    public RulePropertyDesigner(RuleProperty component, Rule parent)
      : base(component)
    {
      _parent = parent;

      AddProperty<RulePropertyDesigner>(this, (x => x.TargetProperty), Categories.Misc,
        new DescriptionAttribute(Resources.Ddr.Resources.DvRuleTargetProperty));
      // The first value row matches the target already stored on the component.
      AddTargetProperty(component.TargetProperty);
    }

    [RefreshProperties(RefreshProperties.All)]
    public TargetProperty TargetProperty
    {
      get { return Component.TargetProperty; }
      set
      {
        // The old value is cleared before the target changes, so that, say, a color is not left on
        // an entry whose target is now a width. Both value rows are removed because either one may
        // have been registered. RefreshProperties.All on this property makes the grid reread the
        // rows after the change.
        Component.Value = null;
        RemoveProperty("Value");
        RemoveProperty("StringValue");

        Component.TargetProperty = value;

        AddTargetProperty(value);
      }
    }

    /// <summary>
    /// Shows the same Component.Value as Value, converted to and from string. The hatch style and
    /// tooltip targets use it to get a text row with the template converter.
    /// </summary>
    public string StringValue
    {
      get { return (string)Component.Value; }
      set { Component.Value = (ExpressionInfo)value; }
    }

    public ExpressionInfo Value
    {
      get { return Component.Value; }
      set { Component.Value = value; }
    }

    /// <summary>
    /// Every row is shown with the display name "Value", so whichever of Value or StringValue is
    /// registered gets the same label. Targets not listed here get no value row.
    /// </summary>
    private void AddTargetProperty(TargetProperty targetProperty)
    {
      switch (targetProperty)
      {
        // Fill and hatch colors default to Transparent and use the background color editor. Border
        // and page colors use the line color editor and default to Black.
        case TargetProperty.FillColor:
        case TargetProperty.HatchColor:
          AddProperty<RulePropertyDesigner>(this, (x => x.Value), Categories.Misc,
            Attributes.Get<object, DefaultValueAttribute>(System.Drawing.Color.Transparent),
            Attributes.Get<ExpressionBaseTypeAttribute>(typeof(System.Drawing.Color)),
            Attributes.Get<TypeConverterAttribute>(typeof(ECExpressionInfoConverter<BackgroundColorConverter>)),
            Attributes.Get<EditorAttribute>(typeof(BackgroundColorUITypeEditor)),
            new DescriptionAttribute(Resources.Ddr.Resources.PropertyBackgroundColorDescription),
            new DisplayNameAttribute("Value"));
          break;
        case TargetProperty.BorderColor:
        case TargetProperty.PageColor:
          AddProperty<RulePropertyDesigner>(this, (x => x.Value), Categories.Misc,
            Attributes.Get<object, DefaultValueAttribute>(System.Drawing.Color.Black),
            Attributes.Get<ExpressionBaseTypeAttribute>(typeof(System.Drawing.Color)),
            Attributes.Get<TypeConverterAttribute>(typeof(ECExpressionInfoConverter<LineColorConverter>)),
            Attributes.Get<EditorAttribute>(typeof(LineColorUITypeEditor)),
            new DescriptionAttribute(Resources.Ddr.Resources.PropertyLineColorDescription),
            new DisplayNameAttribute("Value"));
          break;
        case TargetProperty.HatchStyle:
          AddProperty<RulePropertyDesigner>(this, (x => x.StringValue), Categories.Misc,
            new EditorAttribute(typeof(DVExpressionUITypeEditor), typeof(UITypeEditor)),
            new TypeConverterAttribute(typeof(DvChartTemplateConverter)),
            new DescriptionAttribute(Resources.Ddr.Resources.PropertyTemplateDescription),
            new DisplayNameAttribute("Value"));
          break;
        case TargetProperty.ToolTip:
          AddProperty<RulePropertyDesigner>(this, (x => x.StringValue), Categories.Misc,
            new EditorAttribute(typeof(DVExpressionUITypeEditor), typeof(UITypeEditor)),
            new TypeConverterAttribute(typeof(DvChartTemplateConverter)),
            new DescriptionAttribute(Resources.Ddr.Resources.TooltipConfig_Template_Description),
            new DisplayNameAttribute("Value"));
          break;

        case TargetProperty.BorderStyle:
        case TargetProperty.PageStyle:
          // The default is the enum's zero value.
          AddProperty<RulePropertyDesigner>(this, (x => x.Value), Categories.Misc,
            Attributes.Get<object, DefaultValueAttribute>(default(BorderDrawingStyle)),
            Attributes.Get<ExpressionBaseTypeAttribute>(typeof(BorderDrawingStyle)),
            Attributes.Get<TypeConverterAttribute>(typeof(ECExpressionInfoConverter<EnumExpressionInfoConverter>)),
            Attributes.Get<EditorAttribute>(typeof(ExpressionInfoUITypeEditor)),
            new DescriptionAttribute(Resources.Ddr.Resources.PropertyLineStyleDescription),
            new DisplayNameAttribute("Value"));
          break;
        case TargetProperty.BorderWidth:
        case TargetProperty.PageWidth:
          // Widths default to "1pt" and carry "pt" as their default length unit attribute.
          AddProperty<RulePropertyDesigner>(this, (x => x.Value), Categories.Misc,
            Attributes.Get<object, DefaultValueAttribute>("1pt"),
            Attributes.Get<TypeConverterAttribute>(typeof(ECExpressionInfoConverter<LengthExpressionInfoConverter>)),
            Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
            Attributes.Get<EditorAttribute>(typeof(ExpressionInfoUITypeEditor)),
            new DescriptionAttribute(Resources.Ddr.Resources.PropertyLineWidthDescription),
            new DisplayNameAttribute("Value"));
          break;
      }
    }

    public override string ToString()
    {
      // Gives a one-based label from the entry's position in the parent rule. For example, the
      // third entry gives "RuleProperty3". If the component is absent, IndexOf returns -1 and the
      // label becomes "RuleProperty0".
      return string.Format("RuleProperty{0}", this._parent.RuleProperties.IndexOf(Component) + 1);
    }
  }

  internal sealed class RulePropertyCollection : DesignCollection<RuleProperty, RulePropertyDesigner>
  {
    private Rule _parent;

    public RulePropertyCollection(Collection<RuleProperty> actionProperties, Rule parent)
    {
      _parent = parent;
      Initialize(actionProperties);
    }

    public override RulePropertyDesigner CreateDesigner(RuleProperty item)
    {
      // Every designer gets the same parent Rule, so the numbering in ToString follows the order
      // of the rule's collection.
      return new RulePropertyDesigner(item, _parent);
    }
  }

  internal sealed class RulePropertyCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
  {
    public RulePropertyCollectionEditor(System.Type type)
      : base(type)
    {
    }

    protected override string GetDisplayText(object value)
    {
      // Context.Instance is cast to RuleDesigner, and any other instance type throws. The label is
      // the item's one-based position in that designer's RuleProperties, which matches
      // RulePropertyDesigner.ToString.
      var collection = ((RuleDesigner)Context.Instance).RuleProperties;
      return string.Format("RuleProperty{0}", EnumerableExtensions.IndexOf<object>(collection, value)+1);
    }
  }
}
