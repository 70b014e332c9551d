/*
 * Picks the display format for a field definition. An explicit format wins, number data fields
 * fall back to "auto", and every other field gets null. It is shared through one static instance.
 */
namespace GrapeCity.DataVisualization.Chart
{
    internal class _DataFieldUtil
    {
        public string _getDataFieldVisualFormat(IDataFieldDefinition fieldDefinition)
        {
            if (fieldDefinition._format != null)
            {
                return fieldDefinition._format;
            }

            if (fieldDefinition._dataField is INumberDataField)
            {
                return "auto";
            }

            return null;
        }

        public static readonly _DataFieldUtil instance = new _DataFieldUtil();
    }
}
