/*
 * A date-typed field that carries the date string parser used to read its string values as dates.
 * _DataFieldBinding and _DataFieldExtension both call this parser.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DateDataField : _BaseDataField , IDateDataField
    {
        // _DateDataField
        private readonly IDateStringParser _mDateParser;

        // _dateParser
        public IDateStringParser _dateParser()
        {
            return _mDateParser;
        }

        public _DateDataField(string name, string dataSource, IDateStringParser dateParser) : base(name,DataType.dateTime,dataSource)
        {
            _mDateParser = dateParser;
        }
    }
}
