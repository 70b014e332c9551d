/*
 * Converts a Border only when its _extend field is set: CanConvert reports this, and Convert
 * passes the data and _extend to the overridable ConvertInternal, which returns the input
 * unchanged here; without _extend, Convert returns Border.Empty.
 */
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    class BaseBorderConverter : IDataConverter<Border>
    {
        public bool CanConvert(ref Border data)
        {
            if (data._extend != null)
            {
                return true;
            }
            return false;
        }

        public Border Convert(ref Border data)
        {
            if (data._extend != null)
            {
                return ConvertInternal(ref data, data._extend);
            }
            return Border.Empty;
        }

        protected virtual Border ConvertInternal(ref Border data, object swBorder)
        {
            return data;
        }
    }
}
