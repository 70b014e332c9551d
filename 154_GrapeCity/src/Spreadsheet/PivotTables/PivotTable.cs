/*
 * Describes one value field of a pivot table: a source field index, a summary function, an
 * optional show-values-as calculation with base field and base item, a display name and a number
 * format. Export writes it as a dataField element. Calculations marked as extension-only are
 * written inside an x14 extension instead of as a showDataAs attribute. Changing NumberFormatId
 * goes through the owning pivot table, which releases the old format and counts the new one. Only
 * ids already held in the workbook's number format storage are accepted.
 */
using System.Globalization;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.CalcEngine;
using System.ComponentModel;


namespace GrapeCity.Spreadsheet.PivotTables;

[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
public class PivotDataField
{
    /// <summary>
    /// Marks "no base item"; Export leaves out baseItem when _baseItem equals this value.
    /// </summary>
    internal const int EMPTY_FIELD_ITEM = 1048832;

    internal string _name;
    int _fieldIndex;
    int _baseField;
    int _baseItem;
    ConsolidationFunction _consolidationFunction;
    PivotFieldCalculation _fieldCalculation;
    PivotTable _pivotTable;
    int _position;
    NumberFormat _numberFormat;
    bool _isCalculatingField;
    
    /// <summary>
    /// Only this constructor sets the Automatic function. Both constructors leave base field and
    /// base item at 0, so Export writes both attributes unless they are changed.
    /// </summary>
    public PivotDataField()
    {
        _consolidationFunction = ConsolidationFunction.Automatic;
    }

    public PivotDataField(int dataFieldIndex)
    {
        _fieldIndex = dataFieldIndex;
    }

    public PivotFieldCalculation Calculation
    {
        get => _fieldCalculation;
        set => _fieldCalculation = value;
    }

    public int BaseField
    {
        get => _baseField;
        set => _baseField = value;
    }

    public int BaseItem
    {
        get => _baseItem;
        set => _baseItem = value;
    }

    internal PivotTable PivotTable
    {
        get => _pivotTable;
        set => _pivotTable = value;
    }

    public int Position
    {
        get => _position;
        set => _position = value;
    }

    public int DataFieldIndex
    {
        get => _fieldIndex;
        internal set => _fieldIndex = value;
    }

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    /// <summary>
    /// Empty means index -1. A field from the parameterless constructor has index 0 and is not
    /// empty.
    /// </summary>
    public bool IsEmpty()
    {
        return _fieldIndex == -1;
    }

    public ConsolidationFunction Function
    {
        get => _consolidationFunction;
        set => _consolidationFunction = value;
    }

    public int NumberFormatId
    {
        get => _numberFormat._id;
        set
        {
            int numFmtId = _numberFormat._id;
            // Setting the current id again does nothing.
            if (value != numFmtId)
            {
                PivotTable pivotTable = PivotTable;
                Workbook workbook = (pivotTable as SpreadsheetPivotTable)?.Worksheet.Workbook;
                if (pivotTable != null && workbook._styles._workbookStyleStorage._numberFormats.TryGet(value, out _))
                {
                    // Releases the old format's reference before counting the new one.
                    // The old format is kept if the new id is not in the workbook's storage.
                    pivotTable.RemoveNumFmt(numFmtId);
                    pivotTable.IncreaseNumFmtRefCount(value);
                    SetNumberFormatId(workbook, value);
                }
            }
        }
    }

    internal void SetNumberFormatId(Workbook workbook, int numFmtId)
    {
        NumberFormatStorage _numberFormats = workbook._styles._workbookStyleStorage._numberFormats;
        NumberFormat numberFormat;
        // An id missing from storage leaves the current format untouched.
        if (_numberFormats.TryGet(numFmtId, out numberFormat))
        {
            _numberFormat = numberFormat;
        }
    }

    internal NumberFormat NumberFormat => _numberFormat;

    /// <summary>
    /// True for the eight calculations that compare against a base field or item. Export writes
    /// baseField and baseItem whatever this returns.
    /// </summary>
    public bool HasBaseFieldSetting
    {
        get
        {
            PivotFieldCalculation calculationOption = Calculation;
            return calculationOption == PivotFieldCalculation.DifferenceFrom
                || calculationOption == PivotFieldCalculation.PercentOf
                || calculationOption == PivotFieldCalculation.PercentOfParent
                || calculationOption == PivotFieldCalculation.PercentDifferenceFrom
                || calculationOption == PivotFieldCalculation.RunningTotal
                || calculationOption == PivotFieldCalculation.PercentRunningTotal
                || calculationOption == PivotFieldCalculation.RankAscending
                || calculationOption == PivotFieldCalculation.RankDescending;

        }
    }

    public bool IsCalculatingField
    {
        get => _isCalculatingField;
        internal set => _isCalculatingField = value;
    }

    internal void Export(XmlWriter writer)
    {
        CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;

        writer.WriteStartElement("dataField");
        writer.WriteAttributeString("fld", _fieldIndex.ToString(invariantCultureInfo));
        writer.WriteAttributeString("name", OpenXmlHelper.EscapeXml(_name));
        // Automatic and any function not listed here write no subtotal attribute.
        switch (_consolidationFunction)
        {
            case ConsolidationFunction.Average:
                writer.WriteAttributeString("subtotal", "average");
                break;
            case ConsolidationFunction.Count:
                writer.WriteAttributeString("subtotal", "count");
                break;
            case ConsolidationFunction.CountNumbers:
                writer.WriteAttributeString("subtotal", "countNums");
                break;
            case ConsolidationFunction.Max:
                writer.WriteAttributeString("subtotal", "max");
                break;
            case ConsolidationFunction.Min:
                writer.WriteAttributeString("subtotal", "min");
                break;
            case ConsolidationFunction.Product:
                writer.WriteAttributeString("subtotal", "product");
                break;
            case ConsolidationFunction.StdDev:
                writer.WriteAttributeString("subtotal", "stdDev");
                break;
            case ConsolidationFunction.StdDevP:
                writer.WriteAttributeString("subtotal", "stdDevp");
                break;
            case ConsolidationFunction.Sum:
                writer.WriteAttributeString("subtotal", "sum");
                break;
            case ConsolidationFunction.Var:
                writer.WriteAttributeString("subtotal", "var");
                break;
            case ConsolidationFunction.VarP:
                writer.WriteAttributeString("subtotal", "varp");
                break;
        }

        string showDataAsString = string.Empty;
        bool hasExtensionElements = false;
        // hasExtensionElements marks calculations written only in the extension. For example,
        // RankAscending writes no showDataAs attribute but adds an extLst holding x14:dataField
        // with pivotShowAs set to rankAscending. A calculation with no case here leaves the string
        // empty and writes neither.
        switch (_fieldCalculation)
        {
            case PivotFieldCalculation.PercentOfTotal:
                showDataAsString = "percentOfTotal";
                break;
            case PivotFieldCalculation.PercentOfColumn:
                showDataAsString = "percentOfCol";
                break;
            case PivotFieldCalculation.PercentOfRow:
                showDataAsString = "percentOfRow";
                break;
            case PivotFieldCalculation.PercentOf:
                showDataAsString = "percent";
                break;
            case PivotFieldCalculation.PercentOfParentRow:
                showDataAsString = "percentOfParentRow";
                hasExtensionElements = true;
                break;
            case PivotFieldCalculation.PercentOfParentColumn:
                showDataAsString = "percentOfParentCol";
                hasExtensionElements = true;
                break;
            case PivotFieldCalculation.PercentOfParent:
                showDataAsString = "percentOfParent";
                hasExtensionElements = true;
                break;
            case PivotFieldCalculation.DifferenceFrom:
                showDataAsString = "difference";
                break;
            case PivotFieldCalculation.PercentDifferenceFrom:
                showDataAsString = "percentDiff";
                break;
            case PivotFieldCalculation.RunningTotal:
                showDataAsString = "runTotal";
                break;
            case PivotFieldCalculation.PercentRunningTotal:
                showDataAsString = "percentOfRunningTotal";
                hasExtensionElements = true;
                break;
            case PivotFieldCalculation.RankAscending:
                showDataAsString = "rankAscending";
                hasExtensionElements = true;
                break;
            case PivotFieldCalculation.RankDescending:
                showDataAsString = "rankDescending";
                hasExtensionElements = true;
                break;
            case PivotFieldCalculation.Index:
                showDataAsString = "index";
                break;
        }

        if (string.IsNullOrEmpty(showDataAsString) == false && hasExtensionElements == false)
        {
            writer.WriteAttributeString("showDataAs", showDataAsString);
        }

        if (_baseField != -1)
        {
            writer.WriteAttributeString("baseField", _baseField.ToString(invariantCultureInfo));
        }

        if (_baseItem != EMPTY_FIELD_ITEM)
        {
            writer.WriteAttributeString("baseItem", _baseItem.ToString(invariantCultureInfo));
        }

        // Negative ids, including the int.MinValue set by DetachNumberFormat, leave out numFmtId.
        if (_numberFormat._id >= 0)
        {
            writer.WriteAttributeString("numFmtId", _numberFormat._id.ToString(invariantCultureInfo));
        }

        if (hasExtensionElements)
        {
            writer.WriteStartElement("extLst");
            // The ext element declares the x14 prefix so that the nested dataField element can use
            // it.
            writer.WriteStartElement("ext", null);
            writer.WriteAttributeString("uri", "{E15A36E0-9728-4e99-A89B-3F7291B0FE68}");
            writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            writer.WriteStartElement("x14", "dataField", null);
            writer.WriteAttributeString("pivotShowAs", showDataAsString);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The copy has no pivot table and IsCalculatingField is false. The number format is assigned
    /// directly, without touching the pivot table's reference counts.
    /// </summary>
    internal PivotDataField Clone()
    {
        return new PivotDataField
        {
            _name = _name,
            _fieldIndex = this._fieldIndex,
            _baseField = this._baseField,
            _baseItem = this._baseItem,
            _numberFormat = this._numberFormat,
            _consolidationFunction = this._consolidationFunction,
            _fieldCalculation = this._fieldCalculation,
            Position = this.Position
        };
    }

    internal void DetachNumberFormat()
    {
        // Ids of 164 and above are cleared to int.MinValue so that Export drops them, while lower
        // ids are kept. For example, 170 becomes int.MinValue and 14 stays 14.
        if (_numberFormat._id >= 164)
        {
            _numberFormat._id = int.MinValue;
        }
    }
}

internal sealed class PivotEngine
{
    public PivotEngine()
    {
    }
}
