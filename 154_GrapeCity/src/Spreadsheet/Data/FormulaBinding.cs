/*
 * An ExternalVariable that feeds a formula's result into one property of its owner. The
 * constructor marks it hidden and registers it in the workbook's names under a generated unique
 * name. Each dirty notification evaluates the value, converts it and writes it through either an
 * IBindingSetter or a reflected PropertyInfo. Deleting the binding resets a setter target to null
 * and detaches it from its owner.
 */
using GrapeCity.Spreadsheet.CalcEngine;
using System.Reflection;

#nullable disable
namespace GrapeCity.Spreadsheet.Data
{
  internal sealed class FormulaBinding : ExternalVariable
  {
    private FormulaBinding(
      IFormulaBindingOwner owner,
      IValueConverter converter,
      Workbook workbook,
      string formula)
    {
      this.Owner = owner;
      this.Converter = converter;
      this._flags |= DefinedName.DefinedNameFlags.Hidden;
      Names names = workbook._names;
      // The generated name keeps the binding separate from user-defined names.
      string nameInternal = this.GenerateUniqeName(names);
      names.AddExternalVariable(nameInternal, (ExternalVariable) this, formula, new bool?());
    }

    /// <summary>
    /// Exactly one of PropertySetter and PropertyInfo is set, depending on which constructor is
    /// used; the other stays null.
    /// </summary>
    internal FormulaBinding(
      IFormulaBindingOwner owner,
      IBindingSetter setter,
      IValueConverter converter,
      Workbook workbook,
      string formula)
      : this(owner, converter, workbook, formula)
    {
      this.PropertySetter = setter;
    }

    internal FormulaBinding(
      IFormulaBindingOwner owner,
      PropertyInfo propertyInfo,
      IValueConverter converter,
      Workbook workbook,
      string formula)
      : this(owner, converter, workbook, formula)
    {
      this.PropertyInfo = propertyInfo;
    }

    internal IFormulaBindingOwner Owner { get; set; }

    internal IBindingSetter PropertySetter { get; set; }

    internal PropertyInfo PropertyInfo { get; set; }

    internal IValueConverter Converter { get; set; }

    /// <summary>
    /// Kept empty so hidden binding names raise no defined-name change events.
    /// </summary>
    internal override void RaiseDefinedNameChanged(WorkbookBase workbookBase)
    {
    }

    protected override void DeleteCore()
    {
      IBindingSetter propertySetter = this.PropertySetter;
      // Only setter targets are reset to null; a reflected property keeps its last value.
      if (propertySetter != null)
        propertySetter.SetValue(this.Owner, (object) null);
      this.Owner.Detach(this);
    }

    /// <summary>
    /// Counts up from names._bindingFormulaIndex until a free name is found, then stores the next
    /// index. For example, starting at 3 with "_bindFmlItl3" taken, it returns "_bindFmlItl4" and
    /// stores 5.
    /// </summary>
    private string GenerateUniqeName(Names names)
    {
      uint bindingFormulaIndex = names._bindingFormulaIndex;
      string str1;
      do
      {
        string str2 = bindingFormulaIndex.ToString((System.IFormatProvider) SpreadsheetHelper.InvariantCultureInfo);
        str1 = "_bindFmlItl" + str2;
        ++bindingFormulaIndex;
      }
      while (names.TryGetDefinedName((Worksheet) null, str1, out DefinedName _));
      names._bindingFormulaIndex = bindingFormulaIndex;
      return str1;
    }

    /// <inheritdoc />
    protected override bool OnDirtying() => true;

    /// <inheritdoc />
    protected internal override void OnDirtied()
    {
      // The setter path uses Converter or else the setter's SuggestedConverter; the reflection
      // path uses only Converter and otherwise assigns the raw value.
      object obj = GrapeCity.CalcEngine.Extensions.GetValue((GrapeCity.CalcEngine.IReadonlyPrimitiveValue) this.Value, (GrapeCity.CalcEngine.IEvaluationContext) this._workbook._workbookSet._calcEngine._evaluationContext, false);
      IBindingSetter propertySetter = this.PropertySetter;
      if (propertySetter != null)
      {
        IValueConverter valueConverter = this.Converter ?? propertySetter.SuggestedConverter;
        if (valueConverter != null)
          obj = valueConverter.Convert(obj, propertySetter.TargetType, (object) null);
        propertySetter.SetValue(this.Owner, obj);
      }
      else
      {
        PropertyInfo propertyInfo = this.PropertyInfo;
        IValueConverter converter = this.Converter;
        if (converter != null)
          obj = converter.Convert(obj, propertyInfo.PropertyType, (object) null);
        propertyInfo.SetValue((object) this.Owner, obj);
      }
    }

    /// <summary>
    /// Pushes the value only when the binding is not yet evaluated.
    /// </summary>
    internal void Refresh()
    {
      if (this.IsEvaluated())
        return;
      this.OnDirtied();
    }
  }
}
