/*
 * Base for objects whose properties can be driven by worksheet formulas. Each binding is a
 * FormulaBinding stored under its property name. Add strips a leading '=' and uses the subclass's
 * FindBindingSetter, or else a public instance property found by reflection. It then stores the
 * binding and pushes its first value. A binding leaves the dictionary through
 * IFormulaBindingOwner.Detach, and setting AttachedWorkbook to null deletes every binding.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
#nullable disable
namespace GrapeCity.Spreadsheet.Data
{
  public abstract class BindableObject : IFormulaBindingOwner, IBindings
  {
    private Workbook _workbook;
    private Dictionary<string, FormulaBinding> _bindings;

    private protected abstract IBindingSetter FindBindingSetter(string propertyName);

    internal BindableObject()
    {
      // Keys compare case-insensitively, so "Width" and "width" are one binding and Add refuses
      // the second.
      this._bindings = new Dictionary<string, FormulaBinding>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
    }

    private protected Workbook AttachedWorkbook
    {
      get => this._workbook;
      set
      {
        if (this._workbook == value)
          return;
        this._workbook = value;
        // Losing the workbook deletes all bindings, because they cannot be evaluated without one.
        if (value == null)
          this.ClearBindings();
      }
    }

    internal virtual void Dispose()
    {
      // Bindings are snapshotted into an array before deletion so the loop does not enumerate the
      // dictionary while it may change.
      int num = this._bindings.Count;
      FormulaBinding[] array = new FormulaBinding[num];
      int index1 = 0;
      foreach (FormulaBinding formulaBinding in this._bindings.Values)
      {
        array[index1] = formulaBinding;
        ++index1;
      }
      for (int index2 = 0; index2 < num; ++index2)
        array[index2].DeleteInternal(false);
    }

    /// <summary>
    /// Removes by the setter's Name or the reflected property's Name; this works because the
    /// dictionary ignores case differences from the key Add used.
    /// </summary>
    void IFormulaBindingOwner.Detach(FormulaBinding source)
    {
      IBindingSetter propertySetter = source.PropertySetter;
      if (propertySetter == null)
        this._bindings.Remove(source.PropertyInfo.Name);
      else
        this._bindings.Remove(propertySetter.Name);
    }

    bool IBindings.Add(string propertyName, string formula, IValueConverter converter)
    {
      // Fails on a null or empty formula or on a property already bound. A lone "=" fails, and
      // "=A1" is stored as "A1".
      if (string.IsNullOrEmpty(formula) || this._bindings.ContainsKey(propertyName))
        return false;
      if (formula[0] == '=')
      {
        if (formula.Length == 1)
          return false;
        formula = formula.Substring(1);
      }
      FormulaBinding source;
      IBindingSetter bindingSetter = this.FindBindingSetter(propertyName);
      if (bindingSetter == null)
      {
        PropertyInfo property = this.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.IgnoreCase);
        if (property == null)
          return false;
        source = new FormulaBinding((IFormulaBindingOwner) this, property, converter, this._workbook, formula);
      }
      else
        source = new FormulaBinding((IFormulaBindingOwner) this, bindingSetter, converter, this._workbook, formula);
      // A binding whose workbook stayed null is not stored.
      if (source._workbook == null)
        return false;
      this._bindings.Add(propertyName, source);
      // Pushes the formula's current result into the property right away unless the binding is
      // already evaluated.
      source.Refresh();
      WorkbookSet workbookSet = this._workbook._workbookSet;
      if (workbookSet._isUIManagerAttached)
        workbookSet._uiManager.ResumeInvalidate(true);
      return true;
    }

    void IBindings.Remove(string propertyName)
    {
      FormulaBinding source;
      if (!this._bindings.TryGetValue(propertyName, out source))
        return;
      this._bindings.Remove(propertyName);
      source.DeleteInternal(false);
      WorkbookSet workbookSet = this._workbook._workbookSet;
      if (!workbookSet._isUIManagerAttached)
        return;
      workbookSet._uiManager.ResumeInvalidate(true);
    }

    /// <summary>
    /// The values are copied to an array first and deleted, then the dictionary is emptied in one
    /// step.
    /// </summary>
    private void ClearBindings()
    {
      Dictionary<string, FormulaBinding>.ValueCollection values = this._bindings.Values;
      if (values != null)
      {
        int count = values.Count;
        if (count > 0)
        {
          FormulaBinding[] array = new FormulaBinding[count];
          values.CopyTo(array, 0);
          foreach (FormulaBinding source in array)
            source.DeleteInternal(false);
        }
      }
      this._bindings.Clear();
    }
  }
}
