/*
 * Compares two data objects by the values they hold under one field. The field's kind (number,
 * string, date or boolean) decides how each value is read, and both values go to the shared value
 * comparer, whose result is returned.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{

    public class _DataObjectComparer
    {
        public static readonly _DataObjectComparer _defaultComparer = new _DataObjectComparer();

        public double _compare(object a, object b, IDataField dataField)
        {
            // The type checks below run on the field returned by _getDataField, not on the
            // argument as passed.
            dataField = dataField._getDataField();

            if (dataField is INumberDataField)
            {
                var numberField = dataField as INumberDataField;
                return _DataValueTypeComparer._defaultDataValueTypeComparer._compare(a._numberValueOrNull(numberField._name), b._numberValueOrNull(numberField._name));
            }
            else if (dataField is IStringDataField)
            {
                var stringField = dataField as IStringDataField;
                return _DataValueTypeComparer._defaultDataValueTypeComparer._compare(a._stringValueOrNull(stringField._name), b._stringValueOrNull(stringField._name));
            }
            else if (dataField is IDateDataField)
            {
                var dateField = dataField as IDateDataField;
                // Both values are read with the field's own date parser, so they are parsed the
                // same way before comparing.
                return _DataValueTypeComparer._defaultDataValueTypeComparer._compare(a._dateValueOrNull(dateField._name, dateField._dateParser()), b._dateValueOrNull(dateField._name, dateField._dateParser()));
            }
            else if (dataField is IBooleanDataField)
            {
                var booleanField = dataField as IBooleanDataField;
                return _DataValueTypeComparer._defaultDataValueTypeComparer._compare(a._boolValueOrNull(booleanField._name), b._boolValueOrNull(booleanField._name));
            }
            // A field of none of the four kinds makes any two objects compare as equal.
            return 0;
        }
    }


}
