/*
 * Infers a schema from raw items: each scalar property of each item becomes a field, typed by the
 * first value that shows a type. A string counts as a date when the option's date formats, through
 * _DateStringParser, can parse it. The option's name labels every field's data source.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DataSchemaBuilder
    {
        public IDataSchema _buildDataSchema(List<object> items, IDataOption dataOption, PluginCollection pluginCollection = null)
        {
            if (dataOption == null)
            {
                // A missing data option is an error, since its name and date formats are needed.
                throw new OptionError(ErrorCode._0000019, dataOption);
            }

            _DateStringParser dateStringParser = new _DateStringParser(dataOption.dateFormats, pluginCollection);
            Dictionary<string, IDataField> fields = _analyseItems(items, dateStringParser, dataOption);
            return new _DataSchema(fields, dataOption.name);
        }
        public IDataSchema _buildEmptyDataSchema()
        {
            return new _DataSchema(new Dictionary<string, IDataField>(), null);
        }

        protected virtual Dictionary<string, IDataField> _analyseItems(List<object> items, IDateStringParser dateStringParser, IDataOption dataOption)
        {
            Dictionary<string, IDataField> fields = new Dictionary<string, IDataField>();
            foreach (object item in items)
            {
                // Properties whose values are arrays, objects or null are skipped here, so such
                // values never create or type a field.
                foreach (string field in _NativeExtension.properties(item, excludeArray: true, excludeObject: true, excludeNull: true))
                {
                    IDataField dataField = fields.get(field);
                    if (dataField == null)
                    {
                        // A new name starts as a null-typed field. A property whose values never
                        // show a known type stays null-typed.
                        dataField = new _NullDataField(field, dataOption.name);
                        fields.set(field, dataField);
                    }

                    object objectValue = _NativeExtension.getPropertyValue(item, field);
                    // Only a field that is still null-typed gets a type, and once set the type
                    // never changes. For example, values 3 and then "a" for one property give a
                    // number field, and the later string is ignored.
                    if (dataField is INullDataField)
                    {
                        if (Functions.TypeOf(objectValue) == "number")
                        {
                            fields.set(field, (IDataField)new _NumberDataField(field, dataOption.name));
                        }
                        else if (Functions.TypeOf(objectValue) == "string")
                        {
                            // A string makes a date field only if the parser accepts the first
                            // string seen. Otherwise the field becomes a string field.
                            Date dateValue = dateStringParser._parseDate(objectValue as string);
                            if (dateValue == null)
                            {
                                fields.set(field, (IDataField)new _StringDataField(field, dataOption.name));
                            }
                            else
                            {
                                fields.set(field, (IDataField)new _DateDataField(field, dataOption.name, dateStringParser));
                            }
                        }
                        else if (_AnyTypeExtension._isDate(objectValue))
                        {
                            fields.set(field, (IDataField)new _DateDataField(field, dataOption.name, dateStringParser));
                        }
                        else if (Functions.TypeOf(objectValue) == "boolean")
                        {
                            fields.set(field, (IDataField)new _BooleanDataField(field, dataOption.name));
                        }
                    }
                }
            }
            return fields;
        }
    }
}
