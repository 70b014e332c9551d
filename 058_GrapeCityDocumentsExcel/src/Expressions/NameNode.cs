/*
 * Leaf node for a named item, optionally qualified by a workbook and a sheet or sheet span. Every
 * constructor funnels into the four-argument one, which checks the name before storing anything,
 * so a bad name throws ArgumentException and no node is created. Workbook and sheet names are
 * stored unchecked, and the property setters, Name included, skip validation.
 */
using GrapeCity.Documents.Excel;
using System;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel.Expressions
{
  public class NameNode : TerminalNode
  {
    private WorkbookReference _workbook;
    private string _worksheetName;
    private string _lastWorksheetName;
    private string _name;
    public WorkbookReference Workbook
    {
      get
      {
        return this._workbook;
      }
      set
      {
        this._workbook = value;
      }
    }
    public string WorksheetName
    {
      get
      {
        return this._worksheetName;
      }
      set
      {
        this._worksheetName = value;
      }
    }
    public string LastWorksheetName
    {
      get
      {
        return this._lastWorksheetName;
      }
      set
      {
        this._lastWorksheetName = value;
      }
    }
    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }
    public NameNode(string name)
      : this(name, (WorkbookReference)null, (string)null, (string)null)
    {
    }
    public NameNode(string name, string worksheetName, string lastWorksheetName)
      : this(name, (WorkbookReference)null, worksheetName, lastWorksheetName)
    {
    }
    public NameNode(string name, WorkbookReference workbook, string worksheetName, string lastWorksheetName)
    {
      Validate(name);
      this.Name = name;
      this.Workbook = workbook;
      this.WorksheetName = worksheetName;
      this.LastWorksheetName = lastWorksheetName;
    }
    private void Validate(string name)
    {
      if (!IsValidName(name))
      {
        throw new ArgumentException(ResourceStrings.ExceptionNameSyntaxError2, "name");
      }
    }
    /// <summary>
    /// Accepts a leading letter or underscore followed by letters, digits, underscores or dots:
    /// 'Tax_Rate' and '_x.1' pass, '2x' fails on its first character and 'Rate%' on the percent
    /// sign. As a last step any text that FormulaParser.IsValidReference accepts is turned down, so
    /// a name cannot read as a reference.
    /// </summary>
    private bool IsValidName(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        return false;
      }
      int i = 0;
      char ch = name[i];
      if (!char.IsLetter(ch) && ch != '_')
      {
        return false;
      }
      for (i = 1; i < name.Length; i++)
      {
        ch = name[i];
        if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.')
        {
          return false;
        }
      }
      return !FormulaParser.IsValidReference(name);
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitName(this);
    }
  }
}
